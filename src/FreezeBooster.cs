/*
 * Freezes or unfreezes the cards listed in a freeze response, depending on its run flag.
 */
using UnityEngine;

using Newtonsoft.Json;

public class FreezeBooster : Booster
{
	private const string BOOSTER_NAME = "freeze";
	
	public override void OnBoosterReceived(string responseJson)
	{
		FreezeBoosterResult result = JsonConvert.DeserializeObject<FreezeBoosterResult>(responseJson);
		
		// Only a run response counts as a use: the opponent gets feedback and the local player the
		// analytics; a stop response only unfreezes.
		if (result.run)
		{
			GridController.Instance.FreezeCards(result.data);
			
			if (!CognitoIdManager.Instance.IsPlayerCognito(result.player))
			{
				BoostersManager.OnBoosterUsedByOpponent(result.code);
			}
			else
			{
				AnalyticsEvent.BoosterUsed(BOOSTER_NAME, true);
				AnalyticsEvent.ReportInGameItem(AnalyticsEvent.EconomyAction.Spend, AnalyticsEvent.EconomyItemName.boosterFreeze, AnalyticsEvent.EconomySource.gameplay, 1);
			}
		}
		else
		{
			GridController.Instance.UnfreezeCards(result.data);
		}
	}
}
