using System.Collections.Generic;
using System.Drawing;

using TK421;

using Millipede.Core;

namespace App4.Core
{
    /// <summary>
    /// Moves display objects along a shared path of points, speeding up each update and turning
    /// towards the travel direction by at most RotationalSpeed per update.
    /// </summary>
    public class StomachExitAnimationManager
    {
        private class Animation
        {
            public DisplayObject DisplayObject;
            public int NextPointIndex;
            public float Speed;

            public Animation(DisplayObject displayObject, int nextPointIndex, float speed)
            {
                DisplayObject = displayObject;
                NextPointIndex = nextPointIndex;
                Speed = speed;
            }

        }

        public PointF[] Path { get; private set; } // The path of the animation.
        public float StartSpeed { get; set; } // The start speed each object begins with.
        public float Force { get; set; } // The amount of acceleration applied to the speed each update.
        public float RotationalSpeed { get; set; } // The amount of speed the object rotates each update.
        public bool Animating { get; private set; } // True while the animation is active.

        private List<Animation> Animations;

        public StomachExitAnimationManager(PointF[] path, float startSpeed, float force, float rotationalSpeed)
        {
            Path = path;
            StartSpeed = startSpeed;
            Force = force;
            RotationalSpeed = rotationalSpeed;
            Animating = false;
            Animations = new List<Animation>();
        }

        public void Animate(DisplayObject displayObject)
        {
            // Each object joins the path at the point nearest to where it currently is, so it can
            // start partway along.
            int pointIndex = ClosestPointIndex(displayObject.Position);
            Animations.Add(new Animation(displayObject, pointIndex, StartSpeed));
            Animating = true;
        }

        public void Update()
        {
            int i = 0;
            while (i < Animations.Count) // Update all animations tracked by the StomachExitAnimationManager.
            {
                if (UpdateAnimation(Animations[i])) // Update each animation and remove it when its return value is true.
                    Animations.RemoveAt(i);
                else
                    i++;
            }
            Animating = Animations.Count > 0; // The animation is considered finished when no animations are tracked.
        }

        /// <summary>
        /// Advances one animation by its current speed and returns true once it has reached the
        /// last path point.
        /// </summary>
        private bool UpdateAnimation(Animation animation)
        {

            bool atEnd = false;
            float mag = animation.Speed;
            PointF next = Path[animation.NextPointIndex];
            PointF last = animation.DisplayObject.Position;
            PointF dir = MilliMath.Subtract(next,last);
            float dirMag = MilliMath.Length(dir);

            // Leftover distance carries over into later segments, so a fast object can pass
            // several points in one update; for example, speed 10 with segments of 4 and 3 ends 3
            // units into the third segment.
            while (mag > dirMag) // Move to next if mag carries us through.
            {
                if (animation.NextPointIndex == Path.Length-1)
                {
                    atEnd = true;
                    // On the last segment the move is capped at the distance to the final point,
                    // so the object stops exactly on it.
                    mag = dirMag;
                    break;
                }
                else
                {
                    mag -= dirMag;
                    last = next;
                    next = Path[++animation.NextPointIndex];
                    dir = MilliMath.Subtract(next, last);
                    dirMag = MilliMath.Length(dir);
                }
            }

            PointF pos = MilliMath.Multiply(MilliMath.Normalised(dir),mag);
            float rot = (float)System.Math.Atan2(dir.Y,dir.X);
            rot = animation.DisplayObject.Rotation + (float)System.Math.IEEERemainder(rot - animation.DisplayObject.Rotation, 2 * System.Math.PI);

            float minRot = animation.DisplayObject.Rotation - RotationalSpeed;
            float maxRot = animation.DisplayObject.Rotation + RotationalSpeed;

            animation.DisplayObject.Position = MilliMath.Add(last,pos);
            // The clamp limits turning to RotationalSpeed per update, so a sharp corner is turned
            // over several updates instead of in a single jump.
            animation.DisplayObject.Rotation = MilliMath.Clamp(rot,minRot,maxRot);
            animation.Speed += Force;

            return atEnd;

        }

        /// <summary>
        /// Compares squared distances, which gives the same nearest point without a square root.
        /// Returns -1 if the path is empty.
        /// </summary>
        private int ClosestPointIndex(PointF target)
        {

            int shortestPointIndex = -1;
            float shortestPointDistance = float.MaxValue;

            for (int i = 0; i < Path.Length; i++) // Check the distance of every point against the shortest distance so far.
            {
                float pointDist = MilliMath.LengthSquared(MilliMath.Subtract(target, Path[i]));
                if (pointDist < shortestPointDistance)
                {
                    shortestPointDistance = pointDist;
                    shortestPointIndex = i;
                }
            }

            return shortestPointIndex;

        }

    }

}
