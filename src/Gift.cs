/// <summary>
/// Data for one gift: type, value, world, amount and amend fields. toString builds a multi-line
/// label of six fields, leaving out amendQuantity. ConvertGiftTypeToEnum maps type strings to
/// GiftType, for instance "chat-image" to chatEmote and "booster_pack" to boosterPack. Matching is
/// exact and case-sensitive, so "Coins", null or any unknown string gives GiftType.none.
/// </summary>
public class Gift
{
    public string type;
    public string value;
    public string world;
    public int amount;
    public string amendType;
    public int amendValue;
    public int amendQuantity;

    public string toString()
    {
        string ret = string.Empty;

        ret += "Type: " + type + "\n";
        ret += "value: " + value + "\n";
        ret += "amount: " + amount + "\n";
        ret += "world: " + world + "\n";
        ret += "amendValue: " + amendValue + "\n";
        ret += "amendType: " + amendType + "\n";

        return ret;
    }

    public static GiftType ConvertGiftTypeToEnum(string type)
    {
        switch (type)
        {
            case "cards":
                return GiftType.card;
            case "booster":
                return GiftType.booster;
            case "chat-image":
                return GiftType.chatEmote;
            case "chat-text":
                return GiftType.chatText;
            case "coins":
                return GiftType.coin;
            case "diamonds":
                return GiftType.diamond;
            case "booster_pack":
                return GiftType.boosterPack;
            case "emote_pack":
                return GiftType.emotePack;
            case "card_pack":
                return GiftType.cardPack;
        }

        return GiftType.none;
    }
}
