/*
 * Holds the summary screen's shared UI references behind a static Instance; the first instance
 * stays, and any later one destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummaryUIReferences : MonoBehaviour {

    public static SummaryUIReferences Instance;
    public Canvas SummaryUICanvas;
    public SummaryUI summaryUI;
    public EnlargeRewardPopupController enlargeRewardPopup;
    public GoToWelcomeButtonController goToWelcomeButton;

    void Awake()
    {
        if (Instance != null)
        {

            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
        }
    }
}
