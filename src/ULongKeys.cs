/// ULONG КЛЮЧИ ДЛЯ PLAYERPREFS

public enum ULongKeys
{
	DefaultULong,
	/// <summary>
	/// Shares names with StatisticID but is shifted: TotalPlays is 1 here and 0 there.
	/// </summary>
	TotalPlays,
	TotalDeaths,
	TotalHits,
	TotalWins,
	TotalMultiPlays,
	WinSteamID,
	
	StrongerSteamID,
}
