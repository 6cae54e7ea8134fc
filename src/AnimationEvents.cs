using UnityEngine;

/// <summary>
/// Added by IntroScript to the intro board animation so the clip's animation events have a
/// receiver; the code relies on none of them.
/// </summary>
public class AnimationEvents : MonoBehaviour
{
}
