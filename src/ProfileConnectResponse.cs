/*
 * JSON shape that Login deserializes from the profile connect reply; data.status and the profiles
 * count drive its choices.
 */
using UnityEngine;

public class ProfileConnectResponse
{
	public string status;
	public int utc;
	public ProfileConnectResult data;
}

public class ProfileConnectResult
{
	public string status;
	public ProfileConnectResultProfileInfo[] profiles;
}

public class ProfileConnectResultProfileInfo
{
	public string id;
	public string name;
	public int level;
	public int xp;
}
