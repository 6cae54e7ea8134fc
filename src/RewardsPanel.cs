/*
 * Two reward-panel variants turn a ContentData box into PopupReward rows, adding a row only for
 * amounts above zero, in a fixed order. The boosters variant lists coins, cards and boosters
 * separately. The items variant shows coins as a tier range and merges cards with other items into
 * one row.
 */
using SimpleUI;
using UnityEngine;

public class RewardsPanelBoosters : PopUpRewardPanelController
{
    private string cardsName = "Rewards/chest_popup_cards";
    private string boostersName = "Rewards/chest_popup_boosters";

    [SerializeField] string cardSpriteName = "cards";
    [SerializeField] string boostersSpriteName = "booster-cards";

    protected override System.Collections.Generic.List<PopupReward> PrepareRewards(ContentData boxContent)
    {
        var rewards = new System.Collections.Generic.List<PopupReward>();

        if (boxContent.amounts.coins > 0)
        {
            // Coins use the inherited name and sprite fields, and SimpleUIMethods formats the
            // amount with the metric-prefix format.
            PopupReward coins = new PopupReward(coinsName, SimpleUIMethods.ValueToString(boxContent.amounts.coins, NumberFormat.metricPrefix), SharedGraphics.shared.GetSprite(coinSpriteName));
            rewards.Add(coins);
        }

        // Duplicate and unique cards are summed, e.g. 2 duplicates and 3 uniques show as one row
        // reading 5.
        int cardsAmount = boxContent.amounts.cards.duplicate + boxContent.amounts.cards.unique;
        if (cardsAmount > 0)
        {
            PopupReward cards = new PopupReward(cardsName, cardsAmount.ToString(), SharedGraphics.shared.GetSprite(cardSpriteName));
            rewards.Add(cards);
        }

        if (boxContent.amounts.boosters > 0)
        {
            PopupReward boosters = new PopupReward(boostersName, boxContent.amounts.boosters.ToString(), SharedGraphics.shared.GetSprite(boostersSpriteName));
            rewards.Add(boosters);
        }

        return rewards;
    }
}

public class RewardsPanelItems : PopUpRewardPanelController
{
    private string itemsName = "Rewards/chest_popup_items";

    [SerializeField] string itemsSpriteName = "cards";

    protected override System.Collections.Generic.List<PopupReward> PrepareRewards(ContentData boxContent)
    {
        var rewards = new System.Collections.Generic.List<PopupReward>();

        if (boxContent.amounts.coins > 0)
        {
            // Shows the range text for the player's current tier from VictoryChestCoinsConfig
            // instead of the box's coin amount, so ProfileConfig.userProfile must be set.
            PopupReward coins = new PopupReward(coinsName, VictoryChestCoinsConfig.rangePerTier[ProfileConfig.userProfile.tier], SharedGraphics.shared.GetSprite(coinSpriteName));
            rewards.Add(coins);
        }

        // Cards of both kinds and other items count together, e.g. 2 + 3 + 1 gives one row reading
        // 6.
        int otherItemsAmount = boxContent.amounts.cards.duplicate + boxContent.amounts.cards.unique + boxContent.amounts.other;
        if (otherItemsAmount > 0)
        {
            PopupReward otherItems = new PopupReward(itemsName, otherItemsAmount.ToString(), SharedGraphics.shared.GetSprite(itemsSpriteName));
            rewards.Add(otherItems);
        }

        return rewards;
    }
}
