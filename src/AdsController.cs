using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The ads hub, kept across scenes. It shows each ad through the first AdProvider that has one
/// ready; when the provider reports the ad watched, it hands the reward to the game's own code for
/// it: the chest speed-up to the gift box unlock; the others are asked of the server in one ad
/// reward request, and what it grants is shown where the game shows it.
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

    /// <summary>
    /// The free currency of the shop's ad segment; the header shows the new totals.
    /// </summary>
    public void RequestFreeCoinsReward()
    {
        RequestAdReward("coins", null, result => ProfileController.Instance.GetProfile());
    }

    public void RequestFreeDiamondsReward()
    {
        RequestAdReward("diamonds", null, result => ProfileController.Instance.GetProfile());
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
    /// The summary bonus: its share of the match's victory coins is granted, the profile's coins
    /// take the new total, then the coins fly in on the summary screen and its counter climbs to it.
    /// </summary>
    public void RequestUpgradeReward()
    {
        RequestAdReward("summary-bonus", null, result =>
        {
            ProfileController.Instance.playerProfile.coins = result.profile.coins;
            SummaryUIReferences.Instance.summaryUI.SpawnCoins(ProfileController.Instance.progressResult.coin * AdsMonetizationConfig.percentageBonusOnSummaryScreen / 100);
        });
    }

    /// <summary>
    /// One more gift for the victory chest just opened, shown in the chest screen.
    /// </summary>
    public void RequestAdditionalVictoryChestReward()
    {
        Hashtable hash = new Hashtable();
        hash["historyUuid"] = GiftController.Instance.GetCurrentChestHistoryUuid();
        RequestAdReward("additional-gift", hash, result =>
        {
            ProfileController.Instance.UpdateBoxesInfo(new OpenBoxResponse { data = result });
            WelcomeUIReferences.Instance.rewardUI.SetGiftsToShow(new List<Gift>(result.gifts));
            WelcomeUIReferences.Instance.rewardUI.DisplayContent(RewardUI.ADDITIONAL);
        });
    }

    /// <summary>
    /// The duplicate offer's cards, free; its popup plays the purchase as for bought cards.
    /// </summary>
    public void RequestFreeCard()
    {
        Hashtable hash = new Hashtable();
        hash["itemId"] = freeCardItemID;
        hash["quantity"] = freeCardAmount;
        RequestAdReward("card", hash, result =>
        {
            ProfileController.Instance.GetProfile();
            WelcomeUIReferences.Instance.shopUI.PlaySimplePopupAnimation();
        });
    }

    /// <summary>
    /// Asks the server for an ad's reward; its answer has the gifts, the profile after them and
    /// their history entry, which is cleared as for the other gifts. A refusal grants nothing.
    /// </summary>
    private void RequestAdReward(string reward, Hashtable hash, Action<OpenBoxResult> onGranted)
    {
        HttpHelper.Instance.Request(Method.post, string.Format("profile/{0}/ad-reward/{1}", CognitoIdManager.Instance.GetCognitoId(), reward), response =>
        {
            OpenBoxResponse openBoxResponse = JsonConvert.DeserializeObject<OpenBoxResponse>(response);
            if (openBoxResponse == null || openBoxResponse.error != null)
            {
                Debug.LogError("[Ads] " + reward + " not granted: " + response);
                return;
            }
            HttpHelper.Instance.Request(Method.delete, string.Format("{0}/gifts-history/{1}", CurrentPlayer.Instance.GetCognitoId(), openBoxResponse.data.historyUuid), s => { }, s => { }, false);
            PlayerPrefs.SetInt(openBoxResponse.data.historyUuid, 1);
            onGranted(openBoxResponse.data);
        }, failure => Debug.LogError("[Ads] " + reward + " request failed: " + failure), true, hash);
    }
}
