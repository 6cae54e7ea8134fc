using UnityEngine;

/// <summary>
/// Counts finished matches down to the next summary interstitial. After one is shown, the next is
/// due after a random number of matches within the ads config's bounds. Kept in PlayerPrefs.
/// </summary>
public static class InterstitialManager
{
    private const string GamesLeftKey = "gamesLeftForInterstitial";

    public static bool IsInterstitialDue
    {
        get { return GetGamesLeft() <= 0; }
    }

    public static void GamesLeftForInterstitialSubtractByOne()
    {
        PlayerPrefs.SetInt(GamesLeftKey, GetGamesLeft() - 1);
    }

    public static void Reset()
    {
        PlayerPrefs.SetInt(GamesLeftKey, Random.Range(AdsMonetizationConfig.interstitialMinGamesSinceLast, AdsMonetizationConfig.interstitialMaxGamesSinceLast + 1));
    }

    private static int GetGamesLeft()
    {
        if (!PlayerPrefs.HasKey(GamesLeftKey))
        {
            Reset();
        }
        return PlayerPrefs.GetInt(GamesLeftKey);
    }
}
