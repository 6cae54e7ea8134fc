/*
 * An editor-created asset holding a list of per-type booster entries with a name and an icon name.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BoostersData", menuName = "ScriptableObjects/BoostersData", order = 1)]
public class BoostersData : ScriptableObject
{
    public List<BoosterData> boosters = new List<BoosterData>();
}

[System.Serializable]
public class BoosterData
{
    public BoosterType boosterType;
    public string boosterName;
    public string boosterIconName;
}
