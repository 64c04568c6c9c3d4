/// <summary>
/// Player state. He can be not ready as well as ready
/// </summary>
public enum PlayerState
{
    /// <summary>
    /// NotReady is 0, so an unset PlayerState defaults to not ready.
    /// </summary>
    NotReady,
    Ready
}
