/*
 * Handles the welcome screen's avatar and gift buttons: each plays a sound, raises OnPopupOpen,
 * then opens its own popup. A PopupOpen subscription, held between Awake and OnDestroy, hides the
 * profile popup and closes settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class WelcomePanelController : MonoBehaviour
{
    public Button playButton;

	#region Public Functions.

	public void Awake()
	{
		NotificationCenter.Instance.PopupOpen += CloseAllPopUps;
	}

	public void OnDestroy()
	{
		NotificationCenter.Instance.PopupOpen -= CloseAllPopUps;
	}

	public void OnAvatarClicked()
	{
		AudioMgr.instance.PlayButtonSting();

		// OnPopupOpen is raised before the popup opens. If it fires PopupOpen, CloseAllPopUps runs
		// first and does not hide the popup opened afterwards.
		NotificationCenter.Instance.OnPopupOpen ();
		WelcomeUIReferences.Instance.profilePopUp.PopUp ();
	}

	public void OnLoginAwardClicked()
	{
		AudioMgr.instance.PlayButtonSting();

		// Both gift buttons turn on the gift controller's unclickable field before opening their
		// box.
		GiftController.Instance.UnclickableFieldSetActiveValue(true);
		NotificationCenter.Instance.OnPopupOpen ();
		WelcomeUIReferences.Instance.rewardUI.OpenDailyGiftBoxButton ();
	}

	public void OnMemoryBoxClicked()
	{
		AudioMgr.instance.PlayButtonSting();

		GiftController.Instance.UnclickableFieldSetActiveValue(true);
		NotificationCenter.Instance.OnPopupOpen ();
		WelcomeUIReferences.Instance.rewardUI.OpenMemoriesGiftBoxButton ();
	}

	#endregion

	#region Private Functions.

	private void CloseAllPopUps()
	{
		WelcomeUIReferences.Instance.profilePopUp.Hide ();
		WelcomeUIReferences.Instance.settingsPanel.Close ();
	}

	#endregion


}
