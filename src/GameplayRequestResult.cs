/// <summary>
/// Small gameplay payloads: opponent identity, join session IDs, next player and time, revealed
/// card index and box IDs. QuitResult and ReadyResult carry no fields.
/// </summary>
public class OpponentPlayer
{
	public string name;

	public string id;
}

public class JoinResult
{
	public string playerId;

	public string gameSessionId;

	public string playerSessionId = string.Empty;
}

public class NextResult
{
	public string player;

	public float time;
}

public class OpenBoxRequest
{
	public string id;

	public OpenBoxRequest(string id)
	{
		this.id = id;
	}
}

public class QuitResult
{
}

public class ReadyResult
{
}

public class RevealResult
{
	public int index;
}

public class StartBoxTimeoutRequest
{
	public string id;
}
