/*
 * Keeps at most one bottom-bar slot highlighted. HighlightSlot un-highlights the previous slot
 * before highlighting the new one and remembers its index.
 */
using UnityEngine;

public class BottomUIBarController : MonoBehaviour
{
    [SerializeField] private BottomButtonSlotController[] slots;

    /// <summary>
    /// Starts at 0, so HighlightSlot(0) returns early until another slot has been chosen.
    /// </summary>
    private int currentHighlightedId = 0;

    public void HighlightSlot(int id)
    {
        if (id == currentHighlightedId)
        {
            return;
        }

        if (slots == null)
        {
            Debug.LogError("slots is null");
            return;
        }

        if (id < 0 || id >= slots.Length)
        {
            Debug.LogError("id is invalid");
            return;
        }

        // Moving from 0 to 2 downlights slot 0, records 2, then highlights slot 2. Out-of-range
        // ids are rejected before any slot changes.
        DownlightSlot(currentHighlightedId);
        currentHighlightedId = id;

        slots[id].Highlight();
    }

    public void DownlightSlot(int id)
    {
        if (slots == null)
        {
            Debug.LogError("slots is null");
            return;
        }

        if (id < 0 || id >= slots.Length)
        {
            Debug.LogError("id is invalid");
            return;
        }

        slots[id].Downlight();
    }
}
