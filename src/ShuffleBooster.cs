/*
 * Animates a shuffle response: each listed card's tile flies from its source index to its
 * destination tile, the grid and frozen-card state are updated, then opponent feedback or local
 * analytics follows.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ShuffleBooster : Booster
{
	private ShuffleBoosterConfig config;
	
	private const string BOOSTER_NAME = "shuffle";
	
	public void SetConfig(ShuffleBoosterConfig config)
	{
		this.config = config;
	}
	
	public override void OnBoosterReceived(string responseJson)
	{
		ShuffleBoosterResult result = JsonConvert.DeserializeObject<ShuffleBoosterResult>(responseJson);
		
		
		//We move the GameObjects and adjust the GameObjects in the grid list
		var grid = FindObjectOfType<GridGeneratorV2>();
		GameObject[] arrayOfBlocks = grid.GetGrid();
		
		// Movers are attached before UpdateShuffledGrid, so source indices are looked up in the
		// layout from before the shuffle; the grid is updated at once while the animations still
		// run.
		foreach (var card in result.data)
		{
			arrayOfBlocks[card.source].AddComponent<ShuffleCardMover>().StartMovement(card, grid.GetTilePosition(card.destination), config);
		}
		grid.UpdateShuffledGrid(result.data);
		GridController.Instance.MoveFrozenCards(result.data);

		if (!CognitoIdManager.Instance.IsPlayerCognito(result.player))
		{
			BoostersManager.OnBoosterUsedByOpponent(result.code);
		}
		else
		{
			AnalyticsEvent.BoosterUsed(BOOSTER_NAME, true);
			AnalyticsEvent.ReportInGameItem(AnalyticsEvent.EconomyAction.Spend, AnalyticsEvent.EconomyItemName.boosterShuffle, AnalyticsEvent.EconomySource.gameplay, 1);
		}
	}
}
