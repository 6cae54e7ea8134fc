/*
 * Fills the booster overlay's three labels with localized text once, in Awake, passing each lookup
 * a key and an English default string.
 */
using UnityEngine;
using TMPro;

public class BoosterOverlayUI : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI getReadyText;
	[SerializeField] private TextMeshProUGUI chooseBoosterText;
	[SerializeField] private TextMeshProUGUI waitingForOponentText;

	private void Awake()
	{
		getReadyText.text = Localization.GetLocalizedString("Gameplay/get_ready", "GET READY!");
		chooseBoosterText.text = Localization.GetLocalizedString("Gameplay/choose_boosters", "CHOOSE BOOSTERS");
		waitingForOponentText.text = Localization.GetLocalizedString("Gameplay/waiting_opponent", "Waiting for opponent");
	}
}
