/*
 * Popup for linking the game to Facebook. It shows the diamond reward for connecting, switches the
 * connect and disconnect buttons as link state changes, and passes login, logout and invites to
 * Login.Instance. When both a local save and a Facebook save exist, SelectSave shows the two
 * levels and lets the player pick one through the caller's callbacks. DisplayReward sends pooled
 * diamond particles from the connect button to the diamond counter.
 */
using System;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FacebookConnectionPopup : MonoBehaviour
{
	/// <summary>
	/// Caps the number of flying diamond particles, however large the actual reward is.
	/// </summary>
	private int maxRewardsAmount = 10;

	private const string FB_CONNECT_REWARD = "lobby.facebook.diamonds_reward";
	private const string FB_MESSAGE_BODY = "lobby.facebook.message";
	[SerializeField]
	private TextMeshProUGUI LoginTitle;
	[SerializeField]
	private TextMeshProUGUI ConnectButtonText;
	[SerializeField]
	private TextMeshProUGUI DisconnectButtonText;
	[SerializeField]
	private TextMeshProUGUI SelectTitle;
	[SerializeField]
	private TextMeshProUGUI SelectDescription;
	[SerializeField]
	private TextMeshProUGUI SelectLocalButtonText;
	[SerializeField]
	private TextMeshProUGUI SelectFBButtonText;


    public Button connectButton;
    public Button disconnectButton;
    public RectTransform selectSavePanel;
    public Button selectLocalSaveButton;
    public Button selectFaceSaveButton;
    public Image localAvatar;
    public Image faceAvatar;
    public TextMeshProUGUI localLevel;
    public TextMeshProUGUI faceLevel;
    public TextMeshProUGUI connectionReward;
	public TextMeshProUGUI LoginMessageBody;
    public Material uiGrayScale;

	private void Start() {
		DisplayRewardAmount();
		SetUpTexts();
	}

	private void DisplayRewardAmount() {
		SingleConfig reward = MatchupFriendsSettings.GetParameter(FB_CONNECT_REWARD);
		// If the config entry or its value is missing, the reward label keeps its previous text.
		if (reward != null && reward.value != null) {
			connectionReward.text = string.Format("+{0}", Localization.GetLocalizedNumber(reward.value.ToString()));
		}
	}

	private int GetRewardAmount() {
		SingleConfig reward = MatchupFriendsSettings.GetParameter(FB_CONNECT_REWARD);
		if (reward != null && reward.value != null) {
			// int.Parse throws if the configured value is not a whole number; a missing entry
			// gives 0.
			return int.Parse(reward.value.ToString());
		}
		return 0;
	}

	private void SetUpTexts() {
		Localization.SetLocalizedString(LoginMessageBody, "Shared/fb_login", string.Empty);
		Localization.SetLocalizedString(LoginTitle, "Shared/fb_headline", "Log in");
		Localization.SetLocalizedString(ConnectButtonText, "Shared/fb_disconnected", "DISCONNECTED");
		Localization.SetLocalizedString(DisconnectButtonText, "Shared/fb_connected", "CONNECTED");
		Localization.SetLocalizedString(SelectTitle, "Shared/save_choose", "select your save");
		Localization.SetLocalizedString(SelectDescription, "Shared/save_choose", "select your save");
		Localization.SetLocalizedString(SelectLocalButtonText, "select", "select");
		Localization.SetLocalizedString(SelectFBButtonText, "select", "select");
	}

	public void Open() {
		PopupManager.AddOpenPopup(gameObject, delegate {
			gameObject.SetActive(false);
		});

		gameObject.SetActive(true);
	}

	public void Connect() {
		Login.Instance.LoginWithReadPermission();
	}

	public void Disconnect() {
		Login.Instance.DisconnectFromFacebook();
	}

	public void InviteFriends() {
		Login.Instance.InviteFriends();
	}

	/// <summary>
	/// Expects at least two profiles. If the first ID belongs to this player's Cognito identity it
	/// is the local save and the second is the Facebook save; otherwise the order is reversed.
	/// </summary>
	public void SelectSave(ProfileConnectResultProfileInfo[] profiles, UnityAction<ProfileConnectResultProfileInfo[]> onLocalSaveSelected, UnityAction<ProfileConnectResultProfileInfo[]> OnFacebookSaveSelected, string facebookID) {
		int localIndex = 0;
		int fbIndex = 0;
		
		if (CognitoIdManager.Instance.IsPlayerCognito(profiles[0].id)) {
			localIndex = 0;
			fbIndex = 1; 
		} else {
			localIndex = 1;
			fbIndex = 0;
		}

		localLevel.text = Localization.GetLocalizedNumber(profiles[localIndex].level);
		faceLevel.text = Localization.GetLocalizedNumber(profiles[fbIndex].level);

		// Clears the listeners left by earlier calls, so a click runs only the callbacks from this
		// call. Both callbacks get the whole profile array, not the chosen entry.
		selectLocalSaveButton.onClick.RemoveAllListeners();
		selectLocalSaveButton.onClick.AddListener(() => {
			onLocalSaveSelected(profiles);
			selectSavePanel.gameObject.SetActive(false);
		});

		selectFaceSaveButton.onClick.RemoveAllListeners();
		selectFaceSaveButton.onClick.AddListener(() => {
			OnFacebookSaveSelected(profiles);
			selectSavePanel.gameObject.SetActive(false);
		});

		selectSavePanel.gameObject.SetActive(true);
		// Registering with PopupManager lets its close handling hide the panel the same way a
		// selection does.
		PopupManager.AddOpenPopup(selectSavePanel.gameObject, delegate {
			selectSavePanel.gameObject.SetActive(false);
		});

		// Only the Facebook side gets an avatar loaded, from the given Facebook ID.
		StartCoroutine(AvatarController.SetAvatar(facebookID, faceAvatar, AvatarController.SetP1AvatarSprite));
	}

    public void OnConnectedToFacebook() {
        disconnectButton.gameObject.SetActive(true);
        connectButton.gameObject.SetActive(false);
    }

    public void OnDisconnectedFromFacebook() {
        connectButton.gameObject.SetActive(true);
        disconnectButton.gameObject.SetActive(false);
    }

    public void DisplayReward() {
        // E.g. a reward of 25 gives min(25, 10) = 10 particles; a reward of 3 gives 3; a missing
        // config gives 0 and no particles.
        int rewardCount = Mathf.Min(GetRewardAmount(), maxRewardsAmount);
        Vector3 startPosition = connectButton.transform.position;
        Vector3 endPosition = CurrencyPanel.Instance.diamondPanel.position;

        AudioMgr.instance.PlayCoinsChest();
        for (int i = 0; i < rewardCount; i++)
        {
            GainReward reward = ParticelPollingSystem.Insatnce.Spawn(ParticleType.diamond, transform, startPosition);
            // Each particle takes a random 0.5 to 1 seconds and is returned to the pool on
            // arrival.
            reward.StartMove(reward.transform.position, endPosition, UnityEngine.Random.Range(0.5f, 1f), delegate {
                ParticelPollingSystem.Insatnce.Despawn(reward);
            });
        }
    }
}
