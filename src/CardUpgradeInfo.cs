/// <summary>
/// One level's upgrade entry: required quantity, coin cost, energy and name.
/// </summary>
public class CardUpgradeInfo
{
    public int level;
    public int requiredQuantity;
    public int cost;
    public int energy;
    public string name;
}
