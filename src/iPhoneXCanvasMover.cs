/*
 * On tall screens, where the camera aspect (width/height) is below 0.51, e.g. 1080×2340 at about
 * 0.46, shifts this UI element by the set deltas, either at Start or 0.1 s later; objects marked
 * notchOnlyObject are never moved.
 */
using UnityEngine;

public class iPhoneXCanvasMover : MonoBehaviour
{
    RectTransform myRectTransform;
    public float verticalDeltaDistance = 0;
	public float horizontalDeltaDistance = 0;
    public bool instantSet = false;
    public bool notchOnlyObject = false;
    void Start()
    {
        if(instantSet)
        {
            _move();
        }
        else
        {
            Invoke("_move", 0.1f);
        }
    }

    void _move()
    {
        if (Camera.main.aspect < 0.51f && !notchOnlyObject)
        {
            myRectTransform = GetComponent<RectTransform>();
            myRectTransform.localPosition += new Vector3(horizontalDeltaDistance, verticalDeltaDistance, 0);
            if (gameObject.name == "Clock")
            {
                myRectTransform.localScale *= 0.75f;
            }
            else if (gameObject.name == "EndTurnCounter")
            {
                // Net vertical move is -2× the delta: with 10 it goes +10 and then -30, so -20 in
                // all.
                myRectTransform.localPosition -= new Vector3(0, 3*verticalDeltaDistance, 0);
                myRectTransform.localScale *= 0.75f;
            }
        }
    }
}
