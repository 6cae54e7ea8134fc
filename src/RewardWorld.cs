/*
 * Plain data holder pairing a world reward's type string with its amount.
 */
using Newtonsoft.Json;
using UnityEngine;


public class RewardWorld {

	public string type;
	public int amount;

    public RewardWorld(string type, int amount) {
		this.type = type;
		this.amount = amount;
	}
}
