using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SingleRulesTests
{
    static PlayerManager P1 { get { return GameManager.Instance.playerManager[0]; } }

    static string Boxes(int seed)
    {
        P1.SetSeed(seed);
        P1.moveBox.RestartStage();
        string boxes = "";
        for (int i = 0; i < 40; i++)
        {
            boxes += P1.moveBox.lista[P1.moveBox.indexFirstBox].GetTypeBox() + " ";
            P1.moveBox.MovesBox();
        }
        return boxes;
    }

    static bool[] Marks(System.Func<Box, SpriteRenderer> mark)
    {
        P1.moveBox.RestartStage();
        P1.moveBox.MovesBox();
        P1.moveBox.MovesBox();
        return P1.moveBox.lista.Select(b => mark(b).enabled).ToArray();
    }

    [Fact]
    public void ConveyorFollowsItsSeedAndMarksTheLastAndBestScores()
    {
        if (Fresh.Enter(GetType())) return;
        Play.Start("alice", Play.NewFolder());
        Assert.Equal(Boxes(7), Boxes(7));
        Assert.NotEqual(Boxes(7), Boxes(8));
        Assert.Contains("redPlus", Boxes(7));
        P1.moveBox.RestartStage(true);
        Assert.Equal(BoxType.red, P1.moveBox.lista[0].GetTypeBox());
        Assert.Equal(BoxType.blue, P1.moveBox.lista[1].GetTypeBox());

        // Box n gives the score n; after two moves the ring holds boxes 7, 8, 3, 4, 5, 6.
        S.SetLastCounterStrokesGameplay(0, 3);
        S.bestCounterStrokesGameplay = 8;
        Assert.Equal(new[] { false, false, true, false, false, false }, Marks(b => b.spriteRendererLast));
        Assert.Equal(new[] { false, true, false, false, false, false }, Marks(b => b.spriteRendererBest));
        S.GameMode = GameMode.Local;
        Assert.DoesNotContain(true, Marks(b => b.spriteRendererBest));
    }

    static void Press(BoxType type, KeyCode key, float seconds = 0.3f)
    {
        P1.moveBox.lista[P1.moveBox.indexFirstBox].SetBox(type, false, false);
        Play.Key(key, seconds);
    }

    [Fact]
    public void ToolsScoreOnTheirBoxesAndTheWrongOneEndsTheGame()
    {
        if (Fresh.Enter(GetType())) return;
        Play.Start("alice", Play.NewFolder());
        Play.Key(KeyCode.Return, 2.5f);
        Play.Key(KeyCode.X, 1);
        Press(BoxType.redPlus, KeyCode.A);
        Assert.Equal("trigger hit_red_shoe", Play.Last("P1 Hit effect"));
        Press(BoxType.red, KeyCode.A);
        Assert.Equal("trigger hit_red_ok", Play.Last("P1 Hit effect"));
        Press(BoxType.blue, KeyCode.D);
        Assert.Equal("trigger hit_blue_ok", Play.Last("P1 Hit effect"));
        Assert.Equal(3, GameManager.Instance.GetPlayerPoints(0));
        Assert.Equal("1", Play.Last("P1 Horseshoes"));

        // Pliers on a red box with a shoe, then (played again) the hammer on a blue one.
        Press(BoxType.redPlus, KeyCode.D, 1.5f);
        Assert.Equal("trigger hit_blue_bad", Play.Last("P1 Hit effect"));
        Assert.True(GameManager.Instance.IsPlayerDead(0));
        Assert.Equal(3, GameManager.Instance.GetPlayerPoints(0));
        Play.Seconds(3);
        Play.Key(KeyCode.Return, 2.5f);
        Assert.False(GameManager.Instance.IsPlayerDead(0));
        Press(BoxType.blue, KeyCode.A, 1.5f);
        Assert.Equal("trigger hit_red_bad", Play.Last("P1 Hit effect"));
        Assert.Equal("trigger bum", Play.Last("P1 Explosion"));
        Assert.True(GameManager.Instance.IsPlayerDead(0));
    }

    static void Hits(int count)
    {
        for (int i = 0; i < count; i++)
            P1.blacksmithManager.hammerManager.EventHitHammer();
    }

    [Fact]
    public void LevelsUnlockAsTheHitsPassTheirMarks()
    {
        if (Fresh.Enter(GetType())) return;
        Play.Start("alice", Play.NewFolder());
        S.bestCounterStrokesGameplay = 1000;
        Play.Key(KeyCode.Return, 2.5f);
        Play.Key(KeyCode.X, 1);
        BlacksmithManager smith = P1.blacksmithManager;
        Text flag = P1.InGameGUI.text_PopupFlagLevel;
        smith.moveBox.lista[smith.moveBox.indexFirstBox].SetBox(BoxType.red, false, false);
        Hits(9);
        Assert.Equal(0, smith.GetCurrentLevel());
        Hits(1);
        Assert.Equal(1, smith.GetCurrentLevel());
        Assert.Equal("LEVEL 2", flag.text);
        Assert.True(P1.backgroundManager.backgrounds[1].enabled);

        // A flag that comes while another shows is dropped.
        Hits(15);
        Assert.Equal(2, smith.GetCurrentLevel());
        Assert.Equal("LEVEL 2", flag.text);
        Assert.True(P1.backgroundManager.backgrounds[2].enabled);
        Play.Seconds(2);
        Hits(20);
        Assert.Equal("LEVEL 4", flag.text);
        Hits(500);
        Assert.Equal(S.unlockNextLevel.Length - 1, smith.GetCurrentLevel());
    }

    [Fact]
    public void EndPanelAddsHorseshoesBestAndExperience()
    {
        if (Fresh.Enter(GetType())) return;
        Play.Start("alice", Play.NewFolder());
        Assert.Equal(1f, SaveManager.GetLevelForExp(0));
        Assert.Equal(3.5f, SaveManager.GetLevelForExp(250));
        foreach (var (exp, level, progress) in new[] { (-300f, 1, 0f), (250f, 3, 0.5f), (1234f, 13, 0.34f), (5000f, 13, 0f) })
        {
            SaveManager.SetFloatValue(FloatKeys.Exp, exp);
            Assert.Equal(level, SaveManager.GetCurrentLevel());
            Assert.Equal(progress, SaveManager.GetLevelProgress(), 3);
        }

        // 15 hits and 10 horseshoes beat the best of 20: the horseshoes count in, the best shown never drops below 20.
        SingleEndPanel end = Play.Find<SingleEndPanel>();
        S.bestCounterStrokesGameplay = 20;
        S.amountHorseshoeGame = 5;
        SaveManager.SetFloatValue(FloatKeys.Exp, 99);
        GameManager.Instance.ResetPlayers();
        GameManager.Instance.SetPlayerPoints(0, 15);
        int lines = Play.Screen.ToString().Length;
        end.PrepareData(15, 10);
        end.Show();
        Play.Seconds(3);
        string[] best = Play.Screen.ToString().Substring(lines).Split('\n').Where(l => l.StartsWith("[End best score] ")).ToArray();
        Assert.All(best, l => Assert.InRange(int.Parse(l.Substring(17)), 20, 25));
        Assert.Equal("25", Play.Last("End best score"));
        Assert.Equal("25", Play.Last("End score"));
        Assert.Equal("15", Play.Last("End horseshoes"));
        Assert.Equal("15", Play.Last("Horseshoes"));
        Assert.Equal(25, MyPlayerPrefs.GetInt("bcsg", 0));
        Assert.Equal(15, MyPlayerPrefs.GetInt("lcsg", 0));
        Assert.Equal(15UL, SaveManager.GetULongValue(ULongKeys.TotalHits));
        Assert.Equal(100.75f, SaveManager.GetFloatValue(FloatKeys.Exp), 3);
        Assert.Equal(new[] { 0, 1, 0 }, S.newCharacterUnlock.Take(3));
        Assert.Equal("LVL3", Play.Last("End Next level"));

        // 3 hits don't beat 25; at the top level no experience is added.
        SaveManager.SetFloatValue(FloatKeys.Exp, 1300);
        GameManager.Instance.ResetPlayers();
        GameManager.Instance.SetPlayerPoints(0, 3);
        end.PrepareData(3, 0);
        end.Show();
        Play.Seconds(1);
        Assert.Equal("25", Play.Last("End best score"));
        Assert.Equal(25, S.bestCounterStrokesGameplay);
        Assert.Equal("MAX", Play.Last("End Next level"));
        Assert.Equal(1300f, SaveManager.GetFloatValue(FloatKeys.Exp));

        // A best beaten in the game itself, without horseshoes, is saved too.
        GameManager.Instance.SetPlayerPoints(0, 30);
        GameManager.Instance.CheckBestFlag(0);
        end.PrepareData(30, 0);
        Assert.Equal(30, MyPlayerPrefs.GetInt("bcsg", 0));
    }
}
