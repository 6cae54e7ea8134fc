/*
 * Wraps the DeltaDNA SDK as a singleton that persists across scenes. The first instance starts the
 * SDK, registers for Android push notifications and asks AnalyticsEvent every 60 seconds to report
 * pending items; any later instance destroys itself. Static SendEvent overloads record game events
 * and transactions after appending shared player fields from the profile. ReportDecisionPoint
 * requests an engagement whose image message is either handed to the starter pack controller or
 * shown. An action with the vgp value starts an in-app purchase for the product mapped from the
 * message's iapProduct parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DeltaDNA;
using UnityEngine;
using UnityEngine.Purchasing;

public class DeltaDnaController : MonoBehaviour
{
	/// <summary>
	/// Decision point names. The member name itself is sent as the decision point string, so
	/// renaming a member changes what is requested.
	/// </summary>
	public enum DecisionPoint
	{
		starterPack
	}

	private const string ENVIRONMENT_KEY_DEV = "YOUR_DEV_ENVIRONMENT_KEY";

	private const string ENVIRONMENT_KEY_LIVE = "YOUR_LIVE_ENVIRONMENT_KEY";

    private const string COLLECT_URL = "https://collect12306mtchp.deltadna.net/collect/api";

	private const string ENGAGE_URL = "https://engage12306mtchp.deltadna.net";

	/// <summary>
	/// Set by the first instance to start. GetIapProductID dereferences it, so it must be set
	/// before that method is called.
	/// </summary>
	public static DeltaDnaController instance;

	private static bool debug = true;

	private const string PLAYER_LEVEL = "playerLevel";

	private const string PLAYER_COGNITO_ID = "cognitoID";

	public const string IAP_PRODUCT = "iapProduct";

	private const string SOFT_CURRENCY = "softCurrency";

	private const string HARD_CURRENCY = "hardCurrency";

	private const string USER_NAME = "userName";

	private const string FACEBOOK_ID = "facebookId";

	private const string FACEBOOK_NOT_SET = "NotSet";

	private const string VIRTUAL_GOODS_PURCHASE = "vgp";

	public static string token;

	[SerializeField]
	private StarterPackController starterPack;

    /// <summary>
    /// Seconds between pending-item reports in ReportPendingCoroutine.
    /// </summary>
    private float pendingItemsFrequency = 60.0f;

	/// <summary>
	/// Maps product names received in engagement parameters to store product IDs. GetIapProductID
	/// returns null for names that are not listed.
	/// </summary>
	private Dictionary<string, string> IapProductID = new Dictionary<string, string>
	{
		{
			"diamondsCase",
			"diamonds.case"
		},
		{
			"diamondsCoffer",
			"diamonds.coffer"
		},
		{
			"diamondsHandful",
			"diamonds.handful"
		},
		{
			"diamondsChest",
			"diamonds.chest"
		},
		{
			"diamondsPiggy",
			"diamonds.piggy"
		},
		{
			"diamondsSack",
			"diamonds.sack"
		},
		{
			"starterpack1",
			"starterpack.1"
		}
	};

	private void Start()
	{
		// Keeps a single instance across scene loads; a duplicate destroys its whole GameObject.
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(base.gameObject);
			Initialize();
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Initialize()
	{
		// Setting DevFlags.disableDeltaEvents skips the SDK start, the push registration and the
		// periodic reporting.
		if (DevFlags.disableDeltaEvents)
		{
			return;
		}
		Singleton<DDNA>.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.DEBUG);
		Singleton<DDNA>.Instance.ClientVersion = Application.version;
		// useDeveloperDelta picks the dev environment key; otherwise the live key is used.
		string environmentKey = ((!DevFlags.useDeveloperDelta) ? ENVIRONMENT_KEY_LIVE : ENVIRONMENT_KEY_DEV);
		Singleton<DDNA>.Instance.StartSDK(environmentKey, COLLECT_URL, ENGAGE_URL);
		RegisterPushNotifications();
		if (debug)
		{
			Debug.Log("DELTA DNA ANALYTICS INITIALIZED");
		}
        StartCoroutine(ReportPendingCoroutine());
    }

    private void OnApplicationPause(bool pause)
    {
        // Passes true on both pause and resume, because the pause value is not checked.
        AnalyticsEvent.ReportPendingItems(true);
    }

    private IEnumerator ReportPendingCoroutine()
    {
        // Runs for the life of this object and reports with false once every pendingItemsFrequency
        // seconds.
        while (true)
        {
            yield return new WaitForSeconds(pendingItemsFrequency);
            AnalyticsEvent.ReportPendingItems(false);
        }
    }

    private void RegisterPushNotifications()
	{
		if (!Singleton<DDNA>.Instance.HasStarted)
		{
			// Retries once a second until the SDK reports that it has started. Invoke finds the
			// method by its name, so renaming the method breaks the retry.
			Invoke("RegisterPushNotifications", 1f);
			return;
		}
		Debug.LogWarning("RegisterForPushNotifications after start sdk " + Singleton<DDNA>.Instance.UserID);
		Singleton<DDNA>.Instance.AndroidNotifications.OnDidRegisterForPushNotifications += delegate(string n)
		{
			Debug.LogWarning("Got an Android registration token: " + n);
		};
		Singleton<DDNA>.Instance.AndroidNotifications.OnDidFailToRegisterForPushNotifications += delegate(string n)
		{
			Debug.LogWarning("Failed getting an Android registration token: " + n);
		};
		Singleton<DDNA>.Instance.AndroidNotifications.OnDidReceivePushNotification += delegate(string n)
		{
			Debug.LogWarning("Got an Android push notification: " + n);
		};
		Singleton<DDNA>.Instance.AndroidNotifications.RegisterForPushNotifications(false);
	}

	public static void SendEvent(string eventName, Dictionary<string, object> parameters = null)
	{
		if (DevFlags.disableDeltaEvents)
		{
			return;
		}
		// The log text lists each parameter on its own line as "key value".
		string text = "[DELTA DNA] " + eventName + " sent.\n";
		GameEvent gameEvent = new GameEvent(eventName);
		if (parameters != null)
		{
			foreach (KeyValuePair<string, object> parameter in parameters)
			{
				gameEvent.AddParam(parameter.Key, parameter.Value);
				text = text + parameter.Key + " " + parameter.Value + "\n";
			}
		}
		if (debug)
		{
			Debug.Log(text);
		}
		// Shared player fields are appended after the caller's parameters on the same event.
		AddSharedParameters(gameEvent);
		Singleton<DDNA>.Instance.RecordEvent(gameEvent);
	}

	/// <summary>
	/// Unlike the named overload, this one does not check DevFlags.disableDeltaEvents.
	/// </summary>
	public static void SendEvent(Transaction transaction)
	{
		if (debug)
		{
			Debug.Log("transaction");
		}
		AddSharedParameters(transaction);
		Singleton<DDNA>.Instance.RecordEvent(transaction);
	}

	public static void AddSharedParameters(GameEvent gameEvent)
	{
		// Fields are gathered into a dictionary first, so a failure partway still adds whatever
		// came before it. For example, with a null profile the first Add throws, no shared fields
		// are added, and the event is still recorded.
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		ProfileDataResult playerProfile = ProfileController.Instance.playerProfile;
		try
		{
			dictionary.Add("playerLevel", ProfileController.Instance.playerProfile.level);
			dictionary.Add("cognitoID", CognitoIdManager.Instance.GetCognitoId());
			dictionary.Add("hardCurrency", playerProfile.diamonds);
			dictionary.Add("softCurrency", playerProfile.coins);
			dictionary.Add("userName", playerProfile.name);
			if (!string.IsNullOrEmpty(ProfileController.Instance.playerProfile.facebookID))
			{
				dictionary.Add("facebookId", ProfileController.Instance.playerProfile.facebookID);
			}
			else
			{
				// NotSet is used when the profile's facebookID is null or empty.
				dictionary.Add("facebookId", "NotSet");
			}
		}
		catch (Exception exception)
		{
			Debug.LogError(exception.Message);
		}
		foreach (KeyValuePair<string, object> item in dictionary)
		{
			gameEvent.AddParam(item.Key, item.Value);
		}
	}

	public static void AddSharedParameters(Transaction transaction)
	{
		// Same gathering as the GameEvent overload, applied to a Transaction.
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		ProfileDataResult playerProfile = ProfileController.Instance.playerProfile;
		try
		{
			dictionary.Add("playerLevel", ProfileController.Instance.playerProfile.level);
			dictionary.Add("cognitoID", CognitoIdManager.Instance.GetCognitoId());
			dictionary.Add("hardCurrency", playerProfile.diamonds);
			dictionary.Add("softCurrency", playerProfile.coins);
			dictionary.Add("userName", playerProfile.name);
			if (!string.IsNullOrEmpty(ProfileController.Instance.playerProfile.facebookID))
			{
				dictionary.Add("facebookId", ProfileController.Instance.playerProfile.facebookID);
			}
			else
			{
				dictionary.Add("facebookId", "NotSet");
			}
		}
		catch (Exception exception)
		{
			Debug.LogError(exception.Message);
		}
		foreach (KeyValuePair<string, object> item in dictionary)
		{
			transaction.AddParam(item.Key, item.Value);
		}
	}

	public void ReportDecisionPoint(DecisionPoint decisionPoint)
	{
		// The decision point string is the enum member's name, for example starterPack.
		Engagement engagement = new Engagement(decisionPoint.ToString());
		// A failure here leaves the engagement with only the parameters added so far. No
		// facebookId is added on this path.
		try
		{
			ProfileDataResult playerProfile = ProfileController.Instance.playerProfile;
			engagement.AddParam("playerLevel", ProfileController.Instance.playerProfile.level);
			engagement.AddParam("cognitoID", CognitoIdManager.Instance.GetCognitoId());
			engagement.AddParam("hardCurrency", playerProfile.diamonds);
			engagement.AddParam("softCurrency", playerProfile.coins);
			engagement.AddParam("userName", playerProfile.name);
		}
		catch (Exception exception)
		{
			Debug.LogError(exception.Message);
		}
		// The response is handled later through the success callback; errors are only logged.
		Singleton<DDNA>.Instance.RequestEngagement(engagement, delegate(Engagement response)
		{
			HandleEngagementResponse(response, decisionPoint);
		}, delegate(Exception exception)
		{
			Debug.LogError("Engage reported an error: " + exception.Message);
		});
	}

	public void HandleEngagementResponse(Engagement response, DecisionPoint decisionPoint)
	{
		Debug.Log(response.Raw);
		ImageMessage imageMessage = ImageMessage.Create(response);
		// When Create yields null, only the starter pack decision point reacts, through
		// OnEmptyImage.
		if (imageMessage != null)
		{
			// Handlers are attached before FetchResources. Once resources arrive, the starter pack
			// receives the message itself, and other points call Show here.
			imageMessage.OnDidReceiveResources += delegate
			{
				if (decisionPoint == DecisionPoint.starterPack)
				{
					starterPack.HandleEngagement(imageMessage);
				}
				else
				{
					imageMessage.Show();
				}
			};
			imageMessage.OnDismiss += delegate(ImageMessage.EventArgs obj)
			{
				Debug.Log("Image Message dismissed by " + obj.ID);
				AudioMgr.instance.PlayButtonSting();
			};
			imageMessage.OnAction += delegate(ImageMessage.EventArgs obj)
			{
				Debug.Log("Image Message actioned by " + obj.ID + " with command " + obj.ActionValue + " type " + obj.ActionType);
				// Only the vgp action value leads to a purchase; any other action is just logged.
				if (obj.ActionValue == "vgp")
				{
					HandleActionVGP(imageMessage.Parameters, decisionPoint);
				}
			};
			imageMessage.FetchResources();
		}
		else if (decisionPoint == DecisionPoint.starterPack)
		{
			starterPack.OnEmptyImage();
		}
	}

	private void HandleActionVGP(Dictionary<string, object> parameters, DecisionPoint decisionPoint)
	{
		// A message without an iapProduct parameter is ignored.
		if (parameters.ContainsKey("iapProduct"))
		{
			// For example, diamondsChest maps to diamonds.chest; a name that is not listed yields
			// null.
			string iapProductID = GetIapProductID(parameters["iapProduct"].ToString());
			UnityEngine.Purchasing.Product product = IAPController.GetProduct(iapProductID);
			IAPController.InitiatePurchaseFromDelta(iapProductID);
		}
	}

	/// <summary>
	/// Looks deltaID up in the singleton's map and returns null when the name is absent.
	/// </summary>
	public static string GetIapProductID(string deltaID)
	{
		if (instance.IapProductID.ContainsKey(deltaID))
		{
			return instance.IapProductID[deltaID];
		}
		return null;
	}
}
