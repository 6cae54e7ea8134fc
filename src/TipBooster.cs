/*
 * Plays a tip response by bouncing the hinted tiles in pairs and, for the local player, logging
 * the use; opponent feedback fires only for responses whose run flag is false.
 */
using System.Collections;
using UnityEngine;

using Newtonsoft.Json;

public class TipBooster : Booster
{
	public TipBoosterConfig config;
	private const string BOOSTER_NAME = "tip";

	public void SetConfig(TipBoosterConfig config)
	{
		this.config = config;
	}
	
	public override void OnBoosterReceived(string responseJson)
	{
		TipBoosterResult result = JsonConvert.DeserializeObject<TipBoosterResult>(responseJson);
			
		if (result.run)
		{
			StartCoroutine(Bounce(result.data, GameplayUIReferences.Instance.gridUI.GetGrid()));

			if (CognitoIdManager.Instance.IsPlayerCognito(result.player))
			{
				AnalyticsEvent.BoosterUsed(BOOSTER_NAME, true);
				AnalyticsEvent.ReportInGameItem(AnalyticsEvent.EconomyAction.Spend, AnalyticsEvent.EconomyItemName.boosterTip, AnalyticsEvent.EconomySource.gameplay, 1);
			}
		}
		else if (!CognitoIdManager.Instance.IsPlayerCognito(result.player))
		{
			BoostersManager.OnBoosterUsedByOpponent(result.code);
		}
	}

	private IEnumerator Bounce(int[] array, GameObject[] gridElements)
	{
		// Indices are taken two at a time with a bounceInterval wait before each pair; an
		// odd-length array bounces its last tile alone, so [3, 7, 1] bounces 3 and 7, then 1.
		for (int i = 0; i < array.Length; i += 2)
		{
			yield return new WaitForSeconds(config.bounceInterval);
			gridElements[array[i]].GetComponent<TileScripts>().Bounce();
			if ((i + 1) < array.Length)
			{
				gridElements[array[i + 1]].GetComponent<TileScripts>().Bounce();
			}
		}
	}
}
