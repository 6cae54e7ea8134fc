using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The ads hub, kept across scenes. It shows each ad through the first AdProvider that has one
/// ready; when the provider reports the ad watched, it hands the reward to the game's own code for
/// it: the chest speed-up to the gift box unlock, the summary bonus to the summary's coins.
/// </summary>
public class AdsController : MonoBehaviour
{
    private static AdsController instance;

    private string adPoint = string.Empty;
    private string adProvider = string.Empty;
    private string adSystem = string.Empty;
    private string freeCardItemID;
    private int freeCardAmount;

    public static AdsController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("AdsController").AddComponent<AdsController>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static bool IsVideoAdAvailable()
    {
        return GetProvider(false) != null;
    }

    private static AdProvider GetProvider(bool interstitial)
    {
        foreach (AdProvider provider in FindObjectsOfType<AdProvider>())
        {
            if (interstitial ? provider.IsInterstitialAdReady() : provider.IsVideoAdReady())
            {
                return provider;
            }
        }
        return null;
    }

    /// <summary>
    /// The providers report who serves the ad they have ready; it goes with the watch events.
    /// </summary>
    public void SetAnalitycsInfo(string provider, string system)
    {
        adProvider = provider;
        adSystem = system;
    }

    public void ShowFreeCurrencyVideoAd(AdsButton button, CurrencyType currency)
    {
        ShowVideoAd("free_" + currency, provider => provider.ShowFreeCurrencyVideoAd(currency));
    }

    public void SetFreeCardParams(string itemID, int amount)
    {
        freeCardItemID = itemID;
        freeCardAmount = amount;
    }

    public void ShowFreeCardVideoAd()
    {
        ShowVideoAd("free_card", provider => provider.ShowFreeCardVideoAd());
    }

    public void ShowAdditionalGiftVideoAd()
    {
        ShowVideoAd("additional_gift", provider => provider.ShowAdditionalGiftVideoAd());
    }

    public void ShowUpgradeRewardVideoAd()
    {
        ShowVideoAd("summary_bonus", provider => provider.ShowUpgradeRewardVideoAd());
    }

    public void ShowSpeedUpVictoryChestVideoAd(string chestID)
    {
        ShowVideoAd("chest_speedup", provider => provider.ShowSpeedupVictoryChestVideoAd(chestID));
    }

    private void ShowVideoAd(string point, Action<AdProvider> show)
    {
        AdProvider provider = GetProvider(false);
        if (provider == null)
        {
            return;
        }
        adPoint = point;
        AnalyticsEvent.StartWatchingAd(adPoint, adProvider, adSystem);
        show(provider);
    }

    /// <summary>
    /// The only way from the summary back to the welcome scene: through an interstitial when one is
    /// due, allowed and ready, else at once.
    /// </summary>
    public void TryToShowSummaryInterstitialAd()
    {
        AdProvider provider = GetProvider(true);
        if (provider != null && InterstitialManager.IsInterstitialDue && FeatureStatusConfig.featuresStatusConfig.allowSummaryInterstitials
            && !ProfileController.Instance.playerProfile.noInterstitialAds)
        {
            adPoint = "summary_interstitial";
            AnalyticsEvent.StartWatchingAd(adPoint, adProvider, adSystem);
            provider.ShowSummaryInterstitialAd();
        }
        else
        {
            SceneManager.LoadScene("WelcomeScene");
        }
    }

    public void OnSummaryInterstitialAdClose()
    {
        OnAdClosed();
        InterstitialManager.Reset();
        SceneManager.LoadScene("WelcomeScene");
    }

    /// <summary>
    /// The ad was watched to its end: the notification that the next ad is ready is scheduled.
    /// </summary>
    public void OnAdClosed()
    {
        AnalyticsEvent.FinishWatchingAd(adPoint, adProvider, adSystem);
        LocalNotifications.Instance.OnAdWatched();
    }

    public void RequestFreeCoinsReward()
    {
        NoRoute("free coins");
    }

    public void RequestFreeDiamondsReward()
    {
        NoRoute("free diamonds");
    }

    /// <summary>
    /// Asks again to unlock the box whose popup was open, through the game's own unlock request; its answer (the box
    /// with the seconds left) restarts the countdown from there.
    /// </summary>
    public void RequestChestSpeedup()
    {
        GiftController.Instance.SendStartGiftBoxTimeoutRequest(GiftController.Instance.GetCurrentlySelectedGiftBoxId());
    }

    /// <summary>
    /// The summary bonus: its share of the match's victory coins flies in on the summary screen.
    /// </summary>
    public void RequestUpgradeReward()
    {
        SummaryUIReferences.Instance.summaryUI.SpawnCoins(ProfileController.Instance.progressResult.coin * AdsMonetizationConfig.percentageBonusOnSummaryScreen / 100);
    }

    public void RequestAdditionalVictoryChestReward()
    {
        NoRoute("an additional gift for the chest " + GiftController.Instance.GetCurrentChestHistoryUuid());
    }

    public void RequestFreeCard()
    {
        NoRoute(string.Format("the free card {0} x{1}", freeCardItemID, freeCardAmount));
    }

    /// <summary>
    /// The game names no server request for this reward, so it is not given.
    /// </summary>
    private void NoRoute(string reward)
    {
        Debug.LogWarning("[Ads] no request gives " + reward);
    }
}
