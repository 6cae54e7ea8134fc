/*
 * Drives login startup: a ServerSelector picks the server, its callback asks StatusChecker for
 * status with AssetBundleRequest as the next step, and the bundle list for this app version is
 * then fetched. The reply is stored in AssetBundleConfig, handed to AssetBundleActions, and each
 * bundle is downloaded in turn. LoadCoroutine writes the real fill, and showProgressBar eases the
 * shown bar toward it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Newtonsoft.Json;

public class LoginSceneLoader : MonoBehaviour
{
	public Transform loadingPanel;
	public Transform loader;

	[SerializeField]
	private GainReward coinPrefab;
	[SerializeField]
	private GainReward diamondPrefab;
	[SerializeField]
	private GainReward energyPrefab;
	[SerializeField]
	private GainReward keyPrefab;

	public LobbyAPI lobby;
	private Image loaderIMG;

	private float realLoaderFillAmount;
	private float prevRealLoaderFillAmount;
	private float shownLoaderFillAmount;

	private float barProgress;

	private bool forceIosBundles = true;

	private bool popupOpen = false;

	private string acceptUsingDataKey = "acceptUsingDataKey";

	void Start()
	{
		loaderIMG = loader.GetComponent<Image>();
		var serverSelector = new GameObject("ServerSelector");
		serverSelector.AddComponent<ServerSelector>().SelectServer(RequestStatus);

		NotificationCenter.Instance.ConfigDownloaded += PlayerLatencyManger.Initiialize;

		StartCoroutine(LoadSystems());
		ParticelPollingSystem.Insatnce.Init(coinPrefab, diamondPrefab, energyPrefab, keyPrefab);
	}

	IEnumerator LoadSystems()
	{
		Debug.Log("load systems");
		// Polls every frame until ServerSelector has set the address, so the config download
		// starts only after that.
		while (!ServerSelector.serverSet)
		{
			yield return null;
		}

		CardUpgradeController.Instance.DownloadConfig();
	}

	void RequestStatus()
	{
		StatusChecker.Instance.CheckStatus(AssetBundleRequest);
	}

	public void RetryLoadingAssets()
	{
		AssetBundleRequest();
	}

	void AssetBundleResponseReceived(string response)
	{
		Debug.Log("AssetBundleResponseReceived: " + response);
		try
		{
			// If parsing fails, only a log is written, and the lines below still run with whatever
			// response holds.
			AssetBundleConfig.response = JsonConvert.DeserializeObject<AssetBundleResponses>(new JSONObject(response).ToString());
		}
		catch (Exception e)
		{
			Debug.Log("Json deserialization failed: " + e.Message);
		}
		AssetBundleActions.Instance.SetBundlesData(AssetBundleConfig.response.data);
		LoadAllAssets(AssetBundleConfig.response.data);
	}

	void AssetBundleResponseNotReceived(string error)
	{
		Debug.Log("Assetbundle request failed " + error);
		NotificationCenter.Instance.OnShowNotification("Failed to load Asset Bundles");
	}

	void AssetBundleRequest()
	{
		var cdnPlatformName = "android";

		var requiresSmallAtlases = DeviceLookUp.DoesCurrentDeviceRequireSmallAssetBundle();
		// The route has the form asset-bundles/android/<app version>/hd, so version 1.2 gives
		// asset-bundles/android/1.2/hd.
		var route = string.Format("asset-bundles/{0}/{1}/{2}", cdnPlatformName, Application.version, "hd");
		HttpHelper.Instance.Request(Method.get, route, AssetBundleResponseReceived, AssetBundleResponseNotReceived);
	}

	private void LoadAllAssets(AssetBundleResponse[] responses)
	{
		loadingPanel.gameObject.SetActive(true);
		StartCoroutine(showProgressBar());
		StartCoroutine(LoadCoroutine(responses));

	}
	public IEnumerator LoadCoroutine(AssetBundleResponse[] responses)
	{
		// Bundles are fetched one at a time: each iteration waits until the callback clears wait.
		float count = responses.Length;
		float i = 0;
		loader.GetComponent<Image>().fillAmount = 0;
		foreach (var res in responses)
		{
			string name = res.name;
			int version = int.Parse(res.version);
			if(res.label != null) {
				NotificationCenter.Instance.OnShowNotification(res.label);
			}

			bool wait = true;
			// The shared bundle is skipped once SharedGraphics.shared is set. Every other bundle
			// is requested.
			if (!name.Contains("sharedbundle") || SharedGraphics.shared == null)

			{
				AssetBundleActions.Instance.RequestForAssetBundle(name, version, (response) =>
				{
					if (!string.IsNullOrEmpty(response.error))
					{
						Debug.Log("Can't load " + name + " " + response.error);
						NotificationCenter.Instance.OnShowNotification("Error: bundle " + name + " cannot be loaded");
						wait = false;
					}
					else
					{
						i++;
						// Fill grows past 1: with 10 bundles it reaches 1.0 after 7 successes and
						// about 1.43 after all 10. Failed loads add nothing.
						realLoaderFillAmount = (i / (count * .7f));
						wait = false;
						if (name.Contains("sharedbundle") && SharedGraphics.shared == null)
						{
							var atlas = (UnityEngine.U2D.SpriteAtlas)response.assetBundle.LoadAsset("sharedUI", typeof(UnityEngine.U2D.SpriteAtlas));
							SharedGraphics.shared = atlas;
						}
						else
						{
							// Other bundles are unloaded at once, and only their cached copy
							// remains for later LoadFromCacheOrDownload calls.
							response.assetBundle.Unload(true);
						}
					}
				});
			}
			else
			{
				wait = false;
			}
			while (wait)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		loadingPanel.gameObject.SetActive(false);
		NotificationCenter.Instance.OnBundlesLoadedEvent();
	}

	IEnumerator showProgressBar()
	{
		// The Lerp factor grows by 0.01 each frame and restarts at 0 whenever the target changes
		// or is reached. The loop ends only when the shown fill reaches 1.5.
		while (shownLoaderFillAmount < 1.5f)
		{
			if (prevRealLoaderFillAmount != realLoaderFillAmount)
			{
				barProgress = 0;
			}

			shownLoaderFillAmount = Mathf.Lerp(shownLoaderFillAmount, realLoaderFillAmount, barProgress);
			barProgress += 0.01f;
			loaderIMG.fillAmount = shownLoaderFillAmount;
			if (shownLoaderFillAmount == realLoaderFillAmount)
			{
				barProgress = 0;
			}

			prevRealLoaderFillAmount = realLoaderFillAmount;

			yield return new WaitForEndOfFrame();
		}
	}

	public void CheckForShowingDataPopup()
	{
		if (!AssetBundleActions.Instance.AreAllAssetsCashed())
		{
			// Deleting the key whenever anything is uncached makes acceptance be asked again
			// before each new download.
			PlayerPrefs.DeleteKey(acceptUsingDataKey);
			ShowDataAcceptPopup();
		}
		else if (!PlayerPrefs.HasKey(acceptUsingDataKey))
		{
			ShowDataAcceptPopup();
		}
	}

	void ShowDataAcceptPopup()
	{
	}
}

/// <summary>
/// Holds the shared UI atlas. LoadCoroutine fills it once and skips the shared bundle after that.
/// </summary>
public class SharedGraphics
{
	public static UnityEngine.U2D.SpriteAtlas shared;
}
