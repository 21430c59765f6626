// Part of the device stand-in: rows of a RecyclerView (gallery grids), pull-to-refresh, and what the screen's players are playing.
using System;
using System.Linq;
using Android.StandIn;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public static class CamCommands
    {
        public static void Register()
        {
            Program.Renderers.Add(a => a.ContentView == null ? null : string.Concat(
                a.ContentView.Tree().OfType<VideoView>().Where(v => v.IsPlaying).Select(v => "Playing video: " + v.VideoPath + "\n")
                .Concat(Org.Videolan.Libvlc.MediaPlayer.Playing.Select(p => "Playing stream: " + p.Media.Uri + "\n"))));
            // "row [LIST] INDEX" on a screen whose list is a RecyclerView; other lists go on to the next handler.
            Program.On("row", a =>
            {
                var grid = Host.Current?.ContentView?.Tree().OfType<RecyclerView>().FirstOrDefault(Shown);
                if (grid == null) return false;
                View row = grid.GetChildAt(int.Parse(a.Last()));
                while (row != null && !row.HasClickHandler) row = row.Parent;
                if (row == null || !row.PerformClick()) throw new InvalidOperationException("Nothing happens on a tap there");
                Host.Run(TimeSpan.FromMilliseconds(500));
                return true;
            });
            Program.On("refresh", a =>
            {
                var layout = Host.Current?.ContentView?.Tree().OfType<SwipeRefreshLayout>().FirstOrDefault(Shown)
                    ?? throw new InvalidOperationException("Nothing to pull down here");
                layout.PerformRefresh();
                Host.Run(TimeSpan.FromMilliseconds(500));
                return true;
            });
        }

        static bool Shown(View v)
        {
            for (; v != null; v = v.Parent) if (v.Visibility != ViewStates.Visible) return false;
            return true;
        }
    }
}
