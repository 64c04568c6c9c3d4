// The game's achievements, stats and leaderboards on Steam, for SteamPlatform.
using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class SteamAchievementsStats
{
	private SteamPlatform platform;
	private CGameID gameID;

	private Achievement_t[] achievements = new Achievement_t[(int)AchievementID.Count];
	private Statistic_t[] stats = new Statistic_t[(int)StatisticID.Count];
	private Statistic_t[] globalStats = new Statistic_t[(int)StatisticID.Count];
	private SteamLeaderboard_t[] leaderboards = new SteamLeaderboard_t[(int)LeaderboardID.Count];

	private int nextLeaderboard;
	private bool leaderboardFound;

	private Action<bool> onStatsReceived;
	private Action<bool> onGlobalStatsReceived;
	private Action<LeaderboardID, LeaderboardScoreUploaded_t> onLeaderboardUploaded;

	private Callback<UserStatsReceived_t> userStatsReceived;
	private CallResult<GlobalStatsReceived_t> globalStatsReceived;
	private CallResult<LeaderboardFindResult_t> leaderboardFindResult;

	public bool LeaderboardFound { get { return leaderboardFound; } }

	public SteamAchievementsStats(SteamPlatform platform)
	{
		this.platform = platform;
		gameID = new CGameID(SteamUtils.GetAppID());

		for (int i = 0; i < achievements.Length; i++)
		{
			AchievementID id = (AchievementID)i;
			achievements[i] = new Achievement_t(id, id.ToString(), id.ToString(), string.Empty);
		}
		for (int i = 0; i < stats.Length; i++)
		{
			stats[i] = new Statistic_t(Statistic_t.StatType.Int, (StatisticID)i);
			globalStats[i] = new Statistic_t(Statistic_t.StatType.GlobalInt, (StatisticID)i);
		}

		userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		globalStatsReceived = CallResult<GlobalStatsReceived_t>.Create(OnGlobalStatsReceived);
		leaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFound);
	}

	// Stats

	public void RequestUserStats()
	{
		RequestCurrentStats(null);
	}

	public void RequestCurrentStats(Action<bool> onStatsReceived)
	{
		this.onStatsReceived = onStatsReceived;
		SteamUserStats.RequestCurrentStats();
	}

	public void RequestGlobalStats(Action<bool> onStatsReceived = null)
	{
		onGlobalStatsReceived = onStatsReceived;
		globalStatsReceived.Set(SteamUserStats.RequestGlobalStats(0));
	}

	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (pCallback.m_nGameID != gameID.m_GameID)
			return;

		bool success = pCallback.m_eResult == EResult.k_EResultOK;
		if (success)
		{
			foreach (Achievement_t achievement in achievements)
				SteamUserStats.GetAchievement(achievement.m_strAchievementID, out achievement.m_bAchieved);
			foreach (Statistic_t stat in stats)
				stat.GetStat();
		}
		else if (Debugger.Platform)
			Debug.Log("RequestStats failed: " + pCallback.m_eResult);

		if (onStatsReceived != null)
			onStatsReceived(success);
	}

	private void OnGlobalStatsReceived(GlobalStatsReceived_t pCallback, bool bIOFailure, SteamAPICall_t apiCall)
	{
		bool success = !bIOFailure && pCallback.m_eResult == EResult.k_EResultOK;
		if (success)
		{
			foreach (Statistic_t stat in globalStats)
				stat.GetStat();
		}

		if (onGlobalStatsReceived != null)
			onGlobalStatsReceived(success);
	}

	public int GetIntLocalStat(StatisticID stat)
	{
		return stats[(int)stat].intValue;
	}

	public float GetFloatLocalStat(StatisticID stat)
	{
		return stats[(int)stat].intValue;
	}

	public long GetIntGlobalStat(StatisticID stat)
	{
		return globalStats[(int)stat].longValue;
	}

	public double GetFloatGlobalStat(StatisticID stat)
	{
		return globalStats[(int)stat].longValue;
	}

	public void SetStatsInt(StatisticID statID, int value, bool send)
	{
		stats[(int)statID].SetStat(value);
		if (send)
			StoreStats();
	}

	public void SetStatsFloat(StatisticID statID, float value, bool send)
	{
		stats[(int)statID].SetStat(value);
		if (send)
			StoreStats();
	}

	public bool StoreStats()
	{
		return SteamUserStats.StoreStats();
	}

	// Achievements

	public void UnlockAchievement(AchievementID achievementID)
	{
		Achievement_t achievement = achievements[(int)achievementID];
		if (achievement.m_bAchieved)
			return;

		achievement.m_bAchieved = SteamUserStats.SetAchievement(achievement.m_strAchievementID);
	}

	public void ResetAchievement(AchievementID achievementID)
	{
		Achievement_t achievement = achievements[(int)achievementID];
		achievement.m_bAchieved = false;
		SteamUserStats.ClearAchievement(achievement.m_strAchievementID);
		StoreStats();
	}

	public void ProgressAchievement(AchievementID achievementID, uint currProgress, uint maxProgress)
	{
		if (currProgress >= maxProgress)
		{
			UnlockAchievement(achievementID);
			StoreStats();
		}
		else
			SteamUserStats.IndicateAchievementProgress(achievements[(int)achievementID].m_strAchievementID, currProgress, maxProgress);
	}

	// Leaderboards, found one after the other; the board's name is the LeaderboardID's

	public void FindLeaderboards()
	{
		nextLeaderboard = 0;
		leaderboardFound = false;
		FindNextLeaderboard();
	}

	public void FindNextLeaderboard()
	{
		leaderboardFindResult.Set(SteamUserStats.FindLeaderboard(((LeaderboardID)nextLeaderboard).ToString()));
	}

	private void OnLeaderboardFound(LeaderboardFindResult_t pCallback, bool bIOFailure, SteamAPICall_t apiCall)
	{
		if (!bIOFailure && pCallback.m_bLeaderboardFound != 0)
			leaderboards[nextLeaderboard] = pCallback.m_hSteamLeaderboard;
		else if (Debugger.Platform)
			Debug.Log("Leaderboard not found: " + (LeaderboardID)nextLeaderboard);

		nextLeaderboard++;
		if (nextLeaderboard < (int)LeaderboardID.Count)
			FindNextLeaderboard();
		else
			leaderboardFound = true;
	}

	public void ReportScore(LeaderboardID leaderboardID, int score, int[] data, ELeaderboardUploadScoreMethod method)
	{
		if (!leaderboardFound)
			return;

		SteamAPICall_t call = SteamUserStats.UploadLeaderboardScore(leaderboards[(int)leaderboardID], method, score, data, data == null ? 0 : data.Length);
		CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardUploaded).Set(call);
	}

	private void OnLeaderboardUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure, SteamAPICall_t apiCall)
	{
		for (int i = 0; i < leaderboards.Length; i++)
		{
			if (leaderboards[i].m_SteamLeaderboard == pCallback.m_hSteamLeaderboard.m_SteamLeaderboard && onLeaderboardUploaded != null)
				onLeaderboardUploaded((LeaderboardID)i, pCallback);
		}
	}

	public void SetLeaderboardUploadedCallback(Action<LeaderboardID, LeaderboardScoreUploaded_t> callback)
	{
		onLeaderboardUploaded = callback;
	}

	// Friends' scores (ranges are ignored then)
	public void DownloadLeaderboardEntries(LeaderboardID leaderboardID, int rangeStart, int rangeEnd, Action<List<LeaderboardEntry_t>> onLeaderboardDownloaded)
	{
		Download(leaderboardID, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, rangeStart, rangeEnd, onLeaderboardDownloaded);
	}

	// Global ranks rangeStart to rangeEnd
	public void DownloadLeaderboardEntriesFull(LeaderboardID leaderboardID, int rangeStart, int rangeEnd, Action<List<LeaderboardEntry_t>> onLeaderboardDownloaded)
	{
		Download(leaderboardID, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, rangeStart, rangeEnd, onLeaderboardDownloaded);
	}

	private void Download(LeaderboardID leaderboardID, ELeaderboardDataRequest request, int rangeStart, int rangeEnd, Action<List<LeaderboardEntry_t>> onLeaderboardDownloaded)
	{
		if (!leaderboardFound)
			return;

		SteamAPICall_t call = SteamUserStats.DownloadLeaderboardEntries(leaderboards[(int)leaderboardID], request, rangeStart, rangeEnd);
		CallResult<LeaderboardScoresDownloaded_t>.Create((pCallback, bIOFailure, apiCall) =>
		{
			List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
			for (int i = 0; i < pCallback.m_cEntryCount; i++)
			{
				LeaderboardEntry_t entry;
				SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, i, out entry, null, 0);
				entries.Add(entry);
			}
			if (onLeaderboardDownloaded != null)
				onLeaderboardDownloaded(entries);
		}).Set(call);
	}
}
