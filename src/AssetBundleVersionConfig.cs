/*
 * Maps each requested bundle URL to the first version requested for it.
 */
using System.Collections.Generic;

public class AssetBundleVersionConfig
{
	public static Dictionary<string, int> versions = new Dictionary<string, int>();
}
