/*
 * Rotates the currently chosen weapon as the user drags on the pad. OnPointerDown stores the start
 * point, and each drag event rotates by the movement since the previous event. The axes are
 * swapped so that horizontal drags turn about world Y and vertical drags about world X.
 */
using DG.Tweening;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

public class TouchPad : MonoBehaviour, IDragHandler, IPointerDownHandler, IEventSystemHandler
{
    private Game game;
    public Vector3 downPointV3;
    public Vector3 pointV3;
    public Vector3 deltaV3;
    private float k = 0.4f;

    private void Start()
    {
        this.game = Game.instance;
    }

    public void OnDrag(PointerEventData data)
    {
        this.pointV3 = Input.mousePosition;
        this.deltaV3 = this.pointV3 - this.downPointV3;
        // For example, dragging 10 px to the right gives (0, -10, 0), which times k (0.4) is a -4
        // degree turn about world Y.
        this.deltaV3 = new Vector3(this.deltaV3.y, -this.deltaV3.x, 0f);
        this.game.weaponList[this.game.ui.chooseItem].transform.Rotate(this.deltaV3 * this.k, Space.World);
        this.downPointV3 = this.pointV3;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        this.downPointV3 = Input.mousePosition;
    }
}
