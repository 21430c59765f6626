// Stand-in for Android.Widget.RelativeLayout: a group that places its children relative to each other.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public enum LayoutRules { AlignParentLeft = 9, AlignParentRight = 11 }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public System.Collections.Generic.List<LayoutRules> Rules { get; } = new System.Collections.Generic.List<LayoutRules>();

            public void AddRule(LayoutRules verb) => Rules.Add(verb);

            /// <summary>A subject of 0 takes the rule away.</summary>
            public void AddRule(LayoutRules verb, int subject)
            {
                Rules.RemoveAll(r => r == verb);
                if (subject != 0) Rules.Add(verb);
            }
        }
    }
}
