/*
 * Plays the outro animation of the character chosen by MinigameId. It raises OpenDoor, GoOutside
 * and End as the animation reaches given frames. Prepare must run first to require that
 * character's library and success sound, and then Begin loads the character, hooks the frame
 * actions and starts playback with the sound. The frame actions only set flags. Update turns those
 * flags into the public callbacks, firing at most one per call in the order door, outside, end, so
 * a later flag waits for a later tick.
 */
using System;
using TK421;
using Millipede;
using Millipede.Core;

namespace App4.Core  {
	public class MinigameEndSequence : App4Node {
		public MinigameId MinigameId;
		public Action OpenDoor;
		public Action GoOutside;
		public Action End;

		bool OpenDoorTriggered = false;
		bool GoOutsideTriggered = false;
		bool EndTriggered = false;

		AnimatedDisplayObject Animation;
		public MinigameEndSequence(MinigameId minigameId) {
			MinigameId = minigameId;
		}

		public override void Prepare() {
			RequireCharacter();
		}
		public override void Begin() {
			Animation = LoadCharacterFromTemplate();
			View.AddChild(Animation);
			
			// The labels must exist in the template. The door opens as outroLoop starts, the
			// character goes outside as outroMask starts, and the sequence ends on the last frame
			// of outroMask.
			FrameLabel outro = Animation.TemplateClip.Labels["outro"];
			FrameLabel outroLoop = Animation.TemplateClip.Labels["outroLoop"];
			FrameLabel outroMask = Animation.TemplateClip.Labels["outroMask"];
			
			int openDoorFrame = outroLoop.FirstFrame;
			int goOutsideFrame = outroMask.FirstFrame;
			int endFrame = outroMask.LastFrame;
			
			Animation.AddAction(TriggerOpenDoor, openDoorFrame);
			Animation.AddAction(TriggerGoOutside, goOutsideFrame);
			Animation.AddAction(TriggerEnd, endFrame);
			
			// Playback runs from the first frame of outro to the last frame of outroMask, which
			// covers all three trigger frames.
			Animation.GotoAndPlay(outro.FirstFrame, outroMask.LastFrame);
			
			PlayAnimationSound();
		}

		void TriggerOpenDoor() {
			OpenDoorTriggered = true;
		}
		void TriggerGoOutside() {
			GoOutsideTriggered = true;
		}
		void TriggerEnd() {
			EndTriggered = true;
		}

		public override void Update() {
			base.Update();
			
			if (OpenDoorTriggered) {
				OpenDoorTriggered = false;
				OpenDoor();
			} else if (GoOutsideTriggered) {
				GoOutsideTriggered = false;
				GoOutside();
			} else if (EndTriggered) {
				EndTriggered = false;
				End();
			}
		}

		void RequireCharacter() {
			switch (MinigameId) {
			case MinigameId.BeeStings:
				RequireLibrary("char_doofus", "char_doofus.");
			RequireAudio("bee.success");
				break;
			case MinigameId.SnakeTangle:
				RequireLibrary("char_mishap", "char_mishap.");
			RequireAudio("snake.success");
				break;
			case MinigameId.StomachAche:
				RequireLibrary("char_lax", "char_lax.");
			RequireAudio("stomach.success");
				break;
			}
		}
		/// <summary>
		/// The template name and scale depend on the character. An id not listed here leaves obj
		/// null.
		/// </summary>
		AnimatedDisplayObject LoadCharacterFromTemplate() {
			AnimatedDisplayObject obj = null;
			switch (MinigameId) {
			case MinigameId.BeeStings:
				obj = graphicsEngine.LoadFromTemplate("char_doofus.Doofus") as AnimatedDisplayObject;
				obj.Scale = 0.36f;
				break;
			case MinigameId.SnakeTangle:
				obj = graphicsEngine.LoadFromTemplate("char_mishap.Mishap") as AnimatedDisplayObject;
				obj.Scale = 0.19f;
				break;
			case MinigameId.StomachAche:
				obj = graphicsEngine.LoadFromTemplate("char_lax.Lax") as AnimatedDisplayObject;
				obj.Scale = 0.38f;
				break;
			}
			return obj;
		}
		
		void PlayAnimationSound() {
			switch (MinigameId) {
			case MinigameId.BeeStings:
				PlaySFX("bee.success");
				break;
			case MinigameId.SnakeTangle:
				PlaySFX("snake.success");
				break;
			case MinigameId.StomachAche:
				PlaySFX("stomach.success");
				break;
			}
		}
	}
}
