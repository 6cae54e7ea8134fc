/*
 * Shows a shop item's detail popup: the reward summary, a localized title, the price and a
 * purchase button whose action depends on whether the player can afford the item. Display rebuilds
 * all of this for each item and registers the popup with PopupManager, so it can be closed from
 * outside. GetContent turns the item's reward list into the totals that the reward panel displays.
 * After a purchase, DisplayPurchasedItems replaces the price with a confirmation and leaves the
 * button only closing the popup.
 */
using System.Collections.Generic;
using SimpleUI;
using TMPro;
using UI.Pagination;
using UnityEngine;
using UnityEngine.UI;

public class ShopChestPopup : MonoBehaviour
{
    [SerializeField] public Button purchaseButton;
    [SerializeField] public TextMeshProUGUI itemName;
    private List<ShopChestPopupReward> rewardsList;
    [SerializeField] public Image chestImage;
    private ShopContentScroller shopContentScroller;


    [SerializeField]
    private PopUpRewardPanelController rewardPanelController;

    private ShopPriceButton priceButton;

    #region Static Text
    [Header("Static Text")]
    [SerializeField]
    private TextMeshProUGUI popupTitleText;
    #endregion
    private void Awake()
    {
        rewardsList = new List<ShopChestPopupReward>();
        priceButton = GetComponentInChildren<ShopPriceButton>();
        Localization.SetLocalizedString(popupTitleText, "Rewards/chest_headline", "Get tons of prizes!");
    }

    public void Initialize(ShopContentScroller shopContentScroller)
    {
        this.shopContentScroller = shopContentScroller;
    }

    public void Display(ShopItemConfig itemConfig)
    {
        int i = 0;
        ContentData contentData;
        // Rewards are optional; without them the panel keeps whatever it last showed.
        if (itemConfig.description != null && itemConfig.description.rewards != null)
        {
            contentData = GetContent(itemConfig.description.rewards);
            rewardPanelController.DisplayRewards(contentData);
        }

        for (i = rewardsList.Count - 1; i >= 0; i--)
        {
            Destroy(rewardsList[i].gameObject);
            rewardsList.RemoveAt(rewardsList.Count - 1);
        }

        // Picks one of three title forms. A '#' in the title gives the localized base plus a
        // number one past the settings index, so index 2 shows "#3". A type containing "booster"
        // joins the localized title and the shared booster word with a space. Anything else uses
        // the plain localized title. Both title and type must be non-null here.
        if (itemConfig.title.Contains("#"))
        {
            Localization.SetLocalizedString(itemName, itemConfig.titleKey, "Card",
            (s) =>
            {
                return string.Format("{0} #{1}", s, Localization.GetLocalizedNumber(itemConfig.settings.index + 1));
            });
        }
        else if (itemConfig.type.Contains("booster"))
        {
            Localization.SetLocalizedString(itemName, itemConfig.titleKey, itemConfig.title, "Shared/booster", string.Empty,
                (s, s1) => { return  s + " " + s1 ; });
        }
        else
        {
            Localization.SetLocalizedString(itemName, itemConfig.titleKey, itemConfig.title);
        }
        
        bool canBeBought = ShopController.CanItemBeBought(itemConfig);
        
        priceButton.UpdateButton(itemConfig.price.ToString(), itemConfig.currency);

        // Clearing first keeps repeated Display calls from stacking listeners left by earlier
        // items.
        purchaseButton.RemoveAllOnClickListeners();
        // Affordable items run the purchase and then hide the popup. Otherwise the popup hides and
        // the not-enough-currency panel opens for the item's currency. Affordability is checked
        // once, when the popup is shown.
        if (canBeBought)
        {
            purchaseButton.onClick.AddListener(
                () =>
                {
                    ShopController.PurchaseItem(itemConfig);
                    
                });
            purchaseButton.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            });
        }
        else
        {
            purchaseButton.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            });
            purchaseButton.onClick.AddListener(() =>
            {
                WelcomeUIReferences.Instance.notEnoughDiamondsPanel.Open(itemConfig.currency);
            });
        }
        
        Sprite chestSprite = WelcomeGraphicsConfig.shop.GetSprite(itemConfig.imageID);
        // A missing sprite leaves the previous chest image in place.
        if (chestSprite)
        {
            Debug.Log("Itemconfig: " + itemConfig.imageID);
            chestImage.sprite = chestSprite;
        }
        PopupManager.AddOpenPopup(gameObject, () => { gameObject.SetActive(false); });
    }

    /// <summary>
    /// The response text is not read; only the button text and the click action change.
    /// </summary>
    public void DisplayPurchasedItems(string response)
    {
        priceButton.SetPlainText(Localization.GetLocalizedString("Shop/item_purchased", "Item purchased."), -1f);
        purchaseButton.RemoveAllOnClickListeners();
        purchaseButton.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
    }

    private float notEnoughCurrencyFontSize = 60;

    /// <summary>
    /// Sums rewards by type: coins through int.Parse, cards into the duplicate count and boosters
    /// through GetIntFormString. Diamonds and emoji are only logged and add nothing. For rewards
    /// coins "100", coins "50" and one booster, the result has 150 coins plus the booster amount. A
    /// non-numeric coins value throws FormatException.
    /// </summary>
    private ContentData GetContent(ShopItemReward[] shopItemReward)
    {
        ContentData contentData = new ContentData();
        contentData.amounts.coins = 0;
        for (int i = 0; i < shopItemReward.Length; i++)
        {
            switch (shopItemReward[i].type)
            {
                case "coins":
                    contentData.amounts.coins += int.Parse(shopItemReward[i].value);
                    break;
                case "diamonds":
                    Debug.Log("[Shop] chest popup shopItemReward type: diamonds");
                    break;
                case "cards":
                    contentData.amounts.cards.duplicate += shopItemReward[i].value.GetIntFormString();
                    break;
                case "booster":
                    contentData.amounts.boosters += shopItemReward[i].value.GetIntFormString();
                    break;
                case "emoji":
                    Debug.Log("[Shop] chest popup shopItemReward type: emoji");
                    break;
                default:
                    Debug.LogError("[shop] chest popup wrong type expected : coins, diamonds, cards, booster, emoji got:" + shopItemReward[i].type);
                    break;
            }
        }
        return contentData;
    }

    private bool hasMoreThen3TypesOfRewards(ContentData contentData)
    {
        int uniqueRewards = 0;
        if (contentData.amounts.cards.duplicate != 0 || contentData.amounts.cards.unique != 0)
        {
            uniqueRewards++;
        }
        if (contentData.amounts.coins != 0)
        {
            uniqueRewards++;
        }
        if (contentData.amounts.boosters != 0)
        {
            uniqueRewards++;
        }
        if (contentData.amounts.other != 0)
        {
            uniqueRewards++;
        }
        
        return uniqueRewards >= 3;
    }
}
