/*
 * When the app pauses and notifications are enabled, it cancels every pending notification and has
 * LocalNotifications schedule a new set. On resume it only cancels, so no notice from the previous
 * pause stays pending.
 */
using Assets.SimpleAndroidNotifications;
using UnityEngine;

public class NotificationController : MonoBehaviour
{

    [SerializeField]
    private LocalNotifications localNotifications;

    /// <summary>
    /// Static, so one flag is shared by every instance; when false, pausing leaves existing
    /// notifications untouched.
    /// </summary>
    public static bool notificationsEnabled = true;

    private NotificationController instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        RegisterForNotifications();
    }


    /// <summary>
    /// Called when application pause state is changed
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (notificationsEnabled)
        {
            RemoveCurrentLocalNotifications();
            if (pause)
            {
                SendLocalNotifications();
            }
        }
    }


    private void RegisterForNotifications()
    {
    }


    private void SendLocalNotifications()
    {
        localNotifications.ScheduleAndroidLocalNotifications();
    }


    private void RemoveCurrentLocalNotifications()
    {
        NotificationManager.CancelAll();
    }
}
