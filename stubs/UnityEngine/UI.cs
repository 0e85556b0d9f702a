// Stand-in for UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.U2D:
// the UI components keep the values the scripts set on them, events call their listeners. There
// is no canvas renderer and no pointer here.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 pressPosition { get; set; }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        /// <summary>
        /// Unlike Unity's Image, which clamps fillAmount to the range 0 to 1, this stub does not
        /// clamp the value.
        /// </summary>
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : Graphic
    {
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        /// <summary>The selected element, as the event system keeps it.</summary>
        internal static Selectable selected;

        public bool interactable { get; set; } = true;
        public Image image => GetComponent<Image>();
        public SpriteState spriteState { get; set; }

        public void Select() => selected = this;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        private float current;

        public float minValue { get; set; }
        /// <summary>
        /// In this stub, changing minValue, maxValue or wholeNumbers leaves the current value as it
        /// was. Unity's Slider clamps and rounds the value again when any of them changes.
        /// </summary>
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }

        /// <summary>Kept within [minValue, maxValue], and whole when wholeNumbers is set.</summary>
        public float value
        {
            get => current;
            set
            {
                float v = value < minValue ? minValue : (value > maxValue ? maxValue : value);
                current = wholeNumbers ? Mathf.Round(v) : v;
            }
        }
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// This is a plain property here: setting it raises no onValueChanged and notifies no
        /// toggle group, unlike Unity's Toggle.
        /// </summary>
        public bool isOn { get; set; }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>The 2D pixel-perfect camera's reference resolution.</summary>
    public class PixelPerfectCamera : Behaviour
    {
        public int refResolutionY { get; set; } = 360;
    }
}
