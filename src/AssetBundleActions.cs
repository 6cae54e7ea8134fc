/*
Handles AssetBundle caching, version checking
*/
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Scene-wide singleton that keeps a name-to-record map of asset bundles and loads them through
/// Unity's version-keyed cache. Other scripts reach it through Instance.
/// </summary>
public class AssetBundleActions : MonoBehaviour
{
	public static AssetBundleActions Instance;
	/// <summary>
	/// This map is static, so the bundle records survive when Awake runs again on a new instance.
	/// Keys are bundle names.
	/// </summary>
	static Dictionary<string, AssetBundleResponse> bundles;

	void Awake()
	{
		Instance = this;
		if (bundles == null)
		{
			bundles = new Dictionary<string, AssetBundleResponse>();
		}
		// When this dev flag is set, every cached bundle is dropped, so each later request
		// downloads again.
		if (DevFlags.ignoreAssetBundleCache)
		{
			Caching.ClearCache();
			Debug.Log("Cache cleared");
		}
	}

	/// <summary>
	/// Inserts or replaces by name: a later record with the same name overwrites the earlier one. A
	/// null array leaves the map unchanged.
	/// </summary>
	public void SetBundlesData(AssetBundleResponse[] bundleResponses)
	{
		// First set the bundles
		if (bundleResponses != null)
		{
			for (int i = 0; i < bundleResponses.Length; i++)
			{
				if (!bundles.ContainsKey(bundleResponses[i].name))
				{
					bundles.Add(bundleResponses[i].name, bundleResponses[i]);
				}
				else
				{
					bundles[bundleResponses[i].name] = bundleResponses[i];
				}
			}
		}
	}

	/// <summary>
	/// For an unknown name the version stays 0, and the overload below then logs the bundle as
	/// missing instead of loading it.
	/// </summary>
	public void RequestForAssetBundle(string bundleName, Action<WWW> assetCallback)
	{
		int cachedVersion = 0;
		if (bundles.ContainsKey(bundleName))
		{
			cachedVersion = int.Parse(bundles[bundleName].version);
		}
		RequestForAssetBundle(bundleName, cachedVersion, assetCallback);
	}

	/// <summary>
	/// A CDN prefix longer than one character wins. Otherwise the base is domain/bucket, so domain
	/// "d" and bucket "b" give "d/b". This needs StatusChecker to already hold a last status.
	/// </summary>
	private string GetBaseUrlForAssetBundle()
	{
		AssetBundleStatus s = StatusChecker.lastStatus.assetBundle;
		string cdnPrefix = StatusChecker.lastStatus.cdnPrefix;
		return
			cdnPrefix.Length > 1 ? cdnPrefix : string.Format("{0}/{1}", s.domain, s.bucket);
	}

	public void RequestForAssetBundle(string bundleName, int version, Action<WWW> assetCallback)
	{
		if (bundles != null && bundles.ContainsKey(bundleName))
		{
			// The path is appended with no separator, and the https scheme is added later in
			// RequestCoroutine.
			string url = string.Format("{0}{1}", GetBaseUrlForAssetBundle(), bundles[bundleName].path);
			StartCoroutine(RequestCoroutine(url, version, assetCallback));
		}
		else
		{
			Debug.LogError("BUNDLE: " + bundleName + " IS MISSING!");
		}
	}

	public IEnumerator RequestCoroutine(string url, int version, Action<WWW> assetCallback)
	{
		// Only the first version requested for a URL is recorded; later requests with another
		// version leave it as it is.
		if (!AssetBundleVersionConfig.versions.ContainsKey(url))
		{
			AssetBundleVersionConfig.versions.Add(url, version);
		}
		if (!Caching.ready) { yield return null; }
		// Uses the cached copy when this exact version is stored, and otherwise downloads it and
		// caches it under that version.
		WWW www = WWW.LoadFromCacheOrDownload(string.Format("https://{0}", url), version);
		yield return www;

		var ab = www.assetBundle;
		// The callback gets the WWW on success and on failure alike, so each caller must check its
		// error itself.
		assetCallback(www);
	}

	private List<Url_Version> GetUrl_VersionsForAllAssetes()
	{
		List<Url_Version> urlVersions = new List<Url_Version>();
		string urlBase = GetBaseUrlForAssetBundle();
		Url_Version urlVersion;
		List<string> keys = new List<string>(bundles.Keys);
		foreach (string key in keys)
		{
			urlVersion = new Url_Version();

			urlVersion.url = string.Format("{0}{1}", urlBase, bundles[key].path);
			// Version strings must be integers, because int.Parse throws on anything else.
			urlVersion.version = int.Parse(bundles[key].version);

			urlVersions.Add(urlVersion);
		}
		return urlVersions;
	}

	public bool IsAssetCashed(string url, int version)
	{
		return Caching.IsVersionCached(string.Format("https://{0}", url), version);
	}

	/// <summary>
	/// Returns true only when the current version of every known bundle is cached. With no bundles
	/// it returns true.
	/// </summary>
	public bool AreAllAssetsCashed()
	{
		List<Url_Version> urlVersions = GetUrl_VersionsForAllAssetes();
		bool isOk = true;
		foreach (var v in urlVersions)
		{
			isOk = isOk && IsAssetCashed(v.url, v.version);
		}
		return isOk;
	}

	/// <summary>
	/// Sums the downloadsize of uncached bundles, pairing keys[i] with urlVersions[i] by position.
	/// Sizes that fail to parse count as 0, so uncached sizes "1.5" and "2" give 3.5.
	/// </summary>
	public float GetAmoutOfMBToDownload()
	{
		float amoutOfMBToDownload = 0.0f;
		List<Url_Version> urlVersions = GetUrl_VersionsForAllAssetes();
		List<string> keys = new List<string>(bundles.Keys);
		if (keys.Count == urlVersions.Count)
		{
			for (int i = 0; i < keys.Count; i++)
			{
				if (!IsAssetCashed(urlVersions[i].url, urlVersions[i].version))
				{
					float potentialSize = 0.0f;
					float.TryParse(bundles[keys[i]].downloadsize, out potentialSize);
					amoutOfMBToDownload += potentialSize;
				}
			}
		}
		return amoutOfMBToDownload;
	}
}
