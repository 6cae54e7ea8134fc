/*
 * Holds a TextMeshPro reference for other code; the class has no behavior of its own.
 */
using TMPro;
using UnityEngine;

public class InfoPanelController : MonoBehaviour
{
	public TextMeshProUGUI infoText;

	public InfoPanelController()
	{
	}
}
