/*
 * What a character in the check-up is doing; Idle is the default value.
 */
namespace App4.Core
{
    public enum CheckUpCharacterState
    {
        Idle,
        Tapped,
        CheckingThroat,
        CheckingTemperature,
        CheckingBloodPressure
    }
}
