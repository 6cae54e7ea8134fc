/// <summary>
/// Shop section of the player profile, where limitedOrders pairs item ids with how many times each
/// was bought.
/// </summary>
public class ShopProfileData {
  public ShopLimitedOrders[] limitedOrders;
}
