/*
 * Measures ping latency to each active game server endpoint and stores it per region.
 * PerformUpdate counts the active endpoints, then starts one ping coroutine per endpoint. Each
 * coroutine adds its region's time when done. The round counts as initialized once the map holds
 * as many entries as there were active endpoints. Until then, PlayerLatencyMap returns null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerLatencyManger {

    private static PlayerLatencyManger instance;
    private static bool initialized = false;
    // Dictionary that contains latency to a given region
    private static Dictionary<string, int> playerLatencyMap;
    private static int activeEndPointCount;

    public Dictionary<string, int> PlayerLatencyMap
    {
        get
        {
            // Callers get null until every active endpoint of the current round has replied.
            return initialized ? playerLatencyMap : null;
        }
    }

    public bool IsInitialized()
    {
        return initialized;
    }

    public static void Initiialize()
    {
        // A call made while a round is still running starts a new round with a fresh map.
        if (!initialized) 
        {
           PerformUpdate(); 
        }
    }

    private static void PerformUpdate()
    {
        playerLatencyMap = new Dictionary<string, int>();
        activeEndPointCount = 0;
        foreach(GameLiftEndPoint glPoint in GameLiftEndPointConfig.gameLiftEndPointList)
		{
            if (glPoint.active)
            {
                activeEndPointCount++;
            }
		}
        foreach(GameLiftEndPoint glPoint in GameLiftEndPointConfig.gameLiftEndPointList)
		{
            if (glPoint.active)
            {
                CorrutineHelper.Instance.MyStartCorrutin(PingCorutine(glPoint, playerLatencyMap));
            }
		}
    }

    private static IEnumerator PingCorutine(GameLiftEndPoint glPoint, Dictionary<string, int> _playerLatencyMap)
    {
        Ping ping = new Ping(glPoint.endpointIP);
        while (!ping.isDone)
        {
            yield return new WaitForSeconds(0.1f);
        }
        // Each ping is polled every 0.1 seconds. If two endpoints share a region, Add throws and
        // the count never reaches the target.
        _playerLatencyMap.Add(glPoint.region, ping.time);
    
        // The reference check stops a reply written into an earlier round's map from marking the
        // current round done. Example: with 3 active endpoints, the third reply into the current
        // map sets initialized. With 0 active endpoints no coroutine runs, so initialized stays
        // false.
        if (_playerLatencyMap == playerLatencyMap && _playerLatencyMap.Count == activeEndPointCount)
        {
            initialized = true;
        }
    }

    public static PlayerLatencyManger Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PlayerLatencyManger();
            }
            return instance;
        }
    }
}
