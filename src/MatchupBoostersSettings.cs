/*
 * Loads booster definitions from a remote settings parameter and keys them by the BoosterType
 * parsed from each entry's type string. The types are also kept, in order of appearance, as the
 * list of available types. SetConfig must run before either lookup is used.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class BoostersConfig
{
    public static Dictionary<BoosterType, BoosterConfig> boostersConfig;
    static List<BoosterType> availableBoosterType;

    public static void SetConfig()
    {
        SingleConfig configs = MatchupFriendsSettings.GetParameter("gameplay.turn-based.booster-config");

        if (configs == null)
        {
            return;
        }

        var result = new BoosterConfigResponse();

        result.boosterConfigs = (BoosterConfig[]) JsonConvert.DeserializeObject(configs.value.ToString(), typeof(BoosterConfig[]));

        boostersConfig = new Dictionary<BoosterType, BoosterConfig>();

        availableBoosterType = new List<BoosterType>();

        for (int i = 0; i < result.boosterConfigs.Length; i++)
        {
            // Enum.Parse is case-sensitive and throws for a name not in BoosterType. A repeated
            // type makes the dictionary Add throw.
            BoosterType type = (BoosterType)(System.Enum.Parse(typeof(BoosterType), result.boosterConfigs[i].type));
            boostersConfig.Add(type, result.boosterConfigs[i]);
            availableBoosterType.Add(type);
        }

    }

    public static BoosterType[] GetAvailableBoosterTypes()
    {
        if (availableBoosterType != null)
        {
            return availableBoosterType.ToArray();
        }
        // Before SetConfig has loaded a config, this returns null rather than an empty array.
        return null;
    }

    public static BoosterConfig GetBoosterConfigFormGift(Gift gift)
    {
        BoosterType type = (BoosterType)(System.Enum.Parse(typeof(BoosterType), gift.type));

        // Throws if the gift type isn't a BoosterType name, if that type has no entry, or if no
        // config has been loaded yet.
        return boostersConfig[type];
    }

}

public class BoosterConfigResponse
{
    public BoosterConfig[] boosterConfigs;
}

public class BoosterConfig
{
    public string type;
    public string shopItemId;
    public string label;
    public string labelKey;
    public string description;
    public string descriptionKey;
    public int costDescription;
    public string iconWithBackground;
    public string iconWithoutBackground;
    public string infoIcon;
    public string infoEffectIcon;
}
