/*
 * Drives the game without a screen, from text commands. Start resets the engine, hands the string
 * Backend.Start returns to Scenes.Register, loads level 0 and runs one frame. Main then passes
 * each input line to Exec until input ends, the engine sets quit, or a line reads quit. Exec
 * applies one command to input, GUI, network, ad or object state, and runs a single frame after
 * each command that reaches the end of its switch. Screen prints the current state plus the sounds
 * and log lines added since its last call, using two counters that Start zeroes.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the scenes as the engine's player would, reading one command a line from standard
/// input until it ends or the game quits.
/// </summary>
public static class Host
{
    /// <summary>
    /// Printed once at startup, and again whenever Exec meets a first word it does not know.
    /// </summary>
    const string Usage = "commands: wait N | key K | hold K | release K | touch X Y | tap NAME | gui LABEL | " +
        "send NAME MESSAGE [ARG] | net on|off | ads on|off | screen | quit";
    /// <summary>
    /// Counts of AudioSource.played and Debug.lines entries that Screen has already printed, so
    /// each screen shows only new entries.
    /// </summary>
    static int logShown, soundsShown;

    public static void Main()
    {
        Start();
        Console.WriteLine(Usage);
        string line;
        // Quit is checked before reading, so a game that quits during a frame stops taking input;
        // ReadLine returns null at end of input.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            // The quit word is caught here, not in Exec; a quit sent straight to Exec falls to its
            // default and prints the usage.
            if (line.Trim() == "quit") break;
            Exec(line, Console.Out);
        }
    }

    /// <summary>Starts the backend stand-in, registers the scenes, loads level 0 and plays its first frame.</summary>
    public static void Start()
    {
        Engine.Reset();
        logShown = soundsShown = 0;
        Scenes.Register(Backend.Start());
        Engine.LoadNow(0);
        // One frame runs first, so the scene is already going when the first command arrives.
        Frames(1);
    }

    public static void Frames(int n)
    {
        // Stops early once the engine reports quit; a wait of 100 after quitting runs no more
        // frames.
        for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame();
    }

    public static void Exec(string line, TextWriter output)
    {
        // Splits on spaces and drops empty words, so "  key   Space " gives key and Space. arg
        // rejoins every word after the first with single spaces, which lets tap and gui take names
        // that contain spaces.
        var w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        string arg = w.Length > 1 ? string.Join(" ", w.Skip(1)) : "";
        KeyCode key;
        switch (w[0])
        {
            // wait skips the trailing frame below: wait 3 runs exactly three frames, and a bare
            // wait runs one.
            case "wait": Frames(w.Length > 1 ? int.Parse(w[1]) : 1); return;
            case "screen": Screen(output); return;
            // Enum.TryParse is case-sensitive here, so "key space" does nothing while "key Space"
            // taps. A failed parse still reaches the one-frame step below.
            case "key": if (!Enum.TryParse(arg, out key)) break; Input.Tap(key); break;
            case "hold": if (!Enum.TryParse(arg, out key)) break; Input.Hold(key); break;
            case "release": if (!Enum.TryParse(arg, out key)) break; Input.Release(key); break;
            // The second and third words become the X and Y passed to Input.Touch.
            case "touch": Input.Touch(float.Parse(w[1]), float.Parse(w[2])); break;
            case "gui": GUI.Click(arg); break;
            // Any argument except off, including none, makes the network reachable over LAN.
            case "net": Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
            case "ads": UnityEngine.Advertisements.Advertisement.ready = arg != "off"; break;
            case "tap":
                // Only objects with a tk2dButton or a tk2dUIToggleButton qualify. If names repeat,
                // the first match wins.
                var target = Engine.Objects.FirstOrDefault(o => o.name == arg && (o.GetComponent<tk2dButton>() || o.GetComponent<tk2dUIToggleButton>()));
                if (target == null) { output.WriteLine("no button " + arg); return; }
                // A button under a visible shop-bar lock is refused, which matches what Screen
                // lists as pressable.
                if (Covered(target)) { output.WriteLine("covered " + arg); return; }
                // If one object has both kinds of button, the plain tk2dButton is used.
                if (target.GetComponent<tk2dButton>()) target.GetComponent<tk2dButton>().SendTap();
                else target.GetComponent<tk2dUIToggleButton>().SendTap();
                break;
            case "send":
                var to = Engine.Objects.FirstOrDefault(o => o.name == w[1]);
                // A missing object or message name prints the object name that was given and runs
                // no frame.
                if (to == null || w.Length < 3) { output.WriteLine("no object " + (w.Length > 1 ? w[1] : "")); return; }
                int number;
                // A fourth word goes as an int when it parses and as a string otherwise: "send
                // Player Hurt 5" passes 5, "send Main OnYes x" passes "x". Words after the fourth
                // are ignored.
                if (w.Length < 4) to.SendMessage(w[2]);
                else if (int.TryParse(w[3], out number)) to.SendMessage(w[2], number);
                else to.SendMessage(w[2], w[3]);
                break;
            // Unknown commands print the usage and return without running a frame.
            default: output.WriteLine(Usage); return;
        }
        // Every input command is followed by one frame, so its effect shows in the next screen.
        Frames(1);
    }

    /// <summary>On the phone a shop bar's lock sprite lies over the bar, so its buttons can't be pressed while it is shown.</summary>
    static bool Covered(GameObject g)
    {
        // Only a button whose direct parent holds a GameBuyItemBar can be covered. An object with
        // no parent is never covered.
        var bar = g.transform.parent != null ? g.transform.parent.GetComponent<GameBuyItemBar>() : null;
        // Uses the lock's own active flag, not whether its parents are active.
        return bar && bar.Lock.activeSelf;
    }

    /// <summary>What a player would see, and what was logged and played since the last screen.</summary>
    public static void Screen(TextWriter o)
    {
        // The object list is copied once, so every section below reads the same set.
        var objects = Engine.Objects.ToList();
        o.WriteLine("scene: " + Application.loadedLevelName + "  frame " + Time.frameCount);
        // Music is reported only while the background source plays a clip. With no sound manager
        // present, music reads none and fx volume reads 0.
        var bgm = GameSoundMgr.Instance ? GameSoundMgr.Instance.bgmObj.audio : null;
        o.WriteLine("music: " + (bgm != null && bgm.isPlaying && bgm.clip != null ? bgm.clip.name + " (volume " + bgm.volume + ")" : "none") +
            "  fx volume " + (GameSoundMgr.Instance ? GameSoundMgr.Instance.FXVol : 0) + "  listener volume " + AudioListener.volume);
        foreach (var g in objects)
        {
            var player = g.GetComponent<GamePlayer>();
            // Each object with a GamePlayer is printed with its world position and the current
            // clip of its child sprite animator.
            if (player) o.WriteLine(g.name + ": " + g.transform.position + " clip " + g.GetComponentInChildren<tk2dSpriteAnimator>().CurrentClipName);
        }
        // The first object with a GameSoundSetting supplies the settings animator's state.
        var settings = objects.Select(g => g.GetComponent<GameSoundSetting>()).FirstOrDefault(c => c);
        if (settings) o.WriteLine("settings: " + (settings.settingainm.state == "" ? "none" : settings.settingainm.state));
        if (Camera.main) o.WriteLine("camera: " + Camera.main.transform.position + " viewport " + Camera.main.rect);
        // Enemies are found by the Emy tag that Scenes puts on each pool template.
        var enemies = objects.Where(g => g.tag == "Emy").Select(g => g.name + " " + g.transform.position).ToList();
        o.WriteLine("enemies: " + (enemies.Count == 0 ? "none" : string.Join(", ", enemies)));
        // The dialog shows only while its panel is active in the hierarchy. DialogNo is listed
        // only when the no button itself is active, as in a yes-only dialog.
        if (GameYesNoDialog.Instance && GameYesNoDialog.Instance.panel.activeInHierarchy)
            o.WriteLine("dialog: " + GameYesNoDialog.Instance.text.text.Replace("\n", " / ") + "  [DialogYes]" + (GameYesNoDialog.Instance.noButton.activeSelf ? " [DialogNo]" : ""));
        foreach (var g in objects)
        {
            // A Unity TextMesh takes precedence over a tk2dTextMesh, and newlines print as " / "
            // to keep each entry on one line.
            var text = g.GetComponent<TextMesh>() ? g.GetComponent<TextMesh>().text : g.GetComponent<tk2dTextMesh>() ? g.GetComponent<tk2dTextMesh>().text : null;
            if (!string.IsNullOrEmpty(text)) o.WriteLine("text " + g.name + ": " + text.Replace("\n", " / "));
            if (g.GetComponent<tk2dSprite>()) o.WriteLine("sprite " + g.name + ": " + g.GetComponent<tk2dSprite>().color);
        }
        // Lists enabled tk2dButtons, then toggles with their on/off state, leaving out covered
        // ones. These are the names tap accepts.
        var buttons = objects.Where(g => g.GetComponent<tk2dButton>() && g.GetComponent<tk2dButton>().enabled && !Covered(g)).Select(g => g.name)
            .Concat(objects.Where(g => g.GetComponent<tk2dUIToggleButton>() && !Covered(g)).Select(g => g.name + (g.GetComponent<tk2dUIToggleButton>().IsOn ? "(on)" : "(off)")));
        o.WriteLine("buttons: " + string.Join(" ", buttons));
        if (GUI.drawn.Count > 0) o.WriteLine("gui: " + string.Join(" ", GUI.drawn));
        // Prints only the sounds since the last Screen, then moves the counter to the end of the
        // list; the log below works the same way.
        o.WriteLine("sounds: " + string.Join(" ", AudioSource.played.Skip(soundsShown)));
        soundsShown = AudioSource.played.Count;
        foreach (var l in Debug.lines.Skip(logShown)) o.WriteLine("log: " + l);
        logShown = Debug.lines.Count;
    }
}
