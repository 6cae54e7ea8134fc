/*
 * At start, turns off Unity logging, keeps the screen awake and caps the frame rate at 35.
 */
using UnityEngine;

public class DeviceSettings : MonoBehaviour
{
    private int targetFrameRate = 35;

    void Start()
    {
        Debug.unityLogger.logEnabled = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Application.targetFrameRate = targetFrameRate;
    }
}
