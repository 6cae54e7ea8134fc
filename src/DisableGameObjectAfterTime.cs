/*
 * Deactivates its own GameObject a set number of seconds after Start. The wait uses scaled time,
 * so a zero time scale holds it off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisableGameObjectAfterTime : MonoBehaviour
{
    public float TimeToDisableFromStart;

    void Start ()
    {
        StartCoroutine(DisableAfterTime(TimeToDisableFromStart));
	}

    private IEnumerator DisableAfterTime(float t)
    {
        yield return new WaitForSeconds(t);

        gameObject.SetActive(false);
    }
}
