/*
 * Base behaviour for a check-up tool that sits in a dock, can be dragged, works in place while
 * Active, and animates back to the dock. The touch handlers route by State. In Docked or
 * ReturningToDock a touch starts a drag; in Dragging, moves and lifts feed the drag callbacks; in
 * Active, they go to the optional touch callbacks. A touch alone never changes State; only PickUp,
 * Activate, Deactivate and the dock methods do. Update must run once per frame to advance the
 * single tween, which moves position and scale from an origin by one easing factor per frame.
 */
using System;
using System.Drawing;

using Millipede.Core;

using TK421;

namespace App4.Core
{
    public enum CheckUpItemState
    {
        Docked,
        Active,
        Dragging,
        ReturningToDock
    }

    public class CheckUpItem
    {
        public AnimatedDisplayObject Animation;
        public CheckUpItemState State;
        public PointF DockPosition;
        public PointF DragOffset;
        /// <summary>
        /// Added to Animation.Position to give HitPosition.
        /// </summary>
        public PointF HitOffset;
        /// <summary>
        /// These drag callbacks are called without a null check, so they must be set before any
        /// touch reaches the drag paths. The touch callbacks are optional.
        /// </summary>
        public Action<CheckUpItem> OnDragBegin, OnDragMove, OnDragEnd;
        public Action<CheckUpItem> OnTouchDown, OnTouchMove, OnTouchUp;
        public Action<CheckUpItem, String> OnTriggerSound;

        /// <summary>
        /// One easing factor per frame; the array length is the tween duration in frames.
        /// </summary>
        private float[] TweenEasing;
        private PointF OriginPosition, DeltaPosition;
        private float OriginScale, DeltaScale;
        private int TweenTime, TweenDuration;
        private Action OnTweenComplete;

        public CheckUpItem (AnimatedDisplayObject animation)
        {
            Animation = animation;
            State = CheckUpItemState.Docked;
            DockPosition = new PointF (0, 0);
            DragOffset = new PointF (0, 0);
        }

        public PointF HitPosition {
            get {
                return Animation.Position.Add (HitOffset);
            }
        }

        public virtual Boolean HitTest (PointF point)
        {
            switch (State) {
                case CheckUpItemState.Docked:
                case CheckUpItemState.ReturningToDock:
                    // Bounds are measured in the parent's space, so the point must be in that
                    // space too. While Active or Dragging this base test never hits.
                    return Animation.GetBounds (Animation.Parent).Contains (point);
                default:
                    return false;
            }
        }

        public virtual void HandleTouchDown (PointF touchPosition)
        {
            switch (State) {
                case CheckUpItemState.Docked:
                case CheckUpItemState.ReturningToDock:
                    DragBegin (touchPosition);
                    return;
                case CheckUpItemState.Active:
                    TouchDown (touchPosition);
                    return;
            }
        }

        protected virtual void DragBegin (PointF touchPosition)
        {
            // This only moves the item; State stays unchanged until PickUp is called.
            Animation.Position = touchPosition.Add (DragOffset);
            OnDragBegin (this);
        }

        protected virtual void TouchDown (PointF touchPosition)
        {
            if (OnTouchDown != null)
                OnTouchDown (this);
        }

        public virtual void HandleTouchMove (PointF touchPosition)
        {
            switch (State) {
                case CheckUpItemState.Dragging:
                    DragMove (touchPosition);
                    return;
                case CheckUpItemState.Active:
                    TouchMove (touchPosition);
                    return;
            }
        }

        protected virtual void DragMove (PointF touchPosition)
        {
            Animation.Position = touchPosition.Add (DragOffset);
            OnDragMove (this);
        }

        protected virtual void TouchMove (PointF touchPosition)
        {
            if (OnTouchMove != null)
                OnTouchMove (this);
        }

        public virtual void HandleTouchUp (PointF touchPosition)
        {
            switch (State) {
                case CheckUpItemState.Dragging:
                    DragEnd (touchPosition);
                    return;
                case CheckUpItemState.Active:
                    TouchUp (touchPosition);
                    return;
            }
        }

        protected virtual void DragEnd (PointF touchPosition)
        {
            Animation.Position = touchPosition.Add (DragOffset);
            OnDragEnd (this);
        }

        protected virtual void TouchUp (PointF touchPosition)
        {
            if (OnTouchUp != null)
                OnTouchUp (this);
        }

        public virtual void Update ()
        {
            if (TweenTime < TweenDuration) {
                var easing = TweenEasing [TweenTime];
                // For example, with easing [0.5, 1], origin (0,0) and delta (10,0), the first
                // frame sets (5,0), the second (10,0), and the tween then ends.
                Animation.Position = OriginPosition.Add (DeltaPosition.Multiply (easing));
                Animation.Scale = OriginScale + (DeltaScale * easing);
                if (++TweenTime >= TweenDuration) {
                    if (OnTweenComplete != null) {
                        var onTweenComplete = OnTweenComplete;
                        // The tween is cleared before the callback runs, so the callback can start
                        // a new tween without it being wiped, as HighlightInDock's bounce-back
                        // does. With no callback, TweenTime simply reaches TweenDuration and the
                        // tween stops.
                        CancelTween ();
                        onTweenComplete ();
                    }
                }
            }
        }

        public virtual void PickUp ()
        {
            CancelTween ();
            Animation.GotoAndStop ("held");
            State = CheckUpItemState.Dragging;
        }

        public virtual void ReturnToDock ()
        {
            CancelTween ();
            // Snaps to the dock at once; it is also the completion of the animated return.
            Animation.Position = DockPosition;
            Animation.Scale = 1;
            Animation.GotoAndStop ("docked");
            State = CheckUpItemState.Docked;
        }

        public virtual void ReturnToDock (Boolean animated)
        {
            if (State != CheckUpItemState.ReturningToDock) {
                if (animated) {
                    // Travel takes 30 frames per 500 units, so a distance of 250 gives 15 frames.
                    // Distances under about 16.7 give 0 frames, which falls back to the instant
                    // snap.
                    var time = (int)((DockPosition.Subtract (Animation.Position).Length () / 500) * 30);
                    if (time > 0) {
                        // BeginTween resets the deltas to zero, so the target must be set after
                        // it.
                        BeginTween (time.SinEaseIn (), ReturnToDock);
                        TweenPosition (DockPosition);
                        Animation.GotoAndStop ("docked");
                        State = CheckUpItemState.ReturningToDock;
                    }
                }
                // Covers both a non-animated call and a zero-frame animated call. While already
                // returning, the whole call is ignored.
                if (State != CheckUpItemState.ReturningToDock)
                    ReturnToDock ();
            }
        }

        public virtual void BounceInDock ()
        {
            Animation.GotoAndStop ("docked");
            Animation.Position = DockPosition;
            Animation.Scale = 1.5f;
            // Scale settles from 1.5 back to 1 over 30 frames.
            BeginTween (30.ElasticEaseOut ());
            TweenScale (1);
            State = CheckUpItemState.Docked;
        }

        public void HighlightInDock ()
        {
            Animation.GotoAndStop ("docked");
            Animation.Position = DockPosition;
            Animation.Scale = 1;

            var fromPosition = DockPosition.Add (new PointF (0, -40));
            Action tweenBackToDockPosition = () => {
                // Runs when the first tween ends, so its origin is the raised, enlarged state.
                BeginTween (20.BounceEaseOut ()); TweenPosition (DockPosition); TweenScale (1);
            };

            // Rises 40 units in -Y and grows to 1.2 over 10 frames, then bounces back over 20
            // frames.
            BeginTween (10.CubicEaseOut (), tweenBackToDockPosition);
            TweenPosition (fromPosition);
            TweenScale (1.2f);

            State = CheckUpItemState.Docked;
        }

        public virtual void Activate ()
        {
            CancelTween ();
            Animation.GotoAndStop ("active");
            State = CheckUpItemState.Active;
        }

        public virtual void Deactivate ()
        {
            Animation.Visible = true;
            BounceInDock ();
        }

        protected void BeginTween (float[] easing, Action onComplete = null)
        {
            // An empty array gives zero duration, so Update never runs the tween or its callback.
            // A null array throws here on Length.
            TweenEasing = easing;
            TweenTime = 0;
            TweenDuration = easing.Length;
            OnTweenComplete = onComplete;
            TweenPosition (Animation.Position);
            TweenScale (Animation.Scale);
        }

        protected void TweenPosition (PointF position)
        {
            // The origin is captured at the call, so calling this mid-tween starts from the
            // current position.
            OriginPosition = Animation.Position;
            DeltaPosition = position.Subtract (OriginPosition);
        }

        protected void TweenScale (float scale)
        {
            OriginScale = Animation.Scale;
            DeltaScale = scale - OriginScale;
        }

        protected void CancelTween ()
        {
            TweenEasing = null;
            TweenTime = 0;
            // A duration of 0 stops Update's tween; position and scale stay wherever they were.
            TweenDuration = 0;
            OnTweenComplete = null;
        }
    }
}
