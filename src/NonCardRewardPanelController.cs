/*
 * Fills a reward panel for coin or diamond shop items with a localized header ending in a colon,
 * an icon from shared graphics and the localized quantity; for any other item type it hides the
 * panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NonCardRewardPanelController : MonoBehaviour
{
   [SerializeField] private TextMeshProUGUI rewardHeader;
   [SerializeField] private TextMeshProUGUI rewardAmount;

   [SerializeField] private Image rewardIcon;
   [SerializeField] private string coinsIconName = "icon_coins";
   [SerializeField] private string diamondsIconName = "icon_diamond";
   private string coinsHeader = "Shop/coins";
   private string diamondsHeader = "Shop/diamonds";

   public void SetRewardPanel(ShopItemConfig item)
   {
        //SET COINS
        if (string.Compare(item.type, "coins") == 0)
        {
            // string.Compare is case-sensitive, so a type of Coins falls through to the branch
            // that hides the panel.
            gameObject.SetActive(true);
            // The header key also serves as the fallback text, and the lambda appends the colon
            // after localization.
            Localization.SetLocalizedString(rewardHeader, coinsHeader, coinsHeader, s => s + ':');
            rewardIcon.sprite = SharedGraphics.shared.GetSprite(coinsIconName);
            rewardAmount.text = Localization.GetLocalizedNumber(item.quantity);
        }
        //SET DIAMONDS
        else if (string.Compare(item.type, "diamonds") == 0)
        {
            gameObject.SetActive(true);
            rewardHeader.text = Localization.GetLocalizedString(diamondsHeader, diamondsHeader) + ':';
            rewardIcon.sprite = SharedGraphics.shared.GetSprite(diamondsIconName);
            rewardAmount.text = Localization.GetLocalizedNumber(item.quantity);
        } 
        //SET OTHER TYPE
        else
        {               
            gameObject.SetActive(false);
        }
   }

    
}
