/*
 * Plain data shapes for matchmaking traffic. FindRequest bundles the player's id, profile,
 * preferences and a latency map, and the serializable classes hold opponent, session address and
 * stats fields under the names shown.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class FindRequest
{
	public string cognitoId;
	public ProfileDataResult profile;
	public GamePreferences properties;
	public Dictionary<string, int> latency;
}

[System.Serializable]
public class OpponentInfo
{
	public string id;
	public string name;
	public int level;
	public string facebookId;
}

[System.Serializable]
public class MatchmakingResult
{
	public OpponentResult opponent;
}

[System.Serializable]
public class SessionResult
{
	public string name;
	public string creationTime;
	public string terminationTime;
	public string status;
	public string gameSessionId;
	public string ip;
	public int port;
}

[System.Serializable]
public class StatsResult
{
	public float time;
	public float ratio;
}
