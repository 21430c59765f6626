// Stand-in for Android.Text: HTML turned into the plain text a TextView shows, text-change events, input types.
using System;
using System.Text.RegularExpressions;

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    internal class Spanned : Java.Lang.Object, ISpanned
    {
        readonly string text;

        public Spanned(string text) { this.text = text; }

        public override string ToString() => text;
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63,
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        /// <summary>
        /// The flags are ignored and tags are simply removed, so unlike Android, &lt;br&gt; and
        /// &lt;p&gt; give no line break and no styling is kept.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags) =>
            new Spanned(System.Net.WebUtility.HtmlDecode(Regex.Replace(source ?? "", "<[^>]*>", "")));
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text, int start, int before, int after)
        {
            Text = text; Start = start; BeforeCount = before; AfterCount = after;
        }

        public string Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        TextVariationPassword = 0x80,
    }
}
