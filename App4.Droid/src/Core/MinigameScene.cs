/*
 * Base for the minigame scenes. It hands out minigame ids in a repeating shuffled order and maps
 * an id to its scene. Its Begin centres the view and stacks a game layer under a UI layer that
 * holds a back button to the waiting room.
 */
using System;
using System.Collections.Generic;
using Millipede.Core;
using TK421;

namespace App4.Core
{
	public class MinigameScene : App4Node
	{
		/// <summary>
		/// The list is shuffled once on first use, and the index persists across scenes. Example:
		/// after a shuffle to [StomachAche, BeeStings, SnakeTangle], calls return them in that
		/// order and then wrap round.
		/// </summary>
		private static List<MinigameId> MinigameIds;
		private static int MinigameIndex;

		protected DisplayObject	GameLayer;
		protected DisplayObject UILayer;

		public static MinigameId RandomMinigameId()
		{
			if (MinigameIds == null)
			{
				MinigameIds = new List<MinigameId>()
				{
					MinigameId.BeeStings,
					MinigameId.SnakeTangle,
					MinigameId.StomachAche,
				};
				
				MinigameIds.Shuffle();
			}

			MinigameId result = MinigameIds[MinigameIndex];
			MinigameIndex = (MinigameIndex + 1) % MinigameIds.Count;
			return result;
		}
		
		public static MinigameScene Create(MinigameId id)
		{
			switch (id)
			{
				case MinigameId.BeeStings:
					return new BeeStingsMinigameScene();
				case MinigameId.SnakeTangle:
					return new SnakeTangleMinigameScene();
				case MinigameId.StomachAche:
					return new StomachAcheMinigameScene();
				default:
					// Any other id, such as None, throws.
					throw new Exception(string.Format("Minigame id ({0}) not supported.", id));
			}
		}
		
		public MinigameScene()
		{
		}
		
		public override void Prepare()
		{
			base.Prepare();
			RequireLibrary("ui", "ui.", true, true);
		}

		public override void Begin()
		{
			// Moving the view origin to the screen centre makes children use centre-relative
			// coordinates. The back button is placed at 8, 7 from the top-left corner.
			float halfWidth = ScreenFit.Width * 0.5f;
			float halfHeight = ScreenFit.Height * 0.5f;
			View.X = halfWidth;
			View.Y = halfHeight;

			GameLayer = new DisplayObject();
			View.AddChild(GameLayer);
			
			// Added after GameLayer, so the UI draws above the game.
			UILayer = new DisplayObject();
			View.AddChild(UILayer);
			
			// Create UI.
			DisplayObject	buttonBack = graphicsEngine.LoadFromTemplate("ui.ButtonBack");
			buttonBack.X = 8f - halfWidth;
			buttonBack.Y = 7f - halfHeight;
			UILayer.AddChild(buttonBack);
			AddButton(buttonBack, new Action(BackToWaitingRoom));
		}
		
		protected void BackToWaitingRoom()
		{
			App.SetScene(new WaitingRoomScene(MinigameId.None));
		}
		
		public bool	CanGoBack()
		{
			return true;
		}

		public void	GoBack()
		{
			BackToWaitingRoom();
		}
	}
}
