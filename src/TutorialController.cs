/*
 * Runs a tutorial as a chain of TutorialStep objects in response to NotificationCenter events.
 * Initialize picks the opening step from whether a player profile exists, and GoToNextStep,
 * GoToStep and GoToLastStep replace currentStep before InitializeNextStep shows its visuals and
 * later attaches its listeners. After PrepareUI sets gameplayStarted, a grid load starts a
 * Gameplay step, and the welcome event records the winner, builds tutorial rewards if needed and
 * loads SummaryScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// InitializeNextStep reads this field only after waiting a physics step, so two transitions in
    /// the same frame both initialize the newer step.
    /// </summary>
    private TutorialStep currentStep;
    /// <summary>
    /// Set only by PrepareUI; until then grid loads and the welcome event are ignored.
    /// </summary>
    private bool gameplayStarted;
    private bool youwon;
    private bool interruptable;

    public TutorialController()
    {
    }

    private void Awake()
    {
        // Each subscription here has a matching removal in OnDestroy, so the NotificationCenter
        // singleton keeps no handlers of a destroyed controller.
        NotificationCenter.Instance.TutorialLoadBundles += this.InvokeInit;
        NotificationCenter.Instance.GoToNextStep += this.GoToNextStep;
        NotificationCenter.Instance.TutorialToWelcome += this.GoToWelcome;
        NotificationCenter.Instance.TutorialDone += this.GoToLastStep;
        NotificationCenter.Instance.TutorialCanvasClick += this.ToSummaryInstant;
        NotificationCenter.Instance.GoToStep += this.GoToStep;
        NotificationCenter.Instance.GridLoadedEvent += this.MainGameLoaded;
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.TutorialLoadBundles -= this.InvokeInit;
        NotificationCenter.Instance.GoToNextStep -= this.GoToNextStep;
        NotificationCenter.Instance.TutorialToWelcome -= this.GoToWelcome;
        NotificationCenter.Instance.TutorialDone -= this.GoToLastStep;
        NotificationCenter.Instance.TutorialCanvasClick -= this.ToSummaryInstant;
        NotificationCenter.Instance.GoToStep -= this.GoToStep;
        NotificationCenter.Instance.GridLoadedEvent -= this.MainGameLoaded;
    }

    private void InvokeInit()
    {
        StartCoroutine(Initialize());
    }

    private void GoToWelcome()
    {
        if (this.gameplayStarted)
        {
            StartCoroutine(this.ToWelcomeCoroutine());
        }
    }

    private IEnumerator ToWelcomeCoroutine()
    {
        // The three comparisons cover every ordering, so winner is always set: "p1" when the
        // player leads, "p2" when the opponent leads, "p0" on a tie.
        if (MainConfig.Instance.gameplayConf.playerPoints > MainConfig.Instance.gameplayConf.opponentPoints)
        {
            SummaryScreenData.winner = "p1";
        }
        if (MainConfig.Instance.gameplayConf.playerPoints < MainConfig.Instance.gameplayConf.opponentPoints)
        {
            SummaryScreenData.winner = "p2";
        }
        if (MainConfig.Instance.gameplayConf.playerPoints == MainConfig.Instance.gameplayConf.opponentPoints)
        {
            SummaryScreenData.winner = "p0";
        }
        // Rewards are built only while the profile's main tutorial flag is false, and this reads
        // playerProfile without a null check.
        if (!ProfileController.Instance.playerProfile.tutorial.main)
        {
            ProgressResult progressResult = new ProgressResult();
            GiftBox gb = new GiftBox();
            gb.id = "tutorial";
            gb.type = "tutorial";
            GiftBox[] giftboxes = new GiftBox[4];
            giftboxes[0] = gb;
            progressResult.box = giftboxes;
            ProfileController.Instance.progressResult = progressResult;
            // A missing setting falls back to 150 XP, and the same number goes into both the total
            // and the single "Tutorial" source. A non-numeric value makes int.Parse throw, which
            // ends the coroutine before the scene transition.
            SingleConfig cfg = MatchupFriendsSettings.GetParameter("progression.xp.tutorial");
            if (cfg != null)
            {
                ProfileController.Instance.progressResult.xp = int.Parse(cfg.value.ToString());
            }
            else
            {
                ProfileController.Instance.progressResult.xp = 150;
            }
            FinishExperienceSource[] fes = new FinishExperienceSource[2];
            FinishExperienceSource source = new FinishExperienceSource();
            source.name = "Tutorial";
            if (cfg != null)
            {
                source.value = int.Parse(cfg.value.ToString());
            }
            else
            {
                source.value = 150;
            }
            fes[0] = source;
            ProfileController.Instance.progressResult.xps = fes;
            yield return new WaitForSeconds(1.0f);
        }
        // The transition is announced first, then the scene loads 0.5 s later through Invoke,
        // which finds LoadSummary by its string name.
        NotificationCenter.Instance.OnNextSceneTransition();
        base.Invoke("LoadSummary", 0.5f);
    }

    private void ToSummaryInstant()
    {
        if (this.interruptable)
        {
            NotificationCenter.Instance.OnNextSceneTransition();
            base.Invoke("LoadSummary", 0.5f);
        }
    }

    private void LoadSummary()
    {
        SceneManager.LoadScene("SummaryScene");
    }

    public void BoosterButtonClicked()
    {
        // This is the only path that sets gameplayStarted.
        this.PrepareUI();
    }

    private void PrepareUI()
    {
        NotificationCenter.Instance.OnTutorialPrepareUI();
        this.gameplayStarted = true;
    }

    private void MainGameLoaded()
    {
        if (this.gameplayStarted)
        {
            this.currentStep = new Gameplay();
            this.currentStep.InitVisuals();
            this.currentStep.InitListeners();
        }
    }

    private IEnumerator Initialize()
    {
        // The profile is read one second after the load-bundles event: no profile gives FirstStep,
        // otherwise VsStep.
        yield return new WaitForSeconds(1f);
        if (ProfileController.Instance.playerProfile == null)
        {
            this.currentStep = new FirstStep();
            this.currentStep.InitVisuals();
            this.currentStep.InitListeners();
        }
        else
        {
            /* not first step.. */
            this.currentStep = new VsStep();
            this.currentStep.InitVisuals();
            this.currentStep.InitListeners();
        }
    }

    public void GoToLastStep()
    {
        // The previous step is replaced without any call on it.
        TutorialStep lastStep = new GameOver();
        this.currentStep = lastStep;
        StartCoroutine(this.InitializeNextStep());
    }

    public void GoToNextStep()
    {
        // When there is no current step, or GetNextStep returns null, the current step stays
        // active and nothing is re-initialized.
        if (this.currentStep != null)
        {
            TutorialStep nextStep = this.currentStep.GetNextStep();
            if (nextStep != null)
            {
                this.currentStep = nextStep;
                StartCoroutine(this.InitializeNextStep());
            }
        }
    }

    public void GoToStep(TutorialStep step)
    {
        this.currentStep = step;
        StartCoroutine(this.InitializeNextStep());
    }

    private IEnumerator InitializeNextStep()
    {
        // Visuals appear after the next physics step. Listeners follow GetDelay seconds later, so
        // with a delay of 2 the step ignores input for two seconds.
        yield return new WaitForFixedUpdate();
        this.currentStep.InitVisuals();
        StartCoroutine(this.InitListeners(this.currentStep, this.currentStep.GetDelay()));
        Debug.Log("DELAY" + this.currentStep.GetDelay());
    }

    /// <summary>
    /// The step is passed in rather than read from currentStep, so its listeners attach even if
    /// another transition happened during the wait.
    /// </summary>
    private IEnumerator InitListeners(TutorialStep step, float time)
    {
        yield return new WaitForSeconds(time);
        step.InitListeners();
    }

    private void SetTutorialCompleted()
    {
    }
}
