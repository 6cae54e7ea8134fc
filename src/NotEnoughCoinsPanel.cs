/*
 * Shows or hides itself with Open and Close. OpenShop closes the panel, switches to the shop with
 * a callback that focuses the coins segment, and then moves the paged view to page 1.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class NotEnoughCoinsPanel : MonoBehaviour
{
	public AnimationClip blurAnimation;

	public NotEnoughCoinsPanel()
	{
	}

	public void Open()
	{
		base.gameObject.SetActive(true);
	}

	public void Close()
	{
		base.gameObject.SetActive(false);
	}

	public void OpenShop()
	{
		this.Close();
		UnityEvent unityEvent = new UnityEvent();
		unityEvent.RemoveAllListeners();
		// The callback runs inside SwapToShop's handling and scrolls the shop to its coins
		// segment, animated.
		unityEvent.AddListener(delegate()
		{
			WelcomeUIReferences.Instance.shopUI.contentScroller.FocusOnSegment(ShopContentSegmentType.coins, true);
		});
		WelcomeScreenNavigation.Instance.SwapToShop(unityEvent);
		// A failure in SetCurrentPage is logged instead of propagated, so the shop swap above is
		// not undone.
		try
		{
			WelcomeUIReferences.Instance.pagedRect.SetCurrentPage(1, true);
		}
		catch (Exception ex)
		{
			Debug.Log("Exception in swap: " + ex.Message);
		}
	}
}
