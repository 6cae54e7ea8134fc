/*
 * Moves the welcome screen's panels sideways. It supports an animated swap between the main and
 * matchmaking panels, direct finger drags, and a snap after a drag. isMoving blocks new swaps and
 * drags while a coroutine animates. The static Instance lets other scripts reach it. When
 * NewWorldUnlocked stores a world id, the next ReadyToMoveToWorld swaps to matchmaking and asks
 * for a scroll to that world.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UI.Pagination;
using UnityEngine;
using UnityEngine.Events;



public class WelcomeScreenNavigation : MonoBehaviour
{
    private Transform CurrentPanel;
    /// <summary>
    /// This is Panel's position at Start. Every offset and snap threshold is measured from it.
    /// </summary>
    private Vector3 MainPos;
    public Transform WelcomePanel, ShopPanel, SocialPanel, MatchmakingPanel, Panel;
    public PagedRect bottomScroll;
    public WorldPanelScroll topScroll;
    public float swapSpeed;

    public static WelcomeScreenNavigation Instance;

    public GameObject firstpanel, arrow1, arrow2;
    public TextMeshProUGUI firstText;
    private bool isMoving = false;

    private int newWorld = -1;
    private bool w1unlocked = false;

    // Use this for initialization
    void Start()
    {
        NotificationCenter.Instance.NewWorldUnlocked += NewWorldReceived;
        NotificationCenter.Instance.ReadyToMoveToWorld += CanLoadNewWorld;
        if (Instance != null)
            Destroy(Instance);
        Instance = this;
        CurrentPanel = Panel;
        MainPos = Panel.position;

    }


    void OnDestroy()
    {
        NotificationCenter.Instance.NewWorldUnlocked -= NewWorldReceived;
        NotificationCenter.Instance.ReadyToMoveToWorld -= CanLoadNewWorld;
    }

    public Transform GetCurrentPanel()
    {
        return CurrentPanel;
    }

    public void SwapPanel(string panel, float time, UnityEvent onFinish = null)
    {
        if (isMoving == false)
        {
            isMoving = true;
            Transform moveTo;
            // Only "MatchmakingPanel" targets MatchmakingPanel. Every other name, including those
            // passed by SwapToWelcome, SwapToShop and SwapToSocial, targets Panel.
            switch (panel)
            {
                case "MatchmakingPanel":
                    moveTo = MatchmakingPanel;
                    break;
                case "MainPanel":
                    moveTo = Panel;
                    break;
                default:
                    moveTo = Panel;
                    break;
            }
            StartCoroutine(MovePanel(moveTo, time, onFinish));
        }
    }

    IEnumerator MovePanel(Transform panel, float speed, UnityEvent onFinish = null)
    {
        float time = Time.time;
        Vector3 panelPos = panel.position;
        Vector3 mainPos = Panel.position;
        Vector3 matchmakingPos = MatchmakingPanel.position;
        // The animation lasts 1 / speed seconds. Example: speed 2 gives 0.5 s. Panel and
        // MatchmakingPanel both shift by the target's offset from MainPos, reversed.
        while (Time.time - time <= 1 / speed)
        {
            Panel.position = Vector3.Lerp(mainPos, mainPos - (panelPos - MainPos), (Time.time - time) * speed);
            MatchmakingPanel.position = Vector3.Lerp(matchmakingPos, matchmakingPos - (panelPos - MainPos), (Time.time - time) * speed);
            yield return new WaitForFixedUpdate();
        }
        // The last Lerp step ends below a fraction of 1, so both panels are set to their exact end
        // positions. Example: Panel at MainPos 0 and MatchmakingPanel at x 1000, with
        // MatchmakingPanel as target, end at -1000 and 0.
        MatchmakingPanel.position = matchmakingPos - (panelPos - MainPos);
        Panel.position = mainPos - (panelPos - MainPos);
        // CurrentPanel changes only here, so during the animation it still reports the old panel.
        CurrentPanel = panel;
        isMoving = false;

        if (onFinish != null)
        {
            onFinish.Invoke();
        }
    }

    /// <summary>
    /// Drags the four panels by the same x amount. The drag is ignored while an animation holds
    /// isMoving.
    /// </summary>
    public void MovePanel(float movement)
    {
        if (isMoving == false)
        {
            float time = Time.time;
            Vector3 welcomePos = WelcomePanel.position;
            Vector3 shopPos = ShopPanel.position;
            Vector3 socialPos = SocialPanel.position;
            Vector3 matchmakingPos = MatchmakingPanel.position;
            WelcomePanel.position = new Vector3(welcomePos.x + movement, welcomePos.y, welcomePos.z);
            ShopPanel.position = new Vector3(shopPos.x + movement, shopPos.y, shopPos.z);
            SocialPanel.position = new Vector3(socialPos.x + movement, socialPos.y, socialPos.z);
            MatchmakingPanel.position = new Vector3(matchmakingPos.x + movement, matchmakingPos.y, matchmakingPos.z);
        }
    }

    public float GetWelcomePosition()
    {
        return WelcomePanel.position.x - MainPos.x;
    }

    public float GetWidth()
    {
        // Returns twice SocialPanel's world x. SwipeScript uses it as the drag bound.
        return SocialPanel.position.x * 2;
    }

    public void SlideBack(float amount)
    {
        Debug.Log(GetWidth() / 2);
        // isMoving is set before the coroutine starts, so drags stop at once. Example: with
        // MainPos.x 500, an offset of 600 targets ShopPanel, -600 targets SocialPanel, and 200
        // targets WelcomePanel.
        isMoving = true;
        if (amount > MainPos.x)
            StartCoroutine(MovePanel(ShopPanel, swapSpeed));
        else if (amount < -MainPos.x)
            StartCoroutine(MovePanel(SocialPanel, swapSpeed));
        else
            StartCoroutine(MovePanel(WelcomePanel, swapSpeed));
    }

    public void NewWorldReceived(int i)
    {
        newWorld = i;
        Debug.Log("newworldrece");
    }
    public void CanLoadNewWorld()
    {
        Debug.Log("CanLoadNew");
        if (newWorld != -1)
        {
            CurrencyPanel.Instance.SetInactive();
            WelcomeUIReferences.Instance.bottomPanelScript.SetClickableFalse();
            Debug.Log("Canloadnew " + newWorld + " " + w1unlocked);
            // newWorld is cleared after the swap, so a later ReadyToMoveToWorld with no new unlock
            // does nothing.
            int temp = newWorld;


            SwapToMatchmaking();
            StartCoroutine(ScrollTo(temp));
            newWorld = -1;
        }
    }

    IEnumerator ScrollTo(int i)
    {
        yield return new WaitForSeconds(0.3f);
        Debug.Log("Scrolling to " + i);
        // The world id is shifted down by one before being sent. Example: world 3 is sent as 2.
        NotificationCenter.Instance.OnScrollToWorld(i - 1);
    }

    #region SwitchFunctions
    public void SwapToMatchmaking()
    {
        AudioMgr.instance.PlayButtonSting();
        SwapPanel("MatchmakingPanel", swapSpeed);
        bottomScroll.enabled = false;
        topScroll.enabled = true;
        topScroll.OnEndDrag(null);
    }

    public void SwapToMain()
    {
        SwapPanel("MainPanel", swapSpeed);
        bottomScroll.enabled = true;
        topScroll.enabled = false;
    }

    public void SwapToMainInstant()
    {
        // Speed 1000 makes the animation last about 1 ms, so the panels jump almost at once.
        SwapPanel("MainPanel", 1000);
        bottomScroll.enabled = true;
        topScroll.enabled = false;
    }

    public void SwapToWelcome()
    {
        SwapPanel("WelcomePanel", swapSpeed);
        bottomScroll.enabled = true;
        topScroll.enabled = false;
    }

    public void SwapToShop(UnityEvent onFinish = null)
    {
        SwapPanel("ShopPanel", swapSpeed, onFinish);
    }

    public void SwapToSocial()
    {
        SwapPanel("SocialPanel", swapSpeed);
    }
    #endregion

    public bool IsOnMainMenuScreen()
    {
        return CurrentPanel == Panel;
    }
}
