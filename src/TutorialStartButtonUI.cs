/*
 * Sets the start button's label once in Awake from the "Gameplay/start_button" localization key,
 * skipping it when no text is assigned.
 */
using UnityEngine;
using TMPro;

public class TutorialStartButtonUI : MonoBehaviour
{
    #region Serialized Variables

    [Header("Static Text")]
    [SerializeField] private TextMeshProUGUI buttonText;

    #endregion

    #region Unity Funcitons

    private void Awake()
    {
        if (buttonText != null)
        {
            buttonText.text = Localization.GetLocalizedString("Gameplay/start_button", "Start");
        }
    }

    #endregion
}
