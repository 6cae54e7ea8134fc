/*
 * Decides whether the tutorial counts as finished for the current Cognito id, and records
 * completion in PlayerPrefs. OnTutorialStart stores a single callback, replacing any earlier one,
 * and OnTutorialFinish invokes it before saving.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialBooster {

	const string TUTORIAL_FINISHED = "tutorialFinished";
	static UnityAction OnTutorialFinishedCallback;

    public static bool CheckIfTutorialIsFinished(){

		if (PlayerPrefs.HasKey(TUTORIAL_FINISHED) && PlayerPrefs.GetString(TUTORIAL_FINISHED).Equals(CognitoIdManager.Instance.GetCognitoId())) {
			return true; //has played
		}

        // Any played match, whether a win, draw or loss, also counts as finished and records
        // completion. playerProfile must not be null at this point.
        ProfileDataResult profile = ProfileController.Instance.playerProfile;
        if(profile.victory > 0 || profile.draw > 0 || profile.defeat > 0){
			OnTutorialFinish ();
			return true;
		}

        return false;
    }

	public static void OnTutorialStart(UnityAction OnTutorialFinishedCallback){
		TutorialBooster.OnTutorialFinishedCallback = OnTutorialFinishedCallback;
	}

	public static void OnTutorialFinish(){		
		if(OnTutorialFinishedCallback != null)
			OnTutorialFinishedCallback.Invoke (); //tutorial finished, go to battlescene
		
		PlayerPrefs.SetString (TUTORIAL_FINISHED, CognitoIdManager.Instance.GetCognitoId());
        PlayerPrefs.Save();
	}
}
