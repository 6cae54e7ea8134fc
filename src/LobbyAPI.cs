/*
 * Runs HTTP requests for the lobby and reports each outcome through a success or a failure
 * callback. WWW and UnityHTTP requests run as coroutines on this component. PostRequest sends a
 * post through UnityHTTP's own completion callback instead. On Start the component becomes
 * ProfileController's lobbyApi, destroying the previous one and persisting across scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbyAPI : MonoBehaviour
{
	public delegate void OnSucces(string succesResponse);

	public delegate void OnFailure(string failureMessage);

	private void Start()
	{
		if (ProfileController.Instance.lobbyApi != this)
		{
			UnityEngine.Object.Destroy(ProfileController.Instance.lobbyApi.gameObject);
			ProfileController.Instance.lobbyApi = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
	}

	public void UnityHTTPRequest(UnityHTTP.Request request, Action<UnityHTTP.Response> callback, Action<UnityHTTP.Response> failCallback)
	{
		StartCoroutine(UnityHTTPCoroutine(request, callback, failCallback));
	}

	public void WWWRequest(WWW www, Action<WWW> callback, Action<WWW> failCallback)
	{
		StartCoroutine(WWWRequestCoroutine(www, callback, failCallback));
	}

	public void PostRequest(string path, Hashtable hash, Action<string> callback, Action<string> failCallback)
	{
		UnityHTTP.Request postRequest = new UnityHTTP.Request("post", path, hash);
		postRequest.Send(delegate(UnityHTTP.Request request)
		{
			// A null response object counts as a failure, and the request exception's message is
			// reported.
			if (request.response.Object == null)
			{
				failCallback(request.exception.Message);
			}
			else
			{
				Debug.Log("Post data received");
				callback(request.response.Text);
			}
		});
	}

	private IEnumerator WWWRequestCoroutine(WWW www, Action<WWW> callback, Action<WWW> failCallback)
	{
		Debug.Log("Request start");
		yield return www;
		Debug.Log("Request received");
		// A null or empty error string counts as success.
		if (string.IsNullOrEmpty(www.error))
		{
			string text = www.text;
			Debug.Log("WWW request done ");
			callback(www);
		}
		else
		{
			Debug.Log("WWW request failed " + www.error);
			failCallback(www);
		}
	}

	private IEnumerator UnityHTTPCoroutine(UnityHTTP.Request request, Action<UnityHTTP.Response> callback, Action<UnityHTTP.Response> failCallback)
	{
		// A send that throws is only logged, and the loop below still waits on isDone.
		try
		{
			request.Send();
		}
		catch
		{
			Debug.Log("Can't send");
		}
		while (!request.isDone)
		{
			yield return null;
		}
		// Any exception from the logging or from inside the success callback passes the same
		// response to failCallback.
		try
		{
			Debug.Log("Received response: " + request.response.message);
			callback(request.response);
		}
		catch (Exception e)
		{
			Debug.Log("UnityHTTP failed: " + request.exception + " " + e);
			failCallback(request.response);
		}
	}
}
