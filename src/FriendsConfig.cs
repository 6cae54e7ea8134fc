using UnityEngine;

/// <summary>
/// Friend list config
/// </summary>
public class FriendsConfig
{
    /// <summary>
    /// Stays null until the first successful friends request.
    /// </summary>
    public FriendConfig[] FriendConfigs;
}
