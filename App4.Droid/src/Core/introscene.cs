/*
 * Shows the intro animation with its splash sound. When the animation finishes, it moves to the
 * title scene one frame later.
 */
using System.Drawing;

using TK421;
using Millipede.Core;

namespace App4.Core
{
	public class IntroScene : App4Node
	{
		public IntroScene() : base()
		{
			
		}

		public override void Prepare()
		{
			base.Prepare();
			
			RequireLibrary("intro", "intro.");
			RequireAudio("sfx.splash");
		}

		public override void Begin()
		{
			PlaySFX("sfx.splash");
			audioEngine.Synchronise();
			
			// Centres a 480×320 layout on the screen; for example, a screen width of 568 gives X =
			// 44.
			View.X = (ScreenFit.Width - 480) / 2;
			View.Y = (ScreenFit.Height - 320) / 2;

			var scene = graphicsEngine.LibraryManager.LoadFromTemplate("intro.IntroScene");
			scene.Position = new PointF(0, 0);
			View.AddChild(scene);
			
			(scene["background"] as ImageDisplayObject).ShrinkUVs(4);
			
			(scene["loopy"] as AnimatedDisplayObject).Play(0, End);
		}

		void End(AnimatedDisplayObject animation)
		{
			// The scene change is deferred one frame so that it runs outside the animation's
			// completion callback.
			Dispatch.InFrames(1, GotoTitle);
		}

		void GotoTitle()
		{
			App.SetScene(new TitleScene());
		}
	}
}
