/*
 * Attached to the turn-banner panel. Its animation events report the banner's start and end to
 * NotificationCenter everywhere except the tutorial scene, and it lets YourTurnUI set and reveal
 * the banner text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class YourTurn : MonoBehaviour {

public TextMeshProUGUI text;

	public void AnimationEnded(){
        // The tutorial scene drives its own turn flow, so these events are not broadcast there.
        if(SceneManager.GetActiveScene().name != "TutorialScene")
        {
        NotificationCenter.Instance.OnYourTurnAnimationEnded();
        }
    }

    public void ChangeText(string s)
    {
        text.text=s;
    }

    public void ActivateText()
    {
        text.gameObject.SetActive(true);
    }

    public void AnimationStarted(){
        if(SceneManager.GetActiveScene().name != "TutorialScene")
        {
        NotificationCenter.Instance.OnYourTurnAnimationStarted();
        }
    }
}
