/*
 * Handles the device back key for the whole app. A single persistent instance keeps a static stack
 * of open popups with their close actions. Pressing back closes the top live popup; when none is
 * open, it steps back through the menu screens and finally asks to quit. Quit and back-to-menu
 * confirmations come from remote settings parsed once they are ready, and without them the action
 * happens at once. Every scene load clears the stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;

public class PopupManager : MonoBehaviour {

	static PopupManager instance;
	const string BACK_ARROW_CODE = "escape";
	const string QUIT_POPUP_CONFIG = "lobby.popup.quit";
	const string BACK_TO_MENU_POPUP_CONFIG = "lobby.popup.backtomenu";

	/// <summary>
	/// Static and created in Init, so AddOpenPopup needs a manager to have awoken first.
	/// </summary>
	static Dictionary<GameObject, UnityEngine.Events.UnityAction> closeButtonDic;
	static Stack<GameObject> openPopupStack;
	NativePopupConfig quitPopupConfig = null;
	NativePopupConfig backToMainMenuPopupConfig = null;


	void Awake()
	{
		// Any later manager destroys its own GameObject, so the first one keeps the stack and
		// configs.
		if (instance != null)
		{
			Destroy(gameObject);
		} else
		{
			Init();
		}
	}

	void Init()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		closeButtonDic = new Dictionary<GameObject, UnityEngine.Events.UnityAction>();
		openPopupStack = new Stack<GameObject>();
		SceneManager.sceneLoaded += OnSceneLoaded;
		StartCoroutine(DownloadConfig());
	}

	void Update() {
		// "escape" is the key name Unity maps to the Android back button.
		if (Input.GetKeyUp(BACK_ARROW_CODE))
		{
			BackButton();
		}
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	IEnumerator DownloadConfig()
	{
		// Polls once per frame until the settings are ready; a missing parameter leaves the
		// matching config null.
		while (!MatchupFriendsSettings.IsReady)
		{
			yield return new WaitForEndOfFrame();
		}
		var cfg = MatchupFriendsSettings.GetParameter(QUIT_POPUP_CONFIG);
		if (cfg != null)
		{
			quitPopupConfig = JsonConvert.DeserializeObject<NativePopupConfig>(cfg.value.ToString());
		}
		cfg = MatchupFriendsSettings.GetParameter(BACK_TO_MENU_POPUP_CONFIG);
		if (cfg != null)
		{
			backToMainMenuPopupConfig = JsonConvert.DeserializeObject<NativePopupConfig>(cfg.value.ToString());
		}
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
	{
		closeButtonDic.Clear();
		// Entries are dropped on every scene load, additive loads included.
		openPopupStack.Clear();
	}

	public static void AddOpenPopup(GameObject popup, UnityEngine.Events.UnityAction closeButtonAction)
	{
		// Re-adding a popup replaces its close action but pushes it again, so it sits twice on the
		// stack. The stale entry is skipped later, once the object is destroyed or inactive.
		if (!closeButtonDic.ContainsKey(popup))
		{
			closeButtonDic.Add(popup, closeButtonAction);
		}
		else
		{
			closeButtonDic[popup] = closeButtonAction;
		}
		openPopupStack.Push(popup);
	}

	void BackButton()
	{
		GameObject currentPopup = null;
		// Unity's == treats destroyed objects as null, so destroyed and hidden popups are
		// discarded from the top.
		while (openPopupStack.Count > 0 && (openPopupStack.Peek() == null || !openPopupStack.Peek().activeSelf))
		{
			openPopupStack.Pop();
		}
		if (openPopupStack.Count > 0)
		{
			currentPopup = openPopupStack.Pop();
		}
		if (currentPopup != null)
		{
			if (closeButtonDic.ContainsKey(currentPopup))
			{
				closeButtonDic[currentPopup].Invoke();
			} else
			{
				currentPopup.SetActive(false);
			}
		} else
		{
			// With no popup open, back does nothing until the tutorial is finished. After that the
			// checks run in order: leave a non-main screen; switch away from any page other than 2
			// through the bottom panel; block while the chest reward popup is shown; leave
			// gameplay from booster selection; otherwise quit.
			if (!TutorialBooster.CheckIfTutorialIsFinished())
			{
				return;
			}
			if (WelcomeScreenNavigation.Instance != null && !WelcomeScreenNavigation.Instance.IsOnMainMenuScreen())
			{
				WelcomeScreenNavigation.Instance.SwapToMain();
			}
			else if (WelcomeUIReferences.Instance != null && WelcomeUIReferences.Instance.pagedRect.CurrentPage != 2)
            {
                WelcomeUIReferences.Instance.bottomPanelScript.Swap(1);
            }
            else if (WelcomeUIReferences.Instance != null && WelcomeUIReferences.Instance.chestPopupRewardController.gameObject.activeSelf)
            {
				///BLOCK BACK BUTTON
                Debug.Log("chest sequence open");
            }
            else if (GameplayUIReferences.Instance != null && GameplayUIReferences.Instance.boosterSelectionUI.gameObject.activeSelf)
            {
                ReturnToMainMenu();
            }
            else
			{
				QuitApplication();
			}
		}
	}

	void QuitApplication()
	{
		if (quitPopupConfig != null)
		{
			// The remote texts serve as defaults for the localization keys, and the decline action
			// is empty.
			MNPopup popup = new MNPopup(Localization.GetLocalizedString("quitPopupTitle", quitPopupConfig.popupTitle), Localization.GetLocalizedString("quitPopupMessage", quitPopupConfig.popupMessage));
			popup.AddAction(Localization.GetLocalizedString("acceptButtonBody", quitPopupConfig.acceptButtonBody), 
				new MNPopup.MNPopupAction(() => { Application.Quit(); }));
			popup.AddAction(Localization.GetLocalizedString("quitButtonBody", quitPopupConfig.declineButtonBody), 
				new MNPopup.MNPopupAction(() => { }));
			popup.Show();
		}
		else
		{
			Application.Quit();
		}
	}

	void ReturnToMainMenu()
	{
		if (backToMainMenuPopupConfig != null)
		{
			MNPopup popup = new MNPopup( Localization.GetLocalizedString("popupTitle", backToMainMenuPopupConfig.popupTitle), Localization.GetLocalizedString("popupMessage", backToMainMenuPopupConfig.popupMessage));
			// Accept loads WelcomeScene asynchronously; decline does nothing.
			popup.AddAction(Localization.GetLocalizedString("acceptButtonBody", backToMainMenuPopupConfig.acceptButtonBody), 
				new MNPopup.MNPopupAction(() => { SceneManagerWrapper.LoadSceneAsync("WelcomeScene"); }));
			popup.AddAction(Localization.GetLocalizedString("declineButtonBody", backToMainMenuPopupConfig.declineButtonBody), 
				new MNPopup.MNPopupAction(() => { }));
			popup.Show();
		} else
		{
			SceneManagerWrapper.LoadSceneAsync("WelcomeScene");
		}
	}
}
