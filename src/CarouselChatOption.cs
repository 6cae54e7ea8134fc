using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chat option that shows text in its bubble.
/// </summary>
public class CarouselChatOption : MonoBehaviour
{
    public Transform bubble;
    public Text bubbleText;

    // Start is called before the first frame update
    void Start()
    {
        

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ChangeText(string text)
    {
        bubbleText.text = text;
    }
}
