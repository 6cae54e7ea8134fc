/*
 * Keeps a list of spawned booster selection options under one parent. Options are added in order
 * and all destroyed on clear. They are looked up either by their position in that list or by
 * booster type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BoosterSelectionPanelUI : MonoBehaviour
{
    [SerializeField] private Transform boostersParent;
    [SerializeField] private BoosterSelectionOptionUI boosterSelectionOptionPrefab;

    private List<BoosterSelectionOptionUI> boosterSelectionOptions = new List<BoosterSelectionOptionUI>();

    public void ClearBoosterSelectionPanel()
    {
        for (int i = 0; i < boosterSelectionOptions.Count; i++)
        {
            Destroy(boosterSelectionOptions[i].gameObject);
        }

        // Unity defers Destroy, so the list is emptied explicitly to drop the references straight
        // away.
        boosterSelectionOptions.Clear();
    }

    public void AddBoosterSelectionOption(BoosterType type, string name, Sprite boosterSprite, int amount, UnityAction onClick)
    {
        boosterSelectionOptions.Add(Instantiate(boosterSelectionOptionPrefab, boostersParent));
        boosterSelectionOptions[boosterSelectionOptions.Count-1].SetBoosterSelectionOption(type, name, boosterSprite, amount, onClick);
    }

    public BoosterSelectionOptionUI GetBoosterOnId(int id)
    {
        // Ids outside the list return null instead of throwing.
        if (id < 0)
            return null;

        if (id >= boosterSelectionOptions.Count)
            return null;

        return boosterSelectionOptions[id];
    }

    public BoosterSelectionOptionUI GetBoosterOFType(BoosterType type)
    {
        // Returns the first option of that type, or null if none matches.
        return boosterSelectionOptions.Find(x => x.Type == type);
    }
}
