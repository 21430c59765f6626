// Part of the device stand-in: shows the game's scene tree as text, renders its frames and touches it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.App;
using Millipede.Core;
using Millipede.Droid;
using TinyIoC;
using TK421;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    /// <summary>
    /// Commands: frames [N], touch WHERE, drag WHERE TO [STEPS], down WHERE, move TO [STEPS], up, speak [FRAMES].
    /// WHERE/TO is a named object (a path like pa_system/button_1 when a name repeats) or x,y in the scene's
    /// coordinates; a touch goes to the middle of the object's box. Each touch event is followed by one frame.
    /// </summary>
    public static class GameScreen
    {
        public static int Frames { get; private set; }
        static int soundsShown;
        static PointF touchAt;

        public static void Register()
        {
            Program.Renderers.Add(activity => View(activity) == null ? null : Describe());
            Program.On("frames", a => Run(a.Length > 0 ? int.Parse(a[0]) : 1));
            Program.On("touch", a => Touch(a[0]));
            Program.On("drag", a => Touch(a[0], a[1], a.Length > 2 ? int.Parse(a[2]) : 8));
            Program.On("down", a => Down(a[0]));
            Program.On("move", a => Move(a[0], a.Length > 1 ? int.Parse(a[1]) : 8));
            Program.On("up", a => View(Android.StandIn.Host.Current) != null && Up());
            Program.On("speak", a => Speak(a.Length > 0 ? int.Parse(a[0]) : 60));
        }

        static TK421View View(Activity activity) =>
            (activity as FormsAppCompatActivity)?.Application?.MainPage is Page root
                ? FormsScreen.VisiblePages(root).SelectMany(Walk).OfType<TK421View>().FirstOrDefault() : null;

        static IEnumerable<Element> Walk(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Walk));

        static TK421View GameView => View(Android.StandIn.Host.Current) ?? throw new InvalidOperationException("The game is not on screen");

        static TK421Commander Commander => GameView.Commander ?? throw new InvalidOperationException("The game has not rendered yet");

        /// <summary>The scene now shown: the game's (App4's) current child node.</summary>
        public static AppNode Scene => IoC.Resolve<App4.Core.App4>().Nodes.LastOrDefault();

        /// <summary>Renders frames, running the UI thread's queued work after each.</summary>
        public static bool Run(int frames)
        {
            var view = GameView;
            for (int i = 0; i < frames; i++)
            {
                if (view.RenderFrame()) Frames++;
                Android.StandIn.Host.RunPending();
            }
            return true;
        }

        static bool Touch(string where, string to = null, int steps = 0)
        {
            Down(where);
            if (to != null) Move(to, steps);
            return Up();
        }

        static bool Down(string where)
        {
            touchAt = Point(where);
            Commander.TouchDown(touchAt);
            return Run(1);
        }

        static bool Move(string to, int steps)
        {
            var from = touchAt;
            var target = Point(to);
            for (int i = 1; i <= steps; i++)
            {
                touchAt = from.Add(target.Subtract(from).Multiply((float)i / steps));
                Commander.TouchMove(touchAt);
                Run(1);
            }
            return true;
        }

        static bool Up()
        {
            // Android screens have an "up" of their own (the toolbar's Up button).
            if (View(Android.StandIn.Host.Current) == null) return false;
            Commander.TouchUp(touchAt);
            return Run(1);
        }

        /// <summary>A voice starts, lasts the given frames, and ends with a half-second 440 Hz tone as its recording.</summary>
        static bool Speak(int frames)
        {
            var microphone = (Microphone)TinyIoCContainer.Current.Resolve<IMicrophone>();
            microphone.VoiceStart();
            Run(frames);
            microphone.VoiceEnd(Enumerable.Range(0, 8000).Select(i => (float)Math.Sin(i * 2 * Math.PI * 440 / 16000)).ToArray());
            return Run(1);
        }

        /// <summary>A global point: x,y in the scene's coordinates, or the middle of the named object's box.</summary>
        static PointF Point(string where)
        {
            var view = Scene.View;
            var xy = where.Split(',');
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x))
                return view.LocalToGlobal(new PointF(x, float.Parse(xy[1], CultureInfo.InvariantCulture)));
            var found = Find(where) ?? throw new InvalidOperationException("Nothing named " + where);
            var box = found.GetBounds(null);
            return box.Width > 0 || box.Height > 0 ? box.Center() : found.LocalToGlobal(PointF.Empty);
        }

        /// <summary>The object at a path of names (a/b: b within a), or null.</summary>
        public static DisplayObject Find(string path)
        {
            DisplayObject found = Commander.Root;
            foreach (var name in path.Split('/'))
                if ((found = Find(found, name)) == null) return null;
            return found;
        }

        /// <summary>The first descendant with the name, one on screen before a hidden one.</summary>
        static DisplayObject Find(DisplayObject within, string name)
        {
            var all = Descendants(within).Where(d => d.Name == name).ToList();
            return all.FirstOrDefault(d => Shown(d)) ?? all.FirstOrDefault();
        }

        static IEnumerable<DisplayObject> Descendants(DisplayObject o) => o.Children.SelectMany(c => new[] { c }.Concat(Descendants(c)));

        static bool Shown(DisplayObject o)
        {
            for (; o != null; o = o.Parent)
                if (!o.Visible) return false;
            return true;
        }

        public static string Describe()
        {
            var text = new StringBuilder();
            var view = GameView;
            if (view.Commander == null) return "Game: not rendered yet (frames N)\n";
            var scene = Scene;
            text.AppendLine($"Game: {scene?.GetType().Name ?? "no scene"}, frame {Frames}{(view.Paused ? ", paused" : "")}");
            if (scene != null)
                foreach (var child in scene.View.Children) Describe(child, scene.View, 1, text);
            var touchable = view.Commander.TouchAreas.Where(a => a.Enabled && Shown(a.Target) && a.Target.Name != null).Select(a => a.Target.Name);
            text.AppendLine("Touch: " + string.Join(", ", touchable.Distinct()));
            var audio = (AudioEngine)TinyIoCContainer.Current.Resolve<IAudioEngine>();
            if (soundsShown > audio.Played.Count) soundsShown = 0;
            var played = audio.Played.Skip(soundsShown).Select(v => v.Name + (v.Volume != 1 ? $"({v.Volume:0.##})" : "")).ToList();
            soundsShown = audio.Played.Count;
            if (played.Count > 0) text.AppendLine("Sounds played: " + string.Join(", ", played));
            var looping = audio.Played.Where(v => !v.Stopped && audio.Loaded.TryGetValue(v.Name, out var s) && s.Mode != AudioPlayMode.Unique).Select(v => v.Name).Distinct();
            if (looping.Any()) text.AppendLine("Playing: " + string.Join(", ", looping));
            var microphone = (Microphone)TinyIoCContainer.Current.Resolve<IMicrophone>();
            if (microphone.Listening) text.AppendLine($"Microphone: listening, {microphone.PlayedBack.Count} played back");
            return text.ToString();
        }

        /// <summary>Named objects with their scene position, rotation, label and frame; a hidden one without its children.</summary>
        static void Describe(DisplayObject o, DisplayObject scene, int depth, StringBuilder text)
        {
            if (o.Name == null)
            {
                foreach (var child in o.Children) Describe(child, scene, depth, text);
                return;
            }
            var at = o.Parent == null ? o.Position : scene.GlobalToLocal(o.Parent.LocalToGlobal(o.Position));
            text.Append(new string(' ', depth * 2)).Append(o.Name).Append(FormattableString.Invariant($" @{at.X:0.#},{at.Y:0.#}"));
            if (o.Rotation != 0) text.Append(FormattableString.Invariant($" rot {o.Rotation:0.##}"));
            if (o is AnimatedDisplayObject a && a.TotalFrames > 1)
                text.Append($" {a.CurrentLabel ?? "frame"} {a.CurrentFrame}/{a.TotalFrames}{(a.Playing ? " playing" : "")}");
            if (!o.Visible)
            {
                text.AppendLine(" (hidden)");
                return;
            }
            text.AppendLine();
            foreach (var child in o.Children) Describe(child, scene, depth + 1, text);
        }
    }
}
