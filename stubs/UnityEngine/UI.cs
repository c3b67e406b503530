// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): Button listeners run
// in the order added; Text, Image and ScrollRect hold their values for the host to show.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;
        [NonSerialized] Material mat;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public Material material { get { return mat ?? (mat = new Material { name = "ui material" }); } set { mat = value; } }

        /// <summary>Sizes the image to its sprite; placeholder art has no pixels, so the size is zero.</summary>
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = Vector2.zero;
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        [NonSerialized] ButtonClickedEvent clicked;
        public ButtonClickedEvent onClick { get { return clicked ?? (clicked = new ButtonClickedEvent()); } set { clicked = value; } }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }
}
