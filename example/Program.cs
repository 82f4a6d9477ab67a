// The start: does the Unity player's part. It registers the scene builders, loads "MainGame" and plays it
// from commands read from standard input, or from the file named as the first argument.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    public static int Main(string[] args)
    {
        Engine.RegisterScene("MainGame", MainGameScene.Build);
        Engine.RegisterScene("CreditScene", CreditScene.Build);
        SceneManager.LoadScene("MainGame");
        // The scene's first frames, before any command: the Starts, the localization loads, the manual
        // panel's start-up hide (0.5 s).
        Engine.Run(0.6f);

        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while (!Engine.Quit && (line = input.ReadLine()) != null)
        {
            line = StripComment(line).Trim();
            if (line.Length == 0) continue;
            if (line == "quit") break;
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Engine.Print("error: " + line + ": " + e.GetType().Name + ": " + e.Message);
            }
        }
        return 0;
    }

    // "#" starts a comment at the start of a line or after a space; "DoorManager#2" is a name.
    static string StripComment(string line)
    {
        for (int i = 0; i < line.Length; i++)
            if (line[i] == '#' && (i == 0 || char.IsWhiteSpace(line[i - 1]))) return line.Substring(0, i);
        return line;
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Run(string line)
    {
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "wait":
                Engine.Run(Num(w[1]));
                break;
            case "key":
                KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                Engine.SetKey(k, true);
                Engine.Step();
                Engine.SetKey(k, false);
                Engine.Step();
                break;
            case "click":
                Press(w[1], Engine.Step);
                break;
            case "hold":
                Press(w[1], () => Engine.Run(Num(w[2])));
                break;
            case "mouse":
                Engine.MousePosition = Camera.main.WorldToScreenPoint(new Vector3(Num(w[1]), Num(w[2]), 0f));
                break;
            case "drag":
                // Button B pressed where the pointer is, the pointer moved to world point X, Y the next
                // frame, then released.
                Press(w[1], () =>
                {
                    Engine.Step();
                    Engine.MousePosition = Camera.main.WorldToScreenPoint(new Vector3(Num(w[2]), Num(w[3]), 0f));
                    Engine.Step();
                });
                break;
            case "call":
                Call(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                break;
            case "set":
                Set(w[1], w[2], string.Join(" ", w.Skip(3)));
                break;
            case "show":
                Show(w.Length > 1 ? w[1] : null);
                break;
            default:
                Engine.Print("unknown command: " + w[0]);
                break;
        }
    }

    // Mouse button B held while `held` plays frames, then released for one frame.
    static void Press(string button, Action held)
    {
        int b = int.Parse(button);
        Engine.SetMouseButton(b, true);
        held();
        Engine.SetMouseButton(b, false);
        Engine.Step();
    }

    // Every live GameObject, depth first, with its path.
    static IEnumerable<(GameObject go, string path)> All()
    {
        var stack = new Stack<(Transform, string)>();
        foreach (GameObject root in Engine.Roots.Reverse()) stack.Push((root.transform, root.name));
        while (stack.Count > 0)
        {
            (Transform t, string path) = stack.Pop();
            yield return (t.gameObject, path);
            for (int i = t.childCount - 1; i >= 0; i--)
                stack.Push((t.GetChild(i), path + "/" + t.GetChild(i).name));
        }
    }

    // "Type" or "Type#N": the N-th behaviour of that type name (scene order); else a GameObject's name.
    static List<Component> Find(string what)
    {
        string name = what;
        int n = 0;
        int hash = what.IndexOf('#');
        if (hash > 0)
        {
            name = what.Substring(0, hash);
            n = int.Parse(what.Substring(hash + 1));
        }
        var byType = All().SelectMany(x => x.go.GetComponents<Component>()).Where(c => c.GetType().Name == name).ToList();
        // A button, EventTrigger or animation event reaches only shown objects, not a visitor already gone.
        var shown = byType.Where(c => c.gameObject.activeInHierarchy).ToList();
        if (shown.Count > 0) byType = shown;
        if (byType.Count > 0)
        {
            if (n >= byType.Count) throw new Exception($"only {byType.Count} {name}");
            return new List<Component> { byType[n] };
        }
        var byName = All().Where(x => x.go.name == name).Select(x => x.go).ToList();
        if (byName.Count <= n) throw new Exception("no object " + what);
        return byName[n].GetComponents<Component>().ToList();
    }

    static object Convert(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
        if (t == typeof(float)) return Num(s);
        if (t == typeof(bool)) return bool.Parse(s);
        if (t.IsEnum) return Enum.Parse(t, s, true);
        throw new Exception("cannot convert to " + t.Name);
    }

    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // What a button, EventTrigger or animation event does: METHOD(ARG) on the named behaviour.
    static void Call(string target, string method, string arg)
    {
        int args = arg == null ? 0 : 1;
        foreach (Component c in Find(target))
        {
            MethodInfo m = c.GetType().GetMethods(Members).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args);
            if (m == null) continue;
            object[] values = args == 0 ? new object[0] : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
            object result = m.Invoke(c, values);
            if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            return;
        }
        throw new Exception($"no method {method} with {args} argument(s) on {target}");
    }

    // What the player's typing or ticking does: the control's property setter raises its change event.
    static void Set(string target, string member, string value)
    {
        foreach (Component c in Find(target))
        {
            PropertyInfo p = c.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
            if (p != null && p.CanWrite)
            {
                p.SetValue(c, Convert(value, p.PropertyType));
                return;
            }
            FieldInfo f = c.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public);
            if (f != null)
            {
                f.SetValue(c, Convert(value, f.FieldType));
                return;
            }
        }
        throw new Exception($"no member {member} on {target}");
    }

    // A Canvas switched off (F8) hides the texts under it.
    static bool Drawn(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            Canvas c = t.GetComponent<Canvas>();
            if (c != null && !c.enabled) return false;
        }
        return go.activeInHierarchy;
    }

    // The screen as text: every shown, non-empty text; with a filter also the objects whose path holds it.
    static void Show(string filter)
    {
        foreach ((GameObject go, string path) in All())
        {
            if (Drawn(go))
                foreach (TMP_Text t in go.GetComponents<TMP_Text>())
                    if (t.enabled && !string.IsNullOrWhiteSpace(t.text))
                        Engine.Print(path + ": " + t.text.Replace("\r", "").Replace("\n", " | "));
            if (filter != null && path.Contains(filter))
                Engine.Print(path + ": " + (go.activeInHierarchy ? "on" : "off"));
        }
    }
}
