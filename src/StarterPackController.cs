/*
 * Offers a starter pack through a DeltaDNA image message. After the welcome graphics load, it
 * waits 2 seconds and then, every 60 seconds, reports the starterPack decision point as long as
 * the player has finished a game and no pack has been handled yet. A validated in-app purchase
 * reports the decision point again straight away. The engagement comes back through
 * HandleEngagement. If the pack cannot be bought, that method hides the starter pack button. The
 * first time ever it shows the full message, which a PlayerPrefs key records, and afterwards it
 * only shows the button.
 */
using System.Collections;
using UnityEngine;

public class StarterPackController : MonoBehaviour {
	private const string STARTER_PACK_DISPLAYED = "spDisplayed";
	private const string ITEM_PURCHASE_LIMIT = "itemPurchaseLimit";
	/// <summary>
	/// Static, so it holds for the whole session across instances; DestroyStarterPack clears it,
	/// which lets polling report again.
	/// </summary>
	private static bool starterPackSend = false;
	private DeltaDNA.ImageMessage starterPackMessage;
	private DeltaDNA.ImageMessage currentlyDisplayedMessage;

	private const int MIN_STARTER_PACK_LEVEL = 2;
	private const int MAX_STARTER_PACK_LEVEL = 4;

	private float checkStarterPackInterval = 60f;
	private float initialCheckDelay = 2f;

	/// <summary>
	/// Only the key's presence counts; the stored value 0 carries no meaning.
	/// </summary>
	private bool starterPackDisplayed {
		get { return PlayerPrefs.HasKey(STARTER_PACK_DISPLAYED); }
	}

	private void Awake() {
		NotificationCenter.Instance.WelcomeGraphicsLoadedEvent += StartCheckingStarterPack;
		NotificationCenter.Instance.IapValidated += RefreshStarterPack;
	}

	private void OnDestroy() {
		NotificationCenter.Instance.WelcomeGraphicsLoadedEvent -= StartCheckingStarterPack;
		NotificationCenter.Instance.IapValidated -= RefreshStarterPack;
	}

	private void RefreshStarterPack() {
		DeltaDnaController.instance.ReportDecisionPoint(DeltaDnaController.DecisionPoint.starterPack);
	}

	private void StartCheckingStarterPack() {
		StartCoroutine(CheckStarterPack());
	}

	private IEnumerator CheckStarterPack() {
		// The loop runs until this object is destroyed, since Unity stops its coroutines then.
		yield return new WaitForSeconds(initialCheckDelay);
		while (true) {
			if (ProfileController.Instance.DidPlayerFinishAnyGame() && !starterPackSend) {
				DeltaDnaController.instance.ReportDecisionPoint(DeltaDnaController.DecisionPoint.starterPack);
			}

			yield return new WaitForSeconds(checkStarterPackInterval);
		}
	}
	/// <summary>
	/// Handles the engagement sent by the DecisionPoint for the Starter Pack. It determines if the pack should be displayed, or if it should
	/// be available.
	/// </summary>
	/// <param name="starterPackMessage"></param>
	public void HandleEngagement(DeltaDNA.ImageMessage starterPackMessage) {
		// Stored even when the pack cannot be bought, so DisplayStarterPack always uses the latest
		// message.
		this.starterPackMessage = starterPackMessage;

		// Without the welcome UI references nothing happens and starterPackSend stays false, so
		// polling keeps reporting the decision point.
		if (WelcomeUIReferences.Instance != null && WelcomeUIReferences.Instance.starterPackButton != null) {
			if (!CanBePurchased(starterPackMessage)) {
				WelcomeUIReferences.Instance.starterPackButton.Hide();
				return;
			}

			starterPackSend = true;
			if (!starterPackDisplayed) {
				DisplayStarterPack();
				// Written after showing, so the full message appears once for each PlayerPrefs
				// store, and later engagements only show the button.
				PlayerPrefs.SetInt(STARTER_PACK_DISPLAYED, 0);
				PlayerPrefs.Save();
			} else {
				WelcomeUIReferences.Instance.starterPackButton.Show(this);
			}
		}
	}

	public void OnEmptyImage() {
		WelcomeUIReferences.Instance.starterPackButton.Hide();
	}

	/// <summary>
	/// Messages without an "iapProduct" parameter count as purchasable, with no level check. The
	/// shop ID is mapped to a store product ID. A product missing from IAPController fails at once.
	/// An unparseable purchase limit leaves limit at 0, so any existing order for the product
	/// blocks the pack. The player level must be between 2 and 4 inclusive; for example, level 5
	/// returns false.
	/// </summary>
	private bool CanBePurchased(DeltaDNA.ImageMessage starterPackMessage) {
		if (starterPackMessage.Parameters.ContainsKey("iapProduct")) {
			string iapProductShopID = starterPackMessage.Parameters["iapProduct"].ToString();
			string iapProduct = DeltaDnaController.GetIapProductID(iapProductShopID);
			if (IAPController.GetProduct(iapProduct) == null) {
				Debug.LogError("Item is missing from IAP controller");
				return false;
			}

			if (starterPackMessage.Parameters.ContainsKey(ITEM_PURCHASE_LIMIT)) {
				int limit = 0;
				int.TryParse(starterPackMessage.Parameters[ITEM_PURCHASE_LIMIT].ToString(), out limit);
				foreach (ShopLimitedOrders order in ProfileController.Instance.playerProfile.shop.limitedOrders) {
					// Orders are matched on the store product ID, and the first match decides.
					if (order.id.Equals(iapProduct)) {
						if (order.amount >= limit) {
							Debug.LogError("Item purchase limit reached.");
							return false;
						}
						break;
					}
				}
			}

			if (ProfileController.Instance.playerProfile.level < MIN_STARTER_PACK_LEVEL || ProfileController.Instance.playerProfile.level > MAX_STARTER_PACK_LEVEL) {
				return false;
			}
		}
		return true;
	}

	public void DisplayStarterPack() {
		// No-op until HandleEngagement has received a message.
		if (starterPackMessage != null) {
			starterPackMessage.Show();
			currentlyDisplayedMessage = starterPackMessage;
			AudioMgr.instance.PlayButtonSting();
		}
	}

	public void DestroyStarterPack() {
		// Clearing the flag first lets the polling loop report the decision point again.
		starterPackSend = false;
		currentlyDisplayedMessage.Close();
	}

}
