/*
 * Wraps a display object as a touchable waiting-room item. Its virtual handle methods forward
 * touch events to optional callbacks, and subclasses can override hit testing and handling.
 * Dispose removes the object from its parent and clears the touch callbacks.
 */
using System;
using System.Drawing;
using TK421;

namespace App4.Core
{
	public class WaitingRoomItem
	{
		public Action<WaitingRoomItem> OnTouchDown;
		public Action<WaitingRoomItem> OnTouchMove;
		public Action<WaitingRoomItem> OnTouchUp;

		public Action<WaitingRoomItem, string> OnSoundTriggered;

		public DisplayObject DisplayObject;
		
		public WaitingRoomItem(DisplayObject displayObject)
		{
			DisplayObject = displayObject;
		}
		
		public virtual bool HitTest(PointF point)
		{
			// Bounds are taken in the parent's coordinate space, so the point must be given in
			// that space.
			return DisplayObject.GetBounds(DisplayObject.Parent).Contains(point);
		}

		public virtual void HandleTouchDown(PointF touchPosition)
		{
			// A callback left null means the event is ignored.
			if (OnTouchDown != null)
			{
				OnTouchDown(this);
			}
		}

		public virtual void HandleTouchMove(PointF touchPosition)
		{
			if (OnTouchMove != null)
			{
				OnTouchMove(this);
			}
		}

		public virtual void HandleTouchUp(PointF touchPosition)
		{
			if (OnTouchUp != null)
			{
				OnTouchUp(this);
			}
		}

		public virtual void Dispose()
		{
			// The null check lets Dispose run more than once without error.
			if (DisplayObject != null)
			{
				DisplayObject.RemoveFromParent();
				DisplayObject = null;
			}

			OnTouchDown = null;
			OnTouchMove = null;
			OnTouchUp = null;
		}
	}
}
