/*
 * Sets the first-chest label to its localized text on Awake.
 */
using UnityEngine;
using TMPro;

public class FirstChestPanelController : MonoBehaviour
{
	public TextMeshProUGUI firstChestText;

    private void Awake()
    {
		firstChestText.text = Localization.GetLocalizedString("open_reward", "Open your special reward!");
	}
}
