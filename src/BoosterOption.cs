/*
 * Represents one booster entry in a list, showing a name, image and count. It destroys itself when
 * the count drops to zero and forwards clicks to NotificationCenter with its booster.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoosterOption : MonoBehaviour
{
	private void Start()
	{
		this.amountField.text = this.amount + string.Empty;
	}

	public void ChangeText(string text)
	{
		this.textField.text = text;
		// The label text doubles as the name that GetName returns.
		this.boosterName = text;
	}

	public void ChangeImage(Sprite img)
	{
		Debug.Log("Change image: " + img.name);
		this.imageField.sprite = img;
	}

	public void IncreaseAmount()
	{
		this.amount++;
		this.amountField.text = this.amount + string.Empty;
	}

	public void DecreaseAmount()
	{
		this.amount--;
		this.amountField.text = this.amount + string.Empty;
		// Only exactly zero destroys the entry: starting from the default of 1, a single decrease
		// removes it.
		if (this.amount == 0)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void SetBooster(CustomizationBooster booster)
	{
		this.booster = booster;
	}

	public CustomizationBooster GetBooster()
	{
		return this.booster;
	}

	public string GetName()
	{
		return this.boosterName;
	}

	public void OnClick()
	{
		NotificationCenter.Instance.OnBoosterClicked(this.booster);
		NotificationCenter.Instance.OnBoosterTutorialComplete();
	}

	public TextMeshProUGUI textField;

	public TextMeshProUGUI amountField;

	public Image imageField;

	private CustomizationBooster booster;

	public int amount = 1;

	private string boosterName;
}
