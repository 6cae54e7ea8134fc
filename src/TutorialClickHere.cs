/*
 * Drives the two "click here" tutorial steps from notifications. The first step shows panel and
 * firstStep. The second shows secondStep and lifts worldPanel above panel. Hide reverses this,
 * restoring worldPanel only if the second step was shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialClickHere : MonoBehaviour {
    [SerializeField] Transform firstStep;
    [SerializeField] Transform secondStep;
    [SerializeField] Transform panel;

    [SerializeField] Transform worldPanel;
    [SerializeField] ScrollRect worldScroll;

    /// <summary>
    /// These three fields record worldPanel's original place so that Hide can put it back.
    /// siblingIndex stays -1 until ShowSecondStep runs.
    /// </summary>
    private bool isSecondStep = false;
    private Transform parent;
    private int siblingIndex = -1;

    void Start () {
        NotificationCenter.Instance.TutorialFirstClickHere += new NotificationCenter.MessageEventHandler(ShowFirstStep);
        NotificationCenter.Instance.TutorialSecondClickHere += new NotificationCenter.MessageEventHandler(ShowSecondStep);
        NotificationCenter.Instance.TutorialHideClick += new NotificationCenter.MessageEventHandler(Hide);
    }

	void ShowFirstStep(){
        panel.gameObject.SetActive(true);
        firstStep.gameObject.SetActive(false);
		// Invoke looks the method up by its name string, so renaming ShowFirstStepAfterDelay
		// breaks the delayed reveal. firstStep is hidden first so that it reappears 0.5 s later.
		Invoke ("ShowFirstStepAfterDelay", 0.5f);
	}

	void ShowFirstStepAfterDelay(){
		Debug.Log ("ShowFirstStep");
		firstStep.gameObject.SetActive(true);
		secondStep.gameObject.SetActive(false);
	}

	void ShowSecondStep(){
		CurrencyPanel.Instance.SetActive ();
		Debug.Log ("ShowSecondStep");
		panel.gameObject.SetActive (true);
		secondStep.gameObject.SetActive (true);
		firstStep.gameObject.SetActive (false);

		isSecondStep = true;

		// Placing worldPanel under panel's parent, directly after panel, draws it above the
		// overlay. Horizontal scrolling is turned off while it stays there.
		siblingIndex = worldPanel.GetSiblingIndex ();
		parent = worldPanel.parent;
		worldPanel.parent = panel.parent;
		worldPanel.SetSiblingIndex (panel.GetSiblingIndex () + 1);

		worldScroll.horizontal = false;
	}

	void Hide(){
		Debug.Log ("ShowHideStep");
		panel.gameObject.SetActive(false);
		if (isSecondStep) {
			worldPanel.parent = parent;
			worldPanel.SetSiblingIndex (siblingIndex);
			worldScroll.horizontal = true;
			isSecondStep = false;
		}
	}

	void OnDestroy(){
        NotificationCenter.Instance.TutorialFirstClickHere -= new NotificationCenter.MessageEventHandler(ShowFirstStep);
        NotificationCenter.Instance.TutorialSecondClickHere -= new NotificationCenter.MessageEventHandler(ShowSecondStep);
        NotificationCenter.Instance.TutorialHideClick -= new NotificationCenter.MessageEventHandler(Hide);
    }
}
