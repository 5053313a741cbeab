/*
 * Central scene object. It publishes itself through the static instance and holds the inspector
 * references to the controllers. In Awake it initializes them in a fixed order: database, unlocked
 * item flags, UI, popup, then each weapon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
    public static Game instance;
    
    [Header("Контроллеры")]
    public UI ui;
    public RxPopup rxPopup;
    public DataBase db;
    public BuildMode buildMode;
    public FireMode fireMode;
    public GrenadeMode grenadeMode;
    public WebCamera webCamera;
    public Camera camera;
    public FlashLight flash;
    
    [Header("Настройки")]
    public List<bool> openItemList;

    [Header("Объекты")] 
    public List<Weapon> weaponList;
    public GameObject gunObj;
    public GameObject bombObj;
    
    [Header("Ресурсы")]
    public Image bgImage;
    public List<Sprite> bgSpriteList;

    void Awake() {
        instance = this;
        db.init();
        loadOpenItem();
        ui.init();
        rxPopup.init();

        foreach (var weapon in weaponList) {
            weapon.init();
        }
    }

    void loadOpenItem()
    {
        for (int i = 0; i < openItemList.Count; i++)
        {
            // ORs in the saved flag: key "item" + i holding 1 unlocks item i. An item already
            // ticked in the inspector stays unlocked whatever is saved.
            openItemList[i] |= (PlayerPrefs.GetInt("item" + i, 0)==1);
        }
    }
    
    /// <summary>
    /// Editor context-menu action that wipes all PlayerPrefs, item flags included.
    /// </summary>
    [ContextMenu("Delete Prefs")]
    void deletePrefs()
    {
        PlayerPrefs.DeleteAll();
    }
}
