/*
 * Static match result fields; SummaryInit reads winner to pick its layout.
 */
using UnityEngine;

public class SummaryScreenData
{
    public static string winner;
    public static float xp;
}
