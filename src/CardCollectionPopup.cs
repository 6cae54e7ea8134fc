/*
 * Shows one card's detail popup: its art, frame, deck name and number, upgrade progress, and an
 * upgrade button. Display gets the card's state from CardUpgradeController.GetDisplayInfo and
 * stores both the card and that info in fields, so UpgradeCard needs Display to have run at least
 * once. UpgradeCard checks the stored cost against the player's coins and posts the upgrade. On
 * success the server's card state replaces the field, Display runs again, and a level-specific
 * animation and sound play. PopupManager receives Close when the popup opens, and Close only
 * deactivates the object.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardCollectionPopup : MonoBehaviour
{
    
    [Header("card image with frame")] [SerializeField]
    private Image mainImage;

    [SerializeField] private Image frameImage;
    [SerializeField] private Animator animator;

    [Header("name & deck ")] [SerializeField]
    private TextMeshProUGUI cardName;

    private TextMeshProUGUILocalized cardNameL;

    [SerializeField] private TextMeshProUGUI deckName;
    private TextMeshProUGUILocalized deckNameL;

    [Header("progress bar")] [SerializeField]
    private CardUpgradeProgressBar cardUpgradeProgressBar;

    [Header("progress text - missing cards / upgrade ready info")] [SerializeField]
    private GameObject upgradeTextObject;

    [SerializeField] private TextMeshProUGUI progressFirstText;
    private TextMeshProUGUILocalized progressFirstTextL;
    [SerializeField] private TextMeshProUGUI progressSecondText;
    private TextMeshProUGUILocalized progressSecondTextL;
    [SerializeField] private GameObject missingCardsGameObject;

    [Header("upgrade button")] [SerializeField]
    private CardUpgradeButtonController cardUpgradeButton;

    [SerializeField] private TextMeshProUGUI buttonText;
    private TextMeshProUGUILocalized buttonTextL;

    [Header("badge for achieving legendary card level")] [SerializeField]
    private RectTransform legendaryBadge;

    [Header("ready-to-upgrade arrows")] [SerializeField]
    private TextMeshProUGUI maxedOutEnergyBonus;

    [SerializeField] private TextMeshProUGUI maxUpgradeLegendaryText;

    [Header("Texts")] [SerializeField] private TextMeshProUGUI cardUpgrade;
    [SerializeField] private TextMeshProUGUI maxUpgradeLevelText;

    static string upgradeEpic = "CardUpgradeEpic";
    static string upgradeLegendary = "CardUpgradeLegendary";

    /// <summary>
    /// Set by Display and replaced by UpgradeSuccess; together with world it supplies the card
    /// value in the upgrade URL.
    /// </summary>
    CardStatus card;
    WorldsResponse world;
    /// <summary>
    /// Result of the latest Display; UpgradeCard compares its upgradeCost with the player's coins.
    /// </summary>
    CardDisplayInfo currentCardDisplayInfo;

    /// <summary>
    /// Sets the fixed labels once: the legendary caption, the localized number 3 for the top level,
    /// and the upgrade heading.
    /// </summary>
    void Awake()
    {
        Localization.SetLocalizedString(maxUpgradeLegendaryText, "Rewards/legendary", "LEGENDARY");
        maxUpgradeLevelText.text = Localization.GetLocalizedNumber(3);
        Localization.SetLocalizedString(cardUpgrade, "Shared/upgrade_card", "Card Upgrade!");
    }

    public void Display(CardStatus card, WorldsResponse world)
    {
        this.card = card;
        this.world = world;

        // The sprite key joins the world id and the card value, e.g. world 4 and card 7 give
        // "cardsCard4-7".
        var cardName = "cardsCard" + world.id + "-" + card.value;
        mainImage.sprite = WelcomeGraphicsConfig.shop.GetSprite(cardName);

        // Level 0 is raised to 1, so an unowned card uses the level-1 frame.
        frameImage.sprite = WelcomeGraphicsConfig.ui.GetSprite("frame_lvl" + Mathf.Max(1, card.level));

        WorldDataResult worldData = null;

        // The loop does not stop at the first match, so if several entries share the id, the last
        // one is used.
        foreach (var wData in ProfileController.Instance.playerProfile.attachments.worlds)
        {
            if (world.id == wData.id)
            {
                worldData = wData;
            }
        }

        // The lazy pattern removes each markup tag separately, e.g. "<b>Ocean</b>" becomes
        // "Ocean".
        deckName.text = Regex.Replace(Localization.GetLocalizedString(worldData.nameKey, worldData.name), "<.*?>", string.Empty);
        // The card value is zero-based, so value 0 is shown as number 1.
        this.cardName.text = string.Format("{0}#{1}", Localization.GetLocalizedString("Shared/card", "Card"), Localization.GetLocalizedNumber(card.value + 1));

        var upgradeDisplayInfo = CardUpgradeController.Instance.GetDisplayInfo(card);

        // When the card is maxed out the button becomes non-interactable and its label keeps
        // whatever text it had.
        if (upgradeDisplayInfo.maxedOut)
        {
            cardUpgradeButton.SetButtonInteractable(false);
        }
        else
        {
            cardUpgradeButton.SetButtonInteractable(upgradeDisplayInfo.upgradable);
            buttonText.text = string.Format("{0} {1}", Localization.GetLocalizedString("Shared/upgrade", "UPGRADE"), Localization.GetLocalizedNumber(upgradeDisplayInfo.upgradeCost));
        }
        
        // Hidden for unowned (level 0) and maxed-out cards, whatever interactable state was set
        // above.
        cardUpgradeButton.SetButtonActive(card.level != 0 && !upgradeDisplayInfo.maxedOut);

        // Sets the "isReady" animator flag from the same comparison that chooses the
        // upgrade-available text below.
        animator.SetBool("isReady", upgradeDisplayInfo.acummulatedCards >= upgradeDisplayInfo.cardsRequired);

        // Levels below 3 show the progress bar and progress text; level 3 and above show the
        // legendary badge instead.
        if (card.level < 3)
        {
            cardUpgradeProgressBar.SetBar(card, upgradeDisplayInfo);
            cardUpgradeProgressBar.SetBarActive(true);
            upgradeTextObject.SetActive(true);
            legendaryBadge.gameObject.SetActive(false);

            if (upgradeDisplayInfo.acummulatedCards >= upgradeDisplayInfo.cardsRequired)
            {
                progressFirstText.gameObject.SetActive(false);
                missingCardsGameObject.SetActive(false);
                Localization.SetLocalizedString(progressSecondText, "Shared/upgrade_available", "UPGRADE AVAILABLE!");
            }
            else
            {
                progressFirstText.gameObject.SetActive(true);
                missingCardsGameObject.SetActive(true);
                // Shows how many cards are still missing, e.g. 10 required with 6 collected shows
                // 4.
                progressFirstText.text = Localization.GetLocalizedString("Shared/next_upgrade", "NEXT UPGRADE:") + " " + Localization.GetLocalizedNumber(upgradeDisplayInfo.cardsRequired - upgradeDisplayInfo.acummulatedCards);
                Localization.SetLocalizedString(progressSecondText, "left_1", "LEFT");
            }
        }
        else
        {
            cardUpgradeProgressBar.SetBarActive(false);
            upgradeTextObject.SetActive(false);
            legendaryBadge.gameObject.SetActive(true);
        }

        var upgradeMult = Localization.GetLocalizedNumber(CardUpgradeController.Instance.GetPercentageBonusAmount(2));
        upgradeMult = Localization.GetLocalizedNumber(CardUpgradeController.Instance.GetPercentageBonusAmount(3));

        var maxMult = Localization.GetLocalizedNumber(CardUpgradeController.Instance.GetMaxedOutPercentageBonus());
        maxedOutEnergyBonus.text = string.Format("+{0}%", maxMult);
        // Expects the bonus label's second child to carry a TextMeshProUGUI for the energy
        // caption.
        maxedOutEnergyBonus.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = Localization.GetLocalizedString("energy", "ENERGY");

        // Stored after drawing, for UpgradeCard's coin check.
        currentCardDisplayInfo = upgradeDisplayInfo;

        gameObject.SetActive(true);
        // Registers Close so PopupManager can close this popup.
        PopupManager.AddOpenPopup(gameObject, Close);
    }

    public void UpgradeCard()
    {
        // Uses the cost stored by the last Display, not a fresh lookup.
        if (currentCardDisplayInfo.upgradeCost <= ProfileController.Instance.playerProfile.coins)
        {
            var id = CognitoIdManager.Instance.GetCognitoId();
            // The path carries the player id, the world id and the card value, in that order.
            var url = string.Format("cards/upgrade/{0}/{1}/{2}", id, world.id, card.value);
            HttpHelper.Instance.Request(Method.post, url, UpgradeSuccess, UpgradeFail, true, null);
        }
        else
        {
            // With too few coins, opens the shortfall panel with "coins" and closes this popup.
            WelcomeUIReferences.Instance.notEnoughDiamondsPanel.Open("coins");
            Close();
        }
    }

    public void UpgradeSuccess(string response)
    {
        var data = JsonConvert.DeserializeObject<CardStatusResponse>(response);
        // The card state returned by the server replaces the local one before redrawing.
        card = data.data;

        ProfileController.Instance.GetProfile(true);
        // Redrawing also replaces currentCardDisplayInfo with the info for the new level.
        Display(card, world);

        // A card that reaches level 2 gets the epic animation and sound; any other resulting level
        // gets the legendary ones.
        if (card.level == 2)
        {
            AudioMgr.instance.PlayCardUpgradeEpic();
            // Layer -1 with time 0 restarts the state from its beginning even if it is already
            // playing.
            animator.Play(upgradeEpic, -1, 0);
        }
        else
        {
            AudioMgr.instance.PlayCardUpgradeLegendary();
            animator.Play(upgradeLegendary, -1, 0);
        }

        AnalyticsEvent.ReportInGameItem(AnalyticsEvent.EconomyAction.Spend, "cardUpgrade", AnalyticsEvent.EconomySource.cardUpgrade, currentCardDisplayInfo.upgradeCost);
    }

    public void UpgradeFail(string response)
    {
        // A failure only logs the response; the popup keeps its current display.
        Debug.LogError(response);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
