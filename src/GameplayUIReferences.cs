/*
 * Gathers the gameplay scene's UI components into one static access point and offers a debug text
 * log. Awake stores the component in Instance, so when several copies exist, the last one to wake
 * wins.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameplayUIReferences : MonoBehaviour
{
	public static GameplayUIReferences Instance;

	[Header("UIElements")]
	public ChatUI ChatUI;

	public LogUI logUI;

	public NotificationUI notificationUI;

	public PlayersUI playersUI;

	public ScoreUI scoreUI;

	public CoinDeductionUI coinDeductionUI;

	public AfkWarningUI afkWarningUI;

	public SlotSpinnerController slotSpinner;

	public CustomizationClock customizationClock;

	public CustomizationUI customizationUI;

	public Transform ForegroudCanvas;

	public Transform MovementGoal;

	public Transform EnergyBallGoal;

	public BoostersSelectionUI boosterSelectionUI;

	public BoosterPanelUI boosterPanelUI;

	public BoosterPurchasePopupUI boosterPurchasePopup;

	public GameObject opponentsBooster;

	public Image opponentsBoosterImage;

	public CanvasScaler foregroundCanvasScaler;

	public GridUI gridUI;

	public TutorialBoosterUI tutorialBoosterUI;

	public BlurUI blurUI;

	public TimerController timerController;

	public OpponentLeftInfo opponentLeftInfo;

	public TextMeshProUGUI debugText;

	public GameplayUIReferences()
	{
	}

	private void Awake()
	{
		GameplayUIReferences.Instance = this;
	}

	/// <summary>
	/// Appends the line plus a newline to debugText, doing nothing when it is unassigned. Making it
	/// the last sibling draws it above the other children of its parent.
	/// </summary>
	public void WriteLine(string s)
	{
		if (this.debugText != null)
		{
			this.debugText.transform.SetAsLastSibling();
			TextMeshProUGUI textMeshProUGUI = this.debugText;
			textMeshProUGUI.text = textMeshProUGUI.text + s + '\n';
		}
	}
}
