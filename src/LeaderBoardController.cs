/*
 * Requests the victory leaderboard over HTTP through LobbyAPI.WWWRequest and reads the JSON as a
 * LeaderBoardResponse. GetLeaderBoards stores the list and position in MainConfig and raises
 * OnShowLeaderboards on every outcome. UpdateLeaderboard, run at Start and on resume, compares the
 * result with values kept in PlayerPrefs and fires OnPositionLost or OnLeaderChanged. A static
 * Instance points to the latest controller.
 */
using Newtonsoft.Json;
using UnityEngine;

public class LeaderBoardController : MonoBehaviour
{
    public static LeaderBoardController Instance;
    const string LEADERBOARD_POSITION = "leaderboardPosition";
    const string CURRENT_LEADER_ID = "currentLeaderId";
    public LobbyAPI lobby;

    public UnityEngine.Events.UnityAction OnPositionLost;
    public UnityEngine.Events.UnityAction OnLeaderChanged;

    void Awake()
    {
        // A newer controller replaces the old one; Destroy here removes the old component, not its
        // GameObject.
        if (Instance != null)
		{
			Destroy(Instance);
		}
		Instance = this;
    }

    void Start()
    {
       UpdateLeaderboard();
    }

    /*
     * Update Leaderboard Position.
     */
    void OnApplicationPause(bool pauseStatus)
	{
        // Refreshes only when the app resumes, not when it pauses.
        if(!pauseStatus)
        {
            UpdateLeaderboard();
        }
	} 

    public void GetLeaderBoards()
    {
        var respone = string.Empty;


        Debug.Log("sending leaderboard request: " + respone);
        // URL placeholders: {2}:{3} are the server ip and port, {0} the app version, {1} the
        // player's id.
        lobby.WWWRequest(new WWW(string.Format("http://{2}:{3}/gs/{0}/leaderboard/victory/{1}",
            AppConfig.appVersion, CurrentPlayer.Instance.GetCognitoId(), ServerConnectionConfig.ip, ServerConnectionConfig.port)), (wwwResponse) =>
        {
                Debug.Log("Data found " + wwwResponse.text);
                respone = wwwResponse.text;
                Debug.Log(CurrentPlayer.Instance.GetCognitoId());
                Debug.Log("Leaderboard response: " + respone);
                // Empty, ERR and failure paths still raise OnShowLeaderboards, so the UI opens
                // even with stale or no data.
                if(string.IsNullOrEmpty(respone)){
                    NotificationCenter.Instance.OnShowLeaderboards();
                    return;
                }
                string status = JsonConvert.DeserializeObject<LeaderBoardResponse>(new JSONObject(respone).ToString()).status;
            if (string.Compare(status, "ERR") == 0)
                {
                    NotificationCenter.Instance.OnShowLeaderboards();
                    return;
                }
                // Overwrites the cached list and position only after a non-ERR status.
                MainConfig.Instance.leaderboardsConf.LeaderBoardConfigs = JsonConvert.DeserializeObject<LeaderBoardResponse>(new JSONObject(respone).ToString()).data.list;
            MainConfig.Instance.leaderboardsConf.position = JsonConvert.DeserializeObject<LeaderBoardResponse>(new JSONObject(respone).ToString()).data.position;
            NotificationCenter.Instance.OnShowLeaderboards();
        }, (failure) =>
        {

            NotificationCenter.Instance.OnShowLeaderboards();
            Debug.Log("Leaderboard request failed " + failure.error);
        });
    }

    public void UpdateLeaderboard()
    {
		var respone = string.Empty;
		lobby.WWWRequest(new WWW(string.Format("http://{2}:{3}/gs/{0}/leaderboard/victory/{1}",
		    AppConfig.appVersion, CurrentPlayer.Instance.GetCognitoId(), ServerConnectionConfig.ip, ServerConnectionConfig.port)), (wwwResponse) => {
				respone = wwwResponse.text;
				if (string.IsNullOrEmpty(respone))
			{
				return;
			}
				string status = JsonConvert.DeserializeObject<LeaderBoardResponse>(respone).status;
				if (string.Compare(status, "ERR") == 0)
			{
				return;
			}
				//Check if position changed.
				int position = JsonConvert.DeserializeObject<LeaderBoardResponse>(respone).data.position;
				// The first run only records the position, so no event fires.
				if (!PlayerPrefs.HasKey(LEADERBOARD_POSITION))
			{
				PlayerPrefs.SetInt(LEADERBOARD_POSITION, position);
			}
			else
			{ // Check Decrease
				int oldPosition = PlayerPrefs.GetInt(LEADERBOARD_POSITION);
				if (oldPosition != position)
				{
					// A larger number means a lower place here: stored 3 and new 5 fire
					// OnPositionLost, while 5 to 3 only updates the stored value.
					if (oldPosition < position)
					{   
                        if(OnPositionLost != null)
                        OnPositionLost.Invoke();
                    }
					PlayerPrefs.SetInt(LEADERBOARD_POSITION, position);
				}
			}

				//Check if Leader changed.
				string leaderId = JsonConvert.DeserializeObject<LeaderBoardResponse>(respone).data.list[0].id;
				// The leader is the first list entry; the first run only records its id.
				if (!PlayerPrefs.HasKey(CURRENT_LEADER_ID))
			{
				PlayerPrefs.SetString(CURRENT_LEADER_ID, leaderId);
			}
			else
			{
				string storedLeaderID = PlayerPrefs.GetString(CURRENT_LEADER_ID);
				// Any change of the stored leader id fires OnLeaderChanged and stores the new id.
				if (storedLeaderID != leaderId)
				{
					if (!storedLeaderID.Equals(position))
						if(OnLeaderChanged != null)
					        OnLeaderChanged.Invoke();
					PlayerPrefs.SetString(CURRENT_LEADER_ID, leaderId);
				}
			}
            
		}, (failure) =>
		{
			// Failure raises OnShowLeaderboards as GetLeaderBoards does, and logs an error.
			NotificationCenter.Instance.OnShowLeaderboards();
			Debug.LogError("Leaderboard request failed " + failure.error);
		});
    }
}
