/*
 * Limits horizontal dragging of the text and emoji panels. OnEnable records each panel's x
 * position as its reference. Every drag event then clamps both panels to within one third of their
 * own width on either side of that reference.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChatPanel : MonoBehaviour,IDragHandler
{
  public Transform textPanel, emojiPanel;
  public Transform panel;

  UnityEngine.UI.ScrollRect rect;
  RectTransform textRect, emojiRect;

  void OnEnable()
  {
    SetValues();
  }

  void SetValues()
  {
    rect = GetComponent<UnityEngine.UI.ScrollRect>();

    textRect = textPanel.GetComponent<RectTransform>();
    emojiRect = emojiPanel.GetComponent<RectTransform>();

    // The references are taken again on every enable, so the clamp centers on wherever the panels
    // are at that moment.
    textMinPos = textPanel.position.x;
    emojiMinPos = emojiPanel.position.x;

  }

  float textMinPos,emojiMinPos;

  public void OnDrag(PointerEventData eventData)
  {
    EndDrag(textRect, textMinPos);
    EndDrag(emojiRect, emojiMinPos);
  }


  void EndDrag(RectTransform rectTransform,float maxPosition)
  {

    // Example: with reference 100 and width 300, x is kept between 0 and 200.
    if (rectTransform.position.x > maxPosition + rectTransform.rect.width/3.0f)
    {
      rectTransform.position = new Vector3(maxPosition + rectTransform.rect.width / 3.0f, rectTransform.position.y, rectTransform.position.z);
    }


    if (rectTransform.position.x < maxPosition - rectTransform.rect.width / 3.0f)
    {
      rectTransform.position = new Vector3(maxPosition - rectTransform.rect.width / 3.0f, rectTransform.position.y, rectTransform.position.z);
    }
  }

}
