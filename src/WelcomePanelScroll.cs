/*
 * Snaps a horizontal ScrollRect of full-width panels to one panel at a time and moves a bottom
 * marker in step with the scroll position. Drags arrive through the Unity drag interfaces:
 * OnBeginDrag records the start, Update samples the position each frame, and OnEndDrag picks a
 * panel and starts the MoveTo coroutine, which animates normalizedPosition and updates
 * currentPanel. SwapScrolls listens for swipe-direction notifications and hands a live touch
 * between the outer horizontal scroller and the vertical ScrollRect inside a scrollable panel.
 * numberOfPanels must track panels.Length, because every conversion between panel index and scroll
 * position divides by it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class WelcomePanelScroll : MonoBehaviour, IEndDragHandler, IBeginDragHandler, IDragHandler
{
    /// <summary>
    /// Used as the duration in seconds of a MoveTo animation, not as a speed, so a larger value
    /// gives a slower slide.
    /// </summary>
    public float moveSpeed = 0.8f;
    public Transform content;
    public Transform panel;
    public Transform prefab;
    public Transform canvas;
    public AnimationCurve movementCurve;

    public Transform bottomHover;
    public Transform bottomHoverMin;
    public Transform bottomHoverMax;
    /// <summary>
    /// World-space end points for bottomHover; the marker is placed by lerping between them with
    /// the horizontal normalized position, so 0 puts it at minPos and 1 at maxPos.
    /// </summary>
    public Vector3 minPos = Vector3.zero;
    public Vector3 maxPos = Vector3.zero;

    private ScrollRect rect;
    public ScrollRect shopRect;
    private float singleWidth;
    /// <summary>
    /// Index of the panel the view is on or moving to; MoveTo overwrites it as soon as an animation
    /// starts.
    /// </summary>
    private int currentPanel;
    public Transform mainPanel;
    /// <summary>
    /// Kept as a float so the position maths divides without integer truncation; it must equal
    /// panels.Length, which AddPanel, SetPanels and SetPanelSize keep in step.
    /// </summary>
    private float numberOfPanels;
    private float proportion;
    private bool repositioning;
    public Transform[] panels;
    /// <summary>
    /// While true, the first drag recomputes currentPanel from the scroll position before anything
    /// else; CheckMainPanel clears it.
    /// </summary>
    private bool firstSwipe = true;
    private float startDrag;

    private bool isDragging;
    /// <summary>
    /// Horizontal normalized positions from the two latest frames of a drag; their difference is
    /// the per-frame drag speed OnEndDrag uses to flick to a neighbour.
    /// </summary>
    private float lastPos;
    private float prevPos;
    private bool isPopUp;

    private PointerEventData ped;

    //Disabling vertical swipe on some screens

    private bool verticalSwipeEnabled = true;
    /// <summary>
    /// Indices into panels whose first child holds a vertical ScrollRect that SwapScrolls switches
    /// on and off; index 0 is added in Awake, so panels[0] must have such a child.
    /// </summary>
    private List<int> scrollablePanels = new List<int>();

    private string lastMovement = string.Empty;

    void Awake()
    {

        scrollablePanels.Add(0);
        PrintArray();

        // The ScrollRect lives on content, not on this object, and every position read and write
        // goes through it.
        rect = content.GetComponent<ScrollRect>();
        numberOfPanels = panels.Length;
    }

    // Use this for initialization
    void Start()
    {
        NotificationCenter.Instance.ShowPopupMenuEvent += PopUpShown;
        NotificationCenter.Instance.HidePopupMenuEvent += PopUpHidden;
        NotificationCenter.Instance.SwipedEvent += SwapScrolls;

        // SetPanelSize runs before SetMargins, and both run in Start after Awake has cached rect
        // and the panel count.
        SetPanelSize();
        SetMargins();
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.ShowPopupMenuEvent -= PopUpShown;
        NotificationCenter.Instance.HidePopupMenuEvent -= PopUpHidden;
        NotificationCenter.Instance.SwipedEvent -= SwapScrolls;
    }

    //Test method

    private void PrintArray()
    {
        foreach (int x in scrollablePanels)
        {
            Debug.Log("scrollablepanels: " + x + string.Empty);
        }
    }

    void Update()
    {
        // Sampling only during a drag leaves the two positions from the end of the last drag in
        // place for OnEndDrag to compare.
        if (isDragging)
        {
            prevPos = lastPos;
            lastPos = rect.normalizedPosition.x;
        }
    }
              
    //Method to reset panel center position after new panel has been added

    private void ResetPosition()
    {
        // Normalized positions depend on the panel count, so after an append the main panel's x is
        // recomputed as index/(count - 1): with mainPanel at index 1, growing from 3 to 4 panels
        // moves x from 0.5 to about 0.33. If mainPanel is not in panels, nothing changes.
        int i = 0;
        foreach (Transform t in panels)
        {
            if (t == mainPanel)
            {
                rect.normalizedPosition = new Vector2(i / (numberOfPanels - 1), rect.normalizedPosition.y);
            }
            i++;
        }
    }

    /// <summary>
    /// Add new panel at the end of a list - to the right side everytime
    /// </summary>
    /// <param name="panel"></param>

    public void AddPanel(Transform panel, bool scrollable)
    {
        // Grows the array by one and bumps numberOfPanels before ResetPosition uses it; the new
        // panel's index is recorded as scrollable only when asked.
        System.Array.Resize(ref panels, panels.Length + 1);
        panels[panels.Length - 1] = panel;
        numberOfPanels++;
        ResetPosition();

        if (scrollable)
        {
            scrollablePanels.Add(panels.Length - 1);
        }

        PrintArray();
    }

    /// <summary>
    /// Move from current panel to I
    /// </summary>
    /// <param name="i"></param>
    public void SwapToPanel(int i)
    {
        // Unlike Swap, this skips CheckMainPanel, so the bottom marker follows the slide only if
        // the stored currentPanel already differs from i.
        StartCoroutine(MoveTo(rect, i, moveSpeed));
    }

    public void Swap(int i)
    {
        // CheckMainPanel refreshes currentPanel from the real scroll position so MoveTo can tell
        // whether the view actually changes panel.
        CheckMainPanel();
        StartCoroutine(MoveTo(rect, i, moveSpeed));
        currentPanel = i;
    }

    public void SwapInstant(int i)
    {
        CheckMainPanel();
        // A time of 0 makes MoveTo skip its loop and snap straight to the panel.
        StartCoroutine(MoveTo(rect, i, 0));
        currentPanel = i;
    }

    /// <summary>
    /// Go one panel to the left
    /// </summary>
    public void SwapLeft()
    {
        CheckMainPanel();

        // Index 0 is the leftmost panel; a swap past it only logs an error.
        if (currentPanel != 0)
        {
            Debug.Log("Swapping from " + currentPanel + " to " + (currentPanel - 1));
            StartCoroutine(MoveTo(rect, currentPanel - 1, moveSpeed));
            currentPanel -= 1;

        }
        else
        {
            Debug.LogError("Cant swap, current position: " + currentPanel);
        }
    }

    /// <summary>
    /// Go one panel to the right
    /// </summary>
    public void SwapRight()
    {
        CheckMainPanel();

        // numberOfPanels - 1 is the rightmost index; a swap past it only logs an error.
        if (currentPanel != numberOfPanels - 1)
        {
            Debug.Log("Swapping from " + currentPanel + " to " + (currentPanel + 1));
            StartCoroutine(MoveTo(rect, currentPanel + 1, moveSpeed));
            currentPanel += 1;
        }
        else
        {
            Debug.LogError("Cant swap, current position: " + currentPanel);
        }
    }

    private void PopUpShown()
    {
        isPopUp = true;
    }
    private void PopUpHidden()
    {
        isPopUp = false;
    }

    public PointerEventData SetPointer() 
    {
        // Builds a synthetic drag event for the current EventSystem, aimed at the outer scroller
        // and already flagged as dragging, so touch movement can be replayed as scroll events
        // without a real pointer press.
        PointerEventData data = new PointerEventData(EventSystem.current);
        
        data.dragging = true;
        data.pointerDrag = rect.gameObject;

        data.Use();

        data.useDragThreshold = true;


        return data;

    }


    private void SwapScrolls(string dir)
    {

        Debug.Log("SCROLL: " + currentPanel.ToString() + " " + dir + " " + verticalSwipeEnabled);
        // On HORIZONTAL, while the current panel is scrollable and vertical scrolling is on, every
        // scrollable panel's inner ScrollRect is switched off, the outer scroller takes over and
        // the live touch is forwarded to it; clearing verticalSwipeEnabled keeps a repeated
        // notification from doing this twice.
        if (scrollablePanels.Contains(currentPanel) && dir == "HORIZONTAL" && verticalSwipeEnabled)
        {
            Debug.Log("Trying to swipe vert");

            foreach (int i in scrollablePanels)
            {
                //Get panel screen vertical ScroolRect
                ScrollRect scroll = panels[i].GetChild(0).GetComponent<ScrollRect>();

                scroll.enabled = false;

            }

            verticalSwipeEnabled = false;
            rect.enabled = true;


            var data = SetPointer();
          
            
            
            OnBeginDrag(data);
            
            StartCoroutine(Moving(data, rect.gameObject, 1f));

            lastMovement = "HORIZONTAL";

        }
        else if (scrollablePanels.Contains(currentPanel) && dir == "VERTICAL" && !verticalSwipeEnabled)
        {
            //Get panel screen vertical ScroolRect
            ScrollRect scroll = panels[currentPanel].GetChild(0).GetComponent<ScrollRect>();

            
                // VERTICAL reverses the handover for the current panel only: its inner ScrollRect
                // is enabled, the outer one is disabled and the touch is forwarded to the inner
                // one.
                scroll.enabled = true;
    
            verticalSwipeEnabled = true;
            rect.enabled = false;


            PointerEventData data = SetPointer();

        
            OnBeginDrag(data);

            // A direction of -1 flips the sign of the touch delta before it is sent as scroll
            // input to the inner ScrollRect.
            StartCoroutine(Moving(data, scroll.gameObject, -1f));

            lastMovement = "VERTICAL";
        }
    }

    /// <summary>
    /// Forward touch movement to the scroll rect as scroll events
    /// </summary>

    IEnumerator Moving(PointerEventData data, GameObject scrollRect, float dir)
    {
        // Needs at least one active touch when it starts, since it reads the first touch straight
        // away.
        Vector2 prevPos = Input.touches[0].position;  

        while (Input.touches.Length != 0)
        {
            Vector2 currPos = Input.touches[0].position;
            // Each step sends only the first touch's movement since the previous fixed step,
            // scaled by dir: a finger moving from (100, 500) to (100, 480) with dir -1 gives a
            // scroll delta of (0, 20).
            data.scrollDelta = (currPos - prevPos) * dir;
            prevPos = currPos;

            ExecuteEvents.Execute(scrollRect, data, ExecuteEvents.scrollHandler);

            yield return new WaitForFixedUpdate();


        }


        // Once every finger is up, the target scroller ends its drag, and then this component's
        // OnEndDrag snaps the outer view to a panel.
        scrollRect.GetComponent<ScrollRect>().OnEndDrag(data);

        OnEndDrag(data);
    }


    //Check if current pos is on main panel - first swipe

    private void CheckMainPanel()
    {
        // Cut-offs lie halfway between neighbouring panel positions. With n panels, len = 2n - 2
        // and cut-off i = (2i + 1)/len, so 4 panels give 1/6, 1/2, 5/6 and 7/6. The first cut-off
        // above the scroll position names the panel; past all of them, currentPanel keeps its old
        // value.
        float[] centerPos = new float[(int)numberOfPanels];
        float len = numberOfPanels + (numberOfPanels - 2);

        for (int i = 0; i < numberOfPanels; i++)
        {
            centerPos[i] = (1 / len + (1 / len) * (2 * i));
        }

        float scrollPos = content.GetComponent<ScrollRect>().normalizedPosition.x;

        int a = 0;
        foreach (float pos in centerPos)
        {
            if (scrollPos < pos)
            {
                currentPanel = a;
                Debug.Log("Check first swipe: " + scrollPos + " " + pos);

                break;
            }
            a++;
        }

        // Cleared after every call, so only the first drag runs this from OnBeginDrag, while the
        // Swap methods call it each time.
        firstSwipe = false;
    }


    /// <summary>
    /// Uses the same cut-offs as CheckMainPanel but returns the index without touching
    /// currentPanel, so OnEndDrag can compare the old panel with the new one.
    /// </summary>
    private int CheckCurrentPanel()
    {
        float[] centerPos = new float[(int)numberOfPanels];
        float len = numberOfPanels + (numberOfPanels - 2);

        for (int i = 0; i < numberOfPanels; i++)
        {
            centerPos[i] = (1 / len + (1 / len) * (2 * i));
        }

        float scrollPos = content.GetComponent<ScrollRect>().normalizedPosition.x;

        int a = 0;
        foreach (float pos in centerPos)
        {
            if (scrollPos < pos)
            {
                // The index is the cut-off's place in the array. With 3 panels, 0.25 gives 0,
                // 0.75 gives 1 and 1.25 gives 2; a position past every cut-off returns the last index.
                return a;
            }
            a++;
        }

        return centerPos.Length - 1;
    }

   //Set size of all panels depending on ratio

    void SetPanelSize()
    {
        // The scale correction is the difference between the screen and reference aspect ratios: a
        // 1080×1920 reference (0.5625) on a 1080×2160 screen (0.5) gives proportion -0.0625, so
        // each panel's scale is multiplied by 1.0625.
        float canvasRatio = canvas.GetComponent<CanvasScaler>().referenceResolution.x / canvas.GetComponent<CanvasScaler>().referenceResolution.y;
        float currentRatio = (float)Screen.width / (float)Screen.height;
        proportion = currentRatio - canvasRatio;

        foreach (Transform t in panels)
        {
            // Scales relative to the current localScale, so each call compounds on the last.
            t.localScale = t.localScale - (t.localScale * proportion);
        }

        numberOfPanels = panels.Length;
    }

   
    void SetMargins()
    {
        float contentWidth = content.GetComponent<RectTransform>().rect.width;
        float prefabWidth = prefab.GetComponent<RectTransform>().rect.width;
        // Equal left and right padding lets the first and last panels sit centred in the viewport:
        // a content 1000 wide and a prefab 800 wide give 100 on each side, truncated to an int.
        float margin = (contentWidth - prefabWidth) / 2;

        panel.GetComponent<HorizontalLayoutGroup>().padding.left = (int)margin;
        
        panel.GetComponent<HorizontalLayoutGroup>().padding.right = (int)margin;
        singleWidth = contentWidth;



    }

    #region Interfaces
    /// <summary>
    /// Handler init
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        ped = eventData;
        isDragging = true;

        // Only the first drag re-reads the panel from the position; later drags rely on
        // currentPanel.
        if (firstSwipe == true)
        {
            CheckMainPanel();
        }

        startDrag = rect.normalizedPosition.x;
    }



    /// <summary>
    /// Handles movement going left right
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {


        isDragging = false;

        float endDrag = rect.normalizedPosition.x;
        float dragAmount = Mathf.Abs(startDrag - endDrag);

        float threshold = 1 / ((numberOfPanels) * 8);

        int oldIndex = currentPanel;
        // If the drag ended nearer another panel's centre, the view snaps there; otherwise a fast
        // final frame can still flick it one panel over.
        int newIndex = CheckCurrentPanel();

        if (newIndex != oldIndex)
        {
            Debug.Log("Moving from " + currentPanel + " to " + newIndex);
            StartCoroutine(MoveTo(rect, newIndex, moveSpeed));
        }
        else
        {
            // prevPos - lastPos is the last frame's change in x. Above 0.017, x was falling and
            // the view steps back one panel; below -0.017 it steps forward. For example, 0.52 then
            // 0.50 gives 0.02, so panel 2 becomes panel 1. Index 0 and the last index are never
            // passed.
            if (prevPos - lastPos > 0.017f && oldIndex > 0)
            {
                oldIndex = currentPanel - 1;
            }
            else if (prevPos - lastPos < -0.017f && oldIndex < numberOfPanels - 1)
            {
                oldIndex = currentPanel + 1;
            }


            Debug.Log("Moving from " + currentPanel + " to " + oldIndex);


            Debug.Log("INDEX: " + oldIndex);
            StartCoroutine(MoveTo(rect, oldIndex, moveSpeed));
        }
    }


    /// <summary>
    /// Move panel to destIndex
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="destIndex"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    private IEnumerator MoveTo(ScrollRect rect, float destIndex, float time)
    {
        bool moveBottom = true;
        Debug.Log("Move to start " + currentPanel + " " + destIndex);
       
      

        // If the target equals the stored panel, the marker is not moved during the slide, only
        // placed at the end.
        if(currentPanel == destIndex)
        {
            moveBottom = false;

        }

        // currentPanel is updated before the animation runs, so input that arrives mid-slide
        // already sees the destination.
        currentPanel = (int)destIndex;
        Debug.Log("INDEX1: " + currentPanel);

        Vector2 pos1 = rect.normalizedPosition;
        // Target x is destIndex/(n - 1): with 4 panels, index 2 gives about 0.667. The y component
        // is set to 0.
        Vector2 pos2 = new Vector2(destIndex * (1 / (numberOfPanels - 1)), 0);

        float start = Time.time;
        float initTime = time;

        // Blends linearly by the elapsed fraction; with a time of 0 the loop never runs and the
        // final assignment snaps at once.
        while (start + time > Time.time)
        {


            float curve = movementCurve.Evaluate(((Time.time - start) / time));
            rect.normalizedPosition = Vector2.Lerp(pos1, pos2, ((Time.time - start) / time));


            yield return new WaitForFixedUpdate();

            if (moveBottom)
            {
                bottomHover.position = Vector3.Lerp(minPos, maxPos, rect.normalizedPosition.x);
            }
        }

        // The last loop step may stop short of the end, so the exact target is set afterwards,
        // along with the matching marker position.
        rect.normalizedPosition = pos2;

        bottomHover.position = Vector3.Lerp(minPos, maxPos, pos2.x);

        rect.horizontal = true;
        repositioning = false;

    }

    /// <summary>
    /// Runtime changing of panels objects
    /// </summary>
    /// <param name="transforms"></param>
    private void SetPanels(Transform[] transforms)
    {
        // Sets the count together with the array so the position maths stays consistent.
        numberOfPanels = transforms.Length;

        panels = transforms;
    }
    /// <summary>
    /// Move bottom button when actively scrolling
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        // Moves the marker live with the scroll position during a drag, so an x of 0.5 puts it
        // halfway between minPos and maxPos.
        bottomHover.position = Vector3.Lerp(minPos, maxPos, content.GetComponent<ScrollRect>().normalizedPosition.x);
    }
    #endregion

}
