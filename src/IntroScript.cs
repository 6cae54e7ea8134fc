/*
 * Plays an intro animation once the game is ready: Awake subscribes to the GameReady and
 * PlayIntroAnimation notifications, and a play request builds the animation under this object. A
 * coroutine hides it three seconds later and sets the complete flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntroScript : MonoBehaviour
{
    //Variables
    Transform anim;

    private bool isReady;
    private bool complete;
    private void Awake()
    {
        NotificationCenter.Instance.GameReady += SetIsReadyTrue;
        NotificationCenter.Instance.PlayIntroAnimation += StartIntroAnimation;
    }

    /// <summary>
    /// Removes both handlers so the shared NotificationCenter instance no longer calls into this
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        NotificationCenter.Instance.GameReady -= SetIsReadyTrue;
        NotificationCenter.Instance.PlayIntroAnimation -= StartIntroAnimation;
    }

    /// <summary>
    /// Deactivates the spawned instance instead of destroying it, so it stays in the hierarchy.
    /// </summary>
    private IEnumerator Destroy()
    {
        yield return new WaitForSeconds(3);

        anim.gameObject.SetActive(false);
        complete = true;
    }

    private void SetIsReadyTrue()
    {
        isReady = true;
    }

    public void StartIntroAnimation()
    {
        // Requests arriving before GameReady are dropped, but the handler stays subscribed, so a
        // later PlayIntroAnimation event still plays.
        if (!isReady)
        {
            return;
        }

        Debug.Log("ded");

        Debug.Log("Animation: try");
        GameObject boardParent = Instantiate(GameplayGraphicsConfig.bundle.LoadAsset("Animation"), transform) as GameObject;
        anim = boardParent.transform;
        AnimationEvents tempListener = boardParent.AddComponent<AnimationEvents>();
        tempListener.enabled = true;

        Debug.Log("Animation: ready");
        anim.gameObject.SetActive(true);
        StartCoroutine(Destroy());

            // Unsubscribing here stops further PlayIntroAnimation events from spawning another
            // copy.
            NotificationCenter.Instance.PlayIntroAnimation -= StartIntroAnimation;
    }
}
