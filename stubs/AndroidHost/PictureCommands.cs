// Part of the device stand-in: answers the app's camera or gallery request with a picture file, long-presses a view or a list row, ticks a row's check box, and shows and clicks the views of a dialog with a layout (a bottom sheet).
using System;
using System.Linq;
using Android.App;
using Android.StandIn;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public static class PictureCommands
    {
        static readonly TimeSpan Settle = TimeSpan.FromMilliseconds(500);

        public static void Register()
        {
            Program.Renderers.Add(a => Dialog.Top(a)?.ContentView is View sheet ? "Sheet:\n" + Indent(ActivityScreen.Describe(sheet)) : null);
            Program.On("picture", a => Act(() => Pictures.Answer(string.Join(" ", a))));
            Program.On("hold", a => Act(() =>
            {
                var view = Find(a[0]);
                if (view is ListView list) { if (!list.PerformItemLongClick(int.Parse(a[1]))) throw new InvalidOperationException("Nothing happens on a long press there"); return; }
                // A pager's long press goes to the page it shows.
                var target = view is ViewPager pager ? pager.Tree().Skip(1).FirstOrDefault(v => v.HasLongClickHandler) : view;
                while (target != null && !target.HasLongClickHandler) target = target.Parent;
                if (target == null || !target.PerformLongClick()) throw new InvalidOperationException("Nothing happens on a long press there");
            }));
            Program.On("tick", a => Act(() =>
            {
                var list = Host.Current.ContentView.Tree().OfType<ListView>().FirstOrDefault(l => l.Visibility == ViewStates.Visible) ?? throw new InvalidOperationException("No list here");
                var box = list.GetRow(int.Parse(a[0]))?.Tree().OfType<CompoundButton>().FirstOrDefault() ?? throw new InvalidOperationException("No check box on that row");
                box.PerformClick();
            }));
            // A click on a view of the sheet; anything else goes on to the activity's screen.
            Program.On("click", a =>
            {
                var sheet = Host.Current == null ? null : Dialog.Top(Host.Current)?.ContentView;
                var key = string.Join(" ", a);
                var view = sheet?.Tree().FirstOrDefault(v => v.Id != 0 && ActivityScreen.IdName(v) == key || v is TextView t && string.Equals(t.Text, key, StringComparison.OrdinalIgnoreCase));
                while (view != null && !view.HasClickHandler) view = view.Parent;
                return view != null && Act(() => view.PerformClick());
            });
        }

        static string Indent(string text) => string.Join("", text.Split('\n').Where(l => l != "").Select(l => "  " + l + "\n"));

        static View Find(string key) => Host.Current.ContentView.Tree().FirstOrDefault(v => v.Id != 0 && ActivityScreen.IdName(v) == key)
            ?? throw new InvalidOperationException("No view " + key + " on this screen");

        static bool Act(Action action)
        {
            if (Host.Current == null) return false;
            action();
            Host.Run(Settle);
            return true;
        }
    }
}
