/*
 * Localizes the play label; on click it opens matchmaking and scrolls the world panel to the last
 * selected world.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlayButtonController : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI buttonText;

    private void Awake()
    {
        Localization.SetLocalizedString(buttonText, "Shared/play", "PLAY");
    }

    public void PlayButtonClick()
    {
        WelcomeUIReferences.Instance.welcomeSceneNavigation.SwapToMatchmaking();
        // Shifts the world down by one and clamps at zero: world 3 gives 2, and worlds 0 and 1
        // give 0.
        int w = Mathf.Max(0, WorldsManager.Instance.GetLastSelectedWorld() - 1);
        WelcomeUIReferences.Instance.worldPanelScroll.SwapTo(w);
    }
}
