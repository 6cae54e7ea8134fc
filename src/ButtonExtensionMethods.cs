/*
 * Clears a button's click listeners, then lets an attached ButtonClickSound re-add its own so the
 * click sound keeps working.
 */
using UnityEngine;
using UnityEngine.UI;
 
public static class ButtonExtensionMethods
{
    public static void RemoveAllOnClickListeners(this Button button)
    {
        button.onClick.RemoveAllListeners();
        ButtonClickSound sound = button.gameObject.GetComponent<ButtonClickSound>();
        if (sound != null)
        {
            sound.AssignListeners();
        }
    }
}
