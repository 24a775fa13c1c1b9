// Stand-in for Unity's uGUI package (namespace UnityEngine.UI): Button, Image, RawImage, Slider,
// Toggle and ScrollRect. Nothing is rendered or laid out; values are kept, and the change events
// fire when a value really changes. A host "clicks" a Button through IPointerClickHandler and
// "scrolls" a ScrollRect by setting its normalized position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A disabled button, or one on an inactive object, ignores clicks.
            if (!isActiveAndEnabled)
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class Image : MonoBehaviour
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>How much of the image is shown, kept within 0 to 1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MonoBehaviour
    {
    }

    public class Slider : MonoBehaviour
    {
        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers = false;
        [SerializeField] private float m_Value = 0f;
        [SerializeField] private UnityEvent<float> m_OnValueChanged = new UnityEvent<float>();

        public UnityEvent<float> onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                if (m_MinValue != value)
                {
                    m_MinValue = value;
                    // The current value is kept inside the new range.
                    Set(m_Value);
                }
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                if (m_MaxValue != value)
                {
                    m_MaxValue = value;
                    Set(m_Value);
                }
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                if (m_WholeNumbers != value)
                {
                    m_WholeNumbers = value;
                    Set(m_Value);
                }
            }
        }

        /// <summary>
        /// Clamped to minValue..maxValue (rounded when wholeNumbers); onValueChanged fires only
        /// when the stored value changes.
        /// </summary>
        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        private float ClampValue(float input)
        {
            float lo = Math.Min(m_MinValue, m_MaxValue);
            float hi = Math.Max(m_MinValue, m_MaxValue);
            float v = input < lo ? lo : (input > hi ? hi : input);
            if (m_WholeNumbers)
            {
                v = (float)Math.Round(v, MidpointRounding.ToEven);
            }
            return v;
        }

        private void Set(float input)
        {
            float v = ClampValue(input);
            if (v == m_Value)
            {
                return;
            }
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Toggle : MonoBehaviour
    {
        [SerializeField] private bool m_IsOn = false;
        [SerializeField] private UnityEvent<bool> m_OnValueChanged = new UnityEvent<bool>();

        public UnityEvent<bool> onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        /// <summary>onValueChanged fires only when the state changes.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private UnityEvent<Vector2> m_OnValueChanged = new UnityEvent<Vector2>();

        // (0, 1) is the top-left: the content starts scrolled to its top.
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content
        {
            get { return m_Content; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
        }

        public UnityEvent<Vector2> onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        /// <summary>
        /// Vertical scroll position, 0 to 1, 1 at the top. Setting it moves the content inside the
        /// viewport and fires onValueChanged when it changes.
        /// </summary>
        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalizedPosition(new Vector2(m_NormalizedPosition.x, value)); }
        }

        private void SetNormalizedPosition(Vector2 v)
        {
            v = new Vector2(Mathf.Clamp01(v.x), Mathf.Clamp01(v.y));
            if (v.x == m_NormalizedPosition.x && v.y == m_NormalizedPosition.y)
            {
                return;
            }
            m_NormalizedPosition = v;
            MoveContent();
            m_OnValueChanged.Invoke(v);
        }

        private void MoveContent()
        {
            if (m_Content == null || m_Viewport == null)
            {
                return;
            }
            // The content hangs from the viewport's top-left: scrolling down (y toward 0) raises
            // it by up to the height it overhangs, scrolling right moves it left.
            float overW = Math.Max(0f, m_Content.rect.width - m_Viewport.rect.width);
            float overH = Math.Max(0f, m_Content.rect.height - m_Viewport.rect.height);
            m_Content.anchoredPosition = new Vector2(0f - m_NormalizedPosition.x * overW, (1f - m_NormalizedPosition.y) * overH);
        }
    }
}
