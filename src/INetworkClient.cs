/// <summary>
/// Contract for reporting a player's death, with its game-over type and red flag, and a directional
/// action passed as an int.
/// </summary>
public interface INetworkClient
{
    void PlayerDied(TypeGameOver type, bool isRed);
    void PlayerAction(int direction);
}
