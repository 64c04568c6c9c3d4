/*
 * Typed facade over MyPlayerPrefs that turns enum keys into their member names. On top of it sit
 * game rules: statistics mirrored to Platform.Current, experience-based levels, a skill rating
 * reported to a leaderboard, and lists of distinct opponent IDs that unlock achievements. Only
 * Save, DeleteAll and ResetStats write the save file; any other change must be followed by Save to
 * persist.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveManager
{
    public static readonly int Version = 2;
    public static readonly int MaxLevel = 13;

    /// <summary>
    /// Stored key names are the enum member names, so renaming a member orphans its stored value.
    /// </summary>
    public static int GetIntValue(IntKeys key, int defaultValue = 0)
    {
        return MyPlayerPrefs.GetInt(key.ToString(), defaultValue);
    }

    public static float GetFloatValue(FloatKeys key, float defaultValue = 0)
    {
        return MyPlayerPrefs.GetFloat(key.ToString(), defaultValue);
    }

    public static string GetStringValue(StringKeys key, string defaultValue = "")
    {
        return MyPlayerPrefs.GetString(key.ToString(), defaultValue);
    }

    public static ulong GetULongValue(ULongKeys key, ulong defaultValue = 0)
    {
        return MyPlayerPrefs.GetULong(key.ToString(), defaultValue);
    }

    /// <summary>
    /// String overload used for generated keys, such as the numbered ID lists below.
    /// </summary>
    public static ulong GetULongValue(string key, ulong defaultValue = 0)
    {
        return MyPlayerPrefs.GetULong(key, defaultValue);
    }

    public static void SetIntValue(IntKeys key, int value)
    {
        MyPlayerPrefs.SetInt(key.ToString(), value);
    }

    public static void SetFloatValue(FloatKeys key, float value)
    {
        MyPlayerPrefs.SetFloat(key.ToString(), value);
    }

    public static void SetStringValue(StringKeys key, string value)
    {
        MyPlayerPrefs.SetString(key.ToString(), value);
    }

    public static void SetULongValue(ULongKeys key, ulong value)
    {
        MyPlayerPrefs.SetULong(key.ToString(), value);
    }

    public static void SetULongValue(string key, ulong value)
    {
        MyPlayerPrefs.SetULong(key, value);
    }

    public static void DeleteAll()
    {
        MyPlayerPrefs.DeleteAll();
    }

    public static void Save()
    {
        MyPlayerPrefs.Save();
    }

    /// <summary>
    /// Adds value to the stored total and pushes the new total to the platform stats. The ULongKeys
    /// member used is the one numbered statId + 1; for example, stat 0 maps to ULongKeys member 1.
    /// The total is cast to int for the platform call.
    /// </summary>
    public static void UpdateStat(StatisticID statId, int value)
    {
        ULongKeys valueKey = (ULongKeys)(statId + 1);
        ulong newValue = GetULongValue(valueKey, 0) + (ulong)value;
        SetULongValue(valueKey, newValue);
        Platform.Current.SetStatsInt(statId, (int)newValue);
    }

    /// <summary>
    /// Zeroes four local totals and the matching platform stats, then stores the platform stats and
    /// writes the save file.
    /// </summary>
    public static void ResetStats()
    {
        SetULongValue(ULongKeys.TotalDeaths, 0);
        Platform.Current.SetStatsInt(StatisticID.TotalDeaths, 0, true);

        SetULongValue(ULongKeys.TotalHits, 0);
        Platform.Current.SetStatsInt(StatisticID.TotalHits, 0, true);

        SetULongValue(ULongKeys.TotalPlays, 0);
        Platform.Current.SetStatsInt(StatisticID.TotalPlays, 0, true);

        SetULongValue(ULongKeys.TotalWins, 0);
        Platform.Current.SetStatsInt(StatisticID.TotalWins, 0, true);

        Platform.Current.StoreStats();
        Save();
    }

    /// <summary>
    /// Fraction of the way through the current level, at 100 exp per level: exp 250 gives 250 % 100
    /// = 50, so 0.5.
    /// </summary>
    public static float GetLevelProgress()
    {
        float exp = GetFloatValue(FloatKeys.Exp);
        float currentExp = exp % 100;
        return currentExp * 0.01f;
    }

    /// <summary>
    /// Each 100 exp adds one level, starting at 1: exp 250 gives 3.5, which GetCurrentLevel floors
    /// to 3.
    /// </summary>
    public static float GetLevelForExp(float exp)
    {
        float level = (exp + 100) / 100;
        return level;
    }

    /// <summary>
    /// Clamped to 1..MaxLevel, so exp 1500 (level 16) reports 13, while GetLevelProgress keeps
    /// cycling.
    /// </summary>
    public static int GetCurrentLevel()
    {
        int level = Mathf.FloorToInt(GetLevelForExp(GetFloatValue(FloatKeys.Exp)));
        return Mathf.Clamp(level, 1, MaxLevel);
    }

    private const int DEFAULT_SKILL = 12000;

    /// <summary>
    /// Stores 12000, then UpdatePlayerSkill(0) keeps that value and reports it when the player
    /// qualifies.
    /// </summary>
    public static void ResetSkill()
    {
        SetIntValue(IntKeys.LastSkill, DEFAULT_SKILL);
        UpdatePlayerSkill(0);
    }

    /// <summary>
    /// Applies skillChange to the stored rating with a floor of 1. A missing rating reads as 0, so
    /// a first change of 0 yields 1. The leaderboard receives the result only when send is true and
    /// at least five multiplayer plays are recorded. Returns the new rating.
    /// </summary>
    public static int UpdatePlayerSkill(int skillChange, bool send = true)
    {
        int playerSkill = GetIntValue(IntKeys.LastSkill);
        int newSkill = Mathf.Clamp(playerSkill + skillChange, 1, int.MaxValue);
        SetIntValue(IntKeys.LastSkill, newSkill);

        if (send)
        {
            ulong totalMultiPlays = GetULongValue(ULongKeys.TotalMultiPlays, 0);
            if (totalMultiPlays >= 5)
            {
                Platform.Current.ReportScore(LeaderboardID.Skill, newSkill, null);
            }
        }

        return newSkill;
    }

    /// <summary>
    /// Merges new opponent IDs into a stored set kept as ulong keys named WinSteamID_0,
    /// WinSteamID_1 and so on, with the count under WinSteamIDCount. ShowRealBlackSmith unlocks
    /// once at least five distinct IDs are stored and TotalWins is at least 5. If both already
    /// hold, it unlocks and returns without adding the new IDs. Example: with 3 stored and incoming
    /// [a, b], where a is already stored, the set grows to 4. An empty list does nothing.
    /// </summary>
    public static void AddDefeatedPlayers(List<ulong> steamIds)
    {
        if (steamIds.Count > 0)
        {
            int aLength = GetIntValue(IntKeys.WinSteamIDCount);
            List<ulong> list = new List<ulong>();
            for (int i = 0; i < aLength; i++)
            {
                list.Add(GetULongValue(string.Format("{0}_{1}", ULongKeys.WinSteamID, i)));
            }

            ulong TotalWins = GetULongValue(ULongKeys.TotalWins);
            if (TotalWins >= 5 && list.Count >= 5)
            {
                Platform.Current.UnlockAchievement(AchievementID.ShowRealBlackSmith);
                return;
            }

            for (int i = 0; i < steamIds.Count; i++)
            {
                if (!list.Contains(steamIds[i]))
                {
                    list.Add(steamIds[i]);
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                SetULongValue(string.Format("{0}_{1}", ULongKeys.WinSteamID, i), list[i]);
            }

            if (TotalWins >= 5 && list.Count >= 5)
            {
                Platform.Current.UnlockAchievement(AchievementID.ShowRealBlackSmith);
            }

            SetIntValue(IntKeys.WinSteamIDCount, list.Count);
        }
    }

    /// <summary>
    /// Same scheme as AddDefeatedPlayers, using StrongerSteamID keys and WinStrongerSteamIDCount,
    /// but PioneerSmith unlocks at ten distinct IDs with no win requirement.
    /// </summary>
    public static void AddStrongerPlayers(List<ulong> steamIds)
    {
        if (steamIds.Count > 0)
        {
            int aLength = GetIntValue(IntKeys.WinStrongerSteamIDCount);
            List<ulong> list = new List<ulong>();
            for (int i = 0; i < aLength; i++)
            {
                list.Add(GetULongValue(string.Format("{0}_{1}", ULongKeys.StrongerSteamID, i)));
            }

            if (list.Count >= 10)
            {
                Platform.Current.UnlockAchievement(AchievementID.PioneerSmith);
                return;
            }

            for (int i = 0; i < steamIds.Count; i++)
            {
                if (!list.Contains(steamIds[i]))
                {
                    list.Add(steamIds[i]);
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                SetULongValue(string.Format("{0}_{1}", ULongKeys.StrongerSteamID, i), list[i]);
            }

            if (list.Count >= 10)
            {
                Platform.Current.UnlockAchievement(AchievementID.PioneerSmith);
            }

            SetIntValue(IntKeys.WinStrongerSteamIDCount, list.Count);
        }
    }
}
