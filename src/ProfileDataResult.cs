/*
 * Player profile payload with identity, progress, currencies, boosters, per-world card status and
 * other settings, plus a lookup for the status of a single card.
 */
using UnityEngine;

public class ProfileDataResult
{
	public string name;

	public string avatar;

	public string facebookID;

	public int xp;

	public int mmr;

	public int level;

	public int coins;

	public int diamonds;

	public GiftsData box;

	public string size;

	public BoosterDataResult[] booster;

	public string deck;

	public WorldsResponse[] world;

	public AttachmentsResult attachments;

	public ShopProfileData shop;

	public ChatProfileResult chat;

	public TutorialCompletionResult tutorial;

	public int victory;

	public int draw;

	public int defeat;

	public string tier;

	public VotedStatus vote;

	public bool noInterstitialAds;

	private static CardStatus prevResponse;

	public CardStatus GetCardStatusAt(int worldIndex, int cardIndex)
	{
		// Returns null and logs when either index is past the end. For example, a world array of 3
		// entries with worldIndex 3 gives null.
		if (world.Length > worldIndex && world[worldIndex].cards.Length > cardIndex)
		{
			return world[worldIndex].cards[cardIndex];
		}
		Debug.Log("Card " + worldIndex + " C:" + cardIndex + " missing from profile");
		return null;
	}
}
