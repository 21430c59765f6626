/*
 * Runs a tappable PA system with a power button and three pitch buttons, and processes recorded
 * voice samples. HitTest decides what a touch hit and stores the result, and HandleTouchDown then
 * acts on it: it toggles power, or it applies the chosen button and switches the system on. When a
 * recording completes, the samples are filtered, normalised and mixed with smoothed noise, and
 * CurrentPitch then decides whether they are resampled. The result goes out through
 * OnSamplesReady, and the speaker animations are sized to match the recording's length.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using TK421;
using Millipede.Core;

namespace App4.Core
{
	public class PASystem : WaitingRoomItem
	{
		public Action<WaitingRoomItem> OnActivated;
		public Action<WaitingRoomItem> OnDeactivated;
		public Action<WaitingRoomItem, float[]> OnSamplesReady;
		public AnimatedDisplayObject MicrophoneLinesAnimation;
		public AnimatedDisplayObject SpeakerAnimation;
		public AnimatedDisplayObject SpeakerLinesAnimation;
		public List<AnimatedDisplayObject> ButtonAnimations;
		public AnimatedDisplayObject PowerButtonAnimation;
		public AnimatedDisplayObject PowerLightAnimation;
		/// <summary>
		/// Holds HitButtonIndex + 1: 1 leaves the samples as they are, 2 resamples up and 3
		/// resamples down.
		/// </summary>
		public int CurrentPitch;

		List<RectangleF> ButtonRects;
		RectangleF PowerButtonRect;

		/// <summary>
		/// Set by HitTest and read by the next HandleTouchDown, so the two calls must come as a
		/// pair.
		/// </summary>
		bool HitPowerButton;
		int HitButtonIndex;

		bool Active;

		public PASystem(DisplayObject displayObject, DisplayObject speakerDisplayObject) : base (displayObject)
		{
			MicrophoneLinesAnimation = displayObject["feedback_lines"] as AnimatedDisplayObject;
			
			SpeakerAnimation = speakerDisplayObject as AnimatedDisplayObject;
			SpeakerLinesAnimation = SpeakerAnimation["feedback_lines"] as AnimatedDisplayObject;

			ButtonAnimations = new List<AnimatedDisplayObject>() {
				displayObject["button_1"] as AnimatedDisplayObject,
				displayObject["button_2"] as AnimatedDisplayObject,
				displayObject["button_3"] as AnimatedDisplayObject
			};

			PowerButtonAnimation = displayObject["power_button"] as AnimatedDisplayObject;
			PowerLightAnimation = displayObject["light"] as AnimatedDisplayObject;
			
			MicrophoneLinesAnimation.GotoAndStop("off");
			SpeakerLinesAnimation.GotoAndStop("off");
			
			ButtonRects = new List<RectangleF>();
			for (int i=0; i<ButtonAnimations.Count; i++) {
				// Each button's bounds are taken in the parent's space and grown by 10 so they are
				// easier to hit. They are computed once, so moving the buttons later leaves these
				// rectangles stale.
				ButtonRects.Add(ButtonAnimations[i].GetBounds(DisplayObject.Parent).ExpandFromCenter(10.0f));
			}
			PowerButtonRect = PowerButtonAnimation.GetBounds(DisplayObject.Parent).ExpandFromCenter(10.0f);

			HitButtonIndex = MilliMath.RandomInt(ButtonAnimations.Count);

			UpdateButtons();
			UpdatePitch();
			ShowPowerOff();
		}

		public override bool HitTest(PointF point)
		{
			// The power button is tested first and wins over any pitch button whose rectangle it
			// overlaps.
			HitPowerButton = false;
			if (PowerButtonRect.Contains(point)) {
				HitPowerButton = true;
				return true;
			}

			int bestIndex = -1;
			float bestLength = float.MaxValue;
			// When the enlarged rectangles overlap, the button whose centre is nearest the touch
			// wins, measured by squared distance.
			for (int i=0; i<ButtonRects.Count; i++) {
				var rect = ButtonRects[i];
				if (rect.Contains(point)) {
					var diff = MilliMath.Subtract(point, rect.Center());
					var length = diff.LengthSquared();
					if (length < bestLength) {
						bestLength = length;
						bestIndex = i;
					}
				}
			}
			// Touching the button that is already selected is not a hit, so it does nothing.
			if (bestIndex > -1 && bestIndex != HitButtonIndex) {
				HitButtonIndex = bestIndex;
				return true;
			}

			return false;
		}

		public override void HandleTouchDown(PointF touchPosition)
		{
			if (HitPowerButton) {
				if (Active) {
					Deactivate();
				} else {
					Activate();
				}
				return;
			}

			// Reached only after HitTest picked a new pitch button, because a hit on the current
			// button returns false.
			UpdateButtons();
			UpdatePitch();

			if (!Active) {
				Activate();
			}

			base.HandleTouchDown(touchPosition);
		}
		
		public void HandleVoiceDetect(MicrophoneData microphoneData)
		{
			if (!MicrophoneLinesAnimation.Playing) {
				MicrophoneLinesAnimation.GotoAndPlay("on", true);
			}
			SpeakerAnimation.GotoAndStop("speakerStill");
			SpeakerLinesAnimation.GotoAndStop("off");
		}
		
		public void HandleVoiceCancel(MicrophoneData microphoneData)
		{
			if (MicrophoneLinesAnimation.Playing) {
				int currentFrame = MicrophoneLinesAnimation.CurrentFrame;
				// Restarting "on" without looping and then restoring the frame lets the lines
				// continue from where they were and stop at the label's end, rather than jumping
				// back.
				MicrophoneLinesAnimation.GotoAndPlay("on", false);
				MicrophoneLinesAnimation.CurrentFrame = currentFrame;
			}
		}
		
		public void HandleVoiceComplete(MicrophoneData microphoneData, int recordedFrames)
		{
			HandleVoiceCancel(microphoneData);
			
			var samples = microphoneData.samples;
			
			AudioEffects.RollOffLows(ref samples);
			AudioEffects.RollOffHighs(ref samples);

			AudioEffects.Normalise(ref samples);
			
			var random = new Random();
			
			var echoIndex = samples.Length;
			var echoSample = 0.0f;
			// Integer arithmetic: with recordedFrames 300 this runs 100 times, adding noise to
			// samples 0–99 and to the last 100 samples, counting back from the end.
			for (int i=0; i<recordedFrames*1/3; i++) {
				echoIndex--;
				var value = (float)random.NextDouble() * 0.25f;
				// A one-pole smoothing of random values in [0, 0.25): each step keeps 80% of the
				// running value and adds 20% of the new one.
				echoSample = echoSample * 0.8f + value * 0.2f;
				samples[echoIndex] += echoSample;
				samples[i] += echoSample;
			}
			
			if (CurrentPitch == 2) {
				PitchUp(ref samples);
			}
			else if (CurrentPitch == 3) {
				PitchDown(ref samples);
			}
			
			if (OnSamplesReady != null) {
				OnSamplesReady(this, samples);
			}
			
			// Integer division gives whole loops only. For example, 90 recorded frames over a
			// 12-frame label gives 7 iterations.
			int speakerLoopIterations = recordedFrames / SpeakerAnimation.TemplateClip.Labels["speakerLoop"].Duration;
			SpeakerAnimation.GotoAndPlay("speakerLoop", speakerLoopIterations, (obj) => {
				SpeakerAnimation.GotoAndStop("speakerStill");
			});

			int feedbackLinesIterations = recordedFrames / SpeakerLinesAnimation.TemplateClip.Labels["on"].Duration;
			SpeakerLinesAnimation.GotoAndPlay("on", feedbackLinesIterations);
		}
		
		/// <summary>
		/// Keeps every second sample, so the output is half the length; 8 samples become 4, taken
		/// from input indexes 0, 2, 4 and 6.
		/// </summary>
		void PitchUp(ref float[] samples)
		{
			var pitchRatio = 2;
			var newSamples = new float[samples.Length / pitchRatio];
			for (int i=0; i<samples.Length; i++) {
				var index = i / pitchRatio;
				if (i % pitchRatio == 0) {
					newSamples[index] = samples[i];
				}
				// Stops once the last output slot is reached, which keeps an odd-length input
				// inside the array. With 5 samples, the output has 2 slots, filled from indexes 0
				// and 2.
				if (index == newSamples.Length - 1) {
					break;
				}
			}
			samples = newSamples;
		}
		
		/// <summary>
		/// Writes each sample twice, so the output is twice the length: [a, b] becomes [a, a, b,
		/// b].
		/// </summary>
		void PitchDown(ref float[] samples)
		{
			var pitchRatio = 2;
			var newSamples = new float[samples.Length * pitchRatio];
			for (int i=0; i<samples.Length; i++) {
				for (int p=0; p<pitchRatio; p++) {
					var index = i * pitchRatio + p;
					newSamples[index] = samples[i];
				}
			}
			samples = newSamples;
		}

		void Activate()
		{
			Active = true;

			ShowPowerOn();

			if (OnActivated != null) {
				OnActivated(this);
			}
		}

		void Deactivate()
		{
			Active = false;
			
			ShowPowerOff();

			if (OnDeactivated != null) {
				OnDeactivated(this);
			}
		}
		
		void UpdateButtons()
		{
			for (int i=0; i<ButtonAnimations.Count; i++) {
				ButtonAnimations[i].GotoAndStop(i == HitButtonIndex ? "down" : "up");
			}
		}

		void UpdatePitch()
		{
			CurrentPitch = HitButtonIndex + 1;
		}

		void ShowPowerOn()
		{
			PowerButtonAnimation.GotoAndStop("on");
			PowerLightAnimation.GotoAndStop("on");
		}

		void ShowPowerOff()
		{
			PowerButtonAnimation.GotoAndStop("off");
			PowerLightAnimation.GotoAndStop("off");
		}

		void PlaySpeakerAnimation()
		{
			SpeakerAnimation.GotoAndPlay("speakerLoop", true);
		}

		void StopSpeakerAnimation()
		{
			SpeakerAnimation.GotoAndStop("speakerStill");
		}

		public bool IsActive()
		{
			return Active;
		}
	}
}
