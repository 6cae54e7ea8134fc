/*
 * Handles the login screen. It shows either the welcome or the login panel, depending on whether a
 * player name is stored, then picks the next scene when LoginDisplayEvent fires. Panel positions
 * are cached in Awake so Display can swap which panel sits in the on-screen slot. GoToNextScene
 * goes to the summary scene with fabricated progression when skipToSummary is set, and to the
 * tutorial when skipTutorial is set. Otherwise it follows the profile's tutorial state.
 */
using System;
using TMPro;
using UnityEngine;

public class PanelControls : MonoBehaviour {

    public bool skipToSummary;
    public string devNick;
    public bool skipTutorial;
    public Transform loginPanel, welcomePanel, invisPanel;

	Vector3 loginPos, mainPos, welcomePos;

    void Awake()
    {
		Application.runInBackground = true;

        // These positions must be cached before Display moves anything. invisPanel's position is
        // the visible slot that the chosen panel is moved into.
        loginPos = loginPanel.position;
		mainPos = invisPanel.position;
		welcomePos = welcomePanel.position;
    }

	void Start () 
	{
        // Set up your nick for quick tests
        if (CurrentPlayer.Instance.GetName() == String.Empty)
        {
            // devNick is used only when the stored name is empty.
            CurrentPlayer.Instance.SetName(devNick);
        }
        NotificationCenter.Instance.LoginDisplayEvent += GoToNextScene;
	}

	public void Display()
	{
        Debug.Log("Displaying");
		string nick = CurrentPlayer.Instance.GetName();

		// With a name, the welcome panel takes the visible slot and greets the player. Without
		// one, the login panel takes that slot and the welcome panel returns to its cached
		// position.
		if (nick != String.Empty && nick != null) 
		{
			welcomePanel.position = mainPos;
			loginPanel.position = loginPos;
			loginPanel.gameObject.SetActive (false);
			welcomePanel.gameObject.SetActive (true);
			GameObject.Find ("WelcomeText").GetComponent<TextMeshProUGUI> ().text = "Welcome,\n" + nick;
		}
		else 
		{
			loginPanel.position = mainPos;
			welcomePanel.gameObject.SetActive (false);
			loginPanel.gameObject.SetActive (true);
			welcomePanel.position = welcomePos;
		}
	}

    public void GoToNextScene()
    {
        // Both skip flags return early, so OnNextSceneTransition is raised only on the
        // profile-based path.
        if(skipToSummary)
        {
            SkipToSummary();
            return;
        }
        if (skipTutorial)
        {
            Debug.Log("loadtutorial");
            Invoke("LoadTutorial", 0.5f);
            return;
        }
        string name = CurrentPlayer.Instance.GetName();
        // The welcome scene loads only when the profile exists, has tutorial data and
        // tutorial.main is true. Any missing piece loads the tutorial instead. Either way the load
        // runs after a 0.5 second Invoke.
        if (ProfileConfig.userProfile != null)
        {
            if (ProfileConfig.userProfile.tutorial != null)
            {
                if (ProfileConfig.userProfile.tutorial.main)
                {
                    Invoke("LoadWelcome", 0.5f);
                }
                else
                {
                    Invoke("LoadTutorial", 0.5f);
                }
            }
            else
            {
                Invoke("LoadTutorial", 0.5f);
            }
        }
        else
        {
            Invoke("LoadTutorial", 0.5f);
        }
        NotificationCenter.Instance.OnNextSceneTransition();
    }

    void LoadTutorial()
    {
        Debug.Log("load tutorial");
        SceneManagerWrapper.LoadSceneAsync("TutorialScene");
    }

    void LoadWelcome()
    {
        Debug.Log("load welcome");
        SceneManagerWrapper.LoadSceneAsync("WelcomeScene");
    }


    void SkipToSummary()
    {
        CreateFakeProgression();
        LoadSummary();
    }

    void CreateFakeProgression()
    {
        ProgressResult result = new ProgressResult();

        GiftBox box = new GiftBox();
        box.id = "tutorial";
        box.type = "tutorial";
        // Only the first of the four box slots holds a box, and the others stay null. Likewise
        // only xps[0] is filled below.
        result.box = new GiftBox[4] { box,null,null,null};

        // result and progressResult are the same object, so the xps written to result further down
        // also reach the controller.
        ProfileController.Instance.progressResult = result;

        SingleConfig c = MatchupFriendsSettings.GetParameter("progression.xp.tutorial");
        if(c != null)
        {
            // int.Parse throws if the setting's value is not an integer string. When the setting
            // is absent, 150 XP is used.
            ProfileController.Instance.progressResult.xp = int.Parse(c.value.ToString());
        }
        else
        {
            ProfileController.Instance.progressResult.xp = 150;
        }

        ProfileController.Instance.progressResult.coin = 300;
        ProfileController.Instance.progressResult.coins = new ProgressionItemInterface[1];
        ProfileController.Instance.progressResult.coins[0] = new ProgressionItemInterface();
        ProfileController.Instance.progressResult.coins[0].value = 150;

        result.xps = new FinishExperienceSource[2];
        result.xps[0] = new FinishExperienceSource();
        result.xps[0].name = "Tutorial";
        if (c != null)
        {
            result.xps[0].value = int.Parse(c.value.ToString());
        }
        else
        {
            result.xps[0].value = 150;
        }
    }

    void LoadSummary()
    {
        SceneManagerWrapper.LoadSceneAsync("SummaryScene");
    }

    void OnDestroy()
    {
        NotificationCenter.Instance.LoginDisplayEvent -= GoToNextScene;
    }
}
