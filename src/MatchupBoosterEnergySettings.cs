/*
 * Loads the player's maximum energy and a per-booster energy cost table from two remote settings
 * parameters into static fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class BoosterEnergyConfig
{
    public static int maxEnergy = 0;
    public static Dictionary<string, int> energyPerBooster = new Dictionary<string, int>();

    public static void SetConfig()
    {
        SingleConfig configs = MatchupFriendsSettings.GetParameter("gameplay.turn-based.max-player-energy");
        if (configs == null)
        {
            return;
        }

        // int.Parse throws unless the value is a plain integer. A missing max-energy parameter
        // also stops the cost table from loading.
        maxEnergy = int.Parse(configs.value.ToString());

        configs = MatchupFriendsSettings.GetParameter("gameplay.turn-based.booster-energy-cost");
        if (configs == null)
        {
            return;
        }

        var result = new BoosterEnergyResponse();

        result.energyPerBooster = JsonConvert.DeserializeObject<TypeAmountConfig[]>(configs.value.ToString());

        // The cost table is replaced rather than merged, and a repeated booster type makes Add
        // throw.
        energyPerBooster = new Dictionary<string, int>();

        foreach (var typeAmount in result.energyPerBooster)
        {
            energyPerBooster.Add(typeAmount.type, typeAmount.amount);
        }
    }
}

public class BoosterEnergyResponse
{
    public TypeAmountConfig[] energyPerBooster;
}
