/// <summary>
/// Friends list response with a status, an error object and the friend entries.
/// </summary>
public class FriendsResult
{
	public string status;

	public ErrorResult error;

	public FriendConfig[] data;
}
