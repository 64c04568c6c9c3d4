using UnityEngine;
using Xunit;

public class MenuTests
{
    static void Keys(params KeyCode[] keys) { foreach (KeyCode k in keys) Play.Key(k); }

    // A single game from the menu's Play: the tutorial skipped, the right tool on the coming boxes at a quick pace, then the wrong one.
    static void PlaySingle(int hits)
    {
        Play.Key(KeyCode.Return, 3);
        Play.Key(KeyCode.X, 1);
        MoveBox m = GameManager.Instance.playerManager[0].moveBox;
        for (int i = 0, first = m.indexFirstBox; i <= hits; i++)
            Play.Key((m.lista[(first + i) % m.lista.Count].GetTypeBox() == BoxType.blue) == (i < hits) ? KeyCode.D : KeyCode.A, 0.15f);
        Play.Seconds(3);
    }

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
        try {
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
        PlaySingle(10);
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
        } finally {
        System.IO.File.WriteAllText("/tmp/mt/out.txt", Play.Screen.ToString());
        }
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
        try {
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
        } finally {
        System.IO.File.WriteAllText("/tmp/mt/out.txt", Play.Screen.ToString());
        }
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
        try {
        Play.Start("alice", Play.NewFolder());
        SaveManager.SetULongValue(ULongKeys.TotalWins, 2);
        SaveManager.SetULongValue(ULongKeys.TotalMultiPlays, 3);
        SaveManager.SetFloatValue(FloatKeys.Exp, 250);
        PlaySingle(5);
        string best = Play.Last("End best score");
        Keys(KeyCode.LeftArrow, KeyCode.Return);
        Assert.Equal("trigger show_popup", Play.Last("Statistics popup"));
        string[] shown = { Play.Last("Plays"), Play.Last("Deaths"), Play.Last("Hits"), Play.Last("Wins"), Play.Last("Online matches"), Play.Last("Best score"), Play.Last("Level") };
        Assert.Equal(new[] { "1", "1", "5", "2", "3", best, "3" }, shown);
        Assert.Equal(S.bestTimeGameplay / 1000, (long)System.TimeSpan.Parse("0:" + Play.Last("Best time")).TotalSeconds);
        Keys(KeyCode.Escape);
        Assert.Equal("trigger hide_popup", Play.Last("Statistics popup"));
        Assert.Equal("End statistics", Selected);
        } finally {
        System.IO.File.WriteAllText("/tmp/mt/out.txt", Play.Screen.ToString());
        }
    }
}
