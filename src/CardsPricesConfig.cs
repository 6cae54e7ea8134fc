/*
 * Reads the card price entries from the downloaded settings and indexes them by ownership kind,
 * unique or duplicate, in a static dictionary. SetConfig must run after the settings store is
 * filled. Callers then turn a uniqueness flag into a key with GetCardPriceConfigType to find the
 * price and discount.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class CardsPricesConfig
{
    private static string configId = "shop.cards.prices-per-ownership";

    public class CardPriceConfigResponse
    {
        public CardsPricesConfig.CardPriceConfig[] cardPriceConfigs;
    }

    public class CardPriceConfig
    {
        public int discount;

        public int price;

        public string type;
    }

    public enum CardPriceConfigType
    {
        unique,
        duplicate
    }

    public static Dictionary<CardsPricesConfig.CardPriceConfigType, CardsPricesConfig.CardPriceConfig> cardsPricesConfig;

    public static void SetConfig()
    {
        SingleConfig singleConfig = MatchupFriendsSettings.GetParameter(configId);
        if (singleConfig == null)
        {
            return;
        }
        CardsPricesConfig.CardPriceConfigResponse cardPriceConfigResponse = new CardsPricesConfig.CardPriceConfigResponse();
        cardPriceConfigResponse.cardPriceConfigs = JsonConvert.DeserializeObject<CardsPricesConfig.CardPriceConfig[]>(singleConfig.value.ToString());
        // A fresh dictionary replaces the old one on each load and is published before filling, so
        // a throw partway leaves it partly filled.
        CardsPricesConfig.cardsPricesConfig = new Dictionary<CardsPricesConfig.CardPriceConfigType, CardsPricesConfig.CardPriceConfig>();
        for (int i = 0; i < cardPriceConfigResponse.cardPriceConfigs.Length; i++)
        {
            // Enum.Parse is case-sensitive here, so each type must be exactly unique or duplicate
            // and appear once, or Parse or Add throws.
            CardsPricesConfig.cardsPricesConfig.Add((CardsPricesConfig.CardPriceConfigType)Enum.Parse(typeof(CardsPricesConfig.CardPriceConfigType), cardPriceConfigResponse.cardPriceConfigs[i].type), cardPriceConfigResponse.cardPriceConfigs[i]);
        }
    }

    public static CardPriceConfigType GetCardPriceConfigType(bool isUnique)
    {
        return isUnique ? CardsPricesConfig.CardPriceConfigType.unique : CardsPricesConfig.CardPriceConfigType.duplicate;
    }
}
