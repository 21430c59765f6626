/*
 * Stages of a character's visit, from None through three chair seats to Leaving.
 */
namespace App4.Core
{
    public enum CharacterState
    {
        None,
        Entering,
        Idle,
        Weighing,
        Measuring,
        SittingInChair1,
        SittingInChair2,
        SittingInChair3,
        InForCheckUp,
        Leaving
    }
}
