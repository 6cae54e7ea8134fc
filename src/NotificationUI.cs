/*
 * Shows short text notifications one at a time from a list. "Test" is added at start, and each
 * OpenMessageEvent from NotificationCenter appends "Socket". A repeating timer takes the oldest
 * entry every 0.1 seconds and fades it out over five seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NotificationUI : MonoBehaviour
{
	public Text notificationText;
	public static NotificationUI Instance;
	public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();

    public List<String> lista;

    // Use this for initialization
    void Start () {

        lista.Add("Test");

		if (Instance != null)
		{
			// Destroys only the older component, not its GameObject.
			Destroy(Instance);
		}
		Instance = this;
        NotificationCenter.Instance.OpenMessageEvent += SocketNotification;
        // Starts after one second, so with three entries queued each is shown for only 0.1 s
        // before the next replaces it.
        InvokeRepeating("Print", 1, 0.1f);
    }

	public void ChangeNotification(String text, float time)
	{
		// Snaps the text to fully opaque before starting the fade, so a new message is visible
		// even while an earlier fade is running.
		notificationText.CrossFadeAlpha(1, 0, true);
		notificationText.text = text;
		notificationText.CrossFadeAlpha(0, time, true);
	}

    public void ChangeNotificationSocket()
    {
        notificationText.CrossFadeAlpha(1, 0, true);
        notificationText.text = "Socket";
        notificationText.CrossFadeAlpha(0, 3, true);
    }

    public void SocketNotification()
    {
        lista.Add("Socket");
    }

    void Print()
    {
        if (lista.Count > 0)
        {
            ChangeNotification(lista[0], 5);
            lista.Remove(lista[0]);
        }

    }
   
}
