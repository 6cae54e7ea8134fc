/*
 * Turns game state into analytics events and sends most of them through DeltaDnaController as
 * dictionaries of named properties. Economy movements are not sent right away: ReportInGameItem
 * queues them in two static lists, earn and spend, and ReportPendingItems later packs both lists
 * into a single "economy" GameEvent, records it through DDNA.Instance and empties the lists.
 * GameplayStarted stores a UTC timestamp in PlayerPrefs, and GameplayFinished reads it back to
 * work out the match duration, so the start event has to run first in each match. The match events
 * read MatchmakingSocketConnection.LastGameSessionResult and its first opponent, and purchases
 * both send an event and queue spend and earn items.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.Purchasing;
using DeltaDNA;
using Product = DeltaDNA.Product;

// IMPORTANT NOTICE: Do not modify code in analytics class.
// If modification is needed, create duplicate of AnalyticsEvent and modify it yourself

public class AnalyticsEvent
{
    /// <summary>
    /// Each member's name becomes the itemType string of a pending item through ToString in
    /// ReportInGameItem, so renaming a member changes the value that gets reported.
    /// </summary>
    public enum EconomySource
    {
        boosterUsed,
        itemPurchase,
        cardUpgrade,
        memoryChest,
        dailyChest,
        slotChest,
        adReward,
        gameFinished,
        gameplay,
    }

    /// <summary>
    /// ReportInGameItemsBox maps this to an EconomySource: daily becomes dailyChest, memory becomes
    /// memoryChest, and any other value becomes slotChest.
    /// </summary>
    public enum ChestType
    {
        memory,
        slot,
        daily,
    }

    /// <summary>
    /// Decides which pending list, earn or spend, a reported item goes into.
    /// </summary>
    public enum EconomyAction
    {
        Earn,
        Spend,
    }

    /// <summary>
    /// Used only by the ReportInGameItem overload that turns the member name into the resource
    /// string.
    /// </summary>
    public enum EconomyItemName
    {
        boosterShuffle,
        boosterFreeze,
        boosterTip,
        experience,
        softCurrency,
        hardCurrency,
        cardUpgrade,
    }

    /// <summary>
    /// Property keys shared by several events. The victory, defeat and draw keys carry the player
    /// profile's running totals, not the result of a single game.
    /// </summary>
    const string GAME_WON = "victory";
    const string GAME_LOST = "defeat";
    const string GAME_DRAW = "draw";
    const string GAME_ID = "gameID";
    const string IS_BOT = "isBot";
    const string OPPONENT_COGNITO = "opponentID";
    const string CARD_NAME = "cardName";
    const string CARD_LEVEL = "cardLevel";
    const string CARD_UPGRADE_COST = "cardUpgradeCost";
    const string CARD_UPGRADED_EVENT = "cardUpgraded";
    const string FOCUSED_ON_SHOP = "shopOpened";
    const string ECONOMY = "economy";

    #region Fields

    // Used for storing time when player entered gameplay scene for analytics purposes.
    static string gameplayStartTimestamp = "gameplayStartTimestamp";

    #endregion

    #region Pending Items

    /// <summary>
    /// One queued economy entry. itemType holds the EconomySource name, not a kind of item.
    /// </summary>
    struct PendingItem
    {
        public string itemName;
        public int itemAmount;
        public string itemType;

        public PendingItem(string itemName, int itemAmount, string itemType)
        {
            this.itemName = itemName;
            this.itemType = itemType;
            this.itemAmount = itemAmount;
        }
    }

    /// <summary>
    /// These static queues keep their items across calls until ReportPendingItems clears them.
    /// </summary>
    static List<PendingItem> pendingItemsEarn = new List<PendingItem>();
    static List<PendingItem> pendingItemsSpend = new List<PendingItem>();

    #endregion

    #region Event Methods

    /// <summary>
    /// Deltadna event: boosterUsed
    /// </summary>
    public static void BoosterUsed(string boosterName, bool successfull)
    {
        // Both outcomes send the same boosterType property, and only the event name depends on
        // successfull.
        var properties = new Dictionary<string, object>();
        properties.Add("boosterType", boosterName);

        if (successfull)
        {
            DeltaDnaController.SendEvent("boosterUsed", properties);
        }
        else
        {
            DeltaDnaController.SendEvent("boosterFailed", properties);
        }
    }

    /// <summary>
    /// Deltadna event: purchasedIAP
    /// </summary>
    public static void PurchasedProduct(string productID, bool isIAP, float price, string currency)
    {
        var properties = new Dictionary<string, object>();
        properties.Add("productID", productID);
        properties.Add("price", price);
        // The currency property is keyed "currencyCode" for IAP purchases and "currency" for other
        // purchases, so the key changes with isIAP.
        properties.Add(isIAP ? "currencyCode" : "currency", currency);

        if (isIAP)
        {
            DeltaDnaController.SendEvent("purchasedIAP", properties);
        }
        else
        {
            DeltaDnaController.SendEvent("purchasedNonIAP", properties);
        }

        // The cast to int drops the fraction, so a price of 4.99 queues a spend of 4. These two
        // items are only queued, and they go out on the next ReportPendingItems call.
        ReportInGameItem(EconomyAction.Spend, currency, EconomySource.itemPurchase, (int)price);
        ReportInGameItem(EconomyAction.Earn, productID, EconomySource.itemPurchase, 1);
    }

    /// <summary>
    /// Deltadna event: purchasingIAPFailed
    /// </summary>
    public static void PurchasingFailed(string productID, string reason, bool isIAP)
    {
        var properties = new Dictionary<string, object>();
        properties.Add("productID", productID);
        properties.Add("errorReason", reason);

        if (isIAP)
        {
            DeltaDnaController.SendEvent("purchasingIAPFailed", properties);
        }
        else
        {
            DeltaDnaController.SendEvent("purchasingNonIAPFailed", properties);
        }
    }

    /// <summary>
    /// Deltadna event: matchmakingSuccessful, matchmakingFailed
    /// </summary>
    public static void MatchmakingResult(bool successful, GameSessionResult gameSessionResult = null, int matchmakingDuration = 0)
    {
        var properties = new Dictionary<string, object>();

        // A failure sends an empty dictionary. A success without a session result sends only the
        // duration.
        if (successful)
        {
            properties.Add("matchmakingDuration", matchmakingDuration);
            if (gameSessionResult != null)
            {
                properties.Add(GAME_ID, gameSessionResult.gameSessionId);
                properties.Add(OPPONENT_COGNITO, gameSessionResult.opponents[0].id);
                // The opponent counts as a bot when its id contains "bot", checked
                // case-sensitively. This assumes opponents holds at least one entry.
                properties.Add(IS_BOT, gameSessionResult.opponents[0].id.Contains("bot"));
            }
            DeltaDnaController.SendEvent("matchmakingSuccessful", properties);
        }
        else
        {
            DeltaDnaController.SendEvent("matchmakingFailed", properties);
        }
    }

    /// <summary>
    /// Deltadna event: giftBoxOpen
    /// </summary>
    public static void GiftBoxOpen(string type)
    {
        var properties = new Dictionary<string, object>();
        properties.Add("type", type);

        DeltaDnaController.SendEvent("giftBoxOpen", properties);
    }

    /// <summary>
    /// Deltadna event: giftboxForceUnlock
    /// </summary>
    public static void GiftboxForceUnlock(string type, int openingCost)
    {
        var properties = new Dictionary<string, object>();
        properties.Add("type", type);
        properties.Add("openingCost", openingCost);

        DeltaDnaController.SendEvent("giftboxForceUnlock", properties);
    }

    /// <summary>
    /// Deltadna event: freeChestOpen
    /// </summary>
    public static void FreeChestOpen()
    {
        DeltaDnaController.SendEvent("freeChestOpen", null);
    }

    /// <summary>
    /// Deltadna event: memoriesChestOpen
    /// </summary>
    public static void MemoriesChestOpen()
    {
        DeltaDnaController.SendEvent("memoriesChestOpen", null);
    }

    /// <summary>
    /// Deltadna event: gameplayStarted
    /// </summary>
    public static void GameplayStarted()
    {
        // The key is written before the event is sent, so GameplayFinished can subtract it later
        // even if sending this event does not go through.
        PlayerPrefs.SetInt(gameplayStartTimestamp, TimeHelper.GetCurrentUtcTimeStamp());

        var properties = new Dictionary<string, object>();

        var playerProfile = ProfileController.Instance.playerProfile;
        properties.Add(GAME_WON, playerProfile.victory);
        properties.Add(GAME_LOST, playerProfile.defeat);
        properties.Add(GAME_DRAW, playerProfile.draw);

        // The session result is read without a null check, so a matchmaking result must exist
        // before this event is raised.
        var lastGameSessionResult = MatchmakingSocketConnection.LastGameSessionResult;
        properties.Add(GAME_ID, lastGameSessionResult.gameSessionId);
        properties.Add(OPPONENT_COGNITO, lastGameSessionResult.opponents[0].id);
        properties.Add(IS_BOT, lastGameSessionResult.opponents[0].id.Contains("bot"));
        DeltaDnaController.SendEvent("gameplayStarted", properties);
    }

    /// <summary>
    /// Deltadna event: gameplayFinished
    /// </summary>
    public static void GameplayFinished(string result, int gainedExperience)
    {
        var properties = new Dictionary<string, object>();

        string connectionType = null;
        // Carrier data maps to "network" and LAN to "wifi". Every other state, including not
        // reachable, sends an empty string.
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                {
                    connectionType = "network";
                }
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                {
                    connectionType = "wifi";
                }
                break;
            default:
                {
                    connectionType = string.Empty;
                }
                break;
        }

        int worldID = PreferencesConfig.preferences.world;
        string worldName = string.Empty;
        var worlds = ProfileConfig.userProfile.attachments.worlds;
        // A linear search for the world with the selected id. If no world matches, worldName stays
        // empty.
        for (int i = 0; i < worlds.Length; i++)
        {
            if (worlds[i].id == worldID)
            {
                // The non-greedy pattern removes each tag-like span on its own, so "<b>Forest</b>"
                // becomes "Forest" rather than everything from the first "<" to the last ">".
                worldName = Regex.Replace(worlds[i].name, "<.*?>", string.Empty);
                break;
            }
        }

        // The difference between the current stamp and the one GameplayStarted stored in
        // PlayerPrefs, measured in TimeHelper's units.
        int gameplayDuration = TimeHelper.GetCurrentUtcTimeStamp() - PlayerPrefs.GetInt(gameplayStartTimestamp);

        properties.Add("result", result);
        properties.Add("gainedExperience", gainedExperience);
        properties.Add("connectionType", connectionType);
        properties.Add("worldId", worldID);
        properties.Add("worldName", worldName);
        properties.Add("gameplayDuration", gameplayDuration);

        var playerProfile = ProfileController.Instance.playerProfile;
        properties.Add(GAME_WON, playerProfile.victory);
        properties.Add(GAME_LOST, playerProfile.defeat);
        properties.Add(GAME_DRAW, playerProfile.draw);

        var lastGameSessionResult = MatchmakingSocketConnection.LastGameSessionResult;
        properties.Add(GAME_ID, lastGameSessionResult.gameSessionId);
        properties.Add(OPPONENT_COGNITO, lastGameSessionResult.opponents[0].id);
        properties.Add(IS_BOT, lastGameSessionResult.opponents[0].id.Contains("bot"));
        DeltaDnaController.SendEvent("gameplayFinished", properties);
    }

    /// <summary>
    /// Deltadna event: level
    /// </summary>
    public static void LevelUp()
    {
        DeltaDnaController.SendEvent("level", null);
    }

    /// <summary>
    /// Deltadna event: chatMessageReceived
    /// </summary>
    public static void ChatMessageReceived(string type)
    {
        var properties = new Dictionary<string, object>();
        properties.Add("type", type);

        DeltaDnaController.SendEvent("chatMessageReceived", properties);
    }

    /// <summary>
    /// Deltadna event: emoteReceived
    /// </summary>
    public static void EmoteReceived(string type)
    {
        var properties = new Dictionary<string, object>();
        properties.Add("type", type);

        DeltaDnaController.SendEvent("emoteReceived", properties);
    }

    /// <summary>
    /// Deltadna event: adRequested
    /// </summary>
    public static void AdRequested()
    {
    }

    /// <summary>
    /// Deltadna event: adStartWatching
    /// </summary>
    public static void StartWatchingAd(string customAdPoint, string customAdProvider, string customAdSystem)
    {
        var properties = new Dictionary<string, object>();
        properties.Add("customAdPoint", customAdPoint);
        properties.Add("customAdProvider", customAdProvider);
        properties.Add("customAdSystem", customAdSystem);

        DeltaDnaController.SendEvent("adStartWatching", properties);
    }

    /// <summary>
    /// Deltadna event: adFinishWatching
    /// </summary>
    public static void FinishWatchingAd(string customAdPoint, string customAdProvider, string customAdSystem)
    {
        var properties = new Dictionary<string, object>();
        properties.Add("customAdPoint", customAdPoint);
        properties.Add("customAdProvider", customAdProvider);
        properties.Add("customAdSystem", customAdSystem);

        DeltaDnaController.SendEvent("adFinishWatching", properties);
    }

    /// <summary>
    /// Deltadna event: opponentLeftMatch
    /// </summary>
    public static void OpponentLeftMatch()
    {
        DeltaDnaController.SendEvent("opponentLeftMatch", null);
    }

    /// <summary>
    /// Deltadna event: newWorldUnlocked
    /// </summary>
    public static void NewWorldUnlocked(int worldId)
    {
        var properties = new Dictionary<string, object>();
        properties.Add("worldId", worldId);

        DeltaDnaController.SendEvent("newWorldUnlocked", properties);
    }

    /// <summary>
    /// Deltadna event: botGame
    /// </summary>
    public static void BotGame()
    {
        var properties = new Dictionary<string, object>();

        // Unlike the other match events, this one carries the game and opponent ids but not the
        // isBot flag.
        var profiles = MatchmakingSocketConnection.LastGameSessionResult;
        properties.Add(GAME_ID, profiles.gameSessionId);
        properties.Add(OPPONENT_COGNITO, profiles.opponents[0].id);

        DeltaDnaController.SendEvent("botGame", properties);
    }

    /// <summary>
    /// Deltadna event: deviceName
    /// </summary>
    public static void DeviceName()
    {
        var properties = new Dictionary<string, object>();
        properties.Add("deviceName", "not iOs");

        DeltaDnaController.SendEvent("deviceName", properties);
    }

    /// <summary>
    /// Deltadna event: transaction
    /// </summary>
    public static void Transaction()
    {
        string storeName = null;

        // Any platform other than Android or iPhone, the editor included, is reported as
        // "PC_CLIENT".
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            {
                storeName = "ANDROID"; 
                break;
            }
            case RuntimePlatform.IPhonePlayer:
            {
                storeName = "IOS"; 
                break;
            }
            default:
            {
                storeName = "PC_CLIENT"; 
                break;
            }
        }

        // Reads the item ShopController is currently processing, so that field has to be set
        // before Transaction is called.
        ShopItemConfig purchasedItem = ShopController.Instance.currentlyProcessedItem;

        Product products = new Product();
        // The received side always holds exactly one unit of the purchased item, keyed by its
        // title and type.
        products.AddItem(purchasedItem.title, purchasedItem.type, 1);

        Product virtualCurrency = new Product();
        string productId = string.Empty;

        // The item's currency string decides how the spent side of the transaction is built and
        // which productId gets reported.
        switch (purchasedItem.currency)
        {
            case "iap":
            {
                var product = IAPController.GetProduct(purchasedItem.id);

                double realCurrency;
                // If the store returns no product, the spent side stays empty and productId stays
                // an empty string, but the transaction is still sent.
                if (product != null)
                {
                    productId = product.definition.id;
                    realCurrency = (double) product.metadata.localizedPrice;
                    // The localized price is scaled to minor units before the int cast, so 4.99
                    // becomes 499.
                    realCurrency *= 100;
                    virtualCurrency.SetRealCurrency(product.metadata.isoCurrencyCode, (int) realCurrency);
                }

                break;
            }
            case "coins":
            {
                // Coins are reported as "GRIND" virtual currency and diamonds as "PREMIUM". In
                // both cases the amount is the item's price and the currency name is the currency
                // string itself.
                virtualCurrency.AddVirtualCurrency(purchasedItem.currency, "GRIND", purchasedItem.price);
                productId = "coins";

                break;
            }
            case "diamonds":
            {
                virtualCurrency.AddVirtualCurrency(purchasedItem.currency, "PREMIUM", purchasedItem.price);
                productId = "diamonds";

                break;
            }
            default:
            {
                // An unrecognized currency stops here, so no transaction event is sent for it.
                Debug.LogError("Something went wrong with transaction. Unrecognized item currency.");
                return;
            }
        }

        // The received and spent products go into the Transaction constructor and are also added
        // again as named parameters, together with the platform and productId.
        Transaction transaction = new Transaction(purchasedItem.title, "PURCHASE", products, virtualCurrency)
            .AddParam("platform", storeName)
            .AddParam("productsReceived", products)
            .AddParam("productsSpent", virtualCurrency)
            .AddParam("productID", productId);
        DeltaDnaController.SendEvent(transaction);
    }

    /// <summary>
    /// Deltadna event: cardUpgraded
    /// </summary>
    public static void CardUpgraded(int cardWorld, int cardIndex, int upgradeCost, int cardLevel)
    {
        var properties = new Dictionary<string, object>();
        string cardName = "TODO";
        properties.Add(CARD_NAME, cardName);
        properties.Add(CARD_UPGRADE_COST, upgradeCost);
        properties.Add(CARD_LEVEL, cardLevel);

        DeltaDnaController.SendEvent(CARD_UPGRADED_EVENT, properties);
    }

    /// <summary>
    /// Deltadna event: shopOpened
    /// </summary>
    public static void FocusedOnShop()
    {
        DeltaDnaController.SendEvent(FOCUSED_ON_SHOP, null);
    }
    #endregion

    #region Economy

    /// <summary>
    /// Reports the items from given box as pending items.
    /// </summary>
    public static void ReportInGameItemsBox(Gift[] boxGifts, ChestType chestType)
    {
        // Turns the chest type into the source name, so every gift from one box shares the same
        // itemType.
        EconomySource source;
        if (chestType == ChestType.daily) source = EconomySource.dailyChest;
        else if (chestType == ChestType.memory) source = EconomySource.memoryChest;
        else source = EconomySource.slotChest;

        // Each gift is queued as its own earn entry, using its type as the item name and its
        // amount as the count.
        foreach (Gift gift in boxGifts)
        {
            ReportInGameItem(EconomyAction.Earn, gift.type, source, gift.amount);
        }
    }

    /// <summary>
    /// Reports the in game item as the pending item.
    /// </summary>
    public static void ReportInGameItem(EconomyAction actionType, 
                                        EconomyItemName resourceType, 
                                        EconomySource source,
                                        int itemAmount)
    {
        Debug.LogError("TODO remove this method");
        // Passes the enum member's name on as the resource string, so both overloads end up in the
        // same queues.
        ReportInGameItem(actionType, resourceType.ToString(), source, itemAmount);
    }

    /// <summary>
    /// Reports the in game item as the pending item.
    /// </summary>
    public static void ReportInGameItem(EconomyAction actionType,
                                        string resourceType,
                                        EconomySource source,
                                        int itemAmount)
    {
        // The source name is stored as itemType. Earn items go into one list, and every other
        // action goes into the spend list.
        var pendingItem = new PendingItem(resourceType, itemAmount, source.ToString());
        if (actionType == EconomyAction.Earn) pendingItemsEarn.Add(pendingItem);
        else pendingItemsSpend.Add(pendingItem);
    }

    /// <summary>
    /// Reports all of the given pending items.
    /// </summary>
    public static void ReportPendingItems(bool fromPause)
    {
        // Nothing is built or sent when both queues are empty, so calling this with nothing queued
        // does no work.
        if (pendingItemsEarn.Count > 0 || pendingItemsSpend.Count > 0)
        {
            GameEvent earn_GameEvent = new GameEvent(ECONOMY);

            Product chestProducts_Earn = new Product();
            Product chestProducts_Spend = new Product();

            // Every queued earn item is added to one Product in queue order, and the spend items
            // are built the same way into a second Product.
            for (int i = 0; i < pendingItemsEarn.Count; i++)
            {
                chestProducts_Earn.AddItem(pendingItemsEarn[i].itemName, pendingItemsEarn[i].itemType, pendingItemsEarn[i].itemAmount);
            }
            for (int i = 0; i < pendingItemsSpend.Count; i++)
            {
                chestProducts_Spend.AddItem(pendingItemsSpend[i].itemName, pendingItemsSpend[i].itemType, pendingItemsSpend[i].itemAmount);
            }

            // Both sides go into one "economy" event as productsReceived and productsSpent,
            // labelled as an "InGame" transaction.
            earn_GameEvent.AddParam("transactionName", "InGame");
            earn_GameEvent.AddParam("transactionType", "InGame");
            earn_GameEvent.AddParam("productsReceived", chestProducts_Earn);
            earn_GameEvent.AddParam("productsSpent", chestProducts_Spend);

            // Shared parameters are attached here, and the event is then recorded directly on
            // DDNA.Instance rather than through DeltaDnaController.SendEvent.
            DeltaDnaController.AddSharedParameters(earn_GameEvent);
            DDNA.Instance.RecordEvent(earn_GameEvent);

            // The queues are cleared only after the event is recorded. Items queued after this
            // call stay in the lists until the next flush.
            pendingItemsEarn.Clear();
            pendingItemsSpend.Clear();
        }
    }

    #endregion
}
