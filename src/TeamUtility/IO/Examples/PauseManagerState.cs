/*
 * Four states for a pause manager: pausing, unpausing, idle and paused.
 */
namespace TeamUtility.IO.Examples
{
    public enum PauseManagerState
    {
        Pausing,
        UnPausing,
        Idle,
        Paused
    }
}
