/// <summary>
/// Server reply wrapper holding a status string, an error object and the bundle records.
/// </summary>
public class AssetBundleResponses
{
	public string status;
	public ErrorResult error;
	public AssetBundleResponse[] data;
}
