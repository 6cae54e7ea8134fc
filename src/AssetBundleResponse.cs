/// <summary>
/// One bundle record from the server. Callers parse version and downloadsize from these strings.
/// </summary>
public class AssetBundleResponse
{
	public string name;
	public string path;
	public string version;
	public string lazy;
	public string startversion;
	public string endversion;
	public string label;
	public string downloadsize;
}
