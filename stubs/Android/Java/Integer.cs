// Stand-in for Java.Lang.Integer: parsing as Java does (a bad number throws).
namespace Java.Lang
{
    public static class Integer
    {
        public static int ParseInt(string s) => int.Parse(s, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture);
    }
}
