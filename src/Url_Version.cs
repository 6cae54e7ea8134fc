/// <summary>
/// An asset bundle's full url and its cache version.
/// </summary>
public class Url_Version
{
	public string url;
	public int version;
}
