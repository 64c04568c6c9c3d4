/// ЦЕЛОЧИСЛЕННЫЕ КЛЮЧИ ДЛЯ SAVE_LOAD

public enum IntKeys
{
	/// <summary>
	/// DefaultInt is 0; the keys after it count up from 1.
	/// </summary>
	DefaultInt,
	
	LastSkill,
	LastRank,
	
	LaunchTimes,
	
	MuchFaster4PlayerMatches,
	Win4PlayerMatches,
	WinSteamIDCount,
	WinStrongerSteamIDCount,
	
	TutorialCount,
}
