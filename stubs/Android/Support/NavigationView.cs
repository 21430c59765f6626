// Stand-in for the design library's NavigationView: the drawer's header (app:headerLayout) and menu (app:menu); the host picks its items.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.StandIn;
using Android.Views;

namespace Android.Support.Design.Widget
{
    public class NavigationView : ViewGroup
    {
        public NavigationView(Context context) : base(context) { }

        public IMenu Menu { get; } = new Android.StandIn.Menu();

        public Android.Content.Res.ColorStateList ItemIconTintList { get; set; }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public View GetHeaderView(int index) => GetChildAt(index);

        internal override void ReadAttributes(XElement element, AppResources app)
        {
            string Attr(string n) => (string)element.Attributes().FirstOrDefault(a => a.Name.LocalName == n);
            var header = Attr("headerLayout");
            if (header != null) AddView(new LayoutInflater(Context).Inflate(app.Id("Layout", header.Substring(header.IndexOf('/') + 1)), null));
            var menu = Attr("menu");
            if (menu != null) new MenuInflater(Context).Inflate(app.Id("Menu", menu.Substring(menu.IndexOf('/') + 1)), Menu);
        }

        /// <summary>The user taps a visible item of the drawer.</summary>
        public void PerformItemSelected(IMenuItem item) => NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(true, item));

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem) { Handled = handled; MenuItem = menuItem; }
            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// This stub holds no colours, unlike Android's ColorStateList, which maps view states such as
    /// pressed or checked to colours.
    /// </summary>
    public class ColorStateList : Java.Lang.Object
    {
    }
}
