// Stand-in for Unity's UnityEngine.UI selectables (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, InputField): state and events, no rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        bool m_Interactable = true;
        Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        // Unset, it falls back to a Graphic on the same object, as the editor assigns it when the component is added.
        public Graphic targetGraphic { get { return m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); } set { m_TargetGraphic = value; } }
        public Image image { get { return targetGraphic as Image; } set { m_TargetGraphic = value; } }

        // Interactable, and no enabled CanvasGroup up the parents forbids interaction.
        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(this, true); }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;
        ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>
        /// Here the group is told whenever the toggle is on, and membership is found by searching
        /// the scene. Unity registers the toggle with the group and notifies it only when the
        /// toggle is active.
        /// </summary>
        public ToggleGroup group { get { return m_Group; } set { m_Group = value; if (m_IsOn && value != null) value.NotifyToggleOn(this); } }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // In an active group one toggle stays on unless the group allows all off; turning one on turns the others off.
                if (m_Group != null && m_Group.isActiveAndEnabled && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                // When a group forces the toggle back on, no onValueChanged fires here; Unity's
                // Toggle invokes it anyway with the forced true value.
                if (m_IsOn == value) onValueChanged.Invoke(m_IsOn);
            }
        }

        void InternalToggle()
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

        IEnumerable<Toggle> Toggles() { return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.IsActive()); }

        /// <summary>
        /// A toggle that is not in this group is accepted here; Unity's ToggleGroup throws for it.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in Toggles().ToList())
            {
                if (t != toggle) t.isOn = false;
            }
        }

        public bool AnyTogglesOn() { return Toggles().Any(t => t.isOn); }
        public IEnumerable<Toggle> ActiveToggles() { return Toggles().Where(t => t.isOn); }

        public void SetAllTogglesOff()
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in Toggles().ToList()) t.isOn = false;
            allowSwitchOff = old;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float m_MinValue;
        float m_MaxValue = 1f;
        bool m_WholeNumbers;
        float m_Value;
        SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
        public virtual float value { get { return m_WholeNumbers ? MathF.Round(m_Value) : m_Value; } set { Set(value); } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // Clamped to [minValue, maxValue] (rounded with wholeNumbers); onValueChanged fires when the value changes.
        void Set(float input)
        {
            float v = Math.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = MathF.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        float m_Value;
        float m_Size = 0.2f;
        ScrollEvent m_OnValueChanged = new ScrollEvent();

        public float value { get { return m_Value; } set { Set(value); } }
        public float size { get { return m_Size; } set { m_Size = Math.Clamp(value, 0f, 1f); } }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        void Set(float input)
        {
            float v = Math.Clamp(input, 0f, 1f);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        string m_Text = "";
        int m_CharacterLimit;
        Text m_TextComponent;
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        // The label that shows the text, as Unity's InputField shows what is typed.
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; if (value != null) value.text = m_Text; } }

        // Cut to characterLimit (0: no limit); the label shows it and onValueChanged fires when the text changes.
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                // Only the length limit applies here; Unity's InputField also validates the text
                // by its content type and line type.
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (m_Text == v) return;
                m_Text = v;
                if (m_TextComponent != null) m_TextComponent.text = v;
                m_OnValueChanged.Invoke(v);
            }
        }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); text = m_Text; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool isFocused { get; private set; }

        /// <summary>
        /// Focus starts at once here and needs no textComponent; Unity's InputField waits for its
        /// next update and refuses a field without a text component or font.
        /// </summary>
        public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }

        // Ends editing: onEndEdit fires with the text, as when the keyboard closes.
        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
