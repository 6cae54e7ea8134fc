/*
 * Makes a clickable grid-size choice. A click writes its gridSize into both the user profile and
 * the preferences, raises a notification and turns the option gray, and UnClick restores the color
 * captured in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GridSizeOption : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public Text textField;

	public string gridSize;

	private Color mainColor;

	public GridSizeOption()
	{
	}

	private void Start()
	{
		this.mainColor = base.GetComponent<Image>().color;
	}

	private void Update()
	{
	}

	public void ChangeText(string text)
	{
		Debug.Log("ChangedText " + text);
		this.gridSize = text;
		this.textField.text = text;
	}

	public void UnClick()
	{
		base.transform.GetComponent<Image>().color = this.mainColor;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// The event is raised before the gray is applied. Any color a listener sets on this option
		// is therefore overwritten, and the clicked option stays gray.
		NotificationCenter.Instance.OnGridSizeOptionClicked();
		ProfileConfig.userProfile.size = this.gridSize;
		PreferencesConfig.preferences.size = this.gridSize;
		base.transform.GetComponent<Image>().color = Color.gray;
	}
}
