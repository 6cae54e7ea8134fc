/*
 * Each instance adds itself to a shared static list in Start and destroys its GameObject after
 * three seconds; ClearAll destroys all listed objects early, and OnDestroy unregisters them.
 */
using System.Collections.Generic;
using UnityEngine;
public class DestAt3 : MonoBehaviour
{
    static List<DestAt3> activeObjects;

void Start()
    {
        if (activeObjects == null)
        {
            activeObjects = new List<DestAt3>();
        }
        activeObjects.Add(this);
        Destroy(gameObject, 3f);
    }
    private void OnDestroy()
    {
        activeObjects.Remove(this);
    }
    public static void ClearAll()
    {
        if (activeObjects == null)
        {
            return;
        }
        for (int q = 0; q < activeObjects.Count; q++)
        {
            // Destroy is deferred to the end of the frame, so OnDestroy's removals don't shift the
            // list during this loop.
            Destroy(activeObjects[q].gameObject);
        }
    }
}
