// Stand-in for the Millipede.Core contracts that the host app implements or registers.
using System;

namespace Millipede.Core
{
	public interface IAppInterface
	{
		double FPS { get; }
		InterfaceOrient.Orientations CurrentOrientation { get; }
		void PlayVideo(string name, bool allowSkip, Action onComplete);
		void KillVideo(bool forceCompleteCallback);
	}

	public interface IRenderingThreadActionQueue
	{
		void OnTheRenderingThread(Action doThis);
		void OnTheUIThread(Action doThis);
		void AssertRenderingThread();
		void AssertUIThread();
	}

	public static class InterfaceOrient
	{
		public enum Orientations { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
	}

	public interface IHttpQueryFactory { }

	public interface ISystemLimits { }

	public interface IUserSettings { }
}
