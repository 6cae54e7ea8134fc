/*
 * Popup for a shop item that grants random cards. Display fills the title, the description and the
 * card backs from the item config and the next world, then rewires the buy button. Whether the
 * item can be bought decides the button's behaviour: it either purchases and then closes, or
 * closes and opens the not-enough-currency panel for the item's currency. Display is meant to run
 * on every opening, because it clears and rebuilds the listeners each time.
 */
using SimpleUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopRandomCardsPopup : ShopPopup {
    [SerializeField]
    private TextMeshProUGUI descriptionTitle, descriptionSubTitle, descriptionText;
    [SerializeField]
    private Image[] cards;

    public void Display(ShopItemConfig itemConfig) {
        // A title containing "#" becomes a localized "Card #N", where N is settings.index + 1, so
        // index 0 shows as #1.
        if (itemConfig.title.Contains("#")) {
            string text = Localization.GetLocalizedString(itemConfig.titleKey, "Card");
            itemName.text = string.Format("{0} #{1}", text, Localization.GetLocalizedNumber(itemConfig.settings.index + 1));
        } else if (itemConfig.type.Contains("booster")) {
            itemName.text = Localization.GetLocalizedString(itemConfig.titleKey, itemConfig.title) + " " + Localization.GetLocalizedString("Shared/booster", string.Empty);
        } else {
            itemName.text = Localization.GetLocalizedString(itemConfig.titleKey, itemConfig.title);
        }

        button.gameObject.SetActive(true);
        currentPanelAlpha = 1f;
        // The CanvasGroup is looked up lazily on the first Display and cached in cg.
        if (!cg) cg = GetComponent<CanvasGroup>();
        cg.alpha = currentPanelAlpha;
        // Disabling this behaviour stops Unity from calling its per-frame update while the popup
        // is fully shown.
        this.enabled = false;

        if (itemConfig.description != null) {
            descriptionTitle.text = itemConfig.description.title;
            descriptionSubTitle.text = GetSubtitle();
            descriptionText.text = itemConfig.description.text;
            // The description block is left as it was when the config has no description.
            descriptionText.SetTMProUGUIDarkBlue();
        }

        SetCards();
        bool canBeBought = ShopController.CanItemBeBought(itemConfig);
        // No onClick is passed, so the price button keeps its own listeners, and the purchase is
        // wired on the popup's button below.
        priceButton.UpdateButton(itemConfig.price.ToString(), itemConfig.currency);
        // Clearing first keeps repeated Display calls from stacking purchase or close handlers.
        button.RemoveAllOnClickListeners();
        if (canBeBought) {
            // The purchase request is added before the close handler, so it is invoked first on a
            // click.
            button.onClick.AddListener(delegate { ShopController.PurchaseItem(itemConfig); });
            button.onClick.AddListener(delegate { gameObject.SetActive(false); });

        } else {
            button.onClick.AddListener(delegate { gameObject.SetActive(false); });
            button.onClick.AddListener(delegate { WelcomeUIReferences.Instance.notEnoughDiamondsPanel.Open(itemConfig.currency); });
        }
    }

    /// <summary>
    /// Gets a card sprite and sets it on all cards
    /// </summary>
    private void SetCards() {
        // A popup with no cards array skips the card art.
        if (cards == null) {
            return;
        }
        // Every card shows the same back, the one belonging to the next world.
        Sprite cardSprite = WelcomeGraphicsConfig.shop.GetSprite(WorldsManager.Instance.GetNextWorldCardBackgroundName());
        for (int i = 0; i < cards.Length; i++) {
            cards[i].sprite = cardSprite;
        }
    }

    /// <summary>
    /// The next world's name with rich text tags stripped.
    /// </summary>
    private string GetSubtitle() {
        return WorldsManager.Instance.GetNextWorld().name.RemoveRichText();
    }
}
