/*
 * Plain data for a two-button native popup; PopupManager fills it by deserializing JSON settings
 * values.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NativePopupConfig
{
	public string popupTitle;
	public string popupMessage;
	public string acceptButtonBody;
	public string declineButtonBody;
}
