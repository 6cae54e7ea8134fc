/*
 * Scrolls the shop content so that a chosen segment sits near the top of the screen. Init must run
 * before any focusing, since it collects the segments the offset is computed from. The offset is
 * either set at once or approached over frames by a coroutine, and only one such coroutine is kept
 * at a time. The enum overload maps segment kinds to fixed ids.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopContentScroller : MonoBehaviour
{
    private Dictionary<string, int> dic;
    private RectTransform rectTransform;
    private ShopItemSegment[] segmentsInShop;
    private VerticalLayoutGroup verticalLayout;
    private Coroutine focusOnSegmentCoroutine;
    [SerializeField]
    private float focusSpeed = 3f;

    private float offsetY = 200;
    private float uiHeight = 1920f;

    private string coins = "MEMORY COINS";
    private string diamonds = "MEMORY DIAMONDS";
    private string boosters = "BOOSTERS";
    private string chest = "CHESTS";

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        verticalLayout = GetComponent<VerticalLayoutGroup>();
    }

    public void Init()
    {
        dic = new Dictionary<string, int>();
        segmentsInShop = GetComponentsInChildren<ShopItemSegment>();
    }

    /// <summary>
    /// Matches by id in child order, and only active segments before the match add their height
    /// plus the layout spacing. An unknown name only logs an error.
    /// </summary>
    public void FocusOnSegment(string segmentName, bool instant = true)
    {
        float desiredY = 0f;
        bool foundSegment = false;

        for (int i = 0; i < segmentsInShop.Length && !foundSegment; i++)
        {
            if (segmentName != segmentsInShop[i].id)
            {
                if (segmentsInShop[i].gameObject.activeInHierarchy)
                {
                    desiredY += segmentsInShop[i].GetComponent<RectTransform>().sizeDelta.y;
                    desiredY += verticalLayout.spacing;
                }
            }
            else
            {
                foundSegment = true;
            }
        }

        if (foundSegment)
        {
            // Adds 1920 / 2 - 200 = 760, then caps the result at the content height minus 1920.
            // For example, two active segments 500 high with spacing 20 before the target give
            // 1040 + 760 = 1800; with content 3000 high, the cap of 1080 applies.
            desiredY += uiHeight / 2 - offsetY;
            float max = GetComponent<RectTransform>().sizeDelta.y - uiHeight;
            desiredY = Mathf.Min(desiredY, max);

            if (instant)
            {
                rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, desiredY);
            }
            else
            {
                StopFocusCoroutine();
                focusOnSegmentCoroutine = StartCoroutine(FocusOnSegmentCoroutine(desiredY));
            }
        }
        else 
        {
            Debug.LogError($"{segmentName} is missing from shop");
        }
    }

    private IEnumerator FocusOnSegmentCoroutine(float desiredY)
    {
        // Each frame moves a deltaTime * focusSpeed fraction of the remaining gap, then snaps to
        // the target once within 10 units.
        while (Mathf.Abs(rectTransform.anchoredPosition.y - desiredY) > 10)
        {
            rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition, new Vector2(rectTransform.anchoredPosition.x, desiredY), Time.deltaTime * focusSpeed);
            yield return null;
        }
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, desiredY);
    }

    /// <summary>
    /// Enum values without a case do nothing.
    /// </summary>
    public void FocusOnSegment(ShopContentSegmentType type, bool instant = true)
    {
        switch (type)
        {
            case ShopContentSegmentType.coins:
                FocusOnSegment(coins, instant);
                break;
            case ShopContentSegmentType.diamonds:
                FocusOnSegment(diamonds, instant);
                break;
            case ShopContentSegmentType.boosters:
                FocusOnSegment(boosters, instant);
                break;
            case ShopContentSegmentType.chest:
                FocusOnSegment(chest, instant);
                break;
        }
    }

    public void StopFocusCoroutine()
    {
        if (focusOnSegmentCoroutine != null)
        {
            StopCoroutine(focusOnSegmentCoroutine);
            focusOnSegmentCoroutine = null;
        }
    }
}
