/*
 * Serializable data shapes for transactions, worlds, boosters, preferences and the shared profile
 * state; TransactionData is the only one with behavior, and ProfileConfig's static fields are
 * written by ProfileController.
 */
using System;
[Serializable]
public partial class TransactionData
{
    public string uuid;
    public Gift[] gifts;
    public string origin;
    public Params parameters;
    public string profileId;

    public TransactionData()
    {
    }

    /// <summary>
    /// Enum.Parse is case-sensitive and throws when origin is null or names no member of Origin.
    /// </summary>
    public Origin GetOriginAsEnum()
    {
        return (Origin)Enum.Parse(typeof(Origin), origin);
    }
}
public class Params
{
    public string ID;
}
public class WorldDataResult
{
    public int id;
    public int entryfee;
    public int requiredLevel;
    public string name;
    public string nameKey;
    public string bundle;
    public int cards;
    public string description;
    public string descriptionKey;
    public int descriptionPairsCount;
    public string rewers;
    public int maxEnergy;
    public int segmentEnergy;
    public int gridSize;
}
public class BoosterSetup
{
    public string player;
    public string type;
    public string[] config;
}
public class PreferencesConfig
{
    public static GamePreferences preferences = null;
    public static bool w1unlocked;
}
[Serializable]
public class BoosterDataResult
{
    public int amount;
    public string type;
}
public class ProfileConfig
{
    public static ProfileDataResult userProfile;
    public static ProfileDataResult previousProfile;
}
