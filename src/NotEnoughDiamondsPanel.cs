/*
 * Shows a panel saying the player lacks coins or diamonds and offers a way into the shop. Open
 * picks the currency and removes the unused option from localized texts that carry both as
 * "[COINS][DIAMONDS]". It stores that choice so OpenShop can later scroll the shop to the matching
 * segment.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class NotEnoughDiamondsPanel : UnityEngine.MonoBehaviour
{
    [SerializeField] TextMeshProUGUI TitleText;
    [SerializeField] TextMeshProUGUI InfoText;

    [SerializeField]
    AnimationClip blurAnimation;

    private bool diamondsNeeded;

    public void Open(string itemCurrency)
    {
        gameObject.SetActive(true);
        // Case-sensitive exact match; any other value, null included, selects coins.
        diamondsNeeded = string.Compare(itemCurrency, "diamonds") == 0;
        

        string title = Localization.GetLocalizedString("Shop/not_enough", "NOT ENOUGH [COINS][DIAMONDS]");
        string desc = Localization.GetLocalizedString("Shop/short", "SHORT ON [COINS][DIAMONDS]? GET SOME MORE IN THE SHOP!");
        
        //remove brackets based on the diamond
        title = RemoveBracket(title, diamondsNeeded);
        desc = RemoveBracket(desc, diamondsNeeded);

        TitleText.text = title;
        InfoText.text = desc;
    }

    /// <summary>
    /// Expects exactly two bracketed options written as [first][second]. With "NOT ENOUGH
    /// [COINS][DIAMONDS]" and first true, the span from the first to the last '[' is cut, leaving
    /// "NOT ENOUGH DIAMONDS]", and then the stray ']' goes. With first false, "][DIAMONDS]" is cut
    /// and the '[' removed, giving "NOT ENOUGH COINS".
    /// </summary>
    string RemoveBracket(string s, bool first) {
        int start = 0;
        int end = 0;
        if (first) {
            start = s.IndexOf('[');
            end = s.LastIndexOf('[');
        } else
        {
            start = s.IndexOf(']');
            end = s.LastIndexOf(']');
        }
        s = s.Remove(start, end - start + 1);
        if (first) s = s.Remove(s.IndexOf(']'), 1);
        else
        {
            int st = s.IndexOf('[');
            s = s.Remove(st, 1);
        }
        return s;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
    public void OpenShop()
    {
        Close();
        UnityEngine.Events.UnityEvent OnItemSegmentsLoaded = new UnityEngine.Events.UnityEvent();
        OnItemSegmentsLoaded.RemoveAllListeners();
        // The listener captures this value, so the focus uses the currency chosen at the last
        // Open.
        ShopContentSegmentType chosenType = diamondsNeeded ? ShopContentSegmentType.DIAMONDS : ShopContentSegmentType.COINS;
        OnItemSegmentsLoaded.AddListener(() =>
        {
            WelcomeUIReferences.Instance.shopUI.contentScroller.FocusOnSegment(chosenType);
        });

        WelcomeScreenNavigation.Instance.SwapToShop(OnItemSegmentsLoaded);

        // A failure here is only logged, so the shop swap above still stands.
        try
        {
            WelcomeUIReferences.Instance.pagedRect.SetCurrentPage(1);
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception in swap: " + e.Message);
        }
    }
    public void WatchAd()
    {
        Close();
    }

}
