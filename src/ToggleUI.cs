/*
 * Wraps a UI Toggle: SetToggle stores a callback, assigns the group and sets the state, and
 * OnToggle forwards changes to that callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToggleUI : MonoBehaviour
{
    [SerializeField] private Toggle toggle;
    private UnityAction<bool> onToggle;

    #region Public Methods

    public void SetToggleActive(bool setActive)
    {
        gameObject.SetActive(setActive);
    }
    /// <summary>
    /// The callback is stored first, so any OnToggle call raised while isOn is being set reaches
    /// the new callback.
    /// </summary>
    public void SetToggle(UnityAction<bool> onToggleAction, bool isOn, ToggleGroup toggleGroup = null)
    {
        onToggle = onToggleAction;
        SetToggleGroup(toggleGroup);
        SetIsToggleOn(isOn);
    }

    public void SetIsToggleOn(bool isOn)
    {
        toggle.isOn = isOn;
    }

    public void SetToggleGroup(ToggleGroup toggleGroup)
    {
        toggle.group = toggleGroup;
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Does nothing until SetToggle has supplied a callback.
    /// </summary>
    public void OnToggle(bool isOn)
    {
        if (onToggle != null)
        {
            onToggle(isOn);
        }
    }

    #endregion
}
