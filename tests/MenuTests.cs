using UnityEngine;
using Xunit;

public class MenuTests
{
    internal static void Keys(params KeyCode[] keys) { foreach (KeyCode k in keys) Play.Key(k); }

    static string Dress(BlacksmithCostumes c) { return c.groupSprite.torso.sprite.name; }

    static string Selected { get { return InputHandlerManager.Instance.LastSelected.name; } }

    [Fact]
    public void ShopPicksAnUnlockedCharacterAndKeepsIt()
    {
        string folder = Play.NewFolder();
        Fresh.Run(GetType(), nameof(PickInTheShop), folder);
        Fresh.Run(GetType(), nameof(PickKept), folder);
    }

#pragma warning disable xUnit1013
    public void PickInTheShop(string folder)
    {
        Play.Start("alice", folder);
        SaveManager.SetFloatValue(FloatKeys.Exp, 99.5f);
        Keys(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Return);
        Assert.Equal("BLACKSMITH", Play.Last("Shop character"));
        Assert.Equal("SELECTED", Play.Last("Shop character state"));
        Keys(KeyCode.RightArrow, KeyCode.Return);
        Assert.Equal("GHOST SMITH", Play.Last("Shop character"));
        Assert.Equal("LVL2", Play.Last("Shop character state"));
        Assert.Equal("BLACKSMITH", Play.Last("Character"));
        Keys(KeyCode.Escape);
        Assert.Equal("trigger hide_popup", Play.Last("Shop popup"));
        Assert.Equal("Shop", Selected);

        // A level-up in a game flags the new character until the shop, opened from the end panel, has shown it.
        Keys(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.UpArrow);
        Play.SingleGame(10);
        Assert.True(Play.Find<ShopManager>().newCharacterInfo.activeSelf);
        Keys(KeyCode.RightArrow, KeyCode.Return, KeyCode.RightArrow);
        Assert.Equal("NEW", Play.Last("Shop character state"));
        Keys(KeyCode.Return);
        Assert.Equal("SELECTED", Play.Last("Shop character state"));
        Assert.Equal("GHOST SMITH", Play.Last("Character"));
        Keys(KeyCode.Escape);
        Assert.Equal("End shop", Selected);
        Assert.False(Play.Find<ShopManager>().newCharacterInfo.activeSelf);
        Keys(KeyCode.LeftArrow, KeyCode.Return);
        Assert.Equal("Costumes/GhostSmith/torso", Dress(GameManager.Instance.playerManager[0].blacksmithCostumes));
        Application.Quit();
        Play.Seconds(0.1f);
    }

    public void PickKept(string folder)
    {
        Play.Start("alice", folder);
        Assert.Equal("GHOST SMITH", Play.Last("Character"));
        Assert.Equal("Costumes/GhostSmith/torso", Dress(Play.Find<MenuHero>().blacksmithCostumes));
        Assert.False(Play.Find<ShopManager>().newCharacterInfo.activeSelf);
    }

    [Fact]
    public void SettingsChangeTheVolumesAndResetTheStats()
    {
        string folder = Play.NewFolder();
        Fresh.Run(GetType(), nameof(ChangeSettings), folder);
        Fresh.Run(GetType(), nameof(SettingsKept), folder);
    }

    public void ChangeSettings(string folder)
    {
        Play.Start("alice", folder);
        SaveManager.UpdateStat(StatisticID.TotalPlays, 3);
        SaveManager.UpdateStat(StatisticID.TotalHits, 40);
        Keys(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
        Assert.Equal("trigger show_popup", Play.Last("Settings popup"));
        Keys(KeyCode.Return, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return, KeyCode.Return, KeyCode.RightArrow, KeyCode.Return);
        Assert.Equal("80%", Play.Last("Music volume"));
        Assert.Equal("90%", Play.Last("Sound volume"));
        AudioManager audio = Play.Find<AudioManager>();
        Assert.Equal(0.8f, audio.audioSourceMusic.volume, 3);
        Assert.Equal(0.9f, audio.audioSourceSound.volume, 3);

        // The reset asks first: Escape cancels, Apply resets.
        Keys(KeyCode.DownArrow, KeyCode.Return);
        Assert.Equal("trigger show_popup", Play.Last("Reset stats popup"));
        Keys(KeyCode.Escape);
        Assert.Equal("trigger hide_popup", Play.Last("Reset stats popup"));
        Assert.Equal(3ul, SaveManager.GetULongValue(ULongKeys.TotalPlays));
        Keys(KeyCode.Return, KeyCode.LeftArrow, KeyCode.Return);
        Assert.Equal(0ul, SaveManager.GetULongValue(ULongKeys.TotalPlays));
        Assert.Equal(0ul, SaveManager.GetULongValue(ULongKeys.TotalHits));
        Assert.Equal(0, Platform.Current.GetIntUserStat(StatisticID.TotalHits));
        Keys(KeyCode.Escape);
        Assert.Equal("trigger hide_popup", Play.Last("Settings popup"));
        Assert.Equal("Settings", Selected);
        Application.Quit();
        Play.Seconds(0.1f);
    }

    public void SettingsKept(string folder)
    {
        Play.Start("alice", folder);
        Assert.Equal("80%", Play.Last("Music volume"));
        Assert.Equal("90%", Play.Last("Sound volume"));
        Assert.Equal(0.8f, Play.Find<AudioManager>().audioSourceMusic.volume, 3);
        Assert.Equal(0ul, SaveManager.GetULongValue(ULongKeys.TotalHits));
    }

    [Fact]
    public void StatisticsShowTheSave()
    {
        if (Fresh.Enter(GetType())) return;
        Play.Start("alice", Play.NewFolder());
        SaveManager.SetULongValue(ULongKeys.TotalWins, 2);
        SaveManager.SetULongValue(ULongKeys.TotalMultiPlays, 3);
        SaveManager.SetFloatValue(FloatKeys.Exp, 250);
        Play.SingleGame(5);
        string best = Play.Last("End best score");
        Keys(KeyCode.LeftArrow, KeyCode.Return);
        Assert.Equal("trigger show_popup", Play.Last("Statistics popup"));
        string[] shown = { Play.Last("Plays"), Play.Last("Deaths"), Play.Last("Hits"), Play.Last("Wins"), Play.Last("Online matches"), Play.Last("Best score"), Play.Last("Level") };
        Assert.Equal(new[] { "1", "1", "5", "2", "3", best, "3" }, shown);
        Assert.Equal(S.bestTimeGameplay / 1000, (long)System.TimeSpan.Parse("0:" + Play.Last("Best time")).TotalSeconds);
        Keys(KeyCode.Escape);
        Assert.Equal("trigger hide_popup", Play.Last("Statistics popup"));
        Assert.Equal("End statistics", Selected);
        Keys(KeyCode.Escape);
        Play.Seconds(1);
        Keys(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Return);
        Assert.Equal("trigger show_popup", Play.Last("Statistics popup"));
        Assert.Equal("1", Play.Last("Plays"));
        Keys(KeyCode.Escape);
        Assert.Equal("trigger hide_popup", Play.Last("Statistics popup"));
        Assert.Equal("Statistics", Selected);
    }

    [Fact]
    public void AchievementsAndLeaderboardsOpenTheOverlay()
    {
        if (Fresh.Enter(GetType())) return;
        Play.Start("alice", Play.NewFolder());
        string achievements = SteamServicesTests.Overlay(SteamServicesTests.ToAchievements);
        string leaderboards = SteamServicesTests.Overlay(KeyCode.RightArrow, KeyCode.Return);
        foreach (string overlay in new[] { achievements, leaderboards })
        {
            Assert.Contains("[Steam overlay] Achievements\n  BarbarianSmith: locked\n", overlay);
            Assert.Equal((int)AchievementID.Count, overlay.Split(": locked").Length - 1);
        }
    }

    [Fact]
    public void ExitQuitsAndSaves()
    {
        string folder = Play.NewFolder();
        Fresh.Run(GetType(), nameof(Exit), folder);
        Fresh.Run(typeof(StartTests), nameof(StartTests.StartAs), "alice", folder, 2);
    }

    public void Exit(string folder)
    {
        Play.Start("alice", folder);
        string online = System.IO.Directory.GetFiles(folder, "online", System.IO.SearchOption.AllDirectories)[0];
        Keys(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
        Assert.False(System.IO.File.Exists(online));
    }
}
