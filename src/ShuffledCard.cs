/*
 * JSON shapes for one shuffled card: source and destination grid indices plus its modifiers.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ShuffledCard
{
	public int source;
	public int destination;
	public CardModificator[] modificators;
}

public class CardModificator
{
	public string playerId;
	public string code;
}
