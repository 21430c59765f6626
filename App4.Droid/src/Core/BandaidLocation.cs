/*
 * Tracks one spot where bandaids can be stuck: a hidden guide display object marks the spot, and
 * the list holds the bandaid objects placed there, in the order they were applied. ApplyBandaid
 * moves a bandaid from its current parent into the guide's parent through global coordinates,
 * keeps it within 3 units of the guide, copies the guide's rotation and shrinks it. RemoveBandaid
 * drops it from the list and, by default, detaches it and resets its transform.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Millipede.Core;

using TK421;

namespace App4.Core
{
    public class BandaidLocation
    {
        public DisplayObject GuideDisplayObject;
        public List<DisplayObject> BandaidDisplayObjects;

        public BandaidLocation (DisplayObject guideDisplayObject)
        {
            GuideDisplayObject = guideDisplayObject;
            // The guide is never shown; only its position, rotation and parent are read.
            GuideDisplayObject.Visible = false;
            BandaidDisplayObjects = new List<DisplayObject> ();
        }

        public PointF PositionInLayer (DisplayObject layer)
        {
            return BandaidPositionInLayer (GuideDisplayObject, layer);
        }

        /// <summary>
        /// Goes through global space, so this works when the bandaid and the layer sit under
        /// different parents; the bandaid must already have a parent.
        /// </summary>
        public PointF BandaidPositionInLayer (DisplayObject bandaidDisplayObject, DisplayObject layer)
        {
            var position = bandaidDisplayObject.Parent.LocalToGlobal (bandaidDisplayObject.Position);
            return layer.GlobalToLocal (position);
        }

        public Boolean HasBandaids ()
        {
            return BandaidDisplayObjects.Count > 0;
        }

        public void ApplyBandaid (DisplayObject bandaidDisplayObject)
        {
            var bandaidPosition = bandaidDisplayObject.Parent.LocalToGlobal (bandaidDisplayObject.Position);
            // This is the drop point relative to the guide, in the guide's parent space. The new
            // parent is not assigned until later in this method.
            var offset = GuideDisplayObject.Parent.GlobalToLocal (bandaidPosition).Subtract (GuideDisplayObject.Position);
            var maxOffset = 3;
            // For example, an offset of (6, 8) has length 10, so it becomes (0.6, 0.8) * 3 = (1.8,
            // 2.4).
            if (offset.Length () > maxOffset)
                offset = offset.Normalised ().Multiply (maxOffset);
            bandaidDisplayObject.Position = GuideDisplayObject.Position.Add (offset);
            bandaidDisplayObject.Rotation = GuideDisplayObject.Rotation;
            bandaidDisplayObject.Scale = 0.4f;
            // The position above is in the guide parent's local space, so it only lands correctly
            // once the bandaid is added to that parent.
            GuideDisplayObject.Parent.AddChild (bandaidDisplayObject);
            BandaidDisplayObjects.Add (bandaidDisplayObject);
        }

        /// <summary>
        /// Returns null if the object is not in this location's list. With removeAndReset false,
        /// the bandaid stays attached with scale 0.4 and the guide's rotation.
        /// </summary>
        public DisplayObject RemoveBandaid (DisplayObject bandaidDisplayObject, Boolean removeAndReset = true)
        {
            var index = BandaidDisplayObjects.IndexOf (bandaidDisplayObject);
            if (index > -1) {
                BandaidDisplayObjects.RemoveAt (index);
                if (removeAndReset) {
                    bandaidDisplayObject.RemoveFromParent ();
                    bandaidDisplayObject.Rotation = 0;
                    bandaidDisplayObject.Scale = 1f;
                }
                return bandaidDisplayObject;
            }
            return null;
        }

        public DisplayObject LastBandaid ()
        {
            // Returns null when the list is empty.
            if (BandaidDisplayObjects.Count > 0)
                return BandaidDisplayObjects [BandaidDisplayObjects.Count - 1];
            return null;
        }
    }
}
