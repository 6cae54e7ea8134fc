/*
 * Runs the tutorial match scene. Start resets shared gameplay and tutorial state, seeds a
 * four-card grid and chooses which asset bundle to load. After that, NotificationCenter events
 * drive the class. Graphics loaded builds the small board for players without a profile, and grid
 * loaded enables tapping. Prepare UI rebuilds a larger board, and the booster events toggle the
 * booster panel. The profile pop-up event creates a guest profile after a delay. Every card layout
 * is written into the static TutorialConfig.grid, which TutorialBot reads when choosing its moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Tutorial : MonoBehaviour
{
    [SerializeField] public Transform ui;
    [SerializeField] public GameObject grid;
    [SerializeField] public GridUI gridui;
    [SerializeField] public Transform profilePopUp;
    [SerializeField] public Transform boosters;
    [SerializeField] public TMP_InputField input;
    [SerializeField] public TextMeshProUGUI p1Name;
    [SerializeField] public TextMeshProUGUI p2Name;

    /// <summary>
    /// Each handler added here is removed again in OnDestroy, so a destroyed Tutorial stops
    /// receiving these events.
    /// </summary>
    void Awake(){
		NotificationCenter.Instance.GameplayGraphicsLoadedEvent += new NotificationCenter.MessageEventHandler(LoadGameplayBoard);
		NotificationCenter.Instance.GridLoadedEvent += new NotificationCenter.MessageEventHandler(StartGame);
		NotificationCenter.Instance.PopUpProfile += new NotificationCenter.MessageEventHandler (PopUpProfile);
		NotificationCenter.Instance.TutorialPrepareUI += new NotificationCenter.MessageEventHandler(LoadUI);
		NotificationCenter.Instance.TutorialShowBoosters += new NotificationCenter.MessageEventHandler(ShowBoosterPanel);
		NotificationCenter.Instance.TutorialHideBoosters += new NotificationCenter.MessageEventHandler(HideBoosterPanel);
        NotificationCenter.Instance.ProfileCreationFailed += new NotificationCenter.StringMessageEventHandler(ProfileFailed);
	}

	/// <summary>
	/// Removing with a new delegate instance works because C# delegates compare equal by target and
	/// method.
	/// </summary>
	void OnDestroy(){
		NotificationCenter.Instance.GameplayGraphicsLoadedEvent -= new NotificationCenter.MessageEventHandler(LoadGameplayBoard);
		NotificationCenter.Instance.GridLoadedEvent -= new NotificationCenter.MessageEventHandler(StartGame);
		NotificationCenter.Instance.PopUpProfile -= new NotificationCenter.MessageEventHandler (PopUpProfile);
		NotificationCenter.Instance.TutorialPrepareUI -= new NotificationCenter.MessageEventHandler(LoadUI);
		NotificationCenter.Instance.TutorialShowBoosters -= new NotificationCenter.MessageEventHandler(ShowBoosterPanel);
		NotificationCenter.Instance.TutorialHideBoosters -= new NotificationCenter.MessageEventHandler(HideBoosterPanel);
		NotificationCenter.Instance.ProfileCreationFailed -= new NotificationCenter.StringMessageEventHandler(ProfileFailed);
	}

	/// <summary>
	/// Reset must run before GenerateFirstGridValues. That method adds keys 0 to 3 without
	/// clearing, and Dictionary.Add throws on a key that is already present.
	/// </summary>
	void Start(){
		LastTurnResult.turnResult = null;
		MainConfig.Instance.gameplayConf.Reset ();
        TutorialConfig.Reset();
        GenerateFirstGridValues();
		LoadBundles();
	}

    /// <summary>
    /// Zeroes both scores and refreshes the points display before building the next board.
    /// InitializeGrid is called only after gridConf.size is set, so that it builds a board of the
    /// new size.
    /// </summary>
    void LoadUI(){
		MainConfig.Instance.gameplayConf.playerPoints = 0;
		MainConfig.Instance.gameplayConf.opponentPoints = 0;
		NotificationCenter.Instance.OnUpdatePointsUIEvent ();
		NotificationCenter.Instance.OnDisplayPointsUIEvent ();
        boosters.gameObject.SetActive(false);
		NotificationCenter.Instance.OnHideBubble ();
		ui.gameObject.SetActive (true);

        // A false main tutorial flag gets the fixed 12-cell layout.
        if (!ProfileController.Instance.playerProfile.tutorial.main) {
            MainConfig.Instance.gridConf.size = 12;
            gridui.InitializeGrid();
            GenerateSecondGridValues();
        } else {//booster
            MainConfig.Instance.gridConf.size = 16;
            gridui.InitializeGrid();
            GenerateRandomGridValues();
        }
	}

    /// <summary>
    /// The pool holds each value 0 to 7 exactly twice, so the 16 cells always end up as eight
    /// pairs. Random.Range(0, 8) on ints returns 0 to 7. A value whose two copies are already
    /// placed is no longer in the pool, so the while loop redraws; for example, once both 3s are
    /// used, drawing 3 retries.
    /// </summary>
    void GenerateRandomGridValues(){
        List<int> available = new List<int>();
        available.Add(0);
        available.Add(0);
        available.Add(1);
        available.Add(1);
        available.Add(2);
        available.Add(2);
        available.Add(3);
        available.Add(3);
        available.Add(4);
        available.Add(4);
        available.Add(5);
        available.Add(5);
        available.Add(6);
        available.Add(6);
        available.Add(7);
        available.Add(7);

        TutorialConfig.grid.Clear();
        for (int n = 0; n < 16; n++){
            int pick = -1;
            while(!available.Contains(pick)){
                pick = Random.Range(0, 8);    
            }
            TutorialConfig.grid.Add(n, pick);
            available.Remove(pick);
            Debug.Log(available.Count);
        }
    }

    /// <summary>
    /// Fixed layout of six pairs, with values 0 to 5 each placed twice. Clear comes first because
    /// keys 0 to 3 from the first grid are still present.
    /// </summary>
    void GenerateSecondGridValues(){
        TutorialConfig.grid.Clear();
        TutorialConfig.grid.Add(0, 3);
        TutorialConfig.grid.Add(1, 1);
        TutorialConfig.grid.Add(2, 5);
        TutorialConfig.grid.Add(3, 2);
        TutorialConfig.grid.Add(4, 2);
        TutorialConfig.grid.Add(5, 0);
        TutorialConfig.grid.Add(6, 4);
        TutorialConfig.grid.Add(7, 0);
        TutorialConfig.grid.Add(8, 4);
        TutorialConfig.grid.Add(9, 5);
        TutorialConfig.grid.Add(10, 3);
        TutorialConfig.grid.Add(11, 1);    
    }

    /// <summary>
    /// Two pairs: value 1 at cells 0 and 3, value 2 at cells 1 and 2. This matches the size-4 board
    /// that LoadGameplayBoard builds.
    /// </summary>
    void GenerateFirstGridValues(){
        TutorialConfig.grid.Add(0, 1);
        TutorialConfig.grid.Add(1, 2);
        TutorialConfig.grid.Add(2, 2);
        TutorialConfig.grid.Add(3, 1);
    }

	void ShowBoosterPanel(){
        p1Name.text = ProfileController.Instance.playerProfile.name;
        p2Name.text = "Charlie";
		boosters.gameObject.SetActive(true);
	}

	void HideBoosterPanel(){
		boosters.gameObject.SetActive(false);
	}

	/// <summary>
	/// The previous bundle name must be read before preferences is replaced below, or it would be
	/// lost. Players with no profile, or with the main flag false, get "tutorial"; with the flag
	/// set, the earlier bundle carries over.
	/// </summary>
	void LoadBundles(){
		string bundle = string.Empty;
		if (ProfileController.Instance.playerProfile != null) {
			if (ProfileController.Instance.playerProfile.tutorial.main) {
				bundle = PreferencesConfig.preferences.assetbundle;
			}
		}
			

		PreferencesConfig.preferences = new GamePreferences ();

		if (ProfileController.Instance.playerProfile == null) {
			PreferencesConfig.preferences.assetbundle = "tutorial";
		} else if (!ProfileController.Instance.playerProfile.tutorial.main) {
			PreferencesConfig.preferences.assetbundle = "tutorial";
		}
		else {
			PreferencesConfig.preferences.assetbundle = bundle;
			Debug.Log ("Tutorial bundle loading: " + PreferencesConfig.preferences.assetbundle);
		}
		NotificationCenter.Instance.OnTutorialLoadBundles ();
	}

	/// <summary>
	/// Acts only when there is no profile. It builds the 4-cell board that GenerateFirstGridValues
	/// filled and marks gameplay as not started.
	/// </summary>
	void LoadGameplayBoard(){
        if (ProfileController.Instance.playerProfile == null) {
            MainConfig.Instance.gridConf.size = 4;
            gridui.InitializeGrid();
            TutorialConfig.gameplayStarted = false;
        }
    }

	void StartGame(){
		GameplayModel.Instance.canTap = true;
	}

	/// <summary>
	/// Defers to DelayedPopup, which waits one second before calling CreateProfile.
	/// </summary>
	public void PopUpProfile(){
		StartCoroutine (DelayedPopup ());
	}

	IEnumerator DelayedPopup(){
		yield return new WaitForSeconds (1);
		CreateProfile ();
	}

	IEnumerator ProfileCreated(){
		yield return new WaitForSeconds (0.5f);
		NotificationCenter.Instance.OnProfileCreated ();
	}

    /// <summary>
    /// Shows the failure message as floating text at profilePopUp.
    /// </summary>
    void ProfileFailed(string errorMsg){
        NotificationCenter.Instance.OnFloatingText(profilePopUp, errorMsg, 60, 1);
    }

	/// <summary>
	/// The generated guest name is also kept in PlayerPrefs under "StoredPlayerName".
	/// </summary>
	public void CreateProfile(){
		string guestName = "GUEST" + Login.RandomString (7);
		ProfileController.Instance.CreateProfile (ServerConnectionConfig.p1ID, guestName);
		PlayerPrefs.SetString ("StoredPlayerName", guestName);	
	}
}
