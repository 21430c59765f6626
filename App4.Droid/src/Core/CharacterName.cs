/*
 * The four named characters, numbered 0 to 3 in declaration order.
 */
namespace App4.Core
{
    public enum CharacterName
    {
        Loopy,
        Boffo,
        Dumbbell,
        Madcap
    }
}
