// Stand-in for Millipede.Core's geometry: polygons, circles and waypoint pathfinding.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TK421;

namespace Millipede.Core
{
	/// <summary>Points placed at (X, Y) and turned by Rotation (degrees).</summary>
	public class Polygon
	{
		readonly PointF[] points;
		public float X, Y, Rotation;

		public Polygon(PointF[] points) : this(0, 0, points) { }

		public Polygon(float x, float y, PointF[] points)
		{
			X = x;
			Y = y;
			this.points = points;
		}

		public IEnumerable<PointF> WorldPoints =>
			points.Select(p => p.Rotate((float)MilliMath.Radians(Rotation), PointF.Empty).Add(new PointF(X, Y)));

		public bool Contains(PointF point)
		{
			var world = WorldPoints.ToArray();
			bool inside = false;
			for (int i = 0, j = world.Length - 1; i < world.Length; j = i++)
				if ((world[i].Y > point.Y) != (world[j].Y > point.Y) &&
					point.X < (world[j].X - world[i].X) * (point.Y - world[i].Y) / (world[j].Y - world[i].Y) + world[i].X)
					inside = !inside;
			return inside;
		}

		/// <summary>The nearest point on the outline.</summary>
		public PointF Project(PointF point)
		{
			var world = WorldPoints.ToArray();
			PointF best = point;
			float bestDistance = float.MaxValue;
			for (int i = 0, j = world.Length - 1; i < world.Length; j = i++)
			{
				var edge = world[i].Subtract(world[j]);
				float lengthSquared = edge.LengthSquared();
				float t = lengthSquared == 0 ? 0 : MilliMath.Clamp(
					((point.X - world[j].X) * edge.X + (point.Y - world[j].Y) * edge.Y) / lengthSquared, 0, 1);
				var candidate = world[j].Add(edge.Multiply(t));
				float distance = candidate.Subtract(point).LengthSquared();
				if (distance < bestDistance)
				{
					bestDistance = distance;
					best = candidate;
				}
			}
			return best;
		}
	}

	public class Circle
	{
		public float X, Y, Radius;

		public Circle(float x, float y, float radius)
		{
			X = x;
			Y = y;
			Radius = radius;
		}
	}

	/// <summary>
	/// Paths over the layout's waypoints. The stand-in has no obstacle map: a path is the straight line to the
	/// goal, split into steps of pixelsPerPath, and a goal that was disabled (taken) has no path.
	/// </summary>
	public class Pathfinding
	{
		readonly HashSet<PointF> disabled = new HashSet<PointF>();
		readonly float pixelsPerPath;

		public Pathfinding(List<DisplayObject> nodes, float pixelsPerSegment, float pixelsPerPath, float recursionAccuracy, bool usePolynomialSpeedControl)
		{
			this.pixelsPerPath = pixelsPerPath;
		}

		public void Enable(PointF point) => disabled.Remove(point);

		public void Disable(PointF point) => disabled.Add(point);

		public List<PointF> FindPath(PointF from, PointF to)
		{
			if (disabled.Contains(to))
				return null;
			var path = new List<PointF>();
			int steps = Math.Max(1, (int)Math.Ceiling(to.Subtract(from).Length() / pixelsPerPath));
			for (int i = 1; i < steps; i++)
				path.Add(from.Add(to.Subtract(from).Multiply((float)i / steps)));
			path.Add(to);
			return path;
		}
	}
}
