/// <summary>
/// The reward an ad that is showing will grant when it finishes.
/// </summary>
public enum AdRewardType
{
    none,
    FreeCoinsVideo,
    FreeDiamondsVideo,
    FreeCardVideo,
    AdditionalGiftVideo,
    UpgradeRewardVideo,
    SpeedupVictoryChest,
    SummaryInterstitial
}
