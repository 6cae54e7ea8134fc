/*
 * Shows one gift slot in three states: waiting to be unlocked with the full duration shown,
 * counting down with a fill bar and an open-now price, or ready to open. Initialize picks the
 * state by comparing the unlock timestamp with the current UTC timestamp. In the counting state, a
 * coroutine refreshes the clock every second until the timestamp passes, and then Ready notifies
 * NotificationCenter and switches the view. Each view toggles the same five objects and sets the
 * background sprite, either at once or after the welcome graphics finish loading.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleUI;
using System.Collections;

public class WelcomeScreenGiftBoxComponent : MonoBehaviour {

	[SerializeField] private GameObject clock;
	[SerializeField] private GameObject countdownClock;
	[SerializeField] private GameObject openNow;
	[SerializeField] private GameObject ready;
	[SerializeField] private GameObject title;

	[SerializeField] private Image fill;
	[SerializeField] private Animator countdownClockAnimator;

	[SerializeField] private TextMeshProUGUI timeText;
	[SerializeField] private TextMeshProUGUI countdownTimeText;
	[SerializeField] private TextMeshProUGUI openNowPriceText;
	private TextMeshProUGUI readyText;
	private TextMeshProUGUI titleText;
	private TextMeshProUGUI openNowText;

	[SerializeField] private Image background;

	private GiftSlotController slot;

	private bool isReady;
	private bool isCountdown;
	/// <summary>
	/// UTC timestamp at which the gift opens; 0 means unlocking has not started.
	/// </summary>
	private int unlockTimeStamp;
	private Coroutine unlockCoroutine;
	/// <summary>
	/// Total unlock length, in the same units as the timestamps and used as the denominator of the
	/// fill ratio.
	/// </summary>
	private int duration;

	void Awake(){
		titleText = title.GetComponent<TextMeshProUGUI>();
		readyText = ready.GetComponent<TextMeshProUGUI>();
		openNowText = openNow.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
	}

	public void Initialize(int duration, int unlockTimeStamp, GiftSlotController slot){
		InitText();
	
		this.unlockTimeStamp = unlockTimeStamp;
		this.duration = duration;
		this.slot = slot;
		isReady = false;
		// Stops any countdown left by an earlier Initialize so that two coroutines never drive the
		// same view.
		if(unlockCoroutine != null){
			StopCoroutine(unlockCoroutine);
			unlockCoroutine = null;
		}
		// A timestamp exactly equal to now falls through to the countdown branch, which marks it
		// ready on its first tick.
		if(unlockTimeStamp != 0 && unlockTimeStamp < TimeHelper.GetCurrentUtcTimeStamp(false)){
			Ready();
		}
		else if(unlockTimeStamp == 0){ // Before unlocking
			SetBeforeUnlockingView();
			SetTimeText();
		}
		else{
			SetUnlockingView();
			// Stop coroutine if it is running
			if(unlockCoroutine != null){
				StopCoroutine(unlockCoroutine);
				unlockCoroutine = null;
			}
			unlockCoroutine = StartCoroutine(UpdateComponent(1.0f));
			countdownClockAnimator.SetTrigger("Active");
			// The clock text and fill are set straight away so the first second is not blank.
			UpdateCountdownClock();
		}
	}

	void InitText(){
		Localization.SetLocalizedString(titleText, "Rewards/chest_victory", "VICTORY CHEST");
		Localization.SetLocalizedString(readyText, "Rewards/open", "OPEN");
		Localization.SetLocalizedString(openNowText, "Rewards/open_now", "OPEN NOW!");
	}

	/// <summary>
	/// Updates the open now price text.
	/// </summary>
	public void UpdateOpenNowPrice(string priceToSet){
		SetOpenNowPriceText(priceToSet);
	}

	

	void UpdateCountdownClock(){
		// The remaining time drives both the text and the fill: with a duration of 3600 and 900
		// left, the bar is 0.25 full; once the time has passed, the fill is clamped to 0.
		int timeToReady = unlockTimeStamp - TimeHelper.GetCurrentUtcTimeStamp(false);

		SetCountdownTimeText(TimeHelper.TimeToString(timeToReady, TimeHelper.TimeStringFormat.twoTimeUnits));

		float countdownLeftPercent = (float)timeToReady/(float)duration;
		fill.fillAmount = Mathf.Max(0.0f, countdownLeftPercent);
	}

	void SetTimeText(){
		SetTimeText(TimeHelper.TimeToString(duration, TimeHelper.TimeStringFormat.twoTimeUnits));
	}

	// State changers
	void SetBeforeUnlockingView(){
		SetTitleTextActive(true);
		SetClockActive(true);
		SetCountdownClockActive(false);
		SetOpenNowActive(false);
		SetReadyTextActive(false);
		slot.SetSlotTaken();

		// If the welcome graphics are not loaded yet, the sprite is set later by a one-shot
		// handler that unsubscribes itself.
		if(WelcomeGraphicsConfig.ui!=null){
			background.SetImageSpriteSecure(WelcomeGraphicsConfig.ui.GetSprite("slot_on_bg"));
		}	
        else
        {
			NotificationCenter.Instance.WelcomeGraphicsLoadedEvent += SetSlotOnBg;
		}
	}

	void SetUnlockingView(){
		SetTitleTextActive(false);
		SetClockActive(false);
		SetCountdownClockActive(true);
		SetOpenNowActive(true);
		SetReadyTextActive(false);
		slot.SetSlotTaken();

		if(WelcomeGraphicsConfig.ui!=null){
			background.SetImageSpriteSecure(WelcomeGraphicsConfig.ui.GetSprite("slot_on_bg"));
		}	
        else
        {
			NotificationCenter.Instance.WelcomeGraphicsLoadedEvent += SetSlotOnBg;
		}
	}

	void SetReadyToOpenView(){
		SetTitleTextActive(false);
		SetClockActive(false);
		SetCountdownClockActive(false);
		SetOpenNowActive(false);
		SetReadyTextActive(true);
		slot.SetSlotTaken();

		if(WelcomeGraphicsConfig.ui!=null){
			background.SetImageSpriteSecure(WelcomeGraphicsConfig.ui.GetSprite("slot_on_bg_open"));
		}	
        else
        {
			NotificationCenter.Instance.WelcomeGraphicsLoadedEvent += SetSlotOnBgOpen;
		}
	}

    /// <summary>
    /// Runs when the graphics finish loading and then removes itself from the event.
    /// </summary>
    private void SetSlotOnBg()
    {
        background.SetImageSpriteSecure(WelcomeGraphicsConfig.ui.GetSprite("slot_on_bg"));
        NotificationCenter.Instance.WelcomeGraphicsLoadedEvent -= SetSlotOnBg;
    }

    private void SetSlotOnBgOpen()
    {
        background.SetImageSpriteSecure(WelcomeGraphicsConfig.ui.GetSprite("slot_on_bg_open"));
        NotificationCenter.Instance.WelcomeGraphicsLoadedEvent -= SetSlotOnBgOpen;
    }

    // UI setters
    void SetClockActive(bool setActive){
		clock.SetGameObjectActiveSecure(setActive);
	}

	void SetTimeText(string timeTextToSet){
		timeTextToSet = Localization.GetLocalizedTime(timeTextToSet);
		timeText.SetTMProUGUITextSecure(timeTextToSet);
	}

	void SetCountdownClockActive(bool setActive){
		countdownClock.SetGameObjectActiveSecure(setActive);
	}

	void SetCountdownTimeText(string timeTextToSet){
		timeTextToSet = Localization.GetLocalizedTime(timeTextToSet);
		countdownTimeText.SetTMProUGUITextSecure(timeTextToSet);
	}

	void SetOpenNowActive(bool setActive){
		openNow.SetGameObjectActiveSecure(setActive);
	}

	void SetOpenNowPriceText(string priceToSet){
		string openNowValueString = Localization.GetLocalizedNumber(priceToSet);

		openNowPriceText.SetTMProUGUITextSecure(openNowValueString);
	}

	void SetTitleTextActive(bool setActive){
		title.SetGameObjectActiveSecure(setActive);
	}
	void SetReadyTextActive(bool setActive){
		ready.SetGameObjectActiveSecure(setActive);
	}

	IEnumerator UpdateComponent(float tick){
		// On the tick that sees the timestamp reached, the loop still waits one more tick before
		// calling Ready, so the switch can lag by up to tick seconds.
		while(!isReady){
			UpdateCountdownClock();
			if(unlockTimeStamp <= TimeHelper.GetCurrentUtcTimeStamp(false)){
				isReady = true;
			}
			yield return new WaitForSeconds(tick);
		}
		Ready();
	}
	void Ready(){
		// Other listeners are told that the timer ended before this slot changes to its ready
		// view.
		NotificationCenter.Instance.OnGiftTimerEnd();
		SetReadyToOpenView();
	}
}
