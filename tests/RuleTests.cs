/*
 * Checks the rules the scenario tests rest on, using the same GameTest helpers and Host.log lines.
 * These cover first-launch lock lists, how the muzzle part changes the flash and shot sound, and
 * which laser dot shows. They also cover reload and shot timing for magazine, shotgun, sniper and
 * pump guns, serializer errors, the English fallback and the shaped button's hit test. Camera
 * permission timing, Escape priority and the grenade's sound and vibration toggles are checked as
 * well.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void FirstLaunchLocksMarkedPartsAndUnlockSurvivesRestart()
    {
        // An empty weapon list is saved before start. Opening a gun then fills one entry for each
        // of the eight weapons, each with its own first-launch lock list; weapon index 2 has none
        // and index 1 has two.
        PlayerPrefsSerializer.Save("data", new DataSave { weaponDataList = new List<DataWeapon>() });
        Build();
        Open("Pistol1");
        DataSave saved = (DataSave)PlayerPrefsSerializer.Load("data");
        Assert.Equal(new[] { "mod_scope_3", "mod_flashlaser_1 mod_silencer_2", "", "mod_silencer_4", "mod_scope_7", "mod_launcher_1", "mod_barrel_8", "mod_scope_4" },
            saved.weaponDataList.Select(d => string.Join(" ", d.lockPart)));
        // Distinct over the four slots joins to mod_stock only when every slot holds mod_stock.
        Assert.All(saved.weaponDataList, d => Assert.Equal("mod_stock", string.Join("", new[] { d.optics, d.accessory, d.underbarrel, d.barrel }.Distinct())));
        Tap("Scopes", 0.1f);
        Tap("SMALL RDS JG-09", 0.1f);
        // A part unlocked through the ad stays unlocked after Restart, with no lock mark and no
        // popup on the next tap.
        Tap("Yes", 0.1f);
        Tap("Back");
        Restart();
        Open("Pistol1");
        Tap("Scopes", 0.1f);
        Assert.Null(Mark("SMALL RDS JG-09"));
        Tap("SMALL RDS JG-09", 0.1f);
        Assert.False(Shown("Popup"));
        Assert.True(Part("mod_scope_3"));
    }

    [Fact]
    public void MuzzlePartDecidesFlashPlaceFlashKindAndSound()
    {
        Build();
        Open("Pistol3");
        Fire();
        Transform particle = Gun.particle.transform;
        // Without a muzzle part the flash sits at explDefault. Fitting the flash hider moves the
        // flash to that part's explosionPoint and switches to the L particles.
        Near(Gun.transform.Find("explDefault").position, particle.position);
        Shoot();
        Assert.Contains("particles Explosion, Smoke1", Host.log);
        Tap("Mode");
        Fit("Barrel", "FLASH HIDER FH-11");
        Fire();
        Near(Gun.transform.Find("mod_barrel_3").Find("explosionPoint").position, particle.position);
        Host.log.Clear();
        Shoot();
        Assert.Contains("particles ExplosionL, Smoke1L", Host.log);
        Assert.Contains(Host.log, ShotSound);
        Tap("Mode");
        // A silencer keeps the plain particles but swaps the shot sound for a silenced one.
        Fit("Barrel", "SILENCER GZ-05");
        Fire();
        Host.log.Clear();
        Shoot();
        Assert.Contains("particles Explosion, Smoke1", Host.log);
        Assert.Contains(Host.log, l => l.StartsWith("sound shot_silenced_"));
        Assert.DoesNotContain(Host.log, ShotSound);
    }

    [Fact]
    public void LaserDotColourFollowsPartName()
    {
        Build();
        Open("Pistol2");
        Fit("Accessories", "GREEN LASER GL-07");
        Fire();
        Tap("3D");
        // With the green laser only the second dot is shown. With the tribeam laser only the third
        // is shown.
        Assert.Equal(new[] { false, true, false }, game.fireMode.dotList.Select(d => d.activeSelf));
        Tap("Back");
        Open("Pistol3");
        Fit("Accessories", "TRIBEAM LASER GL-05");
        Fire();
        Tap("3D");
        Assert.Equal(new[] { false, false, true }, game.fireMode.dotList.Select(d => d.activeSelf));
    }

    [Fact]
    public void MagazineReloadBlocksReloadAndShots()
    {
        Build();
        Open("Pistol1");
        Fire();
        // A reload started after one shot refuses a second reload click and drops the shot fired
        // during it, so ammo stays at 6. The magazine is full 0.4 s after the tap, but the button
        // becomes usable again only later.
        Shoot(0.2f);
        Host.log.Clear();
        Tap("Reload", 0.2f);
        Assert.False(Host.Click(ButtonOf("Reload")));
        Shoot(0.1f);
        Assert.Equal(6, Ammo);
        Host.Run(0.2f);
        Assert.Equal(7, Ammo);
        Assert.False(ButtonOf("Reload").interactable);
        Host.Run(0.9f);
        Assert.True(ButtonOf("Reload").interactable);
        // The exact log holds no shot sound, confirming that the shot during the reload was not
        // fired.
        Assert.Equal(new[] { "sound click", "sound mag_out", "sound mag_in", "sound slider" }, Host.log);
    }

    [Fact]
    public void ShotgunReloadsShellByShellWhenEmpty()
    {
        Build();
        Open("Shotgun");
        Fire();
        Host.log.Clear();
        // Two shots empty the shotgun. Running empty starts a reload without a pump; the gun then
        // gains one shell after 1.6 s and another 0.2 s later, each with an insert sound.
        Shoot(0.5f);
        Shoot(0.2f);
        Assert.Equal(0, Ammo);
        Assert.Contains("sound reload", Host.log);
        Assert.DoesNotContain("sound pump", Host.log);
        Assert.All(UnityEngine.Object.FindObjectsOfType<Rigidbody>(), r => Assert.True(r.transform.Find("s").gameObject.activeSelf));
        Host.Run(1.6f);
        Assert.Equal(1, Ammo);
        Host.Run(0.2f);
        Assert.Equal(2, Ammo);
        Assert.Equal(2, Count("sound insert_"));
    }

    [Fact]
    public void SniperFiresWhileHeld()
    {
        Build();
        Open("Sniper1");
        Fire();
        // A held shot fires once, and waiting adds nothing. Two quick shots then take only one
        // more round. Each shell shows its r child.
        Shoot(0.5f);
        Assert.Equal(2, Ammo);
        Host.Run(0.5f);
        Assert.Equal(2, Ammo);
        Shoot();
        Shoot();
        Assert.Equal(1, Ammo);
        Assert.All(UnityEngine.Object.FindObjectsOfType<Rigidbody>(), r => Assert.True(r.transform.Find("r").gameObject.activeSelf));
    }

    [Fact]
    public void PumpActionPumpsAndWaitsOutItsShotTime()
    {
        Build();
        Open("PumpAction");
        Fire();
        Host.log.Clear();
        // After a pumped shot, a second shot 0.1 s later is expected to leave 5 rounds.
        Shoot(0.5f);
        Assert.Contains("sound pump", Host.log);
        Shoot(0.1f);
        Assert.Equal(5, Ammo);
    }

    [Fact]
    public void SerializerRejectsOtherTypeAndEmptyData()
    {
        PlayerPrefsSerializer.Save("pos", new Vec3(1, 2, 3));
        // Loading a saved Vec3 as DataSave throws InvalidCastException, and an empty stored string
        // loads as null.
        Assert.Throws<InvalidCastException>(() => PlayerPrefsSerializer.Load<DataSave>("pos"));
        PlayerPrefs.SetString("empty", "");
        Assert.Null(PlayerPrefsSerializer.Load("empty"));
    }

    [Fact]
    public void OtherLanguagesKeepEnglishTexts()
    {
        // A culture with no translation keeps the English texts.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Build();
        Tap("Play");
        Assert.Equal("PLAY", game.ui.playText.text);
        Assert.Equal("Yes", game.rxPopup.yesText.text);
        Assert.Equal("CHOOSE YOUR WEAPON", TextOf("Title"));
        Assert.Equal("Create new models of arms! In app", LanguageController.GetString("share"));
    }

    [Fact]
    public void SlicedShapeKeepsBordersAndUnreadableFilterRemovesItself()
    {
        Build();
        Tap("Play");
        Image image = Shape();
        // With a sliced image and 2-unit borders, points at 1 and 459 fall in the borders and are
        // hit, while 10 and 440 are missed.
        image.type = Image.Type.Sliced;
        image.sprite.border = new Vector4(2, 2, 2, 2);
        CustomShapeButton filter = Find("Pistol1").GetComponent<CustomShapeButton>();
        Assert.True(filter.IsRaycastLocationValid(At(1), null));
        Assert.True(filter.IsRaycastLocationValid(At(459), null));
        Assert.False(filter.IsRaycastLocationValid(At(10), null));
        Assert.False(filter.IsRaycastLocationValid(At(440), null));
        // An unreadable texture makes the test fail and log an error. After a frame the filter
        // component removes itself, so the whole button takes clicks.
        image.sprite.texture.isReadable = false;
        Assert.False(filter.IsRaycastLocationValid(At(1), null));
        Assert.Contains(Host.log, l => l.StartsWith("error: Mask texture not readable"));
        Host.Step();
        Assert.Null(Find("Pistol1").GetComponent<CustomShapeButton>());
        Assert.True(Host.Click(ButtonOf("Pistol1"), At(230)));
    }

    [Fact]
    public void CameraAsksPermissionOnlyToPlay()
    {
        Build();
        Open("Pistol1");
        // Opening a gun asks no permission, and getPhoto is null before the camera runs.
        Assert.DoesNotContain(Host.log, l => l.StartsWith("permission"));
        Assert.Null(game.webCamera.getPhoto());
        // Activating the camera object asks for permission and starts the rear camera.
        // PlayCamera(false) stops it and clears the image.
        game.webCamera.gameObject.SetActive(true);
        Host.Step();
        Assert.Contains("permission asked: CAMERA, granted", Host.log);
        Assert.Equal("camera on: rear camera", Host.log.Last());
        game.webCamera.PlayCamera(false);
        Assert.Equal("camera off: rear camera", Host.log.Last());
        Assert.Null(game.webCamera.rawImage.texture);
    }

    [Fact]
    public void EscapeClosesPopupFirstAndIgnoresFadingScreen()
    {
        Build();
        Tap("Play");
        // With the popup open, Escape closes only the popup and the choose screen stays.
        Tap("Smoke", 0.1f);
        Escape();
        Host.Run(0.5f);
        Assert.False(Shown("Popup") || Shown("MenuScreen"));
        Assert.True(Shown("ChooseScreen"));
        // Escape while the screen change is still running is ignored, so the game screen is shown.
        // A later Escape goes to the menu without quitting.
        Tap("Pistol1", 0);
        Host.Step();
        Escape();
        Host.Run(0.5f);
        Assert.True(Shown("GameScreen"));
        Assert.False(Shown("MenuScreen") || Shown("ChooseScreen"));
        Escape();
        Host.Run(0.5f);
        Assert.True(Shown("MenuScreen"));
        Assert.False(Shown("GameScreen") || Host.quit);
    }

    [Fact]
    public void GrenadeTogglesMuteExplosionAndStopVibration()
    {
        // item1 is stored before start so Smoke opens without an ad. With both toggles off, the
        // explosion sound is muted and nothing vibrates, while the smoke grenade stays active.
        PlayerPrefs.SetInt("item1", 1);
        Build();
        Tap("Play");
        Tap("Smoke");
        Tap("Sound", 0.1f);
        Tap("Vibro", 0.1f);
        Assert.Equal("sound_off", SpriteOf("Sound"));
        Assert.Equal("vibro_off", SpriteOf("Vibro"));
        Tap("Pin", 2.2f);
        Assert.True(game.grenadeMode.bombList[1].gameObject.activeSelf);
        Assert.True(Shown("Explosion(Clone)"));
        Assert.Contains("sound explosion (muted)", Host.log);
        Assert.Equal(0, Count("vibrate"));
    }
}
