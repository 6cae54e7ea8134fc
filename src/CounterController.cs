/*
 * Shows an integer in a text field, formatted and localized, and can animate it from one value to
 * another over deductionTime seconds. Starting a new animation stops the one already running.
 */
using System.Collections;
using SimpleUI;
using TMPro;
using UnityEngine;

public class CounterController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI counterText;
    [SerializeField] private NumberFormat format;

    private Coroutine deductionCoroutine;

    [SerializeField]
    private float deductionTime = 1f;

    public void SetCounterValue(int value, NumberFormat format)
    {
        // The value is formatted first, for example with a metric prefix, then localized as a
        // number.
        counterText.text = Localization.GetLocalizedScientificNumber(value.ValueToString(format));
    }

    public void SetDeductionTime(float value)
    {
        deductionTime = value;
    }

    public void StartDeduction(int startValue, int endValue)
    {
        StopDeduction();
        deductionCoroutine = StartCoroutine(DeductionCoroutine(startValue, endValue));
    }

    public void StopDeduction()
    {
        if (deductionCoroutine != null)
        {
            StopCoroutine(deductionCoroutine);
            deductionCoroutine = null;
        }
    }

    private IEnumerator DeductionCoroutine(int startValue, int endValue)
    {
        float deductionTimePast = 0f;
        int value = startValue;

        while (deductionTimePast < deductionTime)
        {
            deductionTimePast += Time.deltaTime;
            // Linear interpolation rounded to whole numbers: counting 100 to 0 over 1 s shows 75
            // at 0.25 s.
            value = Mathf.RoundToInt(Mathf.Lerp(startValue, endValue, deductionTimePast / deductionTime));

            // Uses the serialized format field, not the format last passed to SetCounterValue by
            // callers.
            SetCounterValue(value, format);

            yield return null;
        }

        // Sets the exact end value, since the last frame usually overshoots the duration. With
        // deductionTime 0 or less the loop is skipped and this is the only update.
        SetCounterValue(endValue, format);
    }
}
