/*
 * Identifies the minigames; None is declared last, so the default value is BeeStings.
 */
namespace App4.Core
{
    public enum MinigameId
    {
        BeeStings,
        SnakeTangle,
        StomachAche,
        None
    }
}
