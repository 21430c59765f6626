// Stand-in for Java.Util.Locale: the device's locale, taken from the current culture.
namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) { Language = language; }

        public string Language { get; }

        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
    }
}
