/*
 * Opens the shop focused on a chosen segment, diamonds by default. The focus runs as a callback
 * passed to the shop navigation, then the paged rect is moved to page 1 and enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class CurrencyButtonController : MonoBehaviour
{
    [SerializeField] private ShopContentSegmentType desiredSegment = ShopContentSegmentType.diamonds;

    public void FocusOnShopSegment()
    {
        UnityEvent enableShopEvent = new UnityEvent();
        enableShopEvent.RemoveAllListeners();
        // Queued as a callback so focusing waits until SwapToShop invokes it.
        enableShopEvent.AddListener(delegate {
            WelcomeUIReferences.Instance.shopUI.contentScroller.FocusOnSegment(desiredSegment, false);
        });

        WelcomeScreenNavigation.Instance.SwapToShop(enableShopEvent);

        try
        {
            // Any exception from the page change is only logged, so the shop swap above still
            // stands.
            WelcomeUIReferences.Instance.pagedRect.SetCurrentPage(1, false);
            WelcomeUIReferences.Instance.pagedRect.enabled = true;
        }
        catch (System.Exception e)
        {
            Debug.Log("Exception in swap: " + e.Message);
        }
    }
}
