/*
 * Reads the ads monetization parameter as a JSON object of string-to-int pairs and copies six
 * known keys into public static ints. All of those ints are 0 until a config is loaded.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class AdsMonetizationConfig {
    static string configId = "ads.monetization";

    static string percentageBonusOnSummaryScreenKey = "percentageBonusOnSummaryScreen";
    public static int percentageBonusOnSummaryScreen = 0;

    static string standardGiftBoxMinimumSpeedUpTimeInSecKey = "standardGiftBoxMinimumSpeedUpTimeInSec";
    public static int standardGiftBoxMinimumSpeedUpTimeInSec = 0;

    static string standardGiftBoxSpeedUpLimitKey = "standardGiftBoxSpeedUpLimit";
    public static int standardGiftBoxSpeedUpLimit = 0;

    static string standardGiftBoxTimePercentageSpeedUpKey = "standardGiftBoxTimePercentageSpeedUp";
    public static int standardGiftBoxTimePercentageSpeedUp = 0;

    static string interstitialMinGamesSinceLastKey = "interstitialMinGamesSinceLast";
    static string interstitialMaxGamesSinceLastKey = "interstitialMaxGamesSinceLast";
    public static int interstitialMinGamesSinceLast = 0;
    public static int interstitialMaxGamesSinceLast = 0;

    public static void SetConfig()
    {
        SingleConfig configs = MatchupFriendsSettings.GetParameter(configId);
        
        // Without the parameter, every setting keeps its current value, which is 0 at startup.
        if (configs == null)
        {
            return;
        }
        var result = new AdsMonetizationConfigResponse();
        result.adsConfig = (Dictionary<string, int>)JsonConvert.DeserializeObject(configs.value.ToString(), typeof(Dictionary<string, int>));

        // TryGetValue writes 0 to its out field when the key is missing. An absent key therefore
        // resets that setting to 0 instead of keeping an earlier value.
        result.adsConfig.TryGetValue(percentageBonusOnSummaryScreenKey, out percentageBonusOnSummaryScreen);
        result.adsConfig.TryGetValue(standardGiftBoxMinimumSpeedUpTimeInSecKey, out standardGiftBoxMinimumSpeedUpTimeInSec);
        result.adsConfig.TryGetValue(standardGiftBoxSpeedUpLimitKey, out standardGiftBoxSpeedUpLimit);
        result.adsConfig.TryGetValue(standardGiftBoxTimePercentageSpeedUpKey, out standardGiftBoxTimePercentageSpeedUp);
        result.adsConfig.TryGetValue(interstitialMinGamesSinceLastKey, out interstitialMinGamesSinceLast);
        result.adsConfig.TryGetValue(interstitialMaxGamesSinceLastKey, out interstitialMaxGamesSinceLast);
    }
}

/// <summary>
/// SetConfig creates a new one of these on each call and keeps none of it after the values are
/// copied out.
/// </summary>
public class AdsMonetizationConfigResponse
{
    public Dictionary<string, int> adsConfig;
}
