// Part of the device stand-in: shows an activity's views as text and lets the user click, type, pick list rows, swipe pages and press Up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.StandIn;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public static class ActivityScreen
    {
        /// <summary>How long a command lets the app run after acting, so replies from the local service arrive.</summary>
        static readonly TimeSpan Settle = TimeSpan.FromMilliseconds(500);

        public static void Register()
        {
            Program.Renderers.Add(a => a.ContentView == null ? null : Describe(a));
            Program.On("click", a => Act(() =>
            {
                var view = Find(string.Join(" ", a));
                while (view != null && !view.HasClickHandler) view = view.Parent;
                if (view == null || !view.PerformClick()) throw new InvalidOperationException("Nothing happens on a click there");
            }));
            Program.On("type", a => Act(() =>
            {
                var field = Find(a[0]) as TextView ?? throw new InvalidOperationException(a[0] + " is not a text field");
                field.RequestFocus();
                field.Text = string.Join(" ", a.Skip(1));
            }));
            Program.On("row", a =>
            {
                if (Host.Current?.ContentView == null) return false;
                var lists = Host.Current.ContentView.Tree().OfType<ListView>().ToList();
                var list = a.Length > 1 ? (ListView)Find(a[0]) : lists.FirstOrDefault() ?? throw new InvalidOperationException("No list here");
                return Act(() => list.PerformItemClick(int.Parse(a.Last())));
            });
            Program.On("swipe", a => Act(() =>
            {
                var pager = (a.Length > 0 ? Find(a[0]) : Host.Current.ContentView.Tree().OfType<ViewPager>().FirstOrDefault()) as ViewPager
                    ?? throw new InvalidOperationException("No pages to swipe here");
                pager.CurrentItem += a.Contains("back") ? -1 : 1;
            }));
            Program.On("up", a => Act(() =>
            {
                var toolbar = Host.Current?.ContentView?.Tree().OfType<Toolbar>().FirstOrDefault(t => t.HasNavigation)
                    ?? throw new InvalidOperationException("No Up button here");
                toolbar.PerformNavigationClick();
            }));
        }

        static bool Act(Action action)
        {
            if (Host.Current?.ContentView == null) return false;
            action();
            Host.Run(Settle);
            return true;
        }

        static AppResources Res(Activity a) => AppResources.For(a.GetType().Assembly);

        /// <summary>A view of the current activity by its id name, or else by the text it shows.</summary>
        static View Find(string key)
        {
            var activity = Host.Current;
            var views = activity.ContentView.Tree().Where(Shown).ToList();
            return views.FirstOrDefault(v => v.Id != 0 && Res(activity).Name("Id", v.Id) == key)
                ?? views.FirstOrDefault(v => v is TextView t && string.Equals(t.Text, key, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException("No view " + key + " on this screen");
        }

        static bool Shown(View v)
        {
            for (; v != null; v = v.Parent) if (v.Visibility != ViewStates.Visible) return false;
            return true;
        }

        public static string Describe(Activity activity) => Describe(activity.ContentView);

        /// <summary>Views as text: id, type, text, state, list rows.</summary>
        public static string Describe(View root)
        {
            var text = new StringBuilder();
            Write(root, 0, Res(Host.Current), text);
            return text.ToString();
        }

        /// <summary>The id name of a view of the current activity's app.</summary>
        public static string IdName(View v) => Res(Host.Current).Name("Id", v.Id);

        static void Write(View view, int depth, AppResources res, StringBuilder text)
        {
            var id = view.Id != 0 ? res.Name("Id", view.Id) : null;
            var parts = new List<string>();
            if (id != null) parts.Add(id);
            if (id != null || view is TextView) parts.Add(view.GetType().Name);
            if (view is TextView t)
            {
                parts.Add("\"" + t.Text + "\"");
                if (t.Text == "" && !string.IsNullOrEmpty(t.Hint)) parts.Add("(hint: " + t.Hint + ")");
            }
            if (view is ImageView image && image.ImageResource != 0) parts.Add("[" + res.Name("Drawable", image.ImageResource) + "]");
            if (view is ImageView pictured && pictured.Drawable is Android.Graphics.Drawables.BitmapDrawable picture) parts.Add("[picture " + picture.Bitmap.Width + "x" + picture.Bitmap.Height + "]");
            if (view.Visibility != ViewStates.Visible) parts.Add("(" + view.Visibility.ToString().ToLowerInvariant() + ")");
            if (view is ViewPager pager && pager.Adapter != null) parts.Add("page " + (pager.CurrentItem + 1) + "/" + pager.Adapter.Count);
            bool shown = parts.Count > 0;
            if (shown) text.Append(' ', depth * 2).AppendLine(string.Join(" ", parts));
            if (view.Visibility != ViewStates.Visible) return;
            if (view is ListView list)
                for (int i = 0; i < list.Count; i++)
                    text.Append(' ', depth * 2 + 2).Append("row ").Append(i).Append(": ").AppendLine(Row(list.GetRow(i), res));
            if (view is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++) Write(group.GetChildAt(i), shown ? depth + 1 : depth, res, text);
        }

        static string Row(View row, AppResources res) => row == null ? "(no view)" : string.Join(" | ", row.Tree().Where(Shown).Select(v =>
            v is CompoundButton c && c.Text == "" ? (c.Checked ? "[x]" : "[ ]") : v is TextView t ? t.Text : v is ImageView i && i.ImageResource != 0 ? "[" + res.Name("Drawable", i.ImageResource) + "]" : null).Where(s => !string.IsNullOrEmpty(s)));
    }
}
