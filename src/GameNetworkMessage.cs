/// <summary>
/// Kinds of network message, numbered from Connect at 0 to Ping at 6.
/// </summary>
public enum GameNetworkMessage
{
    Connect,
    StartGame,
    PlayerAction,
    PlayerFail,
    PlayerForceFail,
    EndGame,
    Ping
}
