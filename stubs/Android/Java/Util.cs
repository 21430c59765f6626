// Stand-in for the java.lang, java.util and java.text classes the apps call: Runnable, Locale, DecimalFormat (made, not used).
using System;

namespace Java.Lang
{
    public interface IRunnable
    {
        void Run();
    }

    public interface ICharSequence
    {
    }

    public class Runnable : Object, IRunnable
    {
        readonly Action action;

        public Runnable(Action action) { this.action = action; }

        public void Run() => action();
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        /// <summary>
        /// A null language gives an empty one here; Java throws NullPointerException.
        /// </summary>
        public Locale(string language) { Language = (language ?? "").ToLowerInvariant(); }

        public string Language { get; }

        public static Locale Default { get; set; } = new Locale("en");

        public override string ToString() => Language;
    }
}

namespace Java.Text
{
    public class DecimalFormat : Java.Lang.Object
    {
        public DecimalFormat(string pattern) { }
    }
}
