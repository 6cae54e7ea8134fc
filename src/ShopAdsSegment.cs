/*
 * Drives the shop's ads segment: a paid remove-ads item and a free-diamonds-for-video item that
 * swaps with a "claimed" item during a cooldown. Awake localizes the static labels and caches the
 * drag pass-through components, so it must run before Create. Create wires those components to the
 * shop, waits for in-app purchasing to initialize and then decides the state. Readiness comes from
 * a cooldown read from remote settings and the last watch time kept in PlayerPrefs; while not
 * ready, a once-a-second coroutine shows the time left and swaps the items back when it reaches
 * zero. A profile event hook blocks the remove-ads item once the profile reports ads removed.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleUI;
using TMPro;
using UI.Pagination;
using UnityEngine;
using UnityEngine.Purchasing;

public class ShopAdsSegment : MonoBehaviour
{
    [SerializeField]
    private Transform removeAdItem;
    [SerializeField]
    private Transform getDiamondsItem;
    [SerializeField]
    private Transform diamondsClaimedItem;
    [SerializeField]
    private ProductScriptableObject removeAdsScriptable;
    [SerializeField]
    private TextMeshProUGUI labelText;
    [SerializeField]
    private TextMeshProUGUI timerText;
    [SerializeField]
    private UnityEngine.UI.Image headerBackground;
    /// <summary>
    /// Built in Create from the scriptable's product id and handed to the purchase call in
    /// PurchaseAdBlock.
    /// </summary>
    private ShopItemConfig removeAdsConfig;
    private const string DIAMONDS_FOR_ADS_COOLDOWN = "lobby.diamonds-for-ad.cooldown";
    /// <summary>
    /// Timestamp of the last diamonds video, in the same units as
    /// TimeHelper.GetCurrentUtcTimeStamp. It stays 0 when nothing is stored, which makes the ad
    /// ready at once.
    /// </summary>
    private int lastWatchedAdForDiamonds = 0;
    private const string LAST_WATCHED_AD_KEY = "lastWatchedAdForDiamonds";
    private const string SHOP_ADS_SEGMENT_KEY = "lobby.ads-segment.config";
    private bool adsDisabled = false;
    private bool adReady = false;
    #region Static Texts
    [Header("Static Texts")]
    [SerializeField]
    private TextMeshProUGUI removeAdsText;
    [SerializeField]
    private TextMeshProUGUI getFreeDiamondsText;
    [SerializeField]
    private TextMeshProUGUI watchAdText;
    [SerializeField]
    private TextMeshProUGUI alreadyClaimedText;
    [SerializeField]
    private TextMeshProUGUI comeBackInText;
    #endregion
    private PassThroughDragEvents removeAdPassThrough;
    private PassThroughDragEvents getDiamondsPassThrough;
    private PassThroughDragEvents diamondsClaimedPassThrough;
    private string labelTextContent = "Ads";
    private string segmentID = "adsSegment";
    private string additionalTextContent = "Any purchase removes ads!";
    /// <summary>
    /// Default cooldown, replaced in Create when the remote setting exists.
    /// </summary>
    private int watchAdCooldown = 3600;//in seconds
    private void Awake()
    {
        Localization.SetLocalizedString(removeAdsText, "Shop/remove_ads", "REMOVE ADS!");
        Localization.SetLocalizedString(getFreeDiamondsText, "Shop/get_free_diamond", "Get Free Diamonds!");
        Localization.SetLocalizedString(watchAdText, "Rewards/watch_ad_short", "Watch AD");
        Localization.SetLocalizedString(alreadyClaimedText, "Shop/claimed", "ALREADY CLAIMED!");
        Localization.SetLocalizedString(comeBackInText, "Shop/come_later", "COME BACK IN:");

        removeAdPassThrough = removeAdItem.GetComponent<PassThroughDragEvents>();
        getDiamondsPassThrough = getDiamondsItem.GetComponent<PassThroughDragEvents>();
        diamondsClaimedPassThrough = diamondsClaimedItem.GetComponent<PassThroughDragEvents>();
    }

    private void OnDestroy()
    {
        // Covers the case where Create subscribed but the profile never flipped the flag; removing
        // a handler that is not attached does nothing.
        NotificationCenter.Instance.ProfileReceivedMessageEvent -= CheckIfAdsButtonShouldBeDisabled;
    }

    /// <summary>
    /// Runs on each profile message until the profile first reports no interstitial ads. It then
    /// refreshes the items and unsubscribes itself, so the switch happens only once.
    /// </summary>
    private void CheckIfAdsButtonShouldBeDisabled()
    {
        if(!adsDisabled && ProfileController.Instance.playerProfile.noInterstitialAds)
        {
            adsDisabled = true;
            UpdateItems(adsDisabled, adReady);
            NotificationCenter.Instance.ProfileReceivedMessageEvent -= CheckIfAdsButtonShouldBeDisabled;
        }
    }

    public IEnumerator Create(ShopUI shopUI)
    {
        removeAdPassThrough.Targets = shopUI.eventPasstargets;
        removeAdPassThrough.Initialise();
        getDiamondsPassThrough.Targets = shopUI.eventPasstargets;
        getDiamondsPassThrough.Initialise();
        diamondsClaimedPassThrough.Targets = shopUI.eventPasstargets;
        diamondsClaimedPassThrough.Initialise();
        removeAdsConfig = new ShopItemConfig();
        removeAdsConfig.id = removeAdsScriptable.productID;
        
        Debug.LogError("CHANGE \"REMOVE ADS SCRIPTABLE\" TO PROPER OBJECT. CURRENTLY RANDOM IAP");
        // Price strings are read only after purchasing initializes, so the coroutine polls once
        // per frame until then.
        while (!IAPController.Initialized)
        {
            yield return new WaitForEndOfFrame();
        }
        
        string price = IAPController.GetProductPriceString(removeAdsScriptable.productID);
        removeAdItem.GetComponent<ShopItem>().SetPriceString(price);
        headerBackground.SetImageSpriteSecure(WelcomeGraphicsConfig.ui.GetSprite("horizontal_badge_9slice_diamonds"));
        
        Localization.SetLocalizedString(labelText, "Shop/ads_segment", labelTextContent);
        Localization.SetLocalizedString(timerText, "Shop/any_purchase", additionalTextContent);
        
        SingleConfig cooldownConfig = MatchupFriendsSettings.GetParameter(DIAMONDS_FOR_ADS_COOLDOWN);

        if(cooldownConfig != null)
        {
            // int.Parse throws on a non-integer value, which ends the coroutine before the items
            // are updated.
            watchAdCooldown = int.Parse(cooldownConfig.value.ToString());
        }

        if (PlayerPrefs.HasKey(LAST_WATCHED_AD_KEY))
        {
            lastWatchedAdForDiamonds = PlayerPrefs.GetInt(LAST_WATCHED_AD_KEY);
           
        }

        // Ready when the cooldown has passed. With last watch 1000, cooldown 3600 and now 2000,
        // the result is 1000 + 3600 - 2000 = 2600, so the ad is not ready and the countdown
        // starts. With now 4600 the result is 0 and the ad is ready.
        adReady = lastWatchedAdForDiamonds + watchAdCooldown - TimeHelper.GetCurrentUtcTimeStamp() <= 0;
        adsDisabled = ProfileController.Instance.playerProfile.noInterstitialAds;

        // Subscribes only while ads are on, because the handler exists just to catch the change to
        // disabled.
        if (!adsDisabled)
        {
            NotificationCenter.Instance.ProfileReceivedMessageEvent += CheckIfAdsButtonShouldBeDisabled;
        }

        UpdateItems(adsDisabled, adReady);
        
        if (!adReady)
        {
            StartCoroutine(CountdownToAd());
        }
    }
    
    /// <summary>
    /// The parameters shadow the fields, so callers pass the current state. The remove-ads item
    /// gets adsDisabled as its blocked flag, with a fixed label.
    /// </summary>
    public void UpdateItems(bool adsDisabled, bool adReady)
    {
        UpdateDiamondsForAd(adReady);
        removeAdItem.GetComponent<ShopItem>().SetBlockedStatus(adsDisabled,false,"DISABLED");
    }
    public void UpdateDiamondsForAd(bool adReady)
    {
        getDiamondsItem.gameObject.SetActive(adReady);
        diamondsClaimedItem.gameObject.SetActive(!adReady);
    }

    /// <summary>
    /// The ready time is fixed when the coroutine starts, so a later watch needs a new coroutine,
    /// as WatchAdsForDiamonds starts. The local flag is separate from the field adReady.
    /// </summary>
    private IEnumerator CountdownToAd()
    {
        bool adReady = false;
        int adReadyAt = lastWatchedAdForDiamonds + watchAdCooldown;
        
        while (!adReady)
        {
            int timeLeft = adReadyAt - TimeHelper.GetCurrentUtcTimeStamp();
            
            if(timeLeft <= 0)
            {
                adReady = true;
            }
            else
            {
                // Rewrites the claimed item's text each second with the time left, in two time
                // units.
                diamondsClaimedItem.GetComponent<ShopItem>().SetBlockedStatus(true,true, Localization.GetLocalizedTime(TimeHelper.TimeToString(timeLeft, TimeHelper.TimeStringFormat.twoTimeUnits)));

            }
            yield return new WaitForSeconds(1);
        }

        UpdateDiamondsForAd(true);
    }
    public void PurchaseAdBlock()
    {
        IAPController.InitiatePurchase(removeAdsConfig);
    }
    /// <summary>
    /// Runs only when a video is available: it requests the video and stamps the current time both
    /// in memory and in PlayerPrefs, so the cooldown survives restarts. It then shows the claimed
    /// item and restarts the countdown from the new time. Otherwise it shows a floating "not ready"
    /// text.
    /// </summary>
    public void WatchAdsForDiamonds()
    {
        if (AdsController.IsVideoAdAvailable()) {
            GetComponentInChildren<AdsButton>().RequestFreeCurrencyVideoAd();
            lastWatchedAdForDiamonds = TimeHelper.GetCurrentUtcTimeStamp();
            PlayerPrefs.SetInt(LAST_WATCHED_AD_KEY, lastWatchedAdForDiamonds);
            UpdateDiamondsForAd(false);
            StartCoroutine(CountdownToAd());
        }
        else
        {
            NotificationCenter.Instance.OnFloatingText(transform, Localization.GetLocalizedString("ad_loading_1", "AD IS NOT READY \nCHECK SOON."), 60f);
        }
    }
    public void OnAdUnavailable()
    {
        Debug.LogError("AD UNAVAILABLE");
    }
}

public class ShopAdsSegmentConfig
{
    public string segmentTitle;
    public string segmentSubTitle;
}
