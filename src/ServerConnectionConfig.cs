/*
 * Static connection settings: the player and session IDs, the server and game-service addresses,
 * and both players' names and IDs.
 */
using UnityEngine;

public class ServerConnectionConfig
{
	public static string playerId = "1";
	public static string gameSessionId = "2";

	public static int port;
	public static string ip = string.Empty;

	public static int gameserviceport;
	public static string gameserviceip = string.Empty;

	public static string p1username = string.Empty;
	public static string p2username = string.Empty;

	public static string p1ID = string.Empty;
	public static string p2ID = string.Empty;
}
