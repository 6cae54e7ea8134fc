/*
 * Reports a mouse click on this card's collider by passing its CardModel to the gameplay
 * controller.
 */
using UnityEngine;

public class CardClicked : MonoBehaviour
{
    void OnMouseDown()
    {
        Debug.Log("card clicked");
        CardModel cm = gameObject.GetComponent<CardModel>();

        GameplayController.Instance.RevealCard(cm);
    }
}
