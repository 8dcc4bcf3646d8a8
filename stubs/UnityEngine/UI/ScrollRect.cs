// Stand-in for Unity's UnityEngine.UI.ScrollRect: a scroll position kept as normalized values, moved by drags and linked to scrollbars; no rendering.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform m_Content;
        RectTransform m_Viewport;
        bool m_Horizontal = true;
        bool m_Vertical = true;
        MovementType m_MovementType = MovementType.Elastic;
        float m_Elasticity = 0.1f;
        bool m_Inertia = true;
        Scrollbar m_HorizontalScrollbar;
        Scrollbar m_VerticalScrollbar;
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        float m_X, m_Y = 1f;   // normalized position: (0,0) bottom left, y 1 is the top
        bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        /// <summary>
        /// Only stored in this stub, so an overscrolled view is not eased back over frames; Unity's
        /// ScrollRect uses elasticity for that in its LateUpdate.
        /// </summary>
        public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
        /// <summary>
        /// A drag leaves no motion behind in this stub; Unity's ScrollRect keeps scrolling after
        /// the drag by the velocity, slowed by its deceleration rate.
        /// </summary>
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set { Unlink(); m_HorizontalScrollbar = value; Link(); }
        }
        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set { Unlink(); m_VerticalScrollbar = value; Link(); }
        }

        public float horizontalNormalizedPosition { get { return m_X; } set { SetNormalized(value, m_Y); } }
        public float verticalNormalizedPosition { get { return m_Y; } set { SetNormalized(m_X, value); } }
        public Vector2 normalizedPosition { get { return new Vector2(m_X, m_Y); } set { SetNormalized(value.x, value.y); } }

        protected virtual void OnEnable() { Link(); }
        protected virtual void OnDisable() { Unlink(); }

        void Link()
        {
            Unlink();
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
        }

        void Unlink()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
        }

        void SetHorizontalNormalizedPosition(float value) { SetNormalized(value, m_Y); }
        void SetVerticalNormalizedPosition(float value) { SetNormalized(m_X, value); }

        // Stores the position, shows it on the scrollbars (which clamp to 0..1) and fires onValueChanged when it moved.
        void SetNormalized(float x, float y)
        {
            if (x == m_X && y == m_Y) return;
            m_X = x;
            m_Y = y;
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.value = x;
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.value = y;
            m_OnValueChanged.Invoke(new Vector2(x, y));
        }

        // How far the content reaches beyond the view (viewport, or this object) on each axis.
        Vector2 HiddenSize()
        {
            RectTransform view = m_Viewport != null ? m_Viewport : (RectTransform)transform;
            if (m_Content == null) return new Vector2(0f, 0f);
            return new Vector2(m_Content.rect.width - view.rect.width, m_Content.rect.height - view.rect.height);
        }

        public void StopMovement() { velocity = new Vector2(0f, 0f); }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) velocity = new Vector2(0f, 0f);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            m_Dragging = true;
        }

        // Moving the content by the pointer's delta: up reveals what lies below (vertical position falls), left what lies right.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            Vector2 hidden = HiddenSize();
            float x = m_X, y = m_Y;
            // An elastic view moves past 0..1 one to one here, with none of the rubber-band
            // damping Unity applies to a drag past the bounds.
            if (m_Horizontal && hidden.x > 0f) x -= eventData.delta.x / hidden.x;
            if (m_Vertical && hidden.y > 0f) y -= eventData.delta.y / hidden.y;
            if (m_MovementType == MovementType.Clamped) { x = Math.Clamp(x, 0f, 1f); y = Math.Clamp(y, 0f, 1f); }
            // Set here to the pointer's pixel delta for this one event; Unity's velocity is the
            // content's movement per second.
            velocity = eventData.delta;
            SetNormalized(x, y);
        }

        // Ends the drag; an elastic or clamped view springs back inside its bounds at once.
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
            if (!m_Inertia) velocity = new Vector2(0f, 0f);
            if (m_MovementType != MovementType.Unrestricted) SetNormalized(Math.Clamp(m_X, 0f, 1f), Math.Clamp(m_Y, 0f, 1f));
        }
    }
}
