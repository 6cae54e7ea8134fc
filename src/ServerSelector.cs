/*
 * Fetches a JSON config for the current app version and connection type and stores the game
 * service host and port. It then calls the callback given to SelectServer. A failed request starts
 * the coroutine again at once, repeating until a fetch succeeds.
 */
using UnityEngine;
using System.Collections;
using System;
using Newtonsoft.Json;

public class ServerSelector : MonoBehaviour 
{
	/// <summary>
	/// LoginSceneLoader polls this flag, and only SetServerIpAndPort sets it.
	/// </summary>
	public static bool serverSet = false;

	static string ip;
	static int port;

	Action onServerSelected;

	public void SelectServer(Action onServerSelected)
	{
		this.onServerSelected = onServerSelected;
		StartCoroutine(RequestConfig());
	}

	IEnumerator RequestConfig()
	{
		// The connection type enum appears in the file name as its integer value.
		string url = 
			string.Format("https://mf-config.example/{0}/config-{1}.json",
				Application.version,
				(int)DevFlags.connectionType);

		WWW www = new WWW(url);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			ServerIpConfig config = JsonConvert.DeserializeObject<ServerIpConfig>(www.text);

			ip = config.gameService.host;
			port = config.gameService.port;

			SetServerIpAndPort();

			// we have set ips, so we can trigger continueing the splash screen
			if (onServerSelected != null)
			{
				onServerSelected();
			}
		}
		else
		{
			Debug.LogError(www.error.ToString());
			StartCoroutine(RequestConfig());
		}
	}

	public static void SetServerIpAndPort()
	{
		// The same host and port go into both the general and the game-service fields.
		ServerConnectionConfig.ip = ip;
		ServerConnectionConfig.port = port;

		ServerConnectionConfig.gameserviceip = ip;
		ServerConnectionConfig.gameserviceport = port;

		serverSet = true;
	}
}

public class ServerIpConfig
{
	public GameService gameService;
}

public class GameService
{
	public string host;
	public int port;
}
