// Part of the device stand-in: shows an activity's menus (app bar, toolbars, drawers) and lets the user pick an item, press Home/Up, type a search and pick a date.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.StandIn;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;

namespace AndroidHost
{
    /// <summary>
    /// Pick tries the options menu first, then each Toolbar's menu, then each NavigationView's
    /// menu. It matches visible items by title ignoring case, or by id resource name, and throws
    /// when nothing matches. The "up" command returns false unless the support action bar shows
    /// home-as-up and no toolbar has navigation; in that case it sends a Home item. The date
    /// command passes a zero-based month to the picker before clicking OK.
    /// </summary>
    public static class MenuCommands
    {
        static readonly TimeSpan Settle = TimeSpan.FromMilliseconds(500);

        public static void Register()
        {
            Program.Renderers.Add(Describe);
            Program.On("menu", a => Act(() => Pick(string.Join(" ", a))));
            Program.On("up", a =>
            {
                var activity = Host.Current;
                var bar = (activity as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar;
                if (bar == null || !bar.DisplayHomeAsUp || Views(activity).OfType<Toolbar>().Any(t => t.HasNavigation)) return false;
                return Act(() => activity.OnOptionsItemSelected(new MenuItem(Android.Resource.Id.Home)));
            });
            Program.On("search", a => Act(() =>
            {
                var search = activityMenu(Host.Current).Select(i => i.ActionView).OfType<SearchView>().FirstOrDefault()
                    ?? throw new InvalidOperationException("No search box here");
                search.SetQuery(string.Join(" ", a), false);
            }));
            Program.On("date", a => Act(() =>
            {
                var picker = Host.Dialogs.OfType<DatePickerDialog>().LastOrDefault() ?? throw new InvalidOperationException("No date picker is showing");
                var day = DateTime.ParseExact(a[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                picker.DatePicker.UpdateDate(day.Year, day.Month - 1, day.Day);
                picker.Click("OK");
            }));
        }

        static IEnumerable<IMenuItem> activityMenu(Activity activity) => activity?.OptionsMenu?.Items ?? Enumerable.Empty<IMenuItem>();

        static IEnumerable<View> Views(Activity activity) => activity?.ContentView?.Tree() ?? Enumerable.Empty<View>();

        static bool Act(Action action)
        {
            if (Host.Current == null) return false;
            action();
            Host.Run(Settle);
            return true;
        }

        static bool Matches(IMenuItem item, string key, AppResources res) =>
            item.IsVisible && (string.Equals(item.Title, key, StringComparison.OrdinalIgnoreCase) || (item.ItemId != 0 && res.Name("Id", item.ItemId) == key));

        /// <summary>Picks a shown item by its id name or title: the app bar's menu first, then toolbars' menus, then drawers.</summary>
        static void Pick(string key)
        {
            var activity = Host.Current;
            var res = AppResources.For(activity.GetType().Assembly);
            var item = activityMenu(activity).FirstOrDefault(i => Matches(i, key, res));
            if (item != null) { activity.OnOptionsItemSelected(item); return; }
            foreach (var toolbar in Views(activity).OfType<Toolbar>())
                if ((item = toolbar.Menu.Items.FirstOrDefault(i => Matches(i, key, res))) != null) { toolbar.PerformMenuItemClick(item); return; }
            foreach (var nav in Views(activity).OfType<NavigationView>())
                if ((item = nav.Menu.Items.FirstOrDefault(i => Matches(i, key, res))) != null) { nav.PerformItemSelected(item); return; }
            throw new InvalidOperationException("No menu item " + key + " here");
        }

        static string Describe(Activity activity)
        {
            var text = new StringBuilder();
            var menu = activity.OptionsMenu?.ToString();
            if (!string.IsNullOrEmpty(menu)) text.AppendLine("Menu: " + menu);
            var search = activityMenu(activity).Select(i => i.ActionView).OfType<SearchView>().FirstOrDefault();
            if (search != null) text.AppendLine("Search: \"" + search.Query + "\"");
            foreach (var toolbar in Views(activity).OfType<Toolbar>().Where(t => t.Menu.Items.Count > 0))
                text.AppendLine("Toolbar menu: " + toolbar.Menu);
            foreach (var nav in Views(activity).OfType<NavigationView>())
            {
                var drawer = Views(activity).OfType<DrawerLayout>().FirstOrDefault(d => d.Tree().Contains(nav));
                text.AppendLine("Drawer" + (drawer == null ? "" : drawer.IsDrawerOpen(GravityCompat.Start) ? " (open)" : " (closed)") + ": " + nav.Menu);
            }
            return text.ToString();
        }
    }
}
