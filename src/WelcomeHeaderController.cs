/*
 * Forwards add-currency clicks to the shop scroller's segment focus and to the bottom panel's
 * Swap.
 */
using UnityEngine;

public class WelcomeHeaderController : MonoBehaviour
{
	#region Public Functions

	public void FocusOnAddCurrencyClicked(string str)
	{
		WelcomeUIReferences.Instance.shopUI.contentScroller.FocusOnSegment(str, true);
	}

	public void SwapOnAddCurrencyClicked(int i)
	{
		WelcomeUIReferences.Instance.bottomPanelScript.Swap(i);
	}

	#endregion
}
