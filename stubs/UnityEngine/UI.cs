// Stand-in for Unity's UnityEngine.UI (Unity is not available here): components hold their values (Image.fillAmount
// clamped to [0,1]); Button/Toggle/Slider raise their events; a ToggleGroup keeps one toggle on. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public Material material { get; set; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] float m_FillAmount = 1;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [field: SerializeField] public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
        [field: SerializeField] public Graphic targetGraphic { get; set; }

        /// <summary>The target graphic as an Image; without one wired, the object's own Image (what the editor wires).</summary>
        public Image image
        {
            get { return targetGraphic != null ? targetGraphic as Image : GetComponent<Image>(); }
            set { targetGraphic = value; }
        }

        public virtual void Select() { }

        internal bool CanPress { get { return isActiveAndEnabled && interactable; } }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// Any pointer button triggers onClick here because eventData is ignored, whereas Unity's
        /// Button reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (CanPress) onClick.Invoke(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (CanPress) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>A change raises onValueChanged; turning on inside a group turns the others off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // Turning off always goes through here, even for a group's last toggle that is on;
                // Unity keeps that toggle on unless the group allows switching off.
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_IsOn && m_Group != null) m_Group.NotifyToggleOn(this);
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_IsOn && m_Group != null) m_Group.NotifyToggleOn(this);
            }
        }

        /// <summary>
        /// Any pointer button flips the toggle here because eventData is ignored, whereas Unity's
        /// Toggle reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (CanPress) isOn = !isOn; }
        public virtual void OnSubmit(BaseEventData eventData) { if (CanPress) isOn = !isOn; }
    }

    /// <summary>Its toggles are the active ones whose group is this one.</summary>
    public class ToggleGroup : UIBehaviour
    {
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in FindObjectsOfType<Toggle>())
            {
                if (t != toggle && t.group == this) t.isOn = false;
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;

        /// <summary>
        /// Changing minValue or maxValue here leaves value as it is, while Unity clamps value again
        /// to the new range.
        /// </summary>
        [field: SerializeField] public float minValue { get; set; } = 0;
        [field: SerializeField] public float maxValue { get; set; } = 1;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        /// <summary>Clamped to [minValue, maxValue]; a change raises onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Math.Clamp(value, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(m_Value);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// The position is only stored as set here; Unity derives it from the content and viewport
        /// bounds and moves the content when it is set.
        /// </summary>
        public Vector2 normalizedPosition { get; set; }

        public float horizontalNormalizedPosition
        {
            get { return normalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, normalizedPosition.y); }
        }
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
    }
}
