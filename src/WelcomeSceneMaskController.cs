/*
 * Forwards a clicked panel's index to the bottom panel script's Swap method.
 */
using UnityEngine;

public class WelcomeSceneMaskController : MonoBehaviour {
	
	public void OnRightPanelClickedSwap(int i){
		WelcomeUIReferences.Instance.bottomPanelScript.Swap(i);
	}
}
