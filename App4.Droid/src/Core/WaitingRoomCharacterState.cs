/*
 * Waiting-room character states; the default value is Entering, since None is declared last.
 */
namespace App4.Core
{
    public enum WaitingRoomCharacterState
    {
        Entering,
        Walking,
        Idle,
        Touched,
        Dragging,
        Falling,
        Sitting,
        Weighing,
        Measuring,
        None
    }
}
