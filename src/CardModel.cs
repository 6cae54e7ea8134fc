/*
 * Scene component holding a card's revealed flag, value and index.
 */
using UnityEngine;



public class CardModel : MonoBehaviour 
{
	public bool revealed;
	public int value;
	public int index;
}
