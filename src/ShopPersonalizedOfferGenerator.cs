/*
 * Builds and keeps a per-player personalized card offer inside the shop's CARDS segment.
 * UpdateShopConfigWithRandomCards loads the saved offer from PlayerPrefs. It then either draws a
 * fresh set of cards, when CanGeneratePersonalizeOffer allows it, or only reprices the saved
 * cards. Next it passes the first offered item's end time to local notifications and stores the
 * whole shop config. A new offer lasts timeToExpire and can be forced once by the static flag that
 * OnTutorialCompleted sets. It is never replaced while ShopController.Instance.isCardPopupOpen is
 * true.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

public class ShopPersonalizedOfferGenerator
{

    /// <summary>
    /// PlayerPrefs key for the saved offer; appending the Cognito id gives each id its own saved
    /// offer.
    /// </summary>
    private string personalizedOfferKey
    {
        get
        {
            return offerKey + CognitoIdManager.Instance.GetCognitoId();
        }
    }
    /// <summary>
    /// Offer lifetime added to the current UTC timestamp when cards are drawn; the default 24 * 60
    /// * 60 = 86400 is replaced by the remote setting when one exists.
    /// </summary>
    private int timeToExpire = 24 * 60 * 60;
    /// <summary>
    /// One-shot flag: OnTutorialCompleted sets it, and the next CanGeneratePersonalizeOffer call
    /// that gets past the open-popup check clears it and forces a new offer.
    /// </summary>
    private static bool isTutorialCompleted = false;

    private const int secondBracketMin = 6;
    private const int cardsToGenerate = 2;

    private const string cardsSegmentName = "CARDS";
    private const string offerKey = "PersonalizedOffer";

    private const int AMOUNT_OF_NEW_CARDS_IN_OFFER = 2;
    private const int AMOUNT_OF_CARD_PACK_IN_OFFER = 1;
    private const int MIN_CARD_PACK_SIZE = 3;

    public ShopPersonalizedOfferGenerator()
    {
    }

    public ShopItemSegmentConfig[] UpdateShopConfigWithRandomCards(ShopItemSegmentConfig[] shopConfig, ProfileDataResult profile)
    {
        // The remote refresh rate overrides timeToExpire on every call; int.Parse throws if the
        // value is not an integer.
        SingleConfig parameter = MatchupFriendsSettings.GetParameter("lobby.shop.offer-refresh-rate");
        if (parameter != null)
        {
            this.timeToExpire = int.Parse(parameter.value.ToString());
        }
		ShopItemSegmentConfig shopItemSegmentConfig = this.LoadData();
		if (this.CanGeneratePersonalizeOffer(shopItemSegmentConfig))
		{
			shopConfig[this.GetCardsSegmentIndex(shopConfig)] = this.GenerateCardsSegmentItems(shopConfig, profile);
		}
		else if (shopItemSegmentConfig != null)
		{
			// No regeneration, but a saved offer exists, so the same cards are kept and only their
			// prices are refreshed. If nothing is saved and an open card popup blocks generation,
			// the incoming segment stays as it is.
			shopConfig[this.GetCardsSegmentIndex(shopConfig)] = this.UpdateShopCardsSegmentPrices(shopItemSegmentConfig, profile);
		}
        if (shopConfig[GetCardsSegmentIndex(shopConfig)].items != null && shopConfig[GetCardsSegmentIndex(shopConfig)].items.Length > 0)
        {
            LocalNotifications.Instance.SetPersonalizedOfferEndTimeStamp(shopConfig[GetCardsSegmentIndex(shopConfig)].items[0].endTime);
        }

        
		// The whole config, including the replaced segment, is cached under a fixed key that is
		// separate from the per-player offer key.
		PlayerPrefs.SetString("shopOffer", JsonConvert.SerializeObject(shopConfig));
		return shopConfig;
    }

    /// <summary>
    /// Linear search for the first segment named CARDS, returning -1 when there is none; callers
    /// index shopConfig with the result directly, so they depend on that segment existing.
    /// </summary>
    private int GetCardsSegmentIndex(ShopItemSegmentConfig[] shopConfig)
    {
        int result = -1;
        for (int i = 0; i < shopConfig.Length; i++)
        {
            if (shopConfig[i].name == cardsSegmentName)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Draws a fresh offer from the CARDS segment's catalogue. Card items are dropped if the
    /// profile has no status for them, if they are within 3 copies of maxCardsToCollect, or if
    /// their world is above the lowest locked world. The survivors are split into unowned (isNew,
    /// quantity forced to 1) and owned, priced, and drawn at random. Finally the segment's items
    /// are replaced, stamped with the app version and saved.
    /// </summary>
    private ShopItemSegmentConfig GenerateCardsSegmentItems(ShopItemSegmentConfig[] shopConfig, ProfileDataResult profile)
    {
        int lowestLockedWorldID = ProfileController.Instance.GetLowestLockedWorldID();
        ShopItemSegmentConfig shopItemSegmentConfig = null;
        int cardsSegmentIndex = this.GetCardsSegmentIndex(shopConfig);
        shopItemSegmentConfig = shopConfig[cardsSegmentIndex];
        if (shopItemSegmentConfig != null)
        {
            System.Collections.Generic.List<ShopItemConfig> ownedCards = new System.Collections.Generic.List<ShopItemConfig>();
            System.Collections.Generic.List<ShopItemConfig> newCards = new System.Collections.Generic.List<ShopItemConfig>();
            CardDisplayInfo cardDisplayInfo = null;
            System.Collections.Generic.List<ShopItemConfig> chosenCards = new System.Collections.Generic.List<ShopItemConfig>();
            for (int i = 0; i < shopItemSegmentConfig.items.Length; i++)
            {
                if (!(shopItemSegmentConfig.items[i].type == "cards"))
                {
                    continue;
                }
                // Times are stamped before the eligibility checks, so skipped items carry them
                // too, but only chosen items end up in the segment.
                shopItemSegmentConfig.items[i].endTime = TimeHelper.GetCurrentUtcTimeStamp(false) + this.timeToExpire;
                shopItemSegmentConfig.items[i].startTime = TimeHelper.GetCurrentUtcTimeStamp(false);
                CardStatus cardStatus = profile.GetCardStatusAt(shopItemSegmentConfig.items[i].settings.world - 1, shopItemSegmentConfig.items[i].settings.index);
                if (cardStatus == null)
                {
                    continue;
                }
                cardDisplayInfo = CardUpgradeController.Instance.GetDisplayInfo(cardStatus);
                // Example: with maxCardsToCollect 20, a card with 18 accumulated is skipped and
                // one with 17 stays; settings.world is 1-based, hence world - 1 when indexing the
                // profile.
                if (cardDisplayInfo.acummulatedCards > cardDisplayInfo.maxCardsToCollect - 3 || shopItemSegmentConfig.items[i].settings.world > lowestLockedWorldID)
                {
                    continue;
                }
                if (cardDisplayInfo.acummulatedCards <= cardDisplayInfo.maxCardsToCollect - 3 && shopItemSegmentConfig.items[i].settings.world <= lowestLockedWorldID)
                {
                    if (profile.world[shopItemSegmentConfig.items[i].settings.world - 1].cards[shopItemSegmentConfig.items[i].settings.index].owned)
                    {
                        shopItemSegmentConfig.items[i].isNew = false;
                        ownedCards.Add(shopItemSegmentConfig.items[i]);
                    }
                    else
                    {
                        shopItemSegmentConfig.items[i].isNew = true;
                        shopItemSegmentConfig.items[i].quantity = 1;
                        newCards.Add(shopItemSegmentConfig.items[i]);
                    }
                }
                // Unique prices scale with quantity; duplicate prices come from a table indexed by
                // the copies already accumulated.
                CardsPricesConfig.CardPriceConfigType cardPriceConfigType = CardsPricesConfig.GetCardPriceConfigType(shopItemSegmentConfig.items[i].isNew);
                if (cardPriceConfigType == CardsPricesConfig.CardPriceConfigType.unique)
                {
                    shopItemSegmentConfig.items[i].price = CardsPricesConfig.cardsPricesConfig[cardPriceConfigType].price * shopItemSegmentConfig.items[i].quantity;
                }
                if (cardPriceConfigType == CardsPricesConfig.CardPriceConfigType.duplicate)
                {
                    shopItemSegmentConfig.items[i].price = CardsDuplicatesPricesConfig.cardDuplicatesPriceConfig[cardDisplayInfo.acummulatedCards].price;
                }
            }
            // New cards come first. With one new card, chosenCards holds 1, so 3 - 1 = 2 owned
            // cards are drawn. With two or more, 2 new plus 1 owned give 3 items. Short lists give
            // fewer.
            this.ChooseAmountOfCardsFrom(chosenCards, newCards, AMOUNT_OF_NEW_CARDS_IN_OFFER);
            if (chosenCards.Count < AMOUNT_OF_NEW_CARDS_IN_OFFER)
            {
                this.ChooseAmountOfCardsFrom(chosenCards, ownedCards, MIN_CARD_PACK_SIZE - chosenCards.Count);
            }
            else
            {
                this.ChooseAmountOfCardsFrom(chosenCards, ownedCards, AMOUNT_OF_CARD_PACK_IN_OFFER);
            }
            shopConfig[cardsSegmentIndex].items = chosenCards.ToArray();
            // The stored app version makes CanGeneratePersonalizeOffer regenerate after an app
            // update.
            shopConfig[cardsSegmentIndex].generatedOfferVesion = Application.version;
            this.SaveData(shopConfig[cardsSegmentIndex]);
            return shopConfig[cardsSegmentIndex];
        }
        return null;
    }

    /// <summary>
    /// Reprices a saved offer without changing which cards it holds. Only card items that still
    /// pass the eligibility rules of GenerateCardsSegmentItems get a new price; the rest keep their
    /// saved one. isNew and quantity come from the saved data. The method saves and returns the
    /// same object, or null for null input.
    /// </summary>
    public ShopItemSegmentConfig UpdateShopCardsSegmentPrices(ShopItemSegmentConfig cardsSegment, ProfileDataResult profile)
    {
        int lowestLockedWorldID = ProfileController.Instance.GetLowestLockedWorldID();
        if (cardsSegment != null)
        {
            CardDisplayInfo cardDisplayInfo = null;
            for (int i = 0; i < cardsSegment.items.Length; i++)
            {
                if (!(cardsSegment.items[i].type == "cards"))
                {
                    continue;
                }
                CardStatus cardStatus = profile.GetCardStatusAt(cardsSegment.items[i].settings.world - 1, cardsSegment.items[i].settings.index);
                if (cardStatus != null)
                {
                    cardDisplayInfo = CardUpgradeController.Instance.GetDisplayInfo(cardStatus);
                    if (cardDisplayInfo.acummulatedCards <= cardDisplayInfo.maxCardsToCollect - 3 && cardsSegment.items[i].settings.world <= lowestLockedWorldID)
                    {
                        CardsPricesConfig.CardPriceConfigType cardPriceConfigType = CardsPricesConfig.GetCardPriceConfigType(cardsSegment.items[i].isNew);
                        if (cardPriceConfigType == CardsPricesConfig.CardPriceConfigType.unique)
                        {
                            cardsSegment.items[i].price = CardsPricesConfig.cardsPricesConfig[cardPriceConfigType].price * cardsSegment.items[i].quantity;
                        }
                        if (cardPriceConfigType == CardsPricesConfig.CardPriceConfigType.duplicate)
                        {
                            cardsSegment.items[i].price = CardsDuplicatesPricesConfig.cardDuplicatesPriceConfig[cardDisplayInfo.acummulatedCards].price;
                        }
                    }
                }
            }
            this.SaveData(cardsSegment);
            return cardsSegment;
        }
        return null;
    }

    /// <summary>
    /// Draws up to amount items at random without replacement, moving each from chooseFrom to the
    /// end of chooseTo; once chooseFrom is empty the remaining draws do nothing. The int overload
    /// of Random.Range excludes its upper bound.
    /// </summary>
    private void ChooseAmountOfCardsFrom(System.Collections.Generic.List<ShopItemConfig> chooseTo, System.Collections.Generic.List<ShopItemConfig> chooseFrom, int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            if (chooseFrom.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, chooseFrom.Count);
                chooseTo.Add(chooseFrom[index]);
                chooseFrom.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// PlayerPrefs.Save writes the JSON to disk right away instead of waiting for the application
    /// to quit.
    /// </summary>
    private void SaveData(ShopItemSegmentConfig config)
    {
        string value = Newtonsoft.Json.JsonConvert.SerializeObject(config);
        UnityEngine.PlayerPrefs.SetString(this.personalizedOfferKey, value);
        UnityEngine.PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns null when no offer is saved or the JSON fails to deserialize (the exception is
    /// logged); the caller then treats this as needing a new offer.
    /// </summary>
    private ShopItemSegmentConfig LoadData()
    {
        if (!UnityEngine.PlayerPrefs.HasKey(this.personalizedOfferKey))
        {
            return null;
        }
        ShopItemSegmentConfig result = null;
        try
        {
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ShopItemSegmentConfig>(UnityEngine.PlayerPrefs.GetString(this.personalizedOfferKey));
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError(ex);
            return null;
        }
        return result;
    }

    /// <summary>
    /// Checks run in order. An open card popup blocks regeneration, and a pending tutorial flag
    /// then stays set. The tutorial flag forces one regeneration. Otherwise a missing or empty
    /// offer, an expired first item, a missing or different app version, or the developer flag
    /// triggers one.
    /// </summary>
    private bool CanGeneratePersonalizeOffer(ShopItemSegmentConfig config)
    {
        if (ShopController.Instance.isCardPopupOpen)
        {
            return false;
        }
        if (ShopPersonalizedOfferGenerator.isTutorialCompleted)
        {
            ShopPersonalizedOfferGenerator.isTutorialCompleted = false;
            return true;
        }
        if (config == null || config.items.Length == 0 || config.items[0].endTime < TimeHelper.GetCurrentUtcTimeStamp(false) || config.generatedOfferVesion == null || config.generatedOfferVesion != Application.version || DevFlags.forceGeneratingNewPersonalizedOffer)
        {
            return true;
        }
        return false;
    }
    public static void OnTutorialCompleted()
    {
        ShopPersonalizedOfferGenerator.isTutorialCompleted = true;
    }

}
