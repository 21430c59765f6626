/*
 * Handles a plant the user can tap. A touch down holds the clip on the first frame of its "tap"
 * label. If the touch then moves off the plant or lifts while the clip is still on that frame, the
 * tap animation plays and the plant sound is triggered.
 */
using System.Drawing;

using TK421;
using Millipede.Core;

namespace App4.Core
{
	public class Plant : WaitingRoomItem
	{
		int TapFrame;

		public Plant(DisplayObject displayObject) : base (displayObject)
		{
			var animatedDO = DisplayObject as AnimatedDisplayObject;

			animatedDO.GotoAndStop("still");
			// The frame where HandleTouchDown parks the clip. Once the tap animation is playing,
			// the frame moves on, so the sound fires only once per touch.
			TapFrame = animatedDO.TemplateClip.Labels["tap"].FirstFrame;
		}

		public override void HandleTouchDown(PointF touchPosition)
		{
			(DisplayObject as AnimatedDisplayObject).GotoAndStop("tap");
			base.HandleTouchDown(touchPosition);
		}

		public override void HandleTouchMove(PointF touchPosition)
		{
			// Only a move that leaves the plant's hit area releases the tap early.
			if (!HitTest(touchPosition)) {
				var animatedDO = DisplayObject as AnimatedDisplayObject;
				if (animatedDO.CurrentFrame == TapFrame) {
					animatedDO.GotoAndPlay("tap");
					if (OnSoundTriggered != null) {
						OnSoundTriggered(this, "waitingroom.plant");
					}
				}
			}
			base.HandleTouchMove(touchPosition);
		}
		
		public override void HandleTouchUp(PointF touchPosition)
		{
			var animatedDO = DisplayObject as AnimatedDisplayObject;
			if (animatedDO.CurrentFrame == TapFrame) {
				animatedDO.GotoAndPlay("tap");
				if (OnSoundTriggered != null) {
					OnSoundTriggered(this, "waitingroom.plant");
				}
			}
			base.HandleTouchUp(touchPosition);
		}
	}
}
