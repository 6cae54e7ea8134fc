using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class CreateProductScriptableObject
{

}

/// <summary>
/// Response shape for a store purchase, as read by Newtonsoft.Json.
/// </summary>
public class IAPPurchaseResponse
{
    public string status;
    public int utc;
    public ErrorResult error;

    public Data data;
}

public class Data
{
    public Gift[] gifts;
    public string historyUuid;
}


/// <summary>
/// This script is here to create scriptable objects for each Store Product
/// </summary>
[CreateAssetMenu(fileName = "New Store Product", menuName = "Store/Product", order = 1)]

public class ProductScriptableObject : ScriptableObject
{
    /// <summary>
    /// Store product id; the flags say which platforms offer it.
    /// </summary>
    public string productID;
    public bool availableOnMac;
    public bool availableOnAndroid;
    public ProductType type;
}
