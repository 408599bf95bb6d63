// Stand-in for the engine's (Unity's) UI: canvases and canvas groups, Image, Button, Toggle and
// ToggleGroup, UnityEvent, and the event system's drag interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract void CopyFrom(UnityEventBase other, Func<object, object> copy);
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
            {
                Engine.Guard(() => call());
            }
        }

        internal override void CopyFrom(UnityEventBase other, Func<object, object> copy)
        {
            listeners.AddRange(((UnityEvent)other).listeners.Select(l => (UnityAction)copy(l)));
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList())
            {
                Engine.Guard(() => call(arg0));
            }
        }

        internal override void CopyFrom(UnityEventBase other, Func<object, object> copy)
        {
            listeners.AddRange(((UnityEvent<T0>)other).listeners.Select(l => (UnityAction<T0>)copy(l)));
        }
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
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public Sprite sprite;
        public Type type;

        /// <summary>The size of the sprite's texture in pixels.</summary>
        public void SetNativeSize()
        {
            // The size is set to the sprite rect's pixel width and height as they are in this
            // stub, unlike Unity, which divides them by the sprite's pixels per unit relative to
            // the canvas's reference pixels per unit.
            if (sprite != null && transform is RectTransform rect)
            {
                rect.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        private bool on;

        /// <summary>A change fires onValueChanged; switching one on switches the rest of its group off.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                // Switching a toggle off is never refused here and allowSwitchOff is not read,
                // unlike Unity, where a group with allowSwitchOff false keeps its last toggle that
                // is on switched on.
                if (value && group != null)
                {
                    foreach (Toggle other in Engine.AllInScene<Toggle>().Where(t => t != this && t.group == group && t.isOn))
                    {
                        other.isOn = false;
                    }
                }
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
