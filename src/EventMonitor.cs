/*
 * Forwards messages raised by the NotificationCenter singleton to a serialized logger. Handlers
 * are attached in Start and detached in OnDestroy, so logging happens only while this component
 * exists. String messages pass through unchanged. Turn, overtime-turn and card payloads are each
 * built with a StringBuilder into a header line followed by one line per field, then sent in a
 * single LogMessage call.
 */
using System.Text;
using UnityEngine;

public class EventMonitor : MonoBehaviour
{
	#region Serialized Fields

	/// <summary>
	/// Every handler writes through this reference without checking it, so it must be assigned in
	/// the Inspector.
	/// </summary>
	[SerializeField]
	private Logger logger;

	#endregion

	#region Unity Methods

	private void Start()
	{
		SubscribeMessages();
	}

	private void OnDestroy()
	{
		UnsubscribeMessages();
	}
	
	#endregion

	#region Methods

	/// <summary>
	/// Subscribes the same four method references that UnsubscribeMessages removes. A handler added
	/// here but not removed there would leave the singleton calling into a destroyed component.
	/// </summary>
	private void SubscribeMessages()
	{
		NotificationCenter.Instance.StringMessageLog += LogStringMessage;
		NotificationCenter.Instance.TurnMessageLog += LogTurnMessage;
		NotificationCenter.Instance.TurnOverTimeMessageLog += LogTurnOverTimeMessage;
		NotificationCenter.Instance.CardMessageLog += LogCardMessage;
	}

	private void UnsubscribeMessages()
	{
		NotificationCenter.Instance.StringMessageLog -= LogStringMessage;
		NotificationCenter.Instance.TurnMessageLog -= LogTurnMessage;
		NotificationCenter.Instance.TurnOverTimeMessageLog -= LogTurnOverTimeMessage;
		NotificationCenter.Instance.CardMessageLog -= LogCardMessage;
	}

	private void LogStringMessage(string message)
	{
		logger.LogMessage(message);
	}

	/// <summary>
	/// Builds four lines: a header, the valid flag, the first card and the second card. A missing
	/// card is reported by name instead of being read, so a turn with only one pick logs e.g.
	/// "First card: value: 5 index: 2;" then "Second card is null.".
	/// </summary>
	private void LogTurnMessage(TurnResult turnResult)
	{
		StringBuilder turnMessage = new StringBuilder();
		turnMessage.Append("<<< Turn Received >>>");
		turnMessage.Append(System.Environment.NewLine);
		if (turnResult.valid == true)
		{
			turnMessage.Append("Turn result valid.");
		}
		else
		{
			turnMessage.Append("Turn result invalid.");
		}

		turnMessage.Append(System.Environment.NewLine);
		if (turnResult.cards.firstCard != null)
		{
			turnMessage.Append("First card: value: ");
			turnMessage.Append(turnResult.cards.firstCard.value);
			turnMessage.Append(" index: ");
			turnMessage.Append(turnResult.cards.firstCard.index);
			turnMessage.Append(";");
		}
		else
		{
			turnMessage.Append("First card is null.");
		}

		turnMessage.Append(System.Environment.NewLine);
		if (turnResult.cards.secondCard != null)
		{
			turnMessage.Append("Second card: value: ");
			turnMessage.Append(turnResult.cards.secondCard.value);
			turnMessage.Append(" index: ");
			turnMessage.Append(turnResult.cards.secondCard.index);
			turnMessage.Append(";");
		}
		else
		{
			turnMessage.Append("Second card is null.");
		}

		logger.LogMessage(turnMessage.ToString());
	}
	
	/// <summary>
	/// Uses the same layout as LogTurnMessage; only the header differs, so overtime turns can be
	/// told apart from regular ones in the log.
	/// </summary>
	private void LogTurnOverTimeMessage(TurnResult turnResult)
	{
		StringBuilder turnMessage = new StringBuilder();
		turnMessage.Append("<<< Turn Overtime Received >>>");
		turnMessage.Append(System.Environment.NewLine);
		if (turnResult.valid == true)
		{
			turnMessage.Append("Turn result valid.");
		}
		else
		{
			turnMessage.Append("Turn result invalid.");
		}

		turnMessage.Append(System.Environment.NewLine);
		if (turnResult.cards.firstCard != null)
		{
			turnMessage.Append("First card: value: ");
			turnMessage.Append(turnResult.cards.firstCard.value);
			turnMessage.Append(" index: ");
			turnMessage.Append(turnResult.cards.firstCard.index);
			turnMessage.Append(";");
		}
		else
		{
			turnMessage.Append("First card is null.");
		}

		turnMessage.Append(System.Environment.NewLine);
		if (turnResult.cards.secondCard != null)
		{
			turnMessage.Append("Second card: value: ");
			turnMessage.Append(turnResult.cards.secondCard.value);
			turnMessage.Append(" index: ");
			turnMessage.Append(turnResult.cards.secondCard.index);
			turnMessage.Append(";");
		}
		else
		{
			turnMessage.Append("Second card is null.");
		}

		logger.LogMessage(turnMessage.ToString());
	}
	
	/// <summary>
	/// Unlike the turn handlers, the payload itself may be null here and is checked before its
	/// value and index are read.
	/// </summary>
	private void LogCardMessage(CardConfig card)
	{
		StringBuilder cardMessage = new StringBuilder();
		cardMessage.Append("<<< Card Received >>>");
		cardMessage.Append(System.Environment.NewLine);
		if (card != null)
		{
			cardMessage.Append("Card: value: ");
			cardMessage.Append(card.value);
			cardMessage.Append(" index: ");
			cardMessage.Append(card.index);
			cardMessage.Append(";");
		}
		else
		{
			cardMessage.Append("Card is null.");
		}

		logger.LogMessage(cardMessage.ToString());
	}
	
	#endregion
}
