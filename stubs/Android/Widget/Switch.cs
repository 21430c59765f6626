// Stand-in for Android.Widget.Switch: an on/off compound button.
using Android.Content;

namespace Android.Widget
{
    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
    }
}
