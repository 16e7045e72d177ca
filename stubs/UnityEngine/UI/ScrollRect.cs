// Stand-in for Unity's UnityEngine.UI.ScrollRect (engine not available): the scroll position as state, mirrored into its
// scrollbars and raised as onValueChanged; nothing is laid out or dragged.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 m_Normalized = new Vector2(0f, 1f);
        Scrollbar m_HorizontalScrollbar;
        Scrollbar m_VerticalScrollbar;
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // a scrollbar given to the scroll rect moves it, and follows it
        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                m_HorizontalScrollbar = value;
                if (m_HorizontalScrollbar != null)
                {
                    m_HorizontalScrollbar.value = m_Normalized.x;
                    m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
                }
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null)
                {
                    m_VerticalScrollbar.value = m_Normalized.y;
                    m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
                }
            }
        }

        // the scrollbars' listeners are not copied by Instantiate: an enabled scroll rect listens to them again
        void OnEnable()
        {
            horizontalScrollbar = m_HorizontalScrollbar;
            verticalScrollbar = m_VerticalScrollbar;
        }

        public Vector2 normalizedPosition
        {
            get { return m_Normalized; }
            set
            {
                SetNormalized(value.x, 0);
                SetNormalized(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_Normalized.x; }
            set { SetNormalized(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_Normalized.y; }
            set { SetNormalized(value, 1); }
        }

        void SetHorizontalNormalizedPosition(float value) { SetNormalized(value, 0); }
        void SetVerticalNormalizedPosition(float value) { SetNormalized(value, 1); }

        void SetNormalized(float value, int axis)
        {
            value = Mathf.Clamp01(value);
            if ((axis == 0 ? m_Normalized.x : m_Normalized.y) == value) return;
            if (axis == 0) m_Normalized.x = value; else m_Normalized.y = value;
            Scrollbar bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
            // The scrollbar and onValueChanged follow at once here; Unity moves the content and
            // raises onValueChanged in its LateUpdate, once the content's position has changed.
            if (bar != null) bar.value = value;
            m_OnValueChanged.Invoke(m_Normalized);
        }

        public void StopMovement() { velocity = Vector2.zero; }
    }
}
