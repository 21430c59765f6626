/*
 * Drag-out minigame. After an intro animation, each child of the template's junk layer becomes a
 * StomachItem that the player drags inside an elliptical stomach. Every move pushes the dragged
 * item back toward the centre if one of its world points leaves the ellipse. If such a point lies
 * inside the oesophagus rectangle instead, the item goes to the exit animation manager and leaves
 * play. Update re-sorts items by Y each frame, and the scene returns to the waiting room once no
 * items remain and no exit animation runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Millipede.Core;
using TK421;

namespace App4.Core
{
	public class StomachAcheMinigameScene : MinigameScene
	{
		private enum StomachAcheMinigameState
		{
			Intro, Game, Complete,
		}

		/// <summary>
		/// Touches within this many units of an item's shape still pick it.
		/// </summary>
		private const float ItemPadding = 10f;

		private StomachAcheMinigameState AcheState;
		
		/// <summary>
		/// Ellipse centre and half-axes plus the oesophagus rectangle, in the same space as the
		/// items' polygon world points.
		/// </summary>
		private PointF			StomachPosition = new PointF(-3.86f, 26.00f);
		private PointF			StomachRadius = new PointF(135.25f, 99.75f);
		private RectangleF		OesophagusBounds = new RectangleF(-98f, -192f, 88f, 146f);
		
		private Polygon			StomachBoundary;
		private Circle			StomachExit;
		
		private List<StomachItem> Items;
		private StomachItem DragItem;
		private PointF DragOffset;
		private Comparison<StomachItem> ZSortItems;

		private StomachExitAnimationManager	ExitAnimationManager;
		private TouchArea TouchArea;

		public StomachAcheMinigameScene()
		{
		}

		public override void Prepare()
		{
			base.Prepare();
			RequireLibrary("char_lax", "char_lax.", true, true);
			RequireLibrary("stomach_ache_minigame", "stomach_ache_minigame.", true, true);
			RequireSFXPrefix("stomach.whoosh", 1);
			RequireAudio("stomach.intro");
			RequireAudio("stomach.gurgle.loop", null, AudioPlayMode.Loop, 1);
		}

		public override void Begin()
		{
			base.Begin();
			
			audioEngine.Clear();

			BeginIntro();
		}
		
		private void BeginIntro()
		{
			PlaySFX("stomach.intro");
			
			var background = graphicsEngine.LoadFromTemplate("char_lax.Background");
			GameLayer.AddChild(background);

			AnimatedDisplayObject laxIntro = graphicsEngine.LoadFromTemplate("char_lax.Lax") as AnimatedDisplayObject;
			laxIntro.Position = new PointF(0f, 80f);
			laxIntro.GotoAndPlay("intro", false, (obj) =>
			{
				Dispatch.InFrames(1, BeginGame);
			});
			GameLayer.AddChild(laxIntro);
			
			AcheState = StomachAcheMinigameState.Intro;
		}
		
		private void BeginGame()
		{
			PlaySFX("stomach.gurgle.loop", 0.5f);

			GameLayer.RemoveAllChildren();
			var background = graphicsEngine.LoadFromTemplate("stomach_ache_minigame.Background");
			GameLayer.AddChild(background);

			var minigame = graphicsEngine.LoadFromTemplate("stomach_ache_minigame.Minigame");
			GameLayer.AddChild(minigame);
			
			var stomachMask = minigame["stomach_mask"];
			stomachMask.Visible = false;
			stomachMask.Shader = graphicsEngine.EffectManager.LoadEffect("Shader.vsh", "DiscardShader.fsh", true);
			// The acid and junk layers share one hidden mask object.
			minigame["acid"].MaskObject = stomachMask;
			var junkLayer = minigame["junk_layer"] as AnimatedDisplayObject;
			// Shows one randomly chosen frame of the junk layer, so the junk layout varies between
			// plays.
			junkLayer.GotoAndStop(1 + MilliMath.RandomInt(junkLayer.TotalFrames));
			junkLayer.MaskObject = stomachMask;
			
			var polygonLayer = minigame["polygon_layer"];
			polygonLayer.Visible = false;
			var polygonChildren = polygonLayer.Children;
			PointF[] polygonPoints = new PointF[polygonChildren.Count];
			// Boundary vertices come from the positions of the hidden marker children, in child
			// order.
			for (int i = 0; i < polygonChildren.Count; ++i)
			{
				polygonPoints[i] = polygonChildren[i].Position;
			}
			
			StomachBoundary = new Polygon(polygonPoints);
			StomachExit = new Circle(-14.45f, -92.68f, 19f);
			
			var exitLayer = minigame["exit_layer"];
			exitLayer.Visible = false;
			var exitChildren = exitLayer.Children;
			PointF[] exitPoints = new PointF[exitChildren.Count];
			// Exit path points are read the same way from the exit layer's markers.
			for (int i = 0; i < exitChildren.Count; ++i)
			{
				exitPoints[i] = exitChildren[i].Position;
			}
			
			float forwardStep = 3f;
			float upEaseTime = 0.5f;
			float downRotation = (float)MilliMath.Radians(10);
			ExitAnimationManager = new StomachExitAnimationManager(exitPoints, forwardStep, upEaseTime, downRotation);
			
			Items = new List<StomachItem>();
			// Items are built from the junk children present on the chosen frame.
			foreach (var d in junkLayer.Children)
			{
				Items.Add(new StomachItem(d));
			}

			// Z-sort items.
			// (Need top-most items to take priority in collision).
			ZSortItems = (StomachItem a, StomachItem b) =>
			{
				if (a.Position.Y < b.Position.Y)
				{
					return -1;
				}
				else if (a.Position.Y > b.Position.Y)
				{
					return 1;
				}
				return 0;
			};

			TouchArea = AddTouchArea(GameLayer);
			TouchArea.OnTouchDown += OnTouchDown;
			TouchArea.OnTouchMove += OnTouchMove;
			TouchArea.OnTouchUp += OnTouchUp;
			// A cancelled touch is finalised like a release.
			TouchArea.OnTouchCancel += OnTouchUp;

			AcheState = StomachAcheMinigameState.Game;
		}
		
		private void OnTouchDown(TouchArea touchArea)
		{
			// Only one item can be dragged at a time; further touches are ignored.
			if (DragItem != null)
			{
				// Cancel multi-touch.
				return;
			}
			
			PointF position = touchArea.TouchPosition.Value;
			DragItem = ItemAtPoint(position, ItemPadding);
			if (DragItem != null)
			{
				// The offset keeps the grabbed spot under the finger instead of jumping the item's
				// origin to it.
				DragOffset = MilliMath.Subtract(DragItem.Position, position);
				DragItem.DisplayObject.BringToFront();
			}
		}
		
		private void OnTouchMove(TouchArea touchArea)
		{
			if (DragItem == null)
			{
				return;
			}
			
			PointF position = MilliMath.Add(touchArea.TouchPosition.Value, DragOffset);
			DragItem.Position = position;
			
			// Snap back if we've left the stomach.
			PointF outsidePoint = new PointF();
			float outsidePointRadiusSquared = 0f;
			float clearRadiusSquared = 0f;
			bool isOutside = false;
			bool isOut = false;
			
			foreach (PointF p in DragItem.Polygon.WorldPoints)
			{
				// A point counts as outside when its squared distance from the centre exceeds that
				// of (rx·cos θ, ry·sin θ) at its angle θ. Any outside point in the oesophagus ends
				// the scan; otherwise the farthest outside point is remembered.
				PointF	v = MilliMath.Subtract(p, StomachPosition);
				float	radiusSquared = MilliMath.LengthSquared(v);
				double	angle = Math.Atan2(v.Y, v.X);
				double	x = Math.Cos(angle) * StomachRadius.X;
				double	y = Math.Sin(angle) * StomachRadius.Y;
				double	boundarySquared = x * x + y * y;
				if (radiusSquared > boundarySquared)
				{
					if (OesophagusBounds.Contains(p))
					{
						isOut = true;
						break;
					}
					else if (radiusSquared > outsidePointRadiusSquared)
					{
						outsidePoint = p;
						outsidePointRadiusSquared = radiusSquared;
						clearRadiusSquared = (float)boundarySquared;
						isOutside = true;
					}
				}
			}
			
			// Reaching the oesophagus takes priority over pushing back.
			if (isOut)
			{
				// Plays a burp variant when MilliMath.OneChanceIn(6) succeeds, otherwise a plain
				// whoosh.
				if (MilliMath.OneChanceIn(6))
				{
					PlayRandomSFX(new string[]
					{
						"stomach.whoosh.burp1",
						"stomach.whoosh.burp2",
						"stomach.whoosh.burp3",
					});
				}
				else
				{
					PlayRandomSFX(new string[]
					{
						"stomach.whoosh1",
						"stomach.whoosh2",
						"stomach.whoosh3",
					});
				}
				
				// Removing the item and clearing DragItem stops later move events from dragging it
				// while it animates out.
				ExitAnimationManager.Animate(DragItem.DisplayObject);
				Items.Remove(DragItem);
				DragItem = null;
			}
			else if (isOutside)
			{
				// Push back into.
				PointF	normal = MilliMath.Normalised(MilliMath.Subtract(StomachPosition, outsidePoint));
				float	distanceIn = (float)(Math.Sqrt(outsidePointRadiusSquared) - Math.Sqrt(clearRadiusSquared));
				DragItem.Position = MilliMath.Add(position, MilliMath.Multiply(normal, distanceIn));
			}
		}
		
		private void OnTouchUp(TouchArea touchArea)
		{
			// Applies the final position, with its exit or push-back check, before the drag ends.
			OnTouchMove(touchArea);
			DragItem = null;
		}
		
		public override void Update()
		{
			base.Update();
			
			if (AcheState == StomachAcheMinigameState.Game)
			{
				// Dragging changes Y, so the order is refreshed every frame.
				Items.Sort(ZSortItems);
				
				ExitAnimationManager.Update();
				
				// Waits for exit animations to finish before completing.
				if (Items.Count == 0 && !ExitAnimationManager.Animating)
				{
					AcheState = StomachAcheMinigameState.Complete;
					TouchArea.Enabled = false;
					
					// This minigame is complete - back to waiting room.
					App.SetScene(new WaitingRoomScene(MinigameId.StomachAche));
				}
			}
		}

		private StomachItem ItemAtPoint(PointF position, float padding)
		{
			// Find first item whose shape contains the point (in reverse order because of Z), or last item where
			// the closest point on its shape is within padding pixels from the point.
			float	paddingSquared = padding * padding;
			StomachItem	snapItem = null;
			
			// snapItem is overwritten on each match during the backward scan, so the
			// within-padding item with the lowest index wins, while a containing item returns at
			// once.
			for (int i = Items.Count - 1; i >= 0; --i)
			{
				StomachItem s = Items[i];
				if (s.Polygon.Contains(position))
				{
					return s;
				}
				float	snapDistance = MilliMath.LengthSquared(MilliMath.Subtract(s.Polygon.Project(position), position));
				if (snapDistance <= paddingSquared)
				{
					snapItem = s;
				}
			}
			return snapItem;
		}
	}
}
