// The scene the engine would load: every object the game's scripts read, built in code and wired
// as the scene file would wire it. No game logic here; the scripts in src/ do everything.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The shot button's press and release, as the scene's event trigger sends them.</summary>
public class ShotButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Set by FirePanel; the two handlers forward press and release on the Shot button, which has
    /// no click listener of its own.
    /// </summary>
    public FireMode fireMode;
    public void OnPointerDown(PointerEventData data) { fireMode.btnDownShot(); }
    public void OnPointerUp(PointerEventData data) { fireMode.btnUpShot(); }
}

public static class Scene
{
    // Guns 0-3 pistols, 4-5 sniper rifles, 6 shotgun, 7 pump-action.
    static readonly string[] gunNames = { "Pistol1", "Pistol2", "Pistol3", "Pistol4", "Sniper1", "Sniper2", "Shotgun", "PumpAction" };
    /// <summary>
    /// Magazine size per gun, indexed like gunNames; gunTimeShot and gunParts use the same index,
    /// so all must keep the length of gunNames, which Build loops over.
    /// </summary>
    static readonly int[] gunAmmo = { 7, 12, 15, 17, 5, 10, 2, 6 };
    /// <summary>
    /// Copied to Weapon.timeShot for each gun.
    /// </summary>
    static readonly float[] gunTimeShot = { 0.15f, 0.15f, 0.15f, 0.15f, 0.2f, 0.2f, 0.4f, 0.8f };
    // The parts each gun carries: scopes | accessories | underbarrel | barrel; * marks a locked one.
    static readonly string[] gunParts =
    {
        "scope_2 scope_3*|laser_1 flashlight_1||silencer_1 barrel_1",
        "scope_4|laser_2 flashlaser_1*||silencer_2* barrel_2",
        "scope_3|laser_3 flashlight_2||silencer_3 barrel_3",
        "|laser_4 flashlaser_2||barrel_4 silencer_4*",
        "scope_1 scope_5 scope_6 scope_7*|laser_1|grip_1 grip_2|silencer_5 barrel_5 barrel_6",
        "scope_6 scope_7|flashlight_1|grip_3 launcher_1*|barrel_3 silencer_1",
        "scope_1||grip_1|barrel_7 barrel_8*",
        "scope_2 scope_4*|flashlaser_1 flashlight_2|grip_2 launcher_1|barrel_9",
    };
    /// <summary>
    /// Build makes one choose button and one Bomb per name; bombTypes and bombTimes are indexed the
    /// same way.
    /// </summary>
    static readonly string[] bombNames = { "Frag", "Smoke", "Flash", "Impact" };
    /// <summary>
    /// Copied to Bomb.type, and Print shows it on the grenade line.
    /// </summary>
    static readonly int[] bombTypes = { 0, 1, 1, 0 };
    /// <summary>
    /// Copied to Bomb.timeExplosion.
    /// </summary>
    static readonly float[] bombTimes = { 3f, 2f, 2.5f, 1.5f };

    /// <summary>
    /// Set by Build; Find and its search start below it, so they need Build to have run first.
    /// </summary>
    static GameObject root;
    /// <summary>
    /// Cache of loaded sprites by resource name, replaced with an empty one on each Build.
    /// </summary>
    static Dictionary<string, Sprite> sprites;

    /// <summary>Builds the scene under an inactive root, then activates it as a scene load does.</summary>
    public static Game Build()
    {
        // A second Build starts a fresh cache and points root at the new root.
        sprites = new Dictionary<string, Sprite>();
        root = new GameObject("Scene");
        // Components are added while the root is inactive, so they first wake when the root is
        // activated at the end, with every field below already set.
        root.SetActive(false);
        Transform r = root.transform;

        Game game = Obj("Game", r).AddComponent<Game>();
        GameObject uiObj = Obj("UI", r);
        // The same UI component goes into game.ui and the local ui.
        UI ui = game.ui = uiObj.AddComponent<UI>();
        uiObj.AddComponent<Share>();
        ui.game = game;
        ui.clickSnd = Snd("click", uiObj.transform);
        ui.clickPartSnd = Snd("click_part", uiObj.transform);
        ui.clickBackSnd = Snd("click_back", uiObj.transform);
        ui.urlMoreGames = "https://example.com/more-games";
        ui.urlPolicy = "https://example.com/privacy-policy";
        // Positions and angles UI keeps for its 3D modes; P with two values leaves z at 0.
        ui.mode3DPosition = P(0.2f, -0.3f, 1.5f);
        ui.mode3DAngle = P(0, -20);
        ui.mode3DFacePosition = P(0, -0.15f, 0.8f);
        ui.mode3DFaceAngle = P(0, -90);
        game.db = Obj("DataBase", r).AddComponent<DataBase>();
        Obj("AndroidExtras", r).AddComponent<AndroidExtras>();
        game.flash = Obj("FlashLight", r).AddComponent<FlashLight>();
        game.camera = Obj("Main Camera", r).AddComponent<Camera>();
        // The camera starts orthographic; Print adds ", 3D view" whenever this flag is later off.
        game.camera.orthographic = true;

        // Prefabs sit active under an inactive holder, so their clones come out active.
        Transform prefabs = Obj("Prefabs", r, false).transform;
        // The item template handed to BuildMode: a 220x260 rect with a 220x220 button, its ITEM
        // label and a Mark image offset 80 right and 80 up.
        GameObject item = Ui("Item", prefabs, 0, 0, 220, 260);
        Item itemScript = item.AddComponent<Item>();
        itemScript.itemBtn = Btn("ItemButton", item.transform, 0, 0, "mod_stock", null, 220, 220);
        itemScript.text = Label(itemScript.itemBtn, "ITEM");
        // Mark starts with the check sprite; BuildMode receives lock and check in dopSpriteItem.
        itemScript.dopImage = Img("Mark", itemScript.itemBtn.transform, 80, 80, 60, 60, "check");
        // The Shell's Rigidbody is what Print counts as shells in the air; its three children
        // start inactive.
        GameObject shell = Obj("Shell", prefabs);
        shell.AddComponent<Rigidbody>();
        foreach (string n in new[] { "h", "r", "s" }) Obj(n, shell.transform, false);
        // Passed to every Bomb as its explosionPrefab.
        GameObject explosion = Obj("Explosion", prefabs);
        explosion.AddComponent<ParticleSystem>();

        // The canvas and every page are full 1080x1920 panels at the origin, and every coordinate
        // below is a screen position on that layout.
        Transform canvas = Panel("Canvas", r).transform;
        game.bgImage = Img("Background", canvas, 540, 960, 1080, 1920, "bg_menu");
        // CameraView starts inactive; Print mentions the camera feed only while it is active.
        GameObject view = Ui("CameraView", canvas, 540, 960, 1080, 1920, false);
        game.webCamera = view.AddComponent<WebCamera>();
        game.webCamera.rawImage = view.AddComponent<RawImage>();

        // Of the three pages only the menu starts shown; the others start inactive with alpha 0.
        ui.menuCanvasGroup = Page("MenuScreen", canvas, true);
        Transform menu = ui.menuCanvasGroup.transform;
        // Label returns the button's child Text, so the UI text fields hold the label, not the
        // button.
        ui.playText = Label(Btn("Play", menu, 540, 1000, "btn_play", ui.btnPlay, 500, 180), "PLAY");
        ui.moreGamesText = Label(Btn("MoreGames", menu, 540, 760, "btn_more_games", ui.btnMoreGames, 500, 150), "MORE GAMES");
        ui.policyText = Label(Btn("Policy", menu, 540, 150, "btn_policy", ui.btnPolicy, 500, 80), "Privacy Policy");

        ui.chooseCanvasGroup = Page("ChooseScreen", canvas, false);
        Transform choose = ui.chooseCanvasGroup.transform;
        // The title carries a LocalizeText with its text_ru field set.
        Txt("Title", choose, 540, 1800, "CHOOSE YOUR WEAPON").gameObject.AddComponent<LocalizeText>().text_ru = "ВЫБЕРИ ОРУЖИЕ";
        for (int i = 0; i < gunNames.Length; i++)
        {
            // A per-iteration copy for the lambda; capturing i itself would give every button its
            // final value, 8.
            int n = i;
            // Two columns, 500 apart, and each row 260 lower: gun 5 gives 5 % 2 = 1, so x = 790,
            // and 5 / 2 = 2, so y = 1550 - 520 = 1030, with sprite gun_sniper2.
            Btn(gunNames[i], choose, 290 + 500 * (i % 2), 1550 - 260 * (i / 2), "gun_" + gunNames[i].ToLowerInvariant(),
                () => ui.btnChoose(n), 460, 230).gameObject.AddComponent<CustomShapeButton>();
        }
        for (int i = 0; i < bombNames.Length; i++)
        {
            int n = i;
            // One row from x 150 in steps of 260: 150, 410, 670 and 930; each Lock image sits 70
            // to the right at height 520.
            float x = 150 + 260 * i;
            Button b = Btn(bombNames[i], choose, x, 450, "grenade_" + bombNames[i].ToLowerInvariant(), () => ui.btnChooseBomb(n), 220, 220);
            Img("Lock", b.transform, x + 70, 520, 60, 60, "lock");
            Label(b, bombNames[i].ToUpperInvariant());
            // Every grenade button joins ui.lockBtnList, and openItemList gets one flag per
            // grenade, true only for index 0, so Frag alone starts open.
            ui.lockBtnList.Add(b);
            game.openItemList.Add(i == 0);
        }
        // The choose screen's Back calls btnBack2, while the game screen's Back below calls
        // btnBack.
        Btn("Back", choose, 100, 1820, "btn_back", ui.btnBack2);

        ui.gameCanvasGroup = Page("GameScreen", canvas, false);
        Transform gs = ui.gameCanvasGroup.transform;
        // The full-screen TouchPad that the console's drag command looks up by this name.
        Ui("TouchPad", gs, 540, 960, 1080, 1920).AddComponent<TouchPad>();
        Btn("Back", gs, 100, 1820, "btn_back", ui.btnBack);
        Btn("Mode", gs, 980, 1820, "btn_mode", ui.btnChangeMode);
        Btn("Share", gs, 980, 1660, "btn_share", ui.btnShare);
        // The three mode panels are built inactive under the game screen.
        game.buildMode = BuildPanel(gs, game, item);
        game.fireMode = FirePanel(gs, game, shell);
        game.grenadeMode = GrenadePanel(gs, game);

        // The popup starts inactive; Print lists it only while it is active.
        GameObject popupObj = Ui("Popup", canvas, 540, 960, 900, 700, false);
        RxPopup popup = game.rxPopup = popupObj.AddComponent<RxPopup>();
        popup.messageText = Txt("Message", popupObj.transform, 540, 1100, "Open new element for viewing ads?");
        popup.yesText = Label(Btn("Yes", popupObj.transform, 540, 850, "btn_yes", popup.OnYesButton, 300, 140), "Yes");
        Btn("Close", popupObj.transform, 900, 1250, "btn_close", popup.OnClosePopupButton, 100, 100);

        // game.gunObj and ui.gunTrans share the Guns holder, under which each gun gets its own
        // inactive Holder.
        game.gunObj = Obj("Guns", r);
        ui.gunTrans = game.gunObj.transform;
        for (int i = 0; i < gunNames.Length; i++) game.weaponList.Add(Gun(i, game.gunObj.transform));
        game.bombObj = Obj("Grenades", r);
        // Bombs go under the Grenades holder; Print reports any other active child there as an
        // explosion.
        for (int i = 0; i < bombNames.Length; i++) game.grenadeMode.bombList.Add(Grenade(i, game.bombObj.transform, explosion));
        // Background sprites in the order menu, gun, grenade, indices 0 to 2.
        foreach (string n in new[] { "bg_menu", "bg_gun", "bg_grenade" }) game.bgSpriteList.Add(Spr(n));

        // Activation wakes every component at once, as a scene load does.
        root.SetActive(true);
        return game;
    }

    static BuildMode BuildPanel(Transform parent, Game game, GameObject itemPrefab)
    {
        GameObject panel = Panel("BuildMode", parent, false);
        BuildMode bm = panel.AddComponent<BuildMode>();
        Transform t = panel.transform;
        bm.game = game;
        // The four category buttons follow the order of gunParts sections and of the Weapon lists
        // in Gun, so index n means the same category in all three.
        bm.categoryPadTrans = Panel("Categories", t).transform;
        string[] categories = { "Scopes", "Accessories", "Underbarrel", "Barrel" };
        for (int i = 0; i < categories.Length; i++)
        {
            int n = i;
            Button b = Btn(categories[i], bm.categoryPadTrans, 150 + 260 * i, 200, "cat_" + categories[i].ToLowerInvariant(), () => bm.categoryBtn(n), 220, 220);
            Label(b, categories[i].ToUpperInvariant());
            bm.categoryObjList.Add(b.gameObject);
        }
        // The part pad starts inactive.
        bm.partPadTrans = Panel("Parts", t, false).transform;
        bm.partContentPadTrans = Ui("Content", bm.partPadTrans, 540, 200, 1080, 300).transform;
        // The sound and vibration buttons call UI, and each sprite pair holds off at index 0 and
        // on at index 1.
        bm.soundBtn = Btn("Sound", t, 100, 1500, "sound_on", game.ui.btnSound);
        bm.vibroBtn = Btn("Vibro", t, 100, 1350, "vibro_on", game.ui.btnVibro);
        bm.soundSprite = Pair("sound");
        bm.vibroSprite = Pair("vibro");
        // Index 0 is the lock icon and index 1 the check.
        bm.dopSpriteItem = new List<Sprite> { Spr("lock"), Spr("check") };
        bm.itemPrefab = itemPrefab;
        // Two DataBase.partWeapon values, mod_back and mod_stock, go into startSetPartList.
        bm.startSetPartList.Add(new Weapon.SetPart { namePart = DataBase.partWeapon.mod_back });
        bm.startSetPartList.Add(new Weapon.SetPart { namePart = DataBase.partWeapon.mod_stock });
        // Extra objects shown with a part (a scope's mount, an underbarrel rail). Beams and lights
        // are left to FireMode.
        bm.prefixStringList.AddRange(new[] { "_mount", "_rail" });
        return bm;
    }

    static FireMode FirePanel(Transform parent, Game game, GameObject shell)
    {
        GameObject panel = Panel("FireMode", parent, false);
        FireMode fm = panel.AddComponent<FireMode>();
        Transform t = panel.transform;
        fm.game = game;
        fm.bulletPrefab = shell;
        fm.soundBtn = Btn("Sound", t, 100, 1500, "sound_on", game.ui.btnSound);
        fm.vibroBtn = Btn("Vibro", t, 100, 1350, "vibro_on", game.ui.btnVibro);
        fm.mode3dBtn = Btn("3D", t, 980, 1450, "3d_off", fm.btn3DMode);
        fm.aimBtn = Btn("Aim", t, 980, 1300, "aim_off", fm.btn3DFace);
        fm.lightBtn = Btn("Light", t, 980, 1000, "light_off", fm.btnLight);
        fm.laserBtn = Btn("Laser", t, 980, 850, "laser_off", fm.btnLaser);
        fm.reloadBtn = Btn("Reload", t, 980, 450, "btn_reload", fm.btnReload);
        // No click listener; the ShotButton added next sends press and release to FireMode.
        fm.screenBtn = Btn("Shot", t, 540, 300, "btn_shot", null, 300, 300);
        fm.screenBtn.gameObject.AddComponent<ShotButton>().fireMode = fm;
        fm.ammoText = Txt("Ammo", t, 150, 300, "");
        fm.dotsTrans = Panel("Dots", t).transform;
        // Three dots centred on the screen, all starting inactive.
        foreach (string c in new[] { "red", "green", "violet" })
            fm.dotList.Add(Img("Dot_" + c, fm.dotsTrans, 540, 960, 20, 20, "dot_" + c, false).gameObject);
        fm.soundSprite = Pair("sound");
        fm.vibroSprite = Pair("vibro");
        fm.aimSprite = Pair("aim");
        fm.mode3DSprite = Pair("3d");
        fm.lightSprite = Pair("light");
        fm.laserSprite = Pair("laser");
        return fm;
    }

    static GrenadeMode GrenadePanel(Transform parent, Game game)
    {
        GameObject panel = Panel("GrenadeMode", parent, false);
        GrenadeMode gm = panel.AddComponent<GrenadeMode>();
        Transform t = panel.transform;
        gm.game = game;
        // GrenadeMode wires its pin, restart, sound and vibration buttons itself.
        gm.explBtn = Btn("Pin", t, 540, 300, "btn_pin", null, 400, 160);
        Label(gm.explBtn, "PULL THE PIN").gameObject.AddComponent<LocalizeText>().text_ru = "ВЫДЕРНИ ЧЕКУ";
        gm.restartBtn = Btn("Restart", t, 980, 300, "btn_restart");
        gm.soundBtn = Btn("Sound", t, 100, 1500, "sound_on");
        gm.vibroBtn = Btn("Vibro", t, 100, 1350, "vibro_on");
        // Unlike the other grenade buttons, Back is wired here, to gm.btnBack.
        Btn("GrenadeBack", t, 100, 1660, "btn_back", gm.btnBack);
        gm.soundSprite = Pair("sound");
        gm.vibroSprite = Pair("vibro");
        return gm;
    }

    static Weapon Gun(int n, Transform parent)
    {
        // The holder starts inactive and the gun inside is active, so activating the holder alone
        // shows the gun.
        GameObject holder = Obj(gunNames[n] + "Holder", parent, false);
        GameObject obj = Obj(gunNames[n] + "Gun", holder.transform);
        Transform t = obj.transform;
        // Every gun is turned 90 degrees about y.
        t.localRotation = Quaternion.Euler(P(0, 90));
        Weapon w = obj.AddComponent<Weapon>();
        w.ammo = gunAmmo[n];
        w.timeShot = gunTimeShot[n];
        // Each moving part starts at the local position given to Obj and is paired with an end
        // value: the Mag goes from (0, -0.1) to (0, -0.4).
        w.magTrans = Obj("Mag", t, true, P(0, -0.1f)).transform;
        w.endMagPosition = P(0, -0.4f);
        w.sliderTrans = Obj("Slider", t, true, P(0, 0.08f)).transform;
        w.endSliderPosition = P(-0.08f, 0.08f);
        w.triggerTrans = Obj("Trigger", t, true, P(0.02f, -0.05f)).transform;
        w.endTriggerPosition = P(0.01f, -0.05f);
        w.endTriggerAngle = P(0, 0, 20);
        w.pumpTrans = Obj("Pump", t, true, P(0.2f, -0.03f)).transform;
        w.endPumpPosition = P(0.05f, -0.03f);
        w.boltTrans = Obj("Bolt", t, true, P(-0.1f, 0.05f)).transform;
        w.endBoltPosition = P(-0.2f, 0.05f);
        w.bulletPlaceTrans = Obj("BulletPlace", t, true, P(0, 0.08f)).transform;
        w.endRecoilPosition = P(-0.05f, 0.02f);
        w.endRecoilAngle = P(0, 0, 8);
        // Four effect children, all active, under the Particle; Print's flash line lists whichever
        // are active.
        w.particle = Obj("Particle", t).AddComponent<ParticleSystem>();
        foreach (string s in new[] { "Explosion", "Smoke1", "ExplosionL", "Smoke1L" }) Obj(s, w.particle.transform);
        // Two variants of each sound: shot_1 and shot_2, and likewise for the other lists.
        for (int i = 1; i <= 2; i++)
        {
            w.shotSndList.Add(Snd("shot_" + i, t));
            w.shotSilenceSndList.Add(Snd("shot_silenced_" + i, t));
            w.insertSndList.Add(Snd("insert_" + i, t));
        }
        w.maginSnd = Snd("mag_in", t);
        w.magoutSnd = Snd("mag_out", t);
        w.sliderSnd = Snd("slider", t);
        w.reloadSnd = Snd("reload", t);
        w.pumpSnd = Snd("pump", t);

        // Four sections split on '|', filled in list order; an empty section, like Pistol4's
        // scopes, adds nothing.
        string[] categories = gunParts[n].Split('|');
        List<Weapon.SetPart>[] lists = { w.scopesList, w.accessoriesList, w.underbarrelList, w.barrelList };
        for (int c = 0; c < lists.Length; c++)
        {
            foreach (string token in categories[c].Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // A trailing * only marks the lock: "scope_3*" becomes mod_scope_3 with isLock
                // true.
                string name = "mod_" + token.TrimEnd('*');
                lists[c].Add(new Weapon.SetPart
                {
                    isLock = token.EndsWith("*"),
                    namePart = (DataBase.partWeapon)Enum.Parse(typeof(DataBase.partWeapon), name),
                });
                // Each part object is named like its enum value and starts inactive.
                GameObject part = Obj(name, t, false);
                // Only barrel-section parts get an explosionPoint, at (0.35, 0).
                if (c == 3) Obj("explosionPoint", part.transform, true, P(0.35f, 0));
                // Substring tests: flashlaser_1 contains both "laser" and "flash", so it gets a
                // _beam and a _light, while laser_1 gets only a _beam.
                if (name.Contains("laser")) Obj(name + "_beam", t, false);
                if (name.Contains("flash")) Obj(name + "_light", t, false);
                // The _mount and _rail objects match the suffixes in BuildMode's prefixStringList.
                if (c == 0) Obj(name + "_mount", t, false);
                if (c == 2) Obj(name + "_rail", t, false);
            }
        }
        // Every gun also gets an active explDefault at (0.25, 0).
        Obj("explDefault", t, true, P(0.25f, 0));
        return w;
    }

    static Bomb Grenade(int n, Transform parent, GameObject explosion)
    {
        // Each grenade starts inactive under the Grenades holder.
        GameObject obj = Obj(bombNames[n] + "Grenade", parent, false);
        Bomb b = obj.AddComponent<Bomb>();
        b.type = bombTypes[n];
        b.grenadeTrans = Obj("Body", obj.transform).transform;
        // Print reports this pin's local position.
        b.chekaTrans = Obj("Ring", obj.transform, true, P(20, 40)).transform;
        b.launchSnd = Snd("pin_pull", obj.transform);
        b.explosionSnd = Snd("explosion", obj.transform);
        b.explosionPrefab = explosion;
        b.explosionSpawnPosV3 = Vector3.zero;
        b.timeExplosion = bombTimes[n];
        return b;
    }

    // Helpers: a plain object, a UI object at a screen point, a screen, a button, texts and images.

    static GameObject Obj(string name, Transform parent, bool active = true, Vector3 localPosition = default)
    {
        // The parent is set first, so localPosition is relative to it.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = localPosition;
        go.SetActive(active);
        return go;
    }

    static GameObject Ui(string name, Transform parent, float x, float y, float w, float h, bool active = true)
    {
        // Created with a RectTransform so its size can be set; position is set in world space, so
        // x and y stay screen coordinates whatever the parent.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        go.transform.position = P(x, y);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Full 1080x1920 rect at the origin.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active = true) => Ui(name, parent, 0, 0, 1080, 1920, active);

    static CanvasGroup Page(string name, Transform parent, bool shown)
    {
        CanvasGroup group = Panel(name, parent, shown).AddComponent<CanvasGroup>();
        // Hidden pages are both inactive and transparent.
        group.alpha = shown ? 1f : 0f;
        return group;
    }

    /// <summary>
    /// Buttons default to 160x160; a null onClick leaves the button without a listener.
    /// </summary>
    static Button Btn(string name, Transform parent, float x, float y, string sprite, UnityAction onClick = null, float w = 160, float h = 160)
    {
        GameObject go = Ui(name, parent, x, y, w, h);
        go.AddComponent<Image>().sprite = Spr(sprite);
        Button button = go.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static Text Label(Button button, string text)
    {
        // The label is centred on the button and sized 400x80 by Txt.
        Vector3 p = button.transform.position;
        return Txt("Label", button.transform, p.x, p.y, text);
    }

    static Text Txt(string name, Transform parent, float x, float y, string text)
    {
        Text t = Ui(name, parent, x, y, 400, 80).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent, float x, float y, float w, float h, string sprite, bool active = true)
    {
        Image image = Ui(name, parent, x, y, w, h, active).AddComponent<Image>();
        image.sprite = Spr(sprite);
        return image;
    }

    static Vector3 P(float x, float y, float z = 0f) => new Vector3(x, y, z);

    static AudioSource Snd(string name, Transform parent) => Obj(name, parent).AddComponent<AudioSource>();

    static Sprite Spr(string name)
    {
        // Whatever Resources.Load returns is cached, null included; SpriteName then prints "-" for
        // that sprite.
        if (!sprites.TryGetValue(name, out Sprite sprite)) sprites[name] = sprite = Resources.Load<Sprite>(name);
        return sprite;
    }

    /// <summary>Icons for a toggle: index 0 off, index 1 on.</summary>
    static List<Sprite> Pair(string name) => new List<Sprite> { Spr(name + "_off"), Spr(name + "_on") };

    // Finding objects for the console and the tests.

    /// <summary>A live object by its name or its child Text's text, preferring one active in the hierarchy.</summary>
    public static GameObject Find(string nameOrLabel)
    {
        GameObject best = null;
        int bestRank = int.MaxValue;
        Search(root.transform, nameOrLabel, ref best, ref bestRank);
        return best;
    }

    static void Search(Transform parent, string key, ref GameObject best, ref int bestRank)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject go = parent.GetChild(i).gameObject;
            // Rank 0 means a name match and 1 a label match, and an inactive object adds 2. An
            // active label match (1) beats an inactive name match (2); on equal ranks the first in
            // depth-first order stays, since only a strictly lower rank replaces it.
            int rank = go.name == key ? 0 : LabelOf(go) == key ? 1 : -1;
            if (rank >= 0)
            {
                if (!go.activeInHierarchy) rank += 2;
                if (rank < bestRank)
                {
                    best = go;
                    bestRank = rank;
                }
            }
            // Recurses under every child, inactive ones included; the root itself is never a
            // candidate.
            Search(go.transform, key, ref best, ref bestRank);
        }
    }

    /// <summary>
    /// Only direct children are checked, and the first one with a Text gives the label.
    /// </summary>
    static string LabelOf(GameObject go)
    {
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Text text = go.transform.GetChild(i).gameObject.GetComponent<Text>();
            if (text) return text.text;
        }
        return null;
    }

    // What the screen shows.

    public static string Print()
    {
        Game game = Game.instance;
        UI ui = game.ui;
        StringBuilder sb = new StringBuilder();
        // Pages are printed in menu, choose, game order; an inactive page is skipped, and a
        // visible one below full alpha shows it, as in "(alpha 0.5)".
        foreach (CanvasGroup page in new[] { ui.menuCanvasGroup, ui.chooseCanvasGroup, ui.gameCanvasGroup })
        {
            if (!page.gameObject.activeInHierarchy) continue;
            sb.Append("screen ").Append(page.name);
            if (page.alpha < 1f) sb.Append(" (alpha ").Append(F(page.alpha)).Append(')');
            sb.AppendLine();
            Walk(page.transform, sb);
        }
        if (game.rxPopup.gameObject.activeInHierarchy)
        {
            sb.AppendLine("popup");
            Walk(game.rxPopup.transform, sb);
        }
        // The background line always appears, with "-" for no sprite.
        sb.Append("background ").Append(SpriteName(game.bgImage.sprite));
        if (!game.camera.orthographic) sb.Append(", 3D view");
        if (game.webCamera.gameObject.activeInHierarchy)
            sb.Append(", camera feed ").Append(game.webCamera.rawImage.texture != null ? "on" : "off");
        sb.AppendLine();
        // The guns, shells, grenades and explosions are seen only behind the game screen.
        if (!ui.gameCanvasGroup.gameObject.activeInHierarchy) return sb.ToString().TrimEnd();
        foreach (Weapon w in game.weaponList)
        {
            if (!w.gameObject.activeInHierarchy) continue;
            // The rotation goes through V's angle rounding, so 359.96 prints as 0.
            sb.Append("gun ").Append(w.name).Append(" rotation ").Append(V(w.transform.rotation.eulerAngles, true))
              .Append(" at ").Append(V(w.transform.position, false)).AppendLine();
            // Parts are the active children named mod_; the flash line lists every active child of
            // the Particle, or " none".
            sb.Append("  parts:").Append(ActiveChildren(w.transform, "mod_")).AppendLine();
            sb.Append("  flash:").Append(ActiveChildren(w.particle.transform, "")).AppendLine();
        }
        // By default FindObjectsOfType skips inactive objects, so the Shell prefab under the
        // inactive Prefabs holder is not counted.
        int shells = UnityEngine.Object.FindObjectsOfType<Rigidbody>().Length;
        if (shells > 0) sb.Append("shells in the air: ").Append(shells).AppendLine();
        foreach (Bomb b in game.grenadeMode.bombList)
            if (b.gameObject.activeInHierarchy)
                sb.Append("grenade ").Append(b.name).Append(" type ").Append(b.type)
                  .Append(" pin at ").Append(V(b.chekaTrans.localPosition, false)).AppendLine();
        // Active children of Grenades that have no Bomb are reported as explosions.
        for (int i = 0; i < game.bombObj.transform.childCount; i++)
        {
            GameObject go = game.bombObj.transform.GetChild(i).gameObject;
            if (go.activeInHierarchy && !go.GetComponent<Bomb>()) sb.Append("explosion ").Append(go.name).AppendLine();
        }
        // TrimEnd drops the last newline.
        return sb.ToString().TrimEnd();
    }

    /// <summary>One line a button (label or name, sprite, marks, disabled), text or image.</summary>
    static void Walk(Transform parent, StringBuilder sb)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform t = parent.GetChild(i);
            GameObject go = t.gameObject;
            // activeSelf is enough, since the page or popup was already checked as active in the
            // hierarchy.
            if (!go.activeSelf) continue;
            Button button = go.GetComponent<Button>();
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            // A button takes one line, and its children are read only as marks, not walked.
            if (button)
            {
                string label = LabelOf(go);
                sb.Append("  ").Append(label != null ? "\"" + Clean(label) + "\"" : go.name)
                  .Append(" [").Append(SpriteName(image ? image.sprite : null)).Append(']');
                for (int j = 0; j < t.childCount; j++)
                {
                    Image mark = t.GetChild(j).gameObject.GetComponent<Image>();
                    // Each enabled, active child Image is added as a mark, as in " +check" on an
                    // item.
                    if (mark && mark.enabled && mark.gameObject.activeSelf) sb.Append(" +").Append(SpriteName(mark.sprite));
                }
                if (!button.interactable) sb.Append(" (disabled)");
                sb.AppendLine();
                continue;
            }
            if (text) sb.Append("  \"").Append(Clean(text.text)).AppendLine("\"");
            else if (image && image.enabled) sb.Append("  (").Append(SpriteName(image.sprite)).AppendLine(")");
            Walk(t, sb);
        }
    }

    static string ActiveChildren(Transform parent, string prefix)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform t = parent.GetChild(i);
            if (t.gameObject.activeSelf && t.name.StartsWith(prefix)) sb.Append(' ').Append(t.name);
        }
        return sb.Length > 0 ? sb.ToString() : " none";
    }

    static string SpriteName(Sprite sprite) => sprite ? sprite.name : "-";

    /// <summary>
    /// Removes rich-text tags and joins lines: "&lt;b&gt;PLAY&lt;/b&gt;\nNOW" prints as "PLAY NOW".
    /// </summary>
    static string Clean(string text) => Regex.Replace(text, "<[^>]*>", "").Replace("\n", " ");

    /// <summary>
    /// Two decimals with trailing zeros dropped: 0.5 prints "0.5" and 1.0 prints "1".
    /// </summary>
    static string F(float value) => Math.Round(value, 2).ToString("0.##", CultureInfo.InvariantCulture);

    static string V(Vector3 v, bool angles)
    {
        float[] xyz = { v.x, v.y, v.z };
        for (int i = 0; i < 3; i++)
        {
            // Angles are rounded to one decimal and wrapped: 359.96 rounds to 360.0, and % 360
            // gives 0.
            if (angles) xyz[i] = (float)Math.Round(xyz[i], 1) % 360f;
            // Float noise such as -0.001 is forced to 0 before formatting.
            if (Math.Abs(xyz[i]) < 0.005f) xyz[i] = 0f;
        }
        return "(" + F(xyz[0]) + ", " + F(xyz[1]) + ", " + F(xyz[2]) + ")";
    }
}
