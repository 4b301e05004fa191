// The start's actions, used by the typed commands and by the tests: start, wait, press, tap, key,
// show, find, and the command loop.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    // Registers the scenes and resources and loads Splash, from a clean engine.
    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene("Splash");
    }

    // Runs that many seconds of game time (at least one frame).
    public static void Wait(float seconds) => Engine.Run(seconds);

    // Invokes the onClick of the active Button named `name` (on the object itself, or else on one
    // of its children, as in the more-games entries), then runs one frame.
    public static void Press(string name)
    {
        Button button = null;
        foreach (var o in Engine.Objects)
            if (o.name == name && o.activeInHierarchy && (button = o.GetComponent<Button>()) != null) break;
        if (button == null)
            foreach (var o in Engine.Objects)
                if (o.name == name && o.activeInHierarchy && (button = o.GetComponentInChildren<Button>()) != null) break;
        if (button == null) throw new ArgumentException("no active button named " + name);
        button.onClick.Invoke();
        Engine.Frame();
    }

    // The mouse goes down at the object's screen position for one frame, and up on the next.
    public static void Tap(string name)
    {
        var o = Find(name);
        if (o == null) throw new ArgumentException("no object named " + name);
        TapAt(o.transform.position);
    }

    public static void Tap(float x, float y) => TapAt(new Vector3(x, y, 0));

    static void TapAt(Vector3 world)
    {
        var cam = UnityEngine.Camera.main;
        if (cam == null) throw new InvalidOperationException("no main camera");
        var p = cam.WorldToScreenPoint(world);
        Engine.Mouse(p, true);
        Engine.Frame();
        Engine.Mouse(p, false);
        Engine.Frame();
    }

    // The key (a KeyCode name such as Escape) goes down for one frame, and up on the next.
    public static void Key(string name)
    {
        if (!Enum.TryParse(name, true, out KeyCode k)) throw new ArgumentException("no key named " + name);
        Engine.Key(k, true);
        Engine.Frame();
        Engine.Key(k, false);
        Engine.Frame();
    }

    // The active object with that name, else any live one, else null.
    public static GameObject Find(string name)
    {
        GameObject any = null;
        foreach (var o in Engine.Objects)
        {
            if (o.name != name) continue;
            if (o.activeInHierarchy) return o;
            if (any == null) any = o;
        }
        return any;
    }

    // The screen: scene, time, gems, each active text, each panel or popup that is in (Animator
    // Index 1), each active owner of a health handler (an enemy, tank or the generator) with its
    // health and place. With a name, that object alone: active or not, Animator Index, text,
    // health, sprite name (on/off for the toggles), AudioSource on or off, and position.
    public static string Show(string name = null)
    {
        if (name != null) return ShowOne(name);
        var sb = new StringBuilder();
        sb.AppendFormat(Inv, "scene {0}  time {1:0.00}  gems {2}\n", Engine.SceneName, Time.time, GameData.GetGems());
        var objects = Engine.Objects;
        foreach (var o in objects)
        {
            if (!o.activeInHierarchy) continue;
            var text = TextOf(o);
            if (!string.IsNullOrEmpty(text)) sb.Append("text ").Append(o.name).Append(": ").Append(text).Append('\n');
        }
        foreach (var o in objects)
        {
            var a = o.GetComponent<Animator>();
            if (o.activeInHierarchy && a != null && a.GetInteger("Index") == 1) sb.Append("in ").Append(o.name).Append('\n');
        }
        foreach (var o in objects)
        {
            var h = o.GetComponent<HealthHandler>();
            var owner = o.transform.parent != null ? o.transform.parent.gameObject : o;
            if (h != null && owner.activeInHierarchy)
                sb.AppendFormat(Inv, "health {0} {1:0.#} at {2}\n", owner.name, h.currentHealth, Pos(owner));
        }
        return sb.ToString().TrimEnd('\n');
    }

    static string ShowOne(string name)
    {
        var o = Find(name);
        if (o == null) return "no object named " + name;
        var sb = new StringBuilder(name).Append(o.activeInHierarchy ? ": active" : ": inactive");
        var a = o.GetComponent<Animator>();
        if (a != null) sb.Append(", index ").Append(a.GetInteger("Index"));
        var text = TextOf(o);
        if (text != null) sb.Append(", text \"").Append(text).Append('"');
        var h = o.GetComponentInChildren<HealthHandler>();
        if (h != null) sb.AppendFormat(Inv, ", health {0:0.#}", h.currentHealth);
        var i = o.GetComponent<Image>();
        if (i != null && i.sprite != null) sb.Append(", sprite ").Append(i.sprite.name);
        var s = o.GetComponent<AudioSource>();
        if (s != null) sb.Append(s.enabled ? ", sound on" : ", sound off");
        return sb.Append(", at ").Append(Pos(o)).ToString();
    }

    static string TextOf(GameObject o)
    {
        var t = o.GetComponent<Text>();
        if (t != null) return t.text;
        var m = o.GetComponent<TextMesh>();
        return m != null ? m.text : null;
    }

    static string Pos(GameObject o)
    {
        var p = o.transform.position;
        return string.Format(Inv, "({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
    }

    // Reads commands until the input ends or the game quits: wait S, press NAME, tap NAME,
    // tap X Y, key NAME, show [NAME]; a line starting with # is skipped.
    public static void Run(TextReader input)
    {
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            int space = line.IndexOf(' ');
            string cmd = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                switch (cmd.ToLowerInvariant())
                {
                    case "wait": Wait(float.Parse(arg, Inv)); break;
                    case "press": Press(arg); break;
                    case "key": Key(arg); break;
                    case "show": Console.WriteLine(Show(arg.Length > 0 ? arg : null)); break;
                    case "tap":
                        var xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, Inv, out var x)
                            && float.TryParse(xy[1], NumberStyles.Float, Inv, out var y)) Tap(x, y);
                        else Tap(arg);
                        break;
                    default: Console.WriteLine("unknown command: " + cmd + " (wait S, press NAME, tap NAME, tap X Y, key NAME, show [NAME])"); break;
                }
            }
            catch (Exception e)
            {
                // A wrong name or number is the user's; anything else is the game's, printed whole.
                bool mine = e is ArgumentException || e is FormatException || e is InvalidOperationException;
                Console.WriteLine(mine ? "error: " + e.Message : "Exception: " + e);
            }
        }
    }
}
