/*
 * Sets its image to the chat atlas sprite with the given name, logging before and after.
 */
using UnityEngine;

public class EmojiComponent : MonoBehaviour
{
  public UnityEngine.UI.Image image;

  public void SetImage(string n){
    Debug.Log("Loaded chat: "+ n);
    image.sprite = GameplayGraphicsConfig.chatAtlas.GetSprite(n);
    Debug.Log("Totally loaded chat: "+ n);
  }
  
}
