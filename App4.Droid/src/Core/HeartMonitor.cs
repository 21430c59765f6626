/*
 * Plays a character's heartbeat display as a start, loop and end sequence of animation labels.
 * Show plays the start label and queues the loop, and Hide drops the queue and plays the end
 * label, hiding the display once it finishes. Update has to be called every frame. When the clip
 * reaches the last frame of the label played most recently, Update runs that label's completion
 * callback and then starts the next queued label.
 */
using System;
using System.Collections.Generic;

using TK421;
using Millipede.Core;

namespace App4.Core
{
	public class HeartMonitor
	{
		public AnimatedDisplayObject Animation;
		public string StartAnimationName;
		public string LoopAnimationName;
		public string EndAnimationName;
		public HeartMonitorState State;

		/// <summary>
		/// Holds the last frame of the label PlayAnimation started, and is -1 until anything has
		/// played. Update and CueAnimation both use it to decide that the current label is
		/// finished.
		/// </summary>
		int LastAnimationFrame;
		Action OnAnimationComplete;
		List<AnimationItem> AnimationQueue;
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
		
		public HeartMonitor(AnimatedDisplayObject animation, Character character)
		{
			Animation = animation;
			// For a name outside these four cases, all three label names stay null.
			switch (character.Name) {
				case CharacterName.Loopy:
					StartAnimationName = "loopyHeartbeatStart";
					LoopAnimationName = "loopyHeartbeatLoop";
					EndAnimationName = "loopyHeartbeatEnd";
					break;
				case CharacterName.Boffo:
					StartAnimationName = "boffoHeartbeatStart";
					LoopAnimationName = "boffoHeartbeatLoop";
					EndAnimationName = "boffoHeartbeatEnd";
					break;
				case CharacterName.Dumbbell:
					StartAnimationName = "dumbbellHeartbeatStart";
					LoopAnimationName = "dumbbellHeartbeatLoop";
					EndAnimationName = "dumbbellHeartbeatEnd";
					break;
				case CharacterName.Madcap:
					StartAnimationName = "madcapHeartbeatStart";
					LoopAnimationName = "madcapHeartbeatLoop";
					EndAnimationName = "madcapHeartbeatEnd";
					break;
			}
			LastAnimationFrame = -1;
			AnimationQueue = new List<AnimationItem>();
			Animation.Visible = false;
			State = HeartMonitorState.Hidden;
		}

		public void Update()
		{
			if (Animation.CurrentFrame == LastAnimationFrame) {
				if (OnAnimationComplete != null) {
					// The callback is cleared before it is invoked, so a callback that starts a
					// new animation can set its own completion action without losing it.
					var onComplete = OnAnimationComplete;
					OnAnimationComplete = null;
					onComplete();
				}
				if (AnimationQueue.Count > 0) {
					var animationItem = AnimationQueue.Splice(0);
					PlayAnimation(animationItem.Name, animationItem.Loop, animationItem.OnComplete);
				}
			}
		}

		private void PlayAnimation(string name, bool loop, Action onComplete = null)
		{
			Animation.GotoAndPlay(name, loop);
			LastAnimationFrame = Animation.TemplateClip.Labels[name].LastFrame;
			OnAnimationComplete = onComplete;
		}

		private void CueAnimation(string name, bool loop, Action onComplete = null)
		{
			// Plays right away only if nothing is waiting and the current label has ended;
			// otherwise the item waits in the queue for Update, which keeps labels in order.
			if (AnimationQueue.Count == 0 && Animation.CurrentFrame == LastAnimationFrame) {
				PlayAnimation(name, loop, onComplete);
			} else {
				AnimationQueue.Add(new AnimationItem(name, loop, onComplete));
			}
		}

		public void Show()
		{
			if (State != HeartMonitorState.Shown) {
				AnimationQueue.Clear();
				PlayAnimation(StartAnimationName, false);
				// PlayAnimation has just moved LastAnimationFrame to the end of the start label,
				// so the loop is usually queued and begins when Update sees that end.
				CueAnimation(LoopAnimationName, true);
				Animation.Visible = true;
				State = HeartMonitorState.Shown;
			}
		}

		public void Hide()
		{
			if (State != HeartMonitorState.Hidden) {
				AnimationQueue.Clear();
				// Clearing the queue first drops a loop that Show queued but that has not started
				// yet.
				PlayAnimation(EndAnimationName, false, () => Animation.Visible = false);
				State = HeartMonitorState.Hidden;
			}
		}

	}
}
