/*
 * Links this device's player profile to a Facebook account and unlinks it. Login runs from
 * LoginWithReadPermission through AuthCallback and GetFacebookData to SelectProfile. The server's
 * reply then either applies the Facebook profile directly or lets the player choose between the
 * local and Facebook saves. The fields cognitoId, aToken, tmp_fbName and tmp_fbID carry values
 * between these callbacks, so the callbacks depend on that order. The facebookId key in
 * PlayerPrefs marks a linked account, and localSave records which save is active.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using System.Linq;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Text;
using UnityEngine.Events;
using System;
using TheNextFlow.UnityPlugins;

public class Login : MonoBehaviour
{
	public static Login Instance;
	string cognitoId;
	AccessToken aToken;
	IGraphResult facebookResult;
	public const string FACEBOOK_ID = "facebookId";
	private string tmp_fbName = string.Empty;
	private string tmp_fbID = string.Empty;
	const string USE_LOCAL_SAVE = "localSave";
	const string STATUS_CONNECTED = "CONNECTED";

	/// <summary>
	/// Reads true when the key was never written and for any stored nonzero value; the setter
	/// stores 1 or 0.
	/// </summary>
	public static bool useLocalSave{
		get
		{
			if(!PlayerPrefs.HasKey(USE_LOCAL_SAVE)){
				return true;
			}
			return !(PlayerPrefs.GetInt(USE_LOCAL_SAVE) == 0);
		}
		set
		{
			PlayerPrefs.SetInt(USE_LOCAL_SAVE, (value ? 1 : 0));
		}
	}

	private void Awake ()
	{
		Instance = this;

		// When the SDK is already initialized, only the activation event is sent here; otherwise
		// InitCallback sends it after Init completes.
		if (!FB.IsInitialized) {
			FB.Init (InitCallback, OnHideUnity);
		} else {
			FB.ActivateApp ();
		}

		// A stored id means the account was linked earlier, so the popup starts in its connected
		// state.
		if(PlayerPrefs.HasKey(FACEBOOK_ID)){
			OnConnectedToFacebook();
		}
	}

	private void InitCallback ()
	{
		if (FB.IsInitialized) {
			// Signal an app activation App Event
			FB.ActivateApp ();
		} else {
			Debug.Log ("Failed to Initialize the Facebook SDK");
		}
	}

	private void OnHideUnity (bool isGameShown)
	{
		// A timeScale of 0 freezes time-scaled updates while the game is hidden, and 1 restores
		// normal speed.
		if (!isGameShown) {
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		} else {
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}

	public void InviteFriends ()
	{
		// Without a linked id, a login attempt runs instead of the invite.
		if (PlayerPrefs.HasKey(FACEBOOK_ID)) {			
			string inviteMessage = "Come and play!";
			List<object> filters = new List<object>(){"app_users"};
			FB.AppRequest(
				inviteMessage,
				null,
				filters,
				null,
				null,
				null,
				null,
				delegate(IAppRequestResult result){
					Debug.LogError("FB INVITE result: "+result.RawResult);
				}
			);
		}else{
			LoginWithReadPermission();
		}
	}

	public void LoginWithReadPermission ()
	{
		Debug.Log ("updating id: " + CognitoIdManager.Instance.GetCognitoId ());
		var perms = new List<string> (){ "public_profile", "email", "user_friends" };
		FB.LogInWithReadPermissions (perms, AuthCallback);
	}

	public void DisconnectFromFacebook(){
		FB.LogOut();
		// On the original Facebook account, the profile is renamed to the stored name, or to GUEST
		// plus seven random digits, and its Facebook id is cleared. The two callbacks are passed
		// in the reverse order of the linking calls.
		if(CognitoIdManager.Instance.CheckIfOriginalFacebookAccount()){
			string name;
			if(PlayerPrefs.HasKey("StoredPlayerName")){
				name = PlayerPrefs.GetString("StoredPlayerName");
			}else{
				name = "GUEST" + RandomString(7);
			}
			ProfileController.Instance.SetFacebookData(CognitoIdManager.Instance.GetCognitoId(), name, "", OnDisconnectedFromFacebook, OnConnectedToFacebook);
			PlayerPrefs.DeleteKey(FACEBOOK_ID);
		}else{
			// Otherwise only the connected id is cleared, and the profile is fetched again.
			CognitoIdManager.Instance.SetFBConnectedID("");
			ProfileController.Instance.GetProfile(true);
			PlayerPrefs.DeleteKey(FACEBOOK_ID);
			OnDisconnectedFromFacebook();
		}
		WelcomeUIReferences.Instance.avatarController.UseDefaultAvatar();
	}
		
	void AuthCallback (ILoginResult result)
	{
		if (FB.IsLoggedIn) {
			// Both values are kept for GetFacebookData and the later profile calls, which run in
			// separate callbacks.
			aToken = Facebook.Unity.AccessToken.CurrentAccessToken;						
			cognitoId = CognitoIdManager.Instance.GetCognitoId ();
			var query = "me?fields=id,name,picture";			
			FB.API (query, HttpMethod.GET, GetFacebookData);
		} else {
			Debug.Log ("User cancelled login");
		}
	}

	void GetFacebookData(IGraphResult result){
		facebookResult = result;
		string fb_name = result.ResultDictionary["name"].ToString();	
		string fb_id = result.ResultDictionary["id"].ToString();
		// The id is stored before the server answers, and the name and id stay in fields for
		// whichever save the player later picks.
		PlayerPrefs.SetString(FACEBOOK_ID, fb_id);
		tmp_fbName = fb_name;
		tmp_fbID = fb_id;
		SelectProfile(cognitoId, fb_id);
		foreach (string perm in aToken.Permissions) {
			Debug.Log (perm);
		}
	}

	void SelectProfile(string cognitoID, string profileID){
		string url = string.Format("profile/connect/{0}/facebook/{1}", cognitoID, profileID);
		HttpHelper.Instance.Request(Method.post, url, SelectProfileMessageReceived, SelectProfileMessageNotReceived);
	}

	void SelectProfileMessageReceived(string response){
		ProfileConnectResponse data = JsonConvert.DeserializeObject<ProfileConnectResponse>(response);
		Debug.LogError(response);
		
		// With exactly one profile, the Facebook save is applied at once, and the reward shows
		// only when the status equals CONNECTED. Any other count opens the choice popup.
		if(data.data.profiles.Length == 1){
			useLocalSave = false;
			ProfileController.Instance.SetFacebookData(cognitoId, tmp_fbName, tmp_fbID, OnConnectedToFacebook, OnDisconnectedFromFacebook);
			if(data.data.status.Equals(STATUS_CONNECTED)){
				WelcomeUIReferences.Instance.facebookConnectionPopup.DisplayReward();
			}
		}else{
			WelcomeUIReferences.Instance.facebookConnectionPopup.SelectSave(data.data.profiles, SelectLocalSave, SelectFacebookSave, tmp_fbID);
		}
    }
	
	void SelectLocalSave(ProfileConnectResultProfileInfo[] profiles){
		// First throws if no profile matches this device's CognitoId, so the list must contain
		// that entry.
		useLocalSave = true;
		// The local save keeps the local profile's name (the entry of this device's identity).
		ProfileController.Instance.SetFacebookData(CognitoIdManager.Instance.GetCognitoId(), profiles.First(p => CognitoIdManager.Instance.IsPlayerCognito(p.id)).name, string.Empty, OnConnectedToFacebook, OnDisconnectedFromFacebook);
	}

	void SelectFacebookSave(ProfileConnectResultProfileInfo[] profiles){
		useLocalSave = false;
		ProfileController.Instance.SetFacebookData(cognitoId, tmp_fbName, tmp_fbID, OnConnectedToFacebook, OnDisconnectedFromFacebook);
	}
	
	void SelectProfileMessageNotReceived(string error){
		Debug.LogError(error);
	}

	void OnConnectedToFacebook(){
		WelcomeUIReferences.Instance.facebookConnectionPopup.OnConnectedToFacebook();
	}

	void OnDisconnectedFromFacebook(){
		WelcomeUIReferences.Instance.facebookConnectionPopup.OnDisconnectedFromFacebook();
	}

	public void LoginFailed()
	{
		// The server notice appears only when the matchmaking socket is down; the alert dialog
		// appears in both cases.
		if(!MatchmakingSocketConnection.Instance.isConnected){
			NotificationCenter.Instance.OnShowNotification("No response from server");
		}
		MobileNativePopups.OpenAlertDialog(
			"Unable to log in",
			"Check your internet connection",
			"Ok",
			delegate(){
				Debug.Log("Cancel was pressed");
			}
		);
	}

	public static string RandomString(int length)
	{
	    System.Random random = new System.Random();
	    const string chars = "0123456789";
	    // Each of the length characters is drawn from the digits 0 to 9, so length 7 gives seven
	    // digits for the GUEST name.
	    return new string(Enumerable.Repeat(chars, length)
	      .Select(s => s[random.Next(s.Length)]).ToArray());
	}
}
