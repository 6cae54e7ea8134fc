/*
 * Loads the duplicate-card price table from a remote settings parameter and indexes it in a static
 * dictionary by each entry's number. SetConfig must run before the dictionary is read. If the
 * parameter is absent, the dictionary keeps its current value, which is null before any successful
 * load.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class CardsDuplicatesPricesConfig
{
    static string configId = "shop.cards.prices-per-ownership-for-duplicates";
    public static Dictionary<int, CardDuplicatePriceConfig> cardDuplicatesPriceConfig;

    public static void SetConfig()
    {
        SingleConfig configs = MatchupFriendsSettings.GetParameter(configId);

        if (configs == null)
        {
            return;
        }

        var result = new CardDuplicatePriceConfigResponse();

        result.cardDuplicatePriceConfig = (CardDuplicatePriceConfig[])JsonConvert.DeserializeObject(configs.value.ToString(), typeof(CardDuplicatePriceConfig[]));

        cardDuplicatesPriceConfig = new Dictionary<int, CardDuplicatePriceConfig>();

        for (int i = 0; i < result.cardDuplicatePriceConfig.Length; i++)
        {
            // A repeated number makes Add throw. The loop then stops, and the static dictionary
            // holds only the entries before the repeat.
            cardDuplicatesPriceConfig.Add(result.cardDuplicatePriceConfig[i].number, result.cardDuplicatePriceConfig[i]);
        }
    }

    public class CardDuplicatePriceConfigResponse
    {
        public CardDuplicatePriceConfig[] cardDuplicatePriceConfig;
    }

    public class CardDuplicatePriceConfig
    {
        public bool ads;
        public int number;
        public int price;
    }
}
