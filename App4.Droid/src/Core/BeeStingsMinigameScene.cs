/*
 * Runs a tap minigame in three phases. An intro animation chains into the game, where up to nine
 * stings pop up one at a time on staggered frame countdowns. A tap that hits a sting's ellipse
 * hides it behind a cream dollop. Update drains the sting list while in Game and the cream list
 * while in Outro, so State decides which countdowns advance. Once every sting is soothed and
 * removed, touch is disabled, the queued creams finish one by one, and the scene returns to the
 * waiting room with this minigame's id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Millipede.Core;
using TK421;

namespace App4.Core
{
	public class BeeStingsMinigameScene : MinigameScene
	{
		private enum MinigameState
		{
			Intro, Game, Outro, Complete
		}

		/// <summary>
		/// Delay counts frames until the sting pops up. UpdateGame removes a sting only after its
		/// Delay has reached zero and Soothed is set.
		/// </summary>
		private class Sting
		{
			public AnimatedDisplayObject DisplayObject;
			public int Delay;
			public bool Soothed;
		}
		
		private class Cream
		{
			public AnimatedDisplayObject DisplayObject;
			public int Delay;
		}

		/// <summary>
		/// Caps how many sting objects from the template take part; any extras are discarded before
		/// delays are assigned.
		/// </summary>
		private const int NumStings = 9;
		/// <summary>
		/// With the interval below, nine stings get delays 6, 9, 12 and so on up to 30 frames.
		/// </summary>
		private const int StingDelay = 6;
		private const int StingInterval = 3;
		/// <summary>
		/// Creams count down only during the outro. The first ends 30 frames in, and each later one
		/// 3 frames after the previous; the success animation is also scheduled 30 frames into the
		/// outro.
		/// </summary>
		private const int CreamDelay = 30;
		private const int CreamInterval = 3;
		
		/// <summary>
		/// Ellipse centres and half-axes for hit testing, in the same space as the touch positions
		/// reported by the game layer's touch area.
		/// </summary>
		private PointF FacePosition = new PointF(-2f, 100f);
		private PointF FaceRadius = new PointF(108f, 144f);
		private PointF StingRadius = new PointF(22f, 11f);

		private MinigameState State;
		private TouchArea TouchArea;
		private List<Sting> Stings;
		private List<Cream> Creams;
		private AnimatedDisplayObject DoofusAnimation;

		public BeeStingsMinigameScene()
		{
		}

		public override void Prepare()
		{
			base.Prepare();
			RequireLibrary("char_doofus", "char_doofus.", true, true);
			RequireLibrary("bee_stings_minigame", "bee_stings_minigame.", true, true);
			RequireSFXPrefix("bee.", 1);
			RequireSFX(new string[]
				{
					"bee.intro",
					"bee.squelch1",
					"bee.squelch2",
					"bee.squelch3",
					"bee.sting.sequence",
				}, 1);
			RequireAudio("bee.buzz.loop", null, AudioPlayMode.Loop, 1);
		}

		public override void Begin()
		{
			base.Begin();

			audioEngine.Clear();
			
			// Background.
			DisplayObject background = graphicsEngine.LoadFromTemplate("bee_stings_minigame.Background");
			// Index 0 puts the background beneath the game and UI layers that base.Begin already
			// added to View.
			View.InsertChildAt(background, 0);

			BeginIntro();
		}
		
		private void BeginIntro()
		{
			PlaySFX("bee.intro");
			
			GameLayer.RemoveAllChildren();
			AnimatedDisplayObject doofusIntro = graphicsEngine.LoadFromTemplate("char_doofus.Doofus") as AnimatedDisplayObject;
			doofusIntro.Position = new PointF(0f, 80f);
			// When the non-looping intro completes, BeginGame is deferred to the next frame rather
			// than run inside the animation callback.
			doofusIntro.GotoAndPlay("intro", false, (obj) =>
			{
				Dispatch.InFrames(1, BeginGame);
			});
			GameLayer.AddChild(doofusIntro);
			
			State = MinigameState.Intro;
		}

		private void BeginGame()
		{
			PlaySFX("bee.buzz.loop", 0.5f);
			PlaySFX("bee.sting.sequence");

			// Replaces the intro character with the minigame template, which holds the doofus and
			// all sting objects.
			GameLayer.RemoveAllChildren();
			DisplayObject	minigame = graphicsEngine.LoadFromTemplate("bee_stings_minigame.Minigame");
			GameLayer.AddChild(minigame);
			
			DoofusAnimation = minigame["doofus"] as AnimatedDisplayObject;
			DoofusAnimation.GotoAndPlay("doofusIdle", true);
			
			Stings = new List<Sting>();
			
			// Every child whose template name contains the sting template becomes a hidden Sting,
			// waiting for its countdown.
			foreach (DisplayObject d in minigame.Children)
			{
				if (d.Template.Contains("bee_stings_minigame.Sting"))
				{
					d.Visible = false;
					Stings.Add(new Sting()
					{
						DisplayObject = d as AnimatedDisplayObject,
					});
				}
			}
			
			Creams = new List<Cream>();

			// Configure sting delay.
			int delay = StingDelay;
			
			// There can be more minigame stings than are used.
			while (Stings.Count > NumStings)
			{
				Stings.SpliceAny();
			}
			
			// Shuffle stings for delay.
			Stings.Shuffle();
			
			// Delays are assigned after shuffling, so the pop-up order is random on each play.
			foreach (Sting s in Stings)
			{
				s.Delay = delay;
				delay += StingInterval;
			}
			
			// The touch area is added only now, so taps during the intro are not handled.
			TouchArea = AddTouchArea(GameLayer);
			TouchArea.OnTouchDown += OnTouchDown;
			
			State = MinigameState.Game;
		}
		
		private void OnTouchDown(TouchArea touchArea)
		{
			PointF touchPosition = touchArea.TouchPosition.Value;
			// A sting hit takes priority, and the face reacts only when no sting was hit.
			if (!TouchSting(touchPosition))
			{
				TouchFace(touchPosition);
			}
		}

		private bool TouchSting(PointF touchPosition)
		{
			// Only the first sting in list order that contains the point is soothed, one per tap.
			foreach (Sting s in Stings)
			{
				if (HitTestSting(s, touchPosition))
				{
					AnimatedDisplayObject cream = graphicsEngine.LoadFromTemplate("bee_stings_minigame.Cream") as AnimatedDisplayObject;
					cream.Position = s.DisplayObject.Position;
					cream.Rotation = s.DisplayObject.Rotation;
					cream.Scale = s.DisplayObject.Scale;
					cream.GotoAndPlay("creamDollop");

					// Example: when two creams already exist, the new one gets 30 + 2 * 3 = 36
					// frames.
					int creamDelay = CreamDelay + Creams.Count * CreamInterval;
					Creams.Add(new Cream()
					{
						DisplayObject = cream,
						Delay = creamDelay,
					});

					// The cream goes directly above the sting in the same parent, so it keeps the
					// sting's depth and transform while the sting is hidden.
					s.DisplayObject.Parent.InsertAbove(cream, s.DisplayObject);
					s.DisplayObject.Visible = false;
					s.Soothed = true;

					PlayRandomSFX(new string[] { "bee.squelch1", "bee.squelch2", "bee.squelch3" });

					return true;
				}
			}
			return false;
		}
		
		private bool TouchFace(PointF touchPosition)
		{
			if (HitTestFace(touchPosition))
			{
				// Plays the tap reaction once, then returns to the looping idle.
				DoofusAnimation.GotoAndPlay("doofusTap", false, (obj) =>
				{
					DoofusAnimation.GotoAndPlay("doofusIdle", true);
				});
				return true;
			}
			return false;
		}
		
		private bool HitTestSting(Sting sting, PointF point)
		{
			return HitTestEllipse(sting.DisplayObject.Position, StingRadius, sting.DisplayObject.Rotation, point);
		}

		private bool HitTestFace(PointF point)
		{
			return HitTestEllipse(FacePosition, FaceRadius, 0f, point);
		}
		
		private bool HitTestEllipse(PointF ellipsePosition, PointF ellipseRadius, float ellipseAngle, PointF point)
		{
			// Rotates the point by the negative ellipse angle about its centre and offsets it, so
			// the ellipse becomes axis-aligned at the origin. The limit is the length of (rx·cos
			// θ, ry·sin θ) at the point's angle θ. Example: for the face, a point straight above
			// the centre gives θ = 90°, limit 144, so it hits within 144 units.
			PointF	p = MilliMath.Subtract(MilliMath.Rotate(point, -ellipseAngle, ellipsePosition), ellipsePosition);
			float	angle = (float)Math.Atan2(p.Y, p.X);
			float	x = (float)Math.Cos(angle) * ellipseRadius.X;
			float	y = (float)Math.Sin(angle) * ellipseRadius.Y;
			float	radiusSq = x * x  + y * y;
			return MilliMath.LengthSquared(p) <= radiusSq;
		}

		public override void Update()
		{
			base.Update();

			// Intro and Complete have no per-frame work here beyond the base update.
			if (State == MinigameState.Game)
			{
				UpdateGame();
			}
			else if (State == MinigameState.Outro)
			{
				UpdateOutro();
			}
		}
		
		private void UpdateGame()
		{
			// The index advances only when nothing was removed, so the element shifted into slot i
			// is not skipped.
			for (int i = 0; i < Stings.Count; )
			{
				Sting s = Stings[i];
				if (s.Delay > 0)
				{
					// A sting tapped before its countdown ends is never shown.
					if (--s.Delay <= 0 && !s.Soothed)
					{
						s.DisplayObject.Visible = true;
						s.DisplayObject.GotoAndPlay("stingPopUp");
					}
				}
				else if (s.Soothed)
				{
					Stings.RemoveAt(i);
					continue;
				}
				++i;
			}
			
			// Disabling the touch area keeps further taps from adding creams during the outro.
			if (Stings.Count <= 0)
			{
				State = MinigameState.Outro;
				TouchArea.Enabled = false;
				
				Dispatch.InFrames(CreamDelay, () =>
				{
					DoofusAnimation.GotoAndPlay("doofusSuccess");
				});
			}
		}
		
		private void UpdateOutro()
		{
			for (int i = 0; i < Creams.Count; )
			{
				Cream c = Creams[i];
				if (c.Delay > 0)
				{
					// Each cream leaves the list on the frame its countdown reaches zero, playing
					// its end animation and a squelch.
					if (--c.Delay == 0)
					{
						c.DisplayObject.GotoAndPlay("creamEnd");
						PlayRandomSFX(new string[] { "bee.squelch1", "bee.squelch2", "bee.squelch3" });
						Creams.RemoveAt(i);
						continue;
					}
				}
				++i;
			}
			
			if (Creams.Count <= 0)
			{
				// Leaving the Outro state stops UpdateOutro from running, so the scene change
				// below is scheduled only once; it fires 60 frames later.
				State = MinigameState.Complete;
				
				// This minigame is complete - back to waiting room.
				Dispatch.InFrames(60, () =>
				{
					App.SetScene(new WaitingRoomScene(MinigameId.BeeStings));
				});
			}
		}
	}
}
