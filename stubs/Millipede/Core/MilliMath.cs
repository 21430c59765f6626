// Stand-in for Millipede.Core's maths helpers: MilliMath, list extensions and easing curves.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Millipede.Core
{
	public static class MilliMath
	{
		static readonly Random random = new Random();

		/// <summary>0 to max - 1.</summary>
		public static int RandomInt(int max) => random.Next(max);

		/// <summary>min to max - 1.</summary>
		public static int RandomInt(int min, int max) => random.Next(min, max);

		public static bool OneChanceIn(int n) => random.Next(n) == 0;

		public static PointF Add(this PointF a, PointF b) => new PointF(a.X + b.X, a.Y + b.Y);
		public static PointF Subtract(this PointF a, PointF b) => new PointF(a.X - b.X, a.Y - b.Y);
		public static PointF Multiply(this PointF a, float s) => new PointF(a.X * s, a.Y * s);
		public static float LengthSquared(this PointF a) => a.X * a.X + a.Y * a.Y;
		public static float Length(this PointF a) => (float)Math.Sqrt(a.LengthSquared());

		public static PointF Normalised(this PointF a)
		{
			float length = a.Length();
			return length == 0 ? a : a.Multiply(1 / length);
		}

		/// <summary>Turns p by angle (radians) about origin.</summary>
		public static PointF Rotate(this PointF p, float angle, PointF origin)
		{
			float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
			var d = p.Subtract(origin);
			return new PointF(origin.X + d.X * cos - d.Y * sin, origin.Y + d.X * sin + d.Y * cos);
		}

		public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
		public static double Degrees(double radians) => radians * 180 / Math.PI;
		public static double Radians(double degrees) => degrees * Math.PI / 180;

		public static PointF Center(this RectangleF r) => new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);

		public static RectangleF ExpandFromCenter(this RectangleF r, float amount) =>
			new RectangleF(r.X - amount, r.Y - amount, r.Width + amount * 2, r.Height + amount * 2);

		public static T Splice<T>(this List<T> list, int index)
		{
			var item = list[index];
			list.RemoveAt(index);
			return item;
		}

		public static T SpliceAny<T>(this List<T> list) => list.Splice(RandomInt(list.Count));

		public static void Shuffle<T>(this List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = RandomInt(i + 1);
				(list[i], list[j]) = (list[j], list[i]);
			}
		}
	}

	/// <summary>Easing curves as one value per frame, running from near 0 to exactly 1.</summary>
	public static class EasingFuncs
	{
		static float[] Curve(int frames, Func<double, double> f)
		{
			var values = new float[frames];
			for (int i = 0; i < frames; i++)
				values[i] = (float)f((i + 1.0) / frames);
			return values;
		}

		public static float[] SinEaseIn(this int frames) => Curve(frames, t => 1 - Math.Cos(t * Math.PI / 2));

		public static float[] CubicEaseOut(this int frames) => Curve(frames, t => 1 - Math.Pow(1 - t, 3));

		public static float[] ElasticEaseOut(this int frames) =>
			Curve(frames, t => t >= 1 ? 1 : Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);

		public static float[] BounceEaseOut(this int frames) => Curve(frames, t =>
		{
			const double n = 7.5625, d = 2.75;
			if (t < 1 / d) return n * t * t;
			if (t < 2 / d) return n * (t -= 1.5 / d) * t + 0.75;
			if (t < 2.5 / d) return n * (t -= 2.25 / d) * t + 0.9375;
			return n * (t -= 2.625 / d) * t + 0.984375;
		});
	}
}
