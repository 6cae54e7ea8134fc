/*
 * Builds the reward row on the match summary once the profile event arrives. DisplayReceivedItems
 * reads the progress result and creates one hidden panel per reward through DisplayReward, in this
 * order: boxes, coins, diamonds, then puzzles. It shrinks the row once it holds more than three
 * panels. EaseIn then reveals the panels in order and finally offers the enlarge-reward popup or
 * the continue button. Coin and diamond rewards also raise the summary counter events and fly
 * particles from their panel to the currency panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SummaryUI : MonoBehaviour
{
    public Transform panel;
    public Transform content;
    public Transform coinsWinnerPrefab;
    public Transform coinsLoserPrefab;
    public Transform diamondsPrefab;
    public Transform puzzlePrefab;
    public Transform puzzleTimeoutPrefab;
    public Transform puzzleFullPrefab;
    public Transform victoryPrefab;
    public Transform emptyPanelPrefab;
    public Transform fullPrefab;
    public Transform levelupPrefab;
    public Transform tutorialPrefab;
    public Transform canvas;
    public Transform coinPanel;
    public Transform diamondPanel;
    public Transform coin;
    public Transform diamond;
    [SerializeField] private LoserCheer loserCheer;

    private List<Transform> transformList = new List<Transform>();
    private const float MAX_UNSCALED_REWARD_DISPLAYED = 3f;
    private float delayBetweenNewItems = .2f;
    /// <summary>
    /// One entry per reward panel in creation order; its count drives the row's scale, EaseIn's
    /// reveal loop and the no-reward case.
    /// </summary>
    private List<Transform> rewardPanels = new List<Transform>();
    [SerializeField] private float enlargeRewardPopupDelay = 2f;
    /// <summary>
    /// Set by DisplayCoins to the coin panel; it stays null when no coin reward was shown, and then
    /// the public SpawnCoins(int) only updates the counter.
    /// </summary>
    private Transform coinsSpawnOrigin;

    private void Awake()
    {
        NotificationCenter.Instance.GetProfile += DisplayReceivedItems;
    }
    private void OnDestroy()
    {
        NotificationCenter.Instance.GetProfile -= DisplayReceivedItems;
    }

    public void DisplayReceivedItems()
    {
        ProfileController profileController = ProfileController.Instance;
        if(profileController == null)
        {
            Debug.Log("GiftBoxes: ProfileController is null");
            return;
        }
        ProgressResult progress = profileController.progressResult;
        // Boxes are added first, so they lead the row ahead of coins, diamonds and puzzles.
        DisplayBoxes(progress);

        if(progress.coin > 0)
        {
            DisplayCoins(progress);
            AnalyticsEvent.ReportInGameItem(AnalyticsEvent.EconomyAction.Earn, AnalyticsEvent.EconomyItemName.softCurrency, AnalyticsEvent.EconomySource.gameplay, progress.coin);
        }

        if (progress.diamond > 0)
        {
            DisplayDiamonds(progress);
            AnalyticsEvent.ReportInGameItem(AnalyticsEvent.EconomyAction.Earn, AnalyticsEvent.EconomyItemName.hardCurrency, AnalyticsEvent.EconomySource.gameplay, progress.diamond);
        }

        if (progress.puzzle > 0)
        {
            DisplayPuzzles(progress);
            AnalyticsEvent.ReportInGameItem(AnalyticsEvent.EconomyAction.Earn, "memoryPuzzle", AnalyticsEvent.EconomySource.gameplay, progress.puzzle);
        }

        content.GetComponent<UnityEngine.UI.ScrollRect>().horizontalNormalizedPosition = 0f;

        // With no reward panels the loser cheer shows and the continue button is enabled at once;
        // otherwise the button waits for EaseIn.
        loserCheer.gameObject.SetActive(rewardPanels.Count == 0);
        SummaryUIReferences.Instance.goToWelcomeButton.SetButtonActive(rewardPanels.Count == 0);
        StartCoroutine(EaseIn());

        // Unsubscribes itself so the rewards are built only once, even if the profile event fires
        // again.
        NotificationCenter.Instance.GetProfile -= DisplayReceivedItems;
    }

    private void DisplayDiamonds(ProgressResult pr)
    {
        Transform diamondBox = DisplayReward(diamondsPrefab);
        diamondBox.GetComponent<GiftBoxComponent>().SetText(Localization.GetLocalizedNumber(pr.diamond));
        NotificationCenter.Instance.OnUpdateDiamondsSummary(pr.diamond);
        // A diamond reward spawns a single particle, moving from the diamond box to the diamond
        // panel.
        StartCoroutine(SpawnCoins(1, .5f, new Vector3(1, -1, 0), diamond, diamondPanel, diamondBox));
    }

    private void DisplayPuzzles(ProgressResult progress)
    {
        int currentPuzzlesCount = ProfileController.Instance.playerProfile.box.memories.puzzles;

        int puzzleCount = 5;
        // Remote setting for the chest goal; the default 5 applies when it is missing, and
        // int.Parse throws on a non-integer value.
        SingleConfig parameter = MatchupFriendsSettings.GetParameter("lobby.memories-box.puzzle-goal");
        if (parameter != null)
        {
            puzzleCount = int.Parse(parameter.value.ToString());
        }
        Transform puzzleBox = null;
        String text = null;

        
        // Three cases: if the goal is reached, the full chest shows; if the chest is still locked
        // until availableFrom, the timeout prefab shows; otherwise the plain puzzle panel shows
        // the gained count.
        if (currentPuzzlesCount >= puzzleCount)
        {
            puzzleBox = puzzleFullPrefab;
            string localizedPuzzle = Localization.GetLocalizedString("Rewards/chest_ready", "CHEST READY");
            int spaceIndex = localizedPuzzle.LastIndexOf(' ');

            // Breaks the label before its last word, so CHEST READY becomes CHEST and READY on two
            // lines; a label with no space, or with only a leading one, is kept whole.
            if (spaceIndex > 0 && spaceIndex < localizedPuzzle.Length)
            {
                text = localizedPuzzle.Insert(localizedPuzzle.LastIndexOf(' '), "\n");
            } 
            else
            {
                text = localizedPuzzle;
            }
        }
        else if (TimeHelper.GetCurrentUtcTimeStamp(false) < ProfileController.Instance.playerProfile.box.memories.availableFrom)
        {
            puzzleBox = puzzleTimeoutPrefab;
            text = Localization.GetLocalizedString("Shop/chest_not_ready", "CHEST NOT\nREADY");
        }
        else
        {
            puzzleBox = puzzlePrefab;
            text = "+ " + Localization.GetLocalizedNumber(progress.puzzle);
        }
        Transform puzzle = DisplayReward(puzzleBox);
        puzzle.GetComponent<GiftBoxComponent>().SetText(text);
    }

    private void DisplayCoins(ProgressResult progress)
    {
        int victoryCoins = 0;
        int worldQuestCoins = 0;
        
        // Entry-fee coins are skipped and unknown names are only logged; a repeated name keeps its
        // last value.
        foreach (ProgressionItemInterface c in progress.coins)
        {
            switch (c.name)
            {
                case "victory":
                    victoryCoins = c.value;
                    break;
                case "entry-fee":
                    break;
                case "world.quest":
                    worldQuestCoins = c.value;
                    break;
                default:
                    Debug.Log("TODO add " + c.name);
                    break;
            }
        }

        Transform winnerOrLoserPrefab = null;
        String bigNumberText = null;
        String smallText = null;
        // No victory coins selects the loser panel showing quest coins alone; a win shows victory
        // coins large and any quest coins as a small bonus line.
        if (victoryCoins == 0)
        {
            winnerOrLoserPrefab = coinsLoserPrefab;
            bigNumberText = worldQuestCoins.ToString();
        } 
        else
        {
            winnerOrLoserPrefab = coinsWinnerPrefab;
            bigNumberText = victoryCoins.ToString();
            if (worldQuestCoins > 0)
            {
                smallText = Localization.GetLocalizedString("Shared/bonus", "BONUS") + ": " + Localization.GetLocalizedNumber(worldQuestCoins);
            }
        }

        coinsSpawnOrigin = DisplayReward(winnerOrLoserPrefab);

        if (coinsSpawnOrigin == null)
        {
            return;
        }

        CoinGiftBoxComponent coinGiftBoxComponent = coinsSpawnOrigin.GetComponent<CoinGiftBoxComponent>();
        coinGiftBoxComponent.Display(bigNumberText, smallText);
        // The counter animates the sum of both sources, while only victory coins set the particle
        // count below.
        NotificationCenter.Instance.OnUpdateCoinsSummary(victoryCoins + worldQuestCoins);

        float c1 = 10;
        float c2 = 50;
        float v1 = 100;
        float v2 = 4800;

        // Linear map from coins to particles: 100 coins give 10, 4800 give 50 and 1275 give 20; a
        // loss with 0 victory coins gives 9.15, truncated to 9.
        float result = c1 + (victoryCoins - v1) * (c2 - c1) / (v2 - v1);

        StartCoroutine(SpawnCoins((int)result, .2f, new Vector3(-1, -1, 0), coin, coinPanel, coinsSpawnOrigin));
    }

    /// <summary>
    /// Raises the coin counter event for amount and, if a coin panel exists, flies particles from
    /// it using the same mapping as DisplayCoins; an amount of 0 gives 9 particles.
    /// </summary>
    public void SpawnCoins(int amount)
    {
        NotificationCenter.Instance.OnUpdateCoinsSummary(amount);

        if (coinsSpawnOrigin == null)
        {
            return;
        }

        float c1 = 10;
        float c2 = 50;
        float v1 = 100;
        float v2 = 4800;

        float result = c1 + (amount - v1) * (c2 - c1) / (v2 - v1);

        StartCoroutine(SpawnCoins((int)result, .2f, new Vector3(-1, -1, 0), coin, coinPanel, coinsSpawnOrigin));
    }

    private Transform DisplayReward(Transform rewardPrefab)
    {
        // Each reward gets its own panel, hidden until EaseIn reveals it; the prefab is
        // instantiated inside it and returned so the caller can set its text.
        Transform emptyPanel = Instantiate(emptyPanelPrefab, panel);
        rewardPanels.Add(emptyPanel);
        if (rewardPanels.Count > MAX_UNSCALED_REWARD_DISPLAYED)
        {
            RescaleRewardPanel(rewardPanels.Count);
        }
        emptyPanel.gameObject.SetActive(false);
        Transform item = Instantiate(rewardPrefab, emptyPanel);
        transformList.Add(item);
        content.GetComponent<UnityEngine.UI.ScrollRect>().horizontalNormalizedPosition = 0f;
        
        return item;
    }

    private void DisplayBoxes(ProgressResult progress)
    {
        bool isFull = false;
        // A result with no boxes but a victory coin entry is shown as the single full panel
        // instead of box panels.
        if (progress.box.Length == 0)
        {
            for (int i = 0; i < progress.coins.Length; i++)
            {
                if (progress.coins[i].name.Equals("victory"))
                {
                    isFull = true;
                    break;
                }
            }
        }

        if (isFull)
        {
            Transform ns = DisplayReward(fullPrefab);
        }
        else
        {
            for (int i = 0; i < progress.box.Length; i++)
            {
                // Null entries are skipped and unknown types are logged as errors, so neither adds
                // a panel.
                if(progress.box[i] == null)
                {
                    continue;
                }
                switch (progress.box[i].type)
                {
                    case "victory":
                        Transform victory = DisplayReward(victoryPrefab);
                        break;
                    case "levelUp":
                        Transform levelup = DisplayReward(levelupPrefab);
                        break;
                    case "tutorial":
                        Transform tutorial = DisplayReward(tutorialPrefab);
                        break;
                    default:
                        Debug.LogError("BOX: " + progress.box[i].type + " is not supported. Typo?");
                        break;
                }
            }
        }
    }

    private void RescaleRewardPanel(int rewardCount)
    {
        // Scales the whole row to fit: five rewards give 3 / 5 = 0.6, and ten give 0.3.
        float scale = MAX_UNSCALED_REWARD_DISPLAYED / rewardCount;
        panel.transform.localScale = new Vector3(scale, scale, 1f);
    }

    IEnumerator ScrollRectEasing(float duration)
    {
        ScrollRect rect = content.GetComponent<ScrollRect>();
        float endpos = 0;
        float startpos = rect.horizontalNormalizedPosition;
        float startTime = Time.time;
        // Moves the scroll position linearly from its current value to 0 over duration, then sets
        // it exactly.
        while (startTime + duration > Time.time)
        {
            float pos = Mathf.Lerp(startpos, endpos, (Time.time - startTime)/duration);
            rect.horizontalNormalizedPosition = pos;
            
            yield return new WaitForFixedUpdate();
        }
        rect.horizontalNormalizedPosition = endpos;
    }

    IEnumerator EaseIn()
    {
        for (int i = 0; i < rewardPanels.Count; i++)
        {
            // Waits before each panel, so the first appears after 0.2 s and four panels take 0.8
            // s.
            yield return new WaitForSeconds(delayBetweenNewItems);
            rewardPanels[i].gameObject.SetActive(true);
            rewardPanels[i].GetComponent<Animator>().SetTrigger("Show");
            rewardPanels[i].GetComponent<Image>().enabled = true;
        }

        yield return new WaitForSeconds(enlargeRewardPopupDelay);
        // The popup needs an available video ad, a finished tutorial, at least one reward and the
        // feature flag; otherwise the continue button is enabled.
        if (AdsController.IsVideoAdAvailable() && ProfileController.Instance.IsTutorialFinished() && AdsController.IsVideoAdAvailable() && rewardPanels.Count>0 && FeatureStatusConfig.featuresStatusConfig.allowEnlargeVictoryReward)       
        {
            SummaryUIReferences.Instance.enlargeRewardPopup.ShowPopup();
        }
        else
        {
            SummaryUIReferences.Instance.goToWelcomeButton.SetButtonActive(true);
        }
    }

    public IEnumerator SpawnCoins(int amount, float delay, Vector3 initialVector3, Transform prefab, Transform goal, Transform startPanel)
    {
        // A one-second pause comes before the sound; every particle is then spawned in the same
        // frame at the start panel and returned to the pool on arrival.
        yield return new WaitForSeconds(1f);
        AudioMgr.instance.PlayCoinsChest();
        for (int i = 0; i < amount; i++)
        {
            GainReward reward = ParticelPollingSystem.Insatnce.Spawn(ParticleType.coin, canvas, startPanel.position);
            // Each particle travels for a random 0.5 to 1 s, so they arrive spread out.
            reward.StartMove(reward.transform.position, goal.position, UnityEngine.Random.Range(0.5f, 1f), () => { ParticelPollingSystem.Insatnce.Despawn(reward); });
        }
    }

}
