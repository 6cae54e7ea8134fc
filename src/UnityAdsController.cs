using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// page: http://unityads.unity3d.com/help/Unity/Integration%20Guide%20Unity
/// <see cref="https://unityads.unity3d.com/help/unity/integration-guide-unity#7.+Connecting+Rewards"/>
/// </summary>
public class UnityAdsController : AdProvider
{
    /// <summary>
    /// Game id for UnityAds integration
    /// </summary>
    const string gameID = "YOUR_UNITY_ADS_GAME_ID";

    /// <summary>
    /// Placement ID used for both the readiness check and the show call, so both must name the same
    /// rewarded placement.
    /// </summary>
    const string rewardedVideoAdPlacementId = "rewardedVideo";

    UnityEngine.Events.UnityAction OnAdWatched;

    /// <summary>
    /// Initialization starts when the component starts; until the SDK reports ready, IsVideoAdReady
    /// returns false.
    /// </summary>
    void Start()
    {
        Advertisement.Initialize(gameID);
    }

    /// <summary>
    /// Besides answering, this records "unity" as the ad provider and system in AdsController, but
    /// only when an ad is ready, so the provider info comes from the last ready check.
    /// </summary>
    public override bool IsVideoAdReady()
    {
        bool response = Advertisement.IsReady(rewardedVideoAdPlacementId);

        if (response)
        {
            AdsController.Instance.SetAnalitycsInfo("unity", "unity");
        }

        return response;
    }

    public override bool IsInterstitialAdReady()
    {
        // interstitial ads not needed in current design
        bool response = false;

        if (response)
        {
            AdsController.Instance.SetAnalitycsInfo("unity", "unity");
        }

        return response;
    }

    /// <summary>
    /// If no ad is ready, only an error is logged and the callback never runs, so no reward is
    /// granted and AdsController.OnAdClosed is not called for this request.
    /// </summary>
    void ShowVideoAd(Action<ShowResult> resultCalback)
    {
        if (Advertisement.IsReady(rewardedVideoAdPlacementId))
        {
            ShowOptions options = new ShowOptions();
            // The SDK calls this callback once the ad ends, and passes Finished, Skipped or
            // Failed.
            options.resultCallback = resultCalback;

            Advertisement.Show(rewardedVideoAdPlacementId, options);
        }
        else
        {
            Debug.LogError("Ad not ready yet");
        }
    }

    void ShowInterstitialAd(Action<ShowResult> resultCalback)
    {
        // interstitial ads not needed in current design
    }

    /// <summary>
    /// Only coins and diamonds have a reward path; any other currency returns without showing an
    /// ad.
    /// </summary>
    public override void ShowFreeCurrencyVideoAd(CurrencyType currency)
    {
        System.Action<ShowResult> callback = null;

        switch (currency)
        {
            case CurrencyType.coins:
                {
                    callback = FreeCoinsVideoAdFinished;
                }
                break;
            case CurrencyType.diamonds:
                {
                    callback = FreeDiamondsVideoAdFinished;
                }
                break;
            default:
                {
                    return;
                }
        }

        ShowVideoAd(callback);
    }

    public override void ShowSpeedupVictoryChestVideoAd(string chestID)
    {
        ShowVideoAd(SpeedupVictoryChestVideoAdFinished);
    }

    public override void ShowUpgradeRewardVideoAd()
    {
        ShowVideoAd(UpgradeRewardVideoAdFinished);
    }

    public override void ShowAdditionalGiftVideoAd()
    {
        ShowVideoAd(AdditionalGiftVideoAdFinished);
    }

    public override void ShowFreeCardVideoAd()
    {
        ShowVideoAd(FreeCardVideoAdFinished);
    }

    public override void ShowSummaryInterstitialAd()
    {
    }

    /// <summary>
    /// The six result handlers share one pattern: only Finished grants the reward, and the reward
    /// request runs before OnAdClosed so the flow is closed after the grant is requested. Skipped
    /// and Failed grant nothing and do not call OnAdClosed.
    /// </summary>
    void FreeCoinsVideoAdFinished(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                {
                    //Reward the user for watching the ad to completion.
                    AdsController.Instance.RequestFreeCoinsReward();

                    //Notify adcontroller that the flow was completed
                    AdsController.Instance.OnAdClosed();
                }
                break;
            case ShowResult.Skipped:
                {
                    //Do not reward the user for skipping the ad.
                }
                break;
            case ShowResult.Failed:
                {
                }
                break;
        }
    }

    void FreeDiamondsVideoAdFinished(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                {
                    //Reward the user for watching the ad to completion.
                    AdsController.Instance.RequestFreeDiamondsReward();

                    //Notify adcontroller that the flow was completed
                    AdsController.Instance.OnAdClosed();
                }
                break;
            case ShowResult.Skipped:
                {
                    //Do not reward the user for skipping the ad.
                }
                break;
            case ShowResult.Failed:
                {
                }
                break;
        }
    }

    /// <summary>
    /// The chest to speed up is not passed through here; AdsController.RequestChestSpeedup decides
    /// which chest is affected.
    /// </summary>
    void SpeedupVictoryChestVideoAdFinished(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                {
                    //Reward the user for watching the ad to completion.
                    AdsController.Instance.RequestChestSpeedup();

                    //Notify adcontroller that the flow was completed
                    AdsController.Instance.OnAdClosed();
                }
                break;
            case ShowResult.Skipped:
                {
                    //Do not reward the user for skipping the ad.
                }
                break;
            case ShowResult.Failed:
                {
                }
                break;
        }
    }

    void UpgradeRewardVideoAdFinished(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                {
                    //Reward the user for watching the ad to completion.
                    AdsController.Instance.RequestUpgradeReward();

                    //Notify adcontroller that the flow was completed
                    AdsController.Instance.OnAdClosed();
                }
                break;
            case ShowResult.Skipped:
                {
                    //Do not reward the user for skipping the ad.
                }
                break;
            case ShowResult.Failed:
                {
                }
                break;
        }
    }

    void AdditionalGiftVideoAdFinished(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                {
                    //Reward the user for watching the ad to completion.
                    AdsController.Instance.RequestAdditionalVictoryChestReward();

                    //Notify adcontroller that the flow was completed
                    AdsController.Instance.OnAdClosed();
                }
                break;
            case ShowResult.Skipped:
                {
                    //Do not reward the user for skipping the ad.
                }
                break;
            case ShowResult.Failed:
                {
                }
                break;
        }
    }

    void FreeCardVideoAdFinished(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                {
                    //Reward the user for watching the ad to completion.
                    AdsController.Instance.RequestFreeCard();

                    //Notify adcontroller that the flow was completed
                    AdsController.Instance.OnAdClosed();
                }
                break;
            case ShowResult.Skipped:
                {
                    //Do not reward the user for skipping the ad.
                }
                break;
            case ShowResult.Failed:
                {
                }
                break;
        }
    }
}
