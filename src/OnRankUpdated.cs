/// <summary>
/// Rank updated event handler.
/// </summary>
public delegate void OnRankUpdated(int newRank, int isGreater);
