/*
 * Raises the NotificationCenter events that refresh and show the points UI, moves the main object
 * to layer 8, and can return this transform to the TileScripts start position.
 */
using System.Collections;
using UnityEngine;

public class CardAnimationEvents : MonoBehaviour
{
    public GameObject mainObject;

    private IEnumerator HideRepositioning()
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        // Applied only after two fixed physics steps have passed.
        this.transform.position = mainObject.GetComponent<TileScripts>().startPos;
    }

    public void UpdatePoints()
    {
        NotificationCenter.Instance.OnUpdatePointsUIEvent();
        NotificationCenter.Instance.OnDisplayPointsUIEvent();
        NotificationCenter.Instance.NewLogMessage("[AnimationEvents] Points updated");
    }

    public void ChangeLayer()
    {
        mainObject.layer = 8;
    }
}
