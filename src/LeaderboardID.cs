/// <summary>
/// ID лидербордов
/// </summary>
public enum LeaderboardID {
	/// <summary>
	/// Лидерборда для регистрации лучшего результата.
	/// </summary>
	BestScore,

	/// <summary>
	/// Лидерборда для регистрации лучшего времени.
	/// </summary>
	BestTime,

	/// <summary>
	/// Лидерборда для регистрации скилла игрока.
	/// </summary>
	Skill,

	/// <summary>
	/// Count is 3, the number of boards above it, usable for sizing arrays or bounding loops.
	/// </summary>
	Count,
}
