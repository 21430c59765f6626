/*
 * Hosts the Android Xamarin.Forms shell that connects a GL view to the shared App4 core. OnStart
 * runs Configure to register IoC singletons and create three frame-delay queues. It then builds
 * the root page, hooks the view's creation and render callbacks, and starts a timer that drives
 * UIUpdate on the main thread. UIUpdate and OnRender record the UI and rendering thread IDs, which
 * OnTheUIThread and OnTheRenderingThread compare to decide whether to run work inline or queue it.
 * The core app exists only after the commander callback, and until then OnRender returns false.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Xamarin.Forms;
using TinyIoC;
using Millipede.Droid;
using Millipede.Core;
using Millipede.Core.Assets;
using TK421;
using App4.Core;

namespace App4.Droid
{
	public partial class FormsApp : Xamarin.Forms.Application, IAppInterface, IRenderingThreadActionQueue
	{
		const double AccidentalExitRedemptionSeconds = 30;

		readonly Logger logger = new Logger("FormsApp", Logger.Levels.Warning);

		App4.Core.App4 app;
		RootContentPage rootContentPage;
		/// <summary>
		/// appRenderFrameDelay is pumped on every render frame, activityRenderFrameDelay only on
		/// frames where the app runs, and appUIFrameDelay on each UIUpdate tick.
		/// </summary>
		FrameDispatch activityRenderFrameDelay;
		FrameDispatch appRenderFrameDelay;
		FrameDispatch appUIFrameDelay;

		/// <summary>
		/// Holds the pending video's completion callback; it is set only when PlayVideo starts a
		/// video and is cleared by a forced KillVideo.
		/// </summary>
		Action onCompleteVideo;
		/// <summary>
		/// Flipped on every active render frame, so UpdateAnimation runs on every other frame, e.g.
		/// 30 times a second at 60 frames.
		/// </summary>
		bool updateAnimation;

		int uiUpdateTick;

		NavigationPage nav;
		Millipede.Droid.Timer timer;
		/// <summary>
		/// Both IDs are -1 until OnRender or UIUpdate first runs, so before then the thread checks
		/// fail and work is always queued or posted.
		/// </summary>
		int renderingThreadID;
		int uiThreadID;

		DateTime backgroundTimestamp;
		bool appDidBackground = false;

		ITK421ResourceLoader resourceLoader;
		TK421Commander graphicsEngine;
		Accelerometer accelerometer;
		Orientation orientation;

		bool activityIsPaused;


		public FormsApp()
		{
			InitializeComponent();
		}
		protected override void OnStart()
		{
			logger.V("#OnStart", "Starting...");
			uiThreadID = -1;
			renderingThreadID = -1;
			// Configure must run first because it creates the frame dispatchers and registers the
			// IoC singletons that the callbacks below depend on.
			Configure();
			rootContentPage = new RootContentPage();
			rootContentPage.OnVideoSkipped += () => { KillVideo(true); };
			rootContentPage.TK421View.OnCreated = OnTk421ViewCreated;
			rootContentPage.TK421View.OnComannderCreated = OnTk421CommanderCreated;
			rootContentPage.TK421View.OnRender = OnRender;
			// The timer callback posts UIUpdate to the main thread, so UI work never runs on the
			// timer's own thread.
			timer = new Millipede.Droid.Timer(() => { Device.BeginInvokeOnMainThread(UIUpdate); }, 500);
			timer.Start();
			nav = new NavigationPage(rootContentPage);
			MainPage = nav;
		}

		protected override void OnSleep()
		{
			logger.V("#OnSleep", "Sleeping...");

			IoC.Resolve<AudioEngine>().PauseOutput();

			if (rootContentPage != null && rootContentPage.TK421View != null)
				rootContentPage.TK421View.OnPause();

			timer.Stop();

			backgroundTimestamp = DateTime.Now;
		}

		protected override void OnResume()
		{
			logger.V("#OnResume", "Resuming...");

			// Resume undoes OnSleep's steps in reverse order: timer, view, then audio.
			timer.Start();

			if (rootContentPage != null && rootContentPage.TK421View != null)
				rootContentPage.TK421View.OnResume();

			IoC.Resolve<AudioEngine>().ResumeOutput();
		}


		#region IRenderingThreadActionQueue members
		public void OnTheRenderingThread(Action doThis)
		{
			if (Thread.CurrentThread.ManagedThreadId == renderingThreadID)
			{
				doThis();
			}
			else
			{
				// Off the rendering thread, the action waits in appRenderFrameDelay and runs
				// during the next OnRender's Update.
				appRenderFrameDelay.InFrames(1, doThis);
			}
		}

		public void OnTheUIThread(Action doThis)
		{
			if (Thread.CurrentThread.ManagedThreadId == uiThreadID)
			{
				doThis();
			}
			else
			{
				Device.BeginInvokeOnMainThread(doThis);
			}
		}

		public void AssertRenderingThread()
		{
		}

		public void AssertUIThread()
		{
		}

		#endregion



		virtual public void Configure()
		{
			accelerometer = new Accelerometer();
			orientation = new Orientation();

			activityRenderFrameDelay = new FrameDispatch();
			appRenderFrameDelay = new FrameDispatch();
			appUIFrameDelay = new FrameDispatch();

			IoC.RegisterSingleton<FormsApp>(this);
			IoC.RegisterSingleton<IRenderingThreadActionQueue>(this);

			// Button actions are delayed by two render frames before they run.
			Millipede.Core.Button.ConfigureButtons((Action action) => { appRenderFrameDelay.InFrames(2, action); }, "sfx.global.button");
			var audioEngine = IoC.Resolve<IAudioEngine>();
			AnimatedDisplayObject.ConfigureSFX((sfx, volume, pan) => { audioEngine.Play(sfx, volume, pan); });
		}

		public double FPS { get { return 60.0; } }

		public InterfaceOrient.Orientations CurrentOrientation
		{
			get
			{
				return orientation.InterfaceOrientation;
			}
		}



		public void PlayVideo(string name, bool allowSkip, Action onComplete)
		{
			logger.V("#PlayVideo", "Name: {0}, Allow Skip: {1}, Has OnComplete: {2}", name, allowSkip, onComplete != null);
			OnTheUIThread(() =>
				{
					// Stops any current video without firing its callback, so a replaced video's
					// callback is dropped.
					KillVideo(false);

					if (rootContentPage.PlayVideo(name, allowSkip))
					{
						onCompleteVideo = onComplete;
					}
					else
					{
						logger.W("#PlayVideo", "Video failed to load.");
						// A failed load completes at once, so the caller is not left waiting.
						if (onComplete != null)
						{
							onComplete();
						}
					}
				});
		}

		public void KillVideo(bool forceCompleteCallback)
		{
			logger.V("#KillVideo", "Force complete callback: {0}", forceCompleteCallback);
			OnTheUIThread(() =>
				{
					rootContentPage.StopVideo();

					// The callback runs at most once, because it is cleared before it is invoked. A
					// non-forced stop never invokes it.
					if (forceCompleteCallback && onCompleteVideo != null)
					{
						logger.D("#KillVideo", "Complete Callback");
						var callback = onCompleteVideo;
						onCompleteVideo = null;
						callback();
					}
				});
		}

		public void UIUpdate()
		{
			uiThreadID = Thread.CurrentThread.ManagedThreadId;
			
			if (appUIFrameDelay != null)
				appUIFrameDelay.Update();

			// The counter goes from 0 to 1, passes the check and resets to 0, so the current
			// page's UiUpdate runs on every tick.
			uiUpdateTick++;

			if (uiUpdateTick > 0)
			{
				if (nav.CurrentPage != null && nav.CurrentPage is StandardContentPage)
					(nav.CurrentPage as StandardContentPage).UiUpdate();

				uiUpdateTick = 0;
			}

			rootContentPage.ForceLayout();
		}



		#region GL View Events



		public void OnTk421ViewCreated()
		{
			logger.V("#OnTk421ViewCreated", "Created...");
			// Once the commander exists, later view creations skip registering ScreenFit again.
			if (graphicsEngine == null)
			{

				resourceLoader = TinyIoCContainer.Current.Resolve<TK421.ITK421ResourceLoader>();


				var w = TK421GLSurfaceView.ViewWidth;
				var h = TK421GLSurfaceView.ViewHeight;
				var wantedW = 480;
				var wantedH = 320;
				System.Console.WriteLine("w: {0}, h: {1}", w, h);

				var assetScales = new ScreenFit.AssetScale[]
					{
						new ScreenFit.AssetScale{ Suffix="_x1", Threshold = 0f, 		MemoryTest = 0 },
						new ScreenFit.AssetScale{ Suffix="_x2", Threshold = 1.75f, 	MemoryTest = 1024*1024*32*4 },
						new ScreenFit.AssetScale{ Suffix="_x3", Threshold = 2.75f, 	MemoryTest = 1024*1024*32*4*3 },
						new ScreenFit.AssetScale{ Suffix="_x4", Threshold = 3.5f, 	MemoryTest = 1024*1024*32*4*4 },
					};

				// Height over width above 0.7 widens the design width, e.g. 768/1024 = 0.75 gives
				// a 512x320 design, while 640/1136 ≈ 0.56 keeps 480x320.
				bool wideAspect = ((float)h / w) > 0.7;
				IoC.RegisterSingleton<ScreenFit>(ScreenFit.FitToScreen(wideAspect ? 512 : wantedW, wantedH, w, h, ScreenFit.ScreenFitStrategy.Cover, assetScales));
			}
		}

		public void OnTk421CommanderCreated()
		{
			logger.V("#OnTk421CommanderCreated", "Created...");
			// The core app is built and attached only once, and repeat calls only clear the
			// resource log and queue the flag reset.
			if (graphicsEngine == null)
			{
				graphicsEngine = TinyIoCContainer.Current.Resolve<TK421Commander>();
				logger.D("#GlViewOnCreated", "Commander: {0}", graphicsEngine);
				app = new App4.Core.App4();
				graphicsEngine.Root.AddChild(app.View);
				app.Begin();
			}
			resourceLoader.ClearResourceLog();

			appRenderFrameDelay.InFrames(1, () =>
				{
					appDidBackground = false;
				});
		}

		public bool OnRender()
		{
			renderingThreadID = Thread.CurrentThread.ManagedThreadId;

			(nav.CurrentPage as StandardContentPage).RenderUpdate();

			appRenderFrameDelay.Update();

			// The return value reports whether an app frame was processed, and it is false before
			// the core app exists.
			if (app != null && !activityIsPaused)
			{
				// Deferred events are dispatched before the animation and the app update, so the
				// app sees them in the same frame.
				EventDispatch.SharedInstance().DispatchDeferred();

				if (updateAnimation)
				{
					graphicsEngine.UpdateAnimation();
				}

				updateAnimation = !updateAnimation;


				activityRenderFrameDelay.Update();

				if (app != null)
				{
					app.Update();
				}

				return true;
			}

			return false;
		}



		#endregion


		public bool HandleBackPressed()
		{
			if(app != null && app.CanGoBack())
			{
				// GoBack is run on the rendering thread, and returning true marks the back press
				// as handled.
				OnTheRenderingThread(() => { app.GoBack(); });
				return true;
			}

			return false;
		}
	}
}
