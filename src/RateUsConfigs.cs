/*
 * Reads the rate-us popup thresholds, disable switches and popup content from settings into static
 * fields. Each missing number becomes 0 and each missing switch false. A missing content entry
 * leaves rateUsPopupSetUp unchanged.
 */
using Newtonsoft.Json;
public class RateUsConfigs
{
    #region  RateUSConfigs
    public static int amountOfRoundForfirstRateUS;
    public static int amountOfRoundForSecondRateUS;
    public static int amountOfRoundForThirdRateUS;

    public static bool disableIfplayerAlredyRated;
    public static bool disableIfplayerSadNoThanks;

    public static bool inGameRateUsDisable;
    #endregion
    public static RateUsPopupSetUp rateUsPopupSetUp;

    public static void SetConfig()
    {
        amountOfRoundForfirstRateUS = GetInt("lobby.rate-us.first-popup");
        amountOfRoundForSecondRateUS = GetInt("lobby.rate-us.second-popup");
        amountOfRoundForThirdRateUS = GetInt("lobby.rate-us.third-popup");

        disableIfplayerSadNoThanks = GetBool("lobby.rate-us.disable-after-on-thanks");
        disableIfplayerAlredyRated = GetBool("lobby.rate-us.disable-rating-popup-after-first-accept");

        inGameRateUsDisable = GetBool("lobby.rate-us.disable-in-game-popup");
        var config = MatchupFriendsSettings.GetParameter("lobby.rate-us.content");

        // This early return keeps a null value from reaching ToString.
        if (config == null || config.value == null) return;

        rateUsPopupSetUp = JsonConvert.DeserializeObject<RateUsPopupSetUp>(config.value.ToString());
    }

    private static int GetInt(string parameter)
    {
        SingleConfig config = MatchupFriendsSettings.GetParameter(parameter);
        if (config == null) return 0;

        // Parses the value's text form, so 5 works but a non-numeric value throws out of
        // SetConfig.
        return int.Parse(config.value.ToString());
    }

    private static bool GetBool(string parameter)
    {
        SingleConfig config = MatchupFriendsSettings.GetParameter(parameter);
        if (config == null) return false;

        // bool.Parse takes true or false in any case, ignoring surrounding whitespace, and throws
        // on anything else, such as 1.
        return bool.Parse(config.value.ToString());
    }
}
