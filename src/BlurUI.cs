/*
 * Drives a full-screen dim panel and a separate request loader overlay in response to
 * NotificationCenter events. Start caches components and subscribes the handlers, and OnDestroy
 * removes each of them. The dim panel is animated by triggers and blocks input through its Image
 * raycast target until shortly after undarkening. The loader is opened when a server request is
 * sent, becomes visible after one second, closes when a response arrives, and gives way to a
 * timeout popup after thirty seconds. The inShop flag decides which timeout popup appears.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BlurUI : MonoBehaviour
{
	/// <summary>
	/// Only WelcomeScene and GameplayScene activate the dim panel on load. In WelcomeScene the
	/// search panel also starts hidden, and its first TextMeshProUGUI child is cached as the
	/// loading text.
	/// </summary>
	private void Awake()
	{
		if (SceneManager.GetActiveScene().name == "WelcomeScene" || SceneManager.GetActiveScene().name == "GameplayScene")
		{
			this.blurPanel.gameObject.SetActive(true);
		}
		if (SceneManager.GetActiveScene().name == "WelcomeScene" && this.searchOpponetBlurPanel != null)
		{
			this.searchOpponetBlurPanel.SetActive(false);
			this.loadingText = this.searchOpponetBlurPanel.GetComponentInChildren<TextMeshProUGUI>();
		}
	}

	private void Start()
	{
		this.blurPanelImage = this.blurPanel.gameObject.GetComponent<Image>();
		this.blurPanelAnimator = this.blurPanel.gameObject.GetComponent<Animator>();
		if (this.loaderPanleImage != null)
		{
			this.loaderPanelAnimator = this.loaderPanleImage.gameObject.GetComponent<Animator>();
		}
		NotificationCenter.Instance.HidePopupMenuEvent += this.HideBlur;
		NotificationCenter.Instance.GameEnding += this.InvokeDarkenScreen;
		NotificationCenter.Instance.ShowBg += this.SlightDarken;
		NotificationCenter.Instance.HideBG += this.SlightUndarken;
		NotificationCenter.Instance.DarkenScreen += this.DarkenScreen;
		NotificationCenter.Instance.UndarkenScreen += this.UnDarkenScreen;
		NotificationCenter.Instance.NextSceneTransition += this.DarkenScreen;
		NotificationCenter.Instance.SummaryGraphicsLoadedEvent += this.UnDarkenScreen;
		BlurUI.UndarkenAferLoading += this.TryUnDarkenOnLoading;
		NotificationCenter.Instance.ServerRequesSend += this.OpenLoader;
		NotificationCenter.Instance.DisplayLoaderInstant += this.OpenLoaderInstant;
		NotificationCenter.Instance.ServerRequesRecived += this.CloseLoader;
		this.siblingIndex = this.blurPanel.GetSiblingIndex();
		this.LoadingIconPos = this.blurPanel.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
		NotificationCenter.Instance.ShopPurchaseStart += this.ShopPurchaseStart;
		NotificationCenter.Instance.ShopPurchaseEnd += this.ShopPurchaseEnd;
		NotificationCenter.Instance.LoaderDisplayOn += this.LoadersDisplayOn;
		NotificationCenter.Instance.LoaderDisplayOff += this.LoadersDisplayOff;
		this.setupTimeOutPopup();
	}

	public void SlightDarken()
	{
		Debug.Log("Slight darken");
		this.blurPanel.gameObject.SetActive(true);
		this.blurPanelAnimator.SetTrigger("SlightDarken");
		this.blurPanelImage.raycastTarget = true;
	}

	public void SlightUndarken()
	{
		Debug.Log("Slight undarken");
		this.blurPanel.gameObject.SetActive(true);
		this.blurPanelAnimator.SetTrigger("SlightUndarken");
	}

	private void UndarkenAfterDelay()
	{
	}

	private IEnumerator WaitForUnlock()
	{
		yield return new WaitForSeconds(0.5f);
		this.blurPanelImage.raycastTarget = false;
		yield break;
	}

	public void Hide()
	{
		this.UnDarkenScreen();
	}

	private void UnDarkenScreen()
	{
		// The UnDarken trigger leaves the panel catching clicks for another 0.5 s through
		// DisableRayCast, so input stays blocked while the fade plays.
		this.blurPanel.gameObject.SetActive(true);
		this.blurPanelAnimator.SetTrigger("UnDarken");
		Debug.Log("Undarken");
		base.StartCoroutine(this.DisableRayCast());
	}

	private IEnumerator DisableRayCast()
	{
		yield return new WaitForSeconds(0.5f);
		this.blurPanelImage.raycastTarget = false;
		yield break;
	}

	private void DarkenScreen()
	{
		Debug.Log("Darken");
		// Moving the panel to last sibling draws it above every sibling under the same parent
		// before the Darken animation starts.
		this.blurPanel.SetAsLastSibling();
		this.blurPanel.gameObject.SetActive(true);
		this.blurPanelAnimator.SetTrigger("Darken");
	}

	public void ForceDarkenScreen()
	{
		this.blurPanel.SetAsLastSibling();
		this.blurPanel.gameObject.SetActive(true);
		// Plays the Darkened state directly, skipping the Darken transition, so the screen is dark
		// at once.
		this.blurPanelAnimator.Play("Darkened");
	}

	private void ShowLoadingDescriptionText()
	{
		this.searchOpponetBlurPanel.SetActive(true);
		this.loadingText.text = "Searching for opponents...";
	}

	private void InvokeDarkenScreen()
	{
		// Invoke looks the method up by name, so renaming DarkenScreen breaks this one-second
		// delayed call without a compile error.
		base.Invoke("DarkenScreen", 1f);
	}

	private void HideBlur()
	{
		this.blurPanelImage.raycastTarget = true;
		// The Hide trigger fires only while no winner is recorded in the gameplay config. The
		// raycast target is enabled in either case.
		if (MainConfig.Instance.gameplayConf.winner == string.Empty)
		{
			this.blurPanelAnimator.SetTrigger("Hide");
		}
	}

	private void TryUnDarkenOnLoading()
	{
		// Undarkens only once both settings and profile report loaded. If either is still pending,
		// the call does nothing.
		if (MainSettingsLoader.areSettingsLoaded && ProfileController.Instance.profileLoaded)
		{
			this.UnDarkenScreen();
		}
	}

	public void OnClicked()
	{
		// Outside WelcomeScene a background click raises the hide-popup event. In TutorialScene it
		// additionally raises BgClicked.
		if (SceneManager.GetActiveScene().name != "WelcomeScene")
		{
			NotificationCenter.Instance.OnHidePopupMenuEvent();
		}
		if (SceneManager.GetActiveScene().name == "TutorialScene")
		{
			Debug.Log("dedad");
			NotificationCenter.Instance.OnBgClicked();
		}
	}

	/// <summary>
	/// With true, the icon is hidden and the loader panel is shown fully transparent but catching
	/// raycasts, which blocks input without any visible loader. With false, the icon shows and the
	/// panel is hidden with alpha 1.
	/// </summary>
	private void setUnClicableBackGround(bool value)
	{
		if (this.loaderPanleImage != null && this.loadingIconRectTransform != null)
		{
			try
			{
				this.loadingIconRectTransform.gameObject.SetActive(!value);
				this.loaderPanleImage.gameObject.SetActive(value);
				this.loaderPanleImage.color = new Color(1f, 1f, 1f, (float)((!value) ? 1 : 0));
				this.loaderPanleImage.raycastTarget = value;
			}
			catch (Exception ex)
			{
				Debug.LogError("[Loader] setUnClicableBackGround " + ex.Message);
			}
		}
	}

	private void ShopPurchaseStart()
	{
		this.inShop = true;
	}

	private void ShopPurchaseEnd()
	{
		this.inShop = false;
		// Finishing a purchase turns loaders back on globally, undoing an earlier
		// LoadersDisplayOff.
		NotificationCenter.Instance.ShowLoaders = true;
	}

	private void LoadersDisplayOff()
	{
		// Remembers whether the loader was visible, so LoadersDisplayOn reopens it only in that
		// case.
		this.wasLoaderActive = this.loaderPanleImage.gameObject.activeSelf;
		NotificationCenter.Instance.ShowLoaders = false;
		this.LoaderClosingSetup();
	}

	private void LoadersDisplayOn()
	{
		NotificationCenter.Instance.ShowLoaders = true;
		if (this.wasLoaderActive)
		{
			this.LoaderOpenSetup();
		}
	}

	private void OpenLoader()
	{
		if (SceneManager.GetActiveScene().name != "LoginScene")
		{
			Debug.Log("Otwieram okno Loadera");
			// Input is blocked immediately, but the visible loader appears only after one second
			// and the timeout fires after thirty. CloseLoader cancels both by name, so a response
			// within a second never shows the loader.
			this.setUnClicableBackGround(true);
			base.Invoke("LoaderOpenSetup", 1f);
			base.Invoke("TimeOutLoaderClose", 30f);
		}
	}

	private void OpenLoaderInstant()
	{
		if (SceneManager.GetActiveScene().name != "LoginScene")
		{
			this.setUnClicableBackGround(true);
			// Works like OpenLoader, but the visible loader is shown at once and only the
			// thirty-second timeout is scheduled.
			this.LoaderOpenSetup();
			base.Invoke("TimeOutLoaderClose", 30f);
		}
	}

	private void LoaderOpenSetup()
	{
		try
		{
			if (this.loaderPanleImage != null && this.loadingIconRectTransform != null)
			{
				this.loadingIconRectTransform.gameObject.SetActive(true);
				this.loaderPanleImage.gameObject.SetActive(true);
				// Centres the icon at 1.5x scale and moves the panel to last sibling so it covers
				// the other UI under its parent.
				this.loadingIconRectTransform.anchoredPosition = new Vector2(0f, 0f);
				this.loadingIconRectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
				this.loaderPanelAnimator.SetTrigger("SlightDarken");
				this.loaderPanleImage.raycastTarget = true;
				this.loaderPanleImage.gameObject.transform.SetAsLastSibling();
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("[Loader] LoaderOpenSetup() " + ex.Message);
		}
	}

	private void CloseLoader()
	{
		if (SceneManager.GetActiveScene().name != "LoginScene")
		{
			// These names must match the strings passed to Invoke in OpenLoader and
			// OpenLoaderInstant.
			base.CancelInvoke("LoaderOpenSetup");
			base.CancelInvoke("TimeOutLoaderClose");
			this.LoaderClosingSetup();
			Debug.Log("Zamykam okno loadera");
		}
	}

	private void LoaderClosingSetup()
	{
		try
		{
			if (this.loaderPanleImage != null)
			{
				this.loaderPanleImage.gameObject.SetActive(false);
				this.loaderPanleImage.raycastTarget = false;
				this.loaderPanleImage.color = new Color(1f, 1f, 1f, 0f);
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("[Loader] LoaderClosingSetup() " + ex.Message);
		}
	}

	private void TimeOutLoaderClose()
	{
		// The flag is set before either popup path. In the shop, the instance made by
		// setupTimeOutPopup is shown and a sibling named SimplePopup(Clone) is hidden. Elsewhere a
		// native MNPopup reports the lost connection.
		NotificationCenter.Instance.LoaderTimeoutPurchaseShow = true;
		if (this.inShop)
		{
			this.timeOutPopupInstance.SetActive(true);
			this.blurPanel.parent.Find("SimplePopup(Clone)").gameObject.SetActive(false);
		}
		else
		{
			string title = Localization.GetLocalizedString("Default/connection_1", "Connection lost");
			string message = Localization.GetLocalizedString("Default/connection_3", "No response from server, check your connection");
			MNPopup mnpopup = new MNPopup(title, message);
			string okLabel = Localization.GetLocalizedString("Default/OK", "OK");
			mnpopup.AddAction(okLabel, delegate()
			{
				this.LoaderClosingSetup();
			});
			mnpopup.AddDismissListener(delegate()
			{
				Debug.Log("Listener dismissed");
			});
			mnpopup.Show();
		}
		// The loader is closed right away in both paths. The popup's OK action closes it again,
		// which leaves the same hidden, non-blocking, transparent state.
		this.LoaderClosingSetup();
	}

	private void setupTimeOutPopup()
	{
		if (this.TimeOutPopup != null)
		{
			this.timeOutPopupInstance = UnityEngine.Object.Instantiate<GameObject>(this.TimeOutPopup, this.blurPanel.parent);
			// The instance is parented beside the dim panel and given LoaderClosingSetup as its
			// callback. With no prefab assigned, nothing is created.
			this.timeOutPopupInstance.GetComponent<PopupSetup>().Init(new Action(this.LoaderClosingSetup));
		}
	}

	public void RebindBlurAnimator()
	{
		this.blurPanelAnimator.Rebind();
	}

	/// <summary>
	/// Removes every handler added in Start, including the static UndarkenAferLoading one, so a
	/// destroyed instance is not called by later events.
	/// </summary>
	private void OnDestroy()
	{
		NotificationCenter.Instance.HidePopupMenuEvent -= this.HideBlur;
		NotificationCenter.Instance.GameEnding -= this.InvokeDarkenScreen;
		NotificationCenter.Instance.NextSceneTransition -= this.DarkenScreen;
		NotificationCenter.Instance.HideBG -= this.SlightUndarken;
		NotificationCenter.Instance.ShowBg -= this.SlightDarken;
		NotificationCenter.Instance.DarkenScreen -= this.DarkenScreen;
		NotificationCenter.Instance.UndarkenScreen -= this.UnDarkenScreen;
		NotificationCenter.Instance.SummaryGraphicsLoadedEvent -= this.UnDarkenScreen;
		NotificationCenter.Instance.ServerRequesSend -= this.OpenLoader;
		NotificationCenter.Instance.ServerRequesRecived -= this.CloseLoader;
		NotificationCenter.Instance.ShopPurchaseStart -= this.ShopPurchaseStart;
		NotificationCenter.Instance.ShopPurchaseEnd -= this.ShopPurchaseEnd;
		NotificationCenter.Instance.LoaderDisplayOn -= this.LoadersDisplayOn;
		NotificationCenter.Instance.LoaderDisplayOff -= this.LoadersDisplayOff;
		NotificationCenter.Instance.DisplayLoaderInstant -= this.OpenLoaderInstant;
		BlurUI.UndarkenAferLoading -= this.TryUnDarkenOnLoading;
	}

	private IEnumerator FadeTo(Transform objWithImage, float aValue, float aTime)
	{
		float alpha = objWithImage.GetComponent<Image>().color.a;
		for (float t = 0f; t < 1f; t += Time.deltaTime / aTime)
		{
			Color newColor = new Color(1f, 1f, 1f, Mathf.Lerp(alpha, aValue, t));
			objWithImage.GetComponent<Image>().color = newColor;
			yield return null;
		}
		yield break;
	}

	public Transform blurPanel;

	private Image blurPanelImage;

	private Animator blurPanelAnimator;

	[SerializeField]
	private Image loaderPanleImage;

	[SerializeField]
	private RectTransform loadingIconRectTransform;

	private Animator loaderPanelAnimator;

	public GameObject searchOpponetBlurPanel;

	public GameObject TimeOutPopup;

	private TextMeshProUGUI loadingText;

	private Vector2 LoadingIconPos;

	private int siblingIndex;

	/// <summary>
	/// True between ShopPurchaseStart and ShopPurchaseEnd. It makes TimeOutLoaderClose show the
	/// shop popup instead of MNPopup.
	/// </summary>
	private bool inShop;

	private bool wasLoaderActive;

	private GameObject timeOutPopupInstance;

	/// <summary>
	/// A static event shared by all BlurUI instances. Each subscribed instance runs
	/// TryUnDarkenOnLoading when it is raised.
	/// </summary>
	public static NotificationCenter.MessageEventHandler UndarkenAferLoading;
}
