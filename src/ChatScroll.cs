/*
 * Keeps the text and emoji scroll views lined up while dragging.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChatScroll : MonoBehaviour,IDragHandler
{
  public UnityEngine.UI.ScrollRect emojiRect,textRect;
  public bool isText;

  public void OnDrag(PointerEventData eventData)
  {
    Debug.Log("Dragging");
    // When isText is set, the text view leads and the emoji view follows; otherwise the emoji view
    // leads.
    if (isText)
    {
      emojiRect.normalizedPosition = textRect.normalizedPosition;
    }
    else
    {
      textRect.normalizedPosition = emojiRect.normalizedPosition;
    }
  }
}
