using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class that represents Friend object in Friends List
/// </summary>
public class Friend : MonoBehaviour
{
    /// <summary>
    /// Both panels must carry a Text component, or SetName and SetLevel throw.
    /// </summary>
    public Transform namePanel;
    public Transform levelPanel;
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetName(string name)
    {
        namePanel.GetComponent<Text>().text = name;
    }
    /// <summary>
    /// The float is formatted with the current culture, so 3 shows as "Level: 3".
    /// </summary>
    public void SetLevel(float level)
    {
        levelPanel.GetComponent<Text>().text = "Level: " + level;
    }
}
