// Stand-in for the game engine: events, pointer events and the UI components.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Persistent calls (target, method, optional fixed argument) are what a scene wires and what
    /// Instantiate copies; listeners added at run time are not copied.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        List<(Object target, string method, object argument)> calls = new List<(Object, string, object)>();

        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            calls.Add((target, methodName, argument));
        }

        protected void InvokePersistent(object dynamicArgument)
        {
            foreach (var c in calls.ToList())
            {
                if (c.target == null) continue;
                object arg = c.argument ?? dynamicArgument;
                var m = Engine.Find(c.target.GetType(), c.method, arg == null ? 0 : 1);
                m.Invoke(c.target, arg == null ? new object[0] : new[] { arg });
            }
        }

        internal UnityEventBase Copy(Func<object, object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(c => ((Object)remap(c.target), c.method, remap(c.argument))).ToList();
            copy.ClearListeners();
            return copy;
        }

        protected abstract void ClearListeners();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        protected override void ClearListeners() { listeners = new List<UnityAction>(); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction l in listeners.ToList()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        protected override void ClearListeners() { listeners = new List<UnityAction<T0>>(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> l in listeners.ToList()) l(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 delta;
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Texture mainTexture { get { return texture; } }
    }

    public class Button : MonoBehaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : MonoBehaviour
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public string text = "";
        public ContentType contentType;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public bool isFocused { get; private set; }
        public void ActivateInputField() { isFocused = true; }
    }

    /// <summary>Dragging moves the content by the pointer's delta along the enabled axes.</summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        public Vector2 velocity;
        public void StopMovement() { velocity = Vector2.zero; }
        public void OnBeginDrag(PointerEventData eventData) { }
        public void OnEndDrag(PointerEventData eventData) { }

        /// <summary>
        /// In this stub the content moves by the raw pointer delta with no bounds, elasticity or
        /// inertia, and OnBeginDrag records nothing, unlike Unity's ScrollRect, which drags from a
        /// recorded start position, clamps by its movement type and keeps a velocity after release.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (!enabled) return;
            Vector2 p = content.anchoredPosition;
            content.anchoredPosition = new Vector2(horizontal ? p.x + eventData.delta.x : p.x, vertical ? p.y + eventData.delta.y : p.y);
        }
    }

    /// <summary>Places the active children left to right by sibling order, spacing apart.</summary>
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        /// <summary>
        /// Spacing starts at 100 here, where Unity's layout group starts at 0, and this stub places
        /// each active child at spacing times its index, ignoring the sizes, padding and alignment
        /// that Unity's HorizontalLayoutGroup uses.
        /// </summary>
        public float spacing = 100f;

        void LateUpdate()
        {
            int i = 0;
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf)
                    ((RectTransform)child).anchoredPosition = new Vector2(spacing * i++, 0);
        }
    }
}
