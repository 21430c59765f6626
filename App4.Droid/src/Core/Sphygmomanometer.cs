/*
 * A blood pressure cuff tool that adds a pump simulation to the dock-and-drag item while Active.
 * Activate(character) snaps it onto the character, fetches the pump, dial and puffer child clips,
 * reads the target pressure and starts one inflation. When Active, HitTest decides whether a touch
 * should drag (puffer or dial area) or press the pump, storing the answer in DragAndDrop, so
 * HitTest must run before HandleTouchDown for the same touch. Each press gives the level an upward
 * velocity that gravity slows. After an idle delay the level falls back to zero at increasing
 * speed, and UpdatePumpDisplay maps it onto dial and puffer frames.
 */
using System;
using System.Drawing;

using Millipede.Core;

using TK421;

namespace App4.Core
{
    public class Sphygmomanometer : CheckUpItem
    {
        private Single PumpAngle = 0f;
        private Single DialAngle = 0f;

        /// <summary>
        /// Set by HitTest while Active and read by the next HandleTouchDown to choose between
        /// dragging and pumping.
        /// </summary>
        private Boolean DragAndDrop = false;

        /// <summary>
        /// All area centres are offsets from Animation.Position.
        /// </summary>
        private PointF PumpPosition = new PointF (73, 41);
        private PointF PumpRadius = new PointF (26, 19);

        // combined hit area of button and pewter grip area under thumb
        private PointF PufferPosition = new PointF (15, 27);
        private PointF PufferRadius = new PointF (26, 19);
        /// <summary>
        /// Rotation applied to the puffer ellipse before testing; PumpAngle and DialAngle stay 0.
        /// </summary>
        private Single PufferAngle = 0.9774f;

        private PointF DialPosition = new PointF (43, -30);
        private PointF DialRadius = new PointF (27, 33);

        private AnimatedDisplayObject PumpAnimation, DialAnimation, PufferAnimation;

        private SphygmomanometerPumpState PumpState;
        /// <summary>
        /// PumpLevel stays between 0 and 1: inflating clamps it at 1 and deflating at 0.
        /// </summary>
        private Single PumpLevel, PumpVelocity, PumpGravity, TargetBloodPressure;
        /// <summary>
        /// Frames left before an idle pump starts deflating; 0 means the countdown has not been
        /// armed.
        /// </summary>
        private Int32 DeflateDelay;

        public Sphygmomanometer (AnimatedDisplayObject animation) : base (animation)
        {
            PumpState = SphygmomanometerPumpState.Idle;
        }

        public override bool HitTest (PointF point)
        {
            if (State == CheckUpItemState.Active) {
                if (HitTestPuffer (point) || HitTestDial (point)) {
                    DragAndDrop = true;
                    return true;
                } else {
                    DragAndDrop = false;
                    return HitTestPump (point);
                }
            } else {
                return base.HitTest (point);
            }
        }

        private Boolean HitTestPump (PointF point)
        {
            return HitTestEllipse (
                PumpPosition, PumpRadius, PumpAngle,
                point.Subtract (Animation.Position)
            );
        }

        private Boolean HitTestPuffer (PointF point)
        {
            return HitTestEllipse (
                PufferPosition, PufferRadius, PufferAngle,
                point.Subtract (Animation.Position)
            );
        }

        private Boolean HitTestDial (PointF point)
        {
            return HitTestEllipse (
                DialPosition, DialRadius, DialAngle,
                point.Subtract (Animation.Position)
			);
        }

        private Boolean HitTestEllipse (PointF ellipsePosition, PointF ellipseRadius, Single ellipseAngle, PointF point)
        {
            // Rotating the point by the negative angle around the centre lines it up with the
            // ellipse axes. It then uses the same direction-radius test as CheckUpCharacter.
            var pointFromCenter = point.Rotate (-ellipseAngle, ellipsePosition).Subtract (ellipsePosition);
            var angle = (Single)Math.Atan2 (pointFromCenter.Y, pointFromCenter.X);
            var ellipseRadiusX = (Single)Math.Cos (angle) * ellipseRadius.X;
            var ellipseRadiusY = (Single)Math.Sin (angle) * ellipseRadius.Y;
            var contactRadiusSquared = ellipseRadiusX * ellipseRadiusX + ellipseRadiusY * ellipseRadiusY;
            return (pointFromCenter.LengthSquared () <= contactRadiusSquared);
        }

        public override void HandleTouchDown (PointF touchPosition)
        {
            switch (State) {
                case CheckUpItemState.Docked:
                case CheckUpItemState.ReturningToDock:
                    DragBegin (touchPosition);
                    return;
                case CheckUpItemState.Active:
                    if (DragAndDrop)
                        DragBegin (touchPosition);
                    else
                        TouchDown (touchPosition);
                    return;
            }
        }

        protected override void TouchDown (PointF touchPosition)
        {
            PumpAnimation.GotoAndStop ("pumpDownState");

            Inflate ();

            base.TouchDown (touchPosition);
        }

        protected override void TouchMove (PointF touchPosition)
        {
            // HitTest also rewrites DragAndDrop here. Moving off all three areas releases a held
            // pump.
            if (PumpAnimation.CurrentLabel == "pumpDownState" && !HitTest (touchPosition))
                PumpAnimation.GotoAndPlay ("pumpReturnToIdle");

            base.TouchMove (touchPosition);
        }

        protected override void TouchUp (PointF touchPosition)
        {
            if (PumpAnimation.CurrentLabel == "pumpDownState")
                PumpAnimation.GotoAndPlay ("pumpReturnToIdle");

            base.TouchUp (touchPosition);
        }

        public override void Update ()
        {
            // Pump physics run only while Active; the base tween runs in every state.
            if (State == CheckUpItemState.Active) {
                switch (PumpState) {
                    case SphygmomanometerPumpState.Idle:
                        UpdatePumpIdle ();
                        break;
                    case SphygmomanometerPumpState.Inflating:
                        UpdatePumpInflating ();
                        break;
                    case SphygmomanometerPumpState.Deflating:
                        UpdatePumpDeflating ();
                        break;
                }
            }

            base.Update ();
        }

        private void UpdatePumpIdle ()
        {
            if (PumpLevel > 0f) {
                if (DeflateDelay > 0) {
                    if (--DeflateDelay == 0) {
                        PumpState = SphygmomanometerPumpState.Deflating;
                        PumpVelocity = 0f;
                        PumpGravity = 0.00005f;
                    }
                } else if (PumpAnimation.CurrentLabel != "pumpDownState") {
                    // A full cuff waits 240 frames before deflating, a partly filled one 60.
                    DeflateDelay = (PumpLevel >= 1f ? 240 : 60);
                }
            }
        }

        private void UpdatePumpInflating ()
        {
            if (PumpLevel < 1f) {
                PumpLevel += PumpVelocity;
                if (PumpLevel >= 1f) {
                    PumpLevel = 1;
                    if (OnTriggerSound != null)
                        OnTriggerSound (this, "shared.ding");
                }
            }
            PumpVelocity -= PumpGravity;
            // From a fresh Inflate, the velocity runs 0.05, 0.045 … 0.005, adding about 0.275 over
            // roughly 10 frames. So about four presses from empty reach 1 and play the ding once.
            if (PumpVelocity <= 0f)
                PumpState = SphygmomanometerPumpState.Idle;
            UpdatePumpDisplay ();
        }

        private void UpdatePumpDeflating ()
        {
            // The velocity starts at 0 and grows by 0.00005 per frame, so a full cuff takes about
            // 200 frames to empty.
            PumpLevel = Math.Max (PumpLevel - PumpVelocity, 0f);
            PumpVelocity += PumpGravity;
            if (PumpLevel <= 0f)
                PumpState = SphygmomanometerPumpState.Idle;
            UpdatePumpDisplay ();
        }

        private void UpdatePumpDisplay ()
        {
            // For example, with 101 dial frames, level 1 and target 0.6, the dial shows frame 61.
            // The puffer follows the level alone. Casting to int truncates.
            DialAnimation.GotoAndStop ((int)(1 + (DialAnimation.TotalFrames - 1) * PumpLevel * TargetBloodPressure));
            PufferAnimation.GotoAndStop ((int)(1 + (PufferAnimation.TotalFrames - 1) * PumpLevel));
        }

        public override void PickUp ()
        {
            // Lifting the cuff off a character zeroes the dial before the base switches to
            // Dragging.
            if (State == CheckUpItemState.Active)
                DialAnimation.GotoAndStop (1);
            base.PickUp ();
        }

        public void Activate (CheckUpCharacter character)
        {
            CancelTween ();
            // Snaps directly onto the character instead of tweening.
            Animation.Position = character.SphygmomanometerPosition;
            Animation.GotoAndStop ("active");

            PumpAnimation = Animation ["pump"] as AnimatedDisplayObject;
            DialAnimation = Animation ["dial"] as AnimatedDisplayObject;
            PufferAnimation = Animation ["puffer"] as AnimatedDisplayObject;
            (PufferAnimation ["arm"] as AnimatedDisplayObject).GotoAndStop (character.SphygmomanometerLabelName);

            TargetBloodPressure = character.Character.BloodPressure;
            PumpState = SphygmomanometerPumpState.Idle;
            PumpLevel = 0f;
            PumpVelocity = 0f;
            UpdatePumpDisplay ();

            State = CheckUpItemState.Active;

            // The initial pump motion and inflation make the cuff start filling as soon as it is
            // placed.
            PumpAnimation.GotoAndPlay ("pumpReturnToIdle");
            Inflate ();
        }

        public override void Deactivate ()
        {
            PumpAnimation = null;
            DialAnimation = null;
            PufferAnimation = null;

            // The cuff moves to a fixed distant position while the expired clip plays;
            // BounceInDock then returns it to DockPosition.
            Animation.Position = new PointF (3000, 3000);

            Animation.GotoAndPlay ("expired", false, (animation) => {
                BounceInDock ();
            });

            // In this state, HitTest uses the base dock bounds, so a touch can still start a drag,
            // and the pump physics stop.
            State = CheckUpItemState.ReturningToDock;
        }

        private void Inflate ()
        {
            PumpState = SphygmomanometerPumpState.Inflating;
            PumpVelocity = 0.05f;
            PumpGravity = 0.005f;
            // Resetting the delay makes the idle countdown rearm after each press.
            DeflateDelay = 0;
        }

        private enum SphygmomanometerPumpState
        {
            Idle,
            Inflating,
            Deflating
        }
    }
}
