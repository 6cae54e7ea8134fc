/// <summary>
/// Serializable gift box record with id, index, type, timer, date, content and speedUp; toString
/// lists all of these except content, one per line. ContentData's constructor fills amounts with
/// zeroed card, coin, other and booster counts and sets forTier to an empty string, so amounts and
/// amounts.cards are non-null right after construction. AmountsData and CardsData only hold counts.
/// </summary>
[System.Serializable]
public class GiftBox
{
    public string id;
    public int index;
    public string type;
    public int timer;
    public int date;
    public ContentData content;
    public int speedUp;

    public string toString()
    {
        string ret = string.Empty;

        ret += "ID: " + id + "\n";
        ret += "index: " + index + "\n";
        ret += "timer: " + timer + "\n";
        ret += "date: " + date + "\n";
        ret += "type: " + type + "\n";
        ret += "speedUp: " + speedUp + "\n";

        return ret;
    }
}

public class ContentData
{
    public ContentData()
    {
        amounts = new AmountsData()
        {
            cards = new CardsData()
            {
                duplicate = 0,
                unique = 0
            },
            coins = 0,
            other = 0,
            boosters = 0
        };
        forTier = string.Empty;
    }

    public AmountsData amounts;
    public string forTier;
}

public class AmountsData
{
    public CardsData cards;
    public int coins;
    public int other;
    public int boosters;

}

public class CardsData
{
    public int duplicate;
    public int unique;
}
