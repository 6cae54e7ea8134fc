/*
 * Shows the booster tutorial window; closing it marks the tutorial finished, notifies the shop
 * offer generator and hides the window.
 */
using UnityEngine;

public class TutorialBoosterUI : MonoBehaviour {

    public void Display(){
        gameObject.SetActive(true);
    }

    public void CloseTutorialWindow(){
        TutorialBooster.OnTutorialFinish();
        ShopPersonalizedOfferGenerator.OnTutorialCompleted();
        gameObject.SetActive(false);
    }
}
