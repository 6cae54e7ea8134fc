/*
 * Turns a horizontal ScrollRect into a paged world picker. Awake and Start read the panels array,
 * scale panels to the screen's aspect ratio and pad the layout so the first and last panels can be
 * centred. Drags are tracked in Update and settled in OnEndDrag. Programmatic swaps come from the
 * Swap methods and from the ScrollToWorld notification. All motion goes through the MoveTo
 * coroutine, which sets currentPanel, stores the chosen world, triggers a WorldComponent unlock
 * when asked, and refreshes each card's visibility blend.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//To be added to content. Contains panels with images.
public class WorldPanelScroll : MonoBehaviour, IEndDragHandler, IDragHandler, IBeginDragHandler
{
    /// <summary>
    /// Duration in seconds of a snap animation; passed as MoveTo's time.
    /// </summary>
    public float moveSpeed = 0.8f;

    public Transform content;

    public Transform panel;
    public Transform prefab;
    public Transform canvas;
    public AnimationCurve movementCurve;
    public Vector3 minPos;

    public Vector3 maxPos;

    //Referenced from content
    UnityEngine.UI.ScrollRect rect;

    //Referenced from content
    public UnityEngine.UI.ScrollRect shopRect;
    /// <summary>
    /// Set by SetMargins to the content width.
    /// </summary>
    float singleWidth;
    /// <summary>
    /// Index of the panel the scroller is on. MoveTo and CheckMainPanel overwrite it, and the swap
    /// methods step it.
    /// </summary>
    int currentPanel;

    /// <summary>
    /// Stays true until the first CheckMainPanel, so only the first drag syncs currentPanel from
    /// the scroll position.
    /// </summary>
    bool firstSwipe = true;

    public Transform mainPanel;

    /// <summary>
    /// Kept as a float so the divisions in MoveTo, ResetPosition and the boundary math use
    /// floating-point arithmetic. It must match panels.Length.
    /// </summary>
    float numberOfPanels;
    /// <summary>
    /// Screen aspect ratio minus the reference aspect ratio; set by SetPanelSize.
    /// </summary>
    float proportion;

    void Awake()
    {
        // Seeds the list with 0. Reload restores the same single entry.
        scrollablePanels.Add(0);
        rect = content.GetComponent<UnityEngine.UI.ScrollRect>();
        numberOfPanels=panels.Length;
    }

    void Start()
    {
        // Paired with the unsubscribe in OnDestroy so the NotificationCenter singleton does not
        // call a destroyed scroller.
        NotificationCenter.Instance.ScrollToWorld += UnlockNewWorld;
        SetPanelSize();
        SetMargins();
    }

    void OnDestroy(){
        NotificationCenter.Instance.ScrollToWorld -= UnlockNewWorld;
    }

    //Public functions
    public void Reload()
    {
        Debug.Log("reloaded");
        foreach(Transform t in panels)
        {
        }
        // Clears the panels and the scrollable list. AddPanel then grows the array again from
        // empty.
        panels = new Transform[0];
        scrollablePanels.Clear();
        scrollablePanels.Add(0);
        numberOfPanels = this.panels.Length;
        Debug.Log("reloaded1");
    }

    void PrintArray()
    {
        foreach(int i in scrollablePanels)
        Debug.Log("scrollablepanels: "+i);
        Debug.Log("reloaded2");
    }


    public Transform[] panels;

    /// <summary>
    /// Only PrintArray reads this list.
    /// </summary>
    List<int>  scrollablePanels = new List<int>();

    float startDrag;

    /// <summary>
    /// True between OnBeginDrag and OnEndDrag; gates the position sampling in Update.
    /// </summary>
    bool isDragging = false;

    /// <summary>
    /// Normalized x from the latest frame while dragging. prevPos holds the frame before it, and
    /// together they give the last drag direction.
    /// </summary>
    float lastPos;
    float prevPos;

    /// <summary>
    /// Centres on mainPanel's slot. For example, with 4 panels and mainPanel at index 2, x becomes
    /// 2/3. If mainPanel is not in the array, nothing changes.
    /// </summary>
    public void ResetPosition(){
        int index = 0;
        foreach(Transform t in this.panels)
        {
            if(t == mainPanel)
            {
                rect.normalizedPosition = new Vector2(index/(numberOfPanels-1), rect.normalizedPosition.y);
            }
            index++;
        }
    }


    /// <summary>
    /// Appends the panel, keeps numberOfPanels in step with the array, and re-centres on the main
    /// panel because each slot's normalized position shifts when the count changes.
    /// </summary>
    public void AddPanel(Transform panel)
    {
        Array.Resize(ref panels, panels.Length + 1);
        panels[panels.Length - 1] = panel;
        numberOfPanels++;
        ResetPosition();
    }


    PointerEventData ped;

    void Update()
    {
        // Samples only while dragging, so OnEndDrag sees the direction of the final drag frame.
        if(isDragging)
        {
        prevPos = lastPos;
        lastPos = rect.normalizedPosition.x;
        }
    }

    public void SwapToPanel(int i)
    {
        StartCoroutine(MoveTo(rect, i, moveSpeed, false));
    }

    /// <summary>
    /// Reached through the ScrollToWorld notification. isNew set to true makes MoveTo call
    /// SetUnlock on the destination world.
    /// </summary>
    public void UnlockNewWorld(int i)
    {
        AudioMgr.instance.PlayWorldUnlockSting();
        SwapTo(i,true);
    }

    public void SwapTo(int i, bool isNew = false)
    {
        // Clamps the target into range. For example, 7 with 5 panels becomes 4.
        i = Mathf.Clamp(i, 0, panels.Length - 1);
        Debug.Log("Swapping " + i);
        CheckMainPanel();
        StartCoroutine(MoveTo(rect, i, moveSpeed, isNew));
        currentPanel--;
        if(currentPanel < 0)
        currentPanel = 0;
    }

    public void Swap(int i)
    {
        i = Mathf.Clamp(i, 0, panels.Length - 1);
        Debug.Log("Swapping " + i);
        CheckMainPanel();
        StartCoroutine(MoveTo(rect, i, moveSpeed, false));
        currentPanel--;
    }

    public void SwapLeft()
    {
        // Refreshes currentPanel from the scroll position first, so the step starts from where the
        // user is actually looking.
        CheckMainPanel();
        if(currentPanel != 0)
        {
            Debug.Log("Swapping from " + currentPanel + " to " + (currentPanel - 1));
            StartCoroutine(MoveTo(rect, currentPanel - 1, moveSpeed, false));
            currentPanel--;
        }
        else
        Debug.LogError("Cant swap, current position: " + currentPanel);
    }

    public void SwapRight()
    {
        CheckMainPanel();
        // Compares against the float count; at the last panel it only logs.
        if(currentPanel != numberOfPanels - 1)
        {
            Debug.Log("Swapping from " + currentPanel + " to " + (currentPanel + 1));
            StartCoroutine(MoveTo(rect, currentPanel + 1, moveSpeed, false));
            currentPanel++;
        }
        else
        Debug.LogError("Cant swap, current position: " + currentPanel);
    }

    /// <summary>
    /// Builds a synthetic drag event aimed at the ScrollRect's object, already marked as used.
    /// </summary>
    public PointerEventData SetPointer()
    {
        PointerEventData pointer;
        pointer = new PointerEventData(EventSystem.current);
        pointer.dragging = true;
        pointer.pointerDrag = rect.gameObject;
        pointer.Use();
        pointer.useDragThreshold = true;
        return pointer;
    }

    /// <summary>
    /// Boundaries are the midpoints between panel slots, and slot i sits at i/(n-1). ss = 2n-2, so
    /// boundary i = (2i+1)/(2(n-1)). For example, with 3 panels, ss is 4 and the boundaries are
    /// 0.25, 0.75 and 1.25. A position past every boundary leaves currentPanel unchanged.
    /// </summary>
    void CheckMainPanel()
    {
        float[] positions = new float[(int)numberOfPanels];
        float ss = numberOfPanels + (numberOfPanels - 2); //MAGIC NUMBER, DONT KNOW WHY BUT THIS WORKS!
        for (int i = 0; i < numberOfPanels; i++)
        {
            positions[i] = (1 / ss) + ((1 / ss) * (2 * i));
        }

        float currentPos = content.GetComponent<UnityEngine.UI.ScrollRect>().normalizedPosition.x;
        int index = 0;
        foreach (float j in positions)
        {
            if (currentPos < j)
            {
                currentPanel = index;
                Debug.Log("Check first swipe: " + currentPos + " " + j);
                break;
            }
            index++;
        }
        firstSwipe = false;
    }

    /// <summary>
    /// Uses the same midpoint boundaries as CheckMainPanel but returns the index. For 3 panels, x
    /// 0.6 is below 0.75 and gives panel 1.
    /// </summary>
    int CheckCurrentPanel()
    {
        float[] positions = new float[(int)numberOfPanels];
        float ss = numberOfPanels + (numberOfPanels - 2); //MAGIC NUMBER, DONT KNOW WHY BUT THIS WORKS!
        for (int i = 0; i < numberOfPanels; i++)
        {
            positions[i] = (1 / ss) + ((1 / ss) * (2 * i)); 
        }

        float currentPos = content.GetComponent<UnityEngine.UI.ScrollRect>().normalizedPosition.x;
        Debug.Log("Check current panel: " + numberOfPanels + " " + positions[0] + " " + currentPos);

        int index = 0;
        foreach (float j in positions)
        {
            if (currentPos < j)
            {
                return index;
            }
            index++;
        }
        // Positions beyond every boundary fall back to the last panel.
        return positions.Length - 1;
    }

    void SetPanelSize()
    {

        float desiredProp;
        float actualProp;
        // Panels shrink by (actual aspect ratio minus reference aspect ratio). For example, a
        // 1080x1920 reference (0.5625) on a 1080x2340 screen (about 0.4615) gives -0.101, so
        // panels grow about 10%.
        var reference = canvas.GetComponent<CanvasScaler>().referenceResolution;
        desiredProp = reference.x / canvas.GetComponent<CanvasScaler>().referenceResolution.y;
        actualProp = (float)Screen.width / (float)Screen.height;
        proportion = actualProp - desiredProp;
        foreach (Transform x in panels)
        {
            x.localScale = x.localScale - (x.localScale * proportion);
        }
        numberOfPanels = panels.Length;
    }

    void SetMargins()
    {
        float width;

        width = content.GetComponent<RectTransform>().rect.width;

        float width2 = prefab.GetComponent<RectTransform>().rect.width;
        // Half the gap between the content width and one panel. For example, 1080 and 800 give 140
        // px each side, letting the first and last panels sit centred.
        float borders = (width - width2) / 2;

        panel.GetComponent<HorizontalLayoutGroup>().padding.left = (int)borders;
        panel.GetComponent<HorizontalLayoutGroup>().padding.right = (int)borders;
       
        singleWidth = width;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        ped = eventData;
        isDragging = true;
        if(firstSwipe)
        {
            CheckMainPanel();
        }
        // The drag start is stored, though OnEndDrag uses the prevPos/lastPos direction to decide
        // the step.
        startDrag = rect.normalizedPosition.x;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;
        float length = rect.normalizedPosition.x;
        float absLength = Mathf.Abs(startDrag - length);
        float threshold = 1/(numberOfPanels * 8);
        int nextPos= currentPanel;
        // The panel whose midpoint range holds the current scroll position.
        int currentPosCache = CheckCurrentPanel();

        if(eventData == null){
            Debug.Log("Eventdata null");
            absLength = 0;
        }
        // If the drag already crossed a midpoint boundary, snap to that panel.
        if(currentPosCache != nextPos)
        {
            Debug.Log("Moving from " + currentPanel + " to " + currentPosCache);
            StartCoroutine(MoveTo(rect, currentPosCache, moveSpeed, false));
        }
        else{
            // Otherwise step one panel in the direction of the last drag frame. prevPos greater
            // than lastPos means moving left, and each step stays within bounds.
            if (prevPos-lastPos > 0 && nextPos > 0)
            {
                nextPos = currentPanel - 1;
            }
            else if (prevPos-lastPos < 0 && nextPos < (numberOfPanels - 1))
            {
                nextPos = currentPanel + 1;
            }
            Debug.Log("Moving from " + prevPos + " to " + lastPos);
            Debug.Log("Moving from " + currentPanel + " to " + nextPos);
            Debug.Log("INDEX: " + nextPos);
            // Without event data, return to the current panel instead of stepping.
            if(eventData == null){
                StartCoroutine(MoveTo(rect, currentPanel, moveSpeed, false));
            }
            else{
                StartCoroutine(MoveTo(rect, nextPos, moveSpeed, false));
            }
     
        }
    }

    /// <summary>
    /// Scrolling is disabled for the whole animation so user drags can't fight the lerp. It is
    /// turned back on after the final snap.
    /// </summary>
    IEnumerator MoveTo(UnityEngine.UI.ScrollRect rect, float destIndex, float time, bool isNew = false)
    {
        currentPanel = (int)destIndex;
        rect.horizontal = false;
        if(WorldsManager.Instance.ChangeWorldPossible())
        {
            // The world number is one-based, so panel 0 is world 1. It is skipped once
            // WorldComponent has turned world changes off.
            PreferencesConfig.preferences.world = currentPanel + 1;
        }
        Vector2 pos1 = rect.normalizedPosition;
        // Slot i's normalized x is i/(n-1). For example, panel 2 of 5 gives 0.5.
        Vector2 pos2 = new Vector2(destIndex * (1f/(numberOfPanels-1)), 0);

        float start = Time.time;
        float initTime = time;

        while (start + time > Time.time)
        {
            // True only on the iteration that runs in the same frame the coroutine started, so the
            // unlock fires once, at the start of the move.
            if(start == Time.time)
            {
                foreach(var x in panels)
                {
                    WorldComponent w = null;
                    WrapperController c = x.GetComponent<WrapperController>();
                    if(c != null)
                    {
                        w = c.GetWrapperContent().GetComponent<WorldComponent>();
                    }
                    if(w != null && x == panels[currentPanel])
                    {
                        if(isNew)
                        {
                            w.SetUnlock();
                            Debug.Log("Unlocked new world, wohoo!");
                        }
                    }
                }
            }
            float curve = movementCurve.Evaluate((Time.time - start)/ time);
            // Moves linearly by elapsed time over time.
            rect.normalizedPosition = Vector2.Lerp(pos1, pos2, (Time.time - start)/time);
            // Updates every card's fade each step as the cards move across the screen.
            SetWorldsBlend();
            
            yield return new WaitForFixedUpdate();
        }
        // Snaps exactly to the target, because the loop stops short of t = 1.
        rect.normalizedPosition = pos2;
        rect.horizontal = true;
    }

    void SetPanels(Transform[] transforms)
    {
        numberOfPanels = transforms.Length;
        panels = transforms;
    }

    public void SetWorldsBlend()
    {
		for (int i = 0; i < panels.Length; i++)
		{
            // Panels without a WrapperController, or whose content has no WorldComponent, are
            // skipped.
            WrapperController c = panels[i].GetComponent<WrapperController>();
            WorldComponent w = null;
            if(c != null)
            {
                w = c.GetWrapperContent().GetComponent<WorldComponent>();
            }
            if(w != null)
            {
                w.SetVisibilityBlend();
            }
		}
    }

    /// <summary>
    /// Empty on purpose. Unity's input module picks a drag target only among objects with an
    /// IDragHandler, so without this OnBeginDrag and OnEndDrag would not be called here.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        return;

    }
}
