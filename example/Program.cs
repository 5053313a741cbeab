// The example's console: loads the scene, then feeds it one command a line from standard input
// or from the file named on the command line, runs the game a moment after each and prints the screen.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Passed to Host.Run once after the scene is built and again after every successful command
    /// except wait, which passes its own amount.
    /// </summary>
    const float Moment = 0.5f;

    public static int Main(string[] args)
    {
        // UTF-8 output lets non-ASCII text in printed labels come through intact.
        Console.OutputEncoding = Encoding.UTF8;
        // A non-empty GAME_DATA variable chooses the data folder; otherwise a game-data folder
        // under the local application data folder is used, and either one is created before
        // Host.Reset receives it.
        string dataPath = Environment.GetEnvironmentVariable("GAME_DATA");
        if (string.IsNullOrEmpty(dataPath))
            dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-data");
        Directory.CreateDirectory(dataPath);
        // With an argument, commands come from the file it names; without one, from standard
        // input.
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;

        // Host.Reset comes before Scene.Build, and one Host.Run comes before the first Print, so
        // the first screen shows the built scene after it has run once.
        Host.Reset(dataPath);
        Scene.Build();
        Host.Run(Moment);
        Console.WriteLine(Scene.Print());

        string line;
        // Host.quit is tested before each read, so a command that sets it ends the loop without
        // consuming another line.
        while (!Host.quit && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed, which lets a
            // command file carry comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            string error;
            try
            {
                error = Command(line);
            }
            catch (Exception e)
            {
                // Only the first line of the stack trace is kept, so every error stays on one
                // output line; a null trace becomes an empty string, and Split still gives one
                // element.
                string[] stack = (e.StackTrace ?? "").Split('\n');
                error = e.GetType().Name + ": " + e.Message + " " + stack[0].Trim();
            }
            // A failed command prints only its error, not the screen, and nothing more is printed
            // once the game has quit.
            if (error != null) Console.WriteLine("! " + error);
            else if (!Host.quit) Console.WriteLine(Scene.Print());
        }
        // The exit code is 0 even when commands failed.
        return 0;
    }

    /// <summary>Runs one command; returns why it failed, or null.</summary>
    static string Command(string line)
    {
        // With at most two parts, the argument keeps its inner spaces: "click MORE GAMES" gives
        // verb click and arg "MORE GAMES". Main never passes an empty line, so words[0] always
        // exists.
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string verb = words[0].ToLowerInvariant();
        string arg = words.Length > 1 ? words[1].Trim() : "";
        GameObject target;
        switch (verb)
        {
            case "click":
                // Scene.Find matches an object's name or the text of its child Text, preferring
                // active objects.
                target = Scene.Find(arg);
                if (!target) return "no " + arg;
                // The Button may sit on the found object or any descendant, so a container's name
                // clicks the first button found inside it.
                Button button = ButtonIn(target.transform);
                if (!button) return arg + " is not a button";
                // The message reports the first matching reason: not shown in the hierarchy, then
                // not interactable, and otherwise just refused.
                if (!Host.Click(button))
                    return "cannot click " + arg + (!button.gameObject.activeInHierarchy ? ": not shown" : !button.interactable ? ": disabled" : ": refused");
                break;
            case "down":
            case "up":
                target = Scene.Find(arg);
                if (!target) return "no " + arg;
                if (!target.activeInHierarchy) return arg + " is not shown";
                // The pointer goes to the object's world x and y, which for UI built by Scene are
                // the screen coordinates given to Scene.Ui.
                Vector2 point = new Vector2(target.transform.position.x, target.transform.position.y);
                if (verb == "down") Host.PointerDown(target, point);
                else Host.PointerUp(target, point);
                break;
            case "drag":
                string[] d = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (d.Length != 2) return "usage: drag DX DY";
                // Drag always acts on the object named TouchPad, moving by the two numbers given
                // as DX and DY.
                target = Scene.Find("TouchPad");
                if (!target.activeInHierarchy) return "the touch pad is not shown";
                Host.Drag(target, new Vector2(Number(d[0]), Number(d[1])));
                break;
            case "key":
                // Escape is the only key sent, and it is matched case-insensitively.
                if (!arg.Equals("escape", StringComparison.OrdinalIgnoreCase)) return "only key escape";
                Host.KeyDown(KeyCode.Escape);
                break;
            case "wait":
                // Runs for the given amount instead of Moment and returns early, skipping the
                // extra Host.Run below.
                Host.Run(Number(arg));
                return null;
            case "menu":
                if (!Host.ContextMenu(arg)) return "no menu item " + arg;
                break;
            default:
                return "unknown command " + verb + " (click, down, up, drag, key, wait, menu)";
        }
        // Each other successful command is followed by the same run, so its effects play out
        // before the screen is printed.
        Host.Run(Moment);
        return null;
    }

    /// <summary>
    /// Depth-first: the object's own Button wins, then each child subtree in order; null if none
    /// has one.
    /// </summary>
    static Button ButtonIn(Transform t)
    {
        Button button = t.gameObject.GetComponent<Button>();
        for (int i = 0; !button && i < t.childCount; i++) button = ButtonIn(t.GetChild(i));
        return button;
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse the same on every locale; bad text throws, and Main
    /// prints the exception as an error line.
    /// </summary>
    static float Number(string s) => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
}
