// Stand-in for Unity's UI (UnityEngine.UI) widgets, CanvasGroup and RectOffset: components that hold their values; a button click invokes onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Math.Clamp(value, 0f, 1f);
        }

        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Math.Clamp(value, 0f, 1f);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }

    public class Mask : UIBehaviour { }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get => m_Padding;
            set => m_Padding = value;
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        /// <summary>
        /// Only this component's own flag is read; in Unity, an enclosing CanvasGroup with
        /// interactable off also makes the selectable non-interactable.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        /// <summary>
        /// eventData is ignored, so any click presses the button; in Unity, only a left-button
        /// click does.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();

        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get => m_MinValue;
            set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } }
        }

        public bool wholeNumbers
        {
            get => m_WholeNumbers;
            set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value); } }
        }

        public virtual float value
        {
            get => m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value;
            set => Set(value);
        }

        public float normalizedValue
        {
            get => m_MinValue == m_MaxValue ? 0f : Math.Clamp((value - m_MinValue) / (m_MaxValue - m_MinValue), 0f, 1f);
            set => this.value = m_MinValue + (m_MaxValue - m_MinValue) * Math.Clamp(value, 0f, 1f);
        }

        public SliderEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = input < m_MinValue ? m_MinValue : input > m_MaxValue ? m_MaxValue : input;
            if (m_WholeNumbers) newValue = (float)Math.Round(newValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            if (sendCallback) m_OnValueChanged.Invoke(newValue);
        }
    }
}
