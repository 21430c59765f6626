// Stand-in for Android's menus (IMenu, IMenuItem, MenuInflater): items read from the app's menu XML, kept in order, shown and picked by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.StandIn;

namespace Android.Views
{
    public interface IMenuItem : Android.Runtime.IJavaObject
    {
        int ItemId { get; }
        string Title { get; }
        bool IsVisible { get; }
        int Icon { get; }
        View ActionView { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetIcon(int iconRes);
    }

    public interface IMenu : Android.Runtime.IJavaObject
    {
        IMenuItem FindItem(int id);
        /// <summary>The items in order, those of sub-menus after their parent.</summary>
        IReadOnlyList<IMenuItem> Items { get; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        public MenuInflater(Context context) { this.context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var app = context.Resources.App;
            var name = app.Name("Menu", menuRes) ?? throw new ArgumentException("No menu resource 0x" + menuRes.ToString("x"));
            var xml = app.File("menu", name) ?? throw new ArgumentException("No menu file " + name);
            Add(xml.Root, (Menu)menu, app);
        }

        void Add(XElement parent, Menu menu, AppResources app)
        {
            foreach (var e in parent.Elements())
            {
                // Here a <group> is just walked through and its own attributes, such as
                // android:visible, are ignored, while Android applies them to the group's items.
                if (e.Name.LocalName != "item") { Add(e, menu, app); continue; }
                string Attr(string n) => (string)e.Attributes().FirstOrDefault(a => a.Name.LocalName == n);
                var id = Attr("id");
                var title = Attr("title");
                var icon = Attr("icon");
                var item = new MenuItem
                {
                    ItemId = id == null ? 0 : app.Id("Id", id.Substring(id.IndexOf('/') + 1)),
                    Title = title != null && title.StartsWith("@string/") ? context.Resources.GetString(app.Id("String", title.Substring(8))) : title,
                    IsVisible = Attr("visible") != "false",
                    Icon = icon != null && icon.StartsWith("@drawable/") ? app.Id("Drawable", icon.Substring(10)) : 0,
                };
                var actionView = Attr("actionViewClass");
                if (actionView != null)
                    item.ActionView = (View)Activator.CreateInstance(LayoutInflater.ViewType(actionView) ?? throw new ArgumentException("No view class " + actionView), context);
                menu.items.Add(item);
                // Here a sub-menu's items go into this same flat list right after their parent,
                // where Android gives the parent item its own SubMenu.
                Add(e, menu, app);
            }
        }
    }
}

namespace Android.StandIn
{
    using Android.Views;

    public class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<IMenuItem> items = new List<IMenuItem>();

        public IReadOnlyList<IMenuItem> Items => items;

        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);

        public override string ToString() => string.Join(" ", items.Where(i => i.IsVisible && i.Title != null).Select(i => "[" + i.Title + "]"));
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal MenuItem() { }

        /// <summary>An item the system makes, such as the action bar's Home.</summary>
        public MenuItem(int itemId) { ItemId = itemId; IsVisible = true; }

        public int ItemId { get; internal set; }
        public string Title { get; internal set; }
        public bool IsVisible { get; internal set; }
        public int Icon { get; internal set; }
        public View ActionView { get; internal set; }

        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetIcon(int iconRes) { Icon = iconRes; return this; }
    }
}
