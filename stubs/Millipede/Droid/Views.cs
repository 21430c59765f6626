// Stand-in for Millipede.Droid's Forms views (the GL game view and the video view) and its timer.
using System;
using TinyIoC;
using TK421;
using Xamarin.Forms;

namespace Millipede.Droid
{
	/// <summary>The GL surface's size in pixels (the stand-in device's landscape screen).</summary>
	public static class TK421GLSurfaceView
	{
		public static int ViewWidth = 960;
		public static int ViewHeight = 640;
	}

	/// <summary>
	/// The game's GL view. Each rendered frame (RenderFrame, driven by the host) first makes the surface if it has
	/// none (OnCreated, then the commander is registered and OnComannderCreated), then calls OnRender. It renders
	/// nothing while paused, and its surface is made again after a resume.
	/// </summary>
	public class TK421View : View
	{
		public Action OnCreated;
		public Action OnComannderCreated;
		public Func<bool> OnRender;

		public TK421Commander Commander { get; private set; }
		public bool Paused { get; private set; }
		bool surface;

		public void OnPause() => Paused = true;

		public void OnResume()
		{
			Paused = false;
			surface = false;
		}

		public bool RenderFrame()
		{
			if (Paused)
				return false;
			if (!surface)
			{
				surface = true;
				OnCreated?.Invoke();
				if (Commander == null)
				{
					Commander = new TK421Commander();
					TinyIoCContainer.Current.Register(Commander);
				}
				OnComannderCreated?.Invoke();
			}
			return OnRender != null && OnRender();
		}
	}

	/// <summary>Video playback; the stand-in has no video decoder, so Play reports that nothing could be played.</summary>
	public class VideoView : View
	{
		public event Action<int, int> OnVideoResized;
		public event Action OnVideoFinished;

		public bool Play(string path) => false;

		public void Stop() { }
	}

	/// <summary>Calls tick every interval on a pool thread while started.</summary>
	public class Timer
	{
		readonly System.Threading.Timer timer;
		readonly int interval;

		public Timer(Action tick, int intervalMilliseconds)
		{
			interval = intervalMilliseconds;
			timer = new System.Threading.Timer(_ => tick());
		}

		public void Start() => timer.Change(interval, interval);

		public void Stop() => timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
	}
}
