/// <summary>
/// Kinds of booster: a tip, a shuffle and a freeze, besides none.
/// </summary>
public enum BoosterType
{
    none,
    tip,
    shuffle,
    freeze
}
