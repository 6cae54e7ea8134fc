/// <summary>
/// Static switches for development use; the defaults are the production connection with every flag
/// off.
/// </summary>
public class DevFlags
{
    public static ConnectionType connectionType = ConnectionType.production;

    public static bool disableDeltaEvents = false;

    public static bool useDeveloperDelta = false;

    public static bool forceGeneratingNewPersonalizedOffer = false;

    public static bool ignoreAssetBundleCache = false;

    public static bool showFPSAndStats = false;

}
