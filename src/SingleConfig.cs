/// <summary>
/// One settings entry: an id, an untyped value and version bounds.
/// </summary>
public class SingleConfig
{
    public object value;

    public int startversion;

    public string description;

    public string id;

    public bool exposed;

    public string endversion;
}
