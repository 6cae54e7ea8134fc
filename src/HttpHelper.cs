/*
 * Runs HTTP calls as coroutines on one lazily created MonoBehaviour that survives scene loads, and
 * reports each result through callbacks. The short overloads wrap one-argument callbacks into
 * two-argument actions and forward to the full Request or RequestUrl. Request puts a base path
 * built from ServerConnectionConfig, Application.version and AppConfig.appVersion in front of url,
 * while RequestUrl uses url as given. GET goes through WWW, while POST and DELETE go through
 * UnityHTTP.Request with the hashtable. When withLoaders is true, NotificationCenter is told when
 * each request is sent and when it comes back.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityHTTP;

public class HttpHelper : MonoBehaviour
{
    private static HttpHelper instance;

    public static HttpHelper Instance
    {
        get
        {
            // Created on first access, with DontDestroyOnLoad, so coroutines started here keep
            // running across scene changes.
            if (instance == null)
            {
                instance = new GameObject("http helper").AddComponent<HttpHelper>();
                DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }
    }

    /// <summary>
    /// The fail callback is wrapped to drop its parameter array, and parametersFail is passed as
    /// null.
    /// </summary>
    public void Request(Method method, string url, Action<string, object[]> successCallback, object[] parametersSuccess, Action<string> failCallback, bool withLoaders = true, Hashtable hash = null)
    {
        Action<string, object[]> action = (stringValue, parameters) => failCallback(stringValue);
        Request(method, url, successCallback, parametersSuccess, action, null, withLoaders, hash);
    }

    /// <summary>
    /// Both callbacks receive only the response text or error string, and both parameter arrays are
    /// passed as null.
    /// </summary>
    public void Request(Method method, string url, Action<string> successCallback, Action<string> failCallback, bool withLoaders = true, Hashtable hash = null)
    {
        Action<string, object[]> action1 = (stringValue, parameters) => successCallback(stringValue);
        Action<string, object[]> action2 = (stringValue, parameters) => failCallback(stringValue);
        Request(method, url, action1, null, action2, null, withLoaders, hash);
    }

    public void RequestUrl(Method method, string url, Action<string> successCallback, Action<string> failCallback, bool withLoaders = true, Hashtable hash = null)
    {
        Action<string, object[]> action1 = (stringValue, parameters) => successCallback(stringValue);
        Action<string, object[]> action2 = (stringValue, parameters) => failCallback(stringValue);
        RequestUrl(method, url, action1, null, action2, null, withLoaders, hash);
    }

    public void Request(Method method, string url, Action<string, object[]> successCallback, object[] parametersSuccess, Action<string, object[]> failCallback = null, object[] parametersFail = null, bool withLoaders = true, Hashtable hash = null)
    {
        // Defaulted so UnityHTTP.Request always gets a table; GET requests ignore it.
        if (hash == null)
        {
            hash = new Hashtable();
        }

        string path = string.Format("http://{0}:{1}/{2}/gs/{3}/", ServerConnectionConfig.ip, ServerConnectionConfig.port, Application.version, AppConfig.appVersion);

        Debug.Log("Requesting @\n" + path + url);

        if (method == Method.get)
        {
            // For GET the send notice is raised here, while for POST and DELETE it is raised
            // inside UnityHTTPCoroutine.
            if (withLoaders)
                NotificationCenter.Instance.OnServerRequestSend();
            StartCoroutine(WWWRequestCoroutine(new WWW(path + url), successCallback, parametersSuccess, failCallback, parametersFail, withLoaders));
        }
        else if (method == Method.post || method == Method.delete)
        {
            // The enum member name, for example "post", is passed as the HTTP verb.
            StartCoroutine(UnityHTTPCoroutine(new UnityHTTP.Request(method.ToString(), path + url, hash), successCallback, parametersSuccess, failCallback, parametersFail, withLoaders));
        }
        else
        {
            // For an unsupported method no coroutine starts and neither callback runs;
            // GiftController's unclickable field is set inactive and an error is logged.
            GiftController.Instance.UnclickableFieldSetActiveValue(false);
            Debug.LogError("wrong method");
        }
    }

    /// <summary>
    /// Same flow as Request, but url must already be a full address, because no base path is added.
    /// </summary>
    public void RequestUrl(Method method, string url, Action<string, object[]> successCallback, object[] parametersSuccess, Action<string, object[]> failCallback = null, object[] parametersFail = null, bool withLoaders = true, Hashtable hash = null)
    {
        if (hash == null)
        {
            hash = new Hashtable();
        }

        if (method == Method.get)
        {
            if (withLoaders)
                NotificationCenter.Instance.OnServerRequestSend();
            StartCoroutine(WWWRequestCoroutine(new WWW(url), successCallback, parametersSuccess, failCallback, parametersFail, withLoaders));
        }
        else if (method == Method.post || method == Method.delete)
        {
            StartCoroutine(UnityHTTPCoroutine(new UnityHTTP.Request(method.ToString(), url, hash), successCallback, parametersSuccess, failCallback, parametersFail, withLoaders));
        }
        else
        {
            GiftController.Instance.UnclickableFieldSetActiveValue(false);
            Debug.LogError("wrong method");
        }
    }

    /// <summary>
    /// Waits for the WWW download to finish, raises the received notice, then calls success with
    /// the body text if error is null or empty, and otherwise calls the fail callback if one was
    /// given.
    /// </summary>
    private IEnumerator WWWRequestCoroutine(WWW www, Action<string, object[]> successCallback, object[] parametersSuccess, Action<string, object[]> failCallback = null, object[] parametersFail = null, bool withLoaders = true)
    {
        yield return www;
        if (withLoaders)
            NotificationCenter.Instance.OnServerRequesRecived();
        if (string.IsNullOrEmpty(www.error))
        {
            successCallback(www.text, parametersSuccess);
        }
        else
        {
            if (failCallback != null)
            {
                failCallback(www.error.ToString(), parametersFail);
            }
        }
    }

    /// <summary>
    /// If Send throws, the exception is only logged and the loop below still polls the request.
    /// Success needs no exception, a response and a status from 200 to 299; for example, 204 counts
    /// as success and 404 goes to failure.
    /// </summary>
    private IEnumerator UnityHTTPCoroutine(UnityHTTP.Request request, Action<string, object[]> successCallback, object[] parametersSuccess, Action<string, object[]> failCallback = null, object[] parametersFail = null, bool withLoaders = true)
    {
        try
        {
            if (withLoaders)
                NotificationCenter.Instance.OnServerRequestSend();
            request.Send();
        }
        catch
        {
            Debug.LogError("Can't send");
        }
        // Polls once per frame until the request reports done.
        while (!request.isDone)
        {
            yield return null;
        }
        if (withLoaders)
            NotificationCenter.Instance.OnServerRequesRecived();
        if (request.exception == null && request.response != null && request.response.status >= 200 && request.response.status < 300)
        {
            successCallback(request.response.Text, parametersSuccess);
        }
        else if (failCallback != null)
        {
            // Error text priority: the exception message, then the status code such as "500", then
            // "no response".
            string error = request.exception != null ? request.exception.Message : (request.response != null ? request.response.status.ToString() : "no response");
            failCallback(error, parametersFail);
        }
    }

}
