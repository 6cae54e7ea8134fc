/*
 * Plain data with two flags, main and booster, and no behaviour.
 */
using UnityEngine;

public class TutorialCompletionResult
{
    public bool main;
    public bool booster;
}
