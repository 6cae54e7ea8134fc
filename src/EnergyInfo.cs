/*
 * Plain data pairing an id string with an integer amount.
 */
using UnityEngine;
public class EnergyInfo
{
    public string id;
    public int amount;
}
