/*
 * Fills a fixed list of chosen booster slots in order, always using the first slot that isn't
 * taken.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ChosenBoostersPanelUI : MonoBehaviour
{
    [SerializeField] private List<ChosenBoosterUI> boosterSlots;

    public void AddBooster(Sprite boosterSprite, UnityAction onClick)
    {
        int slotId = GetFirstEmptySlotID();

        // When every slot is taken, the booster is dropped silently.
        if (slotId < 0)
        {
            return;
        }

        boosterSlots[slotId].SetBoosterSlot(boosterSprite, onClick);
    }

    public void ClearSlots(int startIndex = 0)
    {
        // Clears from startIndex to the end, e.g. ClearSlots(1) keeps only the first slot.
        for (int i = startIndex; i < boosterSlots.Count; i++)
        {
            RemoveBooster(i);
        }
    }

    void RemoveBooster(int slotId)
    {
        boosterSlots[slotId].SetBoosterSlot(null, null);
    }

    int GetFirstEmptySlotID()
    {
        for (int i = 0; i < boosterSlots.Count; i++)
        {
            if (!boosterSlots[i].IsTaken)
            {
                return i;
            }
        }

        return -1;
    }
}
