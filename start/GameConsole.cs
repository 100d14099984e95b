/*
 * Reads text commands that another thread queues and runs each one as an enumerator, stepped once
 * per frame. This lets drag, mouse and wait span several frames while the engine keeps stepping.
 * Frame takes a new line only when no command is running. Commands that act on an object first
 * resolve its path against the roots of loaded scenes and check that it is active. Type, click and
 * slide also check that no later sibling covers it. A failed check writes a "refused" line to
 * output instead of acting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The console is the stand-in's screen and input: commands are read line by line while frames
// keep running. Paths are full object paths from the scene root, as show prints them.
internal class GameConsole
{
    /// <summary>
    /// Enqueue fills this queue from the reading thread while Frame drains it on the frame loop, so
    /// both take the lock.
    /// </summary>
    readonly Queue<string> lines = new Queue<string>();
    IEnumerator current;
    /// <summary>
    /// Defaults to standard output and can be replaced to capture what commands print.
    /// </summary>
    internal Action<string> output = Console.WriteLine;

    public void Enqueue(string line) { lock (lines) lines.Enqueue(line); }

    /// <summary>
    /// True only when no command is running and none is waiting.
    /// </summary>
    public bool Idle { get { lock (lines) return current == null && lines.Count == 0; } }

    // Called once before each frame: a command, like a user's action, takes at least one frame.
    public void Frame()
    {
        if (current == null)
        {
            string line;
            lock (lines) { if (lines.Count == 0) return; line = lines.Dequeue(); }
            current = Run(line.Trim()).GetEnumerator();
        }
        // An exception inside a command is logged and ends that command, so the next frame starts
        // the next line.
        try { if (current.MoveNext()) return; }
        catch (Exception e) { Debug.LogException(e); }
        current = null;
    }

    /// <summary>
    /// The line is split at its first space: "drag A -&gt; B" gives the verb drag and the rest "A
    /// -&gt; B". Commands that finish at once run inside this call and return an empty sequence, so
    /// Frame's first MoveNext returns false and they end in the same frame. Multi-frame commands
    /// return their own iterator instead.
    /// </summary>
    IEnumerable Run(string line)
    {
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (verb)
        {
            case "": break;
            case "show": Show(rest); break;
            case "type": Type(rest); break;
            case "click": Click(rest); break;
            case "slide": Slide(rest); break;
            case "mouse": return Mouse(rest);
            case "drag": return Drag(rest);
            case "gui": return Gui(rest);
            // The invariant culture reads "0.5" the same way on any locale.
            case "wait": return Wait(float.Parse(rest, CultureInfo.InvariantCulture));
            case "quit": Application.Quit(); break;
            default: output("unknown command: " + verb); break;
        }
        return new object[0];
    }

    internal static IEnumerable<GameObject> Roots()
    {
        return Engine.LiveObjects().Where(g => g.transform.parent == null && g.sceneData != null && g.sceneData.loaded);
    }

    /// <summary>
    /// The first path segment must equal a root's name exactly, and the remainder is looked up with
    /// Transform.Find under that root. For example, "Menu/Login Panel/Login" finds the root Menu
    /// and then "Login Panel/Login". When several roots share a name, the first one that holds the
    /// rest wins.
    /// </summary>
    internal static GameObject Find(string path)
    {
        foreach (var root in Roots())
        {
            if (path == root.name) return root;
            if (path.StartsWith(root.name + "/"))
            {
                Transform t = root.transform.Find(path.Substring(root.name.Length + 1));
                if (t != null) return t.gameObject;
            }
        }
        return null;
    }

    void Show(string path)
    {
        // An empty path prints every loaded root.
        var start = path.Length == 0 ? Roots().ToList() : new List<GameObject> { Find(path) };
        if (start[0] == null) { output("no object " + path); return; }
        foreach (var g in start) ShowTree(g);
        // The drawn GUI entries listed here are the only labels the gui command accepts.
        foreach (var d in GUI.drawn) output(d);
    }

    // A card lying face down shows its back only: what is printed on its face stays hidden.
    void ShowTree(GameObject g, bool hidden = false)
    {
        if (!g.activeInHierarchy) return;
        var shown = hidden ? new List<string>() : g.components.Select(c => c.Shows()).Where(s => s != null).ToList();
        output(Engine.PathOf(g) + (shown.Count > 0 ? ": " + string.Join(", ", shown) : ""));
        // Once a node shows the card-back sprite, all of its descendants print only their paths.
        hidden |= shown.Contains("sprite Card Back");
        foreach (Transform child in g.transform) ShowTree(child.gameObject, hidden);
    }

    // Unity gives a click to the topmost graphic: a later active sibling, of the target or of one
    // of its ancestors, that carries an enabled Image covers the target.
    GameObject Target(string path)
    {
        var g = ShownObject(path);
        if (g == null) return null;
        // Each level up to the root is checked, but only siblings after t count; earlier siblings
        // lie underneath and never block.
        for (Transform t = g.transform; t.parent != null; t = t.parent)
        {
            var siblings = t.parent.children;
            foreach (var s in siblings.Skip(siblings.IndexOf(t) + 1))
            {
                var image = s.GetComponent<Image>();
                if (s.gameObject.activeInHierarchy && image != null && image.enabled)
                {
                    output("refused: " + path + " is covered by " + Engine.PathOf(s.gameObject));
                    return null;
                }
            }
        }
        return g;
    }

    /// <summary>
    /// Splits at the first separator and trims both parts: "A/B = hi" gives "A/B" and "hi". With no
    /// separator, the second part is empty.
    /// </summary>
    static string[] Split(string rest, string separator)
    {
        int i = rest.IndexOf(separator, StringComparison.Ordinal);
        return i < 0 ? new[] { rest, "" } : new[] { rest.Substring(0, i).Trim(), rest.Substring(i + separator.Length).Trim() };
    }

    void Type(string rest)
    {
        var parts = Split(rest, "=");
        var g = Target(parts[0]);
        if (g == null) return;
        var tmp = g.GetComponent<TMP_InputField>();
        var legacy = g.GetComponent<InputField>();
        // A TMP field wins when both kinds are present, and a disabled field is passed over.
        if (tmp != null && tmp.enabled) tmp.text = parts[1];
        else if (legacy != null && legacy.enabled) legacy.text = parts[1];
        else output("refused: " + parts[0] + " takes no text");
    }

    void Click(string path)
    {
        var g = Target(path);
        if (g == null) return;
        var button = g.GetComponent<Button>();
        var toggle = g.GetComponent<Toggle>();
        // A button needs to be both enabled and interactable, while a toggle only needs to be
        // interactable. Setting isOn fires the toggle's onValueChanged listeners.
        if (button != null && button.enabled && button.interactable) button.onClick.Invoke();
        else if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
        else output("refused: " + path + " is not a button that takes clicks");
    }

    void Slide(string rest)
    {
        var parts = Split(rest, "=");
        var g = Target(parts[0]);
        var slider = g == null ? null : g.GetComponent<Slider>();
        // A missing or unshown object was already reported by Target, so a message is added here
        // only for an object that is not a slider.
        if (slider == null) { if (g != null) output("refused: " + parts[0] + " is not a slider"); return; }
        slider.value = float.Parse(parts[1], CultureInfo.InvariantCulture);
    }

    GameObject ShownObject(string path)
    {
        var g = Find(path);
        if (g == null || !g.activeInHierarchy) { output("refused: " + path + " is not shown"); return null; }
        return g;
    }

    IEnumerable Mouse(string path)
    {
        var g = ShownObject(path);
        if (g == null) yield break;
        // Unlike Target, this needs only an active object and does no cover check. Down is sent,
        // one frame passes, then Up is sent.
        Input.mousePosition = g.transform.position;
        Engine.SendToObject(g, "OnMouseDown");
        yield return null;
        Engine.SendToObject(g, "OnMouseUp");
    }

    // Press on the first object, move the mouse onto the second over a few frames, release.
    IEnumerable Drag(string rest)
    {
        var parts = Split(rest, "->");
        var from = ShownObject(parts[0]);
        // The second path is checked only once the first is shown, so at most one refusal is
        // printed.
        var to = from == null ? null : ShownObject(parts[1]);
        if (to == null) yield break;
        Vector3 a = from.transform.position;
        Input.mousePosition = a;
        Engine.SendToObject(from, "OnMouseDown");
        for (int i = 1; i <= 30; i++)
        {
            yield return null;
            Vector3 b = to.transform.position;
            // The pointer moves a twentieth of the way each frame: halfway at frame 10, on the
            // target at frame 20, then held there for ten more frames. The target's position is
            // reread each frame, so a moving target is followed.
            Input.mousePosition = a + (b - a) * Math.Min(1f, i / 20f);
        }
        Engine.SendToObject(from, "OnMouseUp");
    }

    IEnumerable Gui(string label)
    {
        // Only a label that was drawn can be pressed; the command then lasts one frame.
        if (!GUI.drawn.Contains("gui button \"" + label + "\"")) { output("refused: no gui button " + label); yield break; }
        GUI.pressed = label;
        yield return null;
    }

    IEnumerable Wait(float seconds)
    {
        // Counts game time, not real time. A zero or negative wait ends in the same frame.
        float end = Time.time + seconds;
        while (Time.time < end) yield return null;
    }
}
