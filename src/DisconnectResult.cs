/// <summary>
/// Disconnect payload that carries only the reason string.
/// </summary>
public class DisconnectResult
{
	public string reason;
}
