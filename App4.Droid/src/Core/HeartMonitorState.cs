/*
 * Whether the heart monitor is visible; Hidden is the default zero value.
 */
namespace App4.Core
{
    public enum HeartMonitorState
    {
        Hidden,
        Shown,
    }
}
