/// <summary>
/// Kinds of gift: cards, boosters, emotes, texts, currencies, or packs.
/// </summary>
public enum GiftType
{
    none,
    card,
    booster,
    chatEmote,
    chatText,
    coin,
    diamond,
    boosterPack,
    emotePack,
    cardPack
}
