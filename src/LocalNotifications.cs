/*
 * Schedules Android local notifications through SimpleAndroidNotifications, using each key as a
 * localization path for the message text. One instance survives scene loads; its Awake starts a
 * coroutine that counts game launches once MatchupFriendsSettings is ready, then subscribes to
 * leaderboard events once LeaderBoardController exists. Ad, launch-milestone and leaderboard
 * events only queue entries in pendingAndroidNotifications. ScheduleAndroidLocalNotifications,
 * called from outside, then schedules chest, offer and reminder notifications and drains the
 * queue. A key with no localized text is silently skipped.
 */
using Assets.SimpleAndroidNotifications;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotifications : MonoBehaviour
{
    private static LocalNotifications instance;
    /// <summary>
    /// Stays null until the first Awake runs; unlike HttpHelper, nothing creates the instance on
    /// demand.
    /// </summary>
    public static LocalNotifications Instance
    {
        get { return instance; }
    }

    private const string GAMES_LAUNCHED_COUNTER_KEY = "gamesLaunchedCounter";

    /// <summary>
    /// Each key is looked up under "push_notifications/" to get the message body.
    /// </summary>
    private const string NEW_PERSONALIZED_OFFER_KEY = "push_personalized_offer_1";
    private const string MEMORY_CHEST_OFF_COOLDOWN_KEY = "push_memory_chest_ready_1";
    private const string DAILY_CHEST_READY_KEY = "push_daily_chest_ready_1";
    private const string SLOT_CHEST_READY_KEY = "push_victory_chest_ready_1";
    private const string PLAYER_LEFT_PUSH_FIRST = "push_reminder_1";
    private const string PLAYER_LEFT_PUSH_SECOND = "push_reminder_2";
    private const string PLAYER_LEFT_PUSH_THIRD = "push_reminder_3";
    private const string PLAYER_LEFT_PUSH_FOURTH = "push_reminder_4";
    private const string AD_IS_READY = "push_free_ad_1";
    private const string GAMES_LAUNCHED_FIRST = "push_x_launches_1";
    private const string GAMES_LAUNCHED_SECOND = "push_x_launches_2";
    private const string LEADERBOARD_POSITION_LOST = "push_leader_lost_1";
    private const string LEADERBOARD_LEADER_CHANGED = "push_new_leader_1";

    /// <summary>
    /// Durations in seconds: 60, 300, 1800, 43200 and 86400.
    /// </summary>
    private const int T_1_MIN = 60;
    private const int T_5_MIN = T_1_MIN * 5;
    private const int T_30_MIN = T_1_MIN * 30;
    private const int T_12_H = T_1_MIN * 60 * 12;
    private const int T_24_H = T_1_MIN * 60 * 24;

    /// <summary>
    /// UTC seconds set by SetPersonalizedOfferEndTimeStamp; the default 0 is never later than the
    /// current time, so no offer notice is sent.
    /// </summary>
    private int personalizedOfferEndTimeStamp = 0;
    private int minimumTimeBetweenNotifications = 60;
    private int notificationsLimit = 99;

    /// <summary>
    /// Filled by event handlers and drained by SchedulePendingAndroidNotifications.
    /// </summary>
    private List<LocalAndroidPushConfig> pendingAndroidNotifications = new List<LocalAndroidPushConfig>();

    void Awake()
    {
        // Only the first instance starts the launch coroutine; any later copy destroys its own
        // GameObject.
        if (instance == null)
        {
            instance = this;
            StartCoroutine(OnGameLaunchedCoroutine());
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Debug.LogError("LocalNotifications already exists. Destroying new one.");
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The notification gets a fresh id from NotificationIdHandler, the product name as title, and
    /// the localized body. Nothing is scheduled when the body is null or empty.
    /// </summary>
    public void ScheduleNotification(string notificationKey, int delayInSeconds)
    {
        var notificationBody = GetNotificationBody(notificationKey);
        Debug.LogError(notificationBody);
        if (string.IsNullOrEmpty(notificationBody))
            return;

        // Delay is rebuilt as (now + delayInSeconds) - now; for 300 this gives about five minutes.
        DateTime time = DateTime.Now;
        time = time.AddSeconds(delayInSeconds);

        var myNotification = new NotificationParams
        {
            Id = NotificationIdHandler.GetNotificationId(),
            Delay = time - DateTime.Now,
            Title = Application.productName,
            Message = notificationBody,
            Sound = true,
            Vibrate = true,
            Light = true,
            SmallIconColor = new Color(0, 0.5f, 0),
            LargeIcon = "ic_launcher"
        };
        NotificationManager.SendCustom(myNotification);
    }

    /// <summary>
    /// Order of scheduling: chests, personalized offer, the four leave reminders, queued event
    /// entries, then leaderboard entries.
    /// </summary>
    public void ScheduleAndroidLocalNotifications()
    {
        AddChestsNotifications();
        AddShopOfferNotification();
        OnApplicationPauseAndroid();
        SchedulePendingAndroidNotifications();
        CheckLeaderboardNotifications();
    }

    private void AddShopOfferNotification()
    {
        // Example: end 1000 and now 700 give a notice after 300 seconds; an offer that has already
        // ended is skipped.
        if (personalizedOfferEndTimeStamp > TimeHelper.GetCurrentUtcTimeStamp())
        {
            var delayTime = personalizedOfferEndTimeStamp - TimeHelper.GetCurrentUtcTimeStamp();
            ScheduleNotification(NEW_PERSONALIZED_OFFER_KEY, delayTime);
        }
    }

    private void AddChestsNotifications()
    {
        // Without a loaded profile or box data, no chest notices are scheduled.
        if (ProfileController.Instance.playerProfile == null || ProfileController.Instance.playerProfile.box == null)
            return;

        var chests = ProfileController.Instance.playerProfile.box;
        var currentTime = TimeHelper.GetCurrentUtcTimeStamp();
        int delayTime = 0;

        if (chests.memories != null)
        {
            // A delay of zero or less means the chest is already available, so no notice is sent.
            delayTime = chests.memories.availableFrom - currentTime;
            if (delayTime > 0)
                ScheduleNotification(MEMORY_CHEST_OFF_COOLDOWN_KEY, delayTime);
        }

        if (chests.daily != null)
        {
            delayTime = chests.daily.availableFrom - currentTime;
            if (delayTime > 0)
                ScheduleNotification(DAILY_CHEST_READY_KEY, delayTime);
        }

        if (chests.slots != null)
        {
            // Only the first slot in list order with a future date is used. For example, slot
            // dates of now-10, now+60 and now+30 schedule one notice at 60 seconds.
            foreach (GiftBox chest in chests.slots)
            {
                if (chest.date > currentTime)
                {
                    delayTime = chest.date - currentTime;
                    ScheduleNotification(SLOT_CHEST_READY_KEY, delayTime);
                    break;
                }
            }
        }
    }

    private string GetNotificationBody(string notificationKey)
    {
        // Example: "push_reminder_1" is looked up as "push_notifications/push_reminder_1".
        return Localization.GetLocalizedString(string.Format("push_notifications/{0}", notificationKey));
    }

    public void SetPersonalizedOfferEndTimeStamp(int timeStamp)
    {
        personalizedOfferEndTimeStamp = timeStamp;
    }

    /// <summary>
    /// Four separate reminders, at 5 minutes, 30 minutes, 12 hours and 24 hours after the call.
    /// </summary>
    private void OnApplicationPauseAndroid()
    {
        ScheduleNotification(PLAYER_LEFT_PUSH_FIRST, T_5_MIN);
        ScheduleNotification(PLAYER_LEFT_PUSH_SECOND, T_30_MIN);
        ScheduleNotification(PLAYER_LEFT_PUSH_THIRD, T_12_H);
        ScheduleNotification(PLAYER_LEFT_PUSH_FOURTH, T_24_H);
    }

    /// <summary>
    /// Repeated calls before the next drain queue only one ad-ready entry, at 5 minutes.
    /// </summary>
    public void OnAdWatched()
    {
        foreach (LocalAndroidPushConfig notification in pendingAndroidNotifications)
        {
            if (notification.id.Equals(AD_IS_READY))
                return;
        }
        pendingAndroidNotifications.Add(new LocalAndroidPushConfig(AD_IS_READY, T_5_MIN));
    }

    private void SchedulePendingAndroidNotifications()
    {
        foreach (LocalAndroidPushConfig item in pendingAndroidNotifications)
        {
            ScheduleNotification(item.id, item.delay);
        }
        // Cleared after scheduling, so each queued entry is scheduled in one drain only.
        pendingAndroidNotifications.Clear();
    }

    public IEnumerator OnGameLaunchedCoroutine()
    {
        // Checked once per frame; launch counting waits for this readiness flag.
        while (MatchupFriendsSettings.IsReady == false)
        {
            yield return new WaitForEndOfFrame();
        }
        OnGameLaunched();

        while (LeaderBoardController.Instance == null)
        {
            yield return new WaitForEndOfFrame();
        }

        InitializeLeaderboards();
    }

    /// <summary>
    /// The launch count is kept in PlayerPrefs and is raised and saved on every call. Example: a
    /// stored 9 becomes 10, which queues the first milestone notice at one minute; the 100th launch
    /// queues the second.
    /// </summary>
    private void OnGameLaunched()
    {
        int firstPush = 10;
        int secondPush = 100;

        int gamesLaunchedCounter = 0;
        if (PlayerPrefs.HasKey(GAMES_LAUNCHED_COUNTER_KEY))
        {
            gamesLaunchedCounter = PlayerPrefs.GetInt(GAMES_LAUNCHED_COUNTER_KEY);
        }
        gamesLaunchedCounter++;

        if (gamesLaunchedCounter == firstPush)
        {
            pendingAndroidNotifications.Add(new LocalAndroidPushConfig(GAMES_LAUNCHED_FIRST, T_1_MIN));

        }
        else if (gamesLaunchedCounter == secondPush)
        {
            pendingAndroidNotifications.Add(new LocalAndroidPushConfig(GAMES_LAUNCHED_SECOND, T_1_MIN));

        }
       
        PlayerPrefs.SetInt(GAMES_LAUNCHED_COUNTER_KEY, gamesLaunchedCounter);
        Debug.Log("gameLaunchedCount " + gamesLaunchedCounter);
    }

    /// <summary>
    /// Schedules at most one entry for each leaderboard key, even when repeated events queued
    /// several.
    /// </summary>
    private void CheckLeaderboardNotifications()
    {
        foreach (LocalAndroidPushConfig notification in pendingAndroidNotifications)
        {
            if (notification.id.Equals(LEADERBOARD_LEADER_CHANGED))
            {
                ScheduleNotification(notification.id, notification.delay);
                break;
            }
        }

        foreach (LocalAndroidPushConfig notification in pendingAndroidNotifications)
        {
            if (notification.id.Equals(LEADERBOARD_POSITION_LOST))
            {
                ScheduleNotification(notification.id, notification.delay);
                break;
            }
        }
    }

    /// <summary>
    /// Event handlers only queue entries; nothing is scheduled until
    /// ScheduleAndroidLocalNotifications runs.
    /// </summary>
    private void InitializeLeaderboards()
    {
        LeaderBoardController.Instance.OnPositionLost += OnPositionLost;
        LeaderBoardController.Instance.OnLeaderChanged += OnLeaderChanged;
    }

    private void OnPositionLost()
    {
        // Each event adds a new entry, so duplicates can build up in the queue.
        pendingAndroidNotifications.Add(new LocalAndroidPushConfig(LEADERBOARD_POSITION_LOST, T_5_MIN));
    }

    private void OnLeaderChanged()
    {
        pendingAndroidNotifications.Add(new LocalAndroidPushConfig(LEADERBOARD_LEADER_CHANGED, T_5_MIN));
    }
}

/// <summary>
/// Pairs a notification key with its delay in seconds.
/// </summary>
public class LocalAndroidPushConfig
{

    public string id;
    public int delay;

    public LocalAndroidPushConfig(string id, int delay)
    {
        this.id = id;
        this.delay = delay;
    }

}
