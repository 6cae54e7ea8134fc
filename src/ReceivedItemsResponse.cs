/// <summary>
/// Field-only classes holding gifts, profile and uuid, and a reply's status, utc, error and data.
/// </summary>
public class ReceivedItemsData
{
    public Gift[] gifts;
    public ProfileDataResult profile;
    public string uuid;
}

public class ReceivedItemsResponse
{   
    public string status;
    public int utc;
    public ErrorResult error;
    public OpenBoxResult data;
}
