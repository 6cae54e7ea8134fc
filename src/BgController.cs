//Unity
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each background picked in Start is loaded as a sprite from Resources by appending one of these
/// names to resourcePath.
/// </summary>
public class BgController : MonoBehaviour
{
    
    [SerializeField]
    private Image BG;
    
    private string[] bgNames ={
        "yellow", "lightBlue", "purlpe", "sky", "white"
    };

    private string resourcePath = "Materials/CutGraphics/Cut_graphics/Backgrounds/";

    void Start()
    {
        // The handler added here is removed again in OnDestroy, so the event keeps no reference to
        // a destroyed component.
        NotificationCenter.Instance.GameplayBundleLoadedEvent += ChangeBackground;

        // The int overload of Random.Range excludes its upper bound, so with five names the index
        // is 0 to 4.
        string itemToInstantiate = bgNames[Random.Range(0, bgNames.Length)];
        BG.sprite = Resources.Load<Sprite>(resourcePath + itemToInstantiate);
    }

    public void ChangeBackground()
    {
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        NotificationCenter.Instance.GameplayBundleLoadedEvent -= ChangeBackground;
    }
}
