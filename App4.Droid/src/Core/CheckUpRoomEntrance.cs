/*
 * Marks a waiting room item as the check-up room entrance, adding nothing to the base behaviour.
 */
using TK421;

namespace App4.Core  {
	public class CheckUpRoomEntrance : WaitingRoomItem {
		public CheckUpRoomEntrance(DisplayObject displayObject) : base(displayObject) {
		}
	}
}
