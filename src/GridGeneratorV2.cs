using System.Collections;
using UnityEngine;

/// <summary>
/// Builds the card tiles of a match on the grid object. Tiles are laid out row by row with
/// cols = (int)sqrt(size), the same layout GridUI.IsNextTo assumes, centred on the parent. The
/// tile prefab carries TileScripts, CardModel, CardClicked, CardAnimationEvents, TileSound and an
/// Animator, with a child holding CardBoosterAnimatorController.
/// </summary>
public class GridGeneratorV2 : MonoBehaviour
{
    [SerializeField] private GameObject tilePrefab;
    [SerializeField] private float tileSpacing = 1.2f;

    private GameObject[] grid;
    private Vector3[] tilePositions;

    /// <summary>
    /// Fills every entry of fill with a new tile whose CardModel.index is its position. The grid
    /// counts as loaded one frame later, once the tiles have started, and the callers of
    /// InitializeGrid have set up what they need.
    /// </summary>
    public void GenerateGrid(GameObject[] fill, GameObject parent)
    {
        grid = fill;
        tilePositions = new Vector3[fill.Length];
        int cols = Mathf.Max(1, (int)Mathf.Sqrt(fill.Length));
        int rows = (fill.Length + cols - 1) / cols;

        for (int i = 0; i < fill.Length; i++)
        {
            tilePositions[i] = new Vector3(
                (i % cols - (cols - 1) / 2f) * tileSpacing,
                ((rows - 1) / 2f - i / cols) * tileSpacing,
                0f);

            GameObject tile = Instantiate(tilePrefab, parent.transform);
            tile.name = "Tile" + i;
            tile.transform.localPosition = tilePositions[i];
            tile.layer = 8;
            tile.GetComponent<CardModel>().index = i;
            fill[i] = tile;
        }

        StartCoroutine(RaiseGridLoaded());
    }

    private IEnumerator RaiseGridLoaded()
    {
        yield return null;
        NotificationCenter.Instance.OnGridLoaded();
    }

    public GameObject[] GetGrid()
    {
        return grid;
    }

    /// <summary>
    /// Local position (under the grid parent) of the slot with this index.
    /// </summary>
    public Vector3 GetTilePosition(int index)
    {
        return tilePositions[index];
    }

    /// <summary>
    /// Reorders the tile array in place, so GridUI, which holds the same array, finds each moved
    /// tile at its destination. Each moved tile takes the destination's index and start position.
    /// </summary>
    public void UpdateShuffledGrid(ShuffledCard[] cards)
    {
        GameObject[] before = (GameObject[])grid.Clone();
        Vector3[] startPositions = new Vector3[before.Length];
        for (int i = 0; i < before.Length; i++)
        {
            startPositions[i] = before[i].GetComponent<TileScripts>().startPos;
        }

        foreach (ShuffledCard card in cards)
        {
            GameObject tile = before[card.source];
            grid[card.destination] = tile;
            tile.GetComponent<CardModel>().index = card.destination;
            tile.GetComponent<TileScripts>().startPos = startPositions[card.destination];
        }
    }
}
