// Split screen: two players on one keyboard, the rounds, the anvil heat, the tug-of-war, the match of three wins.
using System.Linq;
using UnityEngine;
using Xunit;

public class SplitScreenTests
{
    static GameManager Game { get { return Play.Find<GameManager>(); } }

    static int[] Wins { get { return new[] { Game.GetPlayerWins(0), Game.GetPlayerWins(1) }; } }

    static int Cups(PlayerWinsCounter counter) { return counter.cupSwitchers.Count(c => c.cupImage.activeSelf); }

    static int PanelCups(int place) { return Cups(Play.Find<LocalEndPanel>().resultPlayerLabel[place].playerWinsCounter); }

    // From the program's start: Multiplayer, Split screen, Play, then the round's countdown.
    static void StartSplitScreen()
    {
        Play.Start("alice", Play.NewFolder());
        Play.Key(KeyCode.DownArrow);
        Play.Key(KeyCode.Return);
        Play.Key(KeyCode.Return);
        Play.Key(KeyCode.Return, 6);
    }

    // The player's key for the box under the tools (hammer for red, pliers for blue), or with right false the other tool.
    static void Hit(int player, bool right = true)
    {
        MoveBox m = Game.playerManager[player].moveBox;
        bool pliers = (m.lista[m.indexFirstBox].GetTypeBox() == BoxType.blue) == right;
        Play.Key(player == 0 ? (pliers ? KeyCode.D : KeyCode.A) : (pliers ? KeyCode.RightArrow : KeyCode.LeftArrow), 0.3f);
    }

    [Fact]
    public void TwoPlayRoundsOnOneKeyboardAndEscapeToTheMenu()
    {
        if (Fresh.Enter(GetType())) return;
        StartSplitScreen();
        Assert.Equal("ROUND 1", Play.Last("P1 Round"));
        Assert.Equal("ROUND 1", Play.Last("P2 Round"));
        Assert.Equal(Play.Last("P1 Boxes"), Play.Last("P2 Boxes"));

        Hit(0);
        Hit(0);
        Hit(1);
        Hit(1, false);
        Play.Seconds(1.2f);
        Assert.Equal("trigger show_popup", Play.Last("P2 Bad tool"));
        Play.Seconds(2);
        Assert.Equal("ROUND 1", Play.Last("Round panel title"));
        Assert.Equal("PLAYER 1", Play.Last("Round place 1 Name"));
        Assert.Equal("2", Play.Last("Round place 1 Score"));
        Assert.Equal("PLAYER 2", Play.Last("Round place 2 Name"));
        Assert.Equal("1", Play.Last("Round place 2 Score"));
        Assert.Equal(new[] { 1, 0 }, new[] { PanelCups(0), PanelCups(1) });

        Play.Key(KeyCode.Return, 6);
        Assert.Equal("ROUND 2", Play.Last("P1 Round"));
        Assert.Equal("0", Play.Last("P1 Score"));
        Assert.Equal("0", Play.Last("P2 Score"));
        Assert.Equal(Play.Last("P1 Boxes"), Play.Last("P2 Boxes"));

        Hit(1);
        Play.Seconds(5.2f);
        Assert.Equal("trigger show_popup", Play.Last("P1 End of time"));
        Play.Seconds(2);
        Assert.Equal("ROUND 2", Play.Last("Round panel title"));
        Assert.Equal("PLAYER 2", Play.Last("Round place 1 Name"));
        Assert.Equal(new[] { 1, 1 }, new[] { PanelCups(0), PanelCups(1) });
        Assert.Equal(2UL, SaveManager.GetULongValue(ULongKeys.TotalDeaths));

        Play.Key(KeyCode.Escape, 2);
        Assert.Equal("trigger show_menu", Play.Last("Menu"));
        Assert.Equal(StateGame.inMenu, Play.Find<GUIManager>().StateGame);
        Assert.False(Game.playerManager[0].IsPlayerActive);
    }

    [Fact]
    public void TheAnvilRunsFromTheFirstHitForHalfItsTimeAndAHitAddsHeat()
    {
        if (Fresh.Enter(GetType())) return;
        StartSplitScreen();
        Play.Seconds(5.5f);
        Assert.False(Game.IsPlayerDead(0) || Game.IsPlayerDead(1));

        Hit(0);
        Play.Seconds(4.6f);
        Assert.False(Game.IsPlayerDead(1));
        Play.Seconds(0.3f);
        Assert.True(Game.IsPlayerDead(1));
        Assert.False(Game.IsPlayerDead(0));
        Play.Seconds(0.5f);
        Assert.Equal("trigger show_popup", Play.Last("P2 End of time"));
        Assert.Equal(new[] { 1, 0 }, Wins);
    }

    [Fact]
    public void ANewRoundStartsTheAnvilAtTheFirstLevelsHeat()
    {
        if (Fresh.Enter(GetType())) return;
        StartSplitScreen();
        for (int i = 0; i <= S.unlockNextLevel[1]; i++)
            Hit(0);
        Assert.Equal(1, Game.playerManager[0].blacksmithManager.GetCurrentLevel());
        Play.Seconds(4);
        Play.Key(KeyCode.Return, 6);
        Assert.Equal("ROUND 2", Play.Last("P1 Round"));

        Hit(1);
        Play.Seconds(4.6f);
        Assert.False(Game.IsPlayerDead(0));
        Play.Seconds(0.3f);
        Assert.True(Game.IsPlayerDead(0));
    }

    [Fact]
    public void TwentyPointsBehindIsADefeatAndTheThirdWinEndsTheMatchForARematch()
    {
        if (Fresh.Enter(GetType())) return;
        StartSplitScreen();
        Game.SetPlayerWins(0, 2);
        Game.SetPlayerPoints(1, 3);
        Game.SetPlayerPoints(0, 22);
        Game.OnPointsChanged();
        Assert.False(Game.IsPlayerDead(1));
        Game.SetPlayerPoints(0, 23);
        Game.OnPointsChanged();
        Play.Seconds(1);
        Assert.Equal("trigger show_popup", Play.Last("P2 Defeated"));
        Play.Seconds(1);
        Assert.Equal(new[] { 3, 0 }, Wins);
        Assert.Equal(1UL, SaveManager.GetULongValue(ULongKeys.TotalDeaths));
        Assert.Equal("GAME OVER", Play.Last("Round panel title"));
        Assert.Equal(3, PanelCups(0));
        Assert.Equal("selected", Play.Last("Rematch"));

        Play.Key(KeyCode.Return, 1);
        Assert.Equal(new[] { 0, 0 }, Wins);
        Assert.Equal(0, Cups(Game.playerManager[0].InGameGUI.playerWinsCounter));
        Assert.Equal("ROUND 1", Play.Last("P1 Round"));
    }

    [Fact]
    public void ProgressIsTheGapToTheBestLivingOpponent()
    {
        if (Fresh.Enter(GetType())) return;
        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        game.ResetPlayers();
        Assert.Equal(0.5f, game.GetProgress(PlayerID.One));
        game.SetPlayerPoints(0, 30);
        game.SetPlayerPoints(1, 40);
        game.SetPlayerPoints(2, 35);
        Assert.Equal(0.25f, game.GetProgress(PlayerID.One), 4);
        Assert.Equal(0.625f, game.GetProgress(PlayerID.Two), 4);
        game.SetPlayerDead(1, true);
        Assert.Equal(0.375f, game.GetProgress(PlayerID.One), 4);
        game.SetPlayerPoints(2, 55);
        Assert.Equal(0f, game.GetProgress(PlayerID.One));
        Assert.Equal(1f, game.GetProgress((PlayerID)2));
    }

    [Fact]
    public void ResultsPutMostWinsFirstAndThreeWinsEndTheMatch()
    {
        if (Fresh.Enter(GetType())) return;
        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        game.ResetPlayers();
        game.SetPlayerWins(0, 2);
        game.SetPlayerWins(1, 2);
        game.SetPlayerWins(2, 1);
        Assert.Equal(new[] { 1, 0, 2, 3 }, game.GetPlayerResultList());
        Assert.False(game.IsMatchOver());
        game.IncreasePlayerWins(0);
        Assert.Equal(new[] { 0, 1, 2, 3 }, game.GetPlayerResultList());
        Assert.True(game.IsMatchOver());
    }
}
