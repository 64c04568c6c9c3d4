/// <summary>
/// Перечисление ключей данные лобби
/// </summary>
public enum LobbyDataKey {
	/// <summary>
	/// Values run from 0 to 3 in declaration order, SteamID through PlayNow.
	/// </summary>
	SteamID,
	Seed,
	Version,
	PlayNow,
}
