/// <summary>
/// Chat payload with a message text and the player it belongs to.
/// </summary>
public class ChatResult
{
	public string message;

	public string player;
}
