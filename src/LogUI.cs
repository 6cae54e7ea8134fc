/*
 * Subscribes log handlers to NotificationCenter events in Start and removes the same three in
 * OnDestroy. Save is bound to both QuitClicked and FinishMessageEvent, and NewMessage to
 * LogMessage. Start allocates fresh items and messages lists, while errorMessages keeps its
 * serialized contents.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogUI : MonoBehaviour
{
	public Transform logItem;

	public Transform panel;

	public Transform content;

	public List<Transform> items;

	public List<string> messages;

	public List<string> errorMessages;

	private bool revealed;

	private float no;

	public LogUI()
	{
	}

	private void Start()
	{
		this.items = new List<Transform>();
		this.messages = new List<string>();
		NotificationCenter.Instance.QuitClicked += this.Save;
		NotificationCenter.Instance.LogMessage += this.NewMessage;
		NotificationCenter.Instance.FinishMessageEvent += this.Save;
	}

	public void NewMessage(string message)
	{
	}

	public void NewErrorMessage(string message)
	{
	}

	public void RevealLog()
	{
	}

	public void CreateLogFile()
	{
	}

	public void Save()
	{
	}

	/// <summary>
	/// Unity calls public methods with the names OnLevelWasLoaded and OnApplicationQuit as engine
	/// messages.
	/// </summary>
	public void OnLevelWasLoaded(int level)
	{
	}

	public void OnApplicationQuit()
	{
	}

	private void OnDestroy()
	{
		NotificationCenter.Instance.QuitClicked -= this.Save;
		NotificationCenter.Instance.LogMessage -= this.NewMessage;
		NotificationCenter.Instance.FinishMessageEvent -= this.Save;
	}
}
