/*
 * Base for boosters; each subclass parses the raw response JSON it is handed.
 */
using UnityEngine;

public abstract class Booster : MonoBehaviour
{
	public abstract void OnBoosterReceived(string responseJson);
}
