/// <summary>
/// What the collection and the shop show about a card's upgrade state; filled by
/// CardUpgradeController.GetDisplayInfo.
/// </summary>
public class CardDisplayInfo
{
    public bool maxedOut;
    public bool upgradable;
    public int level;
    public int upgradeCost;
    public int cardsRequired;
    public int cardsOwned;
    public int acummulatedCards;
    public int maxCardsToCollect;
}
