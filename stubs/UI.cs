// Stands in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// texts, images, buttons and sliders keep what they are told; the host presses buttons and moves sliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
            {
                try { call(); }
                catch (Exception e) { Engine.Report(e, "a UI listener"); }
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList())
            {
                try { call(arg0); }
                catch (Exception e) { Engine.Report(e, "a UI listener"); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        // Whether the touch with that finger id, handed in by the host, is on the UI.
        public bool IsPointerOverGameObject(int pointerId) { return Enumerable.Range(0, Input.touchCount).Any(i => Input.GetTouch(i).fingerId == pointerId && Input.GetTouch(i).overUI); }
        /// <summary>
        /// Any touch over the UI counts here; Unity's overload without an id checks only the mouse
        /// pointer.
        /// </summary>
        public bool IsPointerOverGameObject() { return Enumerable.Range(0, Input.touchCount).Any(i => Input.GetTouch(i).overUI); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter }

    public class RectTransform
    {
        public Vector2 offsetMin;
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get; private set; } = new RectTransform();
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public TextAnchor alignment = TextAnchor.MiddleLeft;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float> { }

        private float current;

        public SliderEvent onValueChanged { get; private set; } = new SliderEvent();

        // A new value calls the listeners, as dragging the handle does.
        public float value
        {
            get { return current; }
            set
            {
                // The range is fixed at 0 to 1, where Unity clamps to the slider's minValue and
                // maxValue, which can be set and default to 0 and 1.
                float clamped = Math.Clamp(value, 0f, 1f);
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
