/*
 * Replaces the static feature toggles with the JSON object stored under the feature-status key.
 * Before a successful load, or when the key is missing, every toggle stays false from the default
 * instance.
 */
using Newtonsoft.Json;
using UnityEngine;

public static class FeatureStatusConfig
{
    private static string configId = "gameplay.features.status";

    public static FeaturesStatus featuresStatusConfig = new FeaturesStatus();

    public static void SetConfig()
    {
        SingleConfig singleConfig = MatchupFriendsSettings.GetParameter(configId);
        if (singleConfig == null)
        {
            return;
        }
        // Toggles absent from the JSON come out false.
        featuresStatusConfig = JsonConvert.DeserializeObject<FeaturesStatus>(singleConfig.value.ToString());
    }
}

public class FeaturesStatus
{
    public bool displayEndOfRoundCountdown;
    public bool displayAdsSegment;
    public bool allowChestSpeedUp;
    public bool allowEnlargeVictoryReward;
    public bool allowSummaryInterstitials;
    public bool allowAdditionalChestReward;
    public bool allowFreeDuplicate;
}
