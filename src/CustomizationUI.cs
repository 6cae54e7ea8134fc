/*
 * Drives the pre-match booster screen: it shows the local player's name and waits for an opponent,
 * fills a panel with the player's own boosters, and shows the opponent's chosen boosters when they
 * arrive. Events from NotificationCenter drive most of it, subscribed in Start and removed in
 * OnDestroy: a start click hides the start button, a booster setup fills the enemy panels, and
 * tutorial completion closes the overlay and posts completion to the game service. AddBooster and
 * RemoveBoosterFromList keep two lists in step: availableBoosters holds one entry per booster
 * copy, and boosterTransforms holds one UI option per booster name, with a count on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CustomizationUI : MonoBehaviour {
    public Transform BoosterWindow1;
	public Transform BoosterWindow2;
	public Transform BoosterWindow3;
	[SerializeField]
	private StartButtonController startButton;
	[SerializeField]
	private CancelSearchButonController cancelButton;
	public Transform tutorialPanel;
	public List<Transform> enemyBoosterPanels = new List<Transform>();

	public Transform BoosterPanel;
	public Transform BoosterOption;
	private List<Transform> boosterTransforms = new List<Transform>();
	public Transform BoosterOverlay;
	public Transform BoosterOptions;

	public TextMeshProUGUI p1Name;
	public TextMeshProUGUI p2Name;

	public string emptyName;
	/// <summary>
	/// Stores BoosterOptions' place among its siblings while the tutorial lifts it to the top, so
	/// HideBoostersTutorial can put it back where it was.
	/// </summary>
	private int boosterOptionsSiblingIndex;

	public List<CustomizationBooster> availableBoosters = new List<CustomizationBooster>();

	/// <summary>
	/// Runs in a set state for matchmaking: only the player's own name shows, the start button is
	/// hidden and cancel is live until other calls change them.
	/// </summary>
	private void Start() {
		NotificationCenter.Instance.StartButtonClicked += HideStartButoon;
		NotificationCenter.Instance.BoosterSetupReceived += LoadEnemyBoosters;
		NotificationCenter.Instance.BoosterTutorialComplete += HideBoostersTutorial;

		p1Name.text = ProfileConfig.userProfile.name;
		p1Name.gameObject.SetActive(true);
		p2Name.gameObject.SetActive(false);

        SetStartButtonActive(false);
        SetCancelButtonActive(true);
	}

    public void HideStartButoon() {
        SetStartButtonActive(false);
    }

    public void SetStartButtonActive(bool setActive) {
        startButton.gameObject.SetActive(setActive);
        startButton.SetButtonClickable(setActive);
    }

    public void SetCancelButtonActive(bool setActive) {
        cancelButton.gameObject.SetActive(setActive);
        cancelButton.SetButtonClickable(setActive);
    }

	/// <summary>
	/// Turns the name label on before writing it, because Start hides it.
	/// </summary>
	public void SetOpponentName(string opponentName) {
		p2Name.gameObject.SetActive(true);
		p2Name.text = opponentName;
	}

    public void SetOpponentNameActive(bool setActive) {
        p2Name.gameObject.SetActive(setActive);
    }

	private void ShowBoosterTutorial() {
		Debug.Log("Tutorial show: " + ProfileController.Instance.playerProfile.tutorial.booster);
		if (!ProfileController.Instance.playerProfile.tutorial.booster) {
			tutorialPanel.gameObject.SetActive(true);
			// Unity UI draws later siblings on top, so moving BoosterOptions to the last slot
			// keeps it visible and usable above the tutorial panel; the old index is saved first.
			boosterOptionsSiblingIndex = BoosterOptions.GetSiblingIndex();
			BoosterOptions.SetAsLastSibling();
		}
	}

	private void Response(string str) {
		Debug.Log("CallbackResponse: " + str);
	}

	/// <summary>
	/// Runs when the tutorial-complete event fires: it hides the panel, restores the saved sibling
	/// order and tells the server, with Response logging either outcome.
	/// </summary>
	private void HideBoostersTutorial() {
		Debug.Log("HideBoostersTutorial: " + ProfileController.Instance.playerProfile.tutorial.booster);
		if (!ProfileConfig.userProfile.tutorial.booster) {
			tutorialPanel.gameObject.SetActive(false);
			BoosterOptions.SetSiblingIndex(boosterOptionsSiblingIndex);
			SendBoosterTutorialComplete(Response, Response);
		}
	}

	private void SendBoosterTutorialComplete(Action<string> callback, Action<string> failCallback) {
		// Builds a POST address from the service host, port, app version and player ID, in that
		// order of the placeholders.
		string requestUrl = String.Format(
			"http://{1}:{2}/gs/{0}/{3}/tutorial/booster/complete",
			AppConfig.appVersion,
			ServerConnectionConfig.gameserviceip,
			ServerConnectionConfig.gameserviceport,
			ServerConnectionConfig.p1ID
		);
		UnityHTTP.Request theRequest = new UnityHTTP.Request("post", requestUrl);
		Debug.Log("TheRequest URI: " + theRequest.uri);
		theRequest.Send((request) => {
			Hashtable response = request.response.Object as Hashtable;

			// A body that does not parse to a Hashtable counts as failure, and the request's
			// exception message goes to failCallback; otherwise the raw text goes to callback.
			if (response == null) {
				failCallback(request.exception.Message);
				return;
			}

			callback(request.response.Text);
		});
	}

	/// <summary>
	/// Matches panel i to boosters[i]: an empty name clears and hides the image, and any other name
	/// shows its "Selected" sprite. If the array is shorter than the panel list, the index error is
	/// caught and logged, so the panels past its end keep their old look.
	/// </summary>
	public void LoadEnemyBoosters(string[] boosters) {
		int i = 0;
		Debug.Log("Boosters received");
		foreach (string str in boosters)
    	{
        	Debug.Log("boosters received: " + str);
    	}
		foreach(Transform tr in enemyBoosterPanels){
			try{
				if(string.IsNullOrEmpty(boosters[i])){
					tr.GetComponent<Image>().enabled = false;
					tr.GetComponent<Image>().sprite = null;
				} else { 
					tr.GetComponent<Image>().enabled = true;
					tr.GetComponent<Image>().sprite = BoosterBundleConfig.atlas.GetSprite(boosters[i] + "Selected");
				}
			}catch(Exception ex){
				Debug.Log("Error while receiving enemy boosters, " + ex.Message);
			}
			i++;
		}
	}

	/// <summary>
	/// Boosters with the same name share one option. The first copy creates it, and each later copy
	/// increases its amount. Either way the booster is added to availableBoosters, so the name
	/// check on later calls counts it.
	/// </summary>
	public void AddBooster(CustomizationBooster b1) {
		if (!availableBoosters.Any(p => p.name == b1.name))
		{
			Transform t1 = Instantiate(this.BoosterOption, BoosterPanel);
			boosterTransforms.Add(t1);

			t1.GetComponent<BoosterOption>().ChangeText(b1.name);
			t1.GetComponent<BoosterOption>().ChangeImage(BoosterBundleConfig.atlas.GetSprite(b1.name + "Gameplay"));
			t1.GetComponent<BoosterOption>().SetBooster(b1);
		}
		else {
			// Name matches only the first option created per name, so this loop should reach a
			// single option.
			foreach (Transform transform in boosterTransforms) {
				if (b1.name.Equals(transform.GetComponent<BoosterOption>().GetName())) {
					transform.GetComponent<BoosterOption>().IncreaseAmount();
				}
			}
		}
		
		availableBoosters.Add(b1);
	}

	public void HideOverlay() {
		BoosterOverlay.gameObject.SetActive(false);
	}

	//This function removes given booster from booter option panel
	public void RemoveBoosterFromList(CustomizationBooster booster) {
		// Matches the option by its booster object, not by name. It lowers the amount while above
		// one and destroys the option on the last copy.
		foreach (Transform boosterTransform in boosterTransforms) {
			BoosterOption option = boosterTransform.GetComponent<BoosterOption>();
			if (option.GetBooster() == booster) {
				if(option.amount > 1) {
					option.DecreaseAmount();
					break;
				} else {
					// Changing the list ends this foreach, so the break straight after it is
					// needed; going on with the loop would throw.
					boosterTransforms.Remove(boosterTransform);
					Destroy(option.gameObject);
					break;
				}
			}
		}

		// Removes a single entry by name, the first match, to mirror the single copy taken from
		// the option above.
		foreach (CustomizationBooster custBooster in availableBoosters) {
			if (custBooster.name.Equals(booster.name)) {
				availableBoosters.Remove(custBooster);
				break;
			}
		}
	}

    private void OnDestroy() {
        NotificationCenter.Instance.StartButtonClicked -= HideStartButoon;
        NotificationCenter.Instance.BoosterSetupReceived -= LoadEnemyBoosters;
        NotificationCenter.Instance.BoosterTutorialComplete -= HideBoostersTutorial;
    }
}
