/// <summary>
/// Data shapes for match and gift replies, holding only public fields. OpenBoxResponse, for one, is
/// read from JSON by JsonConvert in the ad reward request, and a field absent from the reply keeps
/// its default there: null, zero or false. Board states come as BoardResult arrays, a turn's two
/// cards as a CardPairResult, and a match's end as a FinishResult carrying its ProgressResult.
/// </summary>
public class BoardResult
{
	public bool revealed;

	public bool active;

	public int value;
}
public class CardResult
{
	public int value;

	public int index;

	public string[] flags;
}

public class CardPairResult
{
	public CardResult firstCard;

	public CardResult secondCard;
}

public class ErrorResult
{
	public string code;

	public string message;

	public PayLoad payload;
}

public class ExtrasResult
{
	public ProgressionItemInterface[] ProgressionItemInterface;
}

public class FinishExperienceSource
{
	public string name;

	public int value;
}

public class FinishResult
{
	public string reason;

	public string reasonPlayer;

	public PointsResult[] points;

	public string winner;

	public bool interactions;

	public ProgressResult progression;
}

public class GiftBoxUpdateResult
{
	public string status;

	public ErrorResult error;

	public GiftBox data;
}

public class InitBoard
{
	public int size;
}

public class InitBoardPlayers
{
	public string id;

	public int size;
}

public class InitResult
{
	public OpponentPlayer[] opponents;

	public InitBoard board;

	public string first;

	public TimeResult time;

	public EnergyInfo[] energy;
}

public class KickResult
{
}

public class NewBoxReceivedResult
{
	public GiftBox[] receivedBox;
}

/// <summary>
/// The ad reward request treats a null reply or a non-null error as refused and reads nothing from
/// data.
/// </summary>
public class OpenBoxResponse
{
	public string status;

	public ErrorResult error;

	public OpenBoxResult data;
}

public class OpenBoxResult
{
	/// <summary>
	/// After an additional gift, these are copied into a list that the chest screen shows.
	/// </summary>
	public Gift[] gifts;

	/// <summary>
	/// After the summary bonus, its coins replace the player profile's coins.
	/// </summary>
	public ProfileDataResult profile;

	public GiftsData box;

	/// <summary>
	/// Used both to delete the gift history entry on the server and as a PlayerPrefs key set to 1.
	/// </summary>
	public string historyUuid;

	public string type;
}

public class PayLoad
{
	public int index;
}

public class PingResult
{
	public BoardResult[] board;
}

public class PointsResult
{
	public string id;

	public int amount;
}

public class ProgressionItemInterface
{
	public string type;

	public string name;

	public int value;
}

public class ProgressResult
{
	public int xp;

	public int level;

	public FinishExperienceSource[] xps;

	public GiftBox[] box;

	/// <summary>
	/// The summary bonus spawns coin times the configured percentage over 100, in integer math: 200
	/// coins at 25 percent give 50.
	/// </summary>
	public int coin;

	public ProgressionItemInterface[] coins;

	public int diamond;

	public int puzzle;
}

public class ResumeResult
{
	public double utc;

	public ResumeTimer timer;
}

public class ResumeTimer
{
	public float turn;

	public float game;
}

public class StartBoxTimeoutResult
{
}

public class StartResult
{
}

public class StartTurnResult
{
}

public class SyncResult
{
	public bool waiting;

	public BoardResult[] board;

	public string player;

	public PointsResult[] points;

	public SyncTimeResult time;
}

public class SyncTimeResult
{
	public float game;

	public float gameRemaining;

	public float turn;

	public float turnRemaining;
}

public class TimeResult
{
	public float game;

	public float turn;
}

public class TurnResult
{
	public bool valid;

	public NextResult next;

	public CardPairResult cards;

	public PointsResult[] points;

	public int cardsLeft;

	public ProgressionItemInterface[] extras;

	public EnergyInfo[] energy;
}

public class WarningMessage
{
	public string type;

	public string value;

	public string message;
}
