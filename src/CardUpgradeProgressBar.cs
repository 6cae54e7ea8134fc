/*
 * Draws the upgrade progress bar for a card: fill ratio and count text, current and next level
 * badges with their sprites, and energy values. SetBar takes the card together with the
 * CardDisplayInfo built by CardUpgradeController.GetDisplayInfo, and SetBarActive shows or hides
 * the whole object. The energy figures come from the controller's energy tables, so
 * GenerateCardEnergyGainConfig must have run before SetBar is called.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ScriptableObjectsArchitecture;

public class CardUpgradeProgressBar : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI barText;

    [SerializeField] private TextMeshProUGUI currentLevelBadgeText;
    private TextMeshProUGUILocalized currentLevelBadgeTextL;
    [SerializeField] private TextMeshProUGUI nextLevelBadgeText;
    private TextMeshProUGUILocalized nextLevelBadgeTextL;

    [SerializeField] private TextMeshProUGUI currentLevelEnergyText;
    [SerializeField] private TextMeshProUGUI nextLevelEnergyText;
    [SerializeField] private TextMeshProUGUI nextLevelEnergyUpgradeText;

    [SerializeField] private Image progressBarFill;

    [SerializeField] private Image currentLevelBadgeBackground;
    [SerializeField] private Image nextLevelBadgeBackground;
    [SerializeField] private Image currentLevelBadgeFrame;
    [SerializeField] private Image nextLevelBadgeFrame;

    [SerializeField] private Slider progressBarSlider;
    /// <summary>
    /// Sprite names, read through Value, for the fill once the requirement is met (green) and while
    /// cards are still missing (yellow).
    /// </summary>
    [SerializeField] private StringReference progressBarFillYellow;
    [SerializeField] private StringReference progressBarFillGreen;

    /// <summary>
    /// Sprite names for the badge backgrounds and the three badge frame styles.
    /// </summary>
    [SerializeField] private StringReference cardLvlBgGreen;
    [SerializeField] private StringReference cardLvlBgOrange;
    [SerializeField] private StringReference cardLvlFrame1;
    [SerializeField] private StringReference cardLvlFrame2;
    [SerializeField] private StringReference cardLvlFrame3;

    void Awake()
    {
        // Looks up the localized-text components on both badge labels.
        nextLevelBadgeTextL = nextLevelBadgeText.GetComponent<TextMeshProUGUILocalized>();
        currentLevelBadgeTextL = currentLevelBadgeText.GetComponent<TextMeshProUGUILocalized>();
    }

    public void SetBarActive(bool setActive)
    {
        // Turns the whole bar object on or off, including its texts and badges.
        gameObject.SetActive(setActive);
    }

    // gfx
    public void SetBar(CardStatus card, CardDisplayInfo displayInfo)
    {
        // Float division keeps the fraction: 6 of 10 cards gives 0.6, and meeting or passing the
        // requirement gives 1 or more.
        progressBarSlider.value = (float)displayInfo.acummulatedCards / (float)displayInfo.cardsRequired;
        // Count label in collected/required form, e.g. "6/10".
        barText.text = string.Format("{0}/{1}", Localization.GetLocalizedNumber(displayInfo.acummulatedCards), Localization.GetLocalizedNumber(displayInfo.cardsRequired));

        // Each badge shows a smaller "lv." prefix and then the level number; the next-level badge
        // shows level + 1.
        currentLevelBadgeText.text = string.Format("<size=40>{0}</size>{1}", Localization.GetLocalizedString(string.Empty, "lv."), Localization.GetLocalizedNumber(card.level));
        nextLevelBadgeText.text = string.Format("<size=40>{0}</size>{1}", Localization.GetLocalizedString(string.Empty, "lv."), Localization.GetLocalizedNumber(card.level + 1));

        // Green once the requirement is met, yellow while cards are still missing.
        progressBarFill.sprite = SharedGraphics.shared.GetSprite(displayInfo.acummulatedCards >= displayInfo.cardsRequired ? progressBarFillGreen.Value : progressBarFillYellow.Value);

        // Level 1 gets a green next badge with frames 1 and 2. Any other level, 0 included, gets
        // an orange next badge with frames 2 and 3.
        if (card.level == 1)
        {
            currentLevelBadgeBackground.sprite = WelcomeGraphicsConfig.ui.GetSprite(cardLvlBgGreen.Value);
            nextLevelBadgeBackground.sprite = WelcomeGraphicsConfig.ui.GetSprite(cardLvlBgGreen.Value);

            currentLevelBadgeFrame.sprite = WelcomeGraphicsConfig.ui.GetSprite(cardLvlFrame1.Value);
            nextLevelBadgeFrame.sprite = WelcomeGraphicsConfig.ui.GetSprite(cardLvlFrame2.Value);

            // Energy for this level and the next, plus the green gain between them: with amounts
            // 10, 12, 15 at level 1 this shows 10, 12 and 2.
            currentLevelEnergyText.text = Localization.GetLocalizedNumber(CardUpgradeController.Instance.GetEnergyGainForLevel(card.level));
            nextLevelEnergyText.text = Localization.GetLocalizedNumber(CardUpgradeController.Instance.GetEnergyGainForLevel(card.level + 1));
            nextLevelEnergyUpgradeText.text = string.Format("(  <color=#00ff00ff>{0}</color>)", Localization.GetLocalizedNumber(CardUpgradeController.Instance.GetEnergyGainUpgradeForLevel(card.level)));
        }
        else
        {
            currentLevelBadgeBackground.sprite = WelcomeGraphicsConfig.ui.GetSprite(cardLvlBgGreen.Value);
            nextLevelBadgeBackground.sprite = WelcomeGraphicsConfig.ui.GetSprite(cardLvlBgOrange.Value);

            currentLevelBadgeFrame.sprite = WelcomeGraphicsConfig.ui.GetSprite(cardLvlFrame2.Value);
            nextLevelBadgeFrame.sprite = WelcomeGraphicsConfig.ui.GetSprite(cardLvlFrame3.Value);

            // Same energy texts as the level-1 branch: at level 2 with amounts 10, 12, 15 this
            // shows 12, 15 and 3.
            currentLevelEnergyText.text = Localization.GetLocalizedNumber(CardUpgradeController.Instance.GetEnergyGainForLevel(card.level));
            nextLevelEnergyText.text = Localization.GetLocalizedNumber(CardUpgradeController.Instance.GetEnergyGainForLevel(card.level+1));
            nextLevelEnergyUpgradeText.text = string.Format("(  <color=#00ff00ff>{0}</color>)", Localization.GetLocalizedNumber(CardUpgradeController.Instance.GetEnergyGainUpgradeForLevel(card.level)));
        }
    }

}
