/*
 * Loads the GameLift endpoint list from settings and resolves each host name to an IP address with
 * a blocking DNS lookup on the calling thread. Only the first address returned is kept for each
 * endpoint.
 */
using System;
using Newtonsoft.Json;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class GameLiftEndPointConfig
{
    public static GameLiftEndPoint[] gameLiftEndPointList;

    public static void SetConfig()
    {
        SingleConfig singleConfig = MatchupFriendsSettings.GetParameter("gamelift.endpoints");
        if (singleConfig == null)
        {
            return;
        }
        gameLiftEndPointList = JsonConvert.DeserializeObject<GameLiftEndPoint[]>(singleConfig.value.ToString());
        IPHostEntry hostEntry;
        foreach (GameLiftEndPoint gameLiftEndPoint in gameLiftEndPointList)
        {
            hostEntry = null;
            // Any lookup failure is swallowed, leaving that entry's endpointIP as the JSON gave it
            // while the remaining entries still resolve.
            try
            {
                hostEntry = Dns.GetHostEntry(gameLiftEndPoint.endpoint);
                if (hostEntry != null && hostEntry.AddressList.Length > 0)
                {
                    gameLiftEndPoint.endpointIP = hostEntry.AddressList[0].ToString();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

public class GameLiftEndPoint
{
    public bool active;
    public string endpoint;
    public string name;
    public string region;
    public string endpointIP;
}
