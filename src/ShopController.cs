/*
 * Runs shop purchases paid with in-game currency against the server. PurchaseItem posts a purchase
 * request for the item. A successful reply updates the profile, clears the matching gift-history
 * entry, refreshes the popup and reports analytics; anything else goes to PurchaseFailed.
 * currentlyProcessedItem holds the item between request and reply and is read by both outcomes, so
 * it must be set before any reply arrives. CanItemBeBought compares the price with the profile's
 * balance in the item's currency.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;

public class ShopController : MonoBehaviour
{
    public LobbyAPI lobby;
    public static ShopController Instance;
    public ShopItemConfig currentlyProcessedItem;
    public bool isCardPopupOpen;
    private const string iap = "iap";
    private const string coin = "coins";
    private const string diamond = "diamonds";
    private void Awake()
    {
        // The newest instance wins: the previous instance's component is destroyed and the static
        // reference moves here.
        if (Instance != null)
        {
            Destroy(Instance);
        }

        Instance = this;
    }

    public static void PurchaseItem(ShopItemConfig item)
    {
        AudioMgr.instance.PlayIapCard();
        Instance.PurchaseItemWithCurrency(item);
    }
 
    private void PurchaseItemWithCurrency(ShopItemConfig item)
    {
        currentlyProcessedItem = item;
        
        string url;
        // Card purchases add the quantity as a third path segment; other items end after the id.
        if (item.type == ShopConfigItemType.cards.ToString())
        {
            url = string.Format("shop/{0}/purchase/{1}/{2}", CognitoIdManager.Instance.GetCognitoId(), item.id, item.quantity);
        }
        else
        {
            url = string.Format("shop/{0}/purchase/{1}/", CognitoIdManager.Instance.GetCognitoId(), item.id);
        }
        NotificationCenter.Instance.OnShopPurchaseStart();
        HttpHelper.Instance.Request(Method.post,
                                        url,
                                        ItemPurchaseResponseReceived,
                                        PurchaseFailed, true, null);
    }

    private void ItemPurchaseResponseReceived(string msg)
    {
        ReceivedItemsResponse receivedItemsResponse = null;
        try
        {
            receivedItemsResponse = JsonConvert.DeserializeObject<ReceivedItemsResponse>(msg);
        }
        catch (Exception e)
        {
            Debug.LogError(msg);
            PurchaseFailed(e.Message);
            return;
        }
        
        // When the purchase loader timeout was shown, the reply is ignored entirely; in both cases
        // the flag is reset afterwards.
        if (!NotificationCenter.Instance.LoaderTimeoutPurchaseShow)
        {
            if (receivedItemsResponse.error == null)
            {
                // Requests a fresh profile and also copies the shop state from the reply directly.
                ProfileController.Instance.GetProfile();
                ProfileController.Instance.playerProfile.shop = receivedItemsResponse.data.profile.shop;
                NotificationCenter.Instance.OnLoaderDisplayOff();
                string url = string.Format("{0}/gifts-history/{1}", CurrentPlayer.Instance.GetCognitoId(), receivedItemsResponse.data.historyUuid);
                // Deletes the gift-history entry for this purchase, and only a success is logged.
                HttpHelper.Instance.Request(Method.delete,
                                                url,
                                                (s) =>
                                                {
                                                    Debug.Log("[Loaders] succesfully delete");
                                                },
                                                (s) =>
                                                {

                                                }, false, null);
                // Reads the first gift, so a successful reply needs at least one.
                if (receivedItemsResponse.data.gifts[0].type == ShopConfigItemType.cards.ToString())
                {
                    NotificationCenter.Instance.OnCardBought();
                }
                WelcomeUIReferences.Instance.shopUI.UpdatePurchasedItemPopup(msg);
                // Records the history id in PlayerPrefs.
                PlayerPrefs.SetInt(receivedItemsResponse.data.historyUuid, 1);
                // Reported before currentlyProcessedItem is cleared, since it reads the item's id,
                // price and currency.
                AnalyticsEvent.PurchasedProduct(currentlyProcessedItem.id, false, currentlyProcessedItem.price, currentlyProcessedItem.currency);
                currentlyProcessedItem = null;
            }
            else
            {
                AnalyticsEvent.PurchasingFailed(currentlyProcessedItem.id, receivedItemsResponse.error.message, true);
                PurchaseFailed(msg);
            }
        }
        NotificationCenter.Instance.LoaderTimeoutPurchaseShow = false;
    }

    private void PurchaseFailed(string msg)
    {
        Debug.LogError("[Shop] purachase failed " + msg);
        AnalyticsEvent.PurchasingFailed(currentlyProcessedItem.id, msg, false);
        currentlyProcessedItem = null;
        NotificationCenter.Instance.LoaderTimeoutPurchaseShow = false;
    }

    /// <summary>
    /// An item is affordable when its price is at most the balance: price 100 with 100 diamonds
    /// passes, and 101 fails. Any currency other than coins and diamonds returns false.
    /// </summary>
    public static bool CanItemBeBought(ShopItemConfig item)
    {

        ProfileDataResult profile = ProfileController.Instance.playerProfile;
        if (item.currency == diamond)
        {
            return item.price <= profile.diamonds;
        }
        if (item.currency == coin)
        {
            return item.price <= profile.coins;
        }
        return false;
    }

    private bool RecivedOnlyCards(OpenBoxResult receivedItems)
    {
        foreach (Gift gift in receivedItems.gifts)
        {
            if (gift.type != "cards")
                return false;
        }
        return true;
    }
}
