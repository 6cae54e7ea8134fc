/*
 * Requests the app's status by platform and version, parses the JSON reply into StatusData, and
 * acts on it. An active maintenance window or a version marked force shows a popup whose button
 * opens the store address sent by the server. The caller's completion callback runs only when
 * neither applies. StatusChecker is a lazily created singleton, and the latest parsed data is kept
 * in the static lastStatus.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class MaintenanceStatus
{
	public string status;
	/// <summary>
	/// from and to are compared with the current UTC timestamp; a window counts as active only
	/// strictly between them.
	/// </summary>
	public int from;
	public int to;
	public string message;
	public string button;
}

public class StatusChecker
{
	static StatusChecker() { }

	private static StatusChecker instance;
	public string storeURL = string.Empty;

	public static StatusChecker Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new StatusChecker();
			}
			return instance;
		}
	}

	private Action onMaintenanceCheckFinished;
	private float retryDownloadDelay = 15;
	public static StatusData lastStatus;

	public void CheckStatus(Action onMaintenanceCheckFinished = null)
	{
		var os = "ios" ;

		var path = $"status/{os}/{Application.version}";
		HttpHelper.Instance.Request(Method.get, path, DownloadSuccessfull, DownloadFailed);
		this.onMaintenanceCheckFinished = onMaintenanceCheckFinished;
	}


	/// <summary>
	/// Any failure repeats the same request with the same callback, without waiting.
	/// </summary>
	private void DownloadFailed(string response)
	{
		CheckStatus(onMaintenanceCheckFinished);
	}

	private void DownloadSuccessfull(string message)
	{
		// A reply that cannot be parsed is logged, and nothing else happens for it, so the
		// callback does not run.
		StatusResponse statusResponse = null;
		try
		{
			statusResponse = JsonConvert.DeserializeObject<StatusResponse>(message);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}

		if (statusResponse != null)
		{
			lastStatus = statusResponse.data;
			bool maintenanceStatus = false;
			
			int timestamp = TimeHelper.GetCurrentUtcTimeStamp();
			// Only the first active window found raises a popup.
			for (int i = 0; i < statusResponse.data.maintenance.Length; i++)
			{
				if (statusResponse.data.maintenance[i].@from < timestamp && statusResponse.data.maintenance[i].to > timestamp)
				{
					// The server's message is used as the fallback when the key has no
					// translation.
					MNPopup popup = new MNPopup("Info", Localization.GetLocalizedString("Shared/game_update", statusResponse.data.maintenance[i].message));
					storeURL = statusResponse.data.maintenance[i].button;
					popup.AddAction(Localization.GetLocalizedString("Shared/update_button", "Update"),
						TryAgain);
					popup.Show();
					maintenanceStatus = true;
					break;
				}
			}
			

			var forceUpdate = false;

			for (int i = 0; i < statusResponse.data.versions.Length; i++)
			{
				if (statusResponse.data.versions[i].force == true)
				{
					storeURL = statusResponse.data.versions[i].button;
					forceUpdate = true;
					break;
				}
			}

			// With an empty versions list neither update path runs; a list with no forced entry
			// only logs.
			if (statusResponse.data.versions.Length > 0)
			{
				if (forceUpdate == true)
					ForceUpdateGame();
				else
					OptionalGameUpdate();
			}

			// The callback is withheld while a blocking popup is shown, for example during active
			// maintenance or when a forced version is present.
			if (maintenanceStatus == false && forceUpdate == false)
			{
				onMaintenanceCheckFinished?.Invoke();
			}
		}
	}

	private void TryAgain()
	{
		Application.OpenURL(storeURL);
	}
	
	private void OptionalGameUpdate()
	{
		Debug.Log("UpdateGame");
	}

	private void ForceUpdateGame()
	{
		MNPopup popup = new MNPopup("Game outdated", "Please update your game.");
		popup.AddAction("Retry", TryAgain);
		popup.Show();
	}
}

public class StatusData
{
	public string cdnPrefix;
	public MaintenanceStatus[] maintenance;
	public AssetBundleStatus assetBundle;
	public StatusVersion[] versions;
}

public class StatusVersion
{
	public string platform;
	public string version;
	public string description;
	public bool force;
	public string button;
}
