/*
 * Static access point, set in Awake, to the tutorial foreground canvas and movement goal. The last
 * instance to awake wins.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialUIReferences : MonoBehaviour 
{
    public static TutorialUIReferences Instance;

    #region Serialized Variables

    [Header("UIElements")]
    public Transform ForegroundCanvas;
    public Transform MovementGoal;

    #endregion

    #region Unity Functions

    private void Awake()
    {
        Instance = this;
    }

    #endregion
}
