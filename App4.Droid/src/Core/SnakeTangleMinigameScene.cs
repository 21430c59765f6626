/*
 * Horizontal drag minigame. Touch movement and post-release spin add up to a single drag distance,
 * which scrubs the character's animation: forward through the pull sequence when positive, through
 * the wrong-way frames when negative. The touch handlers only record positions. Update samples
 * them once per frame and keeps the last few deltas, which OnTouchUp turns into a decaying spin.
 * Falling to MinDragDistance or below, or resting negative with no input, snaps back to zero, and
 * reaching MaxDragDistance ends the game.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Millipede.Core;
using TK421;

namespace App4.Core
{
	public class SnakeTangleMinigameScene : MinigameScene
	{
		/// <summary>
		/// Drag distance at which the wrong-way frames are fully played, and beyond which the pull
		/// snaps back.
		/// </summary>
		const float	MinDragDistance = -220f;
		const float	MaxDragDistance = 1242f;

		/// <summary>
		/// Subtracted from the spin velocity every frame until it is no longer positive.
		/// </summary>
		const float	SpinFriction = 1.5f;
		
		private bool GameOver;
		private AnimatedDisplayObject MishapDisplayObject;
		private float DragDistance;
		
		private bool Touched;
		private float TouchX;
		private float LastTouchX;
		private List<float> DragStack;
		private int DragStackSize;
		
		private float SpinDirection;
		private float SpinVelocity;
		
		private int WrongWayFirstFrame;
		private int WrongWayTotalFrames;
		private int PullSequenceFirstFrame;
		private int PullSequenceTotalFrames;
		
		private TouchArea TouchArea;

		public SnakeTangleMinigameScene()
		{
		}

		public override void Prepare()
		{
			base.Prepare();
			RequireLibrary("char_mishap", "char_mishap.", true, true);
			RequireSFXPrefix("snake.", 1);
			RequireAudio("music.bg.puzzle", null, AudioPlayMode.Loop, 1);
		}

		public override void Begin()
		{
			base.Begin();

			audioEngine.Clear();
			PlaySFX("music.bg.puzzle", 0.5f);
			
			// Background.
			DisplayObject background = graphicsEngine.LoadFromTemplate("char_mishap.Background");
			GameLayer.AddChild(background);

			// Mishap.
			MishapDisplayObject = graphicsEngine.LoadFromTemplate("char_mishap.Mishap") as AnimatedDisplayObject;
			MishapDisplayObject.Position = new PointF(0f, 212f);
			MishapDisplayObject.Scale = 0.8f;
			MishapDisplayObject.GotoAndStop("idle");
			GameLayer.AddChild(MishapDisplayObject);
			
			// Drag.
			DragStack = new List<float>();
			// Only the last four per-frame deltas are kept to estimate release speed.
			DragStackSize = 4;
			FrameLabel pullWrongWay = MishapDisplayObject.TemplateClip.Labels["pullWrongWay"];
			WrongWayFirstFrame = pullWrongWay.FirstFrame;
			WrongWayTotalFrames = pullWrongWay.LastFrame - pullWrongWay.FirstFrame;
			
			FrameLabel pullSequence = MishapDisplayObject.TemplateClip.Labels["pullSequence"];
			PullSequenceFirstFrame = pullSequence.FirstFrame;
			PullSequenceTotalFrames = pullSequence.LastFrame - pullSequence.FirstFrame;
			
			// Touch input.
			TouchArea = AddTouchArea(GameLayer);
			TouchArea.OnTouchDown += OnTouchDown;
			TouchArea.OnTouchMove += OnTouchMove;
			TouchArea.OnTouchUp += OnTouchUp;
			TouchArea.OnTouchCancel += OnTouchCancel;
		}

		private void OnTouchDown(TouchArea touchArea)
		{
			PointF position = touchArea.TouchPosition.Value;
			Touched = true;
			LastTouchX = position.X;
			TouchX = position.X;
			// Clearing here stops deltas from an earlier drag affecting this release.
			DragStack.Clear();
		}
		
		private void OnTouchMove(TouchArea touchArea)
		{
			PointF position = touchArea.TouchPosition.Value;
			TouchX = position.X;
		}
		
		private void OnTouchUp(TouchArea touchArea)
		{
			if (Touched)
			{
				Touched = false;
				
				if (DragStack.Count > 0)
				{
					// Calculate direction and velocity.
					float velocity = 0;

					// Sums the averages of each suffix of the deltas, weighting recent movement
					// more. Example: deltas [2, 4, 6, 8] give 5 + 6 + 7 + 8 = 26, so the speed is
					// 26 / 4 = 6.5 with direction +1.
					for (int i = 0; i < DragStack.Count; ++i)
					{
						float total = 0;
						
						for (int j = i; j < DragStack.Count; ++j)
						{
							total += DragStack[j];
						}
						
						velocity += (total / (DragStack.Count - i));
					}
					
					SpinDirection = velocity < 0 ? -1 : 1;
					SpinVelocity = Math.Abs(velocity) / DragStack.Count;
					
					// The whoosh plays only for fast flicks.
					if (SpinVelocity > 18f)
					{
						PlayRandomSFX(new string[]
						{
							"snake.whoosh1",
							"snake.whoosh2",
							"snake.whoosh3",
						});
					}
				}
			}
		}
		
		private void OnTouchCancel(TouchArea touchArea)
		{
			// A cancel is treated as a release, so it still produces a spin.
			OnTouchUp(touchArea);
		}

		public override void Update()
		{
			base.Update();
			if (GameOver)
			{
				return;
			}
			
			bool updated = false;

			float wiggle = 0f;
			if (Touched)
			{
				updated = true;
				// The per-frame delta is measured against the previous frame's sample, however
				// many move events arrived in between.
				wiggle = TouchX - LastTouchX;
				DragStack.Add(wiggle);
				
				if (DragStack.Count > DragStackSize)
				{
					DragStack.RemoveAt(0);
				}
				
				LastTouchX = TouchX;
			}
			else if (SpinVelocity > 0f)
			{
				updated = true;
				wiggle = SpinVelocity * SpinDirection;
				// The final step can leave the velocity at or below zero, which ends the spin on
				// the next frame.
				SpinVelocity -= SpinFriction;
			}
			
			DragDistance += wiggle;
			
			if (updated && DragDistance > MinDragDistance)
			{
				// Mishap!
				if (DragDistance < 0)
				{
					// Example: a distance of -110 gives -110 / -220 = 0.5, so the frame lands
					// halfway through the wrong-way span; Math.Max keeps the ratio at or below 1.
					int	frame = WrongWayFirstFrame + (int)((Math.Max(DragDistance, MinDragDistance) / MinDragDistance) * WrongWayTotalFrames);
					MishapDisplayObject.GotoAndStop(frame);
				}
				else
				{
					// Example: a distance of 621 gives 621 / 1242 = 0.5, halfway through the pull
					// sequence.
					int	frame = PullSequenceFirstFrame + (int)((Math.Min(DragDistance, MaxDragDistance) / MaxDragDistance) * PullSequenceTotalFrames);
					MishapDisplayObject.GotoAndStop(frame);
				}
			}
			else if (DragDistance < 0f)
			{
				PlaySFX("snake.spring.release");

				// Snap-back.
				DragDistance = 0f;
				SpinVelocity = 0f;
				Touched = false;
				
				MishapDisplayObject.GotoAndPlay("pullWrongWaySnapBack");
			}
			else if (!MishapDisplayObject.Playing && MishapDisplayObject.CurrentLabel == "pullWrongWaySnapBack")
			{
				MishapDisplayObject.GotoAndStop("idle");
			}
			
			// Success?
			if (DragDistance >= MaxDragDistance)
			{
				GameOver = true;
				SpinVelocity = 0f;
				Touched = false;
				
				TouchArea.Enabled = false;
				
				MishapDisplayObject.GotoAndPlay("pullSuccess", false, (obj) =>
				{
					// The scene change runs one frame after the success animation completes.
					Dispatch.InFrames(1, () =>
					{
						App.SetScene(new WaitingRoomScene(MinigameId.SnakeTangle));
					});
				});
				
				PlaySFX("snake.release");
			}
		}
	}
}
