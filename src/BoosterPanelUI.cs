/*
 * Controls the booster panel's show and hide animation. AllowPanelVisible and SetBlockedByChat
 * show the panel only when it is allowed, it is not blocked by chat and it is the player's turn.
 * Each turn start re-applies the turn check. Before setting a trigger, show and hide read the
 * animator's current or upcoming state tag, so nothing fires when the panel is already in, or
 * heading to, that state.
 */
using UnityEngine;

public class BoosterPanelUI : MonoBehaviour
{
    public BoosterEnergyBarUI boosterEnergyBarPlayer;
    public BoosterEnergyBarUI boosterEnergyBarEnemy;
    public BoosterButtonUI[] boosterButtons;

    [SerializeField] private Animator panelAnimator;

    private bool isBlockedByChat;

    private string hideTrigger = "Hide";
    private string showTrigger = "Show";

    private string hiddenTag = "Hidden";
    private string shownTag = "Shown";

    private bool canShowPanel=true;

    public bool CanShowPanel { get { return canShowPanel; } }

    private void Start()
    {
        NotificationCenter.Instance.TurnStartEvent += HandleBoosterPanel;
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.TurnStartEvent -= HandleBoosterPanel;
    }

    public void AllowPanelVisible(bool allowVisible)
    {
        canShowPanel = allowVisible;
        SetPanelVisible(allowVisible && !isBlockedByChat && MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn);
    }

    public void SetBlockedByChat(bool setBlocked)
    {
        isBlockedByChat = setBlocked;
        SetPanelVisible(!setBlocked && canShowPanel && MainConfig.Instance.gameplayConf.gameplayState==GameplayState.PlayerTurn);
    }

    public void SetPanelVisible(bool setVisible)
    {
        if (setVisible)
        {
            ShowPanel();
        }
        else
        {
            HidePanel();
        }
    }

    public void HidePanel()
    {
        var anim = panelAnimator.GetCurrentAnimatorStateInfo(0);
        // Returning here avoids leaving a Hide trigger set that the animator would consume later
        // from the hidden state.
        if (anim.IsTag(hiddenTag) || (panelAnimator.IsInTransition(0) && panelAnimator.GetNextAnimatorStateInfo(0).IsTag(hiddenTag)))
            return;

        panelAnimator.SetTrigger(hideTrigger);
    }

    public void ShowPanel()
    {
        // Unlike HidePanel, showing respects the allow and chat flags. It does not check the turn
        // state, which its callers check.
        if (!canShowPanel || isBlockedByChat)
            return;

        var anim = panelAnimator.GetCurrentAnimatorStateInfo(0);
        if (anim.IsTag(shownTag) || (panelAnimator.IsInTransition(0) && panelAnimator.GetNextAnimatorStateInfo(0).IsTag(shownTag)))
            return;

        panelAnimator.SetTrigger(showTrigger);
    }

    /// <summary>
    /// The turn-start argument is unused, and only the current gameplay state decides.
    /// </summary>
    private void HandleBoosterPanel(double d)
    {
        if (MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn)
        {
            ShowPanel();
        }
        else
        {
            HidePanel();
        }
    }

    public bool CanShowBoosterPanel()
    {
        return canShowPanel;
    }
}
