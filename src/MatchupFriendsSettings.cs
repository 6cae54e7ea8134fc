/*
 * Stores the downloaded settings entries and indexes them by id for the config classes. IsReady
 * becomes true once SetConfig has built the index.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MatchupFriendsSettings
{
    public static SingleConfig[] configs;

    private static Dictionary<string, SingleConfig> configsDic;

    public static bool IsReady { get => configsDic != null; }

    public static SingleConfig GetParameter(string id)
    {
        if (configsDic != null && configsDic.ContainsKey(id))
        {
            return configsDic[id];
        }
        else
        {
            // A missing id, or a call before SetConfig, logs an error and returns null.
            Debug.LogError(id + " is missing from AWS config");
            return null;
        }
    }

    public static void SetConfig(SingleConfig[] data)
    {
        configs = data;

        configsDic = new Dictionary<string, SingleConfig>();

        foreach (var config in data)
        {
            // Add throws on a duplicate id. The index is then left partly filled while configs
            // already holds the new array.
            configsDic.Add(config.id, config);
        }
    }

    public static bool GetBool(string parameter)
    {
        SingleConfig config = GetParameter(parameter);
        if (config == null) return false;

        return bool.Parse(config.value.ToString());
    }
}
