/// <summary>
/// Reply parsed by UpgradeSuccess; its data field replaces the popup's card.
/// </summary>
public class CardStatusResponse
{
    public string status;
    public int utc; 
    public CardStatus data;
}
