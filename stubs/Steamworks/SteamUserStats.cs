// Stand-in of the Steamworks API: stats and achievements per player, global stats summed over the players, shared leaderboards.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Steamworks
{
	public static class SteamUserStats
	{
		class Entry { public ulong Id; public int Score, Rank; public long Time; public int[] Details; }

		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		static Dictionary<string, double> stats, globalStats;
		static Dictionary<string, bool> stored = new Dictionary<string, bool>();
		internal static readonly SortedDictionary<string, bool> Achievements = new SortedDictionary<string, bool>();
		static readonly List<string> boards = new List<string>();
		static readonly Dictionary<ulong, List<Entry>> downloads = new Dictionary<ulong, List<Entry>>();
		static ulong lastDownload;

		static ulong GameID { get { return new CGameID(SteamUtils.GetAppID()).m_GameID; } }

		// <dir>/users/<id>/stats.txt: "stat <name> <value>" and "achievement <name> <0|1>" lines.
		static void Load(string userDir, Dictionary<string, double> s, IDictionary<string, bool> a)
		{
			string text = StandIn.Read(Path.Combine(userDir, "stats.txt"));
			if (text == null)
				return;
			foreach (string line in text.Split('\n', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] p = line.Split(' ');
				if (p[0] == "stat")
					s[p[1]] = double.Parse(p[2], Inv);
				else if (a != null)
					a[p[1]] = p[2] == "1";
			}
		}

		public static bool RequestCurrentStats()
		{
			stats = new Dictionary<string, double>();
			Achievements.Clear();
			Load(StandIn.UserDir(StandIn.Me), stats, Achievements);
			stored = new Dictionary<string, bool>(Achievements);
			Callback<UserStatsReceived_t>.Post(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			return true;
		}

		static bool GetStat(string name, out double value)
		{
			value = 0;
			if (stats == null)
				return false;
			stats.TryGetValue(name, out value);
			return true;
		}

		public static bool GetStat(string pchName, out int pData)
		{
			double value;
			bool ok = GetStat(pchName, out value);
			pData = (int)value;
			return ok;
		}

		public static bool GetStat(string pchName, out float pData)
		{
			double value;
			bool ok = GetStat(pchName, out value);
			pData = (float)value;
			return ok;
		}

		public static bool SetStat(string pchName, int nData) { return SetStat(pchName, (double)nData); }

		public static bool SetStat(string pchName, float fData) { return SetStat(pchName, (double)fData); }

		static bool SetStat(string name, double value)
		{
			if (stats == null)
				return false;
			stats[name] = value;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = false;
			if (stats == null)
				return false;
			Achievements.TryGetValue(pchName, out pbAchieved);
			Achievements[pchName] = pbAchieved;
			return true;
		}

		public static bool SetAchievement(string pchName) { return SetAchievement(pchName, true); }

		public static bool ClearAchievement(string pchName) { return SetAchievement(pchName, false); }

		static bool SetAchievement(string name, bool achieved)
		{
			if (stats == null)
				return false;
			Achievements[name] = achieved;
			return true;
		}

		public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
		{
			Console.WriteLine("[Steam overlay] achievement progress " + pchName + " " + nCurProgress + "/" + nMaxProgress);
			return stats != null;
		}

		public static bool StoreStats()
		{
			if (stats == null)
				return false;
			StringBuilder text = new StringBuilder();
			foreach (var s in stats)
				text.Append("stat " + s.Key + " " + s.Value.ToString("R", Inv) + "\n");
			foreach (var a in Achievements)
			{
				text.Append("achievement " + a.Key + (a.Value ? " 1\n" : " 0\n"));
				bool was;
				if (a.Value && !(stored.TryGetValue(a.Key, out was) && was))
					Console.WriteLine("[Steam overlay] achievement unlocked: " + a.Key);
			}
			stored = new Dictionary<string, bool>(Achievements);
			StandIn.Write(Path.Combine(StandIn.UserDir(StandIn.Me), "stats.txt"), text.ToString());
			return true;
		}

		public static SteamAPICall_t RequestGlobalStats(int nHistoryDays)
		{
			globalStats = new Dictionary<string, double>();
			string users = Path.Combine(StandIn.Dir, "users");
			foreach (string dir in Directory.Exists(users) ? Directory.GetDirectories(users) : new string[0])
			{
				Dictionary<string, double> s = new Dictionary<string, double>();
				Load(dir, s, null);
				foreach (var kv in s)
					globalStats[kv.Key] = (globalStats.ContainsKey(kv.Key) ? globalStats[kv.Key] : 0) + kv.Value;
			}
			return CallResult<GlobalStatsReceived_t>.Post(new GlobalStatsReceived_t { m_eResult = EResult.k_EResultOK });
		}

		public static bool GetGlobalStat(string pchStatName, out double pData)
		{
			pData = 0;
			if (globalStats == null)
				return false;
			globalStats.TryGetValue(pchStatName, out pData);
			return true;
		}

		public static bool GetGlobalStat(string pchStatName, out long pData)
		{
			double value;
			bool ok = GetGlobalStat(pchStatName, out value);
			pData = (long)value;
			return ok;
		}

		// Leaderboards: <dir>/leaderboards/<name>.txt, one "<id> <score> <time> <details,...>" line a player; higher scores rank first.
		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			if (!boards.Contains(pchLeaderboardName))
				boards.Add(pchLeaderboardName);
			ulong handle = (ulong)boards.IndexOf(pchLeaderboardName) + 1;
			return CallResult<LeaderboardFindResult_t>.Post(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t(handle), m_bLeaderboardFound = 1 });
		}

		static string BoardPath(SteamLeaderboard_t board)
		{
			return Path.Combine(StandIn.Dir, "leaderboards", boards[(int)board.m_SteamLeaderboard - 1] + ".txt");
		}

		static List<Entry> Ranked(IEnumerable<Entry> entries)
		{
			List<Entry> list = entries.OrderByDescending(e => e.Score).ThenBy(e => e.Time).ToList();
			for (int i = 0; i < list.Count; i++)
				list[i].Rank = i + 1;
			return list;
		}

		static List<Entry> LoadBoard(string path)
		{
			string text = StandIn.Read(path) ?? "";
			return Ranked(text.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line => line.Split(' ')).Select(p => new Entry
			{
				Id = ulong.Parse(p[0]), Score = int.Parse(p[1]), Time = long.Parse(p[2]),
				Details = p[3].Length == 0 ? new int[0] : p[3].Split(',').Select(int.Parse).ToArray()
			}));
		}

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t { m_bSuccess = 1, m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore };
			string path = BoardPath(hSteamLeaderboard);
			StandIn.Locked("leaderboards", () =>
			{
				List<Entry> list = LoadBoard(path);
				Entry mine = list.Find(e => e.Id == StandIn.Me);
				bool changed = mine == null || (eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate ? nScore != mine.Score : nScore > mine.Score);
				result.m_nGlobalRankPrevious = mine == null ? 0 : mine.Rank;
				if (changed)
				{
					list.Remove(mine);
					list.Add(new Entry { Id = StandIn.Me, Score = nScore, Time = DateTime.UtcNow.Ticks, Details = (pScoreDetails ?? new int[0]).Take(cScoreDetailsCount).ToArray() });
					list = Ranked(list);
					StandIn.Write(path, string.Concat(list.Select(e => e.Id + " " + e.Score + " " + e.Time + " " + string.Join(",", e.Details) + "\n")));
				}
				result.m_bScoreChanged = (byte)(changed ? 1 : 0);
				result.m_nGlobalRankNew = list.Find(e => e.Id == StandIn.Me).Rank;
				return 0;
			});
			return CallResult<LeaderboardScoreUploaded_t>.Post(result);
		}

		// Global: ranks nRangeStart..nRangeEnd; friends: everyone sharing the folder, whatever the range.
		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			List<Entry> list = LoadBoard(BoardPath(hSteamLeaderboard));
			if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal)
				list = list.Where(e => e.Rank >= nRangeStart && e.Rank <= nRangeEnd).ToList();
			downloads[++lastDownload] = list;
			return CallResult<LeaderboardScoresDownloaded_t>.Post(new LeaderboardScoresDownloaded_t
			{
				m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(lastDownload), m_cEntryCount = list.Count
			});
		}

		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			Entry e = downloads[hSteamLeaderboardEntries.m_SteamLeaderboardEntries][index];
			pLeaderboardEntry = new LeaderboardEntry_t { m_steamIDUser = new CSteamID(e.Id), m_nGlobalRank = e.Rank, m_nScore = e.Score };
			if (pDetails != null)
				Array.Copy(e.Details, pDetails, Math.Min(cDetailsMax, e.Details.Length));
			return true;
		}
	}
}
