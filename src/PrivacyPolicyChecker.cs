using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This script takes care of showing Privacy Policy popup on Welcome Scene
/// in case it wasn't agreed yet on other screen
/// </summary>
public class PrivacyPolicyChecker : MonoBehaviour
{
    const string SCENE_TO_DISPLAY_POPUP = "WelcomeScene";

    public const string PRIVACY_POLICY_CONFIG = "lobby.popup.privacypolicy";
    public const string PRIVACY_ACCEPTED = "privacy-accepted";

    [SerializeField]
    GameObject prefab;

    void Awake()
    {
        if ( CheckIfAlreadyAccepted() )
        {
            // Removes only this component; the GameObject stays.
            Destroy( this );
        }
        else
        {
            Init();
        }
    }

    void Init()
    {
        // Survives scene loads to catch the WelcomeScene load; OnDestroy unsubscribes from the
        // static event.
        SceneManager.sceneLoaded += OnSceneLoaded;
        DontDestroyOnLoad( gameObject );
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    bool CheckIfAlreadyAccepted()
    {
        return PlayerPrefs.HasKey( PRIVACY_ACCEPTED );
    }

    void OnSceneLoaded( Scene scene, LoadSceneMode loadSceneMode )
    {
        if ( scene.name.Equals( SCENE_TO_DISPLAY_POPUP ) )
        {
            Instantiate( prefab, WelcomeUIReferences.Instance.welcomeUICanvas.transform );
            // Destroyed 10 seconds after showing; another WelcomeScene load before then shows a
            // second popup.
            Destroy( gameObject, 10 );
        }
    }
}
