// Part of the device stand-in: shows the current activity's maps, charts and sliding panel, and lets the user
// act on them: "map tap|press LAT LON", "map drag MARKER LAT LON", "map line N", "panel STATE", "time HH:MM".
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.StandIn;
using Com.Sothree.Slidinguppanel;
using OxyPlot.Series;

namespace AndroidHost
{
    /// <summary>
    /// Each command goes through Act, which returns false when there is no current activity;
    /// otherwise it runs the action and then lets the host run for 500 ms. The map used is the last
    /// GoogleMap made whose owner is the current activity. A marker is picked by index or by title,
    /// a line by index, and a panel state by its field name ignoring case. Describe lists the panel
    /// state, the column and pie series of each chart, then the map's markers, lines and circles,
    /// with resource names from AppResources.
    /// </summary>
    static class MapCommands
    {
        public static void Register()
        {
            Program.Renderers.Add(Describe);
            Program.On("map", a => Act(() =>
            {
                var map = CurrentMap() ?? throw new InvalidOperationException("No map on this screen");
                switch (a[0])
                {
                    case "tap": map.Tap(Point(a, 1)); break;
                    case "press": map.LongPress(Point(a, 1)); break;
                    case "drag":
                        var marker = int.TryParse(a[1], out int i) ? map.Markers[i] : map.Markers.First(m => m.Title == a[1]);
                        map.Drag(marker, Point(a, 2));
                        break;
                    case "line": map.Tap(map.Polylines[int.Parse(a[1])]); break;
                    default: throw new ArgumentException("map tap|press LAT LON, map drag MARKER LAT LON, map line N");
                }
            }));
            Program.On("panel", a => Act(() =>
            {
                var panel = Host.Current.ContentView.Tree().OfType<SlidingUpPanelLayout>().FirstOrDefault() ?? throw new InvalidOperationException("No sliding panel here");
                panel.SetPanelState((SlidingUpPanelLayout.PanelState)typeof(SlidingUpPanelLayout.PanelState)
                    .GetField(a[0], System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase).GetValue(null));
            }));
            Program.On("time", a => Act(() =>
            {
                var dialog = Host.Dialogs.OfType<TimePickerDialog>().LastOrDefault() ?? throw new InvalidOperationException("No time picker is showing");
                var time = TimeSpan.ParseExact(a[0], "h\\:mm", CultureInfo.InvariantCulture);
                dialog.UpdateTime(time.Hours, time.Minutes);
            }));
        }

        static bool Act(Action action)
        {
            if (Host.Current == null) return false;
            action();
            Host.Run(TimeSpan.FromMilliseconds(500));
            return true;
        }

        static LatLng Point(string[] a, int at) =>
            new LatLng(double.Parse(a[at], CultureInfo.InvariantCulture), double.Parse(a[at + 1], CultureInfo.InvariantCulture));

        static GoogleMap CurrentMap() => GoogleMap.Made.LastOrDefault(m => m.Owner == Host.Current);

        static string Describe(Activity activity)
        {
            var text = new StringBuilder();
            var res = AppResources.For(activity.GetType().Assembly);
            var panel = activity.ContentView?.Tree().OfType<SlidingUpPanelLayout>().FirstOrDefault();
            if (panel != null) text.AppendLine("Panel: " + panel.GetPanelState().ToString().ToLowerInvariant());
            foreach (var plot in activity.ContentView?.Tree().OfType<OxyPlot.Xamarin.Android.PlotView>() ?? Enumerable.Empty<OxyPlot.Xamarin.Android.PlotView>())
            {
                if (plot.Model == null) continue;
                text.Append("Chart ").Append(res.Name("Id", plot.Id)).Append(':');
                foreach (var series in plot.Model.Series)
                {
                    if (series is ColumnSeries columns) text.Append(" columns ").Append(string.Join(", ", columns.Items.Select(c => c.Value.ToString(CultureInfo.InvariantCulture))));
                    if (series is PieSeries pie) text.Append(" pie ").Append(string.Join(", ", pie.Slices.Select(s => s.Label + "=" + s.Value.ToString(CultureInfo.InvariantCulture))));
                }
                text.AppendLine();
            }
            var map = CurrentMap();
            if (map == null) return text.ToString();
            var names = new[] { "none", "normal", "satellite", "terrain", "hybrid" };
            text.AppendLine($"Map: {names[map.MapType]}, traffic {(map.TrafficEnabled ? "on" : "off")}, camera {map.CameraPosition.Target} zoom {map.CameraPosition.Zoom.ToString("0.#", CultureInfo.InvariantCulture)}");
            for (int i = 0; i < map.Markers.Count; i++)
            {
                var m = map.Markers[i];
                var icon = m.Icon?.ResourceId > 0 ? " [" + res.Name("Drawable", m.Icon.ResourceId) + "]" : "";
                text.AppendLine($"  marker {i}: \"{m.Title}\" at {m.Position}{icon}{(m.Visible ? "" : " (hidden)")}{(m.Draggable ? " (draggable)" : "")}");
            }
            for (int i = 0; i < map.Polylines.Count; i++)
            {
                var l = map.Polylines[i];
                text.AppendLine($"  line {i}: {l.Points.Count} points {l.Points.FirstOrDefault()} to {l.Points.LastOrDefault()}{(l.Clickable ? " (clickable)" : "")}");
            }
            foreach (var c in map.Circles) text.AppendLine($"  circle at {c.Center} radius {c.Radius.ToString(CultureInfo.InvariantCulture)} m");
            return text.ToString();
        }
    }
}
