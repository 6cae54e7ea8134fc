/*
 * Stores sound and music on/off flags in PlayerPrefs as the strings "true" or "false". A missing
 * key reads as enabled, and each setter saves PlayerPrefs at once.
 */
using System;
using UnityEngine;

public static class PrefsMgr
{
    public const string MusicToggle = "musicToggle";
    [HideInInspector]
    public const string SoundToggle = "soundToggle";

    public static bool IsSoundEnabled
    {
        get
        {
            // True when the key was never written; otherwise the stored string decides.
            return !PlayerPrefs.HasKey(PrefsMgr.SoundToggle) ||
                   String2Bool(PlayerPrefs.GetString(PrefsMgr.SoundToggle));
        }
        set
        {
            PlayerPrefs.SetString(PrefsMgr.SoundToggle, Bool2String(value));
            PlayerPrefs.Save();
        }
    }


    public static bool IsMusicEnabled //default -- true
    {
        get { 
				return !PlayerPrefs.HasKey (PrefsMgr.MusicToggle) ||
					String2Bool (PlayerPrefs.GetString (PrefsMgr.MusicToggle));
		}
		set { 
				PlayerPrefs.SetString (PrefsMgr.MusicToggle, Bool2String (value));
				PlayerPrefs.Save (); 
		}    
		}


    /// <summary>
    /// Reads only the first character: "true" gives true and "false" gives false, and an empty
    /// string throws IndexOutOfRangeException.
    /// </summary>
    private static bool String2Bool(String val)
    {
        if (val[0] == 't')
        {
            return true;
        }
        return false;
    }

    private static String Bool2String(bool val)
    {
        if (val == true)
        {
            return "true";
        }
        return "false";
    }
}
