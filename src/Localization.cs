/*
 * Wraps the I2 LocalizationManager. It sets the current language, resolves keys to text with a
 * fallback, and writes the results into TextMeshPro labels through optional convert callbacks.
 * Labels set while the active scene is named WelcomeScene are also recorded as LocalizedText
 * entries, so a later language switch can rewrite them in place. A language switch refreshes those
 * entries and then asks every registered GroupTextFiter to refit its font sizes. The number, time
 * and price helpers return their input unchanged.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I2.Loc;

public static class Localization
{
	/// <summary>
	/// Keyed by the label itself, so each label is recorded once; Refresh reuses the key and
	/// convert from its first registration.
	/// </summary>
	private static Dictionary<TextMeshProUGUI, LocalizedText<TextMeshProUGUI>> localizedTextsTM = new Dictionary<TextMeshProUGUI, LocalizedText<TextMeshProUGUI>>();
	/// <summary>
	/// Keyed by the string's current value, so when two fields hold the same text only the first is
	/// recorded.
	/// </summary>
	private static Dictionary<string, LocalizedText<string>> localizedTextsString = new Dictionary<string, LocalizedText<string>>();
	/// <summary>
	/// Filled and emptied by GroupTextFiter in its Start and OnDestroy.
	/// </summary>
	private static List<GroupTextFiter> textGroupsList = new List<GroupTextFiter>();

	/// <summary>
	/// Maps each language code to the language's name in its own script.
	/// </summary>
	public static Dictionary<string, string> languagesNativNames = new Dictionary<string, string>()
	{
		{ "en", "English" },
		{ "es", "Español" },
		{ "it", "Italiano" },
		{ "ko", "한국어" },
		{ "ja", "日本語" },
		{ "zh-CN", "中文" },
		{ "tr", "Türkçe" },
		{ "pt-BR", "Português" },
		{ "de", "Deutsch" },
		{ "fr", "Français" },
        { "ru", "русский" },
        { "id", "Bahasa Indonesia" },
        { "th", "ไทย" },
        { "da", "dansk" },
        { "fi", "suomi" },
        { "nb", "Norsk" },
        { "sv", "Svenska" },
    };

	/// <summary>
	/// All three Chinese variants map to the same code.
	/// </summary>
	public static Dictionary<SystemLanguage, string> languagesUnityNames = new Dictionary<SystemLanguage, string>()
	{
		{ SystemLanguage.English, "en" },
		{ SystemLanguage.Spanish, "es" },
		{ SystemLanguage.Italian, "it" },
		{ SystemLanguage.Korean, "ko" },
		{ SystemLanguage.Japanese, "ja" },
		{ SystemLanguage.Chinese, "zh-CN" },
		{ SystemLanguage.ChineseSimplified, "zh-CN" },
		{ SystemLanguage.ChineseTraditional, "zh-CN" },
		{ SystemLanguage.Turkish, "tr" },
		{ SystemLanguage.Portuguese, "pt-BR" },
		{ SystemLanguage.German, "de" },
		{ SystemLanguage.French, "fr" },
        { SystemLanguage.Russian, "ru" },
        { SystemLanguage.Indonesian, "id"},
        { SystemLanguage.Thai, "th"},
        { SystemLanguage.Danish, "da"},
        { SystemLanguage.Finnish, "fi"},
        { SystemLanguage.Norwegian, "nb"},
        { SystemLanguage.Swedish, "sv"},
    };

	public static void AddTextGroup( GroupTextFiter group )
	{
		textGroupsList.Add( group );
	}

	public static void RemoveTextGroup( GroupTextFiter group )
	{
		textGroupsList.Remove( group );
	}

	/// <summary>
	/// Falls back to English when the device language has no entry in the table.
	/// </summary>
	public static void SetLanguageByDeviceLang()
	{
		if ( languagesUnityNames.ContainsKey( Application.systemLanguage ) )
		{
			SetLanguageByLangName( languagesUnityNames[Application.systemLanguage] );
		}
		else
		{
			SetLanguageByLangName( languagesUnityNames[SystemLanguage.English] );
		}
	}

	public static void SetLanguageByLangName( string languageName )
	{
		// The code is set before the refreshes run, so every refreshed text is looked up in the
		// new language.
		LocalizationManager.CurrentLanguageCode = languageName;

		RefreshAllStringsOnWelcomeScene();
		RefreshTextGroups();
	}

	private static void RefreshTextGroups()
	{
		foreach ( GroupTextFiter group in textGroupsList )
		{
			group.InvokeRefresh();
		}
	}

	public static string GetLocalizedString( string Key, string defaultValue = null )
	{
		// LocalizedString converts implicitly from the key, and back to a string holding the
		// lookup result.
		LocalizedString loc = Key;
		loc.mRTL_IgnoreArabicFix = true;
		string res = loc;
		// An empty result counts as missing, so an untranslated key returns defaultValue, which
		// may itself be null.
		return res == null || res == string.Empty ? defaultValue : res;
	}

	/// <summary>
	/// TextMeshPro
	/// Set localized string with default string convert.
	/// </summary>
	public static void SetLocalizedString( TextMeshProUGUI text, string Key, string defaultValue )
	{
		// Records the label only while the scene named WelcomeScene is active, and only the first
		// time the label is seen. The text is written immediately in either case.
		if ( SceneManager.GetActiveScene().name == "WelcomeScene" && !localizedTextsTM.ContainsKey( text ) )
		{
			LocalizedText<TextMeshProUGUI> loc = new LocalizedText<TextMeshProUGUI>( Key, defaultValue, ref text, ( t, s ) => t.text = s );
			loc.convert = defaultStringConvert;
			localizedTextsTM.Add( text, loc );
		}

		text.text = defaultStringConvert( GetLocalizedString( Key, defaultValue ) );
	}

	/// <summary>
	/// TextMeshPro
	/// Set localized string with string convert.
	/// </summary>
	public static void SetLocalizedString( TextMeshProUGUI text, string Key, string defaultValue, StringConvert convert )
	{
		if ( SceneManager.GetActiveScene().name == "WelcomeScene" && !localizedTextsTM.ContainsKey( text ) )
		{
			LocalizedText<TextMeshProUGUI> loc = new LocalizedText<TextMeshProUGUI>( Key, defaultValue, ref text, ( t, s ) => t.text = s );
			loc.convert = convert;
			localizedTextsTM.Add( text, loc );
		}

		text.text = convert( GetLocalizedString( Key, defaultValue ) );
	}

	/// <summary>
	/// TextMeshPro
	/// Set localized string with string convert2
	/// </summary>
	public static void SetLocalizedString( TextMeshProUGUI text, string Key, string defaultValue, string Key1, string defaultValue1, StringConvert2 convert )
	{
		// Stores the second key and default on the entry so Refresh can rebuild both halves for
		// convert2.
		if ( SceneManager.GetActiveScene().name == "WelcomeScene" && !localizedTextsTM.ContainsKey( text ) )
		{
			LocalizedText<TextMeshProUGUI> loc = new LocalizedText<TextMeshProUGUI>( Key, defaultValue, ref text, ( t, s ) => t.text = s );
			loc.textKey1 = Key1;
			loc.defaultText1 = defaultValue1;
			loc.convert2 = convert;
			localizedTextsTM.Add( text, loc );
		}

		text.text = convert( GetLocalizedString( Key, defaultValue ), GetLocalizedString( Key1, defaultValue1 ) );
	}

	/// <summary>
	/// Uses for direct value.
	/// Use for use ini and other objects.
	/// Set localized string with string convert.
	/// </summary>
	public static void SetLocalizedString( ref string text, string Key, string defaultValue, StringConvert convert )
	{
		// Checks the current string value as the key before the assignment below replaces it.
		if ( SceneManager.GetActiveScene().name == "WelcomeScene" && !localizedTextsString.ContainsKey( text ) )
		{
			LocalizedText<string> loc = new LocalizedText<string>( Key, defaultValue, ref text, ( t, s ) => t = s );
			loc.convert = convert;
			localizedTextsString.Add( text, loc );
		}

		text = convert( GetLocalizedString( Key, defaultValue ) );
	}

	/// <summary>
	/// These helpers return the value as given, or its ToString form for an int.
	/// </summary>
	public static string GetLocalizedNumber( string number )
	{
		return number;
	}

	public static string GetLocalizedNumber( int value )
	{
		return value.ToString();
	}

	public static string GetLocalizedTime( string time )
	{
		return time;
	}

	public static string GetLocalizedScientificNumber( string value )
	{
		return value;
	}

	public static string GetLocalizedPrice( string value )
	{
		return value;
	}

	/// <summary>
	/// Maps known shop section names to keys and falls back to the name itself; any other name
	/// leaves the label untouched.
	/// </summary>
	public static void GetLocalizedShopSegment( TextMeshProUGUI text, string name )
	{
		switch ( name )
		{
			case "CARDS":
				SetLocalizedString( text, "Shared/cards_section", name );
				break;

			case "CHESTS":
				SetLocalizedString( text, "Shop/chests_section", name );
				break;

			case "MEMORY COINS":
				SetLocalizedString( text, "Shared/coins_section", name );
				break;

			case "BOOSTERS":
				SetLocalizedString( text, "Shared/boosters_section", name );
				break;

			case "MEMORY DIAMONDS":
				SetLocalizedString( text, "Shared/diamonds_section", name );
				break;
		}
	}

	/// <summary>
	/// Copies the values into lists before iterating, so the dictionaries may change while entries
	/// refresh without breaking the loop.
	/// </summary>
	private static void RefreshAllStringsOnWelcomeScene()
	{
		List<LocalizedText<TextMeshProUGUI>> locTMList = new List<LocalizedText<TextMeshProUGUI>>( localizedTextsTM.Values );
		for ( int i = 0; i < locTMList.Count; i++ )
		{
			locTMList[i].Refresh();
		}

		List<LocalizedText<string>> locStringList = new List<LocalizedText<string>>( localizedTextsString.Values );
		for ( int i = 0; i < locTMList.Count; i++ )
		{
			locTMList[i].Refresh();
		}
	}
	
	/// <summary>
	/// Identity convert. Entries recorded by the overload without a convert still get a non-null
	/// convert, since Refresh skips entries that have neither convert nor convert2.
	/// </summary>
	private static string defaultStringConvert(string s)
	{
		return s;
	}
}

/// <summary>
/// Stores a lookup together with its target and setter so the same text can be rebuilt later.
/// </summary>
public class LocalizedText<T>
{
	public string textKey, defaultText;
	public string textKey1, defaultText1;

	public StringConvert convert;
	public StringConvert2 convert2;

	/// <summary>
	/// Captured at construction; for a label this is the same object, so Refresh writes into it
	/// directly.
	/// </summary>
	private T text;
	public Action<T, string> SetText;
	public Action<T, Font> SetFont;

	public LocalizedText( string _textKey, string _defaultText, ref T _text, Action<T, string> _SetText )
	{
		text = _text;
		textKey = _textKey;
		defaultText = _defaultText;

		SetText = _SetText;
	}

	/// <summary>
	/// convert takes precedence when both are set; with neither set, Refresh does nothing.
	/// </summary>
	public void Refresh()
	{
		if ( convert != null )
		{
			SetText( text, convert( Localization.GetLocalizedString( textKey, defaultText ) ) );
		}
		else if ( convert2 != null )
		{
			SetText( text, convert2( Localization.GetLocalizedString( textKey, defaultText ), Localization.GetLocalizedString( textKey1, defaultText1 ) ) );
		}
	}
}
