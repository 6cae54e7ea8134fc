/*
 * Drives the match summary screen. SummaryInit picks the win, lose or draw layout from
 * SummaryScreenData.winner and requests the player's profile. It animates the coin and diamond
 * counters when the summary raises their update events, and after one second it calls
 * StartProgress. That starts ScoreController.GainExp on the progress bar, which replays the
 * match's experience gain from the pre-match value, filling the bar level by level and firing
 * level-up effects on each overflow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour
{
    private Image img;
    public ParticleSystem ps;
    public ParticleSystem lvlUpPs;
    /// <summary>
    /// Set in Start from the particle effect's local position; UpdateProgressBarCoroutine treats
    /// its x as the bar's full end.
    /// </summary>
    public Vector3 particleStart;
    public TextMeshProUGUI levelText;
    public Transform star;
    [Header("cfg")]
    public float progressBarBaseUpdateTime = 1.25f;

    void Start()
    {
        img = GetComponent<Image>();
        img.fillAmount = 0;
        particleStart = ps.transform.localPosition;
        NotificationCenter.Instance.NextSceneTransition += StopBar;
    }
    private void OnDestroy()
    {
        NotificationCenter.Instance.NextSceneTransition -= StopBar;
    }

    /// <summary>
    /// Parameterless entry for StartCoroutine, feeding the shared profile, the match's progress
    /// result and this component's own references into the full overload.
    /// </summary>
    public IEnumerator GainExp()
    {
        yield return GainExp(transform.GetComponent<RectTransform>(), ProfileController.Instance.playerProfile, ProfileController.Instance.progressResult, ps, levelText, star.GetComponent<Animator>(), progressBarBaseUpdateTime);
    }
    private void StopBar()
    {
        ps.Stop();
    }

    public IEnumerator GainExp(RectTransform rect, ProfileDataResult playerProfile, ProgressResult progress, ParticleSystem ps, TextMeshProUGUI levelText, Animator starAnimator, float progressBarBaseUpdateTime)
    {
        int gainedXpLeft = progress.xp;
        int currentLevel = playerProfile.level;
        int currentXp = playerProfile.xp;
        // The profile already includes the match's xp, so subtracting it recovers the pre-match
        // value; a zero total is left at zero.
        if(currentXp != 0)
        {
            currentXp -= progress.xp;
        }

        // Level 20 is treated as the cap: no bar animation runs and no end event is raised.
        if (currentLevel == 20)
        {
            yield break;
        }

        PlayerLevel player = ProfileController.Instance.GetCurrentPlayerLevel();

        // If removing the gain drops xp below the current level's start, the match caused a
        // level-up, so the bar starts one level lower and the label shows that level.
        if (currentXp < player.fromXp)
        {
            currentLevel--;
            levelText.text = currentLevel.ToString();
            player = ProfileController.Instance.GetPlayerLevel(currentLevel);
        }
       
        ps.Play();

        while (gainedXpLeft > 0)
        {
            player = ProfileController.Instance.GetPlayerLevel(currentLevel);
            // Worked example: a level spanning 100 to 200 with 150 xp and 80 gained fills from 0.5
            // to 1, leaves 30 and raises the level; the next pass adds those 30 to 200 against the
            // new level's range.
            float currentLevelXpRange = player.toXp - player.fromXp;
            float fillBarFrom = (currentXp - player.fromXp) / currentLevelXpRange;
            bool levelUp = false;
            currentXp += gainedXpLeft;
            float fillBarTo = 0;
            // Strictly greater: landing exactly on toXp fills the bar to 1 without a level-up.
            if (currentXp > player.toXp)
            {
                gainedXpLeft = currentXp - player.toXp;
                currentXp = player.toXp;
                fillBarTo = 1;
                currentLevel++;
                levelUp = true;
            }
            else
            {
                gainedXpLeft = 0;
                fillBarTo = (currentXp - player.fromXp) / currentLevelXpRange;
            }

            float speed = progressBarBaseUpdateTime;
            // Waits for the bar animation before the level-up effects, so they play once the bar
            // is full.
            yield return StartCoroutine(UpdateProgressBarCoroutine(speed, fillBarFrom, fillBarTo, rect));

            if (levelUp)
            {
                NotificationCenter.Instance.OnProgressBarReachedEndEvent();
                NotificationCenter.Instance.OnLevelUp();
                starAnimator.SetTrigger("Bounce");
                levelText.text = currentLevel.ToString();
                NotificationCenter.Instance.OnFloatingText(star, Localization.GetLocalizedString("level_up", "LEVEL UP!"), 110f, 1f);
                lvlUpPs.Play();
                AudioMgr.instance.PlayCardUpgradeLegendary();
            }

        }
        NotificationCenter.Instance.OnProgressBarEndedEvent();
        ps.Stop();
    }

    public IEnumerator UpdateProgressBarCoroutine(float speed, float fillCurrent, float fillTarget, RectTransform rect)
    {
        float startTime = Time.time;

        img.fillAmount = fillCurrent;

        while (Mathf.Abs(img.fillAmount - fillTarget) > 0.01f)
        {
            // Each fixed step closes a fraction Time.fixedDeltaTime times speed of the remaining
            // gap; with 0.02 and 1.25 that is 2.5 percent, so the bar eases out until it is within
            // 0.01 of the target.
            img.fillAmount = Mathf.Lerp(img.fillAmount, fillTarget, Time.fixedDeltaTime * speed);
            // Maps fill 0 to one bar width left of the particle's start and fill 1 to the start,
            // so the effect tracks the bar's leading edge.
            float newpos = Mathf.Lerp(particleStart.x - rect.sizeDelta.x, particleStart.x, img.fillAmount);
            ps.transform.localPosition = new Vector3(newpos, ps.transform.localPosition.y, ps.transform.localPosition.z);
            yield return new WaitForFixedUpdate();
        }

        // Snaps the last gap under 0.01 so the next pass starts from the exact target.
        img.fillAmount = fillTarget;
    }
}

public class SummaryInit : MonoBehaviour
{
    private string whoWon;

    public Image avatar1;
    public Image avatar2;
    public Transform glow1;        
    public Transform glow2;        
    public TextMeshProUGUI winnerText;     
    public Transform progressBar;    
    public TextMeshProUGUI p1Text;         
    public TextMeshProUGUI p2Text;         
    public TextMeshProUGUI coinText;       
    public TextMeshProUGUI diamondText;     
    public TextMeshProUGUI levelText;      
    public Transform blur;
    public LobbyAPI lobbyApi;
    public Animator summaryAnimator;

    /// <summary>
    /// The winner's name is drawn at 140 and the other side's at 100; a draw uses 100 for both.
    /// </summary>
    private const int winFontSize = 140;
    private const int loseOrDrawFontSize = 100;

    void Start()
    {
        AudioMgr.instance.GentlyStopMusic();
        AudioMgr.instance.PlayMatchSummaryThemeSting();
        GetProfile();
        whoWon = SummaryScreenData.winner;
        
        blur.GetComponent<Animator>().SetTrigger("UnDarken");

        coinText.text = Localization.GetLocalizedNumber(ProfileConfig.userProfile.coins);
        diamondText.text = Localization.GetLocalizedNumber(ProfileConfig.userProfile.diamonds);
        levelText.text = Localization.GetLocalizedNumber(ProfileConfig.userProfile.level);

        // Any value other than p1 or p2, including null, shows the draw layout.
        if (whoWon == "p1")
        {
            Initialize("Win", true, false, "Gameplay/victory", winFontSize, loseOrDrawFontSize);
        }
        else if(whoWon == "p2")
        {
            Initialize("Lose", false, true, "Gameplay/defeat", loseOrDrawFontSize, winFontSize);
        }
        else
        {
            Initialize("Draw", false, false, "Gameplay/draw", loseOrDrawFontSize, loseOrDrawFontSize);
        }

        // Invoke finds the method by name, so renaming StartProgress stops the progress bar from
        // starting.
        Invoke("StartProgress", 1f);
        NotificationCenter.Instance.UpdateCoinsSummary += UpdateCoins;
        NotificationCenter.Instance.UpdateDiamondsSummary += UpdateDiamonds;
        InterstitialManager.GamesLeftForInterstitialSubtractByOne();
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.UpdateCoinsSummary -= UpdateCoins;
        NotificationCenter.Instance.UpdateDiamondsSummary -= UpdateDiamonds;
    }

    private void UpdateCoins(float value)
    {
        // Counts up to the profile's current total from that total minus the reward: 1500 coins
        // and a reward of 300 animate from 1200 to 1500 over two seconds.
        StartCoroutine(UpdateCoroutine(coinText, ProfileConfig.userProfile.coins - value, value, 2));
    }

    private void UpdateDiamonds(float value)
    {
        StartCoroutine(UpdateCoroutine(diamondText, ProfileConfig.userProfile.diamonds - value, value, 2));
    }

    private IEnumerator UpdateCoroutine(TextMeshProUGUI text, float startAmount, float value, float duration)
    {
        float startTime = Time.time;
        // Interpolates on elapsed time and floors each shown step, then writes the exact final
        // amount once the duration ends.
        while (startTime + duration > Time.time)
        {
            text.text = Localization.GetLocalizedNumber(Mathf.FloorToInt(Mathf.Lerp(startAmount, startAmount + value, (Time.time - startTime) / duration)));
            yield return new WaitForFixedUpdate();
        }
        text.text = Localization.GetLocalizedNumber((int)(startAmount + value));

    }

    void GetProfile()
    {
        string response = string.Empty;

        // Builds the request from the game service host and port, both version strings and the
        // player's Cognito id.
        lobbyApi.WWWRequest(
            new WWW(string.Format("http://{0}:{1}/{2}/gs/{3}/profile/{4}", ServerConnectionConfig.gameserviceip, ServerConnectionConfig.gameserviceport, Application.version, AppConfig.appVersion, CognitoIdManager.Instance.GetCognitoId())),
            wwwResponse =>
            {
                // A failed parse is swallowed, and the received, profile and login events below
                // are raised either way.
                try
                {
                    Debug.Log("Data found");
                    response = wwwResponse.text;
                    ProfileController.Instance.UpdateProfile(response);
                }
                catch(Exception)
                {

                }

                NotificationCenter.Instance.OnServerRequesRecived();
                NotificationCenter.Instance.OnProfileReceivedMessageReceived();
                NotificationCenter.Instance.OnLoginDisplayEvent();
            },
            failure =>
            {
                // On failure only the request-received event fires; no profile events are raised.
                NotificationCenter.Instance.OnServerRequesRecived();
                Debug.Log("Profile request failed " + failure.error);
            });

        NotificationCenter.Instance.OnServerRequestSend();
    }

    void Initialize(string trigger, bool glow1state, bool glow2state, string summaryText, int p1textFontSize, int p2textFontSize)
    {
        summaryAnimator.SetTrigger(trigger);

        glow1.gameObject.SetActive(glow1state);

        glow2.gameObject.SetActive(glow2state);

        winnerText.text = Localization.GetLocalizedString(summaryText, summaryText);
        p1Text.fontSize = p1textFontSize;
        p2Text.fontSize = p2textFontSize;
     
        p1Text.text = ServerConnectionConfig.p1username;
        p2Text.text = ServerConnectionConfig.p2username;

        // Falls back to the shared default avatar sprite when a player's avatar is not loaded.
        if (AvatarController.P1avatar != null)
        {
            avatar1.sprite = AvatarController.P1avatar;
        }
        else
        {
            avatar1.sprite = SharedGraphics.shared.GetSprite(AvatarController.DEFAULT_AVATAR_SPRITE_NAME);
        }

        if (AvatarController.P2avatar != null)
        {
            avatar2.sprite = AvatarController.P2avatar;
        }
        else
        {
            avatar2.sprite = SharedGraphics.shared.GetSprite(AvatarController.DEFAULT_AVATAR_SPRITE_NAME);
        }
    }

    /// <summary>
    /// Public so Invoke can reach it by name; the gained-xp event fires only for positive xp, while
    /// the bar coroutine always starts and simply ends with zero gain.
    /// </summary>
    public void StartProgress()
    {
        if (ProfileController.Instance.progressResult.xp > 0)
        {
           NotificationCenter.Instance.OnGainedXp();
        }

        StartCoroutine(progressBar.GetComponent<ScoreController>().GainExp());
    }
}
