/*
 * Creates one CollectionDeck per configured world, in ascending id order, and keeps a lookup from
 * world id to deck. Every frame it sets its own height to the sum of its decks' heights, so it
 * follows their expand and collapse animations. Each deck receives the RectTransforms of the decks
 * created before it, which FocusOnDeck uses to scroll to that deck. UpdateDecks matches the
 * player's world data to the configured worlds by id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CollectionDecksSegment : MonoBehaviour
{
    private Dictionary<int, CollectionDeck> decksUIDic;

    private WorldDataResult[] worldsData;

    private RectTransform[] decks;

    private float segmentHeight;
    private RectTransform rectTransform;

    private CollectionDeck firstDeck;
    public CollectionDeck FirstDeck {
        get
        {
            return firstDeck;
        }
    }

    private void Awake()
    {
        decksUIDic = new Dictionary<int, CollectionDeck>();
        this.rectTransform = GetComponent<RectTransform>();

        this.decks = new RectTransform[0];
    }

    private void Update()
    {
        UpdateSegmentSize();
    }

    public void CreateDecks(WorldDataResult[] worldsData, WorldsResponse[] playerWorlds, CollectionUI collectionUI, List<GameObject> eventPassTargets)
    {
        this.worldsData = worldsData;

        List<RectTransform> decksRectTransforms = new List<RectTransform>();

        foreach (var world in worldsData.OrderBy(a => a.id))
        {
            var deck = Instantiate(collectionUI.deckPrefab, transform).GetComponent<CollectionDeck>();

            // ToArray copies only the decks built so far, so the first deck gets an empty array
            // and each later deck gets all the ones above it.
            deck.CreateDeck(world, collectionUI, decksRectTransforms.ToArray());

            // Add throws if two configured worlds share an id.
            this.decksUIDic.Add(world.id, deck);

            decksRectTransforms.Add(deck.GetComponent<RectTransform>());

            if (firstDeck == null)
            {
                firstDeck = deck;
            }
        }

        this.decks = decksRectTransforms.ToArray();

        UpdateDecks(ProfileController.Instance.playerProfile.world, eventPassTargets);
    }

    public void UpdateDecks(WorldsResponse[] playerWorlds, List<GameObject> eventPassTargets)
    {
        Dictionary<int, WorldsResponse> worldsDic = new Dictionary<int, WorldsResponse>();

        foreach (var userWorld in playerWorlds)
        {
            // Add throws if the player data repeats a world id.
            worldsDic.Add(userWorld.id, userWorld);
        }

        foreach (var worldFromConfig in this.worldsData)
        {
            WorldsResponse userWorld = null;

            if (worldsDic.ContainsKey(worldFromConfig.id))
            {
                userWorld = worldsDic[worldFromConfig.id];
            }

            // A configured world with no player entry passes null, which UpdateDeck logs as an
            // error before returning.
            this.decksUIDic[worldFromConfig.id].UpdateDeck(userWorld, eventPassTargets);
        }
    }

    private void UpdateSegmentSize()
    {
        float height = 0;

        foreach (var deckRectTransform in this.decks)
        {
            height += deckRectTransform.sizeDelta.y;
        }

        // The cached height lets frames with no change skip writing sizeDelta.
        if (this.segmentHeight != height)
        {
            this.segmentHeight = height;
            this.rectTransform.sizeDelta = new Vector2 (this.rectTransform.sizeDelta.x, this.segmentHeight);
        }
    }
}
