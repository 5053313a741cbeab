/*
 * Plays the game through the shared GameTest helpers, one scenario per test. Each test calls
 * Build, then taps controls by name, lets time pass through Host, and checks several things: which
 * screens are shown, sprite names, PlayerPrefs keys, and the Host.log lines that record sounds,
 * vibration, ads, URLs and Android calls. Culture and PlayerPrefs keys are set before Build when a
 * test needs the game to start with them. The tests tap Back before a Restart or before reading
 * saved data, which is when they expect choices to be stored.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of GAME.md, in its order.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void StartShowsMenuWithLocksInRussian()
    {
        // With item2 stored as open before start, openItemList is expected as open, locked, open,
        // locked. Each lock button's first child is expected to be shown exactly where its item is
        // locked.
        PlayerPrefs.SetInt("item2", 1);
        // The culture is set before Build, so the menu and popup labels below are checked in
        // Russian.
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        Build();
        // The part dictionary is expected to hold one entry for each value of the partWeapon enum.
        Assert.Equal(Enum.GetValues(typeof(DataBase.partWeapon)).Length, game.db.partDictinary.Count);
        Assert.Equal(new[] { true, false, true, false }, game.openItemList);
        Assert.Equal(new[] { false, true, false, true }, game.ui.lockBtnList.Select(b => b.transform.GetChild(0).gameObject.activeSelf));
        Assert.True(Shown("MenuScreen"));
        Assert.False(Shown("ChooseScreen") || Shown("GameScreen"));
        Assert.Equal("ИГРАТЬ", game.ui.playText.text);
        Assert.Equal("ДРУГИЕ ИГРЫ", game.ui.moreGamesText.text);
        Assert.Equal("Политика Конфиденциальности", game.ui.policyText.text);
        Assert.Equal("Да", game.rxPopup.yesText.text);
        // Fixes the starting magazine and pump offsets of weapon index 7 as set up at start.
        Assert.Equal(new Vector3(0, -0.1f), game.weaponList[7].startMagPosition);
        Assert.Equal(new Vector3(0.2f, -0.03f), game.weaponList[7].startPumpPosition);
    }

    [Fact]
    public void PlayBackAndEscapeMoveBetweenMenuAndChoose()
    {
        Build();
        Tap("Play");
        Assert.True(Shown("ChooseScreen"));
        Assert.False(Shown("MenuScreen"));
        Assert.Contains("sound click", Host.log);
        Tap("Back");
        Assert.True(Shown("MenuScreen"));
        Assert.False(Shown("ChooseScreen"));
        Tap("Play");
        // On ChooseScreen, Escape goes back a screen rather than quitting. The half second lets
        // the screen change finish before visibility is checked.
        Escape();
        Host.Run(0.5f);
        Assert.True(Shown("MenuScreen"));
        Assert.False(Shown("ChooseScreen") || Host.quit);
        // Escape on MenuScreen is the case that sets Host.quit.
        Escape();
        Assert.True(Host.quit);
    }

    [Fact]
    public void MoreGamesAndPolicyOpenTheirUrls()
    {
        Build();
        // A time of 0 is passed because only the logged URLs are checked, not any screen change.
        Tap("MoreGames", 0);
        Tap("Policy", 0);
        // The filter keeps only the URL lines, so the assertion fixes both URLs and the order of
        // the taps.
        Assert.Equal(new[] { "open URL https://example.com/more-games", "open URL https://example.com/privacy-policy" },
            Host.log.Where(l => l.StartsWith("open URL")));
    }

    [Fact]
    public void SoundAndVibrationTogglesAreSaved()
    {
        Build();
        Open("Pistol1");
        // Both toggles are turned off in a weapon screen; with sound off, every AudioSource is
        // expected at volume 0.
        Tap("Sound");
        Tap("Vibro");
        Assert.Equal("sound_off", SpriteOf("Sound"));
        Assert.Equal("vibro_off", SpriteOf("Vibro"));
        Assert.All(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => Assert.Equal(0f, s.volume));
        Tap("Back");
        // After Back and Restart, the menu click is logged as muted and both sprites are still
        // off, so the toggles are expected to come back from saved state.
        Restart();
        Tap("Play");
        Assert.Contains("sound click (muted)", Host.log);
        Tap("Pistol1");
        Assert.Equal("sound_off", SpriteOf("Sound"));
        Assert.Equal("vibro_off", SpriteOf("Vibro"));
        // Turning sound back on sets every AudioSource to volume 1.
        Tap("Sound");
        Assert.Equal("sound_on", SpriteOf("Sound"));
        Assert.All(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => Assert.Equal(1f, s.volume));
    }

    [Fact]
    public void ChoosingGunOpensBuildModeIn2D()
    {
        Build();
        // Sniper1 is expected to open in build mode with the gun background and an orthographic
        // camera.
        Open("Sniper1");
        Assert.True(Shown("GameScreen") && Shown("BuildMode"));
        Assert.False(Shown("ChooseScreen") || Shown("FireMode") || Shown("GrenadeMode") || Shown("CameraView"));
        Assert.Equal("bg_gun", game.bgImage.sprite.name);
        Assert.True(game.camera.orthographic);
        // Checks every index from 0 to 7 and expects only index 4 active, so exactly one weapon
        // object is shown.
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, 8).Where(i => game.weaponList[i].gameObject.activeInHierarchy));
    }

    [Fact]
    public void BuildModeFitsPartsAndKeepsThemAfterRestart()
    {
        Build();
        Open("Pistol1");
        // For Pistol1 the third category object is hidden, while the other three are shown.
        Assert.Equal(new[] { true, true, false, true }, game.buildMode.categoryObjList.Select(o => o.activeSelf));
        Tap("Scopes", 0.1f);
        // The item list starts with BACK and STOCK ITEM, and after them come the scopes for this
        // pistol.
        Assert.Equal(new[] { "BACK", "STOCK ITEM", "SMALL RDS JG-05", "SMALL RDS JG-09" }, game.buildMode.itemList.Select(i => i.text.text));
        Assert.Equal("lock", Mark("SMALL RDS JG-09"));
        // Fitting a scope also brings in its mount part, and the list marks the chosen item with a
        // check.
        Tap("SMALL RDS JG-05", 0.1f);
        Assert.Equal("check", Mark("SMALL RDS JG-05"));
        Assert.True(Part("mod_scope_2") && Part("mod_scope_2_mount"));
        Tap("BACK", 0.1f);
        Tap("Barrel", 0.1f);
        // Two barrel parts are tapped in a row. Only the later one, the muzzle brake
        // (mod_barrel_1), stays on, so a slot holds one part at a time.
        Tap("SILENCER P-02", 0.1f);
        Tap("MUZZLE BRAKE MC-02", 0.1f);
        Assert.True(Part("mod_barrel_1"));
        Assert.False(Part("mod_silencer_1"));
        Tap("Back");
        // After Back and Restart, the fitted scope, mount and barrel are all expected back on
        // Pistol1.
        Restart();
        Open("Pistol1");
        Assert.True(Part("mod_scope_2") && Part("mod_scope_2_mount") && Part("mod_barrel_1"));
        Tap("Barrel", 0.1f);
        // Choosing STOCK ITEM clears the barrel part. The in-memory save for weapon 0 then holds
        // mod_stock in that slot, without needing Back.
        Tap("STOCK ITEM", 0.1f);
        Assert.False(Part("mod_barrel_1"));
        Assert.Equal("mod_stock", game.buildMode.dataSave.weaponDataList[0].barrel);
    }

    [Fact]
    public void LockedPartOpensAdAndUnlocksAfterIt()
    {
        Build();
        Open("Pistol1");
        Tap("Scopes", 0.1f);
        // Tapping a locked part opens the popup instead of fitting the part. Closing the popup
        // leaves the lock mark in place.
        Tap("SMALL RDS JG-09", 0.1f);
        Assert.True(Shown("Popup"));
        Assert.False(Part("mod_scope_3"));
        Tap("Close", 0.1f);
        Assert.False(Shown("Popup"));
        Assert.Equal("lock", Mark("SMALL RDS JG-09"));
        Tap("SMALL RDS JG-09", 0.1f);
        // Yes plays a rewarded video, logged as Finished, closes the popup and removes the lock
        // mark. A further tap then fits the part.
        Tap("Yes", 0.1f);
        Assert.Contains("ad: video rewardedVideo (none shown), Finished", Host.log);
        Assert.False(Shown("Popup"));
        Assert.Null(Mark("SMALL RDS JG-09"));
        Tap("SMALL RDS JG-09", 0.1f);
        Assert.True(Part("mod_scope_3"));
        Tap("Back");
        // Once Back is tapped, the stored save for weapon 0 holds no locked parts.
        Assert.Empty(((DataSave)PlayerPrefsSerializer.Load("data")).weaponDataList[0].lockPart);
    }

    [Fact]
    public void LockedGrenadeUnlocksAfterAdThenOpens()
    {
        Build();
        Tap("Play");
        // Smoke is locked at first start, so its tap opens the popup over ChooseScreen rather than
        // opening the grenade.
        Tap("Smoke", 0.1f);
        Assert.True(Shown("Popup") && Shown("ChooseScreen"));
        Assert.False(Shown("GameScreen"));
        Tap("Yes", 0.1f);
        Assert.False(Shown("Popup"));
        // After the ad, item1 is stored as 1 and the Lock child on the Smoke button is hidden.
        // Tapping Smoke now opens it.
        Assert.Equal(1, PlayerPrefs.GetInt("item1"));
        Assert.False(Find("Smoke").transform.Find("Lock").gameObject.activeSelf);
        Tap("Smoke");
        Assert.True(Shown("GrenadeMode") && Shown("SmokeGrenade"));
        Assert.False(Shown("FragGrenade") || Shown("BuildMode") || Shown("ChooseScreen"));
        // Grenade mode shows only the chosen grenade and switches the background to the grenade
        // one.
        Assert.Equal("bg_grenade", game.bgImage.sprite.name);
    }

    [Fact]
    public void ModeSwitchesBetweenBuildAndFire()
    {
        Build();
        Open("Pistol1");
        // The fitted scope stays on the gun after moving to fire mode.
        Fit("Scopes", "SMALL RDS JG-05");
        Fire();
        Assert.True(Shown("FireMode") && game.ui.isFireMode.Value);
        Assert.False(Shown("BuildMode"));
        Assert.True(Part("mod_scope_2"));
        // The ammo label shows the current count followed by the capacity inside a smaller size
        // tag; here it is 7 of 7.
        Assert.Equal("7<size=7>/7</size>", TextOf("Ammo"));
        // Mode goes back from fire to build and clears isFireMode.
        Tap("Mode");
        Assert.True(Shown("BuildMode"));
        Assert.False(Shown("FireMode") || game.ui.isFireMode.Value);
    }

    [Fact]
    public void ShotRecoilsFlashesAndThrowsShell()
    {
        Build();
        Open("Pistol1");
        Fire();
        // The gun's parent is watched because recoil moves it, not the gun itself.
        Transform holder = Gun.transform.parent;
        Shoot();
        Assert.Equal(6, Ammo);
        // One shot takes ammo from 7 to 6, pushes the holder to negative x, vibrates for 75 ms and
        // logs the flash particles and a shot sound.
        Assert.True(holder.localPosition.x < 0);
        Assert.Contains("vibrate 75 ms", Host.log);
        Assert.Contains("particles Explosion, Smoke1", Host.log);
        Assert.Contains(Host.log, ShotSound);
        // The only Rigidbody in the scene is the ejected shell. For this pistol its child named h
        // is shown.
        Rigidbody shell = Assert.Single(UnityEngine.Object.FindObjectsOfType<Rigidbody>());
        Assert.True(shell.transform.Find("h").gameObject.activeSelf);
        // Within 2.5 s the shell is gone and the holder is back at zero.
        Host.Run(2.5f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Rigidbody>());
        Assert.Equal(Vector3.zero, holder.localPosition);
    }

    [Fact]
    public void ThreeDModeRunsCameraAndAim()
    {
        Build();
        Open("Pistol1");
        Fire();
        // Turning on 3D switches to a perspective camera and asks for camera permission. It also
        // starts the rear camera and moves the gun to mode3DPosition.
        Tap("3D");
        Assert.False(game.camera.orthographic);
        Assert.Equal("3d_on", SpriteOf("3D"));
        Assert.Contains("permission asked: CAMERA, granted", Host.log);
        Assert.Contains("camera on: rear camera", Host.log);
        Assert.NotNull(game.webCamera.rawImage.texture);
        Assert.Equal(game.ui.mode3DPosition, game.ui.gunTrans.localPosition);
        // Aim moves the gun to mode3DFacePosition and scales the camera image by 1.5.
        Tap("Aim");
        Assert.Equal("aim_on", SpriteOf("Aim"));
        Assert.Equal(game.ui.mode3DFacePosition, game.ui.gunTrans.localPosition);
        Assert.Equal(Vector3.one * 1.5f, game.webCamera.transform.localScale);
        // Turning 3D off restores the orthographic camera, hides the camera view and Aim, and logs
        // the rear camera as stopped.
        Tap("3D");
        Assert.True(game.camera.orthographic);
        Assert.False(Shown("CameraView") || Shown("Aim"));
        Assert.Contains("camera off: rear camera", Host.log);
    }

    [Fact]
    public void LightAndLaserExcludeEachOther()
    {
        Build();
        Open("Pistol4");
        Fire();
        // Pistol4 has no accessory at first, so neither the Light nor the Laser button shows in
        // fire mode.
        Assert.False(Shown("Light") || Shown("Laser"));
        Tap("Mode");
        Fit("Accessories", "TAC SYSTEM FL-11");
        Fire();
        // With the light-and-laser accessory, both buttons appear and the beam is on by default.
        Assert.True(Shown("Light") && Shown("Laser") && Part("mod_flashlaser_2_beam"));
        // Light swaps the beam for the light and turns on the torch flash mode; Laser reverses
        // both.
        Tap("Light", 0.1f);
        Assert.True(Part("mod_flashlaser_2_light"));
        Assert.False(Part("mod_flashlaser_2_beam"));
        Assert.Equal("android: open.getParameters.setFlashMode(torch)", Host.log.Last(l => l.Contains("setFlashMode")));
        Tap("Laser", 0.1f);
        Assert.True(Part("mod_flashlaser_2_beam"));
        Assert.False(Part("mod_flashlaser_2_light"));
        Assert.Equal("android: open.getParameters.setFlashMode(off)", Host.log.Last(l => l.Contains("setFlashMode")));
        // The red dot shows only once 3D is on.
        Assert.False(Shown("Dot_red"));
        Tap("3D");
        Assert.True(Shown("Dot_red"));
    }

    [Fact]
    public void GrenadeExplodesAfterItsTimeAndRestarts()
    {
        Build();
        Tap("Play");
        Tap("Frag");
        // Keeps the frag grenade so its pin position and active state can be checked across
        // restarts.
        Bomb frag = game.grenadeMode.bombList[0];
        // 1.2 s after the pin is pulled, the pin has moved and no explosion has happened yet.
        // After 2 s more the grenade is hidden, and the explosion is shown, heard and felt as a
        // 150 ms vibration.
        Tap("Pin", 1.2f);
        Assert.False(Shown("Pin"));
        Assert.Contains("sound pin_pull", Host.log);
        Assert.Equal(new Vector3(0, 50), frag.chekaTrans.localPosition);
        Assert.DoesNotContain("sound explosion", Host.log);
        Host.Run(2f);
        Assert.False(frag.gameObject.activeSelf);
        Assert.True(Shown("Explosion(Clone)"));
        Assert.Contains("sound explosion", Host.log);
        Assert.Contains("vibrate 150 ms", Host.log);
        // Restart brings back the grenade and pin, returns the pin to (20, 40) and removes the
        // explosion.
        Tap("Restart", 0.1f);
        Assert.True(frag.gameObject.activeSelf && Shown("Pin"));
        Assert.Equal(new Vector3(20, 40), frag.chekaTrans.localPosition);
        Assert.Null(Find("Explosion(Clone)"));
        Tap("Pin");
        // Restart soon after a pull, followed by 3 s, still leaves the grenade active, so the
        // pending explosion is cancelled.
        Tap("Restart", 3f);
        Assert.True(frag.gameObject.activeSelf);
        Assert.Equal(new Vector3(20, 40), frag.chekaTrans.localPosition);
        Tap("Pin", 0.1f);
        // Leaving with GrenadeBack goes to the menu with the menu background and turns grenade
        // mode off.
        Tap("GrenadeBack");
        Assert.True(Shown("MenuScreen"));
        Assert.False(Shown("GameScreen") || game.grenadeMode.gameObject.activeSelf);
        Assert.Equal("bg_menu", game.bgImage.sprite.name);
        Tap("Play");
        // The pin was pulled just before leaving. Reopening Frag and waiting 3 s shows no
        // explosion, so leaving also cancels the fuse.
        Tap("Frag", 3f);
        Assert.True(frag.gameObject.activeSelf);
    }

    [Fact]
    public void BackLeavesFireModeForMenu()
    {
        Build();
        Open("Pistol1");
        Fire();
        // Back from fire mode goes straight to the menu and turns off both modes. It plays the
        // back click rather than the plain click.
        Tap("Back");
        Assert.True(Shown("MenuScreen"));
        Assert.False(Shown("GameScreen") || game.fireMode.gameObject.activeSelf || game.buildMode.gameObject.activeSelf);
        Assert.Equal("bg_menu", game.bgImage.sprite.name);
        Assert.Contains("sound click_back", Host.log);
    }

    [Fact]
    public void ShareSavesScreenshotAndSendsIntent()
    {
        Build();
        Open("Pistol1");
        // The share tap runs with no time after it, so the hidden canvas (alpha 0) can be seen
        // while the screenshot is taken. After 0.1 s the canvas is shown again.
        Tap("Share", 0);
        Assert.Equal(0f, game.ui.gameCanvasGroup.alpha);
        Host.Run(0.1f);
        Assert.Equal(1f, game.ui.gameCanvasGroup.alpha);
        // Exactly one image file is expected in the test folder. Its first four bytes are compared
        // with the fixed header expected of the saved image.
        string png = Assert.Single(Directory.GetFiles(dir, "img_*.png"));
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
        // The shared text is the share string followed by the app link, and the screenshot is
        // attached as a file Uri through a chooser.
        Assert.Contains(Host.log, l => l.StartsWith("android: android.content.Intent.putExtra(EXTRA_TEXT, Create new models of arms! In app ") && l.EndsWith(" https://share.example/app)"));
        Assert.Contains("android: android.content.Intent.putExtra(EXTRA_STREAM, Uri.fromFile)", Host.log);
        Assert.Contains("android: UnityPlayer.currentActivity.startActivity(Intent.createChooser)", Host.log);
        Share share = game.ui.GetComponent<Share>();
        // The log is cleared so that only the calls of each direct share are seen. Host.Step lets
        // the share run before the log is read.
        Host.log.Clear();
        share.OnShareSimpleText("hi");
        Host.Step();
        Assert.Contains("android: android.content.Intent.putExtra(EXTRA_TEXT, hi)", Host.log);
        Assert.Contains("android: UnityPlayer.currentActivity.startActivity(android.content.Intent)", Host.log);
        Host.log.Clear();
        // Sharing with audio sets the intent type to audio and attaches the given file.
        share.OnShareTextWithAudio("tune", png);
        Host.Step();
        Assert.Contains("android: android.content.Intent.setType(audio/*)", Host.log);
        Assert.Contains("android: android.content.Intent.putExtra(EXTRA_STREAM, Uri.fromFile)", Host.log);
    }

    [Fact]
    public void DragOnTouchPadTurnsGun()
    {
        Build();
        Open("Pistol1");
        // A horizontal drag of 10 on the touch pad leaves the gun at 86 degrees of yaw, with pitch
        // and roll summing to zero, checked to two decimals.
        Host.Drag(Find("TouchPad"), new Vector2(10, 0));
        Vector3 angles = Gun.transform.localRotation.eulerAngles;
        Assert.Equal(86f, angles.y, 2);
        Assert.Equal(0f, angles.x + angles.z, 2);
    }

    [Fact]
    public void GunButtonTakesTapOnlyOnOpaquePixel()
    {
        Build();
        Tap("Play");
        // After Shape, a click at position 230 on the Pistol1 button is refused and a click at
        // position 10 is taken and opens the game screen.
        Shape();
        Button button = ButtonOf("Pistol1");
        Assert.False(Host.Click(button, At(230)));
        Assert.True(Host.Click(button, At(10)));
        Host.Run(0.5f);
        Assert.True(Shown("GameScreen"));
    }

    [Fact]
    public void LabelsAndStringsInRussian()
    {
        // With Russian culture the choose title, the pin label and the share string come out in
        // Russian.
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        Build();
        Tap("Play");
        Assert.Equal("ВЫБЕРИ ОРУЖИЕ", TextOf("Title"));
        Tap("Frag");
        Assert.Equal("ВЫДЕРНИ ЧЕКУ", game.grenadeMode.explBtn.transform.Find("Label").gameObject.GetComponent<Text>().text);
        Assert.Equal("Создавай новые модели оружия! В приложении", LanguageController.GetString("share"));
        // A key with no entry comes back unchanged as the string itself.
        Assert.Equal("no_such_key", LanguageController.GetString("no_such_key"));
    }

    [Fact]
    public void AndroidToastAlertAndBothAnswers()
    {
        Build();
        // Toasts, alerts and both answers are logged in call order. An alert with one button lists
        // only that button.
        AndroidExtras extras = Find("AndroidExtras").GetComponent<AndroidExtras>();
        Host.log.Clear();
        extras.showToast("saved");
        extras.showAlertDialog("Delete?", "OK", "Cancel");
        extras.showAlertDialog("Done", "OK");
        UnityAndroidExtras.instance.answer(true);
        UnityAndroidExtras.instance.answer(false);
        Assert.Equal(new[] { "toast: saved", "alert: Delete? [OK] [Cancel]", "alert: Done [OK]", "positive clicked", "negative clicked" }, Host.log);
        // While the AndroidExtras object is inactive, an answer is not logged. After reactivating,
        // answers are logged again, giving two positive clicks in all.
        extras.gameObject.SetActive(false);
        UnityAndroidExtras.instance.answer(true);
        extras.gameObject.SetActive(true);
        UnityAndroidExtras.instance.answer(true);
        Assert.Equal(2, Count("positive clicked"));
    }

    [Fact]
    public void CameraSwitchesFacingAndTakesPhoto()
    {
        Build();
        Open("Pistol1");
        Fire();
        Tap("3D");
        WebCamera camera = game.webCamera;
        Host.log.Clear();
        // Switching to the front camera stops the rear one first, then sets a fixed rotation of
        // 180 and -90 degrees. The 1280 by 720 image gives the fitter's aspect ratio and the
        // photo's size.
        camera.SwitchCamera(true);
        Host.Step();
        Assert.Equal(new[] { "camera off: rear camera", "camera on: front camera" }, Host.log);
        Assert.Equal(Quaternion.Euler(new Vector3(0, 180, -90)), camera.transform.localRotation);
        Assert.Equal(1280f / 720f, camera.GetComponent<AspectRatioFitter>().aspectRatio);
        Texture2D photo = camera.getPhoto();
        Assert.Equal((1280, 720), (photo.width, photo.height));
        // Switching back restarts the rear camera.
        camera.SwitchCamera(false);
        Assert.Equal("camera on: rear camera", Host.log.Last());
    }

    [Fact]
    public void SerializerKeepsObjectsAcrossRestart()
    {
        // A Vec3 saved before Reset loads back with all three values, whether read untyped or
        // through the generic Load.
        PlayerPrefsSerializer.Save("pos", new Vec3(1, 2, 3));
        Reset();
        Vec3 loaded = (Vec3)PlayerPrefsSerializer.Load("pos");
        Assert.Equal((1f, 2f, 3f), (loaded.x, loaded.y, loaded.z));
        Assert.Equal(3f, ((Vec3)PlayerPrefsSerializer.Load<Vec3>("pos")).z);
        // A key that was never saved loads as null in both forms.
        Assert.Null(PlayerPrefsSerializer.Load("missing"));
        Assert.Null(PlayerPrefsSerializer.Load<Vec3>("missing"));
    }

    [Fact]
    public void DeletePrefsClearsSavedChoices()
    {
        // Sets up three kinds of saved state (weapon data, the unlocked smoke item and the sound
        // setting) so the Delete Prefs menu entry can be seen removing all three.
        Build();
        Tap("Play");
        Tap("Smoke", 0.1f);
        Tap("Yes", 0.1f);
        Tap("Pistol1");
        Tap("Sound");
        Tap("Back");
        Assert.True(PlayerPrefs.HasKey("data") && PlayerPrefs.HasKey("item1") && PlayerPrefs.HasKey("SoundEnabled"));
        Assert.True(Host.ContextMenu("Delete Prefs"));
        Assert.False(PlayerPrefs.HasKey("data") || PlayerPrefs.HasKey("item1") || PlayerPrefs.HasKey("SoundEnabled"));
        // After the restart, sound is on again and the smoke item is locked, so both go back to
        // their first-start values.
        Restart();
        Assert.True(Preferences.soundEnabled.Value);
        Assert.False(game.openItemList[1]);
    }
}
