/// <summary>
/// Set in the inspector on BoostersManager: seconds between the bounces of each revealed pair.
/// </summary>
[System.Serializable]
public class TipBoosterConfig
{
	public float bounceInterval = 0.3f;
}
