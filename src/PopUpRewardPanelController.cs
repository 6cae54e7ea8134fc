/*
 * Base for panels that list box rewards. DisplayRewards clears the previous rewards and asks the
 * subclass to turn the box content into PopupReward entries. It then spawns one prefab instance
 * per entry under rewardsContent and keeps them for the next clear.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public abstract class PopUpRewardPanelController : MonoBehaviour {

	[SerializeField] ShopChestPopupReward rewardPrefab;
	[SerializeField] Transform rewardsContent;

	/// <summary>
	/// Localization key and sprite name meant for subclasses that build coin rewards.
	/// </summary>
	protected string coinsName = "Rewards/chest_popup_coins";
	[SerializeField] protected string coinSpriteName = "Coin_BIG";
	private List<ShopChestPopupReward> spawnedRewards = new List<ShopChestPopupReward>();

	public void DisplayRewards(ContentData boxContent)
	{
		ClearRewards();
		// Clearing runs first, so a null box leaves the panel empty.
		if (boxContent == null) return;
		var preparedRewards = PrepareRewards(boxContent);
		SpawnRewards(preparedRewards);
	}

	protected abstract List<PopupReward> PrepareRewards(ContentData boxContent);

	public void ClearRewards()
	{
		if (spawnedRewards == null) return;
		for (int i = 0; i < spawnedRewards.Count; i++)
		{
			Destroy(spawnedRewards[i].gameObject);
		}
		spawnedRewards.Clear();

	}

	private void SpawnRewards(List<PopupReward> rewards)
	{
		for (int i = 0; i < rewards.Count; i++)
		{
			var createdReward = Instantiate(rewardPrefab, rewardsContent);
			createdReward.SetRewardView(rewards[i]);
			spawnedRewards.Add(createdReward);
		}
	}

}
