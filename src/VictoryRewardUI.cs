/*
 * Sets the victory chest title to its localized text on Awake, when the title field is assigned.
 */
using UnityEngine;
using TMPro;

public class VictoryRewardUI : MonoBehaviour
{
    [Header("Static Text")]
    [SerializeField]
    private TextMeshProUGUI titleText;


    private void Awake()
    {
        if(titleText!=null)
        titleText.text = Localization.GetLocalizedString("Rewards/chest_victory", "Victory CHEST");
    }
}
