/*
 * Fills one reward row from a PopupReward, which only carries a name, an amount and an icon. The
 * row gets a fixed size, a localized name, a formatted amount and the icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopChestPopupReward : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI nameText;
    [SerializeField]
    private TextMeshProUGUI amountText;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Vector2 rewardRectsize = new Vector2(350f, 80f);

    public void SetRewardView(PopupReward reward)
    {
        transform.GetComponent<RectTransform>().sizeDelta = rewardRectsize;
        // The reward name serves both as the localization key and as the fallback text.
        Localization.SetLocalizedString(nameText, reward.rewardName, reward.rewardName);
        amountText.text = Localization.GetLocalizedScientificNumber(reward.rewardAmount);
        icon.sprite = reward.rewardIcon;
    }
}

public class PopupReward
{
    public string rewardName;
    public string rewardAmount;
    public Sprite rewardIcon;

    public PopupReward(string rewardName, string rewardAmount, Sprite rewardIcon)
    {
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
        this.rewardIcon = rewardIcon;
    }
}
