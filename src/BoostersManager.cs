/*
 * Routes booster responses from the server to the component that handles them. Awake stores this
 * component in a static instance and adds a TipBooster, a FreezeBooster and a ShuffleBooster to
 * the same GameObject, keyed by "tip", "freeze" and "shuffle". BoosterReceived reads only the code
 * of the JSON to pick a handler, then passes the whole string on so the handler parses its own
 * result type. The other static methods give feedback when the opponent uses a booster and report
 * rejected booster requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;


public class BoostersManager : MonoBehaviour
{
	private static BoostersManager instance;
	
	private Dictionary<string, Booster> availableBoosters;
	
	public ShuffleBoosterConfig shuffleBoosterConfig;
	public TipBoosterConfig tipBoosterConfig;

	private void Awake()
	{
		// BoosterReceived goes through this instance, so it needs this Awake to have run; before
		// that its null access is caught and logged.
		instance = this;
		Initialize();
	}
	
	private void Initialize()
	{
		availableBoosters = new Dictionary<string, Booster>();

		// The tip and shuffle configs come from the inspector fields above; freeze takes none.
		TipBooster tipBooster = gameObject.AddComponent<TipBooster>();
		tipBooster.SetConfig(tipBoosterConfig);
		availableBoosters.Add("tip", tipBooster);
		availableBoosters.Add("freeze", gameObject.AddComponent<FreezeBooster>());

		ShuffleBooster shuffleBooster = gameObject.AddComponent<ShuffleBooster>();
		shuffleBooster.SetConfig(shuffleBoosterConfig);
		availableBoosters.Add("shuffle", shuffleBooster);
	}
	
	public static void BoosterReceived(string json)
	{
		Debug.Log(json);
		try
		{
			BoosterResult result = JsonConvert.DeserializeObject<BoosterResult>(json);
			
			if (instance.availableBoosters != null)
			{
				// An unknown code is only logged, and a null dictionary skips dispatch without any
				// log.
				if (instance.availableBoosters.ContainsKey(result.code))
				{
					instance.availableBoosters[result.code].OnBoosterReceived(json);
				}
				else
				{
					Debug.LogError("Booster " + result.code + " not found in booster manager!");
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
	}
	
	public static void OnBoosterUsedByOpponent(string boosterName)
	{
		AudioMgr.instance.PlayBoosterUsedByOpponent();
		GameObject opponentsBooster = GameplayUIReferences.Instance.opponentsBooster.gameObject;
		Animator opponentsBoosterAnimator = opponentsBooster.GetComponent<Animator>();
		opponentsBoosterAnimator.SetTrigger("Feedback");
		Sprite oldOpponentsBoosterSprite = GameplayUIReferences.Instance.opponentsBoosterImage.sprite;
		// Enum.Parse is case-sensitive here, so the code must match a BoosterType member name
		// exactly or the exception reaches the caller.
		BoosterType boosterType = (BoosterType)Enum.Parse(typeof(BoosterType), boosterName);
		GameplayUIReferences.Instance.opponentsBoosterImage.sprite =
			GameplayGraphicsConfig.ui.GetSprite(BoostersConfig.boostersConfig[boosterType].iconWithoutBackground);
	}
	
	public static void BoosterCantBeUsed(ErrorResult errorResult)
	{
		// Only 6144 shows the player a floating message; every other code, known or not, is only
		// logged.
		switch (errorResult.code)
		{
			case "6141":
				Debug.LogError("Error: " + errorResult.code + ", Booster is already running");
				break;
			case "6142":
				Debug.LogError("Error: " + errorResult.code + ", Not enough energy");
				break;
			case "6143":
				Debug.LogError("Error: " + errorResult.code + ", Not player's turn");
				break;
			case "6144":
				NotificationCenter.Instance.OnFloatingText(
					GameplayUIReferences.Instance.ForegroudCanvas, Localization.GetLocalizedString("Gameplay/annot_use_twice", "Booster cannot be used twice in same round!"), 60, 3f);
				break;
			case "6145":
				Debug.LogError("Error: " + errorResult.code + ", 0 boosters left");
				break;
			default:
				Debug.LogError("Error: " + errorResult.code + ", " + errorResult.message);
				break;
		}
	}
}
