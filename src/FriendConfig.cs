using UnityEngine;


/// <summary>
/// Config class that will be filled from json ResponseFriendData
/// </summary>
public class FriendConfig
{
    /// <summary>
    /// Field names must match the JSON keys of the friends response for deserialization to fill
    /// them.
    /// </summary>
    public string cognitoId;
    public string name;
    public int level;
    public int icon;
}
