/*
 * Drives the settings popup. Each time it is enabled it syncs the music and sound toggles with the
 * audio manager and fills its labels with localized text. While no config is held, it also starts
 * a coroutine that waits for remote settings and takes the privacy and terms links from a JSON
 * parameter. Open registers the panel with the popup manager, with Close as its dismiss callback.
 * The toggle handlers pass the new state to the audio manager and swap the toggle graphic by
 * sprite name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using TMPro;
using SimpleUI;
using UnityEngine.UI;

public class SettingsPanelUI : MonoBehaviour
{

	[SerializeField]
	private GameObject helpshiftButton;

	[SerializeField]
	private GameObject privacyPolicyButton;

	[SerializeField]
	private ToggleUI musicToggle;
	[SerializeField]
	private ToggleUI sfxToggle;

	[SerializeField]
	private UILoader musicUILoader;
	[SerializeField]
	private UILoader sfxUILoader;

	[SerializeField]
	private string toggleOnGrafics;
	[SerializeField]
	private string toggleOffGrafics;

	[Header("Texts")]
	[SerializeField]
	private TextMeshProUGUI settingsTitleText;
	[SerializeField]
	private TextMeshProUGUI laguageTitleText;
	[SerializeField]
	private TextMeshProUGUI settingsSoundText;		 
	[SerializeField]
	private TextMeshProUGUI settingsMusicText;		 
	[SerializeField]
	private TextMeshProUGUI settingsTermsOfServicesButtonText;		
	[SerializeField]
	private TextMeshProUGUI settingsPrivacyPolicyButtonText;		
	[SerializeField]
	private TextMeshProUGUI settingsLanguageButtonText;		
	[SerializeField]
	private TextMeshProUGUI settingsContactUsButtonText;			

	[SerializeField]
	private Vector3 privacyPolicyButtonCenterPosition = new Vector3(0,290,0);
	[SerializeField]
	private Vector3 privacyPolicyButtonBottomPosition = new Vector3(0,190,0);
	/// <summary>
	/// These defaults stay in use unless DownloadConfig finds the parameter and deserializes it to
	/// a non-null object.
	/// </summary>
	private string privacyPolicyUrl = "http://www.studio.example/privacypolicy";
	private string termsOfServicesUrl = "http://studio.example/termsofservices/";

	PrivacyPolicyConfig config;

	private void OnEnable()
	{
		SetMusicToggle ();
		SetSFXToggle ();

		Localization.SetLocalizedString ( settingsTitleText , "Shared/settings" , "Settings" );
		Localization.SetLocalizedString ( settingsSoundText , "Shared/sfx" , "Sound" , (s) => s + ':' );
		Localization.SetLocalizedString ( settingsMusicText , "Shared/music" , "Music" , (s) => s + ':' );
		Localization.SetLocalizedString ( settingsContactUsButtonText , "Shared/contact" , "Contact us" );
		Localization.SetLocalizedString ( settingsPrivacyPolicyButtonText , "Shared/privacy" , "Privacy Policy" );
		Localization.SetLocalizedString ( settingsTermsOfServicesButtonText , "WELCOME_TERMS" , "Terms of services" );
		Localization.SetLocalizedString ( laguageTitleText , "languages_1" , "language" );
		Localization.SetLocalizedString ( settingsLanguageButtonText , "languages_1" , "language" );

		// The download starts on every enable while config is null, and each run rewrites both
		// link fields.
		if(config == null) {
			StartCoroutine(DownloadConfig());
		}
	}

	IEnumerator DownloadConfig()
	{
		// Polls once per frame until the remote settings report ready, with no timeout. The
		// default links stay in effect until then.
		while(!MatchupFriendsSettings.IsReady) {
			yield return new WaitForEndOfFrame();
		}
		var cfg = MatchupFriendsSettings.GetParameter("lobby.popup.privacypolicy");
		if(cfg != null)
		{
			// The parameter value is turned into a string and parsed as JSON. Invalid JSON throws
			// inside the coroutine, and the links are not changed.
			var privacyPolicyConfig = JsonConvert.DeserializeObject<PrivacyPolicyConfig>(cfg.value.ToString());
			if(privacyPolicyConfig != null)
			{
				privacyPolicyUrl = privacyPolicyConfig.privacyPolicyUrl;
				termsOfServicesUrl = privacyPolicyConfig.termsOfServicesUrl;
			}
		}
	}

    public void Open() {
		gameObject.SetActive(true);
        // Close is the callback the popup manager uses to dismiss this panel.
        PopupManager.AddOpenPopup(this.gameObject, Close);
    }

	public void Close() {
		gameObject.SetActive(false);
	}

	public void OpenHelpshift()
	{
		// The body is already percent-encoded for a mailto link: each %0D%0A is a line break, and
		// {0} to {6} are filled in by string.Format below.
		string bodyGeneratedStr = "------------------------------%0D%0APlease describe the issue above.%0D%0APlease don't remove the text below%0D%0AUserName: {0}%0D%0ACognitoID: {1}%0D%0AplayerLevel: {2}%0D%0APlatform: {3}%0D%0AclientVersion: {4}%0D%0AUserDeviceModel: {5}%0D%0AUserDeviceType: {6}";
		// Fills the placeholders in this order: profile name, identity id, profile level,
		// operating system, app version, device model, device type.
		bodyGeneratedStr = string.Format(bodyGeneratedStr, ProfileController.Instance.playerProfile.name, CognitoIdManager.Instance.GetCognitoId(), ProfileController.Instance.playerProfile.level, SystemInfo.operatingSystem, Application.version, SystemInfo.deviceModel, SystemInfo.deviceType);
		Application.OpenURL("mailto:support@studio.example?subject=Need support with MatchUp Friends&body=" + bodyGeneratedStr);
	}

	public void OpenPrivacyPolicy()
	{
		Application.OpenURL(privacyPolicyUrl);
	}

	public void OpenTermsOfService()
	{
		Application.OpenURL(termsOfServicesUrl);
	}

	/// <summary>
	/// Unlike OpenTermsOfService, this ignores any link loaded by DownloadConfig and always opens
	/// the fixed address.
	/// </summary>
	public void OpenTermsOfServices()
	{
		Application.OpenURL("http://studio.example/termsofservices/");
	}

	public void OnToggleMusic ( bool isOn )
	{
		AudioMgr.instance.ToggleMusic ( isOn );
		musicUILoader.spriteName = isOn ? toggleOnGrafics : toggleOffGrafics;
		musicUILoader.Load ();
	}

	public void SetMusicToggle()
	{
		// Sets the toggle and its graphic from the audio manager's stored state. It also starts
		// the main theme if music is enabled but not playing.
		musicToggle.SetIsToggleOn ( AudioMgr.instance.isMusicEnabled );
		musicUILoader.spriteName = AudioMgr.instance.isMusicEnabled ? toggleOnGrafics : toggleOffGrafics;
		musicUILoader.Load ();
		if ( AudioMgr.instance.isMusicEnabled && !AudioMgr.instance.playingMainTheme )
		{
			AudioMgr.instance.PlayMainTheme ();
		}
	}
	
	public void OnToggleSFX ( bool isOn )
	{
		AudioMgr.instance.ToggleSfx ( isOn );
		sfxUILoader.spriteName = isOn ? toggleOnGrafics : toggleOffGrafics;
		sfxUILoader.Load ();
	}
	
	public void SetSFXToggle()
	{
		// Unlike SetMusicToggle, this sets only the toggle state. The sound graphic is loaded in
		// OnToggleSFX.
		sfxToggle.SetIsToggleOn ( AudioMgr.instance.isSFXEnabled );
	}

	public void OpenFacebookPopup()
	{
		WelcomeUIReferences.Instance.facebookConnectionPopup.Open ();
	}
}
