// Stand-in for the design library's TabLayout: the dots of a ViewPager's pages.
using Android.Content;

namespace Android.Support.Design.Widget
{
    public class TabLayout : Android.Widget.LinearLayout
    {
        public TabLayout(Context context) : base(context) { }

        public Android.Support.V4.View.ViewPager ViewPager { get; private set; }

        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager, bool autoRefresh) => ViewPager = viewPager;
    }
}
