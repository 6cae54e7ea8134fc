/*
 * Sets the visibility, interactivity and sprite of a card-upgrade button. The Button, its scale
 * animation and its image are all switched together.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardUpgradeButtonController : MonoBehaviour
{
    [SerializeField] private Image buttonImage;
    [SerializeField] private ButtonScriptAnimation buttonScriptAnimation;
    [SerializeField] private Button button;

    [SerializeField] private string activeButtonImageName = "button_green";
    [SerializeField] private string inactiveButtonImageName = "button_disabled";

    public void SetButtonActive(bool setActive)
    {
        gameObject.SetActive(setActive);
    }

    public void SetButtonInteractable(bool setInteractable)
    {
        button.interactable = setInteractable;
        // Keeps the press animation in step, so a disabled button does not bounce.
        buttonScriptAnimation.isInteractable = setInteractable;

        // The sprite is looked up by name in the shared graphics, green when interactable and
        // greyed out when not.
        buttonImage.sprite = SharedGraphics.shared.GetSprite(setInteractable ? activeButtonImageName : inactiveButtonImageName);
    }
}
