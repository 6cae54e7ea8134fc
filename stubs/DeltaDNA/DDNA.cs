// Stand-in for the deltaDNA analytics SDK (DeltaDNA; service not available here): records the events it is given in
// DDNA.RecordedEvents (printed when the logging level is DEBUG or INFO); an engagement comes back empty on a later
// frame, so no image message is ever made.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace DeltaDNA
{
    public class Singleton<T> where T : class, new()
    {
        static T instance;
        public static T Instance { get { return instance ?? (instance = new T()); } }
    }

    public static class Logger
    {
        public enum Level { DEBUG, INFO, WARN, ERROR }
    }

    public class DDNA : Singleton<DDNA>
    {
        /// <summary>Every recorded event: its name and parameters.</summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> RecordedEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

        Logger.Level level = Logger.Level.WARN;

        public string ClientVersion { get; set; }
        public bool HasStarted { get; private set; }
        public string UserID { get; private set; }
        public AndroidNotifications AndroidNotifications { get; } = new AndroidNotifications();

        public void SetLoggingLevel(Logger.Level level) { this.level = level; }

        public void StartSDK(string environmentKey, string collectURL, string engageURL)
        {
            UserID = Guid.NewGuid().ToString();
            HasStarted = true;
        }

        public void RecordEvent<T>(GameEvent<T> gameEvent) where T : GameEvent<T>
        {
            RecordedEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(gameEvent.Name, gameEvent.Parameters));
            if (level <= Logger.Level.INFO) Debug.Log("[deltaDNA] " + gameEvent.Name + " " + JsonConvert.SerializeObject(gameEvent.Parameters));
        }

        public void RequestEngagement(Engagement engagement, Action<Engagement> onCompleted, Action<Exception> onError)
        {
            NextFrame.Run(() => onCompleted(engagement));
        }
    }

    public class AndroidNotifications
    {
        public event Action<string> OnDidRegisterForPushNotifications, OnDidFailToRegisterForPushNotifications, OnDidReceivePushNotification;

        public void RegisterForPushNotifications(bool secondary)
        {
            OnDidFailToRegisterForPushNotifications?.Invoke("no push service here");
        }
    }

    public class GameEvent<T> where T : GameEvent<T>
    {
        public string Name { get; }
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();
        public GameEvent(string name) { Name = name; }
        public T AddParam(string key, object value) { Parameters[key] = value; return (T)this; }
    }

    public class GameEvent : GameEvent<GameEvent>
    {
        public GameEvent(string name) : base(name) { }
    }

    public class Transaction : GameEvent<Transaction>
    {
        public Transaction(string name, string type, Product productsReceived, Product productsSpent) : base("transaction")
        {
            AddParam("transactionName", name).AddParam("transactionType", type)
                .AddParam("productsReceived", productsReceived).AddParam("productsSpent", productsSpent);
        }
    }

    public class Product : Dictionary<string, object>
    {
        List<object> List(string key)
        {
            if (!ContainsKey(key)) this[key] = new List<object>();
            return (List<object>)this[key];
        }

        public Product AddItem(string name, string type, int amount)
        {
            List("items").Add(new { item = new { itemName = name, itemType = type, itemAmount = amount } });
            return this;
        }

        public Product AddVirtualCurrency(string name, string type, int amount)
        {
            List("virtualCurrencies").Add(new { virtualCurrency = new { virtualCurrencyName = name, virtualCurrencyType = type, virtualCurrencyAmount = amount } });
            return this;
        }

        public Product SetRealCurrency(string type, int amount)
        {
            this["realCurrency"] = new { realCurrencyType = type, realCurrencyAmount = amount };
            return this;
        }
    }

    public class Engagement
    {
        public Engagement(string decisionPoint) { }
        public Engagement AddParam(string key, object value) { return this; }
        public string Raw { get { return "{}"; } }
    }

    // Engagements come back empty, so Create never finds an image and no message is made.
    public class ImageMessage
    {
        public class EventArgs
        {
            public string ID, ActionType, ActionValue;
        }

        public event Action OnDidReceiveResources;
        public event Action<EventArgs> OnDismiss, OnAction;

        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

        public static ImageMessage Create(Engagement engagement) { return null; }
        public void FetchResources() { }
        public void Show() { }
        public void Close() { }
    }
}
