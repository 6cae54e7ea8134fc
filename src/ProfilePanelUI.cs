/*
 * Drives a profile panel that holds a leaderboard. Awake sets each label once through
 * localization. PopUp registers the object with PopupManager using Hide as its paired callback,
 * activates and animates the panel, starts each child UILoader and shows the leaderboard. Hide
 * deactivates the panel and notifies NotificationCenter. The reset and clear actions wipe either
 * saved preferences and player identity or the asset cache, and both then load the login scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class ProfilePanelUI : MonoBehaviour
{
    [SerializeField] private LeaderBoardsUI leaderboard;
    public Transform profilePanel;

    [Header("Texts")]
    [SerializeField] TextMeshProUGUI titleText;
    [SerializeField] TextMeshProUGUI loaderText;
    [SerializeField] TextMeshProUGUI descriptionRankText;
    [SerializeField] TextMeshProUGUI descriptionPlalersText;
    [SerializeField] TextMeshProUGUI descriptionWonText;

    [SerializeField] TextMeshProUGUI statsPanelTitleText;
    [SerializeField] TextMeshProUGUI statsPanelPlayerLevelText;
    [SerializeField] TextMeshProUGUI statsPanelWonText;
    [SerializeField] TextMeshProUGUI statsPanelWinRatioText;

    private void Awake()
    {
        Localization.SetLocalizedString(titleText, "Shared/leaderboard", "Leaderboard");
        Localization.SetLocalizedString(loaderText, "Default/leaderboard_load_1", "Refreshing Leaderboards wait a minute!");

        Localization.SetLocalizedString(descriptionRankText, "Shared/rank", "Rank");
        Localization.SetLocalizedString(descriptionPlalersText, "Shared/player", "Player");
        Localization.SetLocalizedString(descriptionWonText, "Shared/matches_won", "Matches Won");

        Localization.SetLocalizedString(statsPanelTitleText, "Shared/stats", "Player Stats");
        // The lambda appends a colon, so the stat labels read like "Player Level:". The same
        // matches_won key serves the column header bare and the stats row with the colon.
        Localization.SetLocalizedString(statsPanelPlayerLevelText, "Shared/player_lvl", "Player Level", (string s) => { return s + ':'; });
        Localization.SetLocalizedString(statsPanelWonText, "Shared/matches_won", "Matches Won", (string s) => { return s + ':'; });
        Localization.SetLocalizedString(statsPanelWinRatioText, "Shared/win_ratio", "Win Ratio", (string s) => { return s + ':'; });
    }

    public void PopUp()
    {
        PopupManager.AddOpenPopup(gameObject, Hide);
        profilePanel.gameObject.SetActive(true);
        profilePanel.GetComponent<Animator>().SetTrigger("PopUp");

        // Runs after activation because GetComponentsInChildren without includeInactive skips
        // components on inactive objects.
        foreach (var item in profilePanel.GetComponentsInChildren<UILoader>())
        {
            item.Load();
        }

        leaderboard.Show();
    }

    public void Hide()
    {
        Debug.Log("ded");
        profilePanel.gameObject.SetActive(false);
        NotificationCenter.Instance.OnPopUpProfile();
    }

    public void ResetClicked()
    {
        PlayerPrefs.SetString("Reset", "true");
        // Deletes every saved key, then nulls the in-memory profiles and clears the player name,
        // so no cached profile data carries into the login scene.
        PlayerPrefs.DeleteAll();
        ProfileController.Instance.playerProfile = null;
        ProfileConfig.userProfile = null;
        CurrentPlayer.instance.SetName(string.Empty);
        LoadLogin();
    }

    public void ClearClicked()
    {
        // Caching.ClearCache empties Unity's downloaded asset bundle cache, and UnloadUnusedAssets
        // frees loaded assets that are no longer referenced before the scene switch.
        Caching.ClearCache();
        Resources.UnloadUnusedAssets();
        LoadLogin();
    }

    public void LoadLogin()
    {
        SceneManager.LoadScene("LoginScene");
    }

    /// <summary>
    /// Raycasts all UI under the current mouse position through the active EventSystem. Returns
    /// true when any hit object's name exactly equals the given name, and logs each hit.
    /// </summary>
    bool IsPointerOverUIObject(string name)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        foreach (var item in results)
        {
            Debug.Log("Clicked a " + item.gameObject.name);
            if(item.gameObject.name.Equals(name))
            {
                return true;
            }
        }

        return false;
    }
}
