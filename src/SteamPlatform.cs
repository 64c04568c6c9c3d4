/*
 * Implements IPlatform on Steam by forwarding calls to four helper objects (achievements and
 * stats, cloud files, networking, utilities) and to the Steam overlay. Initialize builds those
 * helpers only when SteamManager reports Steam is ready. It then starts the user stats, global
 * stats and leaderboard lookups and marks the platform initialized. The callback receives the
 * ready flag either way. Most other members forward to a helper, so they need a successful
 * Initialize first. The authentication members do nothing and report false, and quitting the
 * application saves through SaveManager.
 */
using UnityEngine;
using Steamworks;
using System;
using System.Collections.Generic;

public class SteamPlatform : MonoBehaviour, IPlatform
{
	private CGameID m_GameID;

	private SteamAchievementsStats steamAchievementsStats;
	private SteamCloud steamCloud;
	private SteamNetwork steamNetwork;
	private SteamUtilities steamUtilities;

	public SteamAchievementsStats AchievementsStats { get { return steamAchievementsStats; } }
	public SteamCloud Cloud { get { return steamCloud; } }
	public SteamNetwork Network { get { return steamNetwork; } }
	public SteamUtilities Utilities { get { return steamUtilities; } }

	public void Initialize(Action<bool> initComplete = null)
	{
		if (SteamManager.Initialized)
		{
			if (Debugger.Platform)
				Debug.Log("SteamPlatform.Initialize()");

			steamAchievementsStats = new SteamAchievementsStats(this);
			steamCloud = new SteamCloud();
			steamUtilities = new SteamUtilities();
			steamNetwork = new SteamNetwork();

			steamAchievementsStats.RequestUserStats();
			steamAchievementsStats.RequestGlobalStats();

			steamAchievementsStats.FindLeaderboards();

			_status = PlatformStatus.Initalized;
			// GUI initialization happens only when Steam is ready.
			GUIManager.Instance.Initialize();
		}

		// Also called with false when Steam is not ready, so callers learn the outcome either way.
		if (initComplete != null)
			initComplete(SteamManager.Initialized);
	}

	void OnApplicationQuit()
	{
		Shutdown();
	}

	public void Shutdown()
	{
		SaveManager.Save();
	}

	public GamePlatform GamePlatform    { get { return GamePlatform.SteamPC; } }

	public bool IsPlatform(GamePlatform platform)
    {
        return (this.GamePlatform == platform);
    }

	PlatformStatus _status;
	/// <summary>
	/// Stays at its default value until Initialize succeeds.
	/// </summary>
	public PlatformStatus Status                    { get { return _status; } }

	/// <summary>
	/// Does nothing and never calls authComplete; AuthenticationInProgress and Authenticated always
	/// return false.
	/// </summary>
	public void Authenticate(Action<bool> authComplete = null)
	{
	}

	public bool AuthenticationInProgress            { get { return false; } }
	public bool Authenticated                       { get { return false; } }

	public void SignOut()
	{

	}

	public void UnlockAchievement(AchievementID achievementID)
	{
		steamAchievementsStats.UnlockAchievement(achievementID);
		// Stats are stored right away after an unlock. ResetAchievement and ProgressAchievement do
		// not call StoreStats here.
		steamAchievementsStats.StoreStats();
	}

	public void ResetAchievement(AchievementID achievementID)
	{
		steamAchievementsStats.ResetAchievement(achievementID);
	}

	public void ProgressAchievement(AchievementID achievementID, uint currProgress, uint maxProgress)
	{
		steamAchievementsStats.ProgressAchievement(achievementID, currProgress, maxProgress);

	}

	public void ShowAchievements()
	{
		// Opens the Steam overlay's achievements dialog.
		SteamFriends.ActivateGameOverlay("Achievements");
	}

	public void ReportScore(LeaderboardID leaderboard, int score, int[] data, bool forceUpdate = false)
	{
        // ForceUpdate replaces the stored score even when the new one is lower. KeepBest keeps
        // only the better of the two.
        if (forceUpdate)
            steamAchievementsStats.ReportScore(leaderboard, score, data, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate);
        else
            steamAchievementsStats.ReportScore(leaderboard, score, data, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest);
	}

	public void FindNextLeaderboards()
	{
		steamAchievementsStats.FindNextLeaderboard();
	}

	public void ShowLeaderboards()
	{
		SteamFriends.ActivateGameOverlay("Achievements");
	}

	public bool IsFileExists(string filePath)
	{
		return steamCloud.IsFileExists(filePath);
	}

	public bool ReadFile(string filePath, out byte[] data)
	{
		return steamCloud.ReadFile(filePath, out data);
	}

	public bool WriteFile(string filePath, byte[] data)
	{
		return steamCloud.WriteFile(filePath, data);
	}

	public void DeleteFile(string filePath)
	{
		steamCloud.DeleteFile(filePath);
	}

	public void MoveFile(string srcFilePath, string dstFilePath)
	{
		steamCloud.MoveFile(srcFilePath, dstFilePath);
	}

	public void CopyFile(string srcFilePath, string dstFilePath)
	{
		steamCloud.CopyFile(srcFilePath, dstFilePath);
	}

    /// <summary>
    /// Both requests forward the optional callback to the helper unchanged.
    /// </summary>
    public void RequestCurrentStats(Action<bool> onStatsReceived = null)
    {
        steamAchievementsStats.RequestCurrentStats(onStatsReceived);
    }

	public void RequestGlobalStats(Action<bool> onStatsReceived = null)
    {
        steamAchievementsStats.RequestGlobalStats(onStatsReceived);
    }

	public int GetIntUserStat(StatisticID stat)
	{
		return steamAchievementsStats.GetIntLocalStat(stat);
	}

	public long GetIntGlobalStat(StatisticID stat)
	{
		return steamAchievementsStats.GetIntGlobalStat(stat);
	}

	public float GetFloatUserStat(StatisticID stat)
	{
		return steamAchievementsStats.GetFloatLocalStat(stat);
	}

	public double GetFloatGlobalStat(StatisticID stat)
	{
		return steamAchievementsStats.GetFloatGlobalStat(stat);
	}

	/// <summary>
	/// The send flag goes to the helper unchanged for both float and int stats.
	/// </summary>
	public void SetStatsFloat(StatisticID statID, float value, bool send = true)
	{
		steamAchievementsStats.SetStatsFloat(statID, value, send);
	}

	public void SetStatsInt(StatisticID statID, int value, bool send = true)
	{
		steamAchievementsStats.SetStatsInt(statID, value, send);
	}

	public bool StoreStats()
	{
		return steamAchievementsStats.StoreStats();
	}

    /// <summary>
    /// isFull selects the helper's Full download variant. Both branches pass the range and the
    /// callback through.
    /// </summary>
    public void DownloadLeaderboardEntries(LeaderboardID leaderboardID, int rangeStart, int rangeEnd, bool isFull, System.Action<List<LeaderboardEntry_t>> onLeaderboardDownloaded = null)
    {
        if (isFull)
            steamAchievementsStats.DownloadLeaderboardEntriesFull(leaderboardID, rangeStart, rangeEnd, onLeaderboardDownloaded);
        else
            steamAchievementsStats.DownloadLeaderboardEntries(leaderboardID, rangeStart, rangeEnd, onLeaderboardDownloaded);
    }

	/// <summary>
	/// Reflects the leaderboard lookup started in Initialize.
	/// </summary>
	public bool LeaderboardsFound { get { return steamAchievementsStats.LeaderboardFound; } }

	public void SetLeaderboardUploadedCallback(Action<LeaderboardID, LeaderboardScoreUploaded_t> callback)
	{
		steamAchievementsStats.SetLeaderboardUploadedCallback(callback);
	}

    public bool IsOverlayActive()
    {
        return steamUtilities.IsOverlayActive;
    }

    /// <summary>
    /// Both values are fixed at 0 on this platform.
    /// </summary>
    public int GetVersion { get { return 0; } }
    public int GetLanguage { get { return 0; } }

    public void OpenURL(string url)
    {
        // The page opens in the Steam overlay instead of an outside browser.
        SteamFriends.ActivateGameOverlayToWebPage(url);
    }
}
