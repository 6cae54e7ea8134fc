/*
 * Activates the assigned loading panel in Awake, before any Start methods run.
 */
using UnityEngine;

public class LoadingPanelStart : MonoBehaviour
{
	public GameObject LoadingPanel;

	public LoadingPanelStart()
	{
	}

	private void Awake()
	{
		this.LoadingPanel.SetActive(true);
	}
}
