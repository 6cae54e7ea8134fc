using UnityEngine;

/// <summary>
/// The one running victory box unlock. Enabled while a countdown runs: it keeps the slot's
/// open-now price current, and when the box's end date is reached it turns itself off and raises
/// the gift-ready event for that box.
/// </summary>
public class GiftTimer : MonoBehaviour
{
    private GiftController giftController;
    private RewardUI rewardUI;
    private string giftId;
    private float nextTick;

    private void Awake()
    {
        enabled = false;
    }

    public void Initialize(GiftController giftController, RewardUI rewardUI)
    {
        this.giftController = giftController;
        this.rewardUI = rewardUI;
    }

    public void EnableTimer(string id)
    {
        giftId = id;
        nextTick = 0f;
        enabled = true;
    }

    public void ForceStop()
    {
        enabled = false;
    }

    /// <summary>
    /// Checked once a second, like the slot clocks.
    /// </summary>
    private void Update()
    {
        if (Time.time < nextTick)
        {
            return;
        }
        nextTick = Time.time + 1f;

        GiftBox box = giftController.GetGiftBox(giftId);
        if (box == null || box.date <= TimeHelper.GetCurrentUtcTimeStamp())
        {
            enabled = false;
            NotificationCenter.Instance.OnGiftReadyEvent(giftId);
            return;
        }
        if (rewardUI != null)
        {
            rewardUI.UpdateOpenNowPrice(box);
        }
    }
}
