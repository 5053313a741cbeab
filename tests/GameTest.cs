using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts with an empty world, its own PlayerPrefs folder, no permissions and English.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected Game game;

    protected GameTest()
    {
        Host.echo = false;
        UniAndroidPermission.granted.Clear();
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Reset();
    }

    public void Dispose()
    {
        string[] exceptions = Host.log.Where(l => l.StartsWith("exception:")).ToArray();
        Host.Reset(dir);
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Assert.Empty(exceptions);
    }

    /// <summary>Calls Preferences' static constructor again: on .NET 10 TypeInitializer.Invoke does
    /// nothing once the type is initialised, a direct IL call does run it.</summary>
    static readonly Action loadPreferences = LoadPreferences();

    static Action LoadPreferences()
    {
        DynamicMethod method = new DynamicMethod("LoadPreferences", null, Type.EmptyTypes, typeof(Preferences), true);
        ILGenerator il = method.GetILGenerator();
        il.Emit(OpCodes.Call, typeof(Preferences).TypeInitializer);
        il.Emit(OpCodes.Ret);
        return (Action)method.CreateDelegate(typeof(Action));
    }

    /// <summary>The app closed and opened again: same saved data, statics loaded anew.</summary>
    protected void Reset()
    {
        Host.Reset(dir);
        loadPreferences();
    }

    protected void Build()
    {
        game = Scene.Build();
        Host.Run(0.5f);
    }

    protected void Restart()
    {
        Reset();
        Build();
    }

    protected static GameObject Find(string name) => Scene.Find(name);

    protected static Button ButtonOf(string name) => Find(name).GetComponent<Button>();

    protected static void Tap(string name, float seconds = 0.5f)
    {
        Assert.True(Host.Click(ButtonOf(name)), "tap " + name);
        Host.Run(seconds);
    }

    protected static void Escape()
    {
        Host.KeyDown(KeyCode.Escape);
        Host.Step();
    }

    protected static bool Shown(string name) => Find(name).activeInHierarchy;

    protected static string SpriteOf(string name) => Find(name).GetComponent<Image>().sprite.name;

    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;

    /// <summary>The mark on a part list item: "lock", "check", or null when hidden.</summary>
    protected static string Mark(string label)
    {
        Image mark = Find(label).transform.Find("Mark").gameObject.GetComponent<Image>();
        return mark.enabled ? mark.sprite.name : null;
    }

    protected static int Count(string prefix) => Host.log.Count(l => l.StartsWith(prefix));

    protected Weapon Gun => game.weaponList[game.ui.chooseItem];

    protected bool Part(string name) => Gun.transform.Find(name).gameObject.activeSelf;

    protected int Ammo => game.fireMode.ammoCurrent.Value;

    protected static void Open(string gun)
    {
        Tap("Play");
        Tap(gun);
    }

    protected static void Fit(string category, string part)
    {
        Tap(category, 0.1f);
        Tap(part, 0.1f);
        Tap("BACK", 0.1f);
    }

    /// <summary>To fire mode, waiting out the reload the first opening does.</summary>
    protected static void Fire() => Tap("Mode", 2f);

    protected static void Shoot(float hold = 0.05f)
    {
        GameObject shot = Find("Shot");
        Host.PointerDown(shot, shot.transform.position);
        Host.Run(hold);
        Host.PointerUp(shot, shot.transform.position);
    }

    protected static bool ShotSound(string line) => line is "sound shot_1" or "sound shot_2";

    protected static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Math.Abs(expected.x - actual.x) + Math.Abs(expected.y - actual.y) + Math.Abs(expected.z - actual.z) < 1e-4f, expected + " != " + actual);

    /// <summary>A sprite for the Pistol1 button, 10 x 10, opaque only in columns 0-1 and 8-9.</summary>
    protected static Image Shape()
    {
        Texture2D texture = new Texture2D(10, 10);
        for (int y = 0; y < 10; y++)
            foreach (int x in new[] { 0, 1, 8, 9 }) texture.SetPixel(x, y, Color.white);
        Image image = Find("Pistol1").GetComponent<Image>();
        image.sprite = new Sprite("shape", texture);
        return image;
    }

    /// <summary>A screen point on the 460 x 230 Pistol1 button, x from its left edge, at mid height.</summary>
    protected static Vector2 At(float x) => new Vector2(60 + x, 1550);
}
