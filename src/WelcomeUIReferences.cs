/*
 * Gathers the welcome scene's UI objects in one place, reachable through the static Instance, so
 * that other scripts such as WelcomeSceneMaskController can use them without holding their own
 * references. The fields are filled in the Inspector, and Awake only sets up the single instance.
 */
using UnityEngine;
using UI.Pagination;
using UnityEngine.UI;
using TMPro;

public class WelcomeUIReferences : MonoBehaviour {
	public static WelcomeUIReferences Instance;

	public Canvas welcomeUICanvas;

	[Header("UIElements")]
	public BlurUI WelcomeSceneBlurUI;

	public BottomUIBarController bottomUIBar;
	public BottomPanelScript bottomPanelScript;

	public ChestPopupRewardController chestPopupRewardController;

	public FirstChestPanelController firstChestPanelController;

	public InfoPanelController infoPanelController;

	public PagedRect pagedRect;

	public ProfilePanelUI profilePopUp;

	public RewardUI rewardUI;

	public SearchPanel searchPanel;

	public ShopUI shopUI;

	public WelcomePanelController welcomePanelController;

	public SettingsPanelUI settingsPanel;

	public NotEnoughCoinsPanel notEnoughCoinsPanel;

	public NotEnoughDiamondsPanel notEnoughDiamondsPanel;

	public Transform coinsTransform;

	public Transform diamondsTransform;

	public TextMeshProUGUI coinsText;

	public TextMeshProUGUI diamondsText;

	public GameObject loadingBackground;

	public WelcomeScreenNavigation welcomeSceneNavigation;

	public WorldPanelScroll worldPanelScroll;

	public GameObject RecivedWindowSimplePopupPrefab;

	public GameObject RecivedWindowShopPopupPrefab;

	public BoosterPurchasePopupUI boosterPurchasePopupUI;

	public StarterPackButton starterPackButton;

	public Image avatarImage;

	public AvatarController avatarController;

	public FacebookConnectionPopup facebookConnectionPopup;

	public AdditionalRewardPopupController additionalRewardPopup;

	public TextMeshProUGUI DebugText;

    private void Awake(){

		// A second copy destroys its own GameObject and returns, leaving the existing Instance in
		// place rather than replacing it.
		if (Instance != null) {
			Destroy (gameObject);
			return;
		}

		Instance = this;
	}
}
