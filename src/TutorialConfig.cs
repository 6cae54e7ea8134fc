/*
 * Static state shared by the tutorial scripts: the card grid, turn flags and turn time. Reset
 * restores the defaults and replaces grid with a new dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialConfig
{
    /// <summary>
    /// Maps a cell index to its card value. TutorialBot only picks cards whose index is a key here.
    /// </summary>
    public static Dictionary<int, int> grid = new Dictionary<int, int>();
    public static CardConfig card1;
    public static CardConfig card2;
    public static bool playerTurn; 
    public static bool matchedLast;
    public static float turnTime = 5f;
    public static bool gameplayStarted = false;

    public static void Reset(){
        grid = new Dictionary<int, int>();
        card1 = null;
        card2 = null;
        playerTurn = false;
        matchedLast = false;
        gameplayStarted = false;
        turnTime = 5f;
    }
}
