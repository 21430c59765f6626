/*
 * Keeps the outlines of a set of shapes so that bandaids can be placed on them, hit-tested against
 * them and popped off them again. The constructor reads each child group's vertex positions and
 * rotations into polygons and a rotation table, then discards the children. Points come in from
 * the parent's coordinate space, and each public method converts them into this layer's local
 * space before testing. Removed bandaids are handed back to the parent. Their pop animations are
 * queued in RemovedBandaids, so Update must be called each frame to start delayed pops and forget
 * finished ones.
 */
using TK421;
using System;
using System.Drawing;
using System.Collections.Generic;
using Millipede.Core;

namespace App4.Core  {
	public class BandaidLayer {
		/// <summary>
		/// Hit and reattach margin in local units; it is compared squared, so 30 becomes 900.
		/// </summary>
		const float Padding = 30;

		public DisplayObject DisplayObject;
		public DisplayObject ParentDisplayObject;
		List<Polygon> Polygons;
		/// <summary>
		/// Maps every vertex position to its rotation, and RotationForPoint blends these rotations.
		/// A position repeated across children makes Dictionary.Add throw in the constructor.
		/// </summary>
		Dictionary<PointF, float> Rotations;

		List<AnimatedDisplayObject> BandaidAnimations;

		/// <summary>
		/// Pops still in progress. An entry with Delay 0 only waits for its animation to stop,
		/// while one with a positive Delay still has to start.
		/// </summary>
		List<RemovedBandaid> RemovedBandaids;
		struct RemovedBandaid {
			public AnimatedDisplayObject Animation;
			public string AnimationName;
			public int Delay;
		}

		public BandaidLayer(DisplayObject displayObject, DisplayObject parentDisplayObject) {
			DisplayObject = displayObject;
			ParentDisplayObject = parentDisplayObject;
			Polygons = new List<Polygon>();
			Rotations = new Dictionary<PointF, float>();
			BandaidAnimations = new List<AnimatedDisplayObject>();
			RemovedBandaids = new List<RemovedBandaid>();
			
			//Do one pass through to get polygons
			foreach (DisplayObject body in DisplayObject) {
				// Each child of a body becomes one vertex, so the polygon's vertex order follows
				// the child order.
				PointF[] points = new PointF[body.Children.Count];
				for (int i = 0; i < body.Children.Count; i++) {
					DisplayObject img = body.Children[i];
					points[i] = img.Position;
					Rotations.Add(img.Position, img.Rotation);
				}
				Polygon poly = new Polygon(points);
				Polygons.Add(poly);
			}
			
			//Remove all children. We're only keeping the polygons from this.
			DisplayObject.RemoveAllChildren();
		}

		public bool HitTest(PointF point) {
			// The caller passes parent-local coordinates, which are taken to global and then to
			// this layer's local space, where the polygons live.
			point = ParentDisplayObject.LocalToGlobal(point);
			point = DisplayObject.GlobalToLocal(point);
			
			float paddingSq = Padding * Padding;
			
			foreach (Polygon poly in Polygons) {
				if (poly.Contains(point)) {
					return true;
				}

				// When the point lies outside the polygon, it still counts as a hit if it is
				// within Padding of the point that Project returns.
				PointF projectedPoint = poly.Project(point);
        		float dist = MilliMath.LengthSquared(MilliMath.Subtract(point, projectedPoint));
				if (dist <= paddingSq) {
					return true;
				}
			}
			
			return false;
		}
		public void AddBandaid(AnimatedDisplayObject bandaidAnimation, PointF position) {
			position = ParentDisplayObject.LocalToGlobal(position);
			position = DisplayObject.GlobalToLocal(position);
			
			//The point we want to correct, and calculate the rotation against.
			PointF rotationPoint = position;
			
			//Correct the position so that it falls within a polygon.
			float minDist = float.MaxValue;
			// The position is kept as is if any polygon contains it. Otherwise it snaps to the
			// projection nearest to it across all polygons.
			foreach (Polygon body in Polygons) {
				if (body.Contains(position)) {
					rotationPoint = position;
					minDist = 0;
					break;
				}
				PointF probablePoint = body.Project(position);
        		float dist = MilliMath.LengthSquared(MilliMath.Subtract(position, probablePoint));
				if (dist < minDist) {
					rotationPoint = probablePoint;
					minDist = dist;
				}
			}
			
			bandaidAnimation.Position = rotationPoint;
			bandaidAnimation.Rotation = RotationForPoint(rotationPoint);
			bandaidAnimation.Scale = 0.5f;
			DisplayObject.AddChild(bandaidAnimation);
			BandaidAnimations.Add(bandaidAnimation);
		}
		
		//Returns a bandaid if removed, and null otherwise
		public AnimatedDisplayObject RemoveBandaid(PointF position, bool animateAndRemove = true) {
			position = ParentDisplayObject.LocalToGlobal(position);
			position = DisplayObject.GlobalToLocal(position);
			
			float distanceSq = 30 * 30;
			// The loop scans backward, so the most recently added bandaid within 30 units wins and
			// Splice can remove it by index safely.
			for (int i = BandaidAnimations.Count-1; i > -1; i--) {
				var offset = MilliMath.Subtract(position, BandaidAnimations[i].Position);
				if (MilliMath.LengthSquared(offset) <= distanceSq) {
					AnimatedDisplayObject removed = BandaidAnimations.Splice(i);
					// The position is converted back into the parent's space, so the bandaid stays
					// in place visually after it is reparented.
					removed.Position = DisplayObject.LocalToGlobal(removed.Position);
					removed.Position = ParentDisplayObject.GlobalToLocal(removed.Position);
					if (animateAndRemove) {
						string[] animations = {"pop1", "pop2", "pop3"};
						string animation = animations[MilliMath.RandomInt(animations.Length)];
						removed.GotoAndPlay(animation, false);
						// The pop starts immediately, so the entry keeps Delay 0 and Update just
						// drops it once playback stops.
						RemovedBandaids.Add(new RemovedBandaid() {
							Animation = removed
						});
					}
					ParentDisplayObject.AddChild(removed);
					return removed;
				}
			}
			return null;
		}

		//Returns a bandaids if removed, and empty list otherwise
		public List<AnimatedDisplayObject> RemoveAllBandaids(bool animateAndRemove = true) {
			string[] animations = {"pop1", "pop2", "pop3"};
			
			float delay = 1;
			// Pops are staggered across roughly 10 Update ticks, with a step of at least 0.25. For
			// example, 4 bandaids give delays 1, 3.5, 6 and 8.5, which truncate to 1, 3, 6 and 8.
			// With no bandaids the division yields infinity, but the loop never runs.
			float increment = Math.Max(10.0f / BandaidAnimations.Count, 0.25f);
			List<AnimatedDisplayObject> output = new List<AnimatedDisplayObject>();
			
			for (int i = BandaidAnimations.Count-1; i >= 0; i--) {
				AnimatedDisplayObject removed = BandaidAnimations.Splice(i);
				removed.Position = DisplayObject.LocalToGlobal(removed.Position);
				removed.Position = ParentDisplayObject.GlobalToLocal(removed.Position);
				if (animateAndRemove) {
					string animation = animations[MilliMath.RandomInt(animations.Length)];
					RemovedBandaids.Add(new RemovedBandaid() {
						Animation = removed,
						AnimationName = animation,
						Delay = (int) delay
					});
					delay += increment;
				}
				ParentDisplayObject.AddChild(removed);
				// Inserting at the front undoes the backward scan, so the output keeps the
				// original adding order.
				output.Insert(0, removed);
			}
			
			BandaidAnimations = new List<AnimatedDisplayObject>();
			return output;
		}

		/// <summary>
		/// Keeps the three nearest vertices in sorted insertion lists capped at three. It then
		/// returns their rotations weighted by each squared distance over the sum of the three
		/// squared distances.
		/// </summary>
		float RotationForPoint(PointF point) {
			var closestPoints = new List<float>() {float.MaxValue, float.MaxValue, float.MaxValue};
			var rotations = new List<float>() {0, 0, 0};
			float totalDistSq = 0;
			foreach (PointF pt in Rotations.Keys) {
				var offset = MilliMath.Subtract(point, pt);
				float distSq = MilliMath.LengthSquared(offset);
				for (int i = 0; i < 3; i++) {
					if (distSq < closestPoints[i]) {
						rotations.Insert(i, Rotations[pt]);
						closestPoints.Insert(i, distSq);
						totalDistSq += distSq;
						// The value pushed out of fourth place is subtracted from the running
						// total, unless it is still the float.MaxValue placeholder.
						float dropped = closestPoints.Splice(3);
						if (dropped != float.MaxValue) {
							totalDistSq -= dropped;
						}
						rotations.Splice(3);
						break;
					}
				}
			}
			float metric = 0;
			for (int i = 0; i < 3; i++) {
				metric += rotations[i] * closestPoints[i] / totalDistSq;
			}
			return metric;
		}
		
		public void Update() {
			int i = 0;
			while (i < RemovedBandaids.Count) {
				// RemovedBandaid is a struct, so the decremented copy has to be written back at
				// index i.
				RemovedBandaid removedBandaid = RemovedBandaids[i];
				if (removedBandaid.Delay > 0) {
					// The named pop starts on the tick that the delay reaches zero. After that,
					// the entry waits for Playing to turn false.
					if (--removedBandaid.Delay == 0) {
						removedBandaid.Animation.GotoAndPlay(removedBandaid.AnimationName, false);
					}
					RemovedBandaids[i] = removedBandaid;
				} else {
					if (removedBandaid.Animation.Playing == false) {
						RemovedBandaids.RemoveAt(i);
						// Skipping i++ here means the item that shifted into slot i is checked
						// next.
						continue;
					}
				}
				i++;
			}
		}

		public bool IsEmpty() {
			return BandaidAnimations.Count == 0;
		}
	}
}
