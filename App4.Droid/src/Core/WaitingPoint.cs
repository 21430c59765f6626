/*
 * A named spot with a position and a flag marking whether it is taken.
 */
using System.Drawing;

namespace App4.Core  {
	public class WaitingPoint {
		public string Name;
		public PointF Position;
		public bool Occupied;

		public WaitingPoint(string name, PointF position, bool occupied = false) {
			Name = name;
			Position = position;
			Occupied = occupied;
		}
	}
}
