/*
 * Declares a void callback that takes the PlayerID it concerns.
 */
namespace TeamUtility.IO
{
    public delegate void RemoteUpdateDelegate(PlayerID playerID);
}
