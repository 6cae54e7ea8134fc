/*
 * Shows a localized offer popup that lets the player watch a video ad for an extra gift. When
 * opened, it registers itself with PopupManager along with ClosePopup as its close action.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class AdditionalRewardPopupController : MonoBehaviour
{
	private void Awake()
	{
		Localization.SetLocalizedString(this.titleText, "Rewards/free_reward", "Get a free Reward!");
		Localization.SetLocalizedString(this.watchButtonText, "Rewards/watch_ad_short", "Watch AD");
	}

	public void SetPopupActive(bool setActive)
	{
		base.gameObject.SetActive(setActive);
	}

	public void ShowPopup()
	{
		this.SetPopupActive(true);
		PopupManager.AddOpenPopup(base.gameObject, new UnityAction(this.ClosePopup));
	}

	public void ClosePopup()
	{
		this.SetPopupActive(false);
	}

	public void OnAdditionalRewardButton()
	{
		if (AdsController.IsVideoAdAvailable())
		{
			// The popup is hidden before the ad starts. When no ad is ready it stays open and a
			// floating notice appears over it instead.
			this.ClosePopup();
			AdsController.Instance.ShowAdditionalGiftVideoAd();
		}
		else
		{
			NotificationCenter.Instance.OnFloatingText(base.transform, Localization.GetLocalizedString("ad_loading_1", "AD IS NOT READY \nCHECK SOON."), 60f, 1f);
		}
	}

	[SerializeField]
	private TextMeshProUGUI titleText;

	[SerializeField]
	private TextMeshProUGUI watchButtonText;
}
