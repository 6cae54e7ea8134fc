/// <summary>
/// Holds a status string, an integer utc value and a StatusData payload in public fields.
/// </summary>
public class StatusResponse
{
    public string status;
    public int utc;
    public StatusData data;
}
