/// <summary>
/// Popup kinds; RewardUI.DisplayContent matches chest and chestRandomCards by name.
/// </summary>
public enum PopupType
{
    none,
    booster,
    chest,
    chestRandomCards,
    simple,
    special,
    wrongType
}
