using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the button sound on every click of the Button beside it. RemoveAllOnClickListeners calls
/// AssignListeners again, so the sound survives a listener reset.
/// </summary>
public class ButtonClickSound : MonoBehaviour
{
    private void Awake()
    {
        AssignListeners();
    }

    public void AssignListeners()
    {
        GetComponent<Button>().onClick.AddListener(() => AudioMgr.instance.PlayButtonSting());
    }
}
