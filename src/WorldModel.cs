/*
 * Holds one world's display and gameplay data as WorldLoader fills it from profile data. index
 * carries the world id, and missingCards comes from the player's progress entry.
 */
using UnityEngine;

public class WorldModel
{
    public int index;
    public string name;
    public string nameKey;
    public int requiredLevel;     

    public int tileCount;
    public string ruleDescription;
    public string descriptionKey;
    public int descriptionPairsCount;

    public EntryFee entryFee;   
    public RewardWorld reward;
    public int[] missingCards;
    public string assetBundle;
    public string rewers;
    public int gridSize;
}
