/*
 * Shares the most recent turn result through one static field.
 */
using UnityEngine;

public class LastTurnResult
{
    public static TurnResult turnResult;
}
