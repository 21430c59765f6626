/*
 * Builds the title screen and a parents page that share one scene and are swapped by toggling
 * visibility. Prepare loads the title, ui and character libraries and the main music. Begin plays
 * the music, builds both pages from templates, wires a scroll behaviour for the parents content
 * and binds three buttons. ShowTitle and ShowParents keep page visibility, scrolling and button
 * enabling consistent with each other. App4 uses CanGoBack and GoBack to return from the parents
 * page.
 */
using System.Drawing;
using Millipede.Core;
using TK421;

namespace App4.Core
{
	public class TitleScene : App4Node
	{
		DisplayObject TitleDisplayObject;
		DisplayObject ParentsDisplayObject;
		ScrollBehaviour ParentsContentScrollBehaviour;
		
		Button PlayButton;
		Button ParentsButton;
		Button TitleButton;
		
		public override void Prepare()
		{
			base.Prepare();

			RequireLibrary("title", "title.");
			RequireLibrary("ui", "ui.");
			RequireLibrary("char_zany", "char_zany.");
			
			RequireMusic("music.bg.main");
		}

		public override void Begin()
		{
			// Clears the audio engine before starting the main music at half volume, so sounds
			// from the previous scene stop.
			audioEngine.Clear();
			audioEngine.Play("music.bg.main", 0.5f, 0f);
			
			float cx = ScreenFit.Width * 0.5f;
			float cy = ScreenFit.Height * 0.5f;
			// Centring the view makes child coordinates relative to the screen centre. Offsets
			// such as 8 - cx therefore measure from the left edge and cy - 22 from the bottom.
			View.X = cx;
			View.Y = cy;
			
			TitleDisplayObject = graphicsEngine.LibraryManager.LoadFromTemplate("title.TitleScene");
			ParentsDisplayObject = graphicsEngine.LibraryManager.LoadFromTemplate("title.ParentsScene");

			DisplayObject homeButton = graphicsEngine.LoadFromTemplate("ui.ButtonHome");
			// Puts the home button 8 units from the left and 7 from the top of the screen, on the
			// parents page only.
			homeButton.X = 8 - cx;
			homeButton.Y = 7 - cy;

			ParentsDisplayObject.AddChild(homeButton);
			
			View.AddChild(TitleDisplayObject);
			View.AddChild(ParentsDisplayObject);
			
			TitleDisplayObject["buttonParents"].X = 62 - cx;
			TitleDisplayObject["buttonParents"].Y = cy - 22;

			var parentsContent = ParentsDisplayObject["parentsContent"];
			// The content's starting Y is captured once, so the scroll handler can add the scroll
			// offset to it rather than accumulate.
			var contentYOffset = parentsContent.Y;
			
			var bounds = new RectangleF(0, 0, ScreenFit.LogicalSize.Width, ScreenFit.LogicalSize.Height);
			ParentsContentScrollBehaviour = new ScrollBehaviour(View.Parent, bounds);
			// The scrollable height is the view's full bounds plus 80, which leaves extra room
			// below the last content.
			ParentsContentScrollBehaviour.SetExtent(new SizeF(ScreenFit.LogicalSize.Width, View.GetBounds(null).Height + 80), ScreenFit.LogicalSize);
			ParentsContentScrollBehaviour.FlingLerp = 0.1f;
			ParentsContentScrollBehaviour.FlingDistance = 120f;
			ParentsContentScrollBehaviour.StretchScalar = 0.15f;
			
			ParentsContentScrollBehaviour.OnScroll += (behaviour) =>
			{
				parentsContent.Y = behaviour.Scroll.Y + contentYOffset;
			};
			
			this.Add(ParentsContentScrollBehaviour);
			
			// Each button is bound to one page switch. The enabled flags set in ShowTitle and
			// ShowParents keep hidden buttons from reacting.
			PlayButton = AddButton(TitleDisplayObject["buttonPlay"], Play);
			ParentsButton = AddButton(TitleDisplayObject["buttonParents"], ShowParents);
			TitleButton = AddButton(homeButton, ShowTitle);

			var zany = graphicsEngine.LibraryManager.LoadFromTemplate("char_zany.Zany") as AnimatedDisplayObject;
			// Places the character at x = -130, left of centre, with y 101 below centre.
			zany.Position = new PointF(130 - 260, 101);
			zany.Scale = 0.62f;
			zany.GotoAndPlay("zanyIdle", true);
			
			TitleDisplayObject.AddChild(zany);
			
			// Starts on the title page, which also turns scrolling off until the parents page
			// opens.
			ShowTitle();
		}

		void Play()
		{
			// Replaces this scene, so App4 removes it before the waiting room begins.
			App.SetScene(new WaitingRoomScene(MinigameId.None));
		}
		
		void ShowParents()
		{
			TitleDisplayObject.Visible = false;
			ParentsDisplayObject.Visible = true;
			ParentsContentScrollBehaviour.Enabled = true;

			PlayButton.Enabled = false;
			ParentsButton.Enabled = false;
			TitleButton.Enabled = true;
		}

		void ShowTitle()
		{
			TitleDisplayObject.Visible = true;
			ParentsDisplayObject.Visible = false;
			ParentsContentScrollBehaviour.Enabled = false;
			
			PlayButton.Enabled = true;
			ParentsButton.Enabled = true;
			TitleButton.Enabled = false;
		}

		public bool CanGoBack()
		{
			// Going back is only offered while the parents page is showing.
			return ParentsDisplayObject.Visible;
		}

		public void GoBack()
		{
			ShowTitle();
		}
	}
}
