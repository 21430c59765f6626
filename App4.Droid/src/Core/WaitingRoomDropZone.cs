/*
 * Rectangular drop target for the waiting room. HitTest accepts a point only while Enabled is true
 * and the point lies inside Bounds. The zone keeps a duplicate-free list of attached display
 * objects, so HasDisplayObject can tell whether an object belongs to it, either attached or as its
 * own display object. Dispose drops the list and the drop callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Millipede.Core;
using TK421;

namespace App4.Core
{
	public class WaitingRoomDropZone
	{
		public RectangleF Bounds;
		public DisplayObject DisplayObject;
		public bool Enabled;
		public bool Occupied;
		public WaitingRoomDropAction OnDrop;

		private List<DisplayObject>	AttachedDisplayObjects;

		public WaitingRoomDropZone(RectangleF rect, DisplayObject displayObject, WaitingRoomDropAction onDrop)
		{
			Bounds = rect;
			DisplayObject = displayObject;
			AttachedDisplayObjects = new List<DisplayObject>();
			Enabled = true;
			OnDrop = onDrop;
		}
		
		public bool HitTest(PointF point)
		{
			return Enabled && Bounds.Contains(point);
		}

		public void AttachDisplayObject(DisplayObject displayObject)
		{
			// The check keeps each object in the list once, so a single Remove detaches it fully.
			if (!AttachedDisplayObjects.Contains(displayObject))
			{
				AttachedDisplayObjects.Add(displayObject);
			}
		}

		public void RemoveDisplayObject(DisplayObject displayObject)
		{
			AttachedDisplayObjects.Remove(displayObject);
		}
		
		public bool HasDisplayObject(DisplayObject displayObject)
		{
			foreach (DisplayObject d in AttachedDisplayObjects)
			{
				if (displayObject == d)
				{
					return true;
				}
			}
			// The zone's own display object also counts as belonging to it.
			return displayObject == DisplayObject;
		}
		
		public void Dispose()
		{
			AttachedDisplayObjects = null;
			OnDrop = null;
		}
	}
}
