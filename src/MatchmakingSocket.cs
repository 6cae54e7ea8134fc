/*
 * Runs opponent matchmaking over a Socket.IO connection and hands the found session to the
 * gameplay connection. Start creates the socket object and registers handlers on versioned events.
 * SendFindToServer checks reachability and connects, and ConnectReceived sends the find request
 * once connected. OpponentFound keeps the parsed GameSessionResult. SessionStarted later copies it
 * into ServerConnectionConfig, so it needs an earlier success. A repeating reachability check
 * offers a way back to the welcome scene when the network drops. The classes at the end receive
 * deserialized server responses.
 */
using UnityEngine;
using SocketIO;
using Newtonsoft.Json;
using TheNextFlow.UnityPlugins;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System;

public class MatchmakingSocketConnection : MonoBehaviour
{
    /// <summary>
    /// Serializable so serverMessages can be edited in the Unity inspector.
    /// </summary>
    [System.Serializable]
    public struct serverMessage
    {
        public string name;
        public UnityEvent[] clientEvents;
    }

    private string serverUrl;
    private string port;

    private int index;
    private string username;

    private string currentSessionId = string.Empty;
    private float MMR;

    public bool isConnected;
    public bool isInSession;
    private float internetCheckInterval = 2f;

    public GameObject socketPrefab;
    private GameObject socketGo;

    private SocketIOComponent socket;
    private bool searching;

    public static MatchmakingSocketConnection Instance;

    /// <summary>
    /// Set when a find is sent; OpponentFound subtracts it from the current timestamp to report how
    /// long the search took.
    /// </summary>
    private int startLookingForOpponentTimestamp;

    private GameSessionResult gameSessionResult;
    public static GameSessionResult LastGameSessionResult;

    public serverMessage[] serverMessages;
    delegate void OnProfileProperties(ProfilePropertiesResponse properties);
    delegate void OnProfilePropertiesFailure(string failureMessage);

    public MatchmakingSocketConnection GetSocketConnection() {
        return this;
    }

    private void Awake()
    {
        // Destroying the component leaves the earlier GameObject in place, and Instance then
        // points to the newest connection.
        if (Instance != null)
        {
            Destroy(Instance);
        }

        Instance = this;
    }

    private void Start()
    {
        socketGo = Instantiate(socketPrefab);

        // The success and failure routes contain AppConfig.appVersion, so only replies for this
        // version reach the handlers. The reachability poll starts at once and repeats every
        // internetCheckInterval seconds.
        socket = socketGo.GetComponent<SocketIOComponent>();
        socket.On("connect", ConnectReceived);
        socket.On("/gs/" + AppConfig.appVersion + "/success", OpponentFound);
        socket.On("/gs/" + AppConfig.appVersion + "/failed", OpponentNotFound);

        //Start internet connection state check
        InvokeRepeating("CheckInternetConnection", 0.0f, internetCheckInterval);
    }

    private void OpponentNotFound(SocketIOEvent e) {
        Debug.Log("EDATA "+e.data);
        Debug.Log("opponent could not be found");
        // A failed search is reported with no session and zero duration.
        AnalyticsEvent.MatchmakingResult(false, null, 0);

        socket.Close();
    }

    private void StopSearch()
    {

    }

    private void OpponentFound(SocketIOEvent e)
    {
        string payload = e.data.ToString();
        // Once matched, a later network loss no longer opens the popup from this poll.
        CancelInvoke("CheckInternetConnection");
        try
        {
            // If parsing or opponents[0] throws, the exception is only logged: searching stays
            // true and the socket stays open.
            gameSessionResult = JsonConvert.DeserializeObject<GameSessionResult>(e.rawJson);
            LastGameSessionResult = gameSessionResult;
            int timeToFindOpponent = TimeHelper.GetCurrentUtcTimeStamp(false) - startLookingForOpponentTimestamp;
            AnalyticsEvent.MatchmakingResult(true, gameSessionResult, timeToFindOpponent);

            SetOpponentName(gameSessionResult.opponents[0].name);
            // The old avatar is cleared before the asynchronous load, and
            // SetOpponentAvatarInSpiner sets it again only for a non-null sprite.
            AvatarController.P2avatar = null;
            StartCoroutine(AvatarController.SetAvatar(gameSessionResult.opponents[0].facebookId, null, SetOpponentAvatarInSpiner));
            searching = false;
            socket.Close();

        }
        catch (Exception exc)
        {
            Debug.Log(exc);
        }
    }

    private void SetOpponentAvatarInSpiner(Sprite sprite) {
        // If no sprite loaded, the spinner shows the default avatar and P2avatar stays null.
        if (sprite == null)
        {
            sprite = SharedGraphics.shared.GetSprite("avatar_default");
        }
        else
        {
            AvatarController.P2avatar = sprite;
        }
        GameplayUIReferences.Instance.slotSpinner.OpponentFound(sprite);
    }

    private void SetOpponentName(string opponentName)
    {
        GameplayUIReferences.Instance.customizationUI.SetOpponentName(opponentName);
    }

    public void SessionStarted()
    {
        GameplayUIReferences.Instance.customizationClock.StopTimerCoroutine();

        string gameSessionId = gameSessionResult.gameSessionId;
        ServerConnectionConfig.gameSessionId = gameSessionId;

        // Host and port come from the session stored by OpponentFound; the host is converted to
        // IPv6 form before it is stored.
        string ip = ipv6.ConvertIPv4ToIPv6(gameSessionResult.host);
        ServerConnectionConfig.ip = ip;

        ServerConnectionConfig.port = gameSessionResult.port;

        ServerConnectionConfig.p1username = ProfileConfig.userProfile.name;
        ServerConnectionConfig.p1ID = CognitoIdManager.Instance.GetCognitoId();

        GameplayController.Instance.serverConnection.InitConnection();

    }

    public SocketIOComponent getSocket()
    {
        return socket;
    }
    public void SendFindToServer()
    {
        NotificationCenter.Instance.OnSearchingForOpponent();

        Debug.Log("Send find: " + PreferencesConfig.preferences.world);

        // Without network a native alert appears and nothing is sent, so searching and the
        // timestamp keep their values.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            string noInternetTitle = Localization.GetLocalizedString("Default/connection_6", "No internet");
            string noInternetMessage = Localization.GetLocalizedString("Default/connection_5", "Check your internet connection");
            string okButtonText = Localization.GetLocalizedString("Default/OK", "Ok");

            string title = noInternetTitle;
            string message = noInternetMessage;
            string okButton = okButtonText;

            TheNextFlow.UnityPlugins.MobileNativePopups.OpenAlertDialog(title, message, okButton, OnCancelPressed);

        }
        else
        {
            NotificationCenter.Instance.OnGetPreferences();
            Debug.Log("[Send find]");
            // Connect only opens the socket; the find request is emitted from ConnectReceived when
            // "connect" arrives.
            socket.Connect();
            searching = true;

            startLookingForOpponentTimestamp = TimeHelper.GetCurrentUtcTimeStamp(false);
        }
    }

    public void CancelSearch()
    {
        // Closes the socket only during an active search, unlike NukeTheSearch, which always
        // closes and loads WelcomeScene.
        if (this.searching)
        {
            this.socket.Close();
            this.searching = false;
        }
    }

    public void NukeTheSearch()
    {
        socket.Close();
        searching = false;
        SceneManager.LoadScene("WelcomeScene");
    }

    private void ConnectReceived(SocketIOEvent obj)
    {
        Debug.Log("[SocketIO] Send find");
        
        // A world of zero or below becomes 1 before the request; 0 becomes 1, while 3 is kept.
        if (PreferencesConfig.preferences.world <= 0)
        {
            PreferencesConfig.preferences.world = 1;
        }

        FindRequest findRequest = new FindRequest
        {
           cognitoId = ServerConnectionConfig.playerId,
           profile = ProfileConfig.userProfile,
           properties = PreferencesConfig.preferences,
           latency = PlayerLatencyManger.Instance.PlayerLatencyMap
        };

        // The request is serialized with Newtonsoft and re-parsed into the JSONObject type that
        // Emit takes.
        string findRequestJson = JsonConvert.SerializeObject(findRequest);
        JSONObject data = new JSONObject(findRequestJson);
        socket.Emit("/gs/" + AppConfig.appVersion + "/" + "find", data);
        searching = true;
    }

    private void OnDestroy()
    {
        // The socket lives on its own instantiated object, so it is destroyed along with this
        // component.
        Destroy(socketGo);
    }

    private void CheckInternetConnection()
    {
        Debug.Log("[internet] in corutine");

        // The first failed poll shows a popup whose action calls NukeTheSearch, then stops polling
        // so the popup opens only once.
        if (Application.internetReachability == NetworkReachability.NotReachable){

            Debug.Log("[internet] not found");
            string connection_1 = Localization.GetLocalizedString("Default/connection_1", "Connection lost");
            string connection_3 =  Localization.GetLocalizedString("Default/connection_3", "No response from server, check your connection");
            MNPopup popup = new MNPopup(connection_1, connection_3);
            string back_to_menu_1 = Localization.GetLocalizedString("Default/back_to_menu_1", "Return to menu");

            popup.AddAction(back_to_menu_1, () => { NukeTheSearch(); });
            popup.AddDismissListener(() => { Debug.Log("Listener dismissed");} );
            popup.Show();

            CancelInvoke("CheckInternetConnection");
        }
    }

    private static void OnCancelPressed()
    {
        Debug.Log("Cancel was pressed");
    }

}

public class GameLitfResult
{
    public string status;
    public SessionResult session;
    public ErrorResult error;
}

/// <summary>
/// Filled from the success event's raw JSON. opponents[0] supplies the name and avatar, and
/// gameSessionId, host and port feed SessionStarted.
/// </summary>
public class GameSessionResult
{
    public string status;
    public string message;
    public string gameSessionId;

    public string playerSessionId;
    public string host;
    public int port;
    public OpponentInfo[] opponents;
}

public class OpponentResult
{
    public string id;
    public ProfileDataResult profile;
}
