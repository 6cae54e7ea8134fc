/*
 * Serializable containers for store receipt JSON and a payload with its signature.
 */
using System;

[Serializable]
public class JsonReceipt
{
    public string Store;
    public string TransactionID;
    public string Payload;
}

[Serializable]
public class JsonAndroidPayload
{
    public string json;
    public string signature;
}
