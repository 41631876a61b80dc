/*
 * Drives the game without a window: Main parses the arguments, registers the scenes, loads the
 * first scene and passes each line of standard input to Run. Run splits a command into words and
 * acts on the game. It does this either through EngineHost input and time stepping, or through
 * reflection and SendMessage in Click, Send and Show. It then prints any message and the Status
 * line. Commands that change input or deliver a message end with EngineHost.Frame, so their effect
 * shows in the status; show and prefs only read.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part. It loads a scene, runs frames at a fixed frame time and
/// reads commands from standard input, one a line (see README).
/// Usage: Example [--prefs FILE] [SCENE]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string scene = "MainMenu";
        // This is the default prefs file, replaced by --prefs FILE; a trailing --prefs with
        // nothing after it becomes the scene name instead.
        EngineHost.PrefsFile = "game.prefs.txt";
        for (int i = 0; i < args.Length; i++)
        {
            // Any argument other than --prefs and its value is taken as the scene, so the last
            // such argument wins.
            if (args[i] == "--prefs" && i + 1 < args.Length) EngineHost.PrefsFile = args[++i];
            else scene = args[i];
        }
        // The scene builders are registered by name before the first load asks for one.
        Scenes.Register();
        Run("load " + scene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped with no echo and no status line.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Run(line);
        }
    }

    /// <summary>Runs one command and prints the status line after it.</summary>
    public static void Run(string line)
    {
        // A null separator splits on any whitespace, and dropping empty entries makes runs of
        // spaces count as one.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string said = null;
        switch (w[0])
        {
            case "load":
                EngineHost.LoadScene(w[1]);
                EngineHost.Frame();
                break;
            case "click":
                // The words after the method name are joined back with single spaces into one
                // argument, so "click Btn Go 1 2" gives the argument "1 2".
                said = Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                EngineHost.Frame();
                break;
            case "key":
                KeyCode key;
                // Parsing ignores case, so "space" matches KeyCode.Space.
                if (!Enum.TryParse(w[1], true, out key)) { said = "unknown key " + w[1]; break; }
                // The key is held for the given seconds and then released; the extra Frame lets
                // the game see the release.
                EngineHost.SetKey(key, true);
                EngineHost.Run(Number(w[2]));
                EngineHost.SetKey(key, false);
                EngineHost.Frame();
                break;
            case "touch":
                // touch X Y SECONDS presses at that screen point, holds it for the given seconds
                // and releases it at the same point.
                EngineHost.SetPress(true, new Vector2(Number(w[1]), Number(w[2])));
                EngineHost.Run(Number(w[3]));
                EngineHost.SetPress(false, new Vector2(Number(w[1]), Number(w[2])));
                EngineHost.Frame();
                break;
            case "wait":
                // wait only advances time and adds no trailing frame.
                EngineHost.Run(Number(w[1]));
                break;
            case "send":
                said = Send(w[1], w[2], w[3], w.Length > 4 ? Number(w[4]) : 0f);
                EngineHost.Frame();
                break;
            case "show":
                said = w[1] + " " + w[2] + " = " + Show(w[1], w[2]);
                break;
            case "prefs":
                said = w[1] + " = " + Prefs(w[1]);
                break;
            default:
                said = "unknown command " + w[0];
                break;
        }
        if (said != null) Console.WriteLine(said);
        Console.WriteLine(Status());
    }

    static float Number(string s)
    {
        // Invariant culture makes "0.5" parse the same on every system locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>The live object of that name, the active one first.</summary>
    public static GameObject Find(string name)
    {
        // GameObject.Find sees only active objects; the fallback scans EngineHost.Objects so that
        // inactive objects can still be inspected.
        GameObject found = GameObject.Find(name);
        return found != null ? found : EngineHost.Objects.FirstOrDefault(o => o.name == name);
    }

    /// <summary>What a UI button or an animation event does; null when delivered, else what was wrong.</summary>
    public static string Click(string objectName, string method, string arg)
    {
        // Unlike Find, this lookup reaches only active objects.
        GameObject go = GameObject.Find(objectName);
        if (go == null) return "no active object " + objectName;
        Toggle toggle = go.GetComponent<Toggle>();
        // A toggle is flipped first, and its handler is then looked for on the toggle's parent
        // object.
        if (toggle != null) { toggle.isOn = !toggle.isOn; go = go.transform.parent.gameObject; }
        // The receiver is the first component whose type or any base type declares the method at
        // any visibility, since SendMessage also reaches non-public methods.
        MonoBehaviour receiver = go.GetComponents<MonoBehaviour>().FirstOrDefault(b => HasMethod(b.GetType(), method));
        if (receiver == null) return objectName + " has no method " + method;
        string[] words = arg?.Split(' ');
        MethodInfo two = receiver.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == 2);
        // When the argument has exactly two words and a public two-parameter method exists, each
        // word is converted to its parameter type (for example "3 true" becomes an int and a bool)
        // and the method is called directly; otherwise SendMessage passes the whole argument as
        // one string, or no argument.
        if (two != null && words?.Length == 2) two.Invoke(receiver, two.GetParameters().Select((p, i) => Convert.ChangeType(words[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
        else if (arg == null) go.SendMessage(method);
        else go.SendMessage(method, arg);
        return null;
    }

    static bool HasMethod(Type type, string method)
    {
        // The loop walks up the base types because DeclaredOnly lists only each type's own
        // methods.
        for (; type != null; type = type.BaseType)
        {
            if (type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(m => m.Name == method)) return true;
        }
        return false;
    }

    /// <summary>A physics contact of OTHER reported to OBJECT, a collision at the given speed.</summary>
    public static string Send(string objectName, string message, string otherName, float speed = 0f)
    {
        GameObject go = GameObject.Find(objectName);
        GameObject other = GameObject.Find(otherName);
        if (go == null) return "no active object " + objectName;
        if (other == null) return "no active object " + otherName;
        Collider collider = other.GetComponent<Collider>();
        // OnCollision messages receive a Collision whose velocity points down at the given speed,
        // so speed 4 gives (0, -4, 0); every other message receives the collider itself.
        if (message.StartsWith("OnCollision")) go.SendMessage(message, new Collision(collider, Vector3.down * speed));
        else go.SendMessage(message, collider);
        return null;
    }

    /// <summary>A field or property of a component, as COMPONENT.MEMBER[.MEMBER...].</summary>
    public static string Show(string objectName, string path)
    {
        GameObject go = Find(objectName);
        if (go == null) return "(no object " + objectName + ")";
        string[] parts = path.Split('.');
        // The first path segment is matched against the component type's short name.
        object value = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == parts[0]);
        if (value == null) return "(no component " + parts[0] + ")";
        // Each later segment is read as a property first and then as a field; a null value ends
        // the walk early and prints as an empty string.
        for (int i = 1; i < parts.Length && value != null; i++)
        {
            Type type = value.GetType();
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            PropertyInfo property = type.GetProperty(parts[i], all);
            FieldInfo field = type.GetField(parts[i], all);
            if (property != null) value = property.GetValue(value);
            else if (field != null) value = field.GetValue(value);
            else return "(no member " + parts[i] + ")";
        }
        // Arrays print element by element, as "[a, b, c]".
        if (value is Array array) return "[" + string.Join(", ", array.Cast<object>()) + "]";
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    static string Prefs(string key)
    {
        if (!PlayerPrefs.HasKey(key)) return "(unset)";
        // int.MinValue acts as a marker: when GetInt returns it, the key is read again as a float.
        int i = PlayerPrefs.GetInt(key, int.MinValue);
        if (i != int.MinValue) return i.ToString();
        return PlayerPrefs.GetFloat(key, 0f).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>The time, the scene, the pages shown, and in a level the rider and the HUD.</summary>
    public static string Status()
    {
        GameManager game = GameManager.Instance;
        // The result looks like "[t=1.25 paused] GameLoader"; "paused" appears whenever timeScale
        // is not 1.
        string s = string.Format(CultureInfo.InvariantCulture, "[t={0:0.00}{1}] {2}", Time.time,
            Time.timeScale != 1f ? " paused" : "", EngineHost.SceneName);
        if (game.m_guiManager != null)
        {
            // Lists the names of the GuiManager pages that are active themselves.
            s += " pages:" + string.Join(",", game.m_guiManager.m_stateObjects.Where(p => p.gameObject.activeSelf).Select(p => p.name));
        }
        // FindObjectsOfType returns only active objects, so this lists the in-game and settings
        // pages that are currently shown.
        Component[] pages = UnityEngine.Object.FindObjectsOfType<IngamePage>().Concat<Component>(UnityEngine.Object.FindObjectsOfType<SettingPage>()).ToArray();
        if (pages.Length > 0)
        {
            s += " pages:" + string.Join(",", pages.Select(p => p.name));
        }
        if (game.m_character != null && game.m_character.m_transform != null)
        {
            string state;
            // CurrentState throws when no state is current, for example right after Reset, so that
            // case is reported as "none".
            try { state = game.m_character.CurrentState().ToString(); } catch (NullReferenceException) { state = "none"; }
            // z is the rider's position along the track.
            s += string.Format(CultureInfo.InvariantCulture, " rider:{0} z={1:0.00}", state, game.m_character.m_transform.position.z);
        }
        if (game.m_hud != null)
        {
            HUD hud = game.m_hud;
            // Endless mode shows the two distance labels joined together plus the coins collected;
            // a level shows active stars over stars whose slot is shown, for example stars:2/3.
            if (hud.m_endless) s += " distance:" + hud.m_distanceLabel.text + hud.m_distanceDecimalLabel.text + " coins:" + hud.m_coinsCollected;
            else s += " stars:" + hud.m_stars.Count(star => star.gameObject.activeSelf) + "/" + hud.m_stars.Count(star => star.parent.gameObject.activeSelf);
        }
        return s;
    }
}
