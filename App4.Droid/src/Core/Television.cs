/*
 * Runs a television with five channel buttons. HitTest picks the button whose enlarged rectangle
 * contains the touch, with the nearest centre winning, and records it only when it differs from
 * the current one. HandleTouchDown then updates the button states and switches the screen to the
 * matching channel loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using TK421;
using Millipede.Core;

namespace App4.Core
{
	public class Television : WaitingRoomItem
	{
		public List<AnimatedDisplayObject> ButtonAnimations;
		public AnimatedDisplayObject ScreenAnimation;

		List<RectangleF> ButtonRects;

		int HitButtonIndex;

		public Television(DisplayObject displayObject) : base (displayObject)
		{
			ButtonAnimations = new List<AnimatedDisplayObject>() {
				displayObject["button_1"] as AnimatedDisplayObject,
				displayObject["button_2"] as AnimatedDisplayObject,
				displayObject["button_3"] as AnimatedDisplayObject,
				displayObject["button_4"] as AnimatedDisplayObject,
				displayObject["button_5"] as AnimatedDisplayObject
			};
			
			ScreenAnimation = displayObject["screen"] as AnimatedDisplayObject;
			ScreenAnimation.GotoAndStop("channelBlank");
			
			ButtonRects = new List<RectangleF>();
			for (int i=0; i<ButtonAnimations.Count; i++) {
				ButtonRects.Add(ButtonAnimations[i].GetBounds(DisplayObject.Parent).ExpandFromCenter(10.0f));
			}

			// The starting channel comes from MilliMath.RandomInt(1, Count), and the two calls
			// below show it straight away.
			HitButtonIndex = MilliMath.RandomInt(1, ButtonAnimations.Count);

			UpdateButtons();
			UpdateChannel();
		}

		public override bool HitTest(PointF point)
		{
			int bestIndex = -1;
			float bestLength = float.MaxValue;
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
			// Returning false for the button already selected means HandleTouchDown runs only when
			// the channel actually changes.
			if (bestIndex > -1 && bestIndex != HitButtonIndex) {
				HitButtonIndex = bestIndex;
				return true;
			}
			return false;
		}

		public override void HandleTouchDown(PointF touchPosition)
		{
			UpdateButtons();
			UpdateChannel();

			base.HandleTouchDown(touchPosition);
		}

		void UpdateButtons()
		{
			for (int i=0; i<ButtonAnimations.Count; i++) {
				ButtonAnimations[i].GotoAndStop(i == HitButtonIndex ? "down" : "up");
			}
		}
		
		void UpdateChannel()
		{
			var currentChannel = ChannelNameForButtonIndex(HitButtonIndex);
			// The check avoids restarting a channel loop that is already showing.
			if (ScreenAnimation.CurrentLabel != currentChannel) {
				ScreenAnimation.GotoAndPlay(currentChannel, true);
			}
		}
		
		string ChannelNameForButtonIndex(int buttonIndex)
		{
			switch (buttonIndex) {
				case 0 : return "channelA";
				case 1 : return "channelB";
				case 2 : return "channelC";
				case 3 : return "channelD";
				case 4 : return "channelE";
				// Any index outside 0–4 falls back to the blank screen label.
				default : return "channelBlank";
			}
		}
	}
}
