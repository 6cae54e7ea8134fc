/*
 * Plain data shapes for shop segments, either alone or wrapped in a server response.
 */
using UnityEngine;

#region ResponseObject
public class ShopConfig
{
    public ShopItemSegmentConfig[] segments;
}
#endregion

#region ResponseObject
public class ShopConfigResponse
{
    public string status;
    public int utc;
    public ShopItemSegmentConfig[] data;
}
#endregion
