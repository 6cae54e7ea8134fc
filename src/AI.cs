using UnityEngine;
using System.Collections.Generic;

/*
 AI is hitting randomly the first card. 
 Every next card opening in place which is remembered has a bank which is going up by certain value every turn.
 How long next card will be opened is a random multiplier N of unitaly defined time (eg revealTime * N) refreshed in every turn
 If in first chosen place memory head (card type and position) nothing, bot attempts to open first known pair
 For every turn of AI, last known tile placement is remember 
    */

public class AI : MonoBehaviour
{
    /// <summary>
    /// Turn length budget for the bot, set to a third of the configured turn time when the bot is
    /// switched on.
    /// </summary>
    float duration;
    int card1, card2;
    bool ai;
    public GridUI gridui;
    GameObject[] gridElements;
    bool aifoundpair;

    int index1, index2;

    [Tooltip("Chance of remembering the tile after first reveal [0-1]"), Range(0f, 1f)]
    public float startLearningFactor;
    [Tooltip("Multiplier to the remembering chance after next reveals")]
    public float learningMultiplier;
    [Tooltip("Multipler which sets the maximum time after which a tile will be revealed by AI [0-1]"), Range(0f, 1f)]
    public float revealSpeed;

    /// <summary>
    /// A struct, so List.Remove matches by value: it removes the first entry with the same index,
    /// value and factor.
    /// </summary>
    struct RememberedCard
    {
        public int index;
        public int value;
        /// <summary>
        /// Remember chance. An entry passes a recall check when factor plus a roll in [0,1] exceeds
        /// 1, so a factor of 0.3 succeeds about 30% of the time and a factor of 1 or more always
        /// succeeds.
        /// </summary>
        public float factor;//recognition factor on card reveal, gets higher factor after every subsequent choice of the tile pair containing this tile
        public RememberedCard(int a, int b, float c)
        {
            index = a;
            value = b;
            factor = c;
        }
    }

    List<RememberedCard> remembered;
    RememberedCard toremove1 = new RememberedCard();
    RememberedCard toremove2 = new RememberedCard();

    void Start()
    {
        // AIPair runs on every start message, so the bot picks again at the start of each turn;
        // OnDestroy unsubscribes it.
        NotificationCenter.Instance.StartMessageEvent += AIPair;
        gridElements = gridui.GetGrid();
    }

    /// <summary>
    /// Toggles the bot on or off. The memory is cleared on every call, so turning the bot off and
    /// on again forgets all tiles.
    /// </summary>
    public void AIInvoker()
    {
        remembered = new List<RememberedCard>();
        if (!ai)
        {
            // Example: a turn time of 30 gives a duration of 10.
            duration = MainConfig.Instance.gameplayConf.turnTime / 3f;
            ai = true;
            AIPair();
            MainConfig.Instance.gameplayConf.isAi = true;
        }
        else
        {
            ai = false;
            MainConfig.Instance.gameplayConf.isAi = false;
        }
    }

    public void GetLastTurn()
    {
        //gets the information about the last move and saves it in the list of remebered cards when valid, if not invalid card is saved or updated
        if (LastTurnResult.turnResult != null)
        {
            TurnResult t = LastTurnResult.turnResult;
            CardResult c1 = t.cards.firstCard;
            CardResult c2 = t.cards.secondCard;

            //assume that cards have not been remembered
            bool firstIsNew = true;
            bool secondIsNew = true;

            // A valid turn means the pair was matched, so those tiles leave the board and are
            // dropped from memory.
            if (t.valid)
            {
                // Removing inside foreach is followed at once by break, so the enumerator is never
                // advanced after the list changes.
                foreach (RememberedCard k in remembered)
                {
                    if (c1.index == k.index)
                    {
                        //card has been remembered so remove it from the list
                        remembered.Remove(k);
                        break;
                    }
                }
                foreach (RememberedCard k in remembered)
                {
                    if (c2.index == k.index)
                    {
                        //card has been remembered so remove it from the list
                        remembered.Remove(k);
                        break;
                    }
                }

            }
            else
            {
                // On a mismatch, a card already in memory has its factor multiplied by
                // learningMultiplier and moves to the end of the list. Example: 0.3 with a
                // multiplier of 1.5 becomes 0.45.
                foreach (RememberedCard k in remembered)
                {
                    try
                    {
                        if (k.index == c1.index)
                        {
                            //card has been remembered so update the remembering factor
                            RememberedCard reToAdd = new RememberedCard(k.index, k.value, k.factor * learningMultiplier);
                            remembered.Remove(k);
                            remembered.Add(reToAdd);
                            firstIsNew = false;
                            break;
                        }
                    }
                    catch { }
                }
                foreach (RememberedCard k in remembered)
                {
                    try
                    {
                        if (k.index == c2.index)
                        {
                            //card has been remembered so update the remembering factor
                            RememberedCard reToAdd = new RememberedCard(k.index, k.value, k.factor * learningMultiplier);
                            remembered.Remove(k);
                            remembered.Add(reToAdd);
                            secondIsNew = false;
                            break;
                        }
                    }
                    catch { }
                }

                // Cards not yet in memory are added with the starting factor.
                if (firstIsNew)
                {
                    //add the 1st card to remembered
                    RememberedCard reToAdd = new RememberedCard(c1.index, c1.value, startLearningFactor);
                    remembered.Add(reToAdd);
                }
                if (secondIsNew)
                {
                    //add the 2nd card to remembered
                    RememberedCard reToAdd = new RememberedCard(c2.index, c2.value, startLearningFactor);
                    remembered.Add(reToAdd);
                }
            }
        }
    }

    public void AIPair()
    {
        if (gridElements == null) gridElements = gridui.GetGrid();

        if (ai)
        {
            // Memory is updated from the previous turn before choosing, so tiles revealed last
            // turn can already be used.
            GetLastTurn();
            if (MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn)
            {
                // The random fallback picks need at least one active tile, and a second active
                // tile with a different index; otherwise these loops never end.
                index1 = Random.Range(0, gridElements.Length);
                while (!gridElements[index1].GetComponent<TileScripts>().isActive)
                {
                    index1 = Random.Range(0, gridElements.Length);
                }
                index2 = Random.Range(0, gridElements.Length);
                while (!gridElements[index2].GetComponent<TileScripts>().isActive || index2 == index1)
                {
                    index2 = Random.Range(0, gridElements.Length);
                }

                //AI looking for pair
                aifoundpair = false;
                // FindPair may overwrite the random indices with a remembered pair.
                FindPair();
                //remove chosen tiles from remembered in case AI has found pair
                if (aifoundpair)
                {
                    // The pair is dropped from memory now, so it is not chosen again even if the
                    // valid-turn update misses it.
                    remembered.Remove(toremove1);
                    remembered.Remove(toremove2);
                }

                card1 = index1;
                card2 = index2;

                // The two delays are drawn independently from [0, duration * revealSpeed), so the
                // second tile can be clicked before the first. Example: duration 10 and
                // revealSpeed 0.5 give delays below 5 seconds.
                float t1 = Random.Range(0, duration * revealSpeed);
                float t2 = Random.Range(0, duration * revealSpeed);
                Invoke("AISelect1", t1);
                Invoke("AISelect2", t2);
            }
        }
    }

    /// <summary>
    /// Walks memory in list order. Each entry gets one recall roll, and on success the first other
    /// remembered tile with the same value completes the pair. A successful roll with no partner in
    /// memory does nothing.
    /// </summary>
    void FindPair()
    {

        if (remembered.Count != 0)
        {
            foreach (RememberedCard r in remembered)
            {
                float roll = Random.Range(0f, 1f);
                if (r.factor + roll > 1)
                {
                    foreach (RememberedCard q in remembered)
                    {
                        if (q.value == r.value && q.index != r.index)
                        {
                            index1 = r.index;
                            index2 = q.index;
                            toremove1 = r;
                            toremove2 = q;
                            aifoundpair = true;
                            break;
                        }
                    }
                }
                if (aifoundpair)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The click is sent through the same handler as a player tap, so the tile rules apply equally
    /// to the bot.
    /// </summary>
    public void AISelect1()
    {
        gridElements[card1].GetComponent<TileScripts>().OnMouseDown1();
    }
    public void AISelect2()
    {
        gridElements[card2].GetComponent<TileScripts>().OnMouseDown1();
    }

    /// <summary>
    /// When Repeat.repeat is set, the bot is toggled and the flag is cleared so the toggle happens
    /// only once.
    /// </summary>
    public void CheckIfAIActive()
    {
        if (Repeat.repeat)
        {
            AIInvoker();
            Repeat.repeat = false;
        }
    }

    void OnDestroy()
    {
        NotificationCenter.Instance.StartMessageEvent -= AIPair;
    }
}
