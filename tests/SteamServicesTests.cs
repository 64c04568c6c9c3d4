using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SteamServicesTests
{
    internal static readonly KeyCode[] ToAchievements = { KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return };

    // What the Steam stand-in prints while the keys are pressed.
    internal static string Overlay(params KeyCode[] keys)
    {
        TextWriter console = Console.Out;
        Console.SetOut(Play.Screen);
        int from = Play.Screen.ToString().Length;
        MenuTests.Keys(keys);
        Console.SetOut(console);
        return Play.Screen.ToString().Substring(from);
    }

    // What the menu and the statistics show of the save, and the experience.
    static string Progress()
    {
        return string.Join(" ", Play.Last("Horseshoes"), Play.Last("Character"), S.bestCounterStrokesGameplay, SaveManager.GetIntValue(IntKeys.LastSkill),
            SaveManager.GetFloatValue(FloatKeys.Exp), SaveManager.GetULongValue(ULongKeys.TotalPlays), SaveManager.GetULongValue(ULongKeys.TotalDeaths), SaveManager.GetULongValue(ULongKeys.TotalHits));
    }

    [Fact]
    public void ProgressIsKeptPerPlayer()
    {
        string folder = Play.NewFolder();
        Fresh.Run(GetType(), nameof(MakeProgress), folder);
        Fresh.Run(GetType(), nameof(ProgressKept), folder, "alice", File.ReadAllText(Path.Combine(folder, "progress")));
        Fresh.Run(GetType(), nameof(ProgressKept), folder, "bob", "0 BLACKSMITH 0 12000 0 0 0 0");
    }

#pragma warning disable xUnit1013
    public void MakeProgress(string folder)
    {
        Play.Start("alice", folder);
        SaveManager.SetFloatValue(FloatKeys.Exp, 99.5f);
        SaveManager.UpdatePlayerSkill(150);
        Play.SingleGame(10);
        MenuTests.Keys(KeyCode.RightArrow, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return, KeyCode.Escape, KeyCode.RightArrow, KeyCode.Return);
        Play.Seconds(1);
        Assert.Equal("GHOST SMITH", Play.Last("Character"));
        File.WriteAllText(Path.Combine(folder, "progress"), Progress());
        Application.Quit();
        Play.Seconds(0.1f);
    }

    public void ProgressKept(string folder, string user, string progress)
    {
        Play.Start(user, folder);
        Assert.Equal(progress, Progress());
    }

    [Fact]
    public void StatsAndLeaderboardsAreShared()
    {
        string folder = Play.NewFolder();
        Fresh.Run(GetType(), nameof(Compete), folder, "alice", 3, 1, 50);
        Fresh.Run(GetType(), nameof(Compete), folder, "bob", 4, 2, 100);
        Fresh.Run(GetType(), nameof(Ranked), folder);
    }

    // A single game, online wins and a skill change (as after online matches), which the menu shows with the rank from the upload.
    public void Compete(string folder, string user, int hits, int wins, int skill)
    {
        Play.Start(user, folder);
        SaveManager.SetULongValue(ULongKeys.TotalMultiPlays, 5);
        Play.SingleGame(hits);
        SaveManager.UpdateStat(StatisticID.TotalWins, wins);
        SaveManager.UpdatePlayerSkill(skill);
        Play.Seconds(0.1f);
        Assert.Equal((12000 + skill).ToString(), Play.Last("Skill"));
        Assert.Equal("1", Play.Last("Rank"));
        Application.Quit();
        Play.Seconds(0.1f);
    }

    public void Ranked(string folder)
    {
        Play.Start("alice", folder);
        Assert.Equal("2", Play.Last("Rank"));
        Assert.Equal(new[] { 1, 1, 3, 1 }, new[] { 0, 1, 2, 3 }.Select(i => Platform.Current.GetIntUserStat((StatisticID)i)));
        Assert.Equal(new[] { 2L, 2L, 7L, 3L }, new[] { 0, 1, 2, 3 }.Select(i => Platform.Current.GetIntGlobalStat((StatisticID)i)));
        string ranks = "";
        Play.Find<MenuAvatarPanel>().onRankUpdated += (rank, compared) => ranks += rank + ":" + compared + " ";
        SaveManager.UpdatePlayerSkill(100);
        Play.Seconds(0.1f);
        SaveManager.UpdatePlayerSkill(-100);
        Play.Seconds(0.1f);
        Assert.Equal("12150", Play.Last("Skill"));
        Platform.Current.ReportScore(LeaderboardID.Skill, 12050, null, true);
        Play.Seconds(0.1f);
        Assert.Equal("12050", Play.Last("Skill"));
        Assert.Equal("2", Play.Last("Rank"));
        Assert.Equal("1:-1 2:1 ", ranks);
    }

    static readonly string[] Four = { "BarbarianSmith", "RepeatableSmith", "DoubleHIT", "LoyalSmith" };

    [Fact]
    public void AchievementsUnlockByTheirRulesAndStay()
    {
        string folder = Play.NewFolder();
        Fresh.Run(GetType(), nameof(Achieve), folder);
        Fresh.Run(GetType(), nameof(Achieved), folder);
    }

    // Level 5 (from 395 experience), 200 points, ten hits within two seconds; the next start is the seventh.
    public void Achieve(string folder)
    {
        Play.Start("alice", folder);
        SaveManager.SetIntValue(IntKeys.LaunchTimes, 6);
        SaveManager.SetFloatValue(FloatKeys.Exp, 395);
        Play.SingleGame(200);
        Play.Key(KeyCode.Escape, 2);
        string overlay = Overlay(ToAchievements);
        for (int i = 0; i < 4; i++)
            Assert.Contains("  " + Four[i] + (i < 3 ? ": unlocked" : ": locked"), overlay);
        Assert.Contains("  OgreSmith: locked", overlay);
        Application.Quit();
        Play.Seconds(0.1f);
    }

    public void Achieved(string folder)
    {
        Play.Start("alice", folder);
        string overlay = Overlay(ToAchievements);
        foreach (string a in Four)
            Assert.Contains("  " + a + ": unlocked", overlay);
    }

    [Fact]
    public void StatisticReadsAndWrites()
    {
        if (Fresh.Enter(GetType())) return;
        Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", Play.NewFolder());
        Environment.SetEnvironmentVariable("STEAM_STANDIN_USER", "alice");
        Statistic_t hits = new Statistic_t(Statistic_t.StatType.Int, StatisticID.TotalHits);
        Statistic_t time = new Statistic_t(Statistic_t.StatType.Float, StatisticID.TotalPlays, "Time");
        Statistic_t global = new Statistic_t(Statistic_t.StatType.GlobalInt, StatisticID.TotalHits);

        // Before the stats have come: the value is kept but not written, and a read gives 0.
        Assert.False(hits.SetStat(5));
        Assert.Equal(5, hits.intValue);
        Assert.False(hits.GetStat());
        Assert.Equal(0, hits.intValue);
        Assert.False(global.GetStat());

        Steamworks.SteamUserStats.RequestCurrentStats();
        Assert.True(hits.SetStat(2.5f));
        Assert.Equal(2, hits.intValue);
        Assert.True(hits.SetStat(3.5f));
        Assert.True(time.SetStat(7));
        Assert.False(global.SetStat(9));
        Steamworks.SteamUserStats.StoreStats();
        Steamworks.SteamUserStats.RequestCurrentStats();
        Steamworks.SteamUserStats.RequestGlobalStats(0);
        hits.intValue = 0;
        time.floatValue = 0;
        Assert.True(hits.GetStat() && time.GetStat() && global.GetStat());
        Assert.Equal(4, hits.intValue);
        Assert.Equal(7f, time.floatValue);
        Assert.Equal(4L, global.longValue);
    }

    [Fact]
    public void SaveKeepsEachTypeEncrypted()
    {
        if (Fresh.Enter(GetType())) return;
        string folder = Play.NewFolder();
        Play.Start("alice", folder);
        MyPlayerPrefs.SetInt("i", -7);
        MyPlayerPrefs.SetFloat("f", 0.25f);
        MyPlayerPrefs.SetString("s", "Kovač");
        MyPlayerPrefs.SetULong("u", ulong.MaxValue);
        MyPlayerPrefs.Save();
        string file = Directory.GetFiles(folder, "slot1.save", SearchOption.AllDirectories)[0];
        byte[] data = File.ReadAllBytes(file);
        Assert.Equal(new byte[] { 0xFF, 0, 0xFF, 0, MyPlayerPrefs.VERSION }, data.Take(5));
        Assert.DoesNotContain("Kova", System.Text.Encoding.UTF8.GetString(data));
        MyPlayerPrefs.Initialize();
        Assert.Equal(MyPlayerPrefs.VERSION, MyPlayerPrefs.saveVersion);
        Assert.Equal(-7, MyPlayerPrefs.GetInt("i"));
        Assert.Equal(0.25f, MyPlayerPrefs.GetFloat("f"));
        Assert.Equal("Kovač", MyPlayerPrefs.GetString("s"));
        Assert.Equal(ulong.MaxValue, MyPlayerPrefs.GetULong("u"));

        // A save written without encryption is read as it is.
        using (BinaryWriter w = new BinaryWriter(File.Create(file)))
        {
            w.Write("ah");
            w.Write("INT");
            w.Write(7);
        }
        MyPlayerPrefs.Initialize();
        Assert.Equal(0, MyPlayerPrefs.saveVersion);
        Assert.Equal(7, MyPlayerPrefs.GetInt("ah"));
        Assert.False(MyPlayerPrefs.HasKey("i"));
    }

    // A damaged save is dropped: the game starts anew and its next save is readable again.
    [Fact]
    public void UnreadableSaveStartsAnew()
    {
        string folder = Play.NewFolder();
        Fresh.Run(typeof(StartTests), nameof(StartTests.StartAs), "alice", folder, 1);
        string file = Directory.GetFiles(folder, "slot1.save", SearchOption.AllDirectories)[0];
        File.WriteAllBytes(file, File.ReadAllBytes(file).Take(20).ToArray());
        Fresh.Run(typeof(StartTests), nameof(StartTests.StartAs), "alice", folder, 1);
        Fresh.Run(typeof(StartTests), nameof(StartTests.StartAs), "alice", folder, 2);
    }
}
