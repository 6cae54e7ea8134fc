/*
 * Plain data for a leaderboard: one player's entry, and a list of entries with a position.
 */
using UnityEngine;

using Newtonsoft.Json;

public class LeaderBoardConfig
{
	public int victory;
    public string id;
    public string name;
    public int achievements;
}

public class LeaderBoardConfigList
{
	public LeaderBoardConfig[] list;
	public int position;
}
