/*
 * Shows a status message on this object's Text component and fades it out. Awake caches the Text
 * before Start subscribes ChangeNotification to NotificationCenter's ShowNotification, and
 * OnDestroy removes that handler. Known loading phrases are replaced by localized strings through
 * a lookup table. Other text, and anything passed to the timed overload, is shown exactly as
 * given.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ErrorNotification : MonoBehaviour
{
    Text notificationText;
    /// <summary>
    /// Keys are the exact phrases senders pass in, and values are localization keys. Lookup is
    /// case-sensitive, so any other spelling is shown raw.
    /// </summary>
    Dictionary<string, string> loginMessages = new Dictionary<string, string>() { { "PAIRING SOCKS", "loading_1" }, { "RESISTING TO EAT ALL CANDIES", "loading_2" }, { "CHARGING BOOSTERS", "loading_3"},{ "JOGGLING IN THE JUNGLE", "loading_7"},{ "MATCHING SHOES AND BAGS", "loading_8"},{ "COUNTING SAND GRAINS", "loading_9" },{ "LOCKPICKING TREASURE CHEST", "loading_10" },{"Preparing to fetch profile...", "profile_load_1"} };

    // Use this for initialization
    void Start()
    {
        NotificationCenter.Instance.ShowNotification += ChangeNotification;
    }

    private void Awake()
    {
        notificationText = GetComponent<Text>();
    }

    public void ChangeNotification(string text)
    {
        // Setting alpha to 1 with zero duration makes each new message fully visible even in the
        // middle of a fade. The message then fades to 0 over 8 seconds, ignoring time scale.
        notificationText.CrossFadeAlpha(1f, 0f, true);
        if(loginMessages.ContainsKey(text))
        {
            notificationText.text = Localization.GetLocalizedString(loginMessages[text], text);
        }
        else
        {
            notificationText.text = text;
        }
        
        notificationText.CrossFadeAlpha(0f, 8f, true);
    }

    public void ChangeNotification(string text, float time)
    {
        notificationText.CrossFadeAlpha(1f, 0f, true);
        notificationText.text = text;
        notificationText.CrossFadeAlpha(0f, time, true);
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.ShowNotification -= ChangeNotification;
    }
}
