/*
 * Fills the lobby header and stats popup from the player profile and keeps them current. Awake
 * resets preferences and subscribes SetUIData to profile created and received events, and ResetGUI
 * to gift box and card bought events. OnDestroy removes all four handlers. ResetGUI requests the
 * profile again before redrawing. Start posts a notice, requests the profile, fills the numeric
 * fields, and in repeat mode schedules Find to keep loading gameplay.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InitializeGUI : MonoBehaviour
{
    public TextMeshProUGUI username, coins, diamonds, level;
    public Transform xpBar;
    public TextMeshProUGUI PopUpLevel, PopUpWins, PopUpRatio;
    public LobbyAPI lobbyApi;

    private ProfileDataResult previousprefs;
    private ProfileDataResult profile;

    void Awake()
    {
        previousprefs = ProfileConfig.previousProfile;
        PreferencesConfig.preferences = new GamePreferences();
        NotificationCenter.Instance.ProfileCreatedMessageEvent += SetUIData;
        NotificationCenter.Instance.ProfileReceivedMessageEvent += SetUIData;
        NotificationCenter.Instance.TempDisplayGiftBoxEvent += ResetGUI;
        NotificationCenter.Instance.CardBoughtEvent += ResetGUI;
    }

    // Use this for initialization
    void Start()
    {
        // This phrase is a key in ErrorNotification's table, so it appears as a localized string.
        NotificationCenter.Instance.OnShowNotification("Preparing to fetch profile...");
        foreach (Text text in GameObject.FindObjectsOfType<Text>())
        {
            Debug.Log("TEXT: " + text.name + " " + text.text);
        }
        GetProfile();
        Debug.Log("Profile: " + profile.name);
        // Any exception from a setter ends the block, so the later fields keep their previous
        // text. SetName is not called here, only in SetUIData.
        try
        {
            SetCoins();
            SetDiamonds();
            SetLevel();
            SetXP();
            SetWins();
        }
        catch (Exception e)
        {
            Debug.LogError("Error while loading profile: " + e.Message + "?");
        }

        Debug.Log("Start");
        List<int> currentWorlds = new List<int>();
        if(ProfileConfig.previousProfile != null)
        {
            foreach (WorldsResponse res in previousprefs.world)
            {
                if(res.active)
                {
                    Debug.Log("RESPONSE WORLD " + res.id);
                    currentWorlds.Add(res.id);
                }
                
            }
            List<int> currentWorlds1 = new List<int>();
            foreach (WorldsResponse res in ProfileController.Instance.playerProfile.world)
            {
                if (res.active)
                {
                    Debug.Log("RESPONSE WORLD1 " + res.id);
                    currentWorlds1.Add(res.id);
                }
                
            }
        }
        if(Repeat.repeat)
        {

            // Find first runs 1.5 seconds after Start, then every 16 seconds while this component
            // exists.
            InvokeRepeating("Find", 1.5f, 16);
        }

    }

    /// <summary>
    /// Repeat mode (bot matches back to back): starts the next match in the last selected world.
    /// </summary>
    private void Find()
    {
        // Mathf.Max keeps the world id at 1 or above, so a last selection of 0 or below falls back
        // to world 1.
        PreferencesConfig.preferences.world = Mathf.Max(1, WorldsManager.Instance.GetLastSelectedWorld());
        PreferencesConfig.preferences.assetbundle = WorldsManager.Instance.GetWorld(PreferencesConfig.preferences.world).bundle;
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameplayScene");
    }

    public void ResetGUI()
    {
        GetProfile();
        SetUIData();
    }

    private void GetProfile()
    {
        string response = string.Empty;

        // The request path is built from the app version, the id from CognitoIdManager, and the
        // configured server ip and port.
        lobbyApi.WWWRequest(new WWW(string.Format("http://{2}:{3}/gs/{0}/profile/{1}", AppConfig.appVersion, CognitoIdManager.Instance.GetCognitoId(), ServerConnectionConfig.ip, ServerConnectionConfig.port)),
            wwwResponse =>
            {
                try
                {
                    Debug.Log("Data found");
                    response = wwwResponse.text;
                    ProfileController.Instance.UpdateProfile(response);

                    
                }
                catch (Exception)
                {
                }
                // These two notifications are sent even when UpdateProfile throws, because that
                // exception is caught above.
                NotificationCenter.Instance.OnProfileReceivedMessageReceived();
                NotificationCenter.Instance.OnLoginDisplayEvent();
        }, failure =>
        {
            // A failed request is only logged and no notification is sent, so the fields keep
            // their current values.
            Debug.Log("Profile request failed " + failure.error);
        });
        // profile is read from ProfileConfig.userProfile directly after the request call.
        // SetUIData reads it again each time it runs.
        profile = ProfileConfig.userProfile;
    }

    private void SetUIData()
    {
        profile = ProfileConfig.userProfile;
        SetName();
        SetCoins();
        SetDiamonds();
        SetLevel();
        SetXP();
        SetWins();
    }


    public void SetName()
    {
        username.text = profile.name;
    }

    public void SetCoins()
    {
        coins.text = Localization.GetLocalizedNumber(profile.coins);
    }

    public void SetDiamonds()
    {
        diamonds.text = Localization.GetLocalizedNumber(profile.diamonds);
    }

    public void SetLevel()
    {
        level.text = Localization.GetLocalizedNumber(profile.level);
        // Levels with three or more digits (100 and up) shrink the header font to 60.
        if (profile.level.ToString().Length > 2)
        {
            level.fontSize = 60;
        }
        PopUpLevel.text = Localization.GetLocalizedNumber(profile.level);
    }

    public void SetWins()
    {
        PopUpWins.text = Localization.GetLocalizedNumber(profile.victory);

        // Example: 3 victories and 1 defeat give 4 games, so 3 / 4 = 0.75, which becomes 75 and is
        // shown as "75%". Because gamesPlayed is a float, the division is not an integer division.
        // Truncating means 2 of 3 shows 66, not 67.
        float gamesPlayed = profile.victory + profile.defeat;
        float ratio = 0;

        if (gamesPlayed != 0)
        {
            ratio = profile.victory / gamesPlayed;
            ratio = (int)(ratio * 100);
            PopUpRatio.text = string.Format("{0}%", Localization.GetLocalizedNumber((int)ratio));
        }
        else
        {
            // With no games played, the popup shows the localized N/A text instead of a
            // percentage.
            PopUpRatio.text = Localization.GetLocalizedString("Default/N_A", "N/A");
        }
    }

    public void SetXP()
    {
        PlayerLevel currentLvl = ProfileController.Instance.GetCurrentPlayerLevel();
        float currentXp = profile.xp;
        float fromXp = currentLvl.fromXp;
        float toXp = currentLvl.toXp;
        // Fill is the share of the current level's XP span already earned. Example: fromXp 100,
        // toXp 300 and xp 250 give 150 / 200 = 0.75.
        float xpBarFill = (currentXp - fromXp) / (toXp - fromXp);
        xpBar.GetComponent<Image>().fillAmount = xpBarFill;
    }

    void OnDestroy()
    {
        NotificationCenter.Instance.ProfileCreatedMessageEvent -= SetUIData;
        NotificationCenter.Instance.ProfileReceivedMessageEvent -= SetUIData;
        NotificationCenter.Instance.TempDisplayGiftBoxEvent -= ResetGUI;
        NotificationCenter.Instance.CardBoughtEvent -= ResetGUI;
    }
}
