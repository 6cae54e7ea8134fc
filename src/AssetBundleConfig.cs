/// <summary>
/// Holds the last deserialized bundle list reply for use by other code.
/// </summary>
public class AssetBundleConfig
{
	public static AssetBundleResponses response;
}
