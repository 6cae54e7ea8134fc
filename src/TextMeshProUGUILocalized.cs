/*
 * Writes localized text into the TextMeshPro label on its own object, optionally passed through a
 * one- or two-string convert callback. Each setText overload records its arguments on the
 * component before writing. Text is written only if a label was found in Awake. Unlike
 * Localization.SetLocalizedString, this component does not record the label for later refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextMeshProUGUILocalized : MonoBehaviour
{
	public string textKey;
	public string defaultText;

	public string textKey1;
	public string defaultText1;

	public StringConvert convert;
	public StringConvert2 convert2;

	private TextMeshProUGUI text;
	private bool isAdded = false;

	protected void Awake()
	{
		// Looks up the label only if none is set, so the component is fetched once.
		if ( text == null )
		{
			text = GetComponent<TextMeshProUGUI>();
		}
	}

	/// <summary>
	/// No convert
	/// </summary>
	public void setText( string _textKey, string _defaultText )
	{
		textKey = _textKey;
		defaultText = _defaultText;

		if ( text != null )
		{
			text.text = Localization.GetLocalizedString( textKey, defaultText );
		}
	}

	/// <summary>
	/// With convert
	/// </summary>
	public void setText( string _textKey, string _defaultText, StringConvert _convert )
	{
		textKey = _textKey;
		defaultText = _defaultText;
		convert = _convert;

		if ( text != null )
		{
			text.text = convert( Localization.GetLocalizedString( textKey, defaultText ) );
		}
	}

	/// <summary>
	/// With convert2
	/// </summary>
	public void setText( string _textKey, string _defaultText, string _textKey1, string _defaultText1, StringConvert2 _convert )
	{
		textKey = _textKey;
		defaultText = _defaultText;

		textKey1 = _textKey1;
		defaultText1 = _defaultText1;

		convert2 = _convert;

		if ( text != null )
		{
			text.text = convert2( Localization.GetLocalizedString( textKey, defaultText ), Localization.GetLocalizedString( textKey1, defaultText1 ) );
		}
	}
}
	/// <summary>
	/// Callbacks that shape translated text; the two-argument form combines two looked-up strings
	/// into one.
	/// </summary>
	public delegate string StringConvert( string s );
	public delegate string StringConvert2( string s, string s1 );
