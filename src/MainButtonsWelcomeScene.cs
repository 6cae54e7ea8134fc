/*
 * Opens the settings panel and raises a popup-open event, but only while the welcome-scene
 * tutorial is not active. Clicks during the tutorial are ignored.
 */
using UnityEngine;

public class MainButtonsWelcomeScene : MonoBehaviour
{
	public MainButtonsWelcomeScene()
	{
	}

	public void OnSettingsButtonClicked()
	{
		if (!ProfileController.Instance.welcomeSceneTutorialActive)
		{
			NotificationCenter.Instance.OnPopupOpen();
			WelcomeUIReferences.Instance.settingsPanel.Open();
		}
	}
}
