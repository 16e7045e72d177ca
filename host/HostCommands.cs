// The player's commands, shared by the host's standard input loop and by tests: click, type, toggle, stick, wait, show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class HostCommands
{
    /// <summary>The error of the last command (null when it went well).</summary>
    public static string LastError { get; private set; }

    /// <summary>Runs one command line; writes its answer (and errors) to output. Returns false for `quit`.</summary>
    public static bool Run(string line, TextWriter output)
    {
        LastError = null;
        line = (line ?? "").Trim();
        if (line.Length == 0 || line.StartsWith("#")) return true;
        int sp = line.IndexOf(' ');
        string verb = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
        string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        try
        {
            switch (verb)
            {
                case "quit":
                case "exit":
                    Application.Quit();
                    return false;
                case "click": Click(rest); break;
                case "type": Type(rest); break;
                case "toggle": Toggle(rest); break;
                case "stick": Stick(rest); break;
                case "key": Key(rest); break;
                case "wait": Wait(rest); break;
                case "show": output.Write(Show(rest)); break;
                case "where": output.Write(Where(rest)); break;
                case "sprites": output.Write(Sprites(rest)); break;
                default: Fail("unknown command '" + verb + "' (click PATH, type PATH TEXT, toggle PATH, stick X Y, key NAME down|up, wait SECONDS, show [PATH], where PATH, sprites PATH, quit)"); break;
            }
        }
        catch (CommandException e)
        {
            LastError = e.Message;
        }
        if (LastError != null) output.WriteLine("error: " + LastError);
        return true;
    }

    class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }

    static void Fail(string message) { throw new CommandException(message); }

    /// <summary>The object at a '/'-separated path from a root object (existing objects only; active ones first).</summary>
    public static GameObject Find(string path)
    {
        string[] parts = (path ?? "").Trim().Trim('/').Split('/');
        if (parts.Length == 0 || parts[0].Length == 0) return null;
        GameObject inactive = null;
        foreach (GameObject root in StubEngine.RootObjects.Where(g => g.name == parts[0]))
        {
            GameObject found = Walk(root.transform, parts, 1);
            if (found == null) continue;
            if (found.activeInHierarchy) return found;
            if (inactive == null) inactive = found;
        }
        return inactive;
    }

    static GameObject Walk(Transform t, string[] parts, int index)
    {
        if (index == parts.Length) return t.gameObject;
        GameObject inactive = null;
        // NAME#N: the N-th active child of that name (cards built from one prefab share a name)
        int hash = parts[index].LastIndexOf('#'), nth;
        if (hash > 0 && int.TryParse(parts[index].Substring(hash + 1), out nth))
        {
            Transform pick = t.Cast<Transform>().Where(c => c.name == parts[index].Substring(0, hash) && c.gameObject.activeSelf).Skip(nth - 1).FirstOrDefault();
            return pick == null ? null : Walk(pick, parts, index + 1);
        }
        foreach (Transform child in t)
        {
            if (child.name != parts[index]) continue;
            GameObject found = Walk(child, parts, index + 1);
            if (found == null) continue;
            if (found.activeInHierarchy) return found;
            if (inactive == null) inactive = found;
        }
        return inactive;
    }

    // what the object carries (no component is built here, unlike GetComponent on an asset object)
    static T Get<T>(GameObject go) where T : class { return go.GetComponents<T>().FirstOrDefault(); }

    static GameObject Target(string path)
    {
        if (path.Length == 0) Fail("a path is needed");
        GameObject go = Find(path);
        if (go == null) Fail("no object at '" + path + "'");
        if (!go.activeInHierarchy) Fail("'" + path + "' is not active");
        return go;
    }

    // a tap: the pointer events go to the handler interfaces as the EventSystem sends them (StubInput, engine-ui)
    static void Click(string path)
    {
        // OnGUI/TEXT: the button of that text that the last OnGUI pass drew (the text may hold '/'); pressed on the next pass
        if (path.StartsWith("OnGUI/"))
        {
            if (!StubGUI.Drawn.Contains("Button \"" + path.Substring(6) + "\"")) Fail("OnGUI drew no button '" + path.Substring(6) + "'");
            StubGUI.Tapped = path.Substring(6);
            return;
        }
        GameObject go = Target(path);
        if (!StubInput.Click(go)) Fail("nothing on '" + path + "' takes a click");
    }

    static void Type(string rest)
    {
        int sp = rest.IndexOf(' ');
        string path = sp < 0 ? rest : rest.Substring(0, sp);
        string text = sp < 0 ? "" : rest.Substring(sp + 1);
        GameObject go = Target(path);
        if (!StubInput.Type(go, text)) Fail("no active InputField on '" + path + "'");
    }

    static void Toggle(string path)
    {
        GameObject go = Target(path);
        if (Get<UnityEngine.UI.Toggle>(go) == null) Fail("no Toggle on '" + path + "'");
        if (!StubInput.Toggle(go)) Fail("the Toggle on '" + path + "' does not take the tap");
    }

    static float Number(string s)
    {
        float v;
        if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) Fail("'" + s + "' is not a number");
        return v;
    }

    static void Stick(string rest)
    {
        string[] p = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (p.Length != 2) Fail("stick X Y");
        ETCJoystick.HostAxis = new Vector2(Number(p[0]), Number(p[1]));
    }

    // a desktop key held or let go: key NAME down|up (NAME as Unity's KeyCode, e.g. Space)
    static void Key(string rest)
    {
        string[] p = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        KeyCode key = KeyCode.None;
        if (p.Length != 2 || !Enum.TryParse(p[0], true, out key) || (p[1] != "down" && p[1] != "up")) Fail("key NAME down|up");
        if (p[1] == "down") Input.StubPress(key);
        else Input.StubRelease(key);
    }

    static void Wait(string rest)
    {
        float s = Number(rest.Length == 0 ? "0" : rest);
        if (s < 0) Fail("negative time");
        StubEngine.RunFor(s);
    }

    /// <summary>The active objects under the path (or all roots), indented, with their texts.</summary>
    public static string Show(string path)
    {
        StringBuilder sb = new StringBuilder();
        path = (path ?? "").Trim();
        if (path.Length == 0 || path == "OnGUI")
        {
            if (path.Length == 0) foreach (GameObject root in StubEngine.RootObjects.Where(g => g.activeInHierarchy)) Describe(root.transform, 0, sb);
            // what OnGUI drew in the last frame
            if (StubGUI.Drawn.Count > 0) sb.Append("OnGUI\n");
            foreach (string control in StubGUI.Drawn) sb.Append("  ").Append(control.Replace("\n", "\\n")).Append('\n');
        }
        else
        {
            GameObject go = Target(path);
            Describe(go.transform, 0, sb);
        }
        return sb.ToString();
    }

    /// <summary>Where things are on the screen: the world position "x y" of each active object at PATH (one line per
    /// root object of the path's first name, e.g. every player of one role); PATH/* lists the children "name x y".</summary>
    public static string Where(string path)
    {
        StringBuilder sb = new StringBuilder();
        string[] parts = path.Trim().Trim('/').Split('/');
        bool each = parts.Length > 1 && parts[parts.Length - 1] == "*";
        if (each) parts = parts.Take(parts.Length - 1).ToArray();
        foreach (GameObject root in StubEngine.RootObjects.Where(g => g.name == parts[0] && g.activeInHierarchy))
        {
            GameObject go = Walk(root.transform, parts, 1);
            if (go == null || !go.activeInHierarchy) continue;
            // PATH/*: each active child, "name x y"
            foreach (Transform t in each ? go.transform.Cast<Transform>().Where(c => c.gameObject.activeSelf) : new[] { go.transform })
            {
                if (each) sb.Append(t.name).Append(' ');
                sb.Append(t.position.x.ToString("0.##", CultureInfo.InvariantCulture)).Append(' ').Append(t.position.y.ToString("0.##", CultureInfo.InvariantCulture)).Append('\n');
            }
        }
        if (sb.Length == 0) Fail("no active object at '" + path + "'");
        return sb.ToString();
    }

    /// <summary>The picture each active child of PATH shows, when only its sprite tells a state (e.g. an icon lit or not):
    /// "name sprite" per child, from its Image, else its SpriteRenderer ("-" for none).</summary>
    public static string Sprites(string path)
    {
        StringBuilder sb = new StringBuilder();
        foreach (Transform t in Target(path).transform)
        {
            if (!t.gameObject.activeSelf) continue;
            Image image = Get<Image>(t.gameObject);
            SpriteRenderer renderer = Get<SpriteRenderer>(t.gameObject);
            Sprite sprite = image != null ? image.sprite : renderer != null ? renderer.sprite : null;
            sb.Append(t.name).Append(' ').Append(sprite != null ? sprite.name : "-").Append('\n');
        }
        return sb.ToString();
    }

    static void Describe(Transform t, int depth, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy) return;
        sb.Append(' ', depth * 2).Append(go.name);
        InputField field = Get<InputField>(go);
        if (field != null) sb.Append(" [input \"").Append(field.text).Append("\"]");
        foreach (Text text in go.GetComponents<Text>())
            if (text.enabled && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        // a bar's level: a slider's value, a partly filled image's fill
        Slider slider = Get<Slider>(go);
        if (slider != null) sb.Append(" [value ").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
        Image image = Get<Image>(go);
        if (image != null && image.fillAmount < 1f) sb.Append(" [fill ").Append(image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
        UnityEngine.UI.Toggle toggle = Get<UnityEngine.UI.Toggle>(go);
        if (toggle != null) sb.Append(toggle.isOn ? " [on]" : " [off]");
        sb.Append('\n');
        foreach (Transform child in t) Describe(child, depth + 1, sb);
    }
}
