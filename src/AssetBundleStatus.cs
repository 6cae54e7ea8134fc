/// <summary>
/// Domain and bucket form the bundle base URL when no CDN prefix is set.
/// </summary>
public class AssetBundleStatus
{
	public string protocol;
	public string domain;
	public string bucket;
}
