/*
 * Loads the tutorial giftbox description from settings into a static response: its title, image id
 * and reward type-value pairs. The default response has a null description until a load succeeds.
 */
using Newtonsoft.Json;
using UnityEngine;

public static class TutorialGiftboxConfig
{
    private static string configId = "lobby.giftbox-description.tutorial";

    public static TutorialGiftResponse tutorialGiftConfig = new TutorialGiftResponse();

    public static void SetConfig()
    {
        SingleConfig singleConfig = MatchupFriendsSettings.GetParameter(configId);
        if (singleConfig == null)
        {
            return;
        }
        // A missing key keeps the previous response.
        tutorialGiftConfig = JsonConvert.DeserializeObject<TutorialGiftResponse>(singleConfig.value.ToString());
    }
}

public class TutorialGiftResponse
{
    public TutorialGiftDescription description;
}

public class TutorialGiftDescription
{
    public TutorialGiftReward[] rewards;
    public string imageId;
    public string title;
}

public class TutorialGiftReward
{
    public string type;
    public string value;
}
