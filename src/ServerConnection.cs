/*
 * Runs one match's Socket.IO session for a turn-based card game. It builds the socket from a
 * prefab and routes built-in connection events and '/appName/appVersion/'-prefixed server messages
 * to handlers. Those handlers update GameplayModel and MainConfig and raise NotificationCenter
 * events. Outgoing messages (join, rejoin, ready, next, reveal, boosters, chat, logs, quit) use
 * the same prefix, and many are triggered by NotificationCenter events subscribed in Start and
 * removed in OnDestroy. InitConnection must run before any send, because every emit goes through
 * the socket field it assigns. The server's connected message picks join or rejoin through
 * joinSent, and the finish message sets gameOver and schedules the move to the summary or welcome
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SocketIO;
using System.Linq;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using UnityEngine.Advertisements;

/// <summary>
/// Being a MonoBehaviour lets it run coroutines and Invoke for the delayed start and end-of-game
/// steps; socketPrefab must be assigned before InitConnection or RebootSocket runs.
/// </summary>
public class ServerConnection : MonoBehaviour, IServerConnection
{
    /// <summary>
    /// Instantiated once per connection; it must carry a SocketIOComponent, which InitConnection
    /// and RebootSocket fetch with GetComponent right after instantiating.
    /// </summary>
    public GameObject socketPrefab;

    private GameObject socketGo;
    private SocketIOComponent socket;
    /// <summary>
    /// Set by SendJoinToServer and never cleared in this class, so every later app-level connected
    /// message, including one after RebootSocket, leads to a rejoin instead of a join.
    /// </summary>
    private bool joinSent = false;

    private bool joined = false;
    private bool lostConnection = false;
    /// <summary>
    /// Set by FinishReceived; from then on SendNextToServer emits nothing and CloseReceived no
    /// longer raises the no-internet alert.
    /// </summary>
    private bool gameOver = false;
    /// <summary>
    /// Becomes true only at the very end of InitReceived; WaitForLoadingAnimation reads it to
    /// decide whether to replay the init notification.
    /// </summary>
    private bool isInitiated = false;

    /// <summary>
    /// Handle to the pending EndgameDelayed coroutine, kept so StartEndGameDelayed can stop it and
    /// restart the countdown instead of running EndGame twice.
    /// </summary>
    private Coroutine endGameCoroutine;
    public bool IsConnected
    {
        // Precondition: InitConnection has already run, because until then socket is null and
        // reading this property throws.
        get { return socket.IsConnected; }
    }

    private bool firstConnection = true;
    private float defaultGameEndDelay = 3.0f;

    /// <summary>
    /// Wires eight NotificationCenter events to the send and lifecycle handlers and then starts
    /// matchmaking; OnDestroy removes the same eight, so both lists must change together.
    /// </summary>
    private void Start()
    {
        NotificationCenter.Instance.NetworkChanged += RebootSocket;
        NotificationCenter.Instance.CloseConnection += CloseConnection;
        NotificationCenter.Instance.BoosterEvent += SendBoosterToServer;
        NotificationCenter.Instance.LoadingAnimationEnded += WaitForLoadingAnimation;
        // SendChatMessageToServer has a one- and a two-argument overload, so the delegate type of
        // SendChatMessage decides which one is bound here.
        NotificationCenter.Instance.SendChatMessage += SendChatMessageToServer;
        NotificationCenter.Instance.SendLogToServerEvent += SendLogToServer;
        NotificationCenter.Instance.ReadySent += SendReadyToServer;
        NotificationCenter.Instance.BoosterSetupSend += SendBoosterSetupToServer;
        // While the booster tutorial is unfinished, the find request is handed to the tutorial as
        // its start callback and the tutorial UI is shown; otherwise matchmaking starts at once.
        if (!TutorialBooster.CheckIfTutorialIsFinished())
        {
            TutorialBooster.OnTutorialStart(MatchmakingSocketConnection.Instance.SendFindToServer);
            GameplayUIReferences.Instance.tutorialBoosterUI.Display();
        }
        else
            MatchmakingSocketConnection.Instance.SendFindToServer();
    }

    /// <summary>
    /// The socket object is activated before InitializeSocketConnection connects and registers
    /// handlers, so the component is live when Connect is called.
    /// </summary>
    public void InitConnection()
    {
        socketGo = Instantiate(socketPrefab);
        socket = socketGo.GetComponent<SocketIOComponent>();
        socketGo.SetActive(true);
        InitializeSocketConnection();
    }

    /// <summary>
    /// Runs on a network change: discards the old socket object and builds a new one the same way
    /// as InitConnection, so all handlers are registered again on the new socket. Because joinSent
    /// stays true, the next connected message from the server sends a rejoin.
    /// </summary>
    void RebootSocket()
    {
        // Unity destroys the old object at the end of the frame; socket is reassigned just below,
        // so later emits go to the new socket.
        Destroy(socketGo);
        socketGo = Instantiate(socketPrefab);
        socket = socketGo.GetComponent<SocketIOComponent>();
        socketGo.SetActive(true);
        InitializeSocketConnection();
    }

    /// <summary>
    /// Closes and discards the socket; only in AI games does it also set Repeat.repeat and load the
    /// welcome scene, otherwise the current scene stays.
    /// </summary>
    void CloseConnection()
    {
        socket.Close();
        Destroy(socketGo);
        if (MainConfig.Instance.gameplayConf.isAi)
        {
            Repeat.repeat = true;
            SceneManager.LoadScene("WelcomeScene");
        }
    }

    /// <summary>
    /// Routes two groups of events: built-in Socket.IO lifecycle events by fixed name, and server
    /// messages named '/appName/appVersion/&lt;route&gt;'. For example, with appName 'memo' and
    /// appVersion '1.0' the turn message arrives as '/memo/1.0/turn'.
    /// </summary>
    public void InitializeSocketConnection()
    {
        socket.Connect();

        string appName = AppConfig.appName;
        string appVersion = AppConfig.appVersion;

        socket.On("open", OpenReceived);
        socket.On("connect", ConnectReceived);
        // ErrorReceived is also bound to the app's own error route below, so both events go
        // through the same ErrorResult parsing and code switch.
        socket.On("error", ErrorReceived);
        socket.On("close", CloseReceived);
        socket.On("connect_error", ConnectError);
        socket.On("connect_timeout", ConnectTimeout);
        socket.On("disconnect", Disconnect);
        socket.On("reconnect", Reconnect);
        socket.On("reconnect_attempt", ReconnectAttempt);
        socket.On("reconnecting", Reconnecting);
        socket.On("reconnect_error", ReconnectError);
        socket.On("reconnect_failed", ReconnectFailed);
        socket.On("lag", LagReceived);
        socket.On("ping_time", PingTimeReceived);
        socket.On("pong", PongReceived);

        socket.On(string.Format("/{0}/{1}/warning", appName, appVersion), WarningReceived);

        //SocketIO - socket message routing
        socket.On(string.Format("/{0}/{1}/connected", appName, appVersion), ConnectMessageReceived);
        // Both the 'message' and 'chat' routes go to ChatMessageReceived and are parsed as
        // ChatResult.
        socket.On(string.Format("/{0}/{1}/message", appName, appVersion), ChatMessageReceived);
        socket.On(string.Format("/{0}/{1}/init", appName, appVersion), InitReceived);
        socket.On(string.Format("/{0}/{1}/start", appName, appVersion), StartReceived);
        socket.On(string.Format("/{0}/{1}/card", appName, appVersion), CardReceived);
        socket.On(string.Format("/{0}/{1}/turn", appName, appVersion), TurnReceived);
        // The server's resume route is handled by StartTurnReceived, which reads the
        // LastTurnResult stored by the preceding turn message.
        socket.On(string.Format("/{0}/{1}/resume", appName, appVersion), StartTurnReceived);
        socket.On(string.Format("/{0}/{1}/finish", appName, appVersion), FinishReceived);
        socket.On(string.Format("/{0}/{1}/kick", appName, appVersion), KickReceived);
        socket.On(string.Format("/{0}/{1}/error", appName, appVersion), ErrorReceived);
        socket.On(string.Format("/{0}/{1}/sync", appName, appVersion), SyncReceived);
        socket.On(string.Format("/{0}/{1}/booster", appName, appVersion), BoosterUsed);
        socket.On(string.Format("/{0}/{1}/chat", appName, appVersion), ChatMessageReceived);
        // The server's own disconnect message, separate from the built-in 'disconnect' event bound
        // above; it carries the reason that DisconnectMessageReceived acts on.
        socket.On(string.Format("/{0}/{1}/disconnect", appName, appVersion), DisconnectMessageReceived);
        socket.On(string.Format("/{0}/{1}/ping", appName, appVersion), ServerPingReceived);
        socket.On(string.Format("/{0}/{1}/setup", appName, appVersion), BoosterSetupReceived);
    }

    /// <summary>
    /// Answers each server ping with a pong first and only then forwards the ping payload to
    /// listeners.
    /// </summary>
    private void ServerPingReceived(SocketIOEvent e)
    {
        socket.Emit(string.Format("/{0}/{1}/pong", AppConfig.appName, AppConfig.appVersion));

        var data = e.data.ToString();

        NotificationCenter.Instance.OnPingReceivedEvent(data);
    }

    /// <summary>
    /// Acts on two groups of reasons. Init timeout and opponent connection loss close the socket
    /// and show a popup whose only action loads the welcome scene. The AFK-limit reason closes the
    /// socket and raises OnAFK. Any other non-null reason is ignored, and a null reason is only
    /// logged as an error.
    /// </summary>
    private void DisconnectMessageReceived(SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Disconnect message received: " + e.name + " " + e.data);
        var jsonString = e.data.ToString();
        var result = JsonConvert.DeserializeObject<DisconnectResult>(jsonString);
        if (result.reason != null)
        {
            if (result.reason.Equals("INIT-TIMEOUT") || result.reason.Equals("OPPONENT-CONNECTION-LOST"))
            {
                socket.Close();
                var title = Localization.GetLocalizedString("Gameplay/opponent_left", "Opponent left");
                var message = Localization.GetLocalizedString("Gameplay/opponent_left_game", "Opponent left the game.");
                var popup = new MNPopup(title, message);
                string firstActionTitle = Localization.GetLocalizedString("Default/back_to_menu_1", "Go back to menu");
                popup.AddAction(firstActionTitle, delegate
                {
                    SceneManager.LoadScene("WelcomeScene");
                });
                popup.Show();
            }
            else if (result.reason.Equals("PLAYER-AFK-MAX"))
            {
                socket.Close();
                NotificationCenter.Instance.OnAFK();
            }
        }
        else
            Debug.LogError("Disconnect result is empty");
    }


    /// <summary>
    /// Emit takes the socket library's JSONObject, so the typed BoosterResult is serialized to a
    /// JSON string with Newtonsoft and parsed into one; only code and index go into the payload.
    /// </summary>
    public void SendBoosterToServer(string boosterCode, int uiIndex, bool valid)
    {
        Debug.Log("[SocketIO] Send booster to server "+boosterCode);
        BoosterResult result = new BoosterResult()
        {
            code = boosterCode,
            index = uiIndex,
        };

        var data = JsonConvert.SerializeObject(result);
        JSONObject obj = new JSONObject(data);
        socket.Emit(string.Format("/{0}/{1}/use", AppConfig.appName, AppConfig.appVersion), obj);
    }

    /// <summary>
    /// Passes the raw JSON text rather than e.data, so BoostersManager parses the booster message
    /// itself.
    /// </summary>
    void BoosterUsed(SocketIOEvent e)
    {
        BoostersManager.BoosterReceived(e.rawJson);
    }

    void LagReceived(SocketIOEvent obj)
    {
        Debug.Log("[SocketIO] LAG");
        NotificationCenter.Instance.OnLagEvent();

    }

    void DisconnectReceived(SocketIOEvent obj)
    {
        Debug.Log("[SocketIO] Disconnect received");
        Destroy(socketGo);
    }

    /// <summary>
    /// Sends quit before closing; an exception from closing is logged to the console and to
    /// NotificationCenter and is not rethrown.
    /// </summary>
    void PlayerDisconnected()
    {
        Debug.Log("PlayerDisconnected received");
        SendQuitToServer();
        try
        {
            socketGo.GetComponent<SocketIOComponent>().Close();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            NotificationCenter.Instance.NewLogMessage("[ERROR] Failed at quit, playerDisconnected");
        }
    }

    /// <summary>
    /// Destroys the socket object along with this component and unsubscribes every handler added in
    /// Start, so later raises of those events no longer reach this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        try
        {
            Destroy(socketGo);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        NotificationCenter.Instance.NetworkChanged -= RebootSocket;
        NotificationCenter.Instance.CloseConnection -= CloseConnection;
        NotificationCenter.Instance.LoadingAnimationEnded -= WaitForLoadingAnimation;
        NotificationCenter.Instance.BoosterEvent -= SendBoosterToServer;
        NotificationCenter.Instance.SendChatMessage -= SendChatMessageToServer;
        NotificationCenter.Instance.ReadySent -= SendReadyToServer;
        NotificationCenter.Instance.SendLogToServerEvent -= SendLogToServer;
        NotificationCenter.Instance.BoosterSetupSend -= SendBoosterSetupToServer;

    }

    /// <summary>
    /// Sends the same player and session payload as SendJoinToServer, but on the rejoin route; the
    /// socket object is reactivated first, and FinishReceived is where this class deactivates it.
    /// </summary>
    void SendRejoinToServer()
    {
        NotificationCenter.Instance.NewLogMessage("[SocketIO] Rejoin");
        socketGo.SetActive(true);
        Debug.Log("[SocketIO] Send rejoin");

        JoinResult result = new JoinResult()
        {
            playerId = ServerConnectionConfig.playerId,
            gameSessionId = ServerConnectionConfig.gameSessionId
        };

        var jsonData = JsonConvert.SerializeObject(result);
        JSONObject obj = new JSONObject(jsonData);

        socket.Emit(string.Format("/{0}/{1}/rejoin", AppConfig.appName, AppConfig.appVersion), obj);
    }

    /// <summary>
    /// Sends this player's three configured booster slots, in slot order, as config with type
    /// 'booster'.
    /// </summary>
    void SendBoosterSetupToServer()
    {
        BoosterSetup result = new BoosterSetup()
        {
            player = ServerConnectionConfig.playerId,
            type = "booster",
            config = new string[] {MainConfig.Instance.gameplayConf.booster1, MainConfig.Instance.gameplayConf.booster2, MainConfig.Instance.gameplayConf.booster3}
        };
        var jsonData = JsonConvert.SerializeObject(result);
        JSONObject obj = new JSONObject(jsonData);
        socket.Emit(string.Format("/{0}/{1}/setup", AppConfig.appName, AppConfig.appVersion), obj);
    }

    /// <summary>
    /// Setups whose player is p1ID are dropped; any other setup's config is forwarded to
    /// OnBoosterSetupReceived.
    /// </summary>
    private void BoosterSetupReceived(SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Booster setup received: " + e.name + " " + e.data);
        var jsonString = e.data.ToString();
        var result = JsonConvert.DeserializeObject<BoosterSetup>(jsonString);
        if (result.player != ServerConnectionConfig.p1ID)
            NotificationCenter.Instance.OnBoosterSetupReceived(result.config);
    }
    /// <summary>
    /// Connect error, disconnect, reconnect error and reconnect failed raise OnLagEvent as well as
    /// logging; connect timeout, reconnect attempts and reconnecting are only logged.
    /// </summary>
    void ConnectError(SocketIOEvent obj)
    {
        Debug.Log("[SocketIO] Connect error");
        NotificationCenter.Instance.OnLagEvent();
        NotificationCenter.Instance.NewLogMessage("[ERROR] Connect error");
    }

    void ConnectTimeout(SocketIOEvent obj)
    {
        Debug.Log("[SocketIO] Connect timeout");
        NotificationCenter.Instance.NewLogMessage("[ERROR] Connect timeout");
    }

    void Disconnect(SocketIOEvent obj)
    {
        Debug.LogError("DISCONNECT");
        Debug.Log("[SocketIO] Disconnect");
        lostConnection = false;
        NotificationCenter.Instance.OnLagEvent();
        NotificationCenter.Instance.NewLogMessage("[ERROR] Disconnect");
    }

    /// <summary>
    /// Forwards the reconnect payload through the same ping event as ping_time and pong, so
    /// OnPingReceivedEvent listeners see a reconnect as a ping update.
    /// </summary>
    void Reconnect(SocketIOEvent obj)
    {
        Debug.Log("[SocketIO] Reconnect");
        NotificationCenter.Instance.OnPingReceivedEvent(obj.data.ToString());
        NotificationCenter.Instance.NewLogMessage("[ERROR] reconnect");
    }

    void ReconnectAttempt(SocketIOEvent obj)
    {
        Debug.Log("[SocketIO] Reconnect attempt");
        NotificationCenter.Instance.NewLogMessage("[ERROR] reconnect attempt");
    }

    void Reconnecting(SocketIOEvent obj)
    {
        Debug.Log("[SocketIO] Reconnecting");
        NotificationCenter.Instance.NewLogMessage("[ERROR] reconnecting");
    }

    void ReconnectError(SocketIOEvent obj)
    {
        Debug.Log("[SocketIO] Reconnect error");
        NotificationCenter.Instance.OnLagEvent();
        NotificationCenter.Instance.NewLogMessage("[ERROR] reconnect error");
    }

    void ReconnectFailed(SocketIOEvent obj)
    {
        Debug.Log("[SocketIO] Reconnect failed");
        NotificationCenter.Instance.OnLagEvent();
        NotificationCenter.Instance.NewLogMessage("[ERROR] reconnect failed");
    }

    void PingTimeReceived(SocketIOEvent obj)
    {
        NotificationCenter.Instance.OnPingReceivedEvent(obj.data.ToString());
    }

    void PongReceived(SocketIOEvent obj)
    {
        Debug.Log("[SocketIO] Pong");
        NotificationCenter.Instance.OnPingReceivedEvent(obj.data.ToString());
    }

    /// <summary>
    /// Parses the server warning into WarningMessage and forwards it without changes.
    /// </summary>
    void WarningReceived(SocketIOEvent obj)
    {
        var jsonString = obj.data.ToString();
        var result = JsonConvert.DeserializeObject<WarningMessage>(jsonString);
        NotificationCenter.Instance.OnWarningReceivedEvent(result);
    }

    /// <summary>
    /// Sends player and message as a ChatResult, the same shape ChatMessageReceived parses when the
    /// message comes back.
    /// </summary>
    public void SendChatMessageToServer(string playerId, string message)
    {
        ChatResult chatResult = new ChatResult();
        chatResult.message = message;
        chatResult.player = playerId;
        var data = JsonConvert.SerializeObject(chatResult);
        JSONObject obj = new JSONObject(data);
        Debug.Log("Message was sent " + data);
        socket.Emit(string.Format("/{0}/{1}/chat", AppConfig.appName, AppConfig.appVersion), obj);
    }

    /// <summary>
    /// joinSent becomes true right after the emit, so ConnectMessageReceived sends a rejoin on
    /// every later connected message.
    /// </summary>
    public void SendJoinToServer()
    {
        Debug.Log("[SocketIO] Send join");

        JoinResult result = new JoinResult()
        {
            playerId = ServerConnectionConfig.playerId,
            gameSessionId = ServerConnectionConfig.gameSessionId
        };
        Debug.Log("GameSessionID: " + ServerConnectionConfig.gameSessionId);
        var jsonData = JsonConvert.SerializeObject(result);
        JSONObject obj = new JSONObject(jsonData);
        socket.Emit(string.Format("/{0}/{1}/join", AppConfig.appName, AppConfig.appVersion), obj);
        joinSent = true;
    }

    public void SendReadyToServer()
    {
        NotificationCenter.Instance.NewLogMessage("[SocketIO] Send ready");
        Debug.Log("[SocketIO] Send ready");
        socket.Emit(string.Format("/{0}/{1}/ready", AppConfig.appName, AppConfig.appVersion));
    }

    /// <summary>
    /// The log line is written even when gameOver stops the emit.
    /// </summary>
    public void SendNextToServer()
    {
        NotificationCenter.Instance.NewLogMessage("[SocketIO] Send next");

        if (gameOver)
            return;

        Debug.Log("[SocketIO] Send next");
        socket.Emit(string.Format("/{0}/{1}/next", AppConfig.appName, AppConfig.appVersion));
    }

    /// <summary>
    /// Each step sits in its own try. If serialization fails, the empty JSONObject created
    /// beforehand is emitted. If socket is null, the NullReferenceException is logged instead of
    /// thrown.
    /// </summary>
    public void SendRevealToServer(CardModel card)
    {
        NotificationCenter.Instance.NewLogMessage("[SocketIO] Send reveal " + card.index);
        Debug.Log("[SocketIO] Send reveal1: ");

        RevealResult message = new RevealResult();

        try
        {
            message.index = card.index;
        }
        catch (Exception e)
        {
            Debug.Log("[SocketIO] send reveal exception: " + e.Message);
        }
        JSONObject obj = new JSONObject();

        try
        {
            var data = JsonConvert.SerializeObject(message);
            obj = new JSONObject(data);
        }
        catch (Exception e)
        {
            Debug.Log("[SocketIO] send reveal exception: " + e.Message);
        }
        try
        {
            socket.Emit(string.Format("/{0}/{1}/reveal", AppConfig.appName, AppConfig.appVersion), obj);
        }
        catch (NullReferenceException)
        {
            Debug.Log("socket is null");
        }
    }

    /// <summary>
    /// Appends the message text to the event name after '/chat/' and emits no payload; the
    /// two-argument overload sends the chat as JSON instead.
    /// </summary>
    public void SendChatMessageToServer(string message)
    {
        Debug.Log("[SocketIO] Send chat message");
        socket.Emit(string.Format("/{0}/{1}/chat/", AppConfig.appName, AppConfig.appVersion) + message);
    }

    /// <summary>
    /// Serializing a plain string gives a quoted JSON string literal, so hello becomes "hello"
    /// before it is handed to JSONObject.
    /// </summary>
    public void SendLogToServer(string message)
    {
        Debug.Log("[SocketIO] Send log");
        var logData = JsonConvert.SerializeObject(message);
        JSONObject logObj = new JSONObject(logData);
        Debug.Log("SERVER LOG " + logObj);
        socket.Emit(string.Format("/{0}/{1}/log", AppConfig.appName, AppConfig.appVersion), logObj);
    }

    /// <summary>
    /// Any exception from emitting, such as socket not being assigned yet, is caught and only
    /// reported through NotificationCenter.
    /// </summary>
    public void SendQuitToServer()
    {
        try
        {
            Debug.Log("[SocketIO] Send quit");
            socket.Emit(string.Format("/{0}/{1}/quit", AppConfig.appName, AppConfig.appVersion));
        }
        catch
        {
            NotificationCenter.Instance.NewLogMessage("[ERROR] quit failed at sendquittoserver");
        }
    }

    /// <summary>
    /// Raises the ping event with an empty payload when the built-in connect event arrives.
    /// </summary>
    public void ConnectReceived(SocketIOEvent e)
    {
        NotificationCenter.Instance.OnPingReceivedEvent(string.Empty);
        Debug.Log("[SocketIO] Connect received: " + e.name + " " + e.data);
    }

    public void OpenReceived(SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Open received: " + e.name + " " + e.data + ", socketid: " + socket.sid);
        NotificationCenter.Instance.OnOpenMessageReceived();
    }

    /// <summary>
    /// Dispatches on the server error code. '500' raises the cannot-sync event, and '538' shows a
    /// popup whose action loads the welcome scene. Codes 6141 to 6145 go to BoostersManager, and
    /// 8776 and 8777 hide the card at payload.index. Any other code is only logged by the first
    /// line.
    /// </summary>
    public void ErrorReceived(SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Error received: " + e.name + " " + e.data.ToString());
        var jsonString = e.data.ToString();
        var result = JsonConvert.DeserializeObject<ErrorResult>(jsonString);
        switch (result.code)
        {
            case "500":
                Debug.Log("CANT SYNC");
                NotificationCenter.Instance.OnCantSyncError();
                break;
            case "538":
                {
                    var title = Localization.GetLocalizedString("Default/connection_issues", "Connection issues");
                    var message = Localization.GetLocalizedString("Default/connection_4", "Problems connecting with server");
                    var popup = new MNPopup(title, message);
                    string firstActionTitle = Localization.GetLocalizedString("Default/back_to_menu_1", "Go back to menu");
                    popup.AddAction(firstActionTitle, delegate
                    {
                        SceneManager.LoadScene("WelcomeScene");
                    });
                    popup.Show();
                }
                break;
            case "6141":
            case "6142":
            case "6143":
            case "6144":
            case "6145":
                BoostersManager.BoosterCantBeUsed(result);
                break;
            case "8776":
                NotificationCenter.Instance.OnHideCardOnErrorEvent(result.payload.index);
                break;
            case "8777":
                NotificationCenter.Instance.OnHideCardOnErrorEvent(result.payload.index);
                break;
        }
    }

    /// <summary>
    /// Once FinishReceived has set gameOver, a close no longer raises the no-internet alert.
    /// </summary>
    public void CloseReceived(SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Close received: " + e.name + " " + e.data);
        lostConnection = true;
        if (!gameOver)
            NotificationCenter.Instance.OnNoInternetConnectionAlertEvent();
    }

    public void ChatMessageReceived(SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Chat message received: " + e.name + " " + e.data);
        string jsonString = e.data.ToString();
        Debug.Log(jsonString);
        ChatResult chatResult = JsonConvert.DeserializeObject<ChatResult>(jsonString);
        Debug.Log("[SocketIO] Chat message received: " + e.name + " " + e.data);
        NotificationCenter.Instance.OnChatMessageReceived(chatResult.player, chatResult.message);
    }

    /// <summary>
    /// Rebuilds client state from a server snapshot: game and turn times, whose turn it is, every
    /// board card, both scores, and a next request if the server is waiting. The UI refresh events
    /// are raised last.
    /// </summary>
    void SyncReceived(SocketIOEvent e)
    {
        NotificationCenter.Instance.NewLogMessage("[SocketIO] Sync received: " + e.name + " " + e.data);
        NotificationCenter.Instance.OnSyncMessageEvent();

        Debug.Log("[SocketIO] Sync received: " + e.name + " " + e.data);
        SyncResult messageResult = new SyncResult();
        try
        {
            string jsonString = e.data.ToString();
            messageResult = JsonConvert.DeserializeObject<SyncResult>(jsonString);
        }
        catch (Exception ex)
        {
            Debug.Log("Sync exception "+ex.Message);
        }

        MainConfig.Instance.gameplayConf.baseTime = messageResult.time.game;
        MainConfig.Instance.gameplayConf.turnTime = messageResult.time.turn;
        MainConfig.Instance.gameplayConf.turnTimeRemaining = messageResult.time.turnRemaining;

        GameplayModel.Instance.baseTime = MainConfig.Instance.gameplayConf.baseTime;
        GameplayModel.Instance.turnTime = MainConfig.Instance.gameplayConf.turnTime;
        GameplayModel.Instance.numberOfCardsCurrentlyRevealed = 0;

        // This provisional state decides below whether revealed cards count toward
        // numberOfCardsCurrentlyRevealed; SetGameplayState later recomputes the state from the
        // same player id.
        if (string.Compare(messageResult.player, ServerConnectionConfig.playerId) == 0)
            MainConfig.Instance.gameplayConf.gameplayState = GameplayState.PlayerTurn;
        else
            MainConfig.Instance.gameplayConf.gameplayState = GameplayState.OpponentTurn;


        // Reads exactly gridConf.size entries of board, so the snapshot must have at least that
        // many. Inactive cards are destroyed with value 0, active revealed cards replay the reveal
        // animation, and the rest are hidden with their value. Example: on the player's turn with
        // two active revealed cards, numberOfCardsCurrentlyRevealed ends at 2.
        for (int i = 0; i < MainConfig.Instance.gridConf.size; i++)
        {
            Debug.Log("[SocketIO] Sync card index " + i);
            if (!messageResult.board[i].active)
            {
                Debug.Log("[SocketIO] Sync card active index " + i);

                CardConfig cardConfig = new CardConfig(i, 0);
                NotificationCenter.Instance.OnSimpleDestroy(cardConfig);

            }
                
            else if (messageResult.board[i].revealed)
            {
                if (MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn)
                    GameplayModel.Instance.numberOfCardsCurrentlyRevealed++;
                Debug.Log("[SocketIO] Sync card revealed index " + i);
                CardConfig cardConfig = new CardConfig(i, messageResult.board[i].value);
                NotificationCenter.Instance.OnRevealAnimationMessageEvent(cardConfig);
            }
            else
            {
                CardConfig cardConfig = new CardConfig(i, messageResult.board[i].value);
                NotificationCenter.Instance.OnHideCardOnSyncEvent(cardConfig);
            }
        }

        Debug.Log("[SocketIO] Sync set gameplay state");
        MainConfig.Instance.gameplayConf.SetGameplayState(messageResult.player);

        // Copies the state that SetGameplayState produced into GameplayModel and enables tapping
        // only for the player's own turn.
        GameplayModel.Instance.gameplayState = MainConfig.Instance.gameplayConf.gameplayState;
        if (MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn)
            GameplayModel.Instance.canTap = true;
        else
        {
            Debug.Log("Sync made me unable to tap");
            GameplayModel.Instance.canTap = false;
        }
        // The entry matching playerId sets playerPoints and every other entry sets opponentPoints,
        // so if there are several other entries the last one wins.
        foreach (PointsResult point in messageResult.points)
        {
            Debug.Log("[SocketIO] Sync points");
            if (point.id.Equals(ServerConnectionConfig.playerId))
                MainConfig.Instance.gameplayConf.playerPoints = point.amount;
            else
                MainConfig.Instance.gameplayConf.opponentPoints = point.amount;
        }

        // If the server reports it is waiting, next is sent at once; after game over
        // SendNextToServer emits nothing.
        if (messageResult.waiting)
        {
            Debug.Log("Sending next via sync");
            SendNextToServer();
        }

        Debug.Log("[SocketIO] Sync on update points ui event");
        NotificationCenter.Instance.OnUpdatePointsUIEvent();
        NotificationCenter.Instance.OnDisplayPointsUIEvent();
        // The remaining turn time from the snapshot goes to OnSyncReceived after the points UI has
        // been refreshed.
        NotificationCenter.Instance.OnSyncReceived(messageResult.time.turnRemaining);
    }

    /// <summary>
    /// The app-level connected message, not the built-in connect, decides join versus rejoin: the
    /// first one joins and each later one rejoins. OnSocketConnected is raised in both cases.
    /// </summary>
    void ConnectMessageReceived(SocketIOEvent e)
    {
        NotificationCenter.Instance.NewLogMessage("[SocketIO] My connected received");
        Debug.Log("[SocketIO] My connected received");
        if (!joinSent)
        {
            SendJoinToServer();
        }
        else
        {
            SendRejoinToServer();
        }
        NotificationCenter.Instance.OnSocketConnected();
    }

    /// <summary>
    /// Clears the stored last turn, records the opponent from opponents[0], copies game and turn
    /// times and sets who moves first. Each part has its own try, so missing opponent, time or
    /// first-player data is logged and the remaining parts still apply. turnTimeRemaining starts at
    /// the full turn time.
    /// </summary>
    public void InitReceived(SocketIOEvent e)
    {

        NotificationCenter.Instance.NewLogMessage("[SocketIO] Init received: " + e.name + " " + e.data + " from player " + ServerConnectionConfig.p1username);
        Debug.Log("[SocketIO] Init received: " + e.name + " " + e.data);

        LastTurnResult.turnResult = null;

        joined = true;
        var jsonString = e.data.ToString();
        InitResult matchResult = JsonConvert.DeserializeObject<InitResult>(jsonString);

        try
        {
        ServerConnectionConfig.p2ID = matchResult.opponents[0].id;
        ServerConnectionConfig.p2username = matchResult.opponents[0].name;
            // An opponent id containing 'id-bot' is reported to analytics as a bot game.
            if(ServerConnectionConfig.p2ID.Contains("id-bot"))
                AnalyticsEvent.BotGame();
        }
        catch
        {
            Debug.LogError("Opponent data missing");
        }
        try
        {
            MainConfig.Instance.gameplayConf.baseTime = matchResult.time.game;
        }
        catch (NullReferenceException)
        {
            Debug.Log("[ServerConnection] Init base time is null");
        }
        try
        {
            MainConfig.Instance.gameplayConf.turnTime = matchResult.time.turn;
            MainConfig.Instance.gameplayConf.turnTimeRemaining = matchResult.time.turn;
        }
        catch (NullReferenceException)
        {
            Debug.Log("[ServerConnection] Init turn time is null");
        }
        try
        {
            MainConfig.Instance.gameplayConf.SetGameplayState(matchResult.first);
        }
        catch (NullReferenceException)
        {
            Debug.Log("[ServerConnection] Init player is null");
        }

        NotificationCenter.Instance.OnInitResultReceived(matchResult);
        NotificationCenter.Instance.OnInitReceived();
        isInitiated = true;
    }

    /// <summary>
    /// If init arrived before the loading animation ended, OnInitReceived is raised again here;
    /// otherwise only an error line is logged.
    /// </summary>
    public void WaitForLoadingAnimation()
    {
        if (isInitiated)
            NotificationCenter.Instance.OnInitReceived();
        else
            NotificationCenter.Instance.NewLogMessage("Connection error");
    }

    /// <summary>
    /// Raises game-ready at once and schedules the gameplay start one second later, while the
    /// turn-start timestamp from the raw JSON is forwarded immediately, so OnTurnStartReceived
    /// fires before OnStartReceived.
    /// </summary>
    public void StartReceived(SocketIOEvent e)
    {
        NotificationCenter.Instance.OnGameReady();
        StartCoroutine(StartGameplayAfterDelay(e, 1.0f));

        ResumeResult matchResult = JsonConvert.DeserializeObject<ResumeResult>(e.rawJson);
        NotificationCenter.Instance.OnTurnStartReceived(matchResult.utc);
    }

    /// <summary>
    /// Resets GameplayModel after the delay, then enables tapping only if the state set by
    /// InitReceived says it is the player's turn.
    /// </summary>
    IEnumerator StartGameplayAfterDelay(SocketIOEvent e, float delay)
    {
        yield return new WaitForSeconds(delay);

        AnalyticsEvent.GameplayStarted();
        NotificationCenter.Instance.NewLogMessage("[SocketIO] Start received: " + e.name + " " + e.data);
        Debug.Log("[SocketIO] Start received: " + e.name + " " + e.data + "turn: " + MainConfig.Instance.gameplayConf.gameplayState);

        String msg = e.data.ToString();
        GameplayModel.Instance.Reset();
        if (MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn)
        {
            GameplayModel.Instance.canTap = true;
        }
        else
            GameplayModel.Instance.canTap = false;

        NotificationCenter.Instance.OnStartReceived();
    }

    /// <summary>
    /// Stores the card as lastCardResult, plays its reveal animation and removes the first
    /// recentlyRevealedCards entry with the same index; a NullReferenceException in those steps is
    /// logged and the notifications after it still run.
    /// </summary>
    public void CardReceived(SocketIOEvent e)
    {
        NotificationCenter.Instance.NewLogMessage("[SocketIO] Card received: " + e.name + " " + e.data);
        Debug.Log("[SocketIO] Card received: " + e.name + " " + e.data);
        string jsonString = e.data.ToString();
        CardResult cardResult = JsonConvert.DeserializeObject<CardResult>(jsonString);
        GameplayModel.Instance.lastCardResult = cardResult;

        try
        {
        CardConfig cardConfig = new CardConfig(cardResult.index, cardResult.value);
        NotificationCenter.Instance.OnRevealAnimationMessageEvent(cardConfig);
            CardConfig flasbackCard = GameplayModel.Instance.recentlyRevealedCards.Find(x => x.index == cardResult.index);
            if (flasbackCard != null)
            {
                GameplayModel.Instance.recentlyRevealedCards.Remove(flasbackCard);
            }
        }
        catch (NullReferenceException)
        {
            Debug.LogError("[ServerConnection] Card is null");
        }

        NotificationCenter.Instance.NewLogMessage("Card received " + cardResult.index);
        NotificationCenter.Instance.OnCardReceived();
    }

    /// <summary>
    /// Handles a finished turn. It stores the turn in LastTurnResult for the later resume message,
    /// blocks tapping and sets NoTurn until then, and updates cards left, points and next turn
    /// time. A missing first or second card raises OnTurnOvertimeReceived and returns before the
    /// finish notifications.
    /// </summary>
    public void TurnReceived(SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Turn received: " + e.name + " " + e.data);
        string jsonString = e.data.ToString();
        TurnResult turnResult = JsonConvert.DeserializeObject<TurnResult>(jsonString);
        LastTurnResult.turnResult = turnResult;
        // The second card becomes lastCardResult even before the null checks below; a turn with no
        // cards leaves it null.
        GameplayModel.Instance.lastCardResult = turnResult.cards != null ? turnResult.cards.secondCard : null;

        NotificationCenter.Instance.NewLogMessage("[SocketIO] Turn received: " + e.name + " " + e.data);

        Debug.Log("Turn made me unable to tap");
        GameplayModel.Instance.canTap = false;
        GameplayModel.Instance.gameplayState = GameplayState.NoTurn;

        MainConfig.Instance.gameplayConf.cardsLeft = turnResult.cardsLeft;

        try
        {
            foreach (PointsResult point in turnResult.points)
            {
                if (point.id.Equals(ServerConnectionConfig.playerId))
                    MainConfig.Instance.gameplayConf.playerPoints = point.amount;
                else
                    MainConfig.Instance.gameplayConf.opponentPoints = point.amount;
            }
        }
        catch (NullReferenceException)
        {
            Debug.Log("[ServerConnection] Turn points is null");
        }
        try
        {
            MainConfig.Instance.gameplayConf.turnTime = turnResult.next.time;
        }
        catch (NullReferenceException)
        {
            Debug.Log("[ServerConnection] Turn next time is null");
        }

        try
        {

            // Unlike the second card, the first card gets no reveal animation here; it only
            // updates recentlyRevealedCards.
            CardConfig firstCardConfig = new CardConfig(turnResult.cards.firstCard.index, turnResult.cards.firstCard.value);
            CardConfig flasbackCard = GameplayModel.Instance.recentlyRevealedCards.Find(x => x.index == turnResult.cards.firstCard.index);
            if (flasbackCard != null)
            {
                GameplayModel.Instance.recentlyRevealedCards.Remove(flasbackCard);
            }
            // Example: an invalid turn on cards 3 and 7 leaves entries for indexes 3 and 7 with
            // their values; a valid turn removes any earlier entries for them and adds none.
            if (!turnResult.valid)
            {
                Debug.Log("[ServerConnection] add 1st flasback");
                GameplayModel.Instance.recentlyRevealedCards.Add(new CardConfig(turnResult.cards.firstCard.index, turnResult.cards.firstCard.value));
            }
        }
        catch (NullReferenceException)
        {
            Debug.Log("[ServerConnection] Turn first card is null");
            NotificationCenter.Instance.OnTurnOvertimeReceived(turnResult);
            return;
        }

        try
        {
            CardConfig secondCardConfig = new CardConfig(turnResult.cards.secondCard.index, turnResult.cards.secondCard.value);
            NotificationCenter.Instance.OnRevealAnimationMessageEvent(secondCardConfig);
            CardConfig flasbackCard = GameplayModel.Instance.recentlyRevealedCards.Find(x => x.index == turnResult.cards.secondCard.index);
            if (flasbackCard != null)
            {
                GameplayModel.Instance.recentlyRevealedCards.Remove(flasbackCard);
            }
            if (!turnResult.valid)
            {
                Debug.Log("[ServerConnection] add 2nd flasback");
                GameplayModel.Instance.recentlyRevealedCards.Add(new CardConfig(turnResult.cards.secondCard.index, turnResult.cards.secondCard.value));
            }
        }
        catch (NullReferenceException)
        {
            Debug.Log("[ServerConnection] Turn second card is null");
            NotificationCenter.Instance.OnTurnOvertimeReceived(turnResult);
            return;
        }
        try
        {
            // Equal values on the two cards trigger a points UI refresh.
            if (turnResult.cards.firstCard.value == turnResult.cards.secondCard.value)
                NotificationCenter.Instance.OnUpdatePointsUIEvent();
        }
        catch (Exception e2)
        {
            Debug.LogError("Server connection error" + e2.Message);
        }

        // Compared with the Cognito id: if the next player is this player, an invalid turn raises
        // OnPlayerTurnStart and a valid one raises OnPlayerMatchCard; if not, neither is raised.
        if (turnResult.next.player.Equals(CognitoIdManager.Instance.GetCognitoId()) && turnResult.valid == false)
            NotificationCenter.Instance.OnPlayerTurnStart();
        if (turnResult.next.player.Equals(CognitoIdManager.Instance.GetCognitoId()) && turnResult.valid == true)
            NotificationCenter.Instance.OnPlayerMatchCard();
        Debug.Log("[ServerConnection] on turn");
        NotificationCenter.Instance.OnFinishTurn(turnResult);
        NotificationCenter.Instance.OnTurnReceived();
    }

    /// <summary>
    /// Precondition: a turn message has arrived since init, because InitReceived clears
    /// LastTurnResult and its next player decides the state and tapping here. Also resets the
    /// revealed count and gameplayConf and forwards the turn-start timestamp.
    /// </summary>
    public void StartTurnReceived(SocketIOEvent e)
    {
        NotificationCenter.Instance.NewLogMessage("[SocketIO] Start turn received: " + e.name + " " + e.data);
        Debug.Log("[SocketIO] Start turn received: " + e.name + " " + e.data);
        MainConfig.Instance.gameplayConf.SetGameplayState(LastTurnResult.turnResult.next.player);
        if (MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn)
        {
            GameplayModel.Instance.canTap = true;
        }
        else
            GameplayModel.Instance.canTap = false;

        GameplayModel.Instance.gameplayState = MainConfig.Instance.gameplayConf.gameplayState;
        GameplayModel.Instance.numberOfCardsCurrentlyRevealed = 0;
        MainConfig.Instance.gameplayConf.Reset();
        Debug.Log("[SocketIO] Start turn received: " + e.name + " " + e.data);

        ResumeResult matchResult = JsonConvert.DeserializeObject<ResumeResult>(e.rawJson);
        NotificationCenter.Instance.OnTurnStartReceived(matchResult.utc);

        NotificationCenter.Instance.OnStartTurnReceived();
    }

    /// <summary>
    /// Sets gameOver and deactivates the socket object, then stores progression, handles the finish
    /// reason, works out win, lose or draw and reports analytics. The countdown at the end runs for
    /// every reason, and because StartEndGameDelayed restarts the coroutine it replaces any earlier
    /// call in the switch.
    /// </summary>
    public void FinishReceived(SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Finish received: " + e.name + " " + e.data);
        NotificationCenter.Instance.NewLogMessage("[SocketIO] Finish received: " + e.name + " " + e.data);
        gameOver = true;
        socketGo.SetActive(false);
        string jsonString = e.data.ToString();
        FinishResult finishResult = JsonConvert.DeserializeObject<FinishResult>(jsonString);
        NotificationCenter.Instance.NewLogMessage("Finish received reason " + finishResult.reason);
        
        ProfileController.Instance.progressResult = finishResult.progression;

        switch (finishResult.reason)
        {
            case "PLAYER-CONNECTION-LOST":
                {
                    NotificationCenter.Instance.OnLooksLikeOpponentLeftMatch();
                    Debug.Log("Looks like op left ma");
                    if (!finishResult.interactions)
                        StartEndGameDelayed(GameplayDelaysConfig.gameplayDelaysConfig.delays.endOfGameDelay / 1000f);
                }
                break;
            case "PLAYER-QUIT-GAME":
                {
                    NotificationCenter.Instance.OnLooksLikeOpponentLeftMatch();
                    Debug.Log("Looks like op left ma");
                    if (!finishResult.interactions)
                        StartEndGameDelayed(GameplayDelaysConfig.gameplayDelaysConfig.delays.endOfGameDelay / 1000f);
                }
                break;
            case "PLAYER-AFK-MAX":
                {
                Debug.LogError("case PLAYER - AFK - MAX:");
                // reasonPlayer decides: if it is this player, OnAFK is raised; otherwise the case
                // is handled like the opponent leaving.
                if (finishResult.reasonPlayer.Equals(ServerConnectionConfig.playerId))
                {
                    NotificationCenter.Instance.OnAFK();
                    StartEndGameDelayed(GameplayDelaysConfig.gameplayDelaysConfig.delays.endOfGameDelay / 1000f);
                }
                else
                {
                    NotificationCenter.Instance.OnLooksLikeOpponentLeftMatch();
                    Debug.Log("Looks like op left ma");
                    if (!finishResult.interactions)
                        StartEndGameDelayed(GameplayDelaysConfig.gameplayDelaysConfig.delays.endOfGameDelay / 1000f);
                }
                }
                break;
            case "END-OF-GAME":
                {

                }
                break;
            default:
                {
                    NotificationCenter.Instance.NewLogMessage("default reason");
                    Debug.Log("default reason");
                }
                break;
        }
        MainConfig.Instance.gameplayConf.winner = finishResult.winner;
        Debug.Log("[SocketIO] winner: " );
        string result = string.Empty;
        // A winner equal to p1ID is a win and one equal to p2ID is a loss. Any other non-empty id
        // is a draw and leaves SummaryScreenData.winner unchanged. A null or empty winner is also
        // a draw and clears it.
        if (finishResult.winner != null && finishResult.winner != string.Empty)
        {
            if (MainConfig.Instance.gameplayConf.winner.Equals(ServerConnectionConfig.p1ID))
            {
                SummaryScreenData.winner = "p1";
                result = "win";
            }
            else if (MainConfig.Instance.gameplayConf.winner.Equals(ServerConnectionConfig.p2ID))
            {
                SummaryScreenData.winner = "p2";
                result = "lose";
            }
            else
                result = "draw";
            Debug.LogWarning(jsonString);
        }
        else
        {
            Debug.LogError(jsonString);

            SummaryScreenData.winner = string.Empty;
            result = "draw";
        }
        Debug.Log("[SocketIO] winner: " + MainConfig.Instance.gameplayConf.winner);
        // A non-zero level sets levelUp; xp is stored and reported as earned only when non-zero,
        // while GameplayFinished is reported with it in every case.
        if (finishResult.progression.level != 0)
        {
            MainConfig.Instance.gameplayConf.levelUp = true;
        }
        if (finishResult.progression.xp != 0)
        {
            MainConfig.Instance.gameplayConf.xpGained = finishResult.progression.xp;
            SummaryScreenData.xp = finishResult.progression.xp;
            AnalyticsEvent.ReportInGameItem(AnalyticsEvent.EconomyAction.Earn, AnalyticsEvent.EconomyItemName.experience, AnalyticsEvent.EconomySource.gameplay, finishResult.progression.xp);
        }
        AnalyticsEvent.GameplayFinished(result, finishResult.progression.xp);
        if (MainConfig.Instance.gameplayConf.levelUp)
        {
            AnalyticsEvent.LevelUp();
        }
        NotificationCenter.Instance.OnFinishReceived();
        StartEndGameDelayed(GameplayDelaysConfig.gameplayDelaysConfig.delays.endOfGameDelay / 1000f);
    }

    /// <summary>
    /// Stops any pending countdown before starting a new one, so EndGame runs once, after the
    /// latest call; for example two 3 second calls in the same frame end the game 3 seconds after
    /// the second.
    /// </summary>
    void StartEndGameDelayed(float delay)
    {
        if (endGameCoroutine != null)
        {
            StopCoroutine(endGameCoroutine);
            endGameCoroutine = null;
        }

        endGameCoroutine = StartCoroutine(EndgameDelayed(delay));
    }
    IEnumerator EndgameDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        EndGame();
    }

    /// <summary>
    /// Human games call GoToSummary after 2 seconds, and AI games set Repeat.repeat and call
    /// GoToWelcome after 1 second. Invoke finds the method by its name string, so these strings
    /// must match the method names.
    /// </summary>
    void EndGame()
    {
        Debug.Log("[SocketIO] winner: " + MainConfig.Instance.gameplayConf.winner);
        NotificationCenter.Instance.OnGameEnding();
        NotificationCenter.Instance.OnCheckBoardState();

        if (!MainConfig.Instance.gameplayConf.isAi)
            Invoke("GoToSummary", 2f);
        else
        {
            Repeat.repeat = true;
            Invoke("GoToWelcome", 1f);
        }
    }

    /// <summary>
    /// Raises the scene-transition event, then loads the summary scene 0.5 seconds later through
    /// Invoke.
    /// </summary>
    void GoToSummary()
    {
        Debug.Log("[SocketIO] winner: " + MainConfig.Instance.gameplayConf.winner);
        NotificationCenter.Instance.OnNextSceneTransition();
        Invoke("LoadSummary", 0.5f);
    }

    void LoadSummary()
    {
        SceneManager.LoadScene("SummaryScene");
    }

    /// <summary>
    /// For AI games Repeat.repeat is set before loading; other games load the welcome scene without
    /// changing it.
    /// </summary>
    void GoToWelcome()
    {
        if (MainConfig.Instance.gameplayConf.isAi)
            Repeat.repeat = true;
        SceneManager.LoadScene("WelcomeScene");
    }

    /// <summary>
    /// Raises OnKickReceived without passing on the message payload.
    /// </summary>
    public void KickReceived(SocketIOEvent e)
    {
        Debug.Log("[SocketIO] Kick received: " + e.name + " " + e.data);
        string jsonString = e.data.ToString();
        NotificationCenter.Instance.OnKickReceived();
    }
}
