/*
 * Drives the game from typed text commands. The constructor points the shared Host output at the
 * given writer, registers the scenes, resets the host and loads the Loading scene. Each Run call
 * then parses one line and does one of three things: it advances frames, sends messages to
 * objects, or changes input and transforms. Objects are named by a slash-joined path of their
 * names, matched either in full or by its tail. The show command prints either the visible UI of
 * the scene or one object's components and fields, formatted recursively.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Plays the host's part: boots the first scene and runs frames on typed commands.
public class Shell
{
    readonly TextWriter _out;

    /// <summary>
    /// The order matters here. Scenes must be registered before Load looks one up by name. Reset
    /// then clears old objects and input, so the Loading scene starts from a known state.
    /// </summary>
    public Shell(TextWriter output)
    {
        _out = Host.Out = output;
        Scenes.Register();
        Host.Reset();
        Host.Load("Loading");
    }

    /// <summary>
    /// Parses with the invariant culture, so "0.5" reads the same in any locale. Bad input throws a
    /// FormatException, which Run prints.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Recurses up through the parents. For example, "Wheel" under "Car" under "Root" gives
    /// "Root/Car/Wheel".
    /// </summary>
    public static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    /// <summary>
    /// Takes the first active object whose full path equals the name or ends with "/" plus the
    /// name, so "Car/Wheel" matches "Root/Car/Wheel". When several objects match, the earliest in
    /// Host.Objects wins. The ArgumentException thrown on no match is caught and printed by Run.
    /// </summary>
    public static GameObject Find(string name) =>
        Host.Objects.FirstOrDefault(g => g.activeInHierarchy && (Path(g) == name || Path(g).EndsWith("/" + name)))
        ?? throw new ArgumentException("no active object named " + name);

    public void Run(string line)
    {
        // Echoes the command so the transcript interleaves input with output.
        _out.WriteLine("> " + line);
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped.
        if (a.Length == 0 || a[0].StartsWith("#")) return;
        try
        {
            switch (a[0])
            {
                // Runs the time divided by 0.02 and rounded, in frames. For example, "wait 1" runs
                // 50 frames, stopping early if the game quits.
                case "wait": Host.Run(F(a[1])); break;
                case "click":
                    // Any words after the method name are rejoined with single spaces into one
                    // argument. For example, "click Menu Say hello world" passes "hello world".
                    if (!Host.Click(Find(a[1]), a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null))
                        _out.WriteLine("no method " + a[2] + " on " + a[1]);
                    break;
                // Each Find is a separate lookup, so the second one resolves against the state
                // that OnPress left behind.
                case "press": Host.SendToObject(Find(a[1]), "OnPress", true); Host.SendToObject(Find(a[1]), "OnMouseDown"); break;
                case "release": Host.SendToObject(Find(a[1]), "OnPress", false); break;
                case "drag": Host.SendToObject(Find(a[1]), "OnDrag"); break;
                // Holds the pointer for exactly one frame, so that frame sees a fresh press at
                // that position. The pointer is released without running another frame.
                case "touch":
                    Input.mousePosition = new Vector3(F(a[1]), F(a[2]), 0);
                    Input.Held = true;
                    Host.Frame();
                    Input.Held = false;
                    break;
                // Unlike touch, no frame runs here. The pointer stays down through later waits
                // until a lift command.
                case "hold": Input.mousePosition = new Vector3(F(a[1]), F(a[2]), 0); Input.Held = true; break;
                case "lift": Input.Held = false; break;
                // The key lasts only one frame, because Host.Frame resets it to None at the end of
                // the frame.
                case "key": Input.Key = Enum.Parse<KeyCode>(a[1]); Host.Frame(); break;
                case "tilt": Input.acceleration = new Vector3(F(a[1]), 0, 0); break;
                case "move":
                    var t = Find(a[1]).transform;
                    t.position = new Vector3(F(a[2]), F(a[3]), F(a[4]));
                    // The optional fifth number sets the heading in degrees, about the y axis
                    // only.
                    if (a.Length > 5) t.rotation = Quaternion.Euler(0, F(a[5]), 0);
                    break;
                case "show":
                    if (a.Length > 1) ShowObject(Find(a[1]));
                    else ShowScreen();
                    break;
                default: _out.WriteLine("unknown command " + a[0]); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            // Only bad names, bad numbers, bad key names and missing arguments are reported, and
            // the shell carries on. Any other exception escapes Run.
            _out.WriteLine(e.Message);
        }
    }

    /// <summary>
    /// Lists Text, Image and RawImage components only when they are enabled, but prints a TextMesh
    /// without any enabled check. An Image with fillAmount below 1 also prints its fill; for
    /// example, 0.25 prints as "fill 0.25".
    /// </summary>
    void ShowScreen()
    {
        _out.WriteLine("scene " + Application.loadedLevelName);
        foreach (var g in Host.Objects.Where(g => g.activeInHierarchy))
            foreach (var c in g.Components)
            {
                if (c is Text text && text.enabled) _out.WriteLine(Path(g) + ": \"" + text.text + "\"");
                if (c is TextMesh mesh) _out.WriteLine(Path(g) + ": \"" + mesh.text + "\"");
                if (c is Image image && image.enabled)
                    _out.WriteLine(Path(g) + ": [" + (image.sprite ? image.sprite.name : "") + "]" + (image.fillAmount < 1 ? " fill " + Format(image.fillAmount) : ""));
                if (c is RawImage raw && raw.enabled) _out.WriteLine(Path(g) + ": [" + (raw.texture ? raw.texture.name : "") + "]");
            }
    }

    /// <summary>
    /// Prints the transform first, then every other component, marking disabled behaviours, along
    /// with the fields that Fields selects.
    /// </summary>
    void ShowObject(GameObject g)
    {
        var t = g.transform;
        _out.WriteLine(Path(g) + " position " + t.position + " heading " + Format(t.eulerAngles.y) + " scale " + t.localScale);
        foreach (var c in g.Components.Where(c => !(c is Transform)))
        {
            _out.WriteLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
            foreach (var f in Fields(c.GetType())) _out.WriteLine("    " + f.Name + " = " + Format(f.GetValue(c)));
        }
    }

    /// <summary>
    /// Keeps public and protected instance fields declared outside the core library. Private fields
    /// of script classes are left out.
    /// </summary>
    static FieldInfo[] Fields(Type type) => type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        .Where(f => (f.IsPublic || f.IsFamily) && f.DeclaringType.Assembly != typeof(object).Assembly).ToArray();

    /// <summary>
    /// Strings are quoted and floats are kept to at most three decimals, so 1.23456 prints as
    /// "1.235". Lists are formatted item by item.
    /// </summary>
    static string Format(object v)
    {
        switch (v)
        {
            case null: return "null";
            case string s: return "\"" + s + "\"";
            case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
            case UnityEngine.Object o: return o.ToString();
            case IList list: return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
        }
        var type = v.GetType();
        // A non-enum type from outside the core library is expanded into its fields when it is
        // marked [Serializable] or its ToString returns only the type name. For example, a Level
        // prints as braces holding Name = value pairs.
        if (type.Assembly != typeof(object).Assembly && !type.IsEnum && (type.IsDefined(typeof(SerializableAttribute), false) || v.ToString() == type.FullName))
            return "{ " + string.Join(", ", Fields(type).Select(f => f.Name + " = " + Format(f.GetValue(v)))) + " }";
        return v.ToString();
    }
}
