/*
 * Plain data holder pairing an entry fee's type string with its amount.
 */
using Newtonsoft.Json;
using UnityEngine;


public class EntryFee {

	public string type;
	public int amount;

    public EntryFee(string type, int amount) {
		this.type = type;
		this.amount = amount;
	}
}
