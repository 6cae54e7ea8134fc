/*
 * Shows the localized string for the chat key given to SetText.
 */
using UnityEngine;
using TMPro;
public class ChatTextComponent : MonoBehaviour
{
  public TextMeshProUGUI text;

  public void SetText(string t)
  {
    text.text = Localization.GetLocalizedString(t, string.Empty);
 
  }
}
