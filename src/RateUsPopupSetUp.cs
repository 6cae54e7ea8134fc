/// <summary>
/// Texts of the native rate-us popup, from the lobby.rate-us.content config.
/// </summary>
public class RateUsPopupSetUp
{
    public string title;
    public string description;
    public string rateUsButton;
    public string noButton;
    public string laterButtonText;
}
