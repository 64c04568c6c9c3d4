/*
 * Declares the contract the game uses to reach the platform service, plus the status enum it
 * exposes. Initialization, sign-in and stat requests report back through optional Action<bool>
 * callbacks. Those callbacks default to null, so callers may ignore the result. Stat getters read
 * values that arrive after RequestCurrentStats or RequestGlobalStats. Leaderboard downloads
 * deliver Steamworks LeaderboardEntry_t lists, and upload results arrive through the handler
 * passed to SetLeaderboardUploadedCallback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Steamworks;

/// <summary>
/// Implicit values are NotInitialized 0, Initalized 1 and NotAvailable 2, so an unassigned field of
/// this type reads as NotInitialized.
/// </summary>
public enum PlatformStatus
{
    NotInitialized,
    Initalized,
    NotAvailable,
}

/// <summary>
/// Platform interface.
/// Simplifies platform dependency usage
/// </summary>
public interface IPlatform
{
    GamePlatform GamePlatform { get; }
    bool IsPlatform(GamePlatform platform);
    PlatformStatus Status { get; }

    void Initialize(Action<bool> initComplete = null);
    void Shutdown();

	// Authentication
    void Authenticate(Action<bool> authComplete = null);
    bool AuthenticationInProgress { get; }
    bool Authenticated { get; }
    void SignOut();
	
	// Achievements
    void UnlockAchievement(AchievementID achievement);
    void ResetAchievement(AchievementID achievement);
    /// <summary>
    /// Both progress values are uint, so negative progress cannot be passed.
    /// </summary>
    void ProgressAchievement(AchievementID achievement, uint currProgress, uint maxProgress);

	// Leaderboards
    void ReportScore(LeaderboardID leaderboard, int score, int[] data = null, bool forceUpdate = false);

    // Overlay
    void ShowAchievements();
    void ShowLeaderboards();

    // Stats
    void RequestCurrentStats(Action<bool> onStatsReceived = null);
    void RequestGlobalStats(Action<bool> onStatsReceived = null);

    /// <summary>
    /// Gets the float user stat.
    /// All these function will return uninitialized values if stats were not yet received
    /// </summary>
    /// <returns>The float user stat.</returns>
    /// <param name="stat">Stat.</param>
    float GetFloatUserStat(StatisticID stat);
    int GetIntUserStat(StatisticID stat);
    long GetIntGlobalStat(StatisticID stat);
    double GetFloatGlobalStat(StatisticID stat);
    void SetStatsInt(StatisticID statID, int value, bool send = true);
    void SetStatsFloat(StatisticID statID, float value, bool send = true);
    bool StoreStats();

    // Remote Storage
    bool IsFileExists(string filePath);
    /// <summary>
    /// Because data is an out parameter, it is assigned on every normal return, including when
    /// false is returned; test the bool before using it.
    /// </summary>
    bool ReadFile(string filePath, out byte[] data);
    bool WriteFile(string filePath, byte[] data);
    void DeleteFile(string filePath);
    void MoveFile(string srcFilePath, string dstFilePath);
    void CopyFile(string srcFilePath, string dstFilePath);

    /// <summary>
    /// Gets the Language of the OS
    /// </summary>
    int GetLanguage { get; }
    /// <summary>
    /// Gets the version of OS
    /// </summary>
    int GetVersion { get; }

    // OpenURL
    void OpenURL(string url);

    bool LeaderboardsFound { get; }

    bool IsOverlayActive();

    // Downloading
    //rangeStart - position of scores to download
    //rangeEnd - end position of scores to download
    //isFull - full leaderboard will be downloaded or only friend scores
    void DownloadLeaderboardEntries(LeaderboardID leaderboardID, int rangeStart, int rangeEnd, bool isFull, Action<List<LeaderboardEntry_t>> onLeaderboardDownloaded = null);
    /// <summary>
    /// The handler gets both the LeaderboardID and the raw Steamworks upload result.
    /// </summary>
    void SetLeaderboardUploadedCallback(Action<LeaderboardID, LeaderboardScoreUploaded_t> callback);
}
