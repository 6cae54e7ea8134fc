/*
 * Button handler for a free-currency ad: records an ad request, then shows a video for
 * currencyType when one is available, and otherwise floats a localized not-ready message.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AdsButton : MonoBehaviour
{
    public CurrencyType currencyType;

    public void RequestFreeCurrencyVideoAd()
    {
        AnalyticsEvent.AdRequested();
        if (AdsController.IsVideoAdAvailable())
        {
            AdsController.Instance.ShowFreeCurrencyVideoAd(this, currencyType);
        }
        else
        {
            NotificationCenter.Instance.OnFloatingText(transform, Localization.GetLocalizedString("ad_loading_1", "AD IS NOT READY \nCHECK SOON."), 60);
        }
    }
}
