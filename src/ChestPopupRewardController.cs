/*
 * Plays the chest-opening sounds while the reward popup is shown and manages the gift counter
 * badge on it. Enabling the popup stops the music and plays unlock and open stings 0.7 s apart.
 * Disabling restores the main theme and hides the counter.
 */
using Spine.Unity;
using System.Collections;
using SimpleUI;
using TMPro;
using UnityEngine;

public class ChestPopupRewardController : MonoBehaviour {

    public Transform receivedCards;
    /// <summary>
    /// Spine skeletons for each chest type, assigned in the scene.
    /// </summary>
    public SkeletonGraphic Memories_Chest;
    public SkeletonGraphic Victory_chest;
    public SkeletonGraphic Shop_RoyalChest;
    public SkeletonGraphic Shop_ChestRandomCards;
    public SkeletonGraphic Shop_GoldenChest;
    public SkeletonGraphic Shop_BlueChest;

    [SerializeField]
    private GameObject counter;
    [SerializeField]
    private TextMeshProUGUI counterText;
    [SerializeField]
    private Animator counterAnimator;

    public void OnEnable()
    {
        StartCoroutine(OnOpenChest());
    }

    private void OnDisable()
    {
        AudioMgr.instance.PlayMainTheme();
        // Goes through the shared reference rather than this instance, so the registered
        // controller's counter is the one hidden.
        WelcomeUIReferences.Instance.chestPopupRewardController.ShowCounter(false);
    }

    public void OnChestClicked()
    {
        // Forwards the click to the reward UI, which handles the opening.
        WelcomeUIReferences.Instance.rewardUI.OnChestClicked();
        StartCoroutine(OnBumpChest());
    }

    private IEnumerator OnOpenChest()
    {
        AudioMgr.instance.GentlyStopMusic();
        AudioMgr.instance.PlayTreasureChestUnlockSting();
        yield return new WaitForSeconds(0.7f);
        AudioMgr.instance.PlayTreasureChestOpenSting();
    }

    private IEnumerator OnBumpChest()
    {
        yield return null;
    }

    /// <summary>
    /// SetGameObjectActiveSecure comes from the SimpleUI namespace this file imports.
    /// </summary>
    public void ShowCounter(bool show)
    {
        counter.gameObject.SetGameObjectActiveSecure(show);
        if(show)
        {
            // Clears a pending Bounce so it cannot fire just after the show animation.
            counterAnimator.ResetTrigger("Bounce");
            counterAnimator.SetTrigger("Show");
        }
    }

    /// <summary>
    /// Bounce is optional, so the count can be set quietly, for example on first show.
    /// </summary>
    public void UpdateGiftsCounter(int count, bool bounce = true)
    {
        if (bounce)
        {
            counterAnimator.SetTrigger("Bounce");
        }
        counterText.text = Localization.GetLocalizedNumber(count);
    }
}
