// The start: a console program that does Unity's part for the game's scripts — the scene list,
// the scene loader, the input devices and the screen as text — driven by commands on standard input.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Start(Console.Out);
        string line;
        // The loop ends on end of input, when Execute returns false, or when the game itself
        // requests quit; Host.Quit runs on each of these paths.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            if (!Execute(line, Console.Out)) break;
        Host.Quit();
    }

    /// <summary>Registers the scene list and loads scene 0.</summary>
    public static void Start(TextWriter output)
    {
        Scenes.Register();
        // The handler is subscribed before Load(0), so the load of scene 0 is reported too.
        Host.SceneLoaded += index => output.WriteLine("scene " + index + " loaded");
        Host.Load(0);
    }

    /// <summary>Runs one command; false once the host should end.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped and keep the host running.
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        // rest is the trimmed text after the first word, with its inner spaces kept: "click
        // Canvas/Main Menu " gives "Canvas/Main Menu".
        string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
        switch (words[0])
        {
            case "frames":
                Host.Frames(int.Parse(rest));
                break;
            case "down":
                Host.KeyDown(rest);
                break;
            case "up":
                Host.KeyUp(rest);
                break;
            case "tap":
                // The key is held for exactly one frame.
                Host.KeyDown(rest);
                Host.Frames(1);
                Host.KeyUp(rest);
                break;
            case "touch":
                // The name is looked up under "Touch Controlls" first, then as any path. A third
                // word "up" releases the button; anything else presses it.
                GameObject button = GameObject.Find("Touch Controlls/" + words[1]) ?? GameObject.Find(words[1]);
                if (button == null) output.WriteLine("no touch button " + words[1]);
                else if (words.Length > 2 && words[2] == "up") Host.PointerUp(button);
                else Host.PointerDown(button);
                break;
            case "click":
                if (!Host.Click(GameObject.Find(rest))) output.WriteLine("nothing to click at " + rest);
                break;
            case "load":
                Host.Load(int.Parse(rest));
                break;
            case "show":
                Show(Host.Find(rest), rest, output);
                break;
            case "set":
                Set(words, output);
                break;
            case "gui":
                foreach (string label in Host.GuiLabels) output.WriteLine(label);
                break;
            case "prefs":
                foreach (string pref in PlayerPrefs.Dump()) output.WriteLine(pref);
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        // A quit triggered by the game during the frames also ends the loop.
        return !Host.QuitRequested;
    }

    private static void Show(GameObject go, string path, TextWriter output)
    {
        if (go == null)
        {
            output.WriteLine("no object " + path);
            return;
        }
        output.WriteLine(path + ": " + (go.activeInHierarchy ? "active" : "inactive") + " at " + go.transform.position);
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Transform) continue;
            output.WriteLine("  " + c.GetType().Name);
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                output.WriteLine("    " + f.Name + " = " + Format(f.GetValue(c)));
            // Properties of the component's own classes and of the engine's classes below Component.
            foreach (PropertyInfo p in c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                if (p.CanRead && p.GetIndexParameters().Length == 0 && p.PropertyType != typeof(RectTransform)
                    && p.DeclaringType.IsSubclassOf(typeof(Component)))
                    output.WriteLine("    " + p.Name + " = " + Format(p.GetValue(c)));
            // Animator parameter values are listed after the animator's fields and properties.
            if (c is Animator animator)
                foreach (string parameter in animator.ParameterValues()) output.WriteLine("    " + parameter);
        }
    }

    private static string Format(object value)
    {
        // A destroyed Unity object is not a C# null but converts to false, so it also prints
        // "null".
        if (value == null || (value is UnityEngine.Object o && !o)) return "null";
        if (value is UnityEngine.Object obj) return obj.name;
        if (value is string s) return "\"" + s + "\"";
        // Collections print only their count, for example "[3]".
        if (value is ICollection list) return "[" + list.Count + "]";
        // The invariant culture makes 1.5f print as "1.5" whatever the machine's locale.
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>set PATH Type.member VALUE: an Inspector edit, then OnValidate.</summary>
    private static void Set(string[] words, TextWriter output)
    {
        GameObject go = words.Length > 3 ? Host.Find(words[1]) : null;
        string[] member = words.Length > 3 ? words[2].Split('.') : new string[0];
        // The first component whose short type name equals the part before the dot is used; set
        // needs at least four words and a member of the form Type.member.
        Component c = go == null || member.Length != 2 ? null : Array.Find(go.GetComponents<Component>(), x => x.GetType().Name == member[0]);
        if (c == null)
        {
            output.WriteLine("usage: set PATH Type.member VALUE (with an existing object and component)");
            return;
        }
        // The value words are rejoined with single spaces, so repeated spaces inside a value
        // collapse.
        string text = string.Join(" ", words, 3, words.Length - 3);
        FieldInfo f = c.GetType().GetField(member[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // Fields are searched including non-public ones; the property lookup is tried only when no
        // field is found.
        PropertyInfo p = f == null ? c.GetType().GetProperty(member[1]) : null;
        Type type = f != null ? f.FieldType : p != null ? p.PropertyType : null;
        if (type == null)
        {
            output.WriteLine("no member " + words[2]);
            return;
        }
        object value = Parse(text, type);
        if (f != null) f.SetValue(c, value);
        else p.SetValue(c, value);
        // Validate runs after every successful write, as an Inspector edit would trigger.
        Host.Validate(c);
    }

    private static object Parse(string text, Type type)
    {
        if (type == typeof(Vector3) || type == typeof(Vector2))
        {
            // "(1.5,2)" is trimmed to "1.5,2" and parsed as 1.5 and 2, and the missing z becomes
            // 0. A Vector2 target drops z again.
            float[] v = Array.ConvertAll(text.Trim('(', ')').Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
            Vector3 vector = new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
            return type == typeof(Vector3) ? (object)vector : (Vector2)vector;
        }
        // Enum.Parse accepts a member name or a number.
        if (type.IsEnum) return Enum.Parse(type, text);
        // Other types are converted with the invariant culture, so "0.5" reads as a float of one
        // half in every locale.
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
