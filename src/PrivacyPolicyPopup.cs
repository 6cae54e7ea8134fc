/*
 * Runs a consent popup: on Awake it hooks the checkbox and starts a coroutine that waits for the
 * remote settings. The coroutine fills the title, body, checkbox label and both link targets from
 * a JSON parameter, then reveals the popup body. The checkbox gates the accept button, the two
 * link methods open the stored URLs, and accepting writes a PlayerPrefs flag and deactivates the
 * whole object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;

public class PrivacyPolicyPopup : MonoBehaviour
{
	[SerializeField] Button acceptButton;
	[SerializeField] Image acceptButtonImage;
	[SerializeField] Toggle toggle;
	[SerializeField] TextMeshProUGUI title;
	[SerializeField] TextMeshProUGUI content;
	[SerializeField] TextMeshProUGUI toggleDescription;
	[SerializeField] Transform popupBody;

	string privacyPolicyUrl = "http://studio.example/privacypolicy/";
	string termsOfServicesUrl = "http://studio.example/termsofservices/";

	public string buttonEnabledSpriteName = string.Empty;
	public string buttonDisabledSpriteName = string.Empty;

	private void Awake()
	{
		// The lambda ignores its bool argument; ToggleValueChanged reads isOn from the toggle
		// itself.
		toggle.onValueChanged.AddListener((bool a) => { ToggleValueChanged(toggle); });
		StartCoroutine(SetData());
	}

	IEnumerator SetData()
	{
		// Polls once per frame at end of frame, and the body stays hidden until the settings
		// report ready.
		while (!MatchupFriendsSettings.IsReady)
			yield return new WaitForEndOfFrame();

		var cfg = MatchupFriendsSettings.GetParameter("lobby.popup.privacypolicy");
		// When the parameter is missing or parses to null, the serialized texts and default URLs
		// stay, and the body is still shown.
		if (cfg != null)
		{
			PrivacyPolicyConfig restoredData = JsonConvert.DeserializeObject<PrivacyPolicyConfig>(cfg.value.ToString());
			if (restoredData != null)
			{
				title.text = Localization.GetLocalizedString("WELCOME_TITLE", restoredData.title);
				content.text = Localization.GetLocalizedString("MF_IMPORTANT_NOTICE", restoredData.content);
				toggleDescription.text = Localization.GetLocalizedString("POLICY_ACCEPT_CHECKBOX", restoredData.toggleDescription);
				privacyPolicyUrl = restoredData.privacyPolicyUrl;
				termsOfServicesUrl = restoredData.termsOfServicesUrl;
			}
		}

		popupBody.gameObject.SetActive(true);
	}

	public void ToggleValueChanged(Toggle change)
	{
		acceptButtonImage.sprite = SharedGraphics.shared.GetSprite(change.isOn ? buttonEnabledSpriteName : buttonDisabledSpriteName);
		acceptButton.interactable = change.isOn;
	}

	public void DisplayTermsOfService()
	{
		Application.OpenURL(termsOfServicesUrl);
	}

	public void DisplayPrivacyPolicy()
	{
		Application.OpenURL(privacyPolicyUrl);
	}

	public void AcceptTerms()
	{
		PlayerPrefs.SetInt("privacy-accepted", 0);
		PlayerPrefs.Save();

		Close();
	}

	private void Close()
	{
		this.gameObject.SetActive(false);
	}
}

public class PrivacyPolicyConfig
{
	public string title;
	public string content;
	public string toggleDescription;
	public string privacyPolicyUrl;
	public string termsOfServicesUrl;
}
