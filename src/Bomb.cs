/*
 * Bomb object that blows up on demand. Explosion spawns an explosion prefab under the game's bomb
 * container, then plays sound and optional vibration. Enabling the bomb again destroys the
 * previous explosion and resets chekaTrans to its starting local position.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class Bomb : MonoBehaviour
{
	public int type;
	public Transform chekaTrans;
	public Transform grenadeTrans;
	public AudioSource explosionSnd;
	public AudioSource launchSnd;
	public GameObject explosionPrefab;
	public Vector3 explosionSpawnPosV3;
	public float timeExplosion;
	/// <summary>
	/// Captured once in Start and re-applied every time the object is enabled.
	/// </summary>
	Vector3 chekaPosV3;
	Vector3 arrowRotV3;
	
	[HideInInspector] public GameObject explosionObj;
	
	void Start()
	{
		if (chekaTrans)
		{
			chekaPosV3 = chekaTrans.localPosition;
		}

		this.OnEnableAsObservable()
		.Subscribe(_ =>
		{
			if (explosionObj)
			{
				Destroy(explosionObj);
			}
			if (chekaTrans)
			{
				chekaTrans.localPosition = chekaPosV3;
			}
		})
		.AddTo(this);

		this.OnDisableAsObservable()
		.Subscribe(_ =>
		{
			if (explosionObj)
			{
				Destroy(explosionObj);
			}
		})
		.AddTo(this);
	}

	public void Explosion()
	{
		if (gameObject.activeSelf)
		{
			// Type 0 or below hides the bomb itself. Disabling fires the OnDisable handler, which
			// destroys any earlier explosion before the new one is assigned.
			if (type < 1)
				gameObject.SetActive(false);

			explosionObj = Instantiate(explosionPrefab);
			explosionObj.transform.SetParent(Game.instance.bombObj.transform);
			explosionObj.transform.position = explosionSpawnPosV3;

			if (explosionSnd)
			{
				explosionSnd.Play();
			}
			if (Preferences.vibrationEnabled.Value)
			{
				Vibration.Vibrate(150);
			}
		}
	}
}
