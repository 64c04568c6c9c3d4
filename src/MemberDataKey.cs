/// <summary>
/// Ключи данные пользователя в лобби
/// </summary>
public enum MemberDataKey {
	/// <summary>
	/// Values run from Name 0 to Ready 6 in order.
	/// </summary>
	Name,
	CharId,
	Skill,
	Rank,
	Best,
	Wins,
	Ready,
}
