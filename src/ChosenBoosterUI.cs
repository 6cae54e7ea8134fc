/*
 * Shows one chosen booster slot. A sprite fills the slot and attaches a click callback, while null
 * empties it, and IsTaken reports which of the two happened last.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChosenBoosterUI : MonoBehaviour
{
    [SerializeField] private GameObject boosterBadge;
    [SerializeField] private Image boosterIcon;
    [SerializeField] private Image boosterSlot;
    [SerializeField] private Button boosterButton;

    private bool isTaken;

    public bool IsTaken { get { return isTaken; } }

    public void SetBoosterSlot(Sprite boosterSprite, UnityAction onClick)
    {
        if (boosterSprite == null)
        {
            // A null sprite clears the slot and hides its button, which frees it for
            // ChosenBoostersPanelUI's search for an empty slot.
            isTaken = false;
            boosterIcon.sprite = null;
            boosterButton.gameObject.SetActive(false);
            boosterSlot.enabled = true;
            boosterButton.RemoveAllOnClickListeners();
            return;
        }

        isTaken = true;
        boosterIcon.sprite = boosterSprite;
        boosterButton.gameObject.SetActive(true);
        boosterSlot.enabled = true;
        // Old listeners are removed first, so a reused slot keeps a single callback.
        boosterButton.RemoveAllOnClickListeners();

        if (onClick != null)
        {
            boosterButton.onClick.AddListener(() => { onClick(); });
        }
    }
}
