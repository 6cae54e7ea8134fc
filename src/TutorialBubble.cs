/*
 * Shows and hides the tutorial instruction bubble on ShowBubble and HideBubble notifications, with
 * text from Localization. The first instance becomes the static Instance; later instances still
 * subscribe but leave Instance unchanged.
 */
using UnityEngine;
using TMPro;
using System.Collections;

public class TutorialBubble : MonoBehaviour {
	public GameObject bubble;
	public TextMeshProUGUI bubbleText;
	public BlurUI blur;

	public static TutorialBubble Instance;

	// Use this for initialization
	void Start () {
		if (Instance == null) {
			Instance = this;
		}
		NotificationCenter.Instance.ShowBubble += new NotificationCenter.StringMessageEventHandler (ShowNewInstruction);
		NotificationCenter.Instance.HideBubble += new NotificationCenter.MessageEventHandler (Hide);
	}

	void OnDestroy(){
		NotificationCenter.Instance.ShowBubble -= new NotificationCenter.StringMessageEventHandler (ShowNewInstruction);
		NotificationCenter.Instance.HideBubble -= new NotificationCenter.MessageEventHandler (Hide);		
	}

	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// The bubble becomes active half a second before the Reveal trigger and the text update.
	/// </summary>
	IEnumerator ShowNewInstructionCoroutine(string str){
		bubble.SetActive (true);
		yield return new WaitForSeconds (0.5f);
		bubble.GetComponent<Animator> ().SetTrigger ("Reveal");
        bubbleText.text = Localization.GetLocalizedString(str, str);
	}

	public void ShowNewInstruction(string str){
		StartCoroutine (ShowNewInstructionCoroutine(str));
	}

	/// <summary>
	/// Unlike the one-argument overload, this reveals at once with no delay and can also darken the
	/// background through blur.
	/// </summary>
	public void ShowNewInstruction(string str, bool darken){
		bubble.SetActive (true);
		bubble.GetComponent<Animator> ().SetTrigger ("Reveal");
		if (darken) {
			blur.SlightDarken ();
		}
        bubbleText.text = Localization.GetLocalizedString(str, str);
    }

	public void Hide(){
		bubble.SetActive (false);
	}
}
