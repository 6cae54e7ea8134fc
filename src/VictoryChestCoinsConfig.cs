/*
 * Maps each victory chest tier to its coin range from settings and keeps each range as an unparsed
 * string. The map starts empty and is replaced whole when the key is present.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public static class VictoryChestCoinsConfig
{
    private static string configId = "lobby.giftbox-victory.possible-coin-rewards";

    public static Dictionary<string, string> rangePerTier = new Dictionary<string, string>();

    public static void SetConfig()
    {
        SingleConfig singleConfig = MatchupFriendsSettings.GetParameter(configId);
        if (singleConfig == null)
        {
            return;
        }
        TierRangeResponse tierRangeResponse = new TierRangeResponse();
        tierRangeResponse.tierRangeConfig = JsonConvert.DeserializeObject<TierRangeConfig[]>(singleConfig.value.ToString());
        // The new map is published before it is filled, so readers see it as entries are added.
        rangePerTier = new Dictionary<string, string>();
        foreach (TierRangeConfig config in tierRangeResponse.tierRangeConfig)
        {
            // Add throws on a repeated tier, leaving the new map partly filled.
            rangePerTier.Add(config.tier, config.value);
        }
    }
}

public class TierRangeResponse
{
    public TierRangeConfig[] tierRangeConfig;
}

public class TierRangeConfig
{
    public string tier;
    public string value;
}
