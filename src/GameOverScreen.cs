/*
 * Shows connection, error, inactivity and end-of-match messages for a match by reacting to
 * NotificationCenter events. Start subscribes five handlers and OnDestroy removes the same five,
 * so the component reacts only while it exists. A lag counter is raised by CheckLag and cleared by
 * PingReceived. As it grows it escalates from a lag icon to a reconnecting pop-up, and then to a
 * lost-connection popup that sends the player to LoginScene. Server errors flash the game-over
 * panel for three seconds, and the final result is chosen from the configured winner and shown
 * through Display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverScreen : MonoBehaviour
{
	public GameObject lagIcon;

	public GameObject screenGameOver;

	public GameObject screenPopUp;

	public Button screenPopUpButton;

	public TMPro.TextMeshProUGUI textGameOver;

	[SerializeField]
	private TMPro.TextMeshProUGUI titlePopUp;

	[SerializeField]
	private TMPro.TextMeshProUGUI buttonTextPopUp;

	public TMPro.TextMeshProUGUI textPopUp;

	public GameObject internetPopUp;

	public TMPro.TextMeshProUGUI textInternet;

	[SerializeField]
	private TMPro.TextMeshProUGUI titleInternetPopUp;

	/// <summary>
	/// Counts CheckLag calls since the last ping. It is zeroed in Start and by PingReceived, and
	/// its thresholds 1, 10 and 20 pick which warning is shown.
	/// </summary>
	private int lagTime;

	private bool ping = true;

	private const string AFK_DISCONNECTED_KEY = "gameplay.turn-based.message.afk-disconnect";

	public GameOverScreen()
	{
	}

	private void Start()
	{
		this.lagTime = 0;
		NotificationCenter.Instance.CantSyncErrorEvent += this.CantSync;
		NotificationCenter.Instance.ServerErrorEvent += this.ServerError;
		NotificationCenter.Instance.PingReceivedEvent += this.PingReceived;
		NotificationCenter.Instance.LooksLikeOpponentLeftMatchEvent += this.LooksLikeOpponentLeftMatch;
		NotificationCenter.Instance.AFK += this.AFK;
	}

	/// <summary>
	/// A ping ends any lag episode: the counter resets and both the lag icon and the reconnecting
	/// pop-up are hidden. Null checks let the handler run when either object is not assigned.
	/// </summary>
	private void PingReceived(string message)
	{
		// Only a real delay is reported. For example, after three missed checks lagTime is 3 and
		// OnSyncTimer(3) fires, but a single missed check (1) reports nothing.
		if (this.lagTime > 1)
		{
			NotificationCenter.Instance.OnSyncTimer(this.lagTime);
		}
		this.lagTime = 0;
		if (this.lagIcon != null)
		{
			this.lagIcon.gameObject.SetActive(false);
		}
		if (this.internetPopUp != null)
		{
			this.internetPopUp.gameObject.SetActive(false);
		}
	}

	private void HasPinged()
	{
		if (this.ping)
		{
			if (this.lagIcon != null)
			{
				this.lagIcon.gameObject.SetActive(false);
			}
			if (this.internetPopUp != null)
			{
				this.internetPopUp.gameObject.SetActive(false);
			}
		}
	}

	private void LooksLikeOpponentLeftMatch()
	{
		this.titlePopUp.text = Localization.GetLocalizedString("Shared/info", "Info");
		this.buttonTextPopUp.text = Localization.GetLocalizedString("Default/OK", "Ok");
		this.textPopUp.text = Localization.GetLocalizedString("Default/left_2", "It looks like your opponent has left the match");
		this.screenPopUp.gameObject.SetActive(true);
	}

	private void AFK()
	{
		this.titlePopUp.text = Localization.GetLocalizedString("Shared/info", "Info");
		this.buttonTextPopUp.text = Localization.GetLocalizedString("Default/OK", "Ok");
		this.textPopUp.text = Localization.GetLocalizedString("Gameplay/kicked_out", "You were inactive for too long and got disconnected.");
		this.screenPopUp.gameObject.SetActive(true);
		// Clearing the listeners first makes the WelcomeScene load the button's only action.
		// LooksLikeOpponentLeftMatch does not touch the listeners, so it keeps whatever the button
		// already had.
		this.screenPopUpButton.onClick.RemoveAllListeners();
		this.screenPopUpButton.onClick.AddListener(() => SceneManager.LoadScene("WelcomeScene"));
		this.screenPopUpButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Flashes the game-over panel with the given text for three seconds. WaitForSecondsRealtime
	/// ignores Time.timeScale, so the delay holds even while the game is paused.
	/// </summary>
	private IEnumerator ShowErrorMsg(string text)
	{
		this.ChangeText(text);
		this.screenGameOver.gameObject.SetActive(true);
		yield return new WaitForSecondsRealtime(3f);
		this.screenGameOver.gameObject.SetActive(false);
		yield break;
	}

	private void CheckLag()
	{
		// While the server connection reports it is not connected, the counter is frozen rather
		// than raised.
		if (!GameplayController.Instance.serverConnection.IsConnected)
		{
			return;
		}
		this.lagTime++;
		// With lagTime 2 only the icon shows, with 11 the reconnecting pop-up is added, and with
		// 21 that pop-up is replaced by the CantSync popup.
		if (this.lagTime > 1)
		{
			this.lagIcon.gameObject.SetActive(true);
			Debug.Log("lagicon" + this.lagIcon.activeSelf);
		}
		if (this.lagTime > 10)
		{
			this.internetPopUp.gameObject.SetActive(true);
			this.titleInternetPopUp.text = Localization.GetLocalizedString("Shared/info", "Info");
			this.textInternet.text = Localization.GetLocalizedString(string.Empty, "RECONNECTING TO THE SERVER.<BR>CHECK YOUR INTERNET CONNECTION");
		}
		if (this.lagTime > 20)
		{
			this.internetPopUp.gameObject.SetActive(false);
			this.CantSync();
		}
	}

	private void ServerError(string msg)
	{
		// The coroutine is started by its name string. Renaming ShowErrorMsg breaks this call at
		// run time, not at compile time.
		base.StartCoroutine("ShowErrorMsg", msg);
	}

	private void CantSync()
	{
		// The connection is closed before the popup appears, so pressing OK only has to reload
		// LoginScene through GoToLoading. Dismissing the popup just logs.
		NotificationCenter.Instance.OnCloseConnection();
		string title = Localization.GetLocalizedString("Default/connection_1", "Connection lost");
		string message = Localization.GetLocalizedString("Default/connection_3", "No response from server, check your connection");
		MNPopup mnpopup = new MNPopup(title, message);
		string okLabel = Localization.GetLocalizedString("Default/OK", "Ok");
		MNPopup.MNPopupAction onPositiveButtonPressedCallback = delegate()
		{
			this.GoToLoading();
		};
		mnpopup.AddAction(okLabel, onPositiveButtonPressedCallback);
		mnpopup.AddDismissListener(delegate()
		{
			Debug.Log("Listener dismissed");
		});
		mnpopup.Show();
	}

	private void InvokeGameOver()
	{
		Debug.Log("Invoke start");
		// Invoke looks DisplayGameOverMessage up by name after a 1.3 second delay, so the method
		// name must stay in step with this string.
		base.Invoke("DisplayGameOverMessage", 1.3f);
	}

	private void DisplayGameOverMessage()
	{
		// A null winner means a draw. A winner equal to this client's player id means a win, and
		// any other value counts as a loss.
		if (MainConfig.Instance.gameplayConf.winner == null)
		{
			this.Display("Game over! Draw");
		}
		else if (MainConfig.Instance.gameplayConf.winner.Equals(ServerConnectionConfig.playerId))
		{
			Debug.Log("You won!");
			this.Display("Game over! You won!");
		}
		else
		{
			Debug.Log("You lost!");
			this.Display("Game over! You lost :(");
		}
	}

	public void Display()
	{
		this.screenGameOver.gameObject.SetActive(true);
		// Display and Hide both need an Animator on screenGameOver, because GetComponent returns
		// null without one and SetTrigger would then throw.
		this.screenGameOver.GetComponent<Animator>().SetTrigger("PopUp");
	}

	public void Display(string newText)
	{
		this.ChangeText(newText);
		this.screenGameOver.gameObject.SetActive(true);
		this.screenGameOver.GetComponent<Animator>().SetTrigger("PopUp");
		Debug.Log("Animation fired");
	}

	public void Hide()
	{
		this.screenGameOver.gameObject.SetActive(false);
		this.screenGameOver.GetComponent<Animator>().SetTrigger("Hide");
	}

	public void ChangeText(string newText)
	{
		this.textGameOver.text = newText;
	}

	public void ReplayClicked()
	{
		// Loading GameplayScene waits 0.2 seconds through a by-name Invoke, so the replay button's
		// click can finish first.
		base.Invoke("GoToGameplay", 0.2f);
	}

	public void GoToLogin()
	{
		SceneManager.LoadScene("WelcomeScene");
	}

	public void GoToLoading()
	{
		SceneManager.LoadScene("LoginScene");
	}

	public void GoToGameplay()
	{
		SceneManager.LoadScene("GameplayScene");
	}

	private void OnDestroy()
	{
		// Each handler subscribed in Start is removed here. Otherwise the NotificationCenter
		// events would keep references to this destroyed component.
		NotificationCenter.Instance.CantSyncErrorEvent -= this.CantSync;
		NotificationCenter.Instance.ServerErrorEvent -= this.ServerError;
		NotificationCenter.Instance.PingReceivedEvent -= this.PingReceived;
		NotificationCenter.Instance.LooksLikeOpponentLeftMatchEvent -= this.LooksLikeOpponentLeftMatch;
		NotificationCenter.Instance.AFK -= this.AFK;
	}
}
