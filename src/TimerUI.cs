/*
 * Shows a turn timer as the radial fill of clockBackground, with an arrow that points up on the
 * player's turn and is rotated -180 degrees on the opponent's. UpdateTimer turns the remaining
 * time into a 0..1 fraction and passes it to ChangeClock. Below 30% it alternates the background
 * between red and black through PulseClock. Start exposes the component as Instance and subscribes
 * to NotificationCenter events, and OnDestroy removes the same handlers. In the tutorial, the
 * countdown comes from TutorialTimeCoroutine, which is held in activeCoroutine and restarted
 * whenever a turn changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class TimerUI : MonoBehaviour
{
    /// <summary>
    /// Divisor in UpdateTimer. SetMaxTime or a tutorial coroutine must set it before the first
    /// update.
    /// </summary>
    private float maxTime;
    private float currentTime;
    private Color lastColor;
    /// <summary>
    /// Zero means no pulse is under way. PulseClock starts timing from its first call, and
    /// UpdateTimer resets this to zero once time is back at or above 30%.
    /// </summary>
    private float lastPulse;
    public Transform clockBackground;
    private Color clockBGColor;
    public Transform clockArrow;
    private Sprite clockIMG;
    private Sprite alternateArrow;
    private Sprite mainArrow;

    public string alternateArrowName;
    public string mainArrowName;

    /// <summary>
    /// While true, UpdateTimer ignores calls. SetMaxTime clears it.
    /// </summary>
    private bool stopped;

    public static TimerUI Instance;

    public Transform clock;

    public float tallScreenArrowScale = 0.6f;

    /// <summary>
    /// The single tutorial countdown. Every turn change stops it before starting another, so two
    /// countdowns never drive the clock at once.
    /// </summary>
    private Coroutine activeCoroutine;

    /// <summary>
    /// The arrow stays hidden until a turn shows it. Both arrow sprites are fetched only when
    /// GameplayGraphicsLoadedEvent fires, so they are null until then.
    /// </summary>
    void Start()
    {
        clockIMG = clockArrow.GetComponent<Image>().sprite;
        lastColor = Color.red;
        Instance = this;

        clockBGColor = clockBackground.GetComponent<Image>().color;

        clockArrow.gameObject.SetActive(false);

        clockArrow.gameObject.transform.localScale = new Vector3(tallScreenArrowScale, tallScreenArrowScale, 1);

        NotificationCenter.Instance.GridLoadedEvent += Deactivate;
        NotificationCenter.Instance.GameplayGraphicsLoadedEvent += GetAlternateArrow;
        NotificationCenter.Instance.GameplayGraphicsLoadedEvent += GetMainArrow;

        NotificationCenter.Instance.TutorialYourTurn += TutorialYourTurn;
        NotificationCenter.Instance.TutorialPair += RefreshTimer;
        NotificationCenter.Instance.StartTutorialGameplay += TutorialYourTurn;
        NotificationCenter.Instance.TutorialOpponentTurn += TutorialOpponentTurn;
        NotificationCenter.Instance.TutorialOpponentMove += TutorialOpponentTurn;

        if(Camera.main.aspect < 0.51f)
        {
        }
    }

    public void GetAlternateArrow()
    {
        alternateArrow = GameplayGraphicsConfig.ui.GetSprite(alternateArrowName);
    }

    public void GetMainArrow()
    {
        mainArrow = GameplayGraphicsConfig.ui.GetSprite(mainArrowName);
    }

    public void Deactivate()
    {
        Debug.Log("DEACTIVATED");
        clockArrow.gameObject.SetActive(false);
    }

    public void SetMaxTime(float time)
    {
        stopped = false;
        maxTime = time;
    }

    /// <summary>
    /// Example: maxTime 20 with time 6 gives 0.3, which is not below 0.3, so lastPulse resets. Time
    /// 5 gives 0.25, which pulses.
    /// </summary>
    public void UpdateTimer(float time, bool myTurn)
    {
        if (!stopped)
        {
            float val = time / maxTime;
            currentTime = val;
            ChangeClock(val, myTurn);
            if (val < 0.3f)
            {
                PulseClock();
            }
            else
            {
                lastPulse = 0;
            }
        }
    }

    /// <summary>
    /// Handler for TutorialPair. It stops the running countdown, then starts RefreshTimerCoroutine
    /// only once tutorial gameplay has started.
    /// </summary>
    private void RefreshTimer()
    {
        if (activeCoroutine != null)
        {
            StopCoroutine(activeCoroutine);
            activeCoroutine = null;
        }

        if(TutorialConfig.gameplayStarted)
        StartCoroutine(RefreshTimerCoroutine());
    }

    /// <summary>
    /// Swings the arrow scale around tallScreenArrowScale, reversing when it leaves a band of plus
    /// or minus 0.05. Example: sinValX grows by 0.006 per frame, and sin(0.054) is about 0.054, so
    /// the ninth frame crosses the top and the scale turns back. It loops until stopped.
    /// </summary>
    private IEnumerator PulsateArrow ()
    {
        float ScaleDelta = 0.05f;
        float ScaleAnimDelta = 0.006f;

        float sinValX = 0f;
      
        float maxScale = tallScreenArrowScale + ScaleDelta;
        float minScale = tallScreenArrowScale - ScaleDelta;
        bool rising = true;
        float currentScale = tallScreenArrowScale;

        while (true)
        {
            if (rising)
            {
                sinValX += ScaleAnimDelta;
                currentScale = tallScreenArrowScale + Mathf.Sin(sinValX);
            }
            else
            {
                sinValX -= ScaleAnimDelta;
                currentScale = tallScreenArrowScale + Mathf.Sin(sinValX);
            }

            if (currentScale >= maxScale || currentScale <=  minScale)
            {
                rising = !rising;
            }

            clockArrow.gameObject.transform.localScale = new Vector3(currentScale, currentScale, 1);

            Debug.Log(currentScale);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Waits half a second. Only if the last tutorial move was a match does it reset maxTime,
    /// restart the countdown after another half second, and start the your-turn setup.
    /// </summary>
    private IEnumerator RefreshTimerCoroutine()
    {
        yield return new WaitForSeconds (0.5f);

        if (TutorialConfig.matchedLast)
        {
            maxTime = TutorialConfig.turnTime;
            if (activeCoroutine != null)
            {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }

            yield return new WaitForSeconds(0.5f);


            if (activeCoroutine == null)
            {
                activeCoroutine = StartCoroutine(TutorialTimeCoroutine());
            }

            StartCoroutine(TutorialYourTurnCoroutine());
        }
    }

    public void TutorialYourTurn()
    {
        StartCoroutine(TutorialYourTurnCoroutine());
    }

    public void TutorialOpponentTurn()
    {
        StartCoroutine(TutorialOpponentTurnCoroutine());
    }


    /// <summary>
    /// Whitens the background, then reports the remaining time on every fixed-update step. Example:
    /// turnTime 10, four seconds in, gives UpdateTimer(6, ...) and a fill of 0.6 once maxTime is
    /// 10. When time runs out it raises OnTutorialNoMatch.
    /// </summary>
    private IEnumerator TutorialTimeCoroutine()
    {
        clockBGColor = Color.white;
        clockBackground.GetComponent<Image>().color = clockBGColor;
        float startTime = Time.time;
        while ((startTime + TutorialConfig.turnTime) > Time.time)
        {
            yield return new WaitForFixedUpdate();
            UpdateTimer((startTime + TutorialConfig.turnTime) - Time.time, TutorialConfig.playerTurn);
        }
        TutorialChangeTurn();
    }

    private void TutorialChangeTurn()
    {
        NotificationCenter.Instance.OnTutorialNoMatch();
    }

    /// <summary>
    /// Stops the old countdown, waits half a second, and starts a new one only when a player
    /// profile exists. It then shows the arrow pointing up.
    /// </summary>
    private IEnumerator TutorialYourTurnCoroutine()
    {
        maxTime = TutorialConfig.turnTime;

        if (activeCoroutine != null)
        {
            StopCoroutine(activeCoroutine);
            activeCoroutine = null;
        }

        yield return new WaitForSeconds(0.5f);

        if (activeCoroutine == null)
        {
            if (ProfileController.Instance.playerProfile != null)
            {
                activeCoroutine = StartCoroutine(TutorialTimeCoroutine());
            }
        }
       
        clockArrow.gameObject.SetActive(true);
        clockArrow.rotation = Quaternion.Euler(0, 0, 0f);
        clockIMG = alternateArrow;
    }

    /// <summary>
    /// Same as the your-turn setup, but it always starts the countdown and turns the arrow -180
    /// degrees.
    /// </summary>
    private IEnumerator TutorialOpponentTurnCoroutine()
    {
        maxTime = TutorialConfig.turnTime;

        if (activeCoroutine != null)
        {
            StopCoroutine(activeCoroutine);
            activeCoroutine = null;
        }

        yield return new WaitForSeconds(0.5f);

        if (activeCoroutine == null)
        {
            activeCoroutine = StartCoroutine(TutorialTimeCoroutine());
        }

        clockArrow.gameObject.SetActive(true);
        clockArrow.rotation = Quaternion.Euler(0, 0, -180f);
        clockIMG = mainArrow;
    }

    /// <summary>
    /// value is the remaining fraction. The Image fill shows 1 as a full clock and 0 as empty.
    /// </summary>
    public void ChangeClock(float value, bool myTurn)
    {
        clockArrow.gameObject.SetActive(true);

        if (myTurn)
        {
            clockArrow.rotation = Quaternion.Euler(0, 0, 0f);
            clockIMG = alternateArrow;
        }
        else
        {
            clockArrow.rotation = Quaternion.Euler(0, 0, -180f);
            clockIMG = mainArrow;
        }

        clockBackground.GetComponent<Image>().fillAmount = value;
    }

    /// <summary>
    /// pulseVal is elapsed seconds times 10, so each half-cycle ends at 0.95, about 0.095s in.
    /// Example: 0.05s after the start gives 0.5, halfway between red and black. Color.Lerp clamps
    /// values above 1.
    /// </summary>
    public void PulseClock()
    {
        if (lastPulse == 0)
        {
            lastPulse = Time.time;
        }
        float pulseVal = (Time.time - lastPulse) * 10;
        if (lastColor == Color.red)
        {
            clockBGColor = Color.Lerp(Color.red, Color.black, pulseVal);
            if (pulseVal >= 0.95f)
            {
                lastColor = Color.black;
                lastPulse = Time.time;
            }
        }
        else if (lastColor == Color.black)
        {
            clockBGColor = Color.Lerp(Color.black, Color.red, pulseVal);
            if (pulseVal >= 0.95f)
            {
                lastColor = Color.red;
                lastPulse = Time.time;
            }
        }
        clockBackground.GetComponent<Image>().color = clockBGColor;
    }

    /// <summary>
    /// Refills the clock and writes clockBGColor back to the background image.
    /// </summary>
    public void ResetTimer()
    {
        clockBackground.GetComponent<Image>().fillAmount = 1.0f;
        clockBGColor = new Color(255, 255, 255, 255);
        clockBackground.GetComponent<Image>().color = clockBGColor;
    }


    /// <summary>
    /// Unsubscribes every handler added in Start, so NotificationCenter stops calling into a
    /// destroyed object.
    /// </summary>
    public void OnDestroy()
    {
        NotificationCenter.Instance.GridLoadedEvent -= Deactivate;
        NotificationCenter.Instance.GameplayGraphicsLoadedEvent -= GetAlternateArrow;
        NotificationCenter.Instance.GameplayGraphicsLoadedEvent -= GetMainArrow;

        NotificationCenter.Instance.TutorialYourTurn -= TutorialYourTurn;
        NotificationCenter.Instance.TutorialPair -= RefreshTimer;
        NotificationCenter.Instance.StartTutorialGameplay -= TutorialYourTurn;
        NotificationCenter.Instance.TutorialOpponentTurn -= TutorialOpponentTurn;
        NotificationCenter.Instance.TutorialOpponentMove -= TutorialOpponentTurn;
    }
}
