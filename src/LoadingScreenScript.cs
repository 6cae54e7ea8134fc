/*
 * Covers the match start with a loading screen that blocks taps until loading events arrive. Start
 * subscribes handlers and shows both usernames. Each load handler sets its flag and re-checks, so
 * the events may arrive in any order. An opponent who never joins replaces the names with an error
 * and returns to WelcomeScene after two seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreenScript : MonoBehaviour
{
	public Text p1Text;

	public Text p2Text;

	public Text vs;

	public Text error;

	private bool isGridLoaded;

	private bool isBundleLoaded;

	private bool isUiLoaded;

	private bool isBoosterLoaded;

	public LoadingScreenScript()
	{
	}

	private void Awake()
	{
	}

	private void Start()
	{
		NotificationCenter.Instance.StartMessageEvent += this.EnableSelf;
		NotificationCenter.Instance.GridLoadedEvent += this.GridLoaded;
		NotificationCenter.Instance.GameplayGraphicsLoadedEvent += this.UILoaded;
		NotificationCenter.Instance.GameplayBundleLoadedEvent += this.BundleLoaded;
		NotificationCenter.Instance.OpponentDidNotJoinGame += this.OpponentDidNotJoin;
		// Taps stay blocked from Start until AnimationEnded runs and re-enables them.
		GameplayModel.Instance.canTap = false;
		this.p1Text.text = ServerConnectionConfig.p1username;
		this.p2Text.text = ServerConnectionConfig.p2username;
	}

	private void GridLoaded()
	{
		this.isGridLoaded = true;
		this.StartHideAnimation();
	}

	private void UILoaded()
	{
		this.isUiLoaded = true;
		this.StartHideAnimation();
	}

	private void BundleLoaded()
	{
		this.isBundleLoaded = true;
		this.StartHideAnimation();
	}

	/// <summary>
	/// The start message both shows the screen and counts as the booster step being ready.
	/// </summary>
	private void EnableSelf()
	{
		base.GetComponent<Animator>().SetTrigger("Show");
		this.isBoosterLoaded = true;
		this.StartHideAnimation();
	}

	public void AnimationEnded()
	{
		Debug.Log("LoadingScreen animation end");
		// Taps are re-enabled only once the hide animation finishes, and the screen then
		// deactivates itself.
		GameplayModel.Instance.canTap = true;
		base.gameObject.SetActive(false);
	}

	public void AnimationStarted()
	{
		Debug.Log("LoadingScreen animation start");
		GameplayModel.Instance.canTap = false;
	}

	public void StartHideAnimation()
	{
		// Only these three flags gate the Hide trigger. Whichever of the bundle, graphics and
		// start-message events arrives last fires it.
		if (this.isBundleLoaded && this.isUiLoaded && this.isBoosterLoaded)
		{
			base.GetComponent<Animator>().SetTrigger("Hide");
		}
	}

	public void ShowOpponentDisconnect()
	{
	}

	public void OpponentDidNotJoin()
	{
		this.p1Text.gameObject.SetActive(false);
		this.p2Text.gameObject.SetActive(false);
		this.vs.gameObject.SetActive(false);
		this.error.gameObject.SetActive(true);
		this.error.text = "Your opponent has left the game session. Returning to menu...";
		// Invoke finds BackToWelcome by name, so the two-second delay keeps the error readable
		// before the scene changes.
		base.Invoke("BackToWelcome", 2f);
	}

	public void BackToWelcome()
	{
		SceneManager.LoadScene("WelcomeScene");
	}

	private void OnDestroy()
	{
		NotificationCenter.Instance.GridLoadedEvent -= this.GridLoaded;
		NotificationCenter.Instance.GameplayGraphicsLoadedEvent -= this.UILoaded;
		NotificationCenter.Instance.GameplayBundleLoadedEvent -= this.BundleLoaded;
		NotificationCenter.Instance.OpponentDidNotJoinGame -= this.OpponentDidNotJoin;
		NotificationCenter.Instance.StartMessageEvent -= this.EnableSelf;
	}
}
