/*
 * Shows a fraction on a Slider when one is assigned, otherwise on an Image's fillAmount. The
 * change happens either at once or animated over fillTime by a coroutine, optionally shaped by an
 * easing curve. currentFill is the state every path reads and writes, so a new animation starts
 * from wherever the last one stopped. After each change an optional surface object moves to the
 * top edge of a vertical fill, and the caller's callback receives the new fraction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ProgressBarUI : MonoBehaviour
{
	public delegate void OnValueChange(float value);

    [SerializeField]
    private float fillTime = 0.1f;
    [SerializeField]
    private Image fillImage;
	[SerializeField]
	private Slider slider;
    [SerializeField]
    private Transform surfaceObject;
    [SerializeField]
	private AnimationCurve easingCurve;

    private float currentFill;
    private Coroutine fillCoroutine;
    private Vector2 fillImageSizeDelta = new Vector2();

    private void Start()
    {
        // Caches the image size scaled by its world vertical scale. Only the y value is used, as
        // the fill height when positioning the surface object.
        fillImageSizeDelta = fillImage.GetComponent<RectTransform>().sizeDelta * fillImage.transform.lossyScale.y;
    }

	public void SetProgressBarInstant(int desiredValue, int maxValue, OnValueChange onValueChange = null)
	{
		// Casting before dividing keeps integer division from truncating, e.g. 3 of 4 gives 0.75
		// rather than 0.
		SetProgressBarInstant((float)desiredValue, (float)maxValue, onValueChange);
	}

    public void SetProgressBarInstant(float desiredValue, float maxValue, OnValueChange onValueChange = null)
    {
        float desiredFill = desiredValue / maxValue;
        desiredFill = Mathf.Clamp01(desiredFill);

        // An unchanged fraction returns early, so neither the bar nor the callback is touched.
        if (desiredFill == currentFill)
            return;

        currentFill = desiredFill;
		if (slider != null) {
			slider.value = currentFill;
		} else {
        	fillImage.fillAmount = currentFill;
		}
        SetSurfaceObjectPosition();

		if (onValueChange != null) {
			onValueChange(currentFill);
		}
    }

	public void SetProgressBarDynamic(int desiredValue, int maxValue, OnValueChange onValueChange = null)
	{
		SetProgressBarDynamic((float)desiredValue, (float)maxValue, onValueChange);
	}

    public void SetProgressBarDynamic(float desiredValue, float maxValue, OnValueChange onValueChange = null)
    {
        float desiredFill = desiredValue / maxValue;
        desiredFill = Mathf.Clamp01(desiredFill);

        if (desiredFill == currentFill)
            return;
        
        RunFillCoroutine(desiredFill, fillTime, onValueChange);
    }

	private void RunFillCoroutine(float desiredFill, float fillTime, OnValueChange onValueChange = null)
    {
        if (fillCoroutine != null)
        {
            StopCoroutine(fillCoroutine);
            fillCoroutine = null;
        }

		if (easingCurve != null) {
			fillCoroutine = StartCoroutine(FillCoroutineEasing(desiredFill, fillTime, onValueChange));
		} else {
        	fillCoroutine = StartCoroutine(FillCoroutine(desiredFill, fillTime, onValueChange));
		}
    }

	private IEnumerator FillCoroutine(float desiredFill, float fillTime, OnValueChange onValueChange = null)
    {
        float startFill = currentFill;
        float timePast = 0;
        
        while (timePast <= fillTime)
        {
            // Time is added before the lerp, so the first frame already moves. Lerp clamps t: with
            // fillTime 0.1 and 0.04 s frames, t goes 0.4, 0.8, 1.2, and the third frame lands
            // exactly on desiredFill.
            timePast += Time.deltaTime;

            currentFill = Mathf.Lerp(startFill, desiredFill, timePast / fillTime);
			if (slider != null) {
				slider.value = currentFill;
			} else {
	            fillImage.fillAmount = currentFill;
			}
            SetSurfaceObjectPosition();

			if (onValueChange != null) {
				onValueChange(currentFill);
			}

            yield return null;
        }

		// Repeats the last write and callback after the loop, so the callback sees the final value
		// a second time.
		if (slider != null) {
			slider.value = currentFill;
		} else {
			fillImage.fillAmount = currentFill;
		}
        SetSurfaceObjectPosition();

		if (onValueChange != null) {
			onValueChange(currentFill);
		}
    }

	private IEnumerator FillCoroutineEasing(float desiredFill, float fillTime, OnValueChange onValueChange = null)
    {
        float startFill = currentFill;
        float timePast = 0;
        
        while (timePast <= fillTime)
        {
            timePast += Time.deltaTime;

            // Lerp clamps the curve's output to 0..1, so the bar ends on desiredFill only when the
            // curve evaluates to 1 at the final time.
            currentFill = Mathf.Lerp(startFill, desiredFill, easingCurve.Evaluate(timePast / fillTime));
			if (slider != null) {
				slider.value = currentFill;
			} else {
	            fillImage.fillAmount = currentFill;
			}
            SetSurfaceObjectPosition();

			if (onValueChange != null) {
				onValueChange(currentFill);
			}

            yield return null;
        }

		if (slider != null) {
			slider.value = currentFill;
		} else {
			fillImage.fillAmount = currentFill;
		}
        SetSurfaceObjectPosition();

		if (onValueChange != null) {
			onValueChange(currentFill);
		}
    }

    private void SetSurfaceObjectPosition()
    {
        if (surfaceObject == null)
            return;

        if (fillImage.fillMethod == Image.FillMethod.Vertical)
        {
            // Treats the image position as its vertical middle: with height 200 and fill 0.25, y
            // is middle - 100 + 50, a quarter of the way up. Other fill methods leave the object
            // in place.
            surfaceObject.position = new Vector3(fillImage.transform.position.x,
                                          fillImage.transform.position.y - fillImageSizeDelta.y / 2 + fillImageSizeDelta.y * fillImage.fillAmount,
                                          fillImage.transform.position.z);
        }
    }
}
