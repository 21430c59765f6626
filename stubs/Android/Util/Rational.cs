// Stand-in for Android.Util.Rational: a ratio of two whole numbers.
namespace Android.Util
{
    public class Rational : Java.Lang.Object
    {
        public Rational(int numerator, int denominator) { Numerator = numerator; Denominator = denominator; }

        public int Numerator { get; }
        public int Denominator { get; }
    }
}
