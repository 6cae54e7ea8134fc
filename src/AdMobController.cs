/*
 * Wraps the Google Mobile Ads SDK as an AdProvider with one interstitial and one rewarded video.
 * Awake initializes the SDK, subscribes to the shared rewarded video's events and loads the first
 * video. Update then retries the interstitial on a timer until both ads are loaded. A Show call
 * marks its ad as not loaded, records the placement in rewardType and shows the ad. The reward and
 * interstitial-close handlers set isRewarded, and the next Update reads rewardType to call the
 * matching AdsController method, then resets both fields.
 */
using System;
using UnityEngine;

public class AdMobController : AdProvider
{
    /// <summary>
    /// Placement of the ad being shown; Update reads it once isRewarded is set and then puts it
    /// back to none.
    /// </summary>
    private AdRewardType rewardType = AdRewardType.none;

    private string appId = "ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX";
    private string adInterstitialUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    private string adVideoUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";

    /// <summary>
    /// Replaced by a new instance on every RequestInterstitial call.
    /// </summary>
    private GoogleMobileAds.Api.InterstitialAd interstitialAd;
    private GoogleMobileAds.Api.RewardBasedVideoAd rewardedVideoAd;

    /// <summary>
    /// Set by each ad's OnAdLoaded handler and cleared by the Show methods before showing, so a
    /// shown ad is not reported ready again until a new one loads.
    /// </summary>
    private bool isVideoAdLoaded = false;
    private bool isInterstitialAdLoaded = false;

    /// <summary>
    /// Set by event handlers and consumed by the next Update that runs.
    /// </summary>
    private bool isRewarded = false;
    /// <summary>
    /// Time.time before which Update makes no refresh attempt; refreshRate is in seconds.
    /// </summary>
    private float nextUpdate = 0;
    private float refreshRate = 30f;

    private void Awake()
    {
        // Keeps this object, and the SDK subscriptions made below, across scene loads.
        DontDestroyOnLoad(this.gameObject);

        // Initialize Google Mob ADS
        GoogleMobileAds.Api.MobileAds.Initialize(appId);

        // Create event handlers for the rewarded video events
        rewardedVideoAd = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
        // This flag is the only load signal IsVideoAdReady checks.
        rewardedVideoAd.OnAdLoaded += (sender, args) =>
        {
            isVideoAdLoaded = true;
        };
        rewardedVideoAd.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Closing the video loads the next one, whether or not a reward was granted.
        rewardedVideoAd.OnAdClosed += (sender, args) =>
        {
            RequestRewardBasedVideo();
            NotificationCenter.Instance.OnServerRequesRecived();
        };
        // A failed load is retried at once, with no delay.
        rewardedVideoAd.OnAdFailedToLoad += (sender, args) =>
        {
            RequestRewardBasedVideo();
        };

        // Disabling the component stops Unity from calling Update in the Windows editor; the first
        // video is still requested below.
        enabled = !(Application.platform == RuntimePlatform.WindowsEditor);

        RequestRewardBasedVideo();
    }

    private void Update()
    {
        if (isRewarded)
        {
            // Cleared before dispatch, so each time the flag is set leads to one pass through the
            // switch.
            isRewarded = false;
            switch (rewardType)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                case AdRewardType.SpeedupVictoryChest:
#pragma warning restore CS0618 // Type or member is obsolete
                    AdsController.Instance.RequestChestSpeedup();
                    break;
#pragma warning disable CS0618 // Type or member is obsolete
                case AdRewardType.UpgradeRewardVideo:
#pragma warning restore CS0618 // Type or member is obsolete
                    AdsController.Instance.RequestUpgradeReward();
                    break;
#pragma warning disable CS0618 // Type or member is obsolete
                case AdRewardType.AdditionalGiftVideo:
#pragma warning restore CS0618 // Type or member is obsolete
                    AdsController.Instance.RequestAdditionalVictoryChestReward();
                    break;
#pragma warning disable CS0618 // Type or member is obsolete
                case AdRewardType.FreeCardVideo:
#pragma warning restore CS0618 // Type or member is obsolete
                    AdsController.Instance.RequestFreeCard();
                    break;
#pragma warning disable CS0618 // Type or member is obsolete
                case AdRewardType.SummaryInterstitial:
#pragma warning restore CS0618 // Type or member is obsolete
                    // The interstitial grants nothing; its close event is routed here so
                    // AdsController is notified and the used ad is released.
                    AdsController.Instance.OnSummaryInterstitialAdClose();
                    interstitialAd.Destroy();
                    break;
#pragma warning disable CS0618 // Type or member is obsolete
                case AdRewardType.FreeCoinsVideo:
#pragma warning restore CS0618 // Type or member is obsolete
                    // The currency video cases tell AdsController the ad closed before they grant
                    // coins or diamonds.
                    AdsController.Instance.OnAdClosed();
                    AdsController.Instance.RequestFreeCoinsReward();
                    break;
#pragma warning disable CS0618 // Type or member is obsolete
                case AdRewardType.FreeDiamondsVideo:
#pragma warning restore CS0618 // Type or member is obsolete
                    AdsController.Instance.OnAdClosed();
                    AdsController.Instance.RequestFreeDiamondsReward();
                    break;
                case AdRewardType.none:
                    break;
                default:
                    break;
            }
            // Reset so that a later isRewarded without a new Show call dispatches nothing.
            rewardType = AdRewardType.none;
        }

        // At most one attempt per refreshRate, and only while the video or the interstitial is not
        // ready. For example, an attempt at Time.time 10 blocks the next until after 40.
        if (Time.time > nextUpdate && !(IsVideoAdReady() && IsInterstitialAdReady()))
        {
            // Set before RefreshAd so the interval runs from this attempt. Because &&
            // short-circuits, the readiness checks and their analytics calls run only after the
            // interval has passed.
            nextUpdate = Time.time + refreshRate;
            RefreshAd();
        }
    }

    private void RefreshAd()
    {
        // Only the interstitial is re-requested here; the video is reloaded by its own close,
        // failure and reward handlers.
        if (!IsInterstitialAdReady())
            RequestInterstitial();

        // With both ads loaded there is nothing left to refresh, so Update is switched off.
        if (IsVideoAdReady() && IsInterstitialAdReady())
            enabled = false;
    }

    private void RequestInterstitial()
    {
        // Create an interstitial.
        interstitialAd = new GoogleMobileAds.Api.InterstitialAd(adInterstitialUnitId);
        // Register for ad events.
        interstitialAd.OnAdLoaded += (sender, args) =>
        {
            isInterstitialAdLoaded = true;
        };
        // Closing the interstitial goes through AdValidated, which sets isRewarded so Update runs
        // the SummaryInterstitial case.
        interstitialAd.OnAdClosed += AdValidated;
        GoogleMobileAds.Api.AdRequest request;
        // Non-production connection types register this device as a test device, so it is served
        // test ads.
        if(DevFlags.connectionType == ConnectionType.production)
        {
            request = new GoogleMobileAds.Api.AdRequest.Builder().Build();

        }
        else
        {
            request = new GoogleMobileAds.Api.AdRequest.Builder().AddTestDevice(SystemInfo.deviceUniqueIdentifier).Build();
        }  
        interstitialAd.LoadAd(request);
    }

    private void RequestRewardBasedVideo()
    {
        
        GoogleMobileAds.Api.AdRequest request;
        if (DevFlags.connectionType == ConnectionType.production)
        {
            request = new GoogleMobileAds.Api.AdRequest.Builder().Build();

        }
        else
        {
            request = new GoogleMobileAds.Api.AdRequest.Builder().AddTestDevice(SystemInfo.deviceUniqueIdentifier).Build();
        }

        // The shared video object takes the unit ID with each load request.
        rewardedVideoAd.LoadAd(request, adVideoUnitId);
    }

    public override bool IsInterstitialAdReady()
    {
        // Each true result also reports the ad network to AdsController, so this check has a side
        // effect.
        var canShow = interstitialAd != null && isInterstitialAdLoaded;
        if (canShow)
            AdsController.Instance.SetAnalitycsInfo("adMob", "adMob");
        return canShow;
    }

    public override bool IsVideoAdReady()
    {
        // As with the interstitial, a true result also reports analytics info.
        var canShow = rewardedVideoAd != null && isVideoAdLoaded;
        if (canShow)
            AdsController.Instance.SetAnalitycsInfo("adMob", "adMob");
        return canShow;
    }

    public override void ShowAdditionalGiftVideoAd()
    {
        if (IsVideoAdReady())
        {
            // Cleared before Show so that a second call cannot show the same ad; the flag returns
            // when the next video loads.
            isVideoAdLoaded = false;
#pragma warning disable CS0618 // Type or member is obsolete
            rewardType = AdRewardType.AdditionalGiftVideo;
#pragma warning restore CS0618 // Type or member is obsolete
            rewardedVideoAd.Show();

        }
    }

    public override void ShowFreeCardVideoAd()
    {
        if (IsVideoAdReady())
        {
            isVideoAdLoaded = false;
#pragma warning disable CS0618 // Type or member is obsolete
            rewardType = AdRewardType.FreeCardVideo;
#pragma warning restore CS0618 // Type or member is obsolete
            rewardedVideoAd.Show();

        }
    }

    public override void ShowSpeedupVictoryChestVideoAd(string chestID)
    {
        if (IsVideoAdReady())
        {
            isVideoAdLoaded = false;
#pragma warning disable CS0618 // Type or member is obsolete
            rewardType = AdRewardType.SpeedupVictoryChest;
#pragma warning restore CS0618 // Type or member is obsolete
            rewardedVideoAd.Show();
        }
    }

    public override void ShowUpgradeRewardVideoAd()
    {
        if (IsVideoAdReady())
        {
            isVideoAdLoaded = false;
#pragma warning disable CS0618 // Type or member is obsolete
            rewardType = AdRewardType.UpgradeRewardVideo;
#pragma warning restore CS0618 // Type or member is obsolete
            rewardedVideoAd.Show();
        }
    }

    public override void ShowSummaryInterstitialAd()
    {
        if (IsInterstitialAdReady())
        {
            isInterstitialAdLoaded = false;
#pragma warning disable CS0618 // Type or member is obsolete
            // SummaryInterstitial makes Update notify AdsController and destroy this ad after it
            // closes.
            rewardType = AdRewardType.SummaryInterstitial;
#pragma warning restore CS0618 // Type or member is obsolete
            interstitialAd.Show();
        }
    }

    public override void ShowFreeCurrencyVideoAd(CurrencyType currency)
    {
        if (IsVideoAdReady())
        {
            isVideoAdLoaded = false;
            // A currency other than coins or diamonds leaves rewardType unchanged, but the video
            // is still shown.
            if (currency == CurrencyType.coins)
#pragma warning disable CS0618 // Type or member is obsolete
                rewardType = AdRewardType.FreeCoinsVideo;
#pragma warning restore CS0618 // Type or member is obsolete
            else if (currency == CurrencyType.diamonds)
#pragma warning disable CS0618 // Type or member is obsolete
                rewardType = AdRewardType.FreeDiamondsVideo;
#pragma warning restore CS0618 // Type or member is obsolete
            rewardedVideoAd.Show();
        }
    }

    /// <summary>
    /// Runs when an interstitial closes and, like a video reward, passes the rest of the work to
    /// Update through isRewarded.
    /// </summary>
    private void AdValidated(object sender, EventArgs args)
    {
        Debug.Log("AdValidated!");
        NotificationCenter.Instance.OnServerRequesRecived();
        isRewarded = true;
    }

    public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
    {
        Debug.Log("got reward admob");
        // Update dispatches the reward by rewardType. A new video is requested here at once, and
        // the close handler requests another.
        isRewarded = true;
        RequestRewardBasedVideo();
    }

    private void OnDestroy()
    {
        // Only the interstitial is destroyed; the video object is the SDK's shared instance.
        if(interstitialAd != null)
            interstitialAd.Destroy();
    }
}
