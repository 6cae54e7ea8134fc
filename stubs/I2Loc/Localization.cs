// Stand-in for the I2 Localization library (I2.Loc): keeps the current language code (in PlayerPrefs) and reads the
// game's language source (I2Languages.csv beside the program: a Key column, then one column a language code); a term
// with no text in the current language reads the source's first language, as I2 does for a missing translation, and
// a term the source lacks reads back null, so callers fall back to their own default text.
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        // I2 keeps the chosen language in PlayerPrefs ("I2 Language"), so it stays chosen on the next start.
        public static string CurrentLanguageCode
        {
            get { return UnityEngine.PlayerPrefs.GetString("I2 Language", "en"); }
            set { UnityEngine.PlayerPrefs.SetString("I2 Language", value); }
        }

        static Dictionary<string, string> source;
        static string first;

        public static string GetTranslation(string term)
        {
            if (source == null)
            {
                source = new Dictionary<string, string>();
                string path = Path.Combine(AppContext.BaseDirectory, "I2Languages.csv");
                string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
                string[] codes = lines.Length > 0 ? lines[0].Split(',') : new string[0];
                first = codes.Length > 1 ? codes[1] : null;
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] cells = lines[i].Split(',');
                    for (int c = 1; c < cells.Length && c < codes.Length; c++) source[codes[c] + "|" + cells[0]] = cells[c];
                }
            }
            if (term == null) return null;
            if (!source.TryGetValue(CurrentLanguageCode + "|" + term, out string text) || text == "") source.TryGetValue(first + "|" + term, out text);
            return text;
        }
    }

    public struct LocalizedString
    {
        public string mTerm;
        public bool mRTL_IgnoreArabicFix;

        public static implicit operator LocalizedString(string term) { return new LocalizedString { mTerm = term }; }
        public static implicit operator string(LocalizedString s) { return LocalizationManager.GetTranslation(s.mTerm); }
    }
}
