/*
 * Starts coroutines for code that is not a MonoBehaviour, using a singleton component made on
 * first use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CorrutineHelper : MonoBehaviour
{
    private static CorrutineHelper instance;

    public static CorrutineHelper Instance
    {
        get
        {
            // Unity's overloaded null check is also true for a destroyed component, so a new one
            // is made then.
            if (instance == null)
            {
                instance = new GameObject("CorrutineHelper").AddComponent<CorrutineHelper>();
            }
            return instance;
        }
    }

    public Coroutine MyStartCorrutin(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }
}
