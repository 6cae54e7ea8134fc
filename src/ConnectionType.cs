/// <summary>
/// Server environment; the int value picks the remote config file (config-0.json for production).
/// </summary>
public enum ConnectionType
{
    production
}
