/*
 * Drives one character's check-up animations and its touch regions. Init picks the character's hit
 * ellipses and cuff offset by name and starts the looping idle clip. Update must run once per
 * frame. It keeps the skeleton clip on the same frame offset as idle, and when the main clip
 * reaches LastAnimationFrame it fires the pending completion callback, then plays the next queued
 * clip. The state methods (Tap, CheckThroat, CheckTemperature, CheckBloodPressure, Idle) clear the
 * queue, play or cue clips and reset StateFrames. Hit tests compare points with ellipses placed
 * relative to Animation.Position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Millipede.Core;

using TK421;

namespace App4.Core
{
    public enum CheckUpCharacterState
    {
        Idle,
        Tapped,
        CheckingThroat,
        CheckingTemperature,
        CheckingBloodPressure
    }

    public class CheckUpCharacter
    {
        public Character Character;
        public AnimatedDisplayObject Animation;
        public AnimatedDisplayObject SkeletonAnimation;
        public CheckUpCharacterState State;
        /// <summary>
        /// Counts Update calls since the last state change; it is reset to 0 whenever State
        /// changes.
        /// </summary>
        public int StateFrames;
        public string SphygmomanometerLabelName;

        /// <summary>
        /// Start frames of the idle and skeleton labels. Update uses them to map an idle frame onto
        /// the matching skeleton frame.
        /// </summary>
        private int FirstIdleFrame, FirstSkeletonFrame;
        private PointF BodyPosition, BodyRadius;
        private PointF MouthPosition, MouthRadius;
        private PointF ChestPosition, ChestRadius;
        private PointF ArmPosition, ArmRadius;
        private PointF SphygmomanometerOffset;
        /// <summary>
        /// End frame of the clip last started through PlayAnimation. It is set to -1 in Init, so
        /// the idle started there is not tracked and triggers no completion.
        /// </summary>
        private int LastAnimationFrame;
        /// <summary>
        /// Callback for the clip started by PlayAnimation. A new PlayAnimation replaces it without
        /// calling it.
        /// </summary>
        private Action OnAnimationComplete;
        private List<AnimationItem> AnimationQueue;

        public CheckUpCharacter (Character character)
        {
            this.Character = character;
        }

        public void Init (AnimatedDisplayObject animation, AnimatedDisplayObject skeletonAnimation)
        {
            Animation = animation;
            SkeletonAnimation = skeletonAnimation;

            var idleLabel = Animation.TemplateClip.Labels [Character.AnimationNames.Idle];
            var skeletonLabel = Animation.TemplateClip.Labels [Character.AnimationNames.Skeleton];

            var idleDuration = idleLabel.Duration;
            var skeletonDuration = skeletonLabel.Duration;

            // idle/skeleton animations must be same length
            FirstIdleFrame = idleLabel.FirstFrame;
            FirstSkeletonFrame = skeletonLabel.FirstFrame;

            // Any other name leaves every offset and radius at (0,0) and SphygmomanometerLabelName
            // null. A zero radius makes a hit test match only the exact centre.
            switch (Character.Name) {
                case CharacterName.Loopy:
                    BodyPosition = new PointF (1, -96);
                    BodyRadius = new PointF (53, 65);
                    MouthPosition = new PointF (1, -88);
                    MouthRadius = new PointF (42, 37);
                    ChestPosition = new PointF (1, -75);
                    ChestRadius = new PointF (42, 29);
                    ArmPosition = new PointF (46, -64);
                    ArmRadius = new PointF (30, 38);
                    SphygmomanometerOffset = new PointF (46.1f, -94.98f);
                    SphygmomanometerLabelName = "armLoopy";
                    break;
                case CharacterName.Boffo:
                    BodyPosition = new PointF (0, -102);
                    BodyRadius = new PointF (58, 72);
                    MouthPosition = new PointF (0, -118);
                    MouthRadius = new PointF (50, 50);
                    ChestPosition = new PointF (0, -95);
                    ChestRadius = new PointF (48, 45);
                    ArmPosition = new PointF (48, -73);
                    ArmRadius = new PointF (30, 50);
                    SphygmomanometerOffset = new PointF (50.66f, -99.89f);
                    SphygmomanometerLabelName = "armBoffo";
                    break;
                case CharacterName.Dumbbell:
                    BodyPosition = new PointF (1, -98);
                    BodyRadius = new PointF (71, 81);
                    MouthPosition = new PointF (0, -90);
                    MouthRadius = new PointF (53, 45);
                    ChestPosition = new PointF (1, -76);
                    ChestRadius = new PointF (61, 37);
                    ArmPosition = new PointF (59, -56);
                    ArmRadius = new PointF (30, 45);
                    SphygmomanometerOffset = new PointF (62.85f, -82.83f);
                    SphygmomanometerLabelName = "armDumbbell";
                    break;
                case CharacterName.Madcap:
                    BodyPosition = new PointF (1, -91);
                    BodyRadius = new PointF (57, 65);
                    MouthPosition = new PointF (-5, -85);
                    MouthRadius = new PointF (48, 40);
                    ChestPosition = new PointF (1, -80);
                    ChestRadius = new PointF (42, 43);
                    ArmPosition = new PointF (53, -48);
                    ArmRadius = new PointF (30, 40);
                    SphygmomanometerOffset = new PointF (45.84f, -77.33f);
                    SphygmomanometerLabelName = "armMadcap";
                    break;
            }

            LastAnimationFrame = -1;
            AnimationQueue = new List<AnimationItem> ();
            // Idle is started directly rather than through PlayAnimation, so the queue and
            // completion tracking start empty.
            Animation.GotoAndPlay (Character.AnimationNames.Idle, true);
            State = CheckUpCharacterState.Idle;
            StateFrames = 0;
        }

        public PointF SphygmomanometerPosition {
            get {
                // Sphygmomanometer.Activate reads this to snap the cuff onto the character.
                return Animation.Position.Add (SphygmomanometerOffset);
            }
        }

        public void HandleTouchDown (PointF touchPosition)
        {
        }

        public void Update ()
        {
            StateFrames++;

            // sync skeleton with current frame of idle clip
            if (Animation.CurrentLabel == Character.AnimationNames.Idle) {
                // For example, if idle starts at frame 10 and the current frame is 14, the
                // skeleton shows FirstSkeletonFrame + 4.
                var frameOffset = Animation.CurrentFrame - FirstIdleFrame;
                SkeletonAnimation.GotoAndStop (FirstSkeletonFrame + frameOffset);
            }

            // cue next animation
            if (Animation.CurrentFrame == LastAnimationFrame) {
                if (OnAnimationComplete != null) {
                    var onComplete = OnAnimationComplete;
                    // The field is cleared before the call, because the callback may call
                    // PlayAnimation and set a new callback, for example Tap's Idle. Clearing it
                    // afterwards would wipe that new callback.
                    OnAnimationComplete = null;
                    onComplete ();
                }

                if (AnimationQueue.Count > 0) {
                    // The item at index 0 is played, and its callback becomes the new pending
                    // completion.
                    var next = AnimationQueue.Splice (0);
                    PlayAnimation (next.Name, next.Loop, next.OnComplete);
                }
            }
        }

        private void PlayAnimation (String name, Boolean loop, Action onComplete = null)
        {
            Animation.GotoAndPlay (name, loop);
            LastAnimationFrame = Animation.TemplateClip.Labels [name].LastFrame;
            OnAnimationComplete = onComplete;
        }

        private void CueAnimation (String name, Boolean loop, Action onComplete = null)
        {
            // The clip plays immediately only if nothing is queued and the current clip already
            // sits on its last frame; otherwise it waits in order. For example, CheckThroat starts
            // AhhStart, so AhhLoop is queued and plays once Update sees AhhStart's last frame.
            if ((AnimationQueue.Count == 0) && (Animation.CurrentFrame == LastAnimationFrame))
                PlayAnimation (name, loop, onComplete);
            else
                AnimationQueue.Add (new AnimationItem (name, loop, onComplete));
        }

        /// <summary>
        /// Leaves the current check-up in a way that suits it. When called as Tap's completion, the
        /// reaction is on its last frame and the queue is empty, so the cued idle starts at once.
        /// AhhEnd, by contrast, waits for the playing AhhLoop to reach its end frame. Blood
        /// pressure plays its end clip immediately instead. In the Idle state nothing is cued and
        /// StateFrames keeps counting.
        /// </summary>
        public void Idle ()
        {
            switch (State) {
                case CheckUpCharacterState.Tapped:
                    AnimationQueue.Clear ();
                    CueAnimation (Character.AnimationNames.Idle, true);
                    break;
                case CheckUpCharacterState.CheckingThroat:
                    AnimationQueue.Clear ();
                    CueAnimation (Character.AnimationNames.AhhEnd, false);
                    CueAnimation (Character.AnimationNames.Idle, true);
                    break;
                case CheckUpCharacterState.CheckingTemperature:
                    AnimationQueue.Clear ();
                    CueAnimation (Character.AnimationNames.Idle, true);
                    break;
                case CheckUpCharacterState.CheckingBloodPressure:
                    AnimationQueue.Clear ();
                    PlayAnimation (Character.AnimationNames.BloodPressureEnd, false);
                    CueAnimation (Character.AnimationNames.Idle, true);
                    break;
            }

            if (State != CheckUpCharacterState.Idle) {
                State = CheckUpCharacterState.Idle;
                StateFrames = 0;
            }
        }

        public void Tap ()
        {
            AnimationQueue.Clear ();
			// A random tap reaction plays once, and Idle is its completion, so the character
			// returns to idle by itself. Tapping again restarts with a new reaction.
			PlayAnimation (Character.AnimationNames.TapReactions [MilliMath.RandomInt (Character.AnimationNames.TapReactions.Length)], false, Idle);

            State = CheckUpCharacterState.Tapped;
            StateFrames = 0;
        }

        public void CheckThroat ()
        {
            // Calls while already checking the throat are ignored, so the start clip is not
            // replayed.
            if (State != CheckUpCharacterState.CheckingThroat) {
                AnimationQueue.Clear ();
                PlayAnimation (Character.AnimationNames.AhhStart, false);
                CueAnimation (Character.AnimationNames.AhhLoop, true);

                State = CheckUpCharacterState.CheckingThroat;
                StateFrames = 0;
            }
        }

        public void CheckTemperature (Action onComplete)
        {
            if (State != CheckUpCharacterState.CheckingTemperature) {
                AnimationQueue.Clear ();
                // onComplete runs from Update once the thermometer clip reaches its last frame.
                // State stays CheckingTemperature until Idle is called.
                PlayAnimation (Character.AnimationNames.Thermometer, false, onComplete);

                State = CheckUpCharacterState.CheckingTemperature;
                StateFrames = 0;
            }
        }

        public void CheckBloodPressure ()
        {
            if (State != CheckUpCharacterState.CheckingBloodPressure) {
                AnimationQueue.Clear ();
                // The start clip plays now; the looping clip follows once Update sees the start
                // clip's end.
                PlayAnimation (Character.AnimationNames.BloodPressureStart, false);
                CueAnimation (Character.AnimationNames.BloodPressureLoop, true);

                State = CheckUpCharacterState.CheckingBloodPressure;
                StateFrames = 0;
            }
        }

        public Boolean HitTest (PointF point)
        {
            return HitTestEllipse (point, Animation.Position.Add (BodyPosition), BodyRadius);
        }

        public Boolean HitTestMouth (PointF point)
        {
            return HitTestEllipse (point, Animation.Position.Add (MouthPosition), MouthRadius);
        }

        public Boolean HitTestChest (PointF point)
        {
            var position = Animation.Position.Add (ChestPosition);
            // Only the half of the ellipse with Y at or beyond its centre counts.
            if (point.Y < position.Y)
                return false;
            return HitTestEllipse (point, position, ChestRadius);
        }

        public Boolean HitTestArm (PointF point)
        {
            return HitTestEllipse (point, Animation.Position.Add (ArmPosition), ArmRadius);
        }

        /// <summary>
        /// Finds the ellipse's radius in the direction of the point and compares squared distances.
        /// For example, with radius (53, 65) and a point 53 units along +X, the angle is 0, so the
        /// contact radius squared is 53² = 2809, equal to the distance squared, which counts as a
        /// hit.
        /// </summary>
        private Boolean HitTestEllipse (PointF point, PointF ellipsePosition, PointF ellipseRadius)
        {
            var pointFromCenter = point.Subtract (ellipsePosition);
            var angle = (float)Math.Atan2 (pointFromCenter.Y, pointFromCenter.X);
            var ellipseRadiusX = (float)Math.Cos (angle) * ellipseRadius.X;
            var ellipseRadiusY = (float)Math.Sin (angle) * ellipseRadius.Y;
            var contactRadiusSquared = ellipseRadiusX * ellipseRadiusX + ellipseRadiusY * ellipseRadiusY;
            return (pointFromCenter.LengthSquared () <= contactRadiusSquared);
        }

        public Boolean CanTap ()
        {
            // A tap can interrupt a tap reaction but not a check-up in progress.
            switch (State) {
                case CheckUpCharacterState.Idle:
                case CheckUpCharacterState.Tapped:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// A queued clip request, played in order by Update or CueAnimation.
        /// </summary>
        private struct AnimationItem {
            public String Name;
            public Boolean Loop;
            public Action OnComplete;

            public AnimationItem (String name, Boolean loop, Action onComplete = null)
            {
                Name = name;
                Loop = loop;
                OnComplete = onComplete;
            }
        }
    }
}
