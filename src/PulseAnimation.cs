/*
 * Animates obj each frame with a looping curve. It uses scale if animateScale is set, and
 * otherwise local position if animatePosition is set. Each loop spans animationTimeLengthInSeconds
 * times one plus cooldown.
 */
using UnityEngine;

public class PulseAnimation : MonoBehaviour
{
    public GameObject obj;
    public bool animateScale = true;
    public AnimationCurve ac;
    public float animationTimeLengthInSeconds = 1f;
    public float cooldown;
    public bool animatePosition;
    public bool onlyX;

    private float animationPos;
    
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (animateScale)
        {
            animationPos += Time.deltaTime;
            var norm = animationPos / animationTimeLengthInSeconds;
            // With a length of 1 and a cooldown of 0.5, norm runs from 0 to just past 1.5 before
            // it resets. Above 1, the value depends on the curve's keys and wrap mode. The frame
            // that resets still uses the old norm.
            if (norm > 1 + cooldown)
            {
                animationPos = 0;
            }
            obj.transform.localScale = new Vector3(ac.Evaluate(norm), ac.Evaluate(norm), 1);
        }
        else if (animatePosition)
        {
            animationPos += Time.deltaTime;
            var norm = animationPos / animationTimeLengthInSeconds;
            if (norm > 1 + cooldown)
            {
                animationPos = 0;
            }
            if (onlyX)
            {
                obj.transform.localPosition = new Vector3(ac.Evaluate(norm), obj.transform.localPosition.y, obj.transform.localPosition.z);
            }
            else
            {
                obj.transform.localPosition = new Vector3(ac.Evaluate(norm), ac.Evaluate(norm), 1);
            }
        }
    }
}
