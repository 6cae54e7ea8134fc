/*
 * Runs the player's in-match boosters: the three slots, their energy costs and their use, plus
 * both energy bars. Notifications drive it. GameReady fills the slots from config, InitResultEvent
 * sets up both bars instantly, and finish-turn and overtime results animate them. A click checks
 * the turn, the energy and reuse within the turn, then reports the use, subtracts the cost
 * locally, empties the slot and hides its button. The boosters array and availableEnergy are the
 * state most updates read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BoosterUsageController : MonoBehaviour
{
    public Animator boosterAnimation;
    public Image boosterImage;

    /// <summary>
    /// Player energy in raw units, compared with costDescription. It stays 0 until a player energy
    /// result arrives.
    /// </summary>
    private int availableEnergy = 0;

    /// <summary>
    /// One entry per button slot, by index. The value none marks an empty or already used slot.
    /// </summary>
    private BoosterType[] boosters = new BoosterType[3];
    /// <summary>
    /// Holds the types used this turn and blocks a second use of the same type, even from another
    /// slot.
    /// </summary>
    private List<BoosterType> recentlyUsedBoosters;

    private void Start()
    {
        NotificationCenter.Instance.GameReady += InitPanel;
        NotificationCenter.Instance.InitResultEvent += SetEnergyBarsOnInit;
        NotificationCenter.Instance.FinishTurnEvent += SetEnergyBarsOnTurn;
        NotificationCenter.Instance.TurnOvertimeMessageEvent += SetEnergyBarsOnTurn;
        NotificationCenter.Instance.PlayerMatchCard += ResetRecentlyUsedBoostersTip;
        NotificationCenter.Instance.PlayerTurnStart += ResetRecentlyUsedBoosters;
        recentlyUsedBoosters = new List<BoosterType>();
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.GameReady -= InitPanel;
        NotificationCenter.Instance.InitResultEvent -= SetEnergyBarsOnInit;
        NotificationCenter.Instance.FinishTurnEvent -= SetEnergyBarsOnTurn;
        NotificationCenter.Instance.TurnOvertimeMessageEvent -= SetEnergyBarsOnTurn;
        NotificationCenter.Instance.PlayerMatchCard -= ResetRecentlyUsedBoostersTip;
        NotificationCenter.Instance.PlayerTurnStart -= ResetRecentlyUsedBoosters;
    }

    private void InitPanel()
    {
        SetBoosterButtons();
        // Uses the energy held at this point, which is 0 if no energy result has been processed
        // yet.
        UpdatePlayerButtonsInstant(availableEnergy);
    }

    private void SetBoosterButtons()
    {
        if (MainConfig.Instance.gameplayConf.booster1 != null)
        {
            // Enum.Parse throws if the config string names no BoosterType.
            boosters[0] = (BoosterType)System.Enum.Parse(typeof(BoosterType), MainConfig.Instance.gameplayConf.booster1);
            SetButton(GameplayUIReferences.Instance.boosterPanelUI.boosterButtons[0], boosters[0], 0);
        }
        else
        {
            boosters[0] = BoosterType.none;
            SetBoosterSlotEmpty(GameplayUIReferences.Instance.boosterPanelUI.boosterButtons[0]);
        }

        if (MainConfig.Instance.gameplayConf.booster2 != null)
        {
            boosters[1] = (BoosterType)System.Enum.Parse(typeof(BoosterType), MainConfig.Instance.gameplayConf.booster2);
            SetButton(GameplayUIReferences.Instance.boosterPanelUI.boosterButtons[1], boosters[1], 1);
        }
        else
        {
            boosters[1] = BoosterType.none;
            SetBoosterSlotEmpty(GameplayUIReferences.Instance.boosterPanelUI.boosterButtons[1]);
        }

        if (MainConfig.Instance.gameplayConf.booster3 != null)
        {
            boosters[2] = (BoosterType)System.Enum.Parse(typeof(BoosterType), MainConfig.Instance.gameplayConf.booster3);
            SetButton(GameplayUIReferences.Instance.boosterPanelUI.boosterButtons[2], boosters[2], 2);
        }
        else
        {
            boosters[2] = BoosterType.none;
            SetBoosterSlotEmpty(GameplayUIReferences.Instance.boosterPanelUI.boosterButtons[2]);
        }

        // The panel may show only if at least one slot holds a booster.
        GameplayUIReferences.Instance.boosterPanelUI.AllowPanelVisible(!ShouldHidePanel());
    }

    private void SetBoosterSlotEmpty(BoosterButtonUI boosterButton)
    {
        boosterButton.SetBoosterButton(null, 0, null);
    }

    private void StartHideBoosterButton(BoosterButtonUI boosterButton)
    {
        boosterButton.StartHideBoosterButton();
    }

    private void SetButton(BoosterButtonUI boosterButton, BoosterType type, int index)
    {
        Sprite icon = GameplayGraphicsConfig.ui.GetSprite(BoostersConfig.boostersConfig[type].iconWithoutBackground);
        // The cost shown is in segments, e.g. a cost of 50 with 25 energy per segment shows 2.
        // Integer division drops any remainder.
        int cost = BoostersConfig.boostersConfig[type].costDescription / WorldsManager.Instance.GetWorld(PreferencesConfig.preferences.world).segmentEnergy;
        // The lambda captures type and index, so the click knows which slot to empty.
        boosterButton.SetBoosterButton(icon, cost, () => OnClickOnBooster(type, index));
    }

    private void OnClickOnBooster(BoosterType type, int index)
    {
        if (MainConfig.Instance.gameplayConf.gameplayState != GameplayState.PlayerTurn)
        {
            return;
        }
        // The cost is checked in raw energy, not in the segment count shown on the button.
        if (BoostersConfig.boostersConfig[type].costDescription > availableEnergy)
        {
            return;
        }
        if (!CanBoosterBeUsed(type))
        {
            NotificationCenter.Instance.OnFloatingText(GameplayUIReferences.Instance.ForegroudCanvas, "Gameplay/cannot_use_twice", 60, 3);
            return;
        }

        // The type is recorded before the effect, so a second slot of the same type is refused
        // until the list is reset.
        recentlyUsedBoosters.Add(type);
        NotificationCenter.Instance.OnBoosterUse(type.ToString(), index, true);

        // Energy is deducted locally at once. The true flag routes it to the player branch, which
        // updates the buttons and the stored amount but not the bar, so the bar is redrawn on the
        // next line.
        SetEnergyBarsDynamic(availableEnergy - BoostersConfig.boostersConfig[type].costDescription, true);
        GameplayUIReferences.Instance.boosterPanelUI.boosterEnergyBarPlayer.UpdateEnergyBarDynamic();
        boosterAnimation.SetTrigger("Feedback");

        switch (type)
        {
            case BoosterType.freeze:
                {
                    AudioMgr.instance.PlayBoosterFreeze();
                    boosterImage.sprite = GameplayGraphicsConfig.ui.GetSprite(BoostersConfig.boostersConfig[type].iconWithoutBackground);
                    break;
                }

            case BoosterType.shuffle:
                {
                    AudioMgr.instance.PlayBoostShuffleUse();
                    AudioMgr.instance.PlayBoosterCardUnFreezing();
                    boosterImage.sprite = GameplayGraphicsConfig.ui.GetSprite(BoostersConfig.boostersConfig[type].iconWithoutBackground);
                    break;
                }

            case BoosterType.tip:
                {
                    AudioMgr.instance.PlayBoosterTipUse();
                    boosterImage.sprite = GameplayGraphicsConfig.ui.GetSprite(BoostersConfig.boostersConfig[type].iconWithoutBackground);
                    break;
                }
        }

        // Marking the slot none removes it from the button fills and from ShouldHidePanel's check.
        boosters[index] = BoosterType.none;

        // The panel check runs one second later, while the button hide starts at once.
        StartCoroutine(HideDelayed());
        StartHideBoosterButton(GameplayUIReferences.Instance.boosterPanelUI.boosterButtons[index]);
    }

    private IEnumerator HideDelayed()
    {
        yield return new WaitForSeconds(1.0f);
        GameplayUIReferences.Instance.boosterPanelUI.AllowPanelVisible(!ShouldHidePanel());
    }

    private void SetEnergyBarsOnInit(InitResult initResult)
    {
        GameplayUIReferences.Instance.boosterPanelUI.boosterEnergyBarPlayer.InitEnergyBar
            (
                WorldsManager.Instance.GetWorld(PreferencesConfig.preferences.world).maxEnergy,
                WorldsManager.Instance.GetWorld(PreferencesConfig.preferences.world).segmentEnergy
             );

        GameplayUIReferences.Instance.boosterPanelUI.boosterEnergyBarEnemy.InitEnergyBar
         (
             WorldsManager.Instance.GetWorld(PreferencesConfig.preferences.world).maxEnergy,
             WorldsManager.Instance.GetWorld(PreferencesConfig.preferences.world).segmentEnergy
          );

        // The bars must be initialised before the amounts are applied, because the fill reads the
        // stored maximum and segment size.
        SetEnergyBarsInstant(initResult.energy);  
    }

    private void SetEnergyBarsOnTurn(TurnResult turnResult)
    {
        SetEnergyBarsDynamic(turnResult.energy);
    }

    private void SetEnergyBarsInstant(EnergyInfo[] info)
    {
        for (int i = 0; i < info.Length; i++)
        {
            // Each entry goes to the player bar if its id matches the local player id, and to the
            // enemy bar otherwise.
            SetEnergyBarsInstant(info[i].amount, info[i].id.Equals(ServerConnectionConfig.playerId));
        }
    }

    private void SetEnergyBarsDynamic(EnergyInfo[] info)
    {
        for (int i = 0; i < info.Length; i++)
        {
            SetEnergyBarsDynamic(info[i].amount, info[i].id.Equals(ServerConnectionConfig.playerId));
        }
    }

    private void SetEnergyBarsInstant(int amount, bool isPlayer)
    {
        if (isPlayer)
        {
            // Only the player branch updates availableEnergy, which gates clicks.
            availableEnergy = amount;
            GameplayUIReferences.Instance.boosterPanelUI.boosterEnergyBarPlayer.SetCurrentEnergyAmount(amount);
            GameplayUIReferences.Instance.boosterPanelUI.boosterEnergyBarPlayer.UpdateEnergyBarInstant();
        }
        else
        {
            GameplayUIReferences.Instance.boosterPanelUI.boosterEnergyBarEnemy.SetCurrentEnergyAmount(amount);
            GameplayUIReferences.Instance.boosterPanelUI.boosterEnergyBarEnemy.UpdateEnergyBarInstant();
        }
    }

    private void SetEnergyBarsDynamic(int amount, bool isPlayer)
    {
        if (isPlayer)
        {
            availableEnergy = amount;
            // The buttons animate at once, but the player bar itself only receives the new amount
            // here.
            UpdatePlayerButtonsDynamic(amount);
            GameplayUIReferences.Instance.boosterPanelUI.boosterEnergyBarPlayer.SetCurrentEnergyAmount(amount);
        }
        else
        {
            GameplayUIReferences.Instance.boosterPanelUI.boosterEnergyBarEnemy.SetCurrentEnergyAmount(amount);
            GameplayUIReferences.Instance.boosterPanelUI.boosterEnergyBarEnemy.UpdateEnergyBarDynamic();
        }
    }

    private void UpdatePlayerButtonsInstant(int amount)
    {
        for (int i = 0; i < boosters.Length; i++)
        {
            if (boosters[i] == BoosterType.none)
                continue;

            // Each button fills toward its own cost. For example, 70 energy against a cost of 50
            // clamps to 50 of 50, which is ready, and negative amounts clamp to 0.
            if (GameplayUIReferences.Instance.boosterPanelUI.boosterButtons[i])
                GameplayUIReferences.Instance.boosterPanelUI.boosterButtons[i].UpdateBackgroundFillInstant(Mathf.Clamp(amount, 0, BoostersConfig.boostersConfig[boosters[i]].costDescription), BoostersConfig.boostersConfig[boosters[i]].costDescription);
        }
    }

    private void UpdatePlayerButtonsDynamic(int amount)
    {
        for (int i = 0; i < boosters.Length; i++)
        {
            if (boosters[i] == BoosterType.none)
                continue;

            GameplayUIReferences.Instance.boosterPanelUI.boosterButtons[i].UpdateBackGroundFillDynamic(Mathf.Clamp(amount, 0, BoostersConfig.boostersConfig[boosters[i]].costDescription), BoostersConfig.boostersConfig[boosters[i]].costDescription);
        }
    }

    private bool ShouldHidePanel()
    {
        // Returns true only when all three slots are none.
        for (int i = 0; i < boosters.Length; i++)
        {
            if (boosters[i] != BoosterType.none)
                return false;
        }

        return true;
    }

    private bool CanBoosterBeUsed(BoosterType type)
    {
        return !recentlyUsedBoosters.Contains(type);
    }

    /// <summary>
    /// Runs at each player turn start, so every type can be used again.
    /// </summary>
    private void ResetRecentlyUsedBoosters()
    {
        recentlyUsedBoosters.Clear();
    }

    private void ResetRecentlyUsedBoostersTip()
    {
        // Every tip entry is removed, so tip becomes usable again after a card match within the
        // same turn.
        recentlyUsedBoosters.RemoveAll(type => type==BoosterType.tip);
    }
}
