// The example host: does Unity's part for the game in src/. It builds each scene from code
// (Scenes.cs), runs frames of a fixed length through the stand-in's player loop, feeds the keys
// typed on standard input and prints the screen as text after each command.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Every frame advances Time.time by this much, and a command's seconds become a whole count of
    /// frames: "wait 1" runs 1 / 0.02 = 50 frames.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// Set by Application.quitting; it ends the frame loop in Run and the read loop in Main, and
    /// Start clears it again.
    /// </summary>
    public static bool quit;

    static Host()
    {
        // Makes float.Parse read "0.5" and the screen print decimals with a dot whatever the
        // machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // LoadScene only records a name; the player loop calls this builder at the end of the
        // frame, after the old scene's objects are destroyed.
        SceneManager.sceneBuilder = Scenes.Build;
        // Each pair is (negative, positive): W alone gives Vertical 1, S alone -1, both or neither
        // 0.
        Input.axes["Vertical"] = (KeyCode.S, KeyCode.W);
        Input.axes["Horizontal"] = (KeyCode.A, KeyCode.D);
        Input.axes["ArrowVertical"] = (KeyCode.DownArrow, KeyCode.UpArrow);
        Input.axes["ArrowHorizontal"] = (KeyCode.LeftArrow, KeyCode.RightArrow);
        Application.quitting += () => quit = true;
    }

    public static void Main()
    {
        Console.Write(Start("Intro"));
        for (string line; !quit && (line = Console.ReadLine()) != null;)
            Console.Write(Run(line));
    }

    /// <summary>Loads the scene and runs its first frame.</summary>
    public static string Start(string scene)
    {
        quit = false;
        SceneManager.LoadScene(scene);
        // This frame builds the queued scene only at its end, so the frame run by "wait 0.02" is
        // the first in which the new scripts get Awake, Start and Update.
        PlayerLoop.Frame(FrameTime);
        return Run("wait " + FrameTime);
    }

    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        (KeyCode[] keys, float seconds, Action act) command;
        try
        {
            // Hold takes its seconds from the last word: "hold W LeftShift 1" holds both keys for
            // 50 frames. Press lasts one frame. Click and slide find their target here and act
            // before any frame.
            command = words[0] switch
            {
                "hold" => (Keys(words[1..^1]), float.Parse(words[^1]), null),
                "press" => (Keys(words[1..]), FrameTime, null),
                "wait" => (new KeyCode[0], float.Parse(words[1]), null),
                "click" => (new KeyCode[0], FrameTime, Find<Button>(words[1]).Click),
                "slide" => (new KeyCode[0], FrameTime, Slide(Find<Slider>(words[1]), float.Parse(words[2]))),
                _ => throw new FormatException("commands are hold, press, wait, click and slide"),
            };
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            // Unknown key names and missing objects throw ArgumentException, bad numbers
            // FormatException, an empty line or missing word IndexOutOfRangeException; no frame
            // runs then.
            return $"can't read \"{line}\": {e.Message}\n";
        }
        command.act?.Invoke();
        // The previous command released every key, so each key here counts as newly down for
        // GetKeyDown in the first frame only; the player loop clears that at the frame's end.
        Input.Hold(command.keys);
        // A count under 0.5 rounds to 0, so "wait 0.005" runs no frame; quit is checked each frame
        // so Application.Quit stops the command at once.
        for (int i = 0; i < Math.Round(command.seconds / FrameTime) && !quit; i++)
            PlayerLoop.Frame(FrameTime);
        // Releasing everything keeps keys from staying held into the next command, where pressing
        // the same key counts as down again.
        Input.Hold();
        return Screen();
    }

    static KeyCode[] Keys(string[] names) => names.Select(Enum.Parse<KeyCode>).ToArray();
    static Action Slide(Slider slider, float value) => () => slider.value = value;

    /// <summary>The active component of that type on the object of that name.</summary>
    public static T Find<T>(string name) where T : Component =>
        Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == name)
        ?? throw new ArgumentException($"no active {typeof(T).Name} {name}");

    /// <summary>
    /// The full path from the root, such as "MainCanvas/MainMenu/Start".
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;

    static string Screen()
    {
        var screen = new StringBuilder($"[{SceneManager.GetActiveScene().name}] {Time.time:0.00}s\n");
        foreach (var text in Object.FindObjectsOfType<TMP_Text>())
            screen.Append($"  {text.gameObject.name}: \"{text.text}\" alpha {text.color.a:0.00}\n");
        foreach (var image in Object.FindObjectsOfType<Image>())
            screen.Append($"  {image.gameObject.name}: alpha {image.color.a:0.00}\n");
        foreach (var slider in Object.FindObjectsOfType<Slider>())
            screen.Append($"  {slider.gameObject.name}: {slider.value:0.0}\n");
        foreach (var player in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b is Cat || b is Human))
            screen.Append($"  {player.gameObject.name} at {player.transform.position} facing {player.transform.forward}\n");
        var buttons = Object.FindObjectsOfType<Button>().Select(b => b.gameObject.name + (b.interactable ? "" : " (off)"));
        screen.Append($"  buttons: {string.Join(", ", buttons)}\n");
        // Lists objects without any Behaviour, such as panels and containers; equal paths merge,
        // so three root clones named "Bubble(Clone)" print as "Bubble(Clone) x3".
        var panels = Object.FindObjectsOfType<Transform>().Where(t => t.GetComponent<Behaviour>() == null)
            .GroupBy(Path).Select(g => g.Count() == 1 ? g.Key : $"{g.Key} x{g.Count()}");
        screen.Append($"  objects: {string.Join(", ", panels)}\n");
        foreach (var source in Object.FindObjectsOfType<AudioSource>())
        {
            if (source.played.Count > 0)
                screen.Append($"  sound {source.gameObject.name}: {string.Join(", ", source.played.Select(c => c.name))}\n");
            if (source.stopped)
                screen.Append($"  sound {source.gameObject.name}: stopped\n");
            // Clearing after printing makes each screen show only the sounds since the previous
            // one.
            source.played.Clear();
            source.stopped = false;
        }
        return screen.ToString();
    }
}
