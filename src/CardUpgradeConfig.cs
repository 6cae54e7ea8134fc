/// <summary>
/// Level and amount pair, parsed from the energy-gain parameter's JSON array.
/// </summary>
public class CardUpgradeConfig
{
    public int amount;
    public int level;
}
