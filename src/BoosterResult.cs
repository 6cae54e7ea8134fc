/// <summary>
/// Fields shared by booster results. The subclasses add a data array: int values for tip and
/// freeze, shuffled cards for shuffle.
/// </summary>
public class BoosterResult
{
	public bool run;

	public string status;

	public string player;

	public string code;

	public int index;
}

public class TipBoosterResult : BoosterResult
{
	public int[] data;
}

public class FreezeBoosterResult : BoosterResult
{
	public int[] data;
}

public class ShuffleBoosterResult : BoosterResult
{
	public ShuffledCard[] data;
}
