using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The ads hub, kept across scenes. It shows each ad through the first AdProvider that has one
/// ready; when the provider reports the ad watched, it asks the server for the reward (routes under
/// profile/{id}/ads/) and hands it to the screen that shows it.
/// </summary>
public class AdsController : MonoBehaviour
{
    private static AdsController instance;

    private string adPoint = string.Empty;
    private string adProvider = string.Empty;
    private string adSystem = string.Empty;
    private Transform currencyButton;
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
        currencyButton = button.transform;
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

    public void OnAdClosed()
    {
        AnalyticsEvent.FinishWatchingAd(adPoint, adProvider, adSystem);
    }

    public void RequestFreeCoinsReward()
    {
        RequestReward("coins", ShowCurrencyReward);
    }

    public void RequestFreeDiamondsReward()
    {
        RequestReward("diamonds", ShowCurrencyReward);
    }

    /// <summary>
    /// Speeds up the box whose popup was open; the server answers with the box and the seconds
    /// left, and the countdown goes on from there.
    /// </summary>
    public void RequestChestSpeedup()
    {
        string path = string.Format("profile/{0}/ads/giftbox/{1}/speedup", CognitoIdManager.Instance.GetCognitoId(), GiftController.Instance.GetCurrentlySelectedGiftBoxId());
        HttpHelper.Instance.Request(Method.post, path, response =>
        {
            GiftBoxUpdateResult result = JsonConvert.DeserializeObject<GiftBoxUpdateResult>(response);
            if (result.error != null)
            {
                Debug.LogError(result.error.message);
                return;
            }
            GiftBox box = result.data;
            box.date = TimeHelper.GetCurrentUtcTimeStamp() + box.timer;
            ProfileController.Instance.UpdateGiftboxInfo(result);
            GiftController.Instance.ownedGiftBoxes[box.index] = box;
            GiftController.Instance.timer.EnableTimer(box.id);
            WelcomeUIReferences.Instance.rewardUI.RefreshSlotGiftBoxButtons();
        }, OnRequestFailed);
    }

    /// <summary>
    /// The summary bonus: the server adds its share of the match coins, which then fly in.
    /// </summary>
    public void RequestUpgradeReward()
    {
        RequestReward("summary-bonus", result => SummaryUIReferences.Instance.summaryUI.SpawnCoins(SumAmounts(result.gifts)));
    }

    public void RequestAdditionalVictoryChestReward()
    {
        RequestReward(string.Format("gifts-history/{0}/additional", GiftController.Instance.GetCurrentChestHistoryUuid()), result =>
        {
            WelcomeUIReferences.Instance.rewardUI.SetGiftsToShow(new System.Collections.Generic.List<Gift>(result.gifts));
            WelcomeUIReferences.Instance.rewardUI.DisplayContent(RewardUI.ADDITIONAL);
        });
    }

    /// <summary>
    /// The shop card offer set by SetFreeCardParams, given for the ad instead of its price.
    /// </summary>
    public void RequestFreeCard()
    {
        string path = string.Format("card/{0}/{1}", freeCardItemID, freeCardAmount);
        RequestReward(path, result =>
        {
            NotificationCenter.Instance.OnCardBought();
            WelcomeUIReferences.Instance.shopUI.PlayAdequateAnimation(new ReceivedItemsResponse { data = result }, PopupType.simple, freeCardItemID);
        });
    }

    private void ShowCurrencyReward(OpenBoxResult result)
    {
        if (currencyButton != null)
        {
            NotificationCenter.Instance.OnFloatingText(currencyButton, "+" + Localization.GetLocalizedNumber(SumAmounts(result.gifts)));
        }
    }

    /// <summary>
    /// Asks for an ad reward. Like every gift, it is recorded in the gifts history; as it is shown
    /// here, the entry is marked seen and deleted, and the profile is fetched for the new totals.
    /// </summary>
    private void RequestReward(string route, Action<OpenBoxResult> onReward)
    {
        string path = string.Format("profile/{0}/ads/{1}", CognitoIdManager.Instance.GetCognitoId(), route);
        HttpHelper.Instance.Request(Method.post, path, response =>
        {
            OpenBoxResponse reward = JsonConvert.DeserializeObject<OpenBoxResponse>(response);
            if (reward.error != null)
            {
                Debug.LogError(reward.error.message);
                return;
            }
            if (!string.IsNullOrEmpty(reward.data.historyUuid))
            {
                PlayerPrefs.SetInt(reward.data.historyUuid, 1);
                HttpHelper.Instance.Request(Method.delete, string.Format("{0}/gifts-history/{1}", CognitoIdManager.Instance.GetCognitoId(), reward.data.historyUuid), s => { }, s => { }, false);
            }
            ProfileController.Instance.GetProfile(false);
            onReward(reward.data);
        }, OnRequestFailed);
    }

    private static int SumAmounts(Gift[] gifts)
    {
        int sum = 0;
        foreach (Gift gift in gifts)
        {
            sum += gift.amount;
        }
        return sum;
    }

    private void OnRequestFailed(string message)
    {
        Debug.LogError("[Ads] reward request failed: " + message);
    }
}
