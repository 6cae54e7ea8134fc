/*
 * Plays the scripted opponent in tutorial matches. BotMove uses the tiles left and the bot's score
 * to decide whether a turn may match or must miss. Both paths run OpponentTurnCoroutine, which
 * picks two indexes still present in TutorialConfig.grid and reveals them through
 * GameplayController 1.5 s apart. TryMemorizingOpponent stores the player's turned cards, and the
 * coroutine uses them to pick a known pair when it is allowed to match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialBot : MonoBehaviour
{
    /// <summary>
    /// May hold the same card more than once, and entries are only ever added, so every lookup also
    /// checks that the indexes are still keys in the grid.
    /// </summary>
    private List<CardConfig> memorizedCards = new List<CardConfig>();

    /// <summary>
    /// With the main flag set, every turn may match. Otherwise: tilesLeft 8 and botScore 0 may
    /// match; 8 and 1 misses; 6 may match; 4 misses. The last pair (tilesLeft 2) is checked before
    /// the score cap of 2, so it is always allowed.
    /// </summary>
    public void BotMove(int tilesLeft, int botScore)
    {
        if (ProfileController.Instance.playerProfile.tutorial.main)
        {
            float memorychance = 1;

            TryMatching(memorychance);
            return;
        }

        if (tilesLeft == 2)
        {
            TryMatching(1);
        }
        else if (botScore >= 2)
        {
            DontMatch();
        }
        else if (tilesLeft > 6)
        {
            if (botScore >= 1)
            {
                Debug.Log("remem NOT MATCHING");
                DontMatch();
            }
            else
            {
                TryMatching(1);
            }
        }
        else if (tilesLeft > 4)
        {
            TryMatching(1);
        }
        else
        {
            DontMatch();
        }
    }

    public void TryMemorizingOpponent(CardConfig card1, CardConfig card2)
    {
        // Each point removes two tiles, for example 12 − (1 + 2) × 2 = 6. Memorizing stops at 2
        // bot points, or at 1 point while more than 6 tiles remain.
        int tilesLeft = MainConfig.Instance.gridConf.size - (MainConfig.Instance.gameplayConf.opponentPoints + MainConfig.Instance.gameplayConf.playerPoints) * 2;
        if (MainConfig.Instance.gameplayConf.opponentPoints >= 2)
        {
            return;
        }

        if (tilesLeft > 6)
        {
            if (MainConfig.Instance.gameplayConf.opponentPoints >= 1)
            {
                return;
            }
            TryMemorizing(1, card1, card2);
        }
        else
        {
            TryMemorizing(1, card1, card2);
        }
    }

    private void DontMatch()
    {
        StartCoroutine(OpponentTurnCoroutine(false));
    }

    private void TryMatching(float memoryChance)
    {
        StartCoroutine(OpponentTurnCoroutine(true, memoryChance));
    }

    private void TryMemorizing(float memorychance, CardConfig card1, CardConfig card2)
    {
        // A chance of 1 gives memChance 10, and Random.Range(0, 10) yields 0 to 9, so both cards
        // are always kept. A chance of 0.5 gives 5, keeping a card on 6 of the 10 draws.
        int memChance = (int)(memorychance * 10);
        int memory = Random.Range(0, 10);
        if (memory <= memChance)
        {
            memorizedCards.Add(card1);
        }
        memory = Random.Range(0, 10);
        if (memory <= memChance)
        {
            memorizedCards.Add(card2);
        }
    }

    /// <summary>
    /// Returns the first two remembered cards with different indexes but the same value whose
    /// indexes are both still in the grid, or null if there are none.
    /// </summary>
    private CardConfig[] CheckIfRemembersTwo()
    {
        CardConfig[] cards = new CardConfig[2];
        foreach (CardConfig c in memorizedCards)
        {
            foreach (CardConfig d in memorizedCards)
            {
                if (c.index != d.index && c.value == d.value)
                {
                    if (TutorialConfig.grid.ContainsKey(c.index) && TutorialConfig.grid.ContainsKey(d.index))
                    {
                        cards[0] = c;
                        cards[1] = d;
                        return cards;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Looks for a remembered card at another index with the same value as card, with both indexes
    /// still in the grid.
    /// </summary>
    private CardConfig CheckIfRemembersOne(CardModel card)
    {
        foreach (CardConfig c in memorizedCards)
        {
            if (c.value == card.value && c.index != card.index)
            {
                if (TutorialConfig.grid.ContainsKey(c.index) && TutorialConfig.grid.ContainsKey(card.index))
                {
                    return c;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// When makemistakes is true, the second card can be any other card and memory is applied
    /// afterwards. When false, the loop redraws until the two values differ, so the turn cannot
    /// match. Each redraw waits one frame.
    /// </summary>
    IEnumerator OpponentTurnCoroutine(bool makemistakes, float memoryChance = 0)
    {
        yield return new WaitForSeconds(2); //reaction time
        if (TutorialConfig.grid.Count == 0)
        {
            yield break;
        }
        int i = Random.Range(0, MainConfig.Instance.gridConf.size); //pick card 1
        while (!TutorialConfig.grid.ContainsKey(i))
        {
            yield return new WaitForEndOfFrame();
            i = Random.Range(0, MainConfig.Instance.gridConf.size);
        }

        int i2 = Random.Range(0, MainConfig.Instance.gridConf.size); //second card


        if (makemistakes)
        {
            while (!TutorialConfig.grid.ContainsKey(i2) || i2 == i) //pick a different one
            {
                yield return new WaitForEndOfFrame();
                i2 = Random.Range(0, MainConfig.Instance.gridConf.size);
            }
        }
        else
        {
            while (!TutorialConfig.grid.ContainsKey(i2) || i2 == i || TutorialConfig.grid[i] == TutorialConfig.grid[i2]) //pick a card that doesn't match
            {
                yield return new WaitForEndOfFrame();
                i2 = Random.Range(0, MainConfig.Instance.gridConf.size);
            }
        }



        CardModel card = new CardModel();
        CardModel card2 = new CardModel();
        card.index = i;
        card2.index = i2;
        card.value = TutorialConfig.grid[i];
        card2.value = TutorialConfig.grid[i2];

        // A remembered pair overrides the single-card match by replacing both indexes. Only the
        // index fields change; the value fields keep the drawn values.
        if (makemistakes)
        {

            //try clever plays
            CardConfig cardThatMatchesFirst = CheckIfRemembersOne(card);
            if (cardThatMatchesFirst != null)
            {
                Debug.Log("Remembered one: " + cardThatMatchesFirst.index + " " + cardThatMatchesFirst.value + " " + card2.index + " " + card2.value);
                card2.index = cardThatMatchesFirst.index;
            }


            CardConfig[] c = CheckIfRemembersTwo();
            if (c != null)
            {
                Debug.Log("Remembered two: " + c[0].index + " " + c[1].index);
                card.index = c[0].index;
                card2.index = c[1].index;
            }
        }

        GameplayController.Instance.RevealCard(card);
        yield return new WaitForSeconds(1.5f);
        GameplayController.Instance.RevealCard(card2);
    }
}
