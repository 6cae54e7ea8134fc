/*
 * Runs a five-second server timeout after an open message and cancels it on an init message, both
 * only when the socket has a session id. The two NotificationCenter handlers do not start or stop
 * coroutines themselves. Instead they enqueue actions on the static ExecuteOnMainThread queue,
 * which Update drains each frame, so the coroutine calls happen on Unity's main thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SocketIO;
using UnityEngine.UI;

public class ServerTimeout : MonoBehaviour
{
    public List<Coroutine> activeCoroutines;
    public SocketIOComponent socket;
    public Transform notification;
    public static ServerTimeout Instance;

    /// <summary>
    /// Dequeues under the lock but invokes outside it, so other threads can keep enqueuing while an
    /// action runs; the loop empties the whole queue in one frame.
    /// </summary>
    public virtual void Update()
    {
        while (true)
        {
            Action action;
            lock (ExecuteOnMainThread)
            {
                if (ExecuteOnMainThread.Count == 0)
                {
                    break;
                }
                action = ExecuteOnMainThread.Dequeue();
            }
            action.Invoke();
        }
    }

    void Awake()
    {
        // The newest instance replaces the old one, and only the old component is destroyed, not
        // its GameObject.
        if (Instance != null)
        {
            Destroy(Instance);
        }

        Instance = this;
        activeCoroutines = new List<Coroutine>();
    }

    void Start()
    {
        NotificationCenter.Instance.OpenMessageEvent += StartTimeOut;
        NotificationCenter.Instance.InitMessageEvent += CancelTimeOut;
    }

    bool CheckIfSocketInitialized()
    {
        if (socket.sid == string.Empty || socket.sid == null)
        {
            return false;
        }
        return true;
    }

    IEnumerator TimeOutCoroutine()
    {
        Debug.Log("Timeout Start");
        float timer = 0;
        bool isRunning = true;
        while (isRunning)
        {
            // Time.deltaTime is summed once per rendered frame, so the timeout fires on the first
            // frame at which five seconds of frame time have passed.
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
            if(timer >= 5f)
            {
                isRunning = false;
                TimeOut();
            }
        }
    }

    public void StartTimeOut()
    {
        if (socket.sid != string.Empty && socket.sid != null)
        {
            Coroutine newCoroutine = null;
            lock (ExecuteOnMainThread)
            {
                ExecuteOnMainThread.Enqueue(()=>
                {
                    newCoroutine = StartCoroutine(TimeOutCoroutine());
                });
            }

            activeCoroutines.Add(newCoroutine);
            Debug.Log("Timeout coroutine started " + socket.sid);
            Debug.Log("Added new coroutine, list size: " + activeCoroutines.Count);
        }
        
    }

    public void CancelTimeOut()
    {
        if (CheckIfSocketInitialized())
        {
            try
            {
                Debug.Log("Trying...");
                Debug.Log("Canceling timeout, list size: " + activeCoroutines.Count);
                lock (ExecuteOnMainThread)
                {
                    // StopAllCoroutines stops every coroutine on this behaviour, so all pending
                    // timeouts are cancelled together.
                    ExecuteOnMainThread.Enqueue(() => StopAllCoroutines());
                }
            }
            catch
            {
                return;
            }
        }
    }

    void TimeOut()
    {
        Debug.Log("Server timed out");
        Text notificationText = notification.GetComponent<Text>();
    }

    void OnDestroy()
    {
        NotificationCenter.Instance.OpenMessageEvent -= StartTimeOut;
        NotificationCenter.Instance.InitMessageEvent -= CancelTimeOut;
    }

    /// <summary>
    /// Static and locked at every use here, so it is shared by all instances and can be filled from
    /// any thread.
    /// </summary>
    public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();
   
}
