/*
 * Slides a menu horizontally between its starting position and the canvas center over a quarter
 * second. Start records both end points, replaces any earlier static Instance, and subscribes Hide
 * to the hide-popup event. Display ignores calls while the menu is moving, and the direction of
 * the last slide decides the visible flag.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUI : MonoBehaviour
{
	public Transform mainMenu;

	public Canvas canvas;

	private bool moving;

	private Vector2 startPos;

	private Vector2 endPos;

	private float startTime;

	public bool visible;

	public static MainMenuUI Instance;

	public MainMenuUI()
	{
	}

	private void Start()
	{
		if (MainMenuUI.Instance != null)
		{
			// Destroy is given the earlier component, not its GameObject, so only that old script
			// is removed.
			UnityEngine.Object.Destroy(MainMenuUI.Instance);
		}
		MainMenuUI.Instance = this;
		this.startPos = this.mainMenu.position;
		this.endPos = new Vector2(this.canvas.transform.position.x, this.mainMenu.position.y);
		NotificationCenter.Instance.HidePopupMenuEvent += this.Hide;
	}

	private void Update()
	{
	}

	public void Display()
	{
		if (!this.moving)
		{
			this.startTime = Time.time;
			// When hidden, the menu slides in. When already visible, a hide event is raised
			// instead, which reaches Hide through the subscription made in Start.
			if (!this.visible)
			{
				this.moving = true;
				base.StartCoroutine(this.Move(this.startPos, this.endPos));
			}
			else
			{
				NotificationCenter.Instance.OnHidePopupMenuEvent();
			}
			NotificationCenter.Instance.OnShowPopupMenuEvent();
		}
		else
		{
			Debug.Log("Can't do, still moving");
		}
	}

	private IEnumerator Move(Vector2 start, Vector2 end)
	{
		Debug.Log("Coroutine Started " + start);
		// Progress is elapsed time times 4, so the slide lasts 0.25 seconds. For example, 0.1
		// seconds in places the menu 40 percent of the way.
		while ((Time.time - this.startTime) * 4f < 1f)
		{
			this.mainMenu.position = Vector2.Lerp(start, end, (Time.time - this.startTime) * 4f);
			yield return new WaitForEndOfFrame();
		}
		this.mainMenu.position = end;
		this.moving = false;
		// A slide that started from startPos has moved in, so visible becomes true. A slide back
		// to startPos sets it false.
		if (start == this.startPos)
		{
			this.visible = true;
		}
		else
		{
			this.visible = false;
		}
		yield break;
	}

	public void Hide()
	{
		// The menu slides back only when winner equals string.Empty exactly; a null winner or any
		// player id skips the slide.
		if (MainConfig.Instance.gameplayConf.winner == string.Empty)
		{
			this.startTime = Time.time;
			this.moving = true;
			base.StartCoroutine(this.Move(this.endPos, this.startPos));
		}
	}

	public void CheckIfHit()
	{
	}

	private void OnDestroy()
	{
		NotificationCenter.Instance.HidePopupMenuEvent -= this.Hide;
	}
}
