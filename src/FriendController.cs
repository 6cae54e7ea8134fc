/*
 * Loads the player's friend list over HTTP, stores it in MainConfig and raises ShowFriends so
 * FriendsUI can draw the rows.
 */
using UnityEngine;

/// <summary>
/// Class for Friend object controller
/// </summary>
public class FriendController : MonoBehaviour
{
    public LobbyAPI lobby;

    public static FriendController Instance;

    /// <summary>
    /// A later instance destroys the earlier instance's component and takes over the static
    /// reference, so the newest one wins.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(Instance);
        }
        Instance = this;
    }

    /// <summary>
    /// Request get friends from other player
    /// </summary>
    public void GetFriends()
    {
        string response = string.Empty;
        // The URL takes the server ip and port, the app version and the player's Cognito id. On
        // success the body is re-serialized through JSONObject, and its data array replaces
        // friendsConf.FriendConfigs before ShowFriends is raised. A failed request is only logged.
        lobby.WWWRequest(new WWW(string.Format("http://{2}:{3}/gs/{0}/profile/{1}/friends", new object[]
        {
            AppConfig.appVersion,
            (CurrentPlayer.Instance.GetCognitoId()),
            ServerConnectionConfig.ip,
            ServerConnectionConfig.port
        })), delegate (WWW www)
        {
            response = www.text;
            MainConfig.Instance.friendsConf.FriendConfigs = (Newtonsoft.Json.JsonConvert.DeserializeObject<FriendsResult>(new JSONObject(response).ToString())).data;

            NotificationCenter.Instance.OnShowFriends();
        }, delegate (WWW failure)
        {
            Debug.Log("Friends request failed " + failure.error);
        });
    }
}
