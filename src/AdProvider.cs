/*
 * Abstract base for ad providers: readiness checks for a video and an interstitial, plus a show
 * method for each video placement and the summary interstitial.
 */
using UnityEngine;

public abstract class AdProvider : MonoBehaviour
{
    public abstract bool IsVideoAdReady();
    public abstract bool IsInterstitialAdReady();
    public abstract void ShowFreeCurrencyVideoAd(CurrencyType currency);
    public abstract void ShowSpeedupVictoryChestVideoAd(string chestID);
    public abstract void ShowUpgradeRewardVideoAd();
    public abstract void ShowAdditionalGiftVideoAd();
    public abstract void ShowFreeCardVideoAd();
    public abstract void ShowSummaryInterstitialAd();
}
