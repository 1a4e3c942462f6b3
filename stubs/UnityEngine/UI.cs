// Stand-in for Unity's UI: UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI
// (Text, Image, Button, Slider, InputField, ScrollRect, GridLayoutGroup).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            calls.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);

        public void Invoke()
        {
            foreach (Delegate call in calls.ToArray())
            {
                ((UnityAction)call)();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in calls.ToArray())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        string textValue = "";

        public virtual string text
        {
            get { return textValue; }
            set { textValue = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        /// <summary>
        /// The sprite's rect is used in pixels as it stands; Unity's Image divides it by the
        /// pixels-per-unit scale first.
        /// </summary>
        public override void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }

        public virtual bool IsInteractable()
        {
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        float minValueField;
        float maxValueField = 1f;
        float valueField;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get { return minValueField; }
            set { minValueField = value; Set(valueField, true); }
        }

        public float maxValue
        {
            get { return maxValueField; }
            set { maxValueField = value; Set(valueField, true); }
        }

        public float value
        {
            get { return valueField; }
            set { Set(value, true); }
        }

        public void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, minValueField, maxValueField);
            if (valueField != v)
            {
                valueField = v;
                if (notify)
                {
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string textValue = "";

        public Text textComponent { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return textValue; }
            set
            {
                if (textValue == (value ?? ""))
                {
                    return;
                }
                textValue = value ?? "";
                if (textComponent != null)
                {
                    textComponent.text = textValue;
                }
                onValueChanged.Invoke(textValue);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [NonSerialized] bool dragging;
        [NonSerialized] Vector2 notifiedPosition;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        RectTransform View => viewport != null ? viewport : transform as RectTransform;

        float RangeX => content.rect.width - View.rect.width;

        float RangeY => content.rect.height - View.rect.height;

        public float horizontalNormalizedPosition
        {
            get { return -content.anchoredPosition.x / Mathf.Max(1f, RangeX); }
            set { Move(new Vector2(-value * Mathf.Max(0f, RangeX), content.anchoredPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return 1f - content.anchoredPosition.y / Mathf.Max(1f, RangeY); }
            set { Move(new Vector2(content.anchoredPosition.x, (1f - value) * Mathf.Max(0f, RangeY))); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                horizontalNormalizedPosition = value.x;
                verticalNormalizedPosition = value.y;
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            dragging = eventData.button == PointerEventData.InputButton.Left && IsActive() && content != null;
            velocity = Vector2.zero;
        }

        /// <summary>
        /// The content moves by each event's delta here; Unity's ScrollRect tracks the pointer in
        /// the viewport's local space from where the drag began and rubber-bands past the edges
        /// when Elastic.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (dragging && IsActive())
            {
                Vector2 p = content.anchoredPosition + new Vector2(horizontal ? eventData.delta.x : 0f, vertical ? eventData.delta.y : 0f);
                Move(movementType == MovementType.Clamped ? Clamp(p) : p);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
        }

        Vector2 Clamp(Vector2 p)
        {
            return new Vector2(Mathf.Clamp(p.x, -Mathf.Max(0f, RangeX), 0f), Mathf.Clamp(p.y, 0f, Mathf.Max(0f, RangeY)));
        }

        void Move(Vector2 p)
        {
            content.anchoredPosition = p;
            if (notifiedPosition != p)
            {
                notifiedPosition = p;
                onValueChanged.Invoke(normalizedPosition);
            }
        }

        /// <summary>
        /// Elastic here snaps back to the clamped range in a single frame, and velocity is never
        /// applied, so there is no inertia; Unity's ScrollRect springs back over time and keeps
        /// scrolling after release.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (content != null)
            {
                Move(!dragging && movementType != MovementType.Unrestricted ? Clamp(content.anchoredPosition) : content.anchoredPosition);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    /// <summary>
    /// Only the settings are held; children are not placed, whereas Unity's grid layout positions
    /// them in cells.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }
}
