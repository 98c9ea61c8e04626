/*
 * Runs the game as a text console. With the argument pools, Main builds the pooling samples, runs
 * the given seconds of frames and prints every pool. Otherwise it builds the game scene and reads
 * one command per line from standard input until input ends or the game quits. Run turns each
 * command into a held key, a mouse drag or a reflective button call, then advances the engine one
 * sixtieth of a second per Engine.Step, and Screen prints what the player would see. Commands
 * share the static Input and Engine state, so they act in the order typed.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads a scene, runs frames and feeds typed commands as a player's input, and
/// prints what the screen shows.
/// </summary>
public static class Host
{
    /// <summary>
    /// Every frame is this long, so 0.5 s is 30 frames and the default 10 s of the pools run is
    /// 600.
    /// </summary>
    public const float FrameTime = 1f / 60;

    public static void Main(string[] args)
    {
        // "pools 4" runs 240 frames and plain "pools" runs 10 seconds; a second word that is not a
        // number makes float.Parse throw.
        if (args.Length > 0 && args[0] == "pools")
        {
            Engine.Clear();
            Scenes.BuildPools();
            Frames(args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 10);
            Console.Write(Pools());
            return;
        }
        LoadGame();
        Console.Write(Screen());
        string line;
        // Stops at the end of input or once a script calls Application.Quit; each command is
        // echoed ahead of its screen so the output lines up with the input.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (Run(line)) Console.Write(Screen());
            else Console.WriteLine("unknown command: " + line);
        }
        if (Application.quitRequested) Console.WriteLine("the game quit");
    }

    public static void LoadGame()
    {
        Engine.Clear();
        // Registering scene 0 lets a script's SceneManager.LoadScene(0) rebuild the same objects
        // at the end of a frame; the half second of frames lets Awake and Start run before the
        // first screen.
        SceneManager.Register(0, Scenes.BuildGame);
        Scenes.BuildGame();
        Frames(0.5f);
    }

    public static void Frames(float seconds)
    {
        // Rounds to whole frames: 0.01 s (0.6 frame) gives one frame, 0.005 s gives none, and a
        // negative time gives none; it stops early once quit is requested.
        for (int n = (int)Math.Round(seconds / FrameTime); n > 0 && !Application.quitRequested; n--) Engine.Step(FrameTime);
    }

    /// <summary>One typed command, then half a second of play; false, changing nothing, for one
    /// that is not known.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return false;
        if (words[0] == "wait")
        {
            // Unlike the other commands, wait adds no extra half second of play.
            if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return false;
            Frames(seconds);
            return true;
        }
        if (words[0] == "drag")
        {
            if (words.Length != 3 || !int.TryParse(words[1], out int dx) || !int.TryParse(words[2], out int dy)) return false;
            Drag(dx, dy);
        }
        else if (words[0] == "key")
        {
            // Enum.TryParse also accepts a number such as 2, so IsDefined is needed to reject
            // numbers that match no member.
            if (words.Length != 2 || !Enum.TryParse(words[1], out KeyCode key) || !Enum.IsDefined(key)) return false;
            // The key is held for exactly one frame, so GetKeyDown sees a single press, and it is
            // released before the next frame.
            Input.keys.Add(key);
            Engine.Step(FrameTime);
            Input.keys.Remove(key);
        }
        else if (words[0] == "shop")
        {
            // "shop n name" calls a method on tile n's ShopSet, where n runs from 0 to one less
            // than the number of tiles.
            if (words.Length != 3 || !int.TryParse(words[1], out int n) || n < 0 || n >= GameManager.instance.ShopSets.Length) return false;
            if (!Click(GameManager.instance.ShopSets[n].GetComponent<ShopSet>(), words[2], null)) return false;
        }
        else if (words.Length > 2 || !Click(GameManager.instance, words[0], words.Length == 2 ? words[1] : null)) return false;
        Frames(0.5f);
        return true;
    }

    /// <summary>What a button's click calls: a public method with no argument or one whole number.
    /// An exception it throws is logged, as the player does.</summary>
    static bool Click(object target, string method, string argument)
    {
        // DeclaredOnly keeps out methods inherited from base classes, and the method must return
        // void.
        MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        if (info == null || info.ReturnType != typeof(void)) return false;
        ParameterInfo[] parameters = info.GetParameters();
        int value = 0;
        // Without an argument the method must take none; with one, it must take a single int that
        // the argument parses into, so "x 7" calls x(7) only if x is declared as x(int).
        if (argument == null ? parameters.Length != 0 : parameters.Length != 1 || parameters[0].ParameterType != typeof(int) || !int.TryParse(argument, out value)) return false;
        // The called method's exception arrives wrapped in TargetInvocationException; its inner
        // exception goes to standard error and the command still counts as known.
        try { info.Invoke(target, argument == null ? null : new object[] { value }); }
        catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        return true;
    }

    /// <summary>Press, move by (dx, dy) pixels over four frames, release.</summary>
    public static void Drag(int dx, int dy)
    {
        // Presses at (400, 400) and moves in quarter steps: "drag 0 -200" holds the button at y
        // 400, 350, 300, 250 and 200 over five frames, so GetMouseButtonDown fires on the first
        // frame and GetMouseButtonUp on the frame after release.
        Vector3 start = new Vector3(400, 400, 0);
        Input.mouseButton = true;
        for (int i = 0; i <= 4; i++)
        {
            Input.mousePosition = start + new Vector3(dx * i / 4f, dy * i / 4f, 0);
            Engine.Step(FrameTime);
        }
        Input.mouseButton = false;
        Engine.Step(FrameTime);
    }

    /// <summary>The active panels, each active UI text and picture, and each world label with its position.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder("panels:");
        // Panels are the direct children of MainMenu's parent, and each is listed by its own
        // active flag.
        foreach (Transform panel in GameManager.instance.MainMenu.transform.parent)
            if (panel.gameObject.activeSelf) screen.Append(' ').Append(panel.name);
        screen.AppendLine();
        // Texts and pictures are listed when enabled, with a picture's sprite name in brackets.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (text.enabled) screen.AppendLine("  " + text.name + ": " + text.text);
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
            if (image.enabled) screen.AppendLine("  " + image.name + (image.sprite != null ? " [" + image.sprite.name + "]" : ""));
        TextMesh[] labels = UnityEngine.Object.FindObjectsOfType<TextMesh>();
        // Sorts labels top to bottom and, at equal height, left to right, so labels in one row
        // print in order across.
        Array.Sort(labels, (a, b) => a.transform.position.y != b.transform.position.y ? b.transform.position.y.CompareTo(a.transform.position.y) : a.transform.position.x.CompareTo(b.transform.position.x));
        foreach (TextMesh label in labels)
            if (!string.IsNullOrEmpty(label.text)) screen.AppendLine("  \"" + label.text + "\" at " + label.transform.position);
        return screen.ToString();
    }

    /// <summary>Each pool's instances, spawned or back in the pool.</summary>
    public static string Pools()
    {
        var text = new StringBuilder();
        foreach (SpawnPool pool in UnityEngine.Object.FindObjectsOfType<SpawnPool>())
        {
            text.AppendLine("pool " + pool.poolName + ":");
            // Each direct child of a pool counts as one instance: active means spawned, inactive
            // means waiting in the pool.
            foreach (Transform instance in pool.transform)
                text.AppendLine("  " + instance.name + (instance.gameObject.activeSelf ? " (spawned)" : " (in the pool)"));
        }
        return text.ToString();
    }
}
