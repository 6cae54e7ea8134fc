/*
 * Response envelope: a status string, the server utc time, and the leaderboard list with the
 * player's position.
 */
using UnityEngine;

using Newtonsoft.Json;

public class LeaderBoardResponse
{
    public string status;
    public float utc;
	public LeaderBoardConfigList data;
}
