/*
 * Drives one character in the waiting room as a state machine over WaitingRoomCharacterState. The
 * state is mirrored into the shared Character model so the scene can be rebuilt from it. Touch
 * handlers raise callbacks to the owning scene, which then calls Touch, PickUp, Drop, Sit, Weigh,
 * Measure, Idle, Walk or Enter to change state. Update must be called once per frame to advance
 * the queued animations, follow the walk path and apply falling. Animations chain through a queue:
 * an entry starts only once the current clip reaches its last frame.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Millipede.Core;
using TK421;

namespace App4.Core
{
	public class WaitingRoomCharacter : WaitingRoomItem
	{
		public Character Character;
		public WaitingRoomCharacterState State;
		public WaitingRoomDropZone DropZone;
		public WaitingPoint WaitingPoint;
		
		/// <summary>
		/// Distance moved per frame while walking, in display units.
		/// </summary>
		public float WalkSpeed = 0.8f;
		/// <summary>
		/// Falling velocity grows by FallingGravity each frame up to MaxFallingVelocity. From 0 it
		/// reaches 12 after 60 frames.
		/// </summary>
		public float FallingGravity = 0.2f;
		public float MaxFallingVelocity = 12f;
		
		public float FallingVelocity;
		/// <summary>
		/// Counts Update frames spent idle, is reset to 0 by Idle, and is set to -1 when a walk
		/// starts.
		/// </summary>
		public int IdleTime;
		public List<PointF> WalkPath;
		
		PointF TouchOrigin;
		/// <summary>
		/// Last frame of the playing clip, used to detect its end. A value of -1 disables
		/// completion and queue handling in Update.
		/// </summary>
		int LastAnimationFrame;
		Action OnAnimationComplete;
		
		public Action<WaitingRoomCharacter> OnDragBegin;
		public Action<WaitingRoomCharacter> OnDragMove;
		public Action<WaitingRoomCharacter> OnDragEnd;
		public Action<WaitingRoomCharacter> OnWalkComplete;
		
		List<AnimationItem> AnimationQueue;
		
		public bool Enabled = true;
		
		public WaitingRoomCharacter(Character character, DisplayObject displayObject) : base(displayObject)
		{
			Character = character;
			State = WaitingRoomCharacterState.None;
			
			LastAnimationFrame = -1;
			AnimationQueue = new List<AnimationItem>();
			
			DisplayObject.Position = character.Position;
			DisplayObject.Scale = character.WaitingRoomScale;
			
			// Restores the visual state from the saved model state. InForCheckUp and Leaving
			// appear as idle. Any state not listed leaves State as None with no animation started.
			switch (Character.State)
            {
			   case CharacterState.Entering:
					Enter();
					break;
			   case CharacterState.Idle:
			   case CharacterState.InForCheckUp:
			   case CharacterState.Leaving:
			   	Idle();
			   	break;
			   	case CharacterState.Weighing:
			   	Weigh();
			   	break;
			   	case CharacterState.Measuring:
			   	Measure();
			   	break;
			   	case CharacterState.SittingInChair1:
			   	case CharacterState.SittingInChair2:
			   	case CharacterState.SittingInChair3:
			   	Sit();
			   	break;
            }
		}

		public override bool HitTest(PointF point)
		{
			// Characters that are disabled, entering or already being dragged ignore hits.
			if (!Enabled || State == WaitingRoomCharacterState.Entering || State == WaitingRoomCharacterState.Dragging)
			{
				return false;
			}
			
			return base.HitTest(point);
		}

		public override void HandleTouchDown(PointF touchPosition)
		{
			bool isEligibleCharacter = false;
			bool isDropZone = false;
			// Idle, walking or touched characters report a touch. Falling, seated, weighing or
			// measuring characters start a drag at once, snapping to the finger. Other states only
			// record the touch origin.
			switch (State)
			{
				case WaitingRoomCharacterState.Idle:
				case WaitingRoomCharacterState.Walking:
				case WaitingRoomCharacterState.Touched:
					isEligibleCharacter = true;
					break;
				case WaitingRoomCharacterState.Falling:
				case WaitingRoomCharacterState.Sitting:
				case WaitingRoomCharacterState.Weighing:
				case WaitingRoomCharacterState.Measuring:
					isDropZone = true;
					break;
			}
			TouchOrigin = touchPosition;
			
			if (isEligibleCharacter)
			{
				if (OnTouchDown != null)
				{
					OnTouchDown(this);
				}
			}
			else if (isDropZone)
			{
				DisplayObject.Position = touchPosition;
				if (OnDragBegin != null)
				{
					OnDragBegin(this);
				}
			}
		}

		public override void HandleTouchMove(PointF touchPosition)
		{
			if (State == WaitingRoomCharacterState.Dragging)
			{
				DisplayObject.Position = touchPosition;
				
				if (OnDragMove != null)
				{
					OnDragMove(this);
				}
			}
			else
			{
				var delta = MilliMath.Subtract(touchPosition, TouchOrigin);
				// A non-dragging touch becomes a drag once it moves more than 2 units. For
				// example, a delta of (1,1) gives 2 and stays a touch, while (2,1) gives 5 and
				// begins a drag. The move handler does not set State itself and keeps raising
				// OnDragBegin until the scene changes it.
				if (MilliMath.LengthSquared(delta) > 2 * 2)
				{
					DisplayObject.Position = touchPosition;
					if (OnDragBegin != null)
					{
						OnDragBegin(this);
					}
				}
			}
		}

		public override void HandleTouchUp(PointF touchPosition)
		{
			if (State == WaitingRoomCharacterState.Dragging)
			{
				DisplayObject.Position = touchPosition;
				
				if (OnDragEnd != null)
				{
					OnDragEnd(this);
				}
			}
			else if (OnTouchUp != null)
			{
				OnTouchUp(this);
			}
		}
		
		public void Update()
		{
			var obj = (DisplayObject as AnimatedDisplayObject);
			// Checks for the end of the clip on every frame the current frame equals the recorded
			// last frame.
			if (obj.CurrentFrame == LastAnimationFrame)
			{
				if (OnAnimationComplete != null)
				{
					// The callback is cleared before it runs, so a callback that starts another
					// animation can set a new completion without losing it.
					var temp = OnAnimationComplete;
					OnAnimationComplete = null;
					temp();
				}
				if (AnimationQueue.Count > 0)
				{
					// Takes the first queued item, which also resets LastAnimationFrame and the
					// completion for the new clip.
					var item = AnimationQueue.Splice(0);
					PlayAnimation(item.Name, item.Loop, item.OnComplete);
				}
			}
			switch (State)
			{
				case WaitingRoomCharacterState.Entering:
					UpdateEntering();
					break;
				case WaitingRoomCharacterState.Idle:
					UpdateIdle();
					break;
				case WaitingRoomCharacterState.Walking:
					UpdateWalking();
					break;
				case WaitingRoomCharacterState.Falling:
					UpdateFalling();
					break;
			}
		}

		void UpdateEntering()
		{
			if (WalkPath != null)
			{
				UpdateWalking();
			}
		}

		void UpdateIdle()
		{
			IdleTime++;
		}
		
		void UpdateWalking()
		{
			// Advances WalkSpeed units along the path, skipping past any waypoints closer than the
			// remaining distance. For example, with speed 0.8 and the next point 0.5 away, that
			// point is removed and the character moves 0.3 toward the following one. If the last
			// point is reached, the distance is clamped so the character lands exactly on it.
			var distance = WalkSpeed;
			var origin = DisplayObject.Position;
			var destination = WalkPath[0];
			var direction_vec = MilliMath.Subtract(destination, origin);
			var direction_dist = MilliMath.Length(direction_vec);
			// The path must hold at least one point when walking starts, since WalkPath[0] is read
			// before this loop.
			while (distance > direction_dist)
			{
				WalkPath.RemoveAt(0);
				if (WalkPath.Count == 0)
				{
					distance = direction_dist;
				}
				else
				{
					distance -= direction_dist;
					
					origin = destination;
					destination = WalkPath[0];
					direction_vec = MilliMath.Subtract(destination, origin);
					direction_dist = MilliMath.Length(direction_vec);
				}
			}
			var direction = MilliMath.Normalised(direction_vec);
			
			var obj = DisplayObject as AnimatedDisplayObject;
			
			var animNames = Character.AnimationNames;
			var animationName = animNames.Idle;
			// A mostly vertical direction picks up or down walking, otherwise the sign of X picks
			// left or right. For example, (0.6, 0.8) is not above 0.8 in Y, so it uses WalkRight.
			// A zero direction keeps the idle animation.
			if (direction.Y > 0.8f)
			{
				animationName = animNames.WalkDown;
			}
			else if (direction.Y < -0.8f)
			{
				animationName = animNames.WalkUp;
			}
			else if (direction.X < 0)
			{
				animationName = animNames.WalkLeft;
			}
			else if (direction.X > 0)
			{
				animationName = animNames.WalkRight;
			}
			
			// Restarts the walk clip only when the label changes, so it keeps looping smoothly
			// across frames.
			if (obj.CurrentLabel != animationName)
			{
				obj.GotoAndPlay(animationName);
			}
			obj.Position = MilliMath.Add(origin, MilliMath.Multiply(direction, distance));
			
			if (WalkPath.Count == 0)
			{
				// The callback is captured first because Idle calls StopWalking, which clears
				// OnWalkComplete. It runs only after the character is idle, so it may start a new
				// walk.
				var temp = OnWalkComplete;
				WalkPath = null;
				OnWalkComplete = null;
				
				Idle();
				
				if (temp != null)
				{
					temp(this);
				}
			}
		}

		void UpdateFalling()
		{
			FallingVelocity = Math.Min(FallingVelocity + FallingGravity, MaxFallingVelocity);
			
			// Adds the velocity to Y each frame. Landing is left to whoever calls the next state
			// change.
			DisplayObject.Y += FallingVelocity;
		}

		void PlayAnimation(string name, bool loop, Action onComplete = null)
		{
			var obj = DisplayObject as AnimatedDisplayObject;
			obj.GotoAndPlay(name, loop);
			// Records the last frame of the label in the template clip, so Update can tell when
			// this clip has finished.
			LastAnimationFrame = obj.TemplateClip.Labels[name].LastFrame;
			OnAnimationComplete = onComplete;
		}
		
		void CueAnimation(string name, bool loop, Action onComplete = null)
		{
			var obj = DisplayObject as AnimatedDisplayObject;
			
			// Plays at once only when nothing is queued and the current clip has already reached
			// its end. Otherwise the clip waits behind the queue.
			if (AnimationQueue.Count == 0 && obj.CurrentFrame == LastAnimationFrame)
			{
				PlayAnimation(name, loop, onComplete);
			}
			else
			{
				AnimationQueue.Add(new AnimationItem(name, loop, onComplete));
			}
		}
		
		void StopOnLabel(string name)
		{
			var obj = DisplayObject as AnimatedDisplayObject;
			obj.GotoAndStop(name);
			// Stopping on a label means no clip is running, so completion tracking is switched
			// off.
			LastAnimationFrame = -1;
			OnAnimationComplete = null;
		}
		
		public void Enter(PointF fromPosition, PointF toPosition, Action<WaitingRoomCharacter> onComplete = null)
		{
			// Walks along a single-point path. The model takes the start position, while the
			// display walks from wherever it currently is.
			WalkPath = new List<PointF>() { toPosition };
			OnWalkComplete = onComplete;
			
			AnimationQueue.Clear();
			LastAnimationFrame = -1;
			
			Character.Position = fromPosition;
			Character.State = CharacterState.Entering;
			
			State = WaitingRoomCharacterState.Entering;
		}
		
		public void Enter()
		{
			AnimationQueue.Clear();
			// Used when restoring an entering character. With no WalkPath, UpdateEntering does
			// nothing, so it stays idle-animated until Enter with positions is called.
			PlayAnimation(Character.AnimationNames.Idle, true);
			
			Character.Position = DisplayObject.Position;
			Character.State = CharacterState.Entering;
			
			State = WaitingRoomCharacterState.Entering;
		}
		
		public void Idle()
		{
			// The clip depends on the state being left. A touch plays one random tap reaction,
			// drag or fall ends the wobble, and both then loop idle. Already idle keeps the
			// running clip, and any other state switches straight to the idle loop.
			switch (State)
			{
				case WaitingRoomCharacterState.Touched:
					AnimationQueue.Clear();
					PlayAnimation(Character.AnimationNames.TapReactions[MilliMath.RandomInt(Character.AnimationNames.TapReactions.Length)], false);
					CueAnimation(Character.AnimationNames.Idle, true);
					break;
				case WaitingRoomCharacterState.Dragging:
				case WaitingRoomCharacterState.Falling:
					AnimationQueue.Clear();
					PlayAnimation(Character.AnimationNames.WobbleEnd, false);
					CueAnimation(Character.AnimationNames.Idle, true);
					break;
				case WaitingRoomCharacterState.Idle:
					// Nothing
					break;
				default:
					AnimationQueue.Clear();
					PlayAnimation(Character.AnimationNames.Idle, true);
					break;
			}
			
			StopWalking();
			
			IdleTime = 0;
			Character.Position = DisplayObject.Position;
			Character.State = CharacterState.Idle;
			State = WaitingRoomCharacterState.Idle;
		}

		public void Walk(List<PointF> path, Action<WaitingRoomCharacter> onComplete = null)
		{
			WalkPath = path;
			OnWalkComplete = onComplete;
			
			AnimationQueue.Clear();
			// Disables end-of-clip handling, since UpdateWalking picks the walk clips itself each
			// frame.
			LastAnimationFrame = -1;
			
			IdleTime = -1;
			// The model stores the final path point at once, so saved state already shows the
			// destination while the display is still walking.
			Character.Position = path[path.Count - 1];
			Character.State = CharacterState.Idle;
			State = WaitingRoomCharacterState.Walking;
		}
		
		public void Touch()
		{
			AnimationQueue.Clear();
			// Freezes on the wobble end pose until the scene decides what follows, usually Idle to
			// play a tap reaction or PickUp to drag.
			StopOnLabel(Character.AnimationNames.WobbleEnd);
			
			StopWalking();
			
			State = WaitingRoomCharacterState.Touched;
		}

		public void PickUp()
		{
			AnimationQueue.Clear();
			// Plays the wobble start once, then loops the wobble while the character is held.
			PlayAnimation(Character.AnimationNames.WobbleStart, false);
			CueAnimation(Character.AnimationNames.WobbleLoop, true);
			
			StopWalking();
			
			State = WaitingRoomCharacterState.Dragging;
		}
		
		public void Drop()
		{
			// From a drag the wobble keeps looping. A character already falling keeps its clip,
			// and any other state starts the wobble loop directly. Velocity always restarts at 0.
			switch (State)
			{
				case WaitingRoomCharacterState.Dragging:
					AnimationQueue.Clear();
					CueAnimation(Character.AnimationNames.WobbleLoop, true);
					break;
				case WaitingRoomCharacterState.Falling:
					// Nothing
					break;
				default:
					AnimationQueue.Clear();
					PlayAnimation(Character.AnimationNames.WobbleLoop, true);
					break;
			}
			
			StopWalking();
			
			FallingVelocity = 0;
			State = WaitingRoomCharacterState.Falling;
		}

		public void Sit()
		{
			// Coming from a drag or fall plays the chair start once before looping. Already
			// sitting keeps the clip, and any other state, such as a restore from a saved chair
			// state, loops directly.
			switch (State)
			{
				case WaitingRoomCharacterState.Dragging:
				case WaitingRoomCharacterState.Falling:
					AnimationQueue.Clear();
					PlayAnimation(Character.AnimationNames.ChairStart, false);
					CueAnimation(Character.AnimationNames.ChairLoop, true);
					break;
				case WaitingRoomCharacterState.Sitting:
					// Nothing
					break;
				default:
					AnimationQueue.Clear();
					PlayAnimation(Character.AnimationNames.ChairLoop, true);
					break;
			}
			
			StopWalking();
			
			Character.Position = DisplayObject.Position;
			// The model records SittingInChair1 for any chair.
			Character.State = CharacterState.SittingInChair1;
			State = WaitingRoomCharacterState.Sitting;
		}
		
		public void Weigh()
		{
			// Uses the same wobble-end then idle chain as Idle after a drag or fall, but keeps the
			// model state as Weighing.
			switch (State)
			{
				case WaitingRoomCharacterState.Dragging:
				case WaitingRoomCharacterState.Falling:
					AnimationQueue.Clear();
					PlayAnimation(Character.AnimationNames.WobbleEnd, false);
					CueAnimation(Character.AnimationNames.Idle, true);
					break;
				case WaitingRoomCharacterState.Weighing:
					// Nothing
					break;
				default:
					AnimationQueue.Clear();
					PlayAnimation(Character.AnimationNames.Idle, true);
					break;
			}
			
			StopWalking();
			
			Character.Position = DisplayObject.Position;
			Character.State = CharacterState.Weighing;
			State = WaitingRoomCharacterState.Weighing;
		}
		
		public void Measure()
		{
			// Coming from a drag or fall plays the stretch start once before looping. Any other
			// state except Measuring loops the stretch directly.
			switch (State)
			{
				case WaitingRoomCharacterState.Dragging:
				case WaitingRoomCharacterState.Falling:
					AnimationQueue.Clear();
					PlayAnimation(Character.AnimationNames.StretchStart, false);
					CueAnimation(Character.AnimationNames.StretchLoop, true);
					break;
				case WaitingRoomCharacterState.Measuring:
					// Nothing
					break;
				default:
					AnimationQueue.Clear();
					PlayAnimation(Character.AnimationNames.StretchLoop, true);
					break;
			}
			
			StopWalking();
			
			Character.Position = DisplayObject.Position;
			Character.State = CharacterState.Measuring;
			State = WaitingRoomCharacterState.Measuring;
		}

		void StopWalking()
		{
			WalkPath = null;
			OnWalkComplete = null;
		}
		
		public RectangleF GetDropZoneBounds()
		{
			var dropZone = Character.WaitingRoomDropZoneOffset;
			var scale = DisplayObject.Scale;
			// Scales the character's drop-zone offset rectangle by the display scale and places it
			// at the display position. For example, an offset of (-10,-20,20,40) at scale 0.5 and
			// position (100,200) gives (95,190,10,20).
			return new RectangleF(
				DisplayObject.X + (dropZone.X * scale),
				DisplayObject.Y + (dropZone.Y * scale),
				dropZone.Width * scale,
				dropZone.Height * scale
			);
		}

		public override void Dispose()
		{
			// References are dropped before the base disposal, so pending callbacks and the model
			// can be released.
			Character = null;
			
			WalkPath = null;
			OnWalkComplete = null;
			OnAnimationComplete = null;
			AnimationQueue = null;
			
			base.Dispose();
		}
		
		/// <summary>
		/// One pending clip in the animation queue: its label, whether it loops and the action to
		/// run when it ends.
		/// </summary>
		struct AnimationItem
		{
			public string Name;
			public bool Loop;
			public Action OnComplete;
			
			public AnimationItem(string name, bool loop, Action onComplete = null)
			{
				Name = name;
				Loop = loop;
				OnComplete = onComplete;
			}
		}
	}
}
