//статистика тут же 
public enum StatisticID {
	TotalPlays,
	TotalDeaths,
	TotalHits,
	TotalWins,
	/// <summary>
	/// Count is 4, the number of statistics declared before it.
	/// </summary>
	Count,
}
