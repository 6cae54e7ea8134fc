/*
 * Watches device reachability from Update and, once it is lost, shows a localized popup whose
 * retry button sends the player to the login scene and tests the network again. uncheckedFlag
 * gates the polling: opening the popup clears it, so only one popup is open at a time. The retry
 * either sets it again, so a still-offline device gets a new popup on the next frame, or leaves it
 * cleared, which ends all checking by this component.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckInternetConnection : MonoBehaviour
{
    /// <summary>
    /// True means Update keeps polling; it starts true so checking begins on the first frame.
    /// </summary>
    bool uncheckedFlag = true;

    /// <summary>
    /// Runs every frame until a retry finds the network again; while its popup is open it waits for
    /// the retry, so one popup shows at a time.
    /// </summary>
    void CheckConnection()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            uncheckedFlag = false;
            string title = Localization.GetLocalizedString("Default/connection_1", "Connection lost");
            string content = Localization.GetLocalizedString("Default/connection_3", "No response from server, check your connection");
            MNPopup popup = new MNPopup(title, content);

            string buttonTitle = Localization.GetLocalizedString("Default/try_again", "Try again");
            popup.AddAction(buttonTitle, delegate
            {
                var currentScene = SceneManager.GetActiveScene();
                if (String.Compare(currentScene.name, "LoginScene") != 0)
                {
                    SceneManager.LoadScene("LoginScene");
                }

                // LoadScene above finishes in a later frame, so the scene name read below is still
                // the one that was active when the button was pressed.
                uncheckedFlag = Application.internetReachability == NetworkReachability.NotReachable;
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    uncheckedFlag = false;

                    if (string.Compare(SceneManager.GetActiveScene().name, "LoginScene") == 0)
                    {
                        GetComponent<LoginSceneLoader>().RetryLoadingAssets();
                    }
                }
            });

            popup.AddDismissListener(delegate
            {
                Debug.Log("Listener dismissed");
            });

            popup.Show();
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (uncheckedFlag)
        {
            CheckConnection();
        }
    }
}
