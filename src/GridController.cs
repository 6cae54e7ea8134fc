using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps which tiles are frozen by the freeze booster; a tile the opponent froze ignores taps. Made on first
/// use when the scene holds none, and gone with the scene, so no freeze outlives its match.
/// </summary>
public class GridController : MonoBehaviour
{
    private static GridController instance;

    // Frozen tile → whether the player froze it.
    private readonly Dictionary<int, bool> frozenCards = new Dictionary<int, bool>();

    public static GridController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("GridController").AddComponent<GridController>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Boosters are only used on one's own turn, so a freeze arriving on the player's turn is the
    /// player's.
    /// </summary>
    public void FreezeCards(int[] indexes)
    {
        bool frozenByPlayer = MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn;
        foreach (int index in indexes)
        {
            if (frozenCards.TryAdd(index, frozenByPlayer))
            {
                GetBoosterAnimator(index).StartFreezeAnimation(frozenByPlayer);
            }
        }
    }

    public void UnfreezeCards(int[] indexes)
    {
        foreach (int index in indexes)
        {
            if (frozenCards.Remove(index))
            {
                GetBoosterAnimator(index).StopFreezeAnimation();
            }
        }
    }

    /// <summary>
    /// A shuffle moves each frozen tile's mark with its tile.
    /// </summary>
    public void MoveFrozenCards(ShuffledCard[] cards)
    {
        Dictionary<int, bool> before = new Dictionary<int, bool>(frozenCards);
        foreach (ShuffledCard card in cards)
        {
            frozenCards.Remove(card.source);
        }
        foreach (ShuffledCard card in cards)
        {
            if (before.TryGetValue(card.source, out bool frozenByPlayer))
            {
                frozenCards[card.destination] = frozenByPlayer;
            }
        }
    }

    public bool IsCardFrozen(int index)
    {
        return frozenCards.TryGetValue(index, out bool frozenByPlayer) && !frozenByPlayer;
    }

    private CardBoosterAnimatorController GetBoosterAnimator(int index)
    {
        return GameplayUIReferences.Instance.gridUI.GetGrid()[index].GetComponentInChildren<CardBoosterAnimatorController>(true);
    }
}
