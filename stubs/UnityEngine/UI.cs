// Stand-in for the Unity engine: the uGUI package (UnityEngine.UI) and its CanvasRenderer, holding
// the values that scripts and the host read and write; nothing is drawn.
using System;

namespace UnityEngine
{
    /// <summary>The renderer part of a UI element; here it keeps the element's alpha.</summary>
    public sealed class CanvasRenderer : Component
    {
        float alpha = 1f;

        public void SetAlpha(float alpha) => this.alpha = alpha;
        public float GetAlpha() => alpha;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        /// <summary>The element's RectTransform size in pixels (host sets it as the scene would).</summary>
        public Vector2 size = new Vector2(100f, 30f);

        /// <summary>The CanvasRenderer on the same object, added on first use as Unity requires one.</summary>
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

        /// <summary>Unity tweens the alpha over the duration; the stand-in sets it at once.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);

        /// <summary>The element's rectangle in its own pixels; src reads only its height.</summary>
        public Rect GetPixelAdjustedRect() => new Rect(size.y);
    }

    public class Text : Graphic
    {
        string content = "";

        /// <summary>As in Unity, null reads back as an empty string.</summary>
        public string text { get => content; set => content = value ?? ""; }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        float current, min, max = 1f;

        /// <summary>Kept within minValue..maxValue, as Unity's slider does.</summary>
        public float value { get => current; set => current = Math.Clamp(value, min, Math.Max(min, max)); }
        public float minValue { set { min = value; this.value = current; } }
        public float maxValue { set { max = value; this.value = current; } }
    }

    public class Scrollbar : Behaviour
    {
        float current;

        /// <summary>The scroll position, kept within 0..1 as in Unity.</summary>
        public float value { get => current; set => current = Math.Clamp(value, 0f, 1f); }
    }

    public class InputField : Behaviour
    {
        string content = "";

        public string text { get => content; set => content = value ?? ""; }
    }
}
