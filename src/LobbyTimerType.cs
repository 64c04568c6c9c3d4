/// <summary>
/// Lobby timer type.
/// </summary>
public enum LobbyTimerType
{
	/// <summary>
	/// Implicit values are SearchGame 0, KickTimer 1 and CreatingGame 2; OnLobbyTimer receives one
	/// of them.
	/// </summary>
	SearchGame,
	KickTimer,
	CreatingGame,
}


/// <summary>
/// Lobby time event handler.
/// </summary>
public delegate void OnLobbyTimer(LobbyTimerType type);
