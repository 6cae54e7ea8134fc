/*
 * Builds a grid of booster buttons on the collection screen and keeps each booster's UI and data
 * keyed by type. CreateBoosters sizes the grid, creates one shared info popup and the buttons,
 * then applies the current state. Clicking a booster with none left switches the bottom panel;
 * otherwise the click opens the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionBoostersSegment : MonoBehaviour
{
    private Dictionary<string, CollectionBoosterUI> boostersUIDic;
    private Dictionary<string, BoosterDataResult> boostersDataDic;

    private CollectionBoosterPopup popup;

    private int shopScreenIndex;

    void Awake()
    {
        boostersUIDic = new Dictionary<string, CollectionBoosterUI>();
        boostersDataDic = new Dictionary<string, BoosterDataResult>();
    }

    public void CreateBoosters(BoosterDataResult[] boosters, CollectionUI collectionUI, List<GameObject> eventPassTargets)
    {
        GridLayoutGroup gridLayout = GetComponent<GridLayoutGroup>();
        // itemsPerRow is a float, so the division keeps its fraction and 7 boosters at 3 per row
        // give 3 rows.
        int rows = Mathf.CeilToInt(boosters.Length / collectionUI.config.itemsPerRow);
        // Height is spacing times (rows - 1), plus cell height times rows, plus top and bottom
        // padding: 3 rows of 200 with spacing 20 and padding 10 each gives 660.
        GetComponent<RectTransform>().sizeDelta = new Vector2(collectionUI.config.screenWidth, gridLayout.spacing.y * (rows-1) + gridLayout.cellSize.y * rows + gridLayout.padding.top + gridLayout.padding.bottom);
        // One popup, placed under the enclosing Canvas, serves every booster.
        popup = Instantiate(collectionUI.boosterPopupPrefab, GetComponentInParent<Canvas>().transform).GetComponent<CollectionBoosterPopup>();
        foreach (var booster in boosters)
        {
            var boosterBtn = Instantiate(collectionUI.boosterPrefab, this.transform).GetComponent<Button>();
            // Each lambda captures its own booster, so every button reports its own type.
            boosterBtn.onClick.AddListener(() => { OnClickBooster(booster.type); });
            // Dictionary.Add throws if two boosters share a type.
            boostersUIDic.Add(booster.type, boosterBtn.GetComponent<CollectionBoosterUI>());
            boostersDataDic.Add(booster.type, booster);
        }

        UpdateBoostersState(boosters, eventPassTargets);
    }

    public void UpdateBoostersState(BoosterDataResult[] boosters, List<GameObject> eventPassTargets)
    {
        foreach (var booster in boosters)
        {
            // Each type passed here must have been created by CreateBoosters, or the lookup
            // throws.
            boostersUIDic[booster.type].UpdateVisuals(booster);
            boostersUIDic[booster.type].SetEventPass(eventPassTargets);
        }
    }

    public void OnClickBooster(string type)
    {
        // Reads the amount stored at creation, which UpdateBoostersState does not replace.
        if (boostersDataDic[type].amount == 0)
        {
            WelcomeUIReferences.Instance.bottomPanelScript.Swap(shopScreenIndex);
        }
        else
        {
            popup.OpenPopup(boostersDataDic[type]);
        }
    }
}
