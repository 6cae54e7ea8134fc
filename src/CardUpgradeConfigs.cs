/*
 * Config holding an array of level and amount upgrade entries.
 */
using UnityEngine;
using ScriptableObjectsArchitecture;

public class CardUpgradeConfigs : SingleConfig
{
    public CardUpgradeConfig[] value;
}
