/// <summary>
/// Marks the match server connection (ServerConnection).
/// </summary>
public interface IServerConnection
{
}
