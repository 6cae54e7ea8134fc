// Stand-in for Unity's UnityEngine.UI selectables (Selectable, Button, Toggle, ToggleGroup, Slider) (engine not
// available headless): hold their values and raise onClick/onValueChanged. A pointer click (ExecuteEvents with
// pointerClickHandler, or Button.Press()) works as a tap does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // Unity also asks the CanvasGroups above it.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { Press(); }
        /// <summary>Host: a tap on the button; does nothing when it is inactive or not interactable, as in Unity.</summary>
        public void Press() { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        ToggleGroup toggleGroup;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group
        {
            get => toggleGroup;
            set
            {
                if (toggleGroup != null) toggleGroup.toggles.Remove(this);
                toggleGroup = value;
                if (value != null) { value.toggles.Add(this); if (on) value.TurnOffOthers(this); }
            }
        }
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (on && toggleGroup != null) toggleGroup.TurnOffOthers(this);
                onValueChanged.Invoke(on);
            }
        }
        public void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }

    // One toggle of the group on at a time.
    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        internal void TurnOffOthers(Toggle toggle) { foreach (Toggle t in toggles.ToArray()) if (t != toggle) t.isOn = false; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float current;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value
        {
            get => current;
            set { float v = Mathf.Clamp01(value); if (v == current) return; current = v; onValueChanged.Invoke(v); }
        }
    }
}
