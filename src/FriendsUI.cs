using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friend list UI controller class
/// </summary>
public class FriendsUI : MonoBehaviour
{
    public Transform prefab;
    public Transform panel;

    private readonly List<Transform> spawnedRows = new List<Transform>();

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
    /// Removes rows from the previous call, then spawns one row per configured friend.
    /// </summary>
    private void SpawnFriends()
    {
        foreach (Transform row in spawnedRows)
        {
            if (row != null)
                Destroy(row.gameObject);
        }
        spawnedRows.Clear();
        foreach (FriendConfig config in MainConfig.Instance.friendsConf.FriendConfigs)
        {
            // When prefab or panel is unset the loop still runs but creates nothing.
            if (prefab != null && panel != null)
            {
                Transform t = Instantiate(prefab, panel);
                spawnedRows.Add(t);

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
