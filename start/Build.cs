/*
 * Creates named GameObjects and UI components under a parent, so the scene builders can assemble
 * whole hierarchies in code. Every helper goes through Obj, which attaches with SetParent(parent,
 * false), so any position set afterwards is relative to the parent.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Small helpers for building scenes in code; objects are named as the scripts look them up.
internal static class Build
{
    internal static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// The position is local to the parent, or a world position when parent is null.
    /// </summary>
    internal static GameObject Obj(string name, Transform parent, Vector3 position)
    {
        var g = Obj(name, parent);
        g.transform.localPosition = position;
        return g;
    }

    internal static T Add<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    internal static TMP_Text Text(string name, Transform parent, string text = "")
    {
        var t = Add<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    internal static TMP_InputField Field(string name, Transform parent)
    {
        return Add<TMP_InputField>(name, parent);
    }

    internal static InputField LegacyField(string name, Transform parent)
    {
        return Add<InputField>(name, parent);
    }

    /// <summary>
    /// The caption is a child named Text that carries the button's own name, so a button made as
    /// "Login" has its label at ".../Login/Text" reading Login.
    /// </summary>
    internal static Button Button(string name, Transform parent, UnityAction onClick)
    {
        var b = Add<Button>(name, parent);
        Text("Text", b.transform, name);
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// isOn is set before the listener is added, so the starting value does not call onChange.
    /// </summary>
    internal static Toggle Toggle(string name, Transform parent, bool isOn, UnityAction<bool> onChange)
    {
        var t = Add<Toggle>(name, parent);
        Text("Label", t.transform, name);
        t.isOn = isOn;
        t.onValueChanged.AddListener(onChange);
        return t;
    }

    // Missing art: blank placeholders named after the art they stand for.
    internal static Sprite Sprite(string name) { return new Sprite { name = name }; }
    internal static Texture2D Texture(string name) { return new Texture2D { name = name }; }
}
