/// <summary>
/// The player's gift boxes as the profile sends them: the victory slots, the memories box and the
/// daily box.
/// </summary>
public class GiftsData
{
    public GiftBox[] slots;
    public MemoryGiftBox memories;
    public DailyGift daily;
}
