/*
 * A popup that offers a video ad to raise the match reward, showing the bonus percentage from the
 * ads config. ShowPopup fills in the amount, opens the popup and registers ClosePopup with
 * PopupManager. The ad button closes the popup and plays the ad only when one is ready; otherwise
 * it shows a floating notice.
 */
using TMPro;
using UnityEngine;

public class EnlargeRewardPopupController : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI amountText;

	[SerializeField, Header("Static Text")]
	private TextMeshProUGUI popupTitleText;
	[SerializeField]
	private TextMeshProUGUI rewardLabelText;
	[SerializeField]
	private TextMeshProUGUI watchAdButtonText;

	/// <summary>
	/// Static labels are localized once, each with an English fallback.
	/// </summary>
	public void Awake() {
		popupTitleText.text = Localization.GetLocalizedString("Rewards/free_coins", "Get free coins!");
		rewardLabelText.text = Localization.GetLocalizedString("Rewards/reward", "reward");
		watchAdButtonText.text = Localization.GetLocalizedString("Rewards/watch_ad_short", "Watch AD");
	}

	public void SetPopupActive(bool setActive) {
		gameObject.SetActive(setActive);
	}

	public void ShowPopup() {
		SetRewardAmount();
		SetPopupActive(true);
		PopupManager.AddOpenPopup(gameObject, ClosePopup);
	}

	public void ClosePopup() {
		SetPopupActive(false);
		// Closing turns the summary screen's welcome button back on, whether the user dismissed
		// the popup or chose the ad.
		SummaryUIReferences.Instance.goToWelcomeButton.SetButtonActive(true);
	}

	public void OnEnlargeRewardButton() {
        if (AdsController.IsVideoAdAvailable()) {
            ClosePopup();
            AdsController.Instance.ShowUpgradeRewardVideoAd();
        }
        else {
            NotificationCenter.Instance.OnFloatingText(transform, Localization.GetLocalizedString("ad_loading_1", "AD IS NOT READY \nCHECK SOON."));
        }
    }

	private void SetRewardAmount() {
		// Prefixes a plus sign and adds a percent sign to the configured bonus, e.g. 50 becomes
		// "+50%".
		amountText.text = string.Format("+{0}%", Localization.GetLocalizedNumber(AdsMonetizationConfig.percentageBonusOnSummaryScreen));
	}

}
