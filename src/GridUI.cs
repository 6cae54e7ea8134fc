/*
 * Drives the 3D card grid from NotificationCenter events: Start subscribes handlers for reveal,
 * pop-up, hide, destroy, spread, flashback, board-check and tutorial events, and OnDestroy removes
 * them. Each handler maps a CardConfig index to a GameObject in gridElements and passes the work
 * to that tile's TileScripts. InitializeGrid must fill gridElements through GridGeneratorV2 before
 * any handler runs, since every handler indexes it. Ping messages store the server's board so that
 * CheckIfGridCorrect can compare each tile's isActive against it and raise a grid error on a
 * mismatch.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Newtonsoft.Json;

public class GridUI : MonoBehaviour
{
    [SerializeField] private GridGeneratorV2 gridGenerator;
    public ServerConnection serverConnection;
    public Material[] colors;
    public Material defaultColor;
    public AnimationCurve curve;
    public AnimationCurve destroyCurve;

    [SerializeField]
    private float cubeSpreadDistance;
    [SerializeField]
    private float moveTime = 0.3f;
    [SerializeField]
    private float destroyTime = 0.2f;
    [SerializeField]
    private float bounceInterval = 0.2f;

    /// <summary>
    /// Holds the raw JSON of the last ping message, set in CheckBoardState.
    /// </summary>
    private string lastErrorMsg = string.Empty;
    /// <summary>
    /// Waits one second of real time, unaffected by Time.timeScale, then deactivates the card's
    /// tile and logs it.
    /// </summary>
    private System.Collections.IEnumerator DestroyCard(CardConfig card)
    {
        yield return new WaitForSecondsRealtime(1f);
        gridElements[card.index].SetActive(false);
        NotificationCenter.Instance.NewLogMessage("Destroyed card " + card.index);
    }

    private GameObject grid;
    private GameObject[] gridElements;
    private UnityEngine.Object[] textures;
    private bool isShaking;
    private bool ai;
    /// <summary>
    /// Server board from the last ping; entry i is compared with gridElements[i]. Null until the
    /// first ping arrives.
    /// </summary>
    private BoardResult[] lastBoardResult;

    private void Start()
    {
        // Each subscription here has a matching removal in OnDestroy; adding one without the other
        // leaves the singleton holding a handler on a destroyed object. Where PopupCard and
        // HideCardImage are bound, the overload used is the one matching that event's delegate
        // type.
        NotificationCenter.Instance.RevealCardImageEvent += PopupCard;
        NotificationCenter.Instance.HideCardImageEvent += HideCardImage;
        NotificationCenter.Instance.HideCardOnSync += HideCardOnsync;
        NotificationCenter.Instance.HideCardOnError += HideCardImage;
        NotificationCenter.Instance.DestroyCardsEvent += DestroyCards;
        NotificationCenter.Instance.SimpleDestroy += SimpleDestroy;
        NotificationCenter.Instance.RevealAnimationMessageEvent += Reveal;
        NotificationCenter.Instance.PopUpAnimationMessageEvent += PopupCard;
        NotificationCenter.Instance.SyncMessageEvent += ResetGrid;
        NotificationCenter.Instance.SpreadCubesMessageEvent += Move;
        NotificationCenter.Instance.BringBackCubesMessageEvent += MoveBack;
        NotificationCenter.Instance.WowParticlesEvent += EmitParticles;
        NotificationCenter.Instance.FlashbackAnimationEvent += Flashback;
        NotificationCenter.Instance.PingReceivedEvent += CheckBoardState;
        NotificationCenter.Instance.CheckBoardState += CheckIfGridCorrect;
        NotificationCenter.Instance.PopUpCardTutorial += PopUpCardForTutorialPurposes;

        NotificationCenter.Instance.TutorialYourTurn += ActiveteGridTutorial;
        NotificationCenter.Instance.TutorialOpponentTurn += DisableGridTutorial;
        NotificationCenter.Instance.TutorialOpponentMove += DisableGridTutorial;
        NotificationCenter.Instance.TutorialLockGrid += DisableGridTutorial;
        NotificationCenter.Instance.TutorialUnlockGrid += ActiveteGridTutorial;
    }

    private void CheckBoardState(string msg)
    {
        // Expects JSON that deserializes to PingResult with a board array.
        var resp = JsonConvert.DeserializeObject<PingResult>(msg);
        lastBoardResult = resp.board;
        lastErrorMsg = msg;

    }

    private void CheckIfGridCorrect()
    {
        // A null lastBoardResult before the first ping, or a board shorter than the grid, throws
        // inside this block and is only logged, so the check then reports nothing.
        try
        {
            for (int i = 0; i < gridElements.Length; i++)
            {
                // Every mismatching index raises its own error, so two differing tiles fire
                // OnGridErrorEvent twice.
                if (gridElements[i].GetComponent<TileScripts>().isActive != lastBoardResult[i].active)
                {
                    NotificationCenter.Instance.NewLogMessage("[FATAL ERROR] Grids don't match");
                    NotificationCenter.Instance.OnGridErrorEvent();
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("Checking grid validity failed: " + ex.Message);
        }
    }

    private void Flashback(CardConfig card)
    {
        // Layer 2 is Unity's built-in Ignore Raycast layer, so the tile stops receiving raycasts
        // until ResetLayers puts it back on layer 8.
        gridElements[card.index].layer = 2;
        Debug.Log("flashback grid ui");
        int index = card.index;
        gridElements[index].GetComponent<TileScripts>().cubeAnimator.SetTrigger("Flashback");
    }

    /// <summary>
    /// Sets isActive on every tile regardless of the server board; bound to the tutorial your-turn
    /// and unlock events, while DisableGridTutorial is bound to the opponent-turn, opponent-move
    /// and lock events.
    /// </summary>
    private void ActiveteGridTutorial()
    {
        foreach (var element in gridElements)
        {
            element.GetComponent<TileScripts>().isActive = true;
        }
    }

    private void DisableGridTutorial()
    {
        foreach (var element in gridElements)
        {
            element.GetComponent<TileScripts>().isActive = false;
        }
    }

    private void EmitParticles(CardConfig card)
    {
        gridElements[card.index].GetComponent<TileScripts>().ThrowParticles();
    }

    public void ResetLayers()
    {
        foreach (var element in gridElements)
        {
            element.layer = 8;
        }

    }

    /// <summary>
    /// Polls once per frame until no tile is mid-animation and only then swaps in the new array;
    /// the poll reads the array being replaced, so gridElements must already be set.
    /// </summary>
    public System.Collections.IEnumerator SetGridElements(GameObject[] gridElements)
    {
        while (ActiveRunningAnimations())
        {
            yield return new WaitForEndOfFrame();

        }
        this.gridElements = gridElements;
    }

    /// <summary>
    /// True as soon as one tile reports animationDone false; false for an empty grid.
    /// </summary>
    public bool ActiveRunningAnimations()
    {
        for (var i = 0; i < gridElements.Length; i++)
        {
            if (!gridElements[i].GetComponent<TileScripts>().animationDone)
            {
                return true;
            }
        }
        return false;
    }

    public void Reveal(CardConfig card)
    {
        // The board check runs first, so a mismatch is reported before the reveal animation
        // starts.
        CheckIfGridCorrect();
        TileScripts element = gridElements[card.index].GetComponent<TileScripts>();
        {
            element.Reveal(card.value);
        }
    }

    private void PopupCard(CardConfig card)
    {
        CheckIfGridCorrect();
        TileScripts element = gridElements[card.index].GetComponent<TileScripts>();
        {
            // Pop-up requests that arrive while any tile is animating are dropped, not queued.
            if (!ActiveRunningAnimations())
            {
                element.PopUp();
            }
        }
    }

    private void PopupCard(CardModel card)
    {
        // Wraps the model's index and value in a CardConfig so both event types share one path.
        PopupCard(new CardConfig(card.index, card.value));
    }

    private void HideCardImage(CardConfig card)
    {
       if (card == null)
       {
           return;
       }
       
       this.HideCardImage(card.index);
    }

    private void HideCardImage(int index)
    {
        TileScripts element = gridElements[index].GetComponent<TileScripts>();
        {
            element.Hide();
        }
    }

    private void HideCardOnsync(CardConfig card)
    {
        if (card == null)
        {
            return;
        }
        TileScripts element = gridElements[card.index].GetComponent<TileScripts>();
        {
            element.HideOnSync();
        }
    }

    public void PopUpCardForTutorialPurposes(int index)
    {
        GameObject[] grid = GetGrid();

        GameObject card = grid[index];
        card.GetComponent<TileScripts>().isActive = true;
        // Keeps x and y and pulls the tile to z = -25, after marking it active.
        card.transform.position = new Vector3(card.transform.position.x, card.transform.position.y, -25);
    }

    private void DestroyCards(CardConfig card1, CardConfig card2)
    {
        // Both cards are needed; if either is null nothing is destroyed.
        if (card1 == null || card2 == null)
        {
            return;
        }
        StartCoroutine(DestroyCardsCoroutine(card1, card2));
    }

    private System.Collections.IEnumerator DestroyCardsCoroutine(CardConfig card1, CardConfig card2)
    {
        // Waits half a second of scaled time before the two tiles start merging.
        yield return new WaitForSeconds(0.5f);
        TileScripts element1 = gridElements[card1.index].transform.GetComponent<TileScripts>();
        TileScripts element2 = gridElements[card2.index].transform.GetComponent<TileScripts>();
        // Both tiles fly to the midpoint of their start positions, e.g. (0,0,0) and (2,0,0) meet
        // at (1,0,0).
        Vector3 endPosition = (element1.startPos + element2.startPos) / 2f;
        element1.Destroy(card1, false);
        element2.Destroy(card2, true);
        // When the move ends, the first tile plays its spawn animation and starts spawning from
        // card1, while the second tile is deactivated.
        element1.RunMoveCoroutine(endPosition, destroyCurve, destroyTime,
            () => {element1.SpawnAnimation(); element1.StartSpawning(card1);});
        element2.RunMoveCoroutine(endPosition, destroyCurve, destroyTime,
            () => element2.gameObject.SetActive(false));
    }

    private void GoBack(Transform tile, Vector3 pos, Quaternion rot)
    {
        Debug.Log("wentBack " + pos);
        tile.position = pos;
        tile.rotation = rot;
    }

    /// <summary>
    /// Tests whether two indices are among each other's eight neighbours in a square grid whose
    /// column count is the integer square root of the configured size, e.g. 16 cells give 4
    /// columns.
    /// </summary>
    public bool IsNextTo(CardConfig card1, CardConfig card2)
    {
        if (card1 == null || card2 == null)
        {
            return false;
        }
        var size = MainConfig.Instance.gridConf.size;
        var cols = (int) Mathf.Sqrt(size);
        var card1Index = card1.index;
        var card2Index = card2.index;
        var result = false;

        // Vertical neighbours differ by exactly cols.
        if (card1Index + cols == card2Index)
        {
            result = true;
        }

        if (card2Index + cols == card1Index)
        {
            result = true;
        }

        // Diagonal down-left: from column 0, index + cols - 1 lands on the last column of the same
        // row (4 + 3 = 7 with 4 columns), so that case is excluded.
        if (card1Index % cols != 0 && card1Index + cols - 1 == card2Index)
        {
            result = true;
        }

        if (card2Index % cols != 0 && card2Index + cols - 1 == card1Index)
        {
            result = true;
        }

        // Diagonal down-right: the upper card must not be in the last column, or index + cols + 1
        // lands in column 0 two rows down, e.g. 3 + 5 = 8 with 4 columns.
        if ((card2Index + 1) % cols != 0 && card2Index + cols + 1 == card1Index)
        {
            result = true;
        }

        if ((card1Index + 1) % cols != 0 && card1Index + cols + 1 == card2Index)
        {
            result = true;
        }

        // The % cols guards stop matches across a row edge: with 4 columns, index 3 ends row 0 and
        // 4 starts row 1, and since 4 % 4 is 0 the pair is not adjacent.
        if (card1Index % cols != 0 && card1Index - 1 == card2Index)
        {
            result = true;
        }

        if (card2Index % cols != 0 && card2Index - 1 == card1Index)
        {
            result = true;
        }

        // Identical indices match no test, so a card is never next to itself.
        return result;

    }

    public void Move(CardConfig card1, CardConfig card2)
    {
        if (card1 == null || card2 == null)
        {
            return;
        }
        TileScripts element1= gridElements[(int)card1.index].transform.GetComponent<TileScripts>();
        TileScripts element2 = gridElements[(int)card2.index].transform.GetComponent<TileScripts>();

        // Only adjacent pairs spread; the tile lookups above still run first.
        if (!IsNextTo(card1, card2)) return;
        // Pushes the tiles apart along the line joining them, each by cubeSpreadDistance: start
        // positions (0,0,0) and (1,0,0) with distance 0.2 move to (-0.2,0,0) and (1.2,0,0).
        var distance = element2.startPos - element1.startPos;
        var distanceDir = distance.normalized * cubeSpreadDistance;
        var Startpos1 = element1.startPos - distanceDir;
        var Startpos2 = element2.startPos + distanceDir;

        element1.RunMoveCoroutine(Startpos1, curve, moveTime, null);
        element2.RunMoveCoroutine(Startpos2, curve, moveTime, null);
    }

    public void MoveBack(CardConfig card1, CardConfig card2)
    {
        if (card1 == null || card2 == null)
        {
            return;
        }
        TileScripts element1 = gridElements[(int)card1.index].transform.GetComponent<TileScripts>();
        TileScripts element2 = gridElements[(int)card2.index].transform.GetComponent<TileScripts>();

        // Same adjacency gate as Move, then both tiles return to their stored start positions.
        if (!IsNextTo(card1, card2)) return;
        element1.RunMoveCoroutine(element1.startPos, curve, moveTime, null);
        element2.RunMoveCoroutine(element2.startPos, curve, moveTime, null);
    }

    private void SimpleDestroy(CardConfig card)
    {
        TileScripts element = gridElements[card.index].transform.GetComponent<TileScripts>();
        {
            element.SimpleDestroy(card);
        }
    }

    public void DisplayGrid()
    {
        grid.SetActive(true);
    }

    public GameObject[] GetGrid()
    {
        return gridElements;
    }

    public void HideGrid()
    {
        grid.SetActive(false);
    }

    public void InitializeGrid()
    {
        // The grid root is this component's own GameObject, so HideGrid deactivates this object
        // too.
        grid = gameObject;
        // Array length comes from the configured grid size; GenerateGrid fills it.
        gridElements = new GameObject[MainConfig.Instance.gridConf.size];
        gridGenerator.GenerateGrid(gridElements, grid);

    }



    public void ResetGrid()
    {
        foreach (GameObject element in gridElements)
        {
            // Clears the revealed flag on every tile's CardModel.
            element.GetComponent<CardModel>().revealed = false;
        }
    }
    private void OnDestroy()
    {
        // Must mirror the subscriptions made in Start.
        NotificationCenter.Instance.RevealCardImageEvent -= PopupCard;
        NotificationCenter.Instance.HideCardImageEvent -= HideCardImage;
        NotificationCenter.Instance.HideCardOnSync -= HideCardOnsync;
        NotificationCenter.Instance.HideCardOnError -= HideCardImage;
        NotificationCenter.Instance.DestroyCardsEvent -= DestroyCards;
        NotificationCenter.Instance.RevealAnimationMessageEvent -= Reveal;
        NotificationCenter.Instance.PopUpAnimationMessageEvent -= PopupCard;
        NotificationCenter.Instance.SyncMessageEvent -= ResetGrid;
        NotificationCenter.Instance.SpreadCubesMessageEvent -= Move;
        NotificationCenter.Instance.BringBackCubesMessageEvent -= MoveBack;
        NotificationCenter.Instance.WowParticlesEvent -= EmitParticles;
        NotificationCenter.Instance.FlashbackAnimationEvent -= Flashback;
        NotificationCenter.Instance.PingReceivedEvent -= CheckBoardState;
        NotificationCenter.Instance.CheckBoardState -= CheckIfGridCorrect;
        NotificationCenter.Instance.PopUpCardTutorial -= PopUpCardForTutorialPurposes;
        NotificationCenter.Instance.SimpleDestroy -= SimpleDestroy;

        NotificationCenter.Instance.TutorialYourTurn -= ActiveteGridTutorial;
        NotificationCenter.Instance.TutorialOpponentTurn -= DisableGridTutorial;
        NotificationCenter.Instance.TutorialOpponentMove -= DisableGridTutorial;
        NotificationCenter.Instance.TutorialLockGrid -= DisableGridTutorial;
        NotificationCenter.Instance.TutorialUnlockGrid -= ActiveteGridTutorial;
    }
}
