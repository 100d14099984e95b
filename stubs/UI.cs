// Stand-in for the Unity engine's UI, events, immediate-mode GUI, renderers, audio and the
// TextMesh Pro package (plain stand-in): components hold their state and fire their events;
// nothing is drawn. The console's show prints what each one would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy(Func<object, object> remap);
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var c in calls.ToList()) c(); }
        internal override UnityEventBase Copy(Func<object, object> remap)
        {
            var e = (UnityEvent)MemberwiseClone();
            e.calls = calls.Select(c => (UnityAction)remap(c)).ToList();
            return e;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var c in calls.ToList()) c(arg0); }
        internal override UnityEventBase Copy(Func<object, object> remap)
        {
            var e = (UnityEvent<T0>)MemberwiseClone();
            e.calls = calls.Select(c => (UnityAction<T0>)remap(c)).ToList();
            return e;
        }
    }
}

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Material : Object { }
    public class Font : Object { public Material material; }
    public class Renderer : Component { public Material sharedMaterial; }
    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        internal override string Shows() { return sprite == null ? null : "sprite " + sprite.name; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text;
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color;
        internal override string Shows() { return "text \"" + text + "\""; }
    }

    public class AudioSource : Behaviour { }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public static class GUI
    {
        // What the last immediate-mode pass drew, and a button the console has pressed.
        internal static List<string> drawn = new List<string>(), drawing = new List<string>();
        internal static string pressed;

        internal static void BeginFrame() { drawing = new List<string>(); }
        internal static void EndFrame() { drawn = drawing; pressed = null; }

        public static bool Button(Rect position, string text)
        {
            drawing.Add("gui button \"" + text + "\"");
            if (pressed != text) return false;
            pressed = null;
            return true;
        }

        public static void Label(Rect position, string text) { drawing.Add("gui label \"" + text + "\""); }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
        {
            drawing.Add("gui texture " + image.name + " at " + position.x + "," + position.y + " " + position.width + "x" + position.height);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Unity returns false for a name that is not an exposed parameter of the mixer; this stub
        /// stores any name and always returns true.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        /// <summary>
        /// Only names stored earlier through SetFloat are found, so a parameter never set here
        /// gives false and 0, where Unity would return the mixer's current value for an exposed
        /// one.
        /// </summary>
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        internal override string Shows() { return enabled ? "image" + (sprite == null ? "" : " " + sprite.name) : null; }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor;
    }

    public class Selectable : Behaviour
    {
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white };
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        internal override string Shows() { return enabled && interactable ? "button" : "button (disabled)"; }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
        internal override string Shows() { return "toggle " + (on ? "on" : "off"); }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1;
        float current;
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
        internal override string Shows() { return "slider " + current; }
    }

    public class InputField : Selectable
    {
        public string text = "";
        internal override string Shows() { return "input \"" + text + "\""; }
    }

    public class ScrollRect : Behaviour { }
    public class Scrollbar : Selectable { }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    public enum TextAlignmentOptions { Center = 514 }

    public class TMP_Text : Graphic
    {
        public string text = "";
        public float fontSize = 36;
        public TextAlignmentOptions alignment;
        // One line of text is taken as 1.2 times the font size.
        public float preferredHeight { get { return (text.Split('\n').Length) * fontSize * 1.2f; } }
        public bool IsActive() { return gameObject.activeInHierarchy && enabled; }
        internal override string Shows() { return enabled && text.Length > 0 ? "text \"" + text.Replace("\n", "\\n") + "\"" : null; }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public string text = "";
        internal override string Shows() { return "input \"" + text + "\""; }
    }
}
