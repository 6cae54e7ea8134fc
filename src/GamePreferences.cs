/// <summary>
/// Plain data holder with public fields and no behaviour; size starts as the string "4" unless
/// assigned.
/// </summary>
public class GamePreferences
{
    public string deck;
    public string background;
    public string mode;
    public string booster1;
    public string booster2;
    public string booster3;
    public int world;
    public string assetbundle;
    public string size = "4";
}
