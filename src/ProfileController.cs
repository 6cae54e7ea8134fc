/*
 * Keeps one persistent controller that downloads the level-XP table, loads the player's profile
 * from the game server, and answers questions about worlds, levels and finished games. The first
 * instance to wake registers itself, survives scene loads, and starts a coroutine that waits for a
 * server to be chosen before fetching the levels. Profile data comes in through CreateProfile,
 * GetProfile or the Facebook chain; that chain runs GetProfileFB, then SendFacebookRequest, which
 * calls GetProfile again on success. UpdateProfile rebuilds the world list and copies the result
 * into ProfileConfig, CurrentPlayer and GiftController before raising NotificationCenter events.
 * Later box and gift-slot answers patch the held profile in place.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfileController : MonoBehaviour
{
    public LobbyAPI lobbyApi;

    /// <summary>
    /// Set by the first Awake, so Instance returns null before any controller has woken.
    /// </summary>
    private static ProfileController instance;
    public static ProfileController Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Filled only when the levels request succeeds; GetPlayerLevel reads it without a null check.
    /// </summary>
    public PlayerLevel[] playerLevelsTable;
    public ProgressResult progressResult;
    public ProfileDataResult playerProfile;
    /// <summary>
    /// Becomes true on the first UpdateProfile and stays true, so the undarken callback runs once.
    /// </summary>
    public bool profileLoaded = false;
    private const string HASHTABLE_KEY_NAME = "name";
    /// <summary>
    /// Also used as the PlayerPrefs key for the stored Facebook id in SetFacebookData.
    /// </summary>
    private const string HASHTABLE_KEY_FBID = "facebookId";
    public bool welcomeSceneTutorialActive = false;

    /// <summary>
    /// A world counts as locked when its requiredCards array is non-empty. The search starts from
    /// the world count, so with no locked world the count itself is returned. Example: worlds 1..3
    /// with 2 and 3 locked gives 2, and with none locked it gives 3. With no profile it returns -1.
    /// </summary>
    public int GetLowestLockedWorldID()
    {
        if (playerProfile == null)
            return -1;

        int lowestWorldID = playerProfile.world.Length;

        for (int i = 0; i < playerProfile.world.Length; i++)
        {
            if (playerProfile.world[i].requiredCards.Length > 0)
            {
                if (lowestWorldID > playerProfile.world[i].id)
                    lowestWorldID = playerProfile.world[i].id;
            }
        }

        return lowestWorldID;
    }

    /// <summary>
    /// A world counts as unlocked when requiredCards is empty. Returns 0 if none is unlocked and -1
    /// if no profile is loaded.
    /// </summary>
    public int GetHighestUnlockedWorldID()
    {
        if (playerProfile == null)
            return -1;

        int highestWorldID = 0;

        for (int i = 0; i < playerProfile.world.Length; i++)
        {
            if (playerProfile.world[i].requiredCards.Length == 0)
            {
                if (highestWorldID < playerProfile.world[i].id)
                    highestWorldID = playerProfile.world[i].id;
            }
        }

        return highestWorldID;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            StartCoroutine(GetLevelsCoroutine());
        }
        else
        {
            // Destroys the whole game object of a duplicate, so it never starts a second levels
            // download.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Rejects names over 12 characters before any request is sent, unlike SetFacebookData, which
    /// truncates them. The id and name travel as a header hashtable to /gs/{appVersion}/profile.
    /// </summary>
    public void CreateProfile(string cognitoId, string name)
    {
        if (name.Length > 12)
        {
            NotificationCenter.Instance.OnProfileCreationFailed("Name cannot be longer than 12 characters.");
            return;
        }
        Debug.Log("CREATING PROFILE");

        string url = string.Format("http://{1}:{2}/gs/{0}/profile", AppConfig.appVersion, ServerConnectionConfig.ip, ServerConnectionConfig.port);
        MonoBehaviour.print(url);
        Hashtable headers = new Hashtable();
        // Only the header copy has colons turned into dashes; CurrentPlayer and
        // ServerConnectionConfig.playerId receive the unmodified id.
        headers.Add("id", cognitoId.Replace(':', '-'));
        headers.Add(HASHTABLE_KEY_NAME, name);
        lobbyApi.PostRequest(url, headers, response =>
        {
            ProfileResult profile = null;
            try
            {
                profile = JsonConvert.DeserializeObject<ProfileResult>(response);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

            // A reply that fails to parse or carries an error is reported as a naming problem,
            // while a transport failure goes to the failure callback with a connection message.
            if (profile != null && profile.error == null)
            {
                if (ProfileConfig.userProfile != null)
                {
                    // The profile being replaced is kept in previousProfile so that old and new
                    // values can be compared.
                    ProfileConfig.previousProfile = ProfileConfig.userProfile;
                }
                ProfileConfig.userProfile = profile.data;
                playerProfile = profile.data;
                CurrentPlayer.Instance.SetName(profile.data.name);
                CurrentPlayer.Instance.SetMMR(profile.data.mmr);
                CurrentPlayer.Instance.SetCognitoId(cognitoId);
                ServerConnectionConfig.playerId = cognitoId;
                NotificationCenter.Instance.OnProfileCreated();
                NotificationCenter.Instance.OnProfileCreatedMessageReceived();
                AnalyticsEvent.DeviceName();
            }
            else
            {
                NotificationCenter.Instance.OnProfileCreationFailed("Please use only alphanumeric characters!");
            }
        }, failure =>
        {
            Debug.Log("Profile creation request failed " + failure);
            NotificationCenter.Instance.OnProfileCreationFailed("Connection problems. Please try again.");
        });
    }

    /// <summary>
    /// Polls once per frame until ServerSelector.serverSet, then waits for the end of the frame,
    /// and only then reads the ip and port, so the address is the one selected. Exceptions from
    /// Send are swallowed and the loop keeps polling isDone. A parse failure is logged and leaves
    /// the existing table untouched.
    /// </summary>
    public IEnumerator GetLevelsCoroutine()
    {
        while (!ServerSelector.serverSet)
            yield return null;

        yield return new WaitForEndOfFrame();

        string ip = ServerConnectionConfig.ip;
        int port = ServerConnectionConfig.port;
        UnityHTTP.Request request = new UnityHTTP.Request("get", string.Format("http://{1}:{2}/gs/{0}/levels", AppConfig.appVersion, ip, port));

        try
        {
            request.Send();
        }
        catch
        {

        }

        while (!request.isDone)
        {
            yield return null;
        }

        PlayerLevelConfig plc = null;
        try
        {
            plc = JsonConvert.DeserializeObject<PlayerLevelConfig>(request.response.Text);

            playerLevelsTable = plc.data;
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// Returns the entry whose id matches. Otherwise it extrapolates from the entry with the
    /// highest id, shifting fromXp and toXp by forwardStep for each level of difference. Example:
    /// the last entry has id 10, fromXp 1000, toXp 1200 and forwardStep 200; level 12 gives
    /// stepsForward 2, fromXp 1400 and toXp 1600. An unmatched level below that id gives a negative
    /// step count. With an empty table, lastlvl stays null and reading its id throws.
    /// </summary>
    public PlayerLevel GetPlayerLevel(int level)
    {
        PlayerLevel lastlvl = null;

        for (int i = 0; i < playerLevelsTable.Length; i++)
        {
            if (level == playerLevelsTable[i].id)
                return playerLevelsTable[i];

            if (lastlvl == null || playerLevelsTable[i].id > lastlvl.id)
                lastlvl = playerLevelsTable[i];
        }

        int stepsForward = level - lastlvl.id;

        PlayerLevel newLvl = new PlayerLevel();

        newLvl.id = level;
        newLvl.fromXp = lastlvl.fromXp + (lastlvl.forwardStep * stepsForward);
        newLvl.toXp = lastlvl.toXp + (lastlvl.forwardStep * stepsForward);
        return newLvl;
    }

    /// <summary>
    /// Needs playerProfile to be loaded, because its level is read directly.
    /// </summary>
    public PlayerLevel GetCurrentPlayerLevel()
    {
        return GetPlayerLevel(playerProfile.level);
    }

    /// <summary>
    /// Stores the Facebook id in PlayerPrefs first, then cuts the name to 12 characters. The name
    /// and Facebook id are handed to GetProfileFB, which continues with SendFacebookRequest. The
    /// avatar URL is set right away, without waiting for either request.
    /// </summary>
    public void SetFacebookData(string cognitoId, string name, string fbID, Action onSucceed, Action onFailed)
    {
        PlayerPrefs.SetString(HASHTABLE_KEY_FBID, fbID);
        PlayerPrefs.Save();
        if (name.Length > 12)
        {
            name = name.Substring(0, 12);
        }
        Debug.Log("CREATING PROFILE");

        Hashtable headers = new Hashtable();
        headers.Add(HASHTABLE_KEY_NAME, name);
        headers.Add(HASHTABLE_KEY_FBID, fbID);
        GetProfileFB(fbID, SendFacebookRequest, headers, onSucceed, onFailed);
        WelcomeUIReferences.Instance.avatarController.SetFbAvatarUrl();
    }

    void SendFacebookRequest(Hashtable dataToSend, Action onSucceed, Action onFailed)
    {
        // The PUT goes to the game-service host, with both Application.version and
        // AppConfig.appVersion in the path.
        string url = $"http://{ServerConnectionConfig.gameserviceip}:{ServerConnectionConfig.gameserviceport}/{Application.version}/gs/{AppConfig.appVersion}/profile/{CognitoIdManager.Instance.GetCognitoId()}/properties";
        MonoBehaviour.print(url);
        UnityHTTP.Request request = new UnityHTTP.Request("put", url, dataToSend);

        lobbyApi.UnityHTTPRequest(request, response =>
        {
            onSucceed();
            // After a successful PUT the full profile is fetched again, so the held copy reflects
            // the new properties.
            GetProfile();
        }, (response) =>
        {
            onFailed();
        });
    }

    /// <summary>
    /// The path is relative to the cognito id, and HttpHelper supplies the host. When withLoaders
    /// is true, OnServerRequestSend and OnServerRequesRecived bracket the request.
    /// </summary>
    public void GetProfile(bool withLoaders = true)
    {
        NotificationCenter.Instance.OnShowNotification("Preparing to fetch profile...");

        string response = string.Empty;
        HttpHelper.Instance.Request(Method.get, string.Format("profile/{0}", CognitoIdManager.Instance.GetCognitoId()), (wwwResponse) =>
        {
            Debug.Log("Profile request for " + CognitoIdManager.Instance.GetCognitoId());
            try
            {
                // Any exception from UpdateProfile, including a JSON parse failure, is caught and
                // logged. OnLoginDisplayEvent is raised on every success callback but not on
                // failure.
                if (withLoaders)
                    NotificationCenter.Instance.OnServerRequesRecived();
                response = wwwResponse;
                UnityEngine.Debug.Log(response);
                Instance.UpdateProfile(response);
                NotificationCenter.Instance.OnProfileReceivedMessageReceived();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(string.Format("Data not found {0}", e.Message));
            }
            NotificationCenter.Instance.OnLoginDisplayEvent();
        }, (failure) =>
        {
            if (withLoaders)
                NotificationCenter.Instance.OnServerRequesRecived();

            Debug.Log("Profile request failed " + failure);
        }, withLoaders, null);
        // Raised after Request returns; the callbacks may run later.
        if (withLoaders)
            NotificationCenter.Instance.OnServerRequestSend();
    }

    /// <summary>
    /// Looks up a profile by Facebook id. If one is found, its returned id becomes the connected
    /// id. If the reply cannot be parsed, the connected id is left as it was. If the request fails,
    /// the player's own cognito id is used instead. In all three cases result is invoked with the
    /// same arguments, so the continuation always runs.
    /// </summary>
    public void GetProfileFB(string fbID, Action<Hashtable,Action,Action> result, Hashtable dataToSend, Action onSucceed, Action onFailed)
    {
        NotificationCenter.Instance.OnShowNotification("Preparing to fetch profile...");

        string response = string.Empty;
        HttpHelper.Instance.Request(Method.get, string.Format("profile/facebook/{0}", fbID), (wwwResponse) =>
        {
            try
            {
                UnityEngine.Debug.Log(string.Format("Data found {0}", wwwResponse));
                response = wwwResponse;
                ResultID data = JsonConvert.DeserializeObject<ResultID>(response);
                // The variable named firstName holds the id from the reply.
                string firstName = data.data.id;
                CognitoIdManager.Instance.SetFBConnectedID(firstName);
                result.Invoke(dataToSend, onSucceed, onFailed);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(string.Format("Data not found {0}", e.Message));
                result.Invoke(dataToSend, onSucceed, onFailed);
            }
            NotificationCenter.Instance.OnLoginDisplayEvent();
        }, (failure) =>
        {
            CognitoIdManager.Instance.SetFBConnectedID(CognitoIdManager.Instance.GetCognitoId());
            Debug.Log("Profile request failed " + failure);
            result.Invoke(dataToSend, onSucceed, onFailed);
        }, true, null);
    }

    /// <summary>
    /// Deserialization exceptions propagate to the caller. Steps run in this order: set playerId,
    /// parse, rebuild worlds, sync the clock with the server's utc, shift the previous profile,
    /// then update CurrentPlayer and GiftController. OnGetProfile is raised only after all of this.
    /// </summary>
    public void UpdateProfile(string response)
    {
        ServerConnectionConfig.playerId = CognitoIdManager.Instance.GetCognitoId();
        MonoBehaviour.print(response);
        ProfileResult profile = JsonConvert.DeserializeObject<ProfileResult>(response);
        playerProfile = UpdateWorldsInfo(profile.data);
        TimeHelper.SyncTimeStampWithServer(profile.utc);
        if (ProfileConfig.userProfile != null)
        {
            ProfileConfig.previousProfile = ProfileConfig.userProfile;
        }
        ProfileConfig.userProfile = playerProfile;
        CurrentPlayer.Instance.SetName(playerProfile.name);
        CurrentPlayer.Instance.SetMMR(playerProfile.mmr);
        CurrentPlayer.Instance.SetCognitoId(CognitoIdManager.Instance.GetCognitoId());
        GiftController.Instance.UpdateGiftsData(playerProfile.box, true);
        NotificationCenter.Instance.OnGetProfile();

        if (!profileLoaded)
        {
            profileLoaded = true;
            if (BlurUI.UndarkenAferLoading != null)
            {
                BlurUI.UndarkenAferLoading();
            }
        }
    }

    /// <summary>
    /// Builds one entry per world listed in attachments, sorted by id. Each entry starts inactive,
    /// with every card locked: card j is CardStatus(j) and requiredCards holds 0..n-1. Server
    /// progress from profile.world is then overlaid, replacing requiredCards and active and the
    /// cards whose value is in range. The passed profile is changed and returned.
    /// </summary>
    private ProfileDataResult UpdateWorldsInfo(ProfileDataResult profile)
    {
        int worldCount = profile.attachments.worlds.Length;

        // sort worlds by id
        List<WorldDataResult> tempWorlds = new List<WorldDataResult>();
        foreach (var world in profile.attachments.worlds)
        {
            tempWorlds.Add(world);
        }
        tempWorlds.Sort((x, y) => x.id.CompareTo(y.id));

        WorldsResponse[] newWorldResponses = new WorldsResponse[worldCount];
        for (int i = 0; i < worldCount; i++)
        {
            newWorldResponses[i] = new WorldsResponse();
            newWorldResponses[i].id = tempWorlds[i].id;
            newWorldResponses[i].active = false;
            newWorldResponses[i].requiredLevel = tempWorlds[i].requiredLevel;
            newWorldResponses[i].gridSize = tempWorlds[i].gridSize;

            int cardsCount = tempWorlds[i].cards;
            newWorldResponses[i].cards = new CardStatus[cardsCount];
            newWorldResponses[i].requiredCards = new int[cardsCount];

            for (int j = 0; j < cardsCount; j++)
            {
                newWorldResponses[i].cards[j] = new CardStatus(j);
                newWorldResponses[i].requiredCards[j] = j;
            }
        }

        // set received worlds base
        foreach (var world in profile.world)
        {
            // A world with id k lands in slot k-1, so the sorted attachment ids must run 1..n to
            // line up.
            int worldSlot = world.id - 1;
            newWorldResponses[worldSlot].requiredCards = world.requiredCards;
            newWorldResponses[worldSlot].active = world.active;

            foreach (var card in world.cards)
            {
                // A card whose value lies outside the world's card count is dropped, and the
                // default stays in that slot.
                if (worldSlot < newWorldResponses.Length && card.value < newWorldResponses[worldSlot].cards.Length)
                    newWorldResponses[worldSlot].cards[card.value] = card;
            }
        }

        profile.world = newWorldResponses;

        return profile;
    }
    /// <summary>
    /// Ignores replies missing data or box. From an included profile, only the rebuilt world list
    /// is taken, and playerProfile must already be loaded.
    /// </summary>
    public void UpdateBoxesInfo(OpenBoxResponse openBoxResponse)
    {
        if (openBoxResponse == null || openBoxResponse.data == null || openBoxResponse.data.box == null)
        {
            return;
        }
        // The answer's profile holds the cards after the gifts, which the chest's cards show.
        if (openBoxResponse.data.profile != null)
        {
            playerProfile.world = UpdateWorldsInfo(openBoxResponse.data.profile).world;
        }
        playerProfile.box = openBoxResponse.data.box;
    }
    /// <summary>
    /// Every slot whose index matches gets the new date; slots with no match are left unchanged.
    /// </summary>
    public void UpdateGiftboxInfo(GiftBoxUpdateResult giftBoxUpdateResult)
    {
        if (giftBoxUpdateResult == null || giftBoxUpdateResult.data == null)
        {
            return;
        }
        for (int i = 0; i < this.playerProfile.box.slots.Length; i++)
        {
            if (this.playerProfile.box.slots[i].index == giftBoxUpdateResult.data.index)
            {
                this.playerProfile.box.slots[i].date = giftBoxUpdateResult.data.date;
            }
        }
    }

    public bool DidPlayerFinishAnyGame()
    {
        if (playerProfile == null)
            return false;

        return playerProfile.victory > 0
            || playerProfile.draw > 0
            || playerProfile.defeat > 0;
    }
    /// <summary>
    /// Reads ProfileConfig.userProfile rather than playerProfile and needs both the booster and
    /// main flags to be set.
    /// </summary>
    public bool IsTutorialFinished()
    {
        return ProfileConfig.userProfile.tutorial.booster && ProfileConfig.userProfile.tutorial.main;
    }
    /// <summary>
    /// Shape of the Facebook lookup reply, of which only data.id is read.
    /// </summary>
    public class ResultID
    {
        public ID data { get; set; }
        public class ID
        {
            public string id { get; set; }
        }
    }
}
public class ProfileData
{
    public string id;
    public string name;
    public int xp;
    public int level;
    public int coins;
}
