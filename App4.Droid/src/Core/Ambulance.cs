/*
 * A waiting-room item that runs one animated clip through arriving, idling, tapped and departing
 * modes, with a looping siren whose volume fades in step. Arrive, Idle, Tap and Depart look at the
 * current State, choose which labelled segment plays now and which are queued, then set a volume
 * fade. Update must run every frame. It notices when the playing segment reaches its last frame,
 * runs that segment's callback, starts the next queued segment, and moves the volume one step
 * toward its target. Touches are accepted only while idling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using TK421;

using Millipede.Core;

namespace App4.Core
{

    public class Ambulance : WaitingRoomItem
    {

        /// <summary>
        /// Volume the siren fades up to on Arrive; every other mode fades it back toward 0.
        /// </summary>
        const float SirenVolume = 0.5f;

        /// <summary>
        /// One pending segment: a frame label on the clip, whether it loops, and an optional
        /// callback run once when that label's last frame is reached.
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

        /// <summary>
        /// Starts as None and changes only through Arrive, Idle, Tap and Depart, or through the
        /// depart callback that resets it to None.
        /// </summary>
        AmbulanceState State;

        /// <summary>
        /// Last frame of the label now playing; Update treats CurrentFrame equal to this as
        /// "segment finished". It starts at -1, so nothing counts as finished before the first
        /// PlayAnimation.
        /// </summary>
        int LastAnimationFrame;
        /// <summary>
        /// Callback for the playing segment; Update clears it before invoking it, so it runs at
        /// most once.
        /// </summary>
        Action OnAnimationComplete;
        /// <summary>
        /// First-in, first-out list of segments; at most one is started per finished segment.
        /// </summary>
        List<AnimationItem> AnimationQueue;
        /// <summary>
        /// Character clip under "character_guide", hidden at construction and shown by
        /// revealCharacter.
        /// </summary>
        AnimatedDisplayObject CharacterAnimation;

        /// <summary>
        /// Area tested by HitTest, in the same coordinate space as the touch point passed to it.
        /// </summary>
        public RectangleF Bounds;

        /// <summary>
        /// AudioVolume is the volume last applied, TargetVolume the goal, AudioFadeRate the signed
        /// step per Update, and AudioFadeDelay the number of Updates to wait before stepping.
        /// </summary>
        IAudioVoice Audio;
        float AudioVolume;
        float TargetVolume;
        float AudioFadeRate;
        int AudioFadeDelay;

        /// <summary>
        /// The display object must be an AnimatedDisplayObject with an "arrive" label and a
        /// "character_guide" child whose first child is animated. The audio voice is used directly
        /// here.
        /// </summary>
        public Ambulance(DisplayObject displayObject, IAudioVoice audio, RectangleF bounds) : base(displayObject)
        {

            (DisplayObject as AnimatedDisplayObject).GotoAndStop("arrive");

            CharacterAnimation = DisplayObject["character_guide"].Children[0] as AnimatedDisplayObject;
            HideCharacter();

            Audio = audio;
            // The siren starts silent, matching AudioVolume's initial 0, until Arrive fades it in.
            Audio.SetVolume(0f);

            Bounds = bounds;

            LastAnimationFrame = -1;
            AnimationQueue = new List<AnimationItem>();
            State = AmbulanceState.None;
        }

        public override bool HitTest(PointF point)
        {
            // Once tapped, arriving or departing, the ambulance lets touches pass through to other
            // items.
            return State == AmbulanceState.Idling && Bounds.Contains(point);
        }

        public override void HandleTouchDown(PointF touchPosition)
        {
            Tap();
            base.HandleTouchDown(touchPosition);
        }

        public void Update()
        {

            AnimatedDisplayObject ad = (DisplayObject as AnimatedDisplayObject);

            // Play the next queued animation when the current animation completes.
            if (ad.CurrentFrame == LastAnimationFrame)
            {

                // Run the OnComplete handler.
                if (OnAnimationComplete != null)
                {
                    // The field is cleared before the call, not after, because a callback such as
                    // Idle calls PlayAnimation and sets a new callback; clearing afterwards would
                    // erase it.
                    Action action = OnAnimationComplete;
                    OnAnimationComplete = null;
                    action();
                }

                // Callbacks that change mode call ClearAnimation first, so after them the queue is
                // usually empty and nothing is dequeued here. Example: Tap from Idling plays
                // "tap"; at its end revealCharacter runs and "triggerCharacter" starts, then
                // "tapLoop" follows.
                if (AnimationQueue.Count > 0)
                {
                    AnimationItem animationItem = AnimationQueue.Splice(0);
                    PlayAnimation(animationItem.Name, animationItem.Loop, animationItem.OnComplete);
                }
            }

            if (Audio != null)
            {
                // Decrement audio fade delay.
                if (AudioFadeDelay > 0)
                    AudioFadeDelay--;
                // Process fading audio volume.
                if (AudioFadeDelay == 0)
                {
                    // Snaps to the target once the remaining gap is smaller than one step, so the
                    // volume does not overshoot. Example: from 0 toward 0.5 at 1/90 per frame
                    // takes 45 Updates; from 0.5 to 0 at 1/120 takes 60.
                    if (System.Math.Abs(TargetVolume - AudioVolume) < System.Math.Abs(AudioFadeRate))
                        AudioVolume = TargetVolume;
                    else
                        AudioVolume += AudioFadeRate;
                    AudioVolume = MilliMath.Clamp(AudioVolume, 0f, 1f);
                    // Applied on every Update once any delay has run out, even when no fade is in
                    // progress.
                    Audio.SetVolume(AudioVolume);
                }
            }

        }

        /// <summary>
        /// Starts the label at once, replacing whatever was playing. The name must be a key in
        /// TemplateClip.Labels. Any previous pending callback is dropped without being run.
        /// </summary>
        void PlayAnimation(string name, bool loop, Action onComplete = null)
        {
            AnimatedDisplayObject ad = (DisplayObject as AnimatedDisplayObject);
            ad.GotoAndPlay(name, loop);
            LastAnimationFrame = ad.TemplateClip.Labels[name].LastFrame;
            OnAnimationComplete = onComplete;
        }

        /// <summary>
        /// Plays at once only when the queue is empty and the current segment has already reached
        /// its last frame; otherwise it waits in line. Example: in Arrive from Departing, "depart"
        /// is still running, so "arrive" is queued behind it.
        /// </summary>
        void CueAnimation(string name, bool loop, Action onComplete = null)
        {
            AnimatedDisplayObject ad = (DisplayObject as AnimatedDisplayObject);
            if (AnimationQueue.Count == 0 && ad.CurrentFrame == LastAnimationFrame)
                PlayAnimation(name, loop, onComplete);
            else
                AnimationQueue.Add(new AnimationItem(name, loop, onComplete));
        }

        /// <summary>
        /// Drops queued segments and the pending callback but leaves the current segment playing;
        /// callers then call PlayAnimation or CueAnimation.
        /// </summary>
        void ClearAnimation()
        {
            AnimationQueue.Clear();
            OnAnimationComplete = null;
        }

        void FadeAudio(float volume, float rate, int delay = 0)
        {
            TargetVolume = volume;
            // The step sign follows the direction of the change, and it is 0 when already at the
            // target. Example: volume 0.5, FadeAudio(0, 1/120) gives a step of -1/120.
            AudioFadeRate = TargetVolume > AudioVolume ? rate : TargetVolume < AudioVolume ? -rate : 0f;
            AudioFadeDelay = delay;
        }

        /// <summary>
        /// Jumps to a volume with no fade; the new value reaches the voice on the next Update.
        /// </summary>
        void SetAudio(float volume)
        {
            TargetVolume = volume;
            AudioVolume = volume;
            AudioFadeRate = 0f;
            AudioFadeDelay = 0;
        }

        void revealCharacter()
        {
            CharacterAnimation.Visible = true;
            CharacterAnimation.GotoAndPlay("ambulanceAppear", false);
        }

        void HideCharacter()
        {
            // Rewinds the appear animation before hiding it, so the next reveal plays it from the
            // start.
            CharacterAnimation.GotoAndStop("ambulanceAppear");
            CharacterAnimation.Visible = false;
        }

        /// <summary>
        /// When already on screen (Idling or Tapped), it drives off and comes back. When Departing,
        /// the current departure finishes first. When already Arriving, the animation is left
        /// alone. Each path that starts "arrive" hands over to Idle when it ends.
        /// </summary>
        public void Arrive()
        {
            switch(State)
            {
                case AmbulanceState.Idling:     ClearAnimation();
                                                PlayAnimation("depart", false);
                                                CueAnimation("arrive", false, Idle);
                                                break;
                case AmbulanceState.Tapped:     ClearAnimation();
                                                PlayAnimation("depart", false);
                                                CueAnimation("arrive", false, Idle);
                                                break;
                case AmbulanceState.Departing:  ClearAnimation();
                                                CueAnimation("arrive", false, Idle);
                                                break;
                case AmbulanceState.Arriving:
                                                break;
                default:                        ClearAnimation();
                                                PlayAnimation("arrive", false, Idle);
                                                break;
            }
            // Siren rises from 0 to 0.5 over 45 Updates.
            FadeAudio(SirenVolume, 1f/90f, 0);
            State = AmbulanceState.Arriving;
        }

        /// <summary>
        /// Also runs as the callback at the end of "arrive". The siren holds for 150 Updates, then
        /// fades from 0.5 to 0 over 60 more.
        /// </summary>
        public void Idle()
        {
            switch(State)
            {
                case AmbulanceState.Idling: // Continue idling.
                                            break;
                default:                    ClearAnimation();
                                            PlayAnimation("idleLoop", true);
                                            break;
            }
            FadeAudio(0f, 1f/120f, 150);
            State = AmbulanceState.Idling;
        }

        /// <summary>
        /// From Idling it plays the full tap sequence. From any other mode it jumps straight to
        /// "tapLoop" and shows the character at once.
        /// </summary>
        public void Tap()
        {
            switch (State)
            {
                case AmbulanceState.Idling:
                    ClearAnimation();
                    PlayAnimation("tap", false, revealCharacter);
                    CueAnimation("triggerCharacter", false);
                    CueAnimation("tapLoop", true);
                    break;
                case AmbulanceState.Tapped: // Continue tapping.
                    break;
                default:
                    ClearAnimation();
                    PlayAnimation("tapLoop", true);
                    revealCharacter();
                    break;
            }
            FadeAudio(0f, 1f / 120f, 0);
            State = AmbulanceState.Tapped;
        }

        /// <summary>
        /// When Arriving, ClearAnimation drops the pending Idle callback, so "arrive" finishes and
        /// "depart" follows. Both branches that start "depart" set State back to None when it ends.
        /// </summary>
        public void Depart()
        {
            switch(State)
            {
                case AmbulanceState.Arriving:   ClearAnimation();
                                                CueAnimation("depart", false, () =>
                                                {
                                                    State = AmbulanceState.None;
                                                } );
                                                break;
                case AmbulanceState.None:
                                                break;
                case AmbulanceState.Departing:  // Continue departing.
                                                break;
                default:                        ClearAnimation();
                                                PlayAnimation("depart", false, () =>
                                                {
                                                    State = AmbulanceState.None;
                                                } );
                                                break;
            }
            FadeAudio(0f, 1f / 120f, 0);
            // Set after the switch; the None callbacks run later from Update, so None replaces
            // Departing only once "depart" completes.
            State = AmbulanceState.Departing;
        }

        public bool IsActive()
        {
            // Departing and None count as inactive.
            return State == AmbulanceState.Arriving
                || State == AmbulanceState.Idling
                || State == AmbulanceState.Tapped;
        }

    }
}
