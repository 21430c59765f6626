/*
 * Pairs a display object with a collision polygon built from the positions of the children of its
 * hidden "polygon_layer". Setting Position or Rotation updates the display object and the polygon
 * together. Rotation is stored in the display object's units and passed to the polygon through
 * MilliMath.Degrees.
 */
using System.Collections.Generic;
using System.Drawing;

using TK421;

using Millipede.Core;

namespace App4.Core
{
    public class StomachItem
    {

        public DisplayObject DisplayObject { get; private set; }
        public Polygon Polygon { get; private set; }

        private PointF position;
        public PointF Position
        {

            get { return position; }
            set
            {
                position = value;
                DisplayObject.Position = position;
                Polygon.X = position.X;
                Polygon.Y = position.Y;
            }
        }

        private float rotation;
        public float Rotation
        {

            get { return rotation; }
            set
            {
                rotation = value;
                DisplayObject.Rotation = rotation;
                Polygon.Rotation = (float)MilliMath.Degrees(rotation);
            }

        }

        public StomachItem(DisplayObject displayObject)
        {

            DisplayObject = displayObject;
            // Writes the backing field directly because the setter would touch Polygon, which does
            // not exist yet.
            position = DisplayObject.Position;

            DisplayObject pathLayer = DisplayObject["polygon_layer"];
            pathLayer.Visible = false;

            List<DisplayObject> pathObjects = pathLayer.Children;
            PointF[] path = new PointF[pathObjects.Count];
            for (int i = 0; i < pathObjects.Count; i++) // Store the position of each element of the 'polygon_layer' as a point of the polygon.
                path[i] = pathObjects[i].Position;

            // Polygon starts at the display object's current position and rotation, so both begin
            // aligned.
            Polygon = new Polygon(DisplayObject.X, DisplayObject.Y, path);
            Polygon.Rotation = (float)MilliMath.Degrees(DisplayObject.Rotation);

        }

    }

}
