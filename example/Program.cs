// The host example, standing in for the Unity engine's scene and player loop: it registers the scenes and
// prefabs, loads the first scene and runs the frames, driven by commands read from standard input, one a
// line (a file can be piped). Logs, analytics events and notifications print as they happen. Saves go to
// the folder given as the first argument (default save/), so a second run continues the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One frame is 1/30 s. "wait 2" therefore runs Math.Round(2 / Frame) = 60 steps.
    /// </summary>
    const float Frame = 1f / 30f;
    const string Help = "commands: wait SECONDS | key KEY | hold KEY | release KEY | axis NAME VALUE | click OBJECT | "
        + "call OBJECT METHOD [ARG] | type OBJECT TEXT | goto OBJECT | show [OBJECT] | prefs | net on|off | tutorial new|scripted | quit";

    static string saveFolder;
    /// <summary>
    /// Starts empty, so the first Step always announces the loaded scene.
    /// </summary>
    static string scene = "";

    static int Main(string[] args)
    {
        // The save folder defaults to "save" when no argument is given.
        Boot(args.Length > 0 ? args[0] : "save");
        string line;
        // The loop ends on a quit request from the game, on the "quit" command, or at the end of
        // input. Engine.Shutdown runs after the loop in every one of these cases.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so piped command files can carry
            // comments.
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            // When input is piped, each command is echoed so the output reads as a transcript.
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            if (line == "quit")
                break;
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                // A bad command only prints its message; the loop goes on.
                Console.WriteLine("host: " + e.Message);
            }
        }
        Engine.Shutdown();
        return 0;
    }

    // Registers the prefabs and scenes and starts the first scene, saving to folder.
    public static void Boot(string folder)
    {
        saveFolder = folder;
        // Cleared so the Start scene is announced, even when Boot runs again.
        scene = "";
        PlayerPrefs.SetSaveFolder(folder);
        Prefabs.Register();
        Scenes.Register();
        SceneManager.LoadScene("Start");
        // Two frames pass before the first command is read.
        Step();
        Step();
    }

    // One frame; a scene that has just loaded is announced.
    static void Step()
    {
        Engine.Step(Frame);
        string now = SceneManager.GetActiveScene().name;
        if (now != scene)
        {
            scene = now;
            Console.WriteLine("[scene " + now + "]");
        }
    }

    // One command line (see Help); a wrong name or argument throws.
    public static void Command(string line)
    {
        // Only the first space splits: "axis Horizontal 1" gives "axis" and "Horizontal 1". An
        // empty line leaves no words, and words[0] throws.
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                float seconds = float.Parse(rest, CultureInfo.InvariantCulture);
                // The count is recomputed each pass, and a quit request stops the wait early.
                // "wait 0.01" rounds 0.3 down to 0 frames.
                for (int i = 0; i < Math.Round(seconds / Frame) && !Application.quitRequested; i++)
                    Step();
                break;
            case "key":
                // A key press lasts one frame, then is released for another. hold and release
                // change the key without stepping.
                Input.SetKey(Key(rest), true);
                Step();
                Input.SetKey(Key(rest), false);
                Step();
                break;
            case "hold":
                Input.SetKey(Key(rest), true);
                break;
            case "release":
                Input.SetKey(Key(rest), false);
                break;
            case "axis":
                // The value follows the last space, so axis names may contain spaces. With no
                // space, cut is -1 and Substring throws.
                int cut = rest.LastIndexOf(' ');
                CnInputManager.SetAxis(rest.Substring(0, cut).Trim(), float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture));
                break;
            case "click":
                Click(Find(rest));
                Step();
                break;
            case "call":
                // The object, the method, and everything after as one argument, spaces included.
                // Without a method name, call[1] throws.
                string[] call = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                Call(Find(call[0]), call[1], call.Length > 2 ? call[2] : null);
                Step();
                break;
            case "type":
                string[] type = rest.Split(' ', 2);
                TypeText(Find(type[0]), type.Length > 1 ? type[1] : "");
                Step();
                break;
            case "goto":
                // Goto steps its own frames, so no Step follows here.
                Goto(Find(rest));
                break;
            case "show":
                if (rest.Length == 0)
                    foreach (Transform root in Roots())
                        Console.WriteLine(Line(root.gameObject, 0) + (root.childCount > 0 ? "  (" + root.childCount + " children)" : ""));
                else
                    Show(Find(rest), 0);
                break;
            case "prefs":
                // Saved first so the file holds the current values. For each line the second and
                // third tab-separated fields are printed.
                PlayerPrefs.Save();
                foreach (string pref in File.ReadAllLines(Path.Combine(saveFolder, "prefs.txt")))
                {
                    string[] p = pref.Split('\t');
                    Console.WriteLine(p[1] + " = " + p[2]);
                }
                break;
            case "net":
                // Any word other than "off" sets the network to verified.
                InternetReachabilityVerifier.Instance.status = rest == "off"
                    ? InternetReachabilityVerifier.Status.Offline : InternetReachabilityVerifier.Status.NetVerified;
                break;
            case "tutorial":
                // Which script the Tutorial scene holds from its next load on: the game's TutorialNew or the
                // older scripted Tutorial, which nothing in the scripts loads.
                SceneManager.RegisterScene("Tutorial", rest == "scripted" ? Scenes.ScriptedTutorial : Scenes.Tutorial);
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
    }

    /// <summary>
    /// Case is ignored: "space" parses as KeyCode.Space.
    /// </summary>
    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

    // ---- Objects by name ----

    // The scene's roots: those of the active objects, and those the host built (inactive ones too).
    static List<Transform> Roots()
    {
        List<Transform> roots = new List<Transform>();
        // Collects the distinct roots of every transform FindObjectsOfType returns.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            if (!roots.Contains(t.root))
                roots.Add(t.root);
        // Destroyed objects compare equal to null under Unity's equality, so their entries are
        // dropped here. A host-built object that has since been parented is skipped, since its
        // root is reached from elsewhere.
        Make.roots.RemoveAll(go => go == null);
        foreach (GameObject go in Make.roots)
            if (go.transform.parent == null && !roots.Contains(go.transform))
                roots.Add(go.transform);
        return roots;
    }

    // By name or path ("Windows/ShopWindow/CloseButton"): an active object first, else an inactive one.
    public static GameObject Find(string name)
    {
        // GameObject.Find sees only active objects. The walk below also searches inactive ones.
        GameObject go = GameObject.Find(name);
        if (go != null)
            return go;
        // A path matches from its last segment upward through the parents, and the match is not
        // anchored at a root. "ShopWindow/CloseButton" matches any CloseButton whose parent is
        // named ShopWindow, at any depth. The first match in root order wins. Leading and trailing
        // slashes are ignored.
        string[] path = name.Trim('/').Split('/');
        foreach (Transform root in Roots())
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                Transform p = t;
                int i = path.Length - 1;
                while (i >= 0 && p != null && p.name == path[i])
                {
                    p = p.parent;
                    i--;
                }
                if (i < 0)
                    return t.gameObject;
            }
        }
        throw new Exception("no object named " + name);
    }

    // ---- Acting on objects ----

    static void Click(GameObject go)
    {
        // A hidden button is still clicked, with a warning. A non-interactable one is reported and
        // left unclicked.
        Button button = go.GetComponent<Button>();
        if (button == null)
            throw new Exception(go.name + " has no Button");
        if (!go.activeInHierarchy)
            Console.WriteLine("host: " + go.name + " is hidden; clicked anyway");
        if (!button.interactable)
        {
            Console.WriteLine("host: " + go.name + " is not interactable");
            return;
        }
        Report(() => button.onClick.Invoke());
    }

    // A public method of one of the object's components, with an int, a number, a text or an object's name.
    static void Call(GameObject go, string method, string arg)
    {
        // Components and methods are searched in the order they come back, and the first fit is
        // invoked. With no argument, a method fits if it has no required parameters. With one, it
        // needs at least one parameter and at most one required. Unset parameters take their
        // defaults: Foo(int a, bool b = false) called with "3" gets (3, false). If the argument
        // doesn't convert, Argument throws instead of trying a later overload.
        foreach (Component c in go.GetComponents<Component>())
        {
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                ParameterInfo[] ps = m.GetParameters();
                int required = Array.FindAll(ps, p => !p.IsOptional).Length;
                if (m.Name != method || (arg == null ? required > 0 : ps.Length == 0 || required > 1))
                    continue;
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    args[i] = i == 0 && arg != null ? Argument(arg, ps[0].ParameterType) : ps[i].DefaultValue;
                Report(() =>
                {
                    object result = m.Invoke(c, args);
                    if (m.ReturnType != typeof(void))
                        Console.WriteLine("= " + result);
                });
                return;
            }
        }
        throw new Exception(go.name + " has no public method " + method + (arg == null ? "()" : "(arg)"));
    }

    /// <summary>
    /// Types are tried in this order. The literal "null" works only for types after the value
    /// types. A component type yields the named object's first component of that type, or null if
    /// it has none.
    /// </summary>
    static object Argument(string arg, Type type)
    {
        if (type == typeof(string))
            return arg;
        if (type == typeof(int))
            return int.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(float))
            return float.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(bool))
            return bool.Parse(arg);
        if (type.IsEnum)
            return Enum.Parse(type, arg, true);
        if (arg == "null")
            return null;
        if (type == typeof(GameObject))
            return Find(arg);
        if (typeof(Component).IsAssignableFrom(type))
            return Array.Find(Find(arg).GetComponents<Component>(), type.IsInstanceOfType);
        throw new Exception("can't pass " + arg + " as " + type.Name);
    }

    // What typing does: the input field's text and the text component that shows it.
    static void TypeText(GameObject go, string text)
    {
        InputField field = go.GetComponent<InputField>();
        if (field != null)
        {
            field.text = text;
            // The InputField's child named "Text" is updated too when present. Without an
            // InputField, the object's own Text is set, and that throws if it has none.
            Transform shown = go.transform.Find("Text");
            if (shown != null)
                shown.GetComponent<Text>().text = text;
        }
        else
            go.GetComponent<Text>().text = text;
    }

    // A dash there over ten frames, so the triggers on the way are met in the order walking meets them.
    static void Goto(GameObject target)
    {
        // The player is found by its "Player" tag.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
            throw new Exception("no player in this scene");
        Vector3 from = player.transform.position, to = target.transform.position;
        // The player moves a tenth of the way per frame: from x 0 to x 10 it stands at 1, 2, … 10.
        // It ends exactly on the target's position, height included.
        for (int i = 1; i <= 10; i++)
        {
            player.transform.position = Vector3.Lerp(from, to, i / 10f);
            Step();
        }
    }

    // A script's exception is printed and play goes on, as the Unity console does.
    static void Report(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            // Exceptions from a reflection call arrive wrapped in TargetInvocationException. They
            // are unwrapped so the script's own exception is printed.
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
            // Frames from reflection and from this host are dropped, leaving the script's stack.
            foreach (string frame in (e.StackTrace ?? "").Split(Environment.NewLine))
                if (!frame.Contains(" System.Reflection.") && !frame.Contains(" Program."))
                    Console.WriteLine(frame);
        }
    }

    // ---- show ----

    static void Show(GameObject go, int depth)
    {
        Console.WriteLine(Line(go, depth));
        // Every child is listed, inactive ones included, indented one more level.
        for (int i = 0; i < go.transform.childCount; i++)
            Show(go.transform.GetChild(i).gameObject, depth + 1);
    }

    static string Line(GameObject go, int depth)
    {
        // Each level of depth indents two spaces.
        string line = new string(' ', depth * 2) + go.name + (go.activeSelf ? "" : " [inactive]");
        Vector3 p = go.transform.position;
        Vector2 anchored = ((RectTransform)go.transform).anchoredPosition;
        // The world position is shown only for roots and for objects with a collider, and never at
        // the origin. It is rounded to one decimal: 1.26 shows as 1.3.
        if ((go.transform.parent == null || go.GetComponent<Collider>() != null) && p != Vector3.zero)
            line += string.Format(CultureInfo.InvariantCulture, " at ({0:0.#}, {1:0.#}, {2:0.#})", p.x, p.y, p.z);
        if (anchored != Vector2.zero)
            line += string.Format(CultureInfo.InvariantCulture, " anchored ({0:0.#}, {1:0.#})", anchored.x, anchored.y);
        // Each component's description is appended. Transforms contribute nothing.
        foreach (Component c in go.GetComponents<Component>())
        {
            string d = Describe(c);
            if (d != null)
                line += "  " + d;
        }
        return line;
    }

    static string Describe(Component c)
    {
        // Disabled behaviours and renderers get an " (off)" suffix.
        string off = (c is Behaviour b && !b.enabled) || (c is Renderer r && !r.enabled) ? " (off)" : "";
        switch (c)
        {
            case Transform _:
                return null;
            case Text t:
                return "Text \"" + t.text + "\"" + off;
            case Image i:
                // The fill shows only when below 1, to two decimals: 0.456 becomes 0.46.
                return "Image" + (i.sprite != null ? " " + i.sprite.name : "") + (i.fillAmount < 1 ? " fill " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : "") + off;
            case Button btn:
                return "Button" + (btn.interactable ? "" : " (not interactable)") + off;
            case InputField f:
                return "InputField \"" + f.text + "\"";
            case ItemCell cell:
                // The count comes from the item's GetCount.
                return "ItemCell " + cell.category + (cell.item != null ? " " + cell.item.name + " x" + cell.item.GetCount() : "");
            case ZombieMover mob:
                // A living zombie shows its health and one state. Wandering is checked first, then
                // a pending stand-up animation; otherwise it is chasing.
                return "ZombieMover " + (mob.isDie ? "dead" : mob.health + " hp, " + (mob.isPromenade ? "wandering"
                    : mob.startIdleAnim != GlobalManager.ZombieStartIdleAnimId.None ? "lying (stand-up)" : "chasing"));
            case ArrowToTarget arrow:
                // Where the arrow points, as the player would see it turn.
                return "ArrowToTarget" + (arrow._target != null ? " -> " + arrow._target.name : "") + off;
            default:
                return c.GetType().Name + off;
        }
    }
}
