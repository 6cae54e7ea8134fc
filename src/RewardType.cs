/// <summary>
/// Reward flown from a matched tile; the names match the type of a "world.quest" extra.
/// </summary>
public enum RewardType
{
    none,
    coins,
    diamonds,
    puzzle,
    energyParticle
}
