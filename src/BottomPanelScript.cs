/*
 * Handles the bottom navigation bar of the welcome screen, turning button presses into page
 * changes on the shared paged rect. Every public action checks the clickable flag, which other
 * code toggles with SetClickableFalse/SetClickableTrue. Swap uses button index i to select page i
 * + 1. If the paged rect is disabled, a blur fade plays while the screen jumps instantly to the
 * main view and the page. Otherwise it scrolls to the page directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class BottomPanelScript : MonoBehaviour
{
    public TextMeshProUGUI text;
    public Transform bottomPanel;
    /// <summary>
    /// Only its length is read, to know how long the blur overlay must stay visible.
    /// </summary>
    public AnimationClip blurAnimation;

    bool clickable = true;

    public void SetClickableFalse()
    {
        Debug.Log("Setting clickable false");
        clickable = false;
    }

    public void SetClickableTrue()
    {
        Debug.Log("Setting clickable true");
        clickable = true;
    }

    /// <summary>
    /// Returns to the main view with the navigation's normal animation, then sets the page once
    /// that transition has had time to finish.
    /// </summary>
    private void SwapFromMatchmakingWithoutFade(int i)
    {
        WelcomeScreenNavigation.Instance.SwapToMain();

        StartCoroutine(SwapCoroutine(i, WelcomeScreenNavigation.Instance.swapSpeed));
    }

    private void SwapFromMatchmakingWithFade(int i)
    {
        WelcomeUIReferences.Instance.WelcomeSceneBlurUI.gameObject.SetActive(true);
        WelcomeUIReferences.Instance.WelcomeSceneBlurUI.transform.GetComponent<Animator>().SetTrigger("BlurFade");

        float time = blurAnimation.length;
        StartCoroutine(FadeCoroutine(time, i));
    }

    /// <summary>
    /// Waits 0.2 s into the blur before swapping so the jump is hidden, then keeps the overlay up
    /// for the full clip length before hiding it.
    /// </summary>
    IEnumerator FadeCoroutine(float time, int i)
    {
        yield return new WaitForSeconds(0.2f);

        WelcomeScreenNavigation.Instance.SwapToMainInstant();

        // Speed 1000 gives a wait of 1/1000 × 1.2 = 0.0012 s, so the page is set almost at once
        // and without animation.
        StartCoroutine(SwapCoroutineInstant(i, 1000f));

        yield return new WaitForSeconds(time);

        WelcomeUIReferences.Instance.WelcomeSceneBlurUI.gameObject.SetActive(false);
    }

    IEnumerator SwapCoroutine(int i, float speed)
    {
        // The wait is 1.2 times one transition period; with swapSpeed 2 it is 0.5 × 1.2 = 0.6 s.
        yield return new WaitForSeconds(1f / speed * 1.2f);

        WelcomeUIReferences.Instance.pagedRect.SetCurrentPage(i, false);
    }

    IEnumerator SwapCoroutineInstant(int i, float speed)
    {
        yield return new WaitForSeconds(1f / speed * 1.2f);

        WelcomeUIReferences.Instance.pagedRect.SetCurrentPage(i, true);
    }

    public void SwapLeft()
    {
        if (clickable)
        {
            // Fixed page indices 1 and 3 sit on either side of the page that button index 1
            // selects through Swap.
            WelcomeUIReferences.Instance.pagedRect.SetCurrentPage(1, false);
        }
    }

    public void SwapRight()
    {
        if (clickable)
        {
            WelcomeUIReferences.Instance.pagedRect.SetCurrentPage(3, false);
        }
    }

    public void ComingSoon()
    {
        if (clickable)
        {
            NotificationCenter.Instance.OnFloatingText(bottomPanel,"Shared/friends_coming_soon", 110f,1.0f);
        }
    }

    public void Swap(int i)
    {
        Debug.Log("Swap");
        if (clickable)
        {
            Debug.Log("CanSwap");
            AudioMgr.instance.PlayButtonSting();

            // A disabled paged rect is taken to mean the matchmaking view is showing, so the fade
            // path is used.
            if (!WelcomeUIReferences.Instance.pagedRect.enabled)
            {
                SwapFromMatchmakingWithFade(i + 1);
            }
            else
            {
                try
                {
                    // Any exception from the page change is only logged, so a bad index does not
                    // break the button handler.
                    WelcomeUIReferences.Instance.pagedRect.SetCurrentPage(i + 1, false);
                }
                catch(System.Exception e)
                {
                    Debug.Log("Exception in swap: " + e.Message);
                }
            }
        }
    }
}
