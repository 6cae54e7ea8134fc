/*
 * Polls device reachability with InvokeRepeating, every 0.5 s in GameplayScene and every 5 s
 * elsewhere. When the connection drops it starts a 20-second timeout that ends in a popup sending
 * the player to WelcomeScene; an InitMessageEvent or OnDestroy stops that timeout. While online it
 * tracks the local IP address and raises OnNetworkChanged when it changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InternetController : MonoBehaviour
{
    private const float MATCHMAKING_WAITING_FOR_OPNENT_TIMEOUT = 20f;

    /// <summary>
    /// Last known state; only the online-to-offline transition starts a timeout, so repeated
    /// offline polls do not restart it.
    /// </summary>
    bool isInternet = true;
    string ipAddress = string.Empty;
    Coroutine timeOutCoroutine;

    void Awake()
    {
        Debug.Log("internet controller awake");
    }

    void Start()
    {
        ipAddress = Network.player.ipAddress;
        Debug.Log("Try to load Scene");
        Scene currentScene = SceneManager.GetActiveScene();
        Debug.Log("Scene name: " + currentScene.name);
        // Clears earlier invokes on this component so only one polling loop runs; the method is
        // invoked by name, so renaming CheckInternetConnection silently stops polling.
        CancelInvoke();
        float repeatInterval;
        if (currentScene.name.Equals("GameplayScene"))
        {
            repeatInterval = 0.5f;
            Debug.Log("GAMEPLAY");
            InvokeRepeating("CheckInternetConnection", 0, repeatInterval);
        }
        else
        {
            repeatInterval = 5f;
            Debug.Log("NOT GAMEPLAY");
            InvokeRepeating("CheckInternetConnection", 0, repeatInterval);
        }

        NotificationCenter.Instance.InitMessageEvent += StopTimeOutCoroutine;
    }

    void CheckInternetConnection()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (isInternet)
            {
                // An earlier timeout is stopped before a new one starts, so at most one is
                // pending.
                if (timeOutCoroutine != null)
                {
                    StopCoroutine(timeOutCoroutine);
                }
                timeOutCoroutine = StartCoroutine(MatchmakingTimeoutCorutine());
                isInternet = false;
            }
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            // Regaining reachability only resets the flag; a pending timeout keeps running.
            isInternet = true;
            // Compares with the address from Start or the last change, so each change of address
            // while online raises one OnNetworkChanged.
            if (!ipAddress.Equals(Network.player.ipAddress))
            {
                ipAddress = Network.player.ipAddress;

                NotificationCenter.Instance.OnNetworkChanged();
            }
        }
    }

    IEnumerator MatchmakingTimeoutCorutine()
    {
        yield return new WaitForSeconds(MATCHMAKING_WAITING_FOR_OPNENT_TIMEOUT);
        string title = Localization.GetLocalizedString("Default/connection_issues", "Connection issues");
        string content = Localization.GetLocalizedString("Default/connection_2", "You have lost Internet connection");
        MNPopup popup = new MNPopup(title, content);
        string buttonText = Localization.GetLocalizedString("Default/back_to_menu_1", "Go back to Menu");
        popup.AddAction(buttonText, delegate {
            SceneManager.LoadScene("WelcomeScene");
        });
        popup.Show();
    }

    void StopTimeOutCoroutine()
    {
        if (timeOutCoroutine != null)
        {
            StopCoroutine(timeOutCoroutine);
        }
    }

    void OnDestroy()
    {
        NotificationCenter.Instance.InitMessageEvent -= StopTimeOutCoroutine;
        StopTimeOutCoroutine();
        CancelInvoke();
    }
}
