using UnityEngine;

/// <summary>
/// Friend list UI controller class
/// </summary>
public class FriendsUI : MonoBehaviour
{
    public Transform prefab;
    public Transform panel;

    // Use this for initialization
    void Start()
    {
        NotificationCenter.Instance.ShowFriends += SpawnFriends;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Appends new entries without removing earlier ones, so each OnShowFriends adds one more full
    /// set of rows.
    /// </summary>
    private void SpawnFriends()
    {
        foreach (FriendConfig config in MainConfig.Instance.friendsConf.FriendConfigs)
        {
            // When prefab or panel is unset the loop still runs but creates nothing.
            if (prefab != null && panel != null)
            {
                Transform t = Instantiate(prefab, panel);

                t.GetComponent<Friend>().SetLevel(config.level);
                t.GetComponent<Friend>().SetName(config.name);
            }
        }
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.ShowFriends -= SpawnFriends;
    }
}
