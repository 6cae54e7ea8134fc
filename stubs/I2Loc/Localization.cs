// Stand-in for the I2 Localization library (I2.Loc; its language sources are not here): keeps the current language
// code; with no translations loaded, every term reads back null, so callers fall back to their own default text.
namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguageCode { get; set; } = "en";

        public static string GetTranslation(string term) { return null; }
    }

    public struct LocalizedString
    {
        public string mTerm;
        public bool mRTL_IgnoreArabicFix;

        public static implicit operator LocalizedString(string term) { return new LocalizedString { mTerm = term }; }
        public static implicit operator string(LocalizedString s) { return LocalizationManager.GetTranslation(s.mTerm); }
    }
}
