/*
 * Cached leaderboard entries and player position, filled by LeaderBoardController.GetLeaderBoards.
 */
using UnityEngine;

public class LeaderBoardsConfig
{
	public LeaderBoardConfig[] LeaderBoardConfigs;
	public int position;
}
