/*
 * Pulses the text object endlessly. Each frame the timer advances and is divided by the loop
 * length, and the curve value at that fraction sets the text's x and y scale.
 */
using UnityEngine;

public class ReadyTextAnimation : MonoBehaviour
{

    public GameObject text;
    public GameObject tile;
    public AnimationCurve ac;
    public Sprite OpenSprite;
    private float animationPos = 0;

    public float animationTimeLengthInSeconds = 1;

    // Update is called once per frame
    void Update()
    {
        animationPos += Time.deltaTime;
        float PA = animationPos / animationTimeLengthInSeconds;
        if (PA > 1)
            animationPos = 0;

        text.transform.localScale = new Vector3(ac.Evaluate(PA), ac.Evaluate(PA), 1f);
    }
}
