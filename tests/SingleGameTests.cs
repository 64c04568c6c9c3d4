using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class SingleGameTests
{
    static MoveBox Conveyor { get { return GameManager.Instance.playerManager[0].moveBox; } }

    static BoxType Under { get { return Conveyor.lista[Conveyor.indexFirstBox].GetTypeBox(); } }

    // The key for the box under the tools: the right tool, or the wrong one.
    static KeyCode Tool(bool right = true)
    {
        return (Under == BoxType.blue) == right ? KeyCode.D : KeyCode.A;
    }

    static int Points { get { return GameManager.Instance.GetPlayerPoints(0); } }

    static string Board(string name)
    {
        return File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("STEAM_STANDIN_DIR"), "leaderboards", name + ".txt")).Split(' ')[1];
    }

    [Fact]
    public void SingleGameScoresEndsAndShowsTheEndPanel()
    {
        string folder = Play.NewFolder();
        Fresh.Run(GetType(), nameof(PlayTwoGames), folder);
        Fresh.Run(GetType(), nameof(SaveHolds), folder);
    }

#pragma warning disable xUnit1013
    public void PlayTwoGames(string folder)
    {
        Play.Start("alice", folder);
        Play.Key(KeyCode.Return, 2.6f);
        Play.Key(KeyCode.A, 1.5f);
        Play.Key(KeyCode.D);
        Assert.Equal(2, Points);
        Play.Key(Tool(false), 4);
        Assert.Equal("trigger hide_popup", Play.Last("P1 Bad tool"));
        Assert.Null(Play.Last("P1 Flag best"));

        // Play again: a new seed and the countdown; the best of 2 is beaten, the level passed, horseshoes added (if a box has one).
        int seed = GameManager.Instance.playerManager[0].CurrentSeed;
        Play.Key(KeyCode.Return, 0.3f);
        Assert.Equal("3", Play.Last("P1 Countdown"));
        Play.Seconds(2.2f);
        Assert.Equal("1", Play.Last("P1 Countdown"));
        Assert.Equal("HIT", Play.Last("P1 Start word"));
        Assert.NotEqual(seed, GameManager.Instance.playerManager[0].CurrentSeed);
        int shoes = 0;
        while (Points < 10 || shoes == 0 && Points < 40)
        {
            int points = Points, shoe = Under == BoxType.redPlus ? 1 : 0;
            Play.Key(Tool(), 0.3f);
            Assert.Equal(points + 1, Points);
            shoes += shoe;
            Assert.Equal(shoes.ToString(), Play.Last("P1 Horseshoes"));
        }
        int score = Points;
        Assert.Contains("[P1 Flag level] LEVEL 2", Play.Screen.ToString());
        Assert.NotNull(Play.Last("P1 Flag best"));
        Play.Key(Tool(false), 1.8f);
        Assert.Equal("trigger show_popup", Play.Last("P1 Bad tool"));
        Assert.Equal(0.4f, GameManager.Instance.playerManager[0].blacksmithManager.counterStrokes.color.r, 3);
        Play.Seconds(3);

        Assert.Equal("+" + shoes, Play.Last("End plus horseshoes"));
        Assert.Equal((score + shoes).ToString(), Play.Last("End score"));
        Assert.Equal((score + shoes).ToString(), Play.Last("End best score"));
        Assert.Equal(shoes.ToString(), Play.Last("End horseshoes"));
        Assert.Equal(shoes.ToString(), Play.Last("Horseshoes"));
        Assert.Equal("LVL2", Play.Last("End Next level"));
        float exp = (2 + score) * 0.05f + shoes * 0.1f;
        Assert.Equal(exp, SaveManager.GetFloatValue(FloatKeys.Exp), 3);
        Assert.Equal(exp / 100f, Play.Find<SingleEndPanel>().levelProgressBar.progressBar.fillAmount, 3);
        Assert.Equal(2UL, SaveManager.GetULongValue(ULongKeys.TotalPlays));
        Assert.Equal(2UL, SaveManager.GetULongValue(ULongKeys.TotalDeaths));
        Assert.Equal((ulong)(2 + score), SaveManager.GetULongValue(ULongKeys.TotalHits));
        Assert.Equal((score + shoes).ToString(), Board("BestScore"));
        Assert.Equal(S.bestTimeGameplay.ToString(), Board("BestTime"));

        // Stats (left of Play), back, Shop (right of Play), back, then Escape quits to the main menu.
        Play.Key(KeyCode.LeftArrow);
        Play.Key(KeyCode.Return);
        Assert.Equal("2", Play.Last("Plays"));
        Assert.Equal("trigger show_popup", Play.Last("Statistics popup"));
        Play.Key(KeyCode.Escape);
        Play.Key(KeyCode.RightArrow);
        Play.Key(KeyCode.RightArrow);
        Play.Key(KeyCode.Return);
        Assert.Equal("trigger show_popup", Play.Last("Shop popup"));
        Play.Key(KeyCode.Escape);
        Assert.Equal("trigger hide_popup", Play.Last("Shop popup"));
        Play.Key(KeyCode.Escape, 1.5f);
        Assert.Equal("trigger show_menu", Play.Last("Menu"));
        Assert.Equal(StateGame.inMenu, GUIManager.Instance.StateGame);
        Application.Quit();
        Play.Seconds(0.1f);
    }

    public void SaveHolds(string folder)
    {
        Play.Start("alice", folder);
        Assert.Equal(2UL, SaveManager.GetULongValue(ULongKeys.TotalPlays));
        Assert.Equal(Board("BestScore"), S.bestCounterStrokesGameplay.ToString());
    }
#pragma warning restore xUnit1013

    [Fact]
    public void TutorialWaitsForHitAndCatchThenTheCountdownComes()
    {
        if (Fresh.Enter(GetType())) return;
        Play.Start("alice", Play.NewFolder());
        Play.Key(KeyCode.Return, 2.6f);
        Assert.Equal("trigger show_panel", Play.Last("Tutorial"));
        Assert.Equal(BoxType.red, Under);
        Assert.Equal(BoxType.blue, Conveyor.lista[Conveyor.indexFirstBox + 1].GetTypeBox());
        Play.Key(KeyCode.D);
        Assert.Equal(0, Points);
        Play.Key(KeyCode.A, 1.5f);
        Assert.Equal(1, Points);
        Play.Key(KeyCode.A);
        Assert.Equal(1, Points);
        Play.Key(KeyCode.D);
        Assert.Equal(2, Points);
        Assert.Equal("trigger hide_panel", Play.Last("Tutorial"));
        Play.Key(Tool(), 0.3f);
        Assert.Equal(3, Points);
        Play.Key(Tool(false), 4);
        Play.Key(KeyCode.Escape, 1.5f);

        // The second and third games: X skips the tutorial, also at once, before its hit step.
        foreach (float wait in new[] { 2.6f, 1.3f })
        {
            Play.Key(KeyCode.Return, wait);
            Assert.Equal("trigger show_panel", Play.Last("Tutorial"));
            Play.Key(KeyCode.X, 1.5f);
            Assert.Equal("trigger hide_panel", Play.Last("Tutorial"));
            Play.Key(Tool(), 0.3f);
            Play.Key(Tool(), 0.3f);
            Assert.Equal(2, Points);
            Play.Key(Tool(false), 4);
            Play.Key(KeyCode.Escape, 1.5f);
        }
        Assert.Equal(0, SaveManager.GetIntValue(IntKeys.TutorialCount));
        Play.Key(KeyCode.Return, 1.2f);
        Assert.Equal("trigger hide_panel", Play.Last("Tutorial"));
        Assert.Equal("3", Play.Last("P1 Countdown"));
    }

    [Fact]
    public void PauseResumesOrQuitsAndItsTimeIsNotCounted()
    {
        if (Fresh.Enter(GetType())) return;
        Play.Start("alice", Play.NewFolder());
        Play.Key(KeyCode.Return, 2.5f);
        Play.Key(KeyCode.X, 1);
        Stopwatch watch = Stopwatch.StartNew();
        Play.Key(Tool(), 0.3f);
        Play.Key(KeyCode.Escape, 1);
        Assert.Equal(StateGame.isPause, GUIManager.Instance.StateGame);
        Assert.Equal("trigger show_popup", Play.Last("Pause popup"));
        Play.Key(Tool(), 0.3f);
        Assert.Equal(1, Points);
        Play.Key(KeyCode.Escape);
        Assert.Equal("trigger hide_popup", Play.Last("Pause popup"));
        Play.Key(Tool(), 0.3f);
        Assert.Equal(2, Points);

        Play.Key(KeyCode.Escape, 1);
        System.Threading.Thread.Sleep(500);
        Play.Key(KeyCode.Return);
        Assert.Equal("trigger hide_popup", Play.Last("Pause popup"));
        Play.Key(Tool(), 0.3f);
        Assert.Equal(3, Points);
        Play.Key(Tool(false), 4);
        Assert.True(S.minusTimePause >= 500);
        Assert.InRange(S.bestTimeGameplay, 0, watch.ElapsedMilliseconds - 500);

        // Play again, pause after the countdown, Quit (Q) goes back to the main menu.
        Play.Key(KeyCode.Return, 3);
        Play.Key(KeyCode.Escape, 1);
        Assert.Equal("trigger show_popup", Play.Last("Pause popup"));
        Play.Key(KeyCode.Q, 1.5f);
        Assert.Equal("trigger show_menu", Play.Last("Menu"));
        Assert.Equal(StateGame.inMenu, GUIManager.Instance.StateGame);
        Assert.False(GameManager.Instance.playerManager[0].IsPlayerActive);
    }
}
