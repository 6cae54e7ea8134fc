// Stand-in for the deltaDNA analytics SDK (DeltaDNA; service not available here): records the events it is given in
// DDNA.RecordedEvents (printed when the logging level is DEBUG or INFO). An engagement is asked of the Engage URL given
// to StartSDK (a named host, so the stand-in game server answers it from its data): its parameters, and an image
// message when the answer has an "image", shown as a popup on NativePopupBoard whose buttons raise its actions.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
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

        string engageURL;

        public void StartSDK(string environmentKey, string collectURL, string engageURL)
        {
            // Each start gets a new UserID, unlike deltaDNA, which keeps the user id from earlier
            // sessions; collectURL is ignored, so no event is uploaded.
            UserID = Guid.NewGuid().ToString();
            this.engageURL = engageURL + "/" + environmentKey;
            HasStarted = true;
        }

        public void RecordEvent<T>(GameEvent<T> gameEvent) where T : GameEvent<T>
        {
            RecordedEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(gameEvent.Name, gameEvent.Parameters));
            if (level <= Logger.Level.INFO) Debug.Log("[deltaDNA] " + gameEvent.Name + " " + JsonConvert.SerializeObject(gameEvent.Parameters));
        }

        public void RequestEngagement(Engagement engagement, Action<Engagement> onCompleted, Action<Exception> onError)
        {
            var body = new Hashtable { ["userID"] = UserID, ["decisionPoint"] = engagement.decisionPoint, ["parameters"] = engagement.parameters };
            new UnityHTTP.Request("POST", engageURL, body).Send(r =>
            {
                if (r.exception != null) { onError(r.exception); return; }
                engagement.Raw = r.response.Text;
                onCompleted(engagement);
            });
        }
    }

    public class AndroidNotifications
    {
        public event Action<string> OnDidRegisterForPushNotifications, OnDidFailToRegisterForPushNotifications, OnDidReceivePushNotification;

        public void RegisterForPushNotifications(bool secondary)
        {
            // Registration always fails at once here, so OnDidRegisterForPushNotifications and
            // OnDidReceivePushNotification are never raised.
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
        internal readonly string decisionPoint;
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public Engagement(string decisionPoint) { this.decisionPoint = decisionPoint; }
        public Engagement AddParam(string key, object value) { parameters[key] = value; return this; }
        public string Raw { get; internal set; } = "{}";
    }

    // The answer's "image" (a title, a message and buttons, each with an action of type "dismiss" or "action" and its
    // value) made into a popup; its "parameters" are the message's.
    public class ImageMessage
    {
        public class EventArgs
        {
            public string ID, ActionType, ActionValue;
        }

        public event Action OnDidReceiveResources;
        public event Action<EventArgs> OnDismiss, OnAction;

        public Dictionary<string, object> Parameters { get; private set; } = new Dictionary<string, object>();

        JObject image;
        NativePopupBoard.Entry shown;

        public static ImageMessage Create(Engagement engagement)
        {
            JObject answer = JObject.Parse(engagement.Raw);
            if (!(answer["image"] is JObject image)) return null;
            var message = new ImageMessage { image = image };
            if (answer["parameters"] is JObject parameters) message.Parameters = parameters.ToObject<Dictionary<string, object>>();
            return message;
        }

        /// <summary>
        /// No image is downloaded; OnDidReceiveResources is simply raised on the next frame.
        /// </summary>
        public void FetchResources() { NextFrame.Run(() => OnDidReceiveResources?.Invoke()); }

        public void Show()
        {
            Close();
            shown = new NativePopupBoard.Entry { title = (string)image["title"], message = (string)image["message"] };
            foreach (JObject b in image["buttons"] ?? new JArray())
            {
                var args = new EventArgs { ID = (string)b["id"], ActionType = (string)b["action"]["type"], ActionValue = (string)b["action"]["value"] };
                shown.buttons.Add(new KeyValuePair<string, Action>((string)b["label"], () =>
                {
                    if (args.ActionType == "dismiss") OnDismiss?.Invoke(args);
                    else OnAction?.Invoke(args);
                }));
            }
            NativePopupBoard.Show(shown);
        }

        public void Close() { NativePopupBoard.Open.Remove(shown); }
    }
}
