public partial class TransactionData
{
	public string currency;

	public string cost;

	public string name;

	public string itemid;

	public long purchasedAt;

	public long dataReceived;
}

/// <summary>
/// Transaction list response with a status, a utc value and the transaction entries.
/// </summary>
public class TransactionDataResult
{
	public string status;

	public int utc;

	public TransactionData[] data;
}
