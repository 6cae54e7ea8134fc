/*
 * Loads the turn delay values from settings into a static holder that replaces the default. Until
 * a load succeeds, the default response has a null delays field, so there are no delay values to
 * read.
 */
using Newtonsoft.Json;
using UnityEngine;

public static class GameplayDelaysConfig
{
    private static string configId = "gameplay.turn-based.turn-delays";

    public static GameplayDealysResponse gameplayDelaysConfig = new GameplayDealysResponse();

    public static void SetConfig()
    {
        SingleConfig singleConfig = MatchupFriendsSettings.GetParameter(configId);
        if (singleConfig == null)
        {
            return;
        }
        gameplayDelaysConfig = JsonConvert.DeserializeObject<GameplayDealysResponse>(singleConfig.value.ToString());
    }
}

public class GameplayDealysResponse
{
    public GameplayDealys delays;
}

public class GameplayDealys
{
    public int validMatchDelay;
    public int invalidMatchDelay;
    public int endOfGameDelay;
    public int cardHideDelay;
}
