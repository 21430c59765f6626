/*
 * Where a check-up item is; None is declared last, so the default value is Docked.
 */
namespace App4.Core
{
    public enum CheckUpItemState
    {
        Docked,
        Dragging,
        Active,
        ReturningToDock,
        None
    }
}
