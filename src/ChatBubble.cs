/*
 * Turns off its own game object when Hide is called.
 */
using UnityEngine;

public class ChatBubble : MonoBehaviour
{
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
