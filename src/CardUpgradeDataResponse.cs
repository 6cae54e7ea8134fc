/*
 * Reply for the upgrade config: a status, a utc number and one upgrade entry per level.
 */
using Newtonsoft.Json;

public class CardUpgradeDataResponse 
{
    public string status;
    public int utc; 
    public CardUpgradeInfo[] data;
}
