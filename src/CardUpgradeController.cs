/*
 * Holds the card-upgrade rules and energy-gain tables in one lazily created instance.
 * DownloadConfig fetches per-level upgrade entries into a dictionary keyed by level, recording the
 * highest level and the largest required quantity. GetDisplayInfo reads that data, so a successful
 * download has to happen first. GenerateCardEnergyGainConfig loads level and amount pairs from a
 * settings parameter, sorts them by level and works out each level's percentage bonus over the
 * lowest level. The energy and percentage getters take 1-based levels and return -1 for levels
 * outside their range.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

public class CardUpgradeController
{
    /// <summary>
    /// Upgrade entries keyed by level; replaced on each successful download.
    /// </summary>
    System.Collections.Generic.Dictionary<int, CardUpgradeInfo> upgrades;
    /// <summary>
    /// Highest level among the downloaded entries; a card at this level counts as maxed out.
    /// </summary>
    int levelCap;
    /// <summary>
    /// Largest requiredQuantity among the downloaded entries.
    /// </summary>
    int maxVal;

    CardUpgradeConfigs upgradeConfigs;
    CardUpgradeConfig[] energyGainConfig;
    int[] percentageBonusAmount;

    /// <summary>
    /// Created on the first access to Instance.
    /// </summary>
    static CardUpgradeController instance;

    public static CardUpgradeController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CardUpgradeController();
            }

            return instance;
        }
    }

    public void DownloadConfig()
    {
        // Sends a GET to "cards/config"; the result goes to DownloadSuccessful or DownloadFailed.
        HttpHelper.Instance.Request(Method.get, "cards/config", DownloadSuccessful, DownloadFailed, true, null);
    }

    public void GenerateCardEnergyGainConfig()
    {
        SingleConfig parameter = MatchupFriendsSettings.GetParameter("gameplay.turn-based.energy-gain-values");
        if (parameter == null)
        {
            Debug.LogError("gameplay.turn-based.energy-gain-values null");
        }
        else
        {
            // The parameter value is parsed as a JSON array of level and amount pairs.
            energyGainConfig = JsonConvert.DeserializeObject<CardUpgradeConfig[]>(parameter.value.ToString());
        }
        GeneratePercentageBonusAmount();
    }

    public int GetEnergyGainForLevel(int cardLevel)
    {
        // Levels map to array slots counting from 1 after sorting: with amounts 10, 12, 15, level
        // 2 returns 12.
        if (cardLevel < 1 || cardLevel > energyGainConfig.Length)
        {
            return -1;
        }
        return energyGainConfig[cardLevel-1].amount;
    }

    public int GetEnergyGainUpgradeForLevel(int cardLevel)
    {
        // The top level has no next level and returns -1: with amounts 10, 12, 15, level 2 gives
        // 15 - 12 = 3 and level 3 gives -1.
        if (cardLevel < 1 || cardLevel > energyGainConfig.Length - 1)
        {
            return -1;
        }
        return energyGainConfig[cardLevel].amount - energyGainConfig[cardLevel-1].amount;
    }

    public int GetPercentageBonusAmount(int cardLevel)
    {
        if (cardLevel < 1 || cardLevel > percentageBonusAmount.Length)
        {
            return -1;
        }
        return percentageBonusAmount[cardLevel - 1];
    }

    public int GetMaxedOutPercentageBonus()
    {
        if (percentageBonusAmount.Length == 0)
        {
            return -1;
        }
        // After sorting, the last slot belongs to the highest level; an empty array returns -1.
        return percentageBonusAmount[percentageBonusAmount.Length-1];
    }

    void GeneratePercentageBonusAmount()
    {
        percentageBonusAmount = new int[energyGainConfig.Length];


        // Sorts in place by ascending level, so slot i matches level i+1 when the levels run
        // consecutively from 1.
        Array.Sort(energyGainConfig, delegate (CardUpgradeConfig x, CardUpgradeConfig y) {
            if (x.level > y.level)
                return 1;
            else if (x.level == y.level)
                return 0;
            else
                return -1;
        });

        // Needs at least one entry. The lowest-level amount is the base, held as a float so the
        // division below keeps its fraction.
        float baseEnergy = energyGainConfig[0].amount;

        percentageBonusAmount[0] = 0;
        for (int i = 1; i < percentageBonusAmount.Length; ++i)
        {
            // Percentage over the base, cut to a whole number by the int cast: base 10 with
            // amounts 12 and 15 gives 20 and 50.
            percentageBonusAmount[i] = (int)(((energyGainConfig[i].amount - baseEnergy) / baseEnergy) * 100);
        }
    }

    void DownloadSuccessful(string response)
    {
        upgrades = new Dictionary<int, CardUpgradeInfo>();
        CardUpgradeDataResponse upgradeData = JsonConvert.DeserializeObject<CardUpgradeDataResponse>(response);

        foreach (var element in upgradeData.data)
        {
            // Dictionary.Add throws if two entries share a level.
            upgrades.Add(element.level, element);

            // levelCap and maxVal are not reset here, so a later download can only raise them.
            levelCap = Math.Max(levelCap, element.level);

            if (maxVal < element.requiredQuantity)
            {
                maxVal = element.requiredQuantity;
            }
        }
    }

    void DownloadFailed(string response)
    {
        // Sends the request again immediately; nothing here limits the number of attempts.
        DownloadConfig();
    }

    public CardDisplayInfo GetDisplayInfo(CardStatus cardStatus)
    {
        CardDisplayInfo result = new CardDisplayInfo();
        // When the card is maxed out, every field other than maxedOut and level keeps its default
        // value.
        result.maxedOut = cardStatus.level == levelCap;
        result.level = cardStatus.level;

        if (!result.maxedOut)
        {
            int nextIndex = cardStatus.level + 1;
            int currentIndex = cardStatus.level;

            // Needs an entry for the next level; a missing key throws.
            var next = upgrades[nextIndex];
            CardUpgradeInfo current = null;
            if (cardStatus.level > 0)
            {
                current = upgrades[currentIndex];
            }

            result.upgradeCost = next.cost;
            if (current != null)
            {
                result.cardsRequired = next.requiredQuantity;
                // cardsOwned counts only copies beyond the current level's requirement, while
                // cardsRequired and acummulatedCards use full totals. Example: level 1 needs 2,
                // level 2 needs 5, quantity 4 gives required 5, owned 2, accumulated 4, and not
                // upgradable.
                result.cardsOwned = cardStatus.quantity - current.requiredQuantity;
            }
            else
            {
                result.cardsRequired = next.requiredQuantity;
                result.cardsOwned = cardStatus.quantity;
            }

            result.acummulatedCards = cardStatus.quantity;
            result.upgradable = result.acummulatedCards >= result.cardsRequired;

            result.maxCardsToCollect = maxVal;
        }
        return result;
    }

}
