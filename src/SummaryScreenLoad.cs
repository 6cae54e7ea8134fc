/*
 * Loads the summary UI atlas into SummaryGraphicsConfig, from Resources in the editor and from the
 * "summaryui" bundle elsewhere. It then advances the loader by the one step it set up. The bundle
 * is kept so OnDestroy can unload it outside the editor.
 */
using UnityEngine;

public class SummaryScreenLoad : MonoBehaviour
{
	private AssetBundle uiBundle;
	private bool uiReady;

	void Start()
	{
		NotificationCenter.Instance.OnInitializeLoader(1f);
		if (Application.isEditor)
		{
			LoadUIEditor();
		}
		else
		{
			LoadUI();
		}
	}

	void OnDestroy()
	{
		// In the editor no bundle is loaded, so unloading is skipped there.
		if (!Application.isEditor)
			uiBundle.Unload(true);
	}

	private void NotifyUI()
	{
		NotificationCenter.Instance.OnLoaderNextStep();
		NotificationCenter.Instance.OnSummaryGraphicsLoaded();
	}

	public void LoadUIEditor()
	{
		UnityEngine.U2D.SpriteAtlas atlas = (UnityEngine.U2D.SpriteAtlas)Resources.Load("SummaryUI\\SummaryUIAtlas", typeof(UnityEngine.U2D.SpriteAtlas));
		SummaryGraphicsConfig.ui = atlas;
		uiReady = true;
		NotifyUI();
		Debug.Log("UI loaded successfully (from resources)");
	}

	public void LoadUI()
	{
		string gameplayUIBundleId = "summaryui";
		AssetBundleActions.Instance.RequestForAssetBundle(gameplayUIBundleId, (www) =>
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError(www.error);
				// A failed download still notifies, so the loader completes even without the
				// atlas.
				NotifyUI();
			}
			else
			{
				Debug.Log("[SUMMARY LOAD] UI loaded successfully");
				var r = www.assetBundle;
				uiBundle = r;
				Debug.Log("[SUMMARY LOAD] " + string.Join(", ", r.GetAllAssetNames()));
				GetUI();
				uiReady = true;
				NotifyUI();
			}
		});

	}
	public void GetUI()
	{
		UnityEngine.U2D.SpriteAtlas atlas = (UnityEngine.U2D.SpriteAtlas)uiBundle.LoadAsset("SummaryUIAtlas", typeof(UnityEngine.U2D.SpriteAtlas));
		SummaryGraphicsConfig.ui = atlas;
		Debug.Log("[SUMMARY LOAD] atlas count " + atlas.spriteCount);
	}
}
