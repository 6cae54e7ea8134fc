/*
 * Adds each logged message to a buffer with a UTC timestamp line in front. Every half second a
 * coroutine appends the buffered messages to a UI Text, numbers them in sequence, clears the
 * buffer, and on the next frame scrolls to the bottom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Logger : MonoBehaviour 
{
    [SerializeField]
    Text log;

    [SerializeField]
    ScrollRect scroll;

    /// <summary>
    /// Kept across flushes, so numbering continues from one batch to the next instead of
    /// restarting.
    /// </summary>
    int messageNo = 0;

    List<string> messageList = new List<string>();

    void Awake()
    {
        log.text = string.Empty;
    }

    void Start()
    {
        StartCoroutine(LogCoroutine());
    }

    void CheckMessages()
    {
        if (messageList.Count > 0)
        {
            var messageBuilder = new StringBuilder();
            for (int i = 0; i < messageList.Count; i++)
            {
                messageBuilder.Append("Message No. ");
                messageBuilder.Append(messageNo);
                messageBuilder.Append(":");
                messageBuilder.Append(Environment.NewLine);
                messageBuilder.Append(messageList[i]);
                messageBuilder.Append(Environment.NewLine);
                messageNo++;
            }
            log.text += messageBuilder.ToString();
            messageList.Clear();
        }
    }

    public void LogMessage(string message)
    {
        var messageBuilder = new StringBuilder();
        messageBuilder.Append(DateTime.UtcNow);
        messageBuilder.Append(Environment.NewLine);
        messageBuilder.Append(message);
        messageList.Add(messageBuilder.ToString());
    }

    IEnumerator LogCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            CheckMessages();
            // Waits one frame after appending; a normalized position of 0 is the bottom of the
            // scroll view.
            yield return null;
            scroll.verticalNormalizedPosition = 0;
        }
    }
}
