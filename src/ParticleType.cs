/// <summary>
/// Each value is also how many particles of that kind are pooled up front, so the values are
/// positive and distinct.
/// </summary>
public enum ParticleType
{
    coin = 10,
    diamond = 7,
    energy = 15,
    key = 3
}
