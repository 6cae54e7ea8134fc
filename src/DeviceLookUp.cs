/*
 * Always reports that no device needs the smaller asset bundle.
 */
using UnityEngine;

public class DeviceLookUp : MonoBehaviour
{
    public static bool DoesCurrentDeviceRequireSmallAssetBundle()
    {
        return false;
    }
}
