using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SteamServicesTests
{
    static string Overlay()
    {
        TextWriter console = Console.Out;
        Console.SetOut(Play.Screen);
        int from = Play.Screen.ToString().Length;
        for (int i = 0; i < 3; i++) Play.Key(KeyCode.DownArrow);
        for (int i = 0; i < 3; i++) Play.Key(KeyCode.RightArrow);
        Play.Key(KeyCode.Return);
        Console.SetOut(console);
        return Play.Screen.ToString().Substring(from);
    }

    static readonly string[] Four = { "BarbarianSmith", "RepeatableSmith", "DoubleHIT", "LoyalSmith" };

    [Fact]
    public void AchievementsUnlockByTheirRulesAndStay()
    {
        string folder = Play.NewFolder();
        Fresh.Run(GetType(), nameof(Achieve), folder);
        Fresh.Run(GetType(), nameof(Achieved), folder);
    }

#pragma warning disable xUnit1013
    // Level 5 (from 395 experience), 200 points, ten hits within two seconds; the next start is the seventh.
    public void Achieve(string folder)
    {
        Play.Start("alice", folder);
        SaveManager.SetIntValue(IntKeys.LaunchTimes, 6);
        SaveManager.SetFloatValue(FloatKeys.Exp, 395);
        Play.SingleGame(200);
        Play.Key(KeyCode.Escape, 2);
        string overlay = Overlay();
        for (int i = 0; i < 4; i++)
            Assert.Contains("  " + Four[i] + (i < 3 ? ": unlocked" : ": locked"), overlay);
        Assert.Contains("  OgreSmith: locked", overlay);
        Application.Quit();
        Play.Seconds(0.1f);
    }

    public void Achieved(string folder)
    {
        Play.Start("alice", folder);
        string overlay = Overlay();
        foreach (string a in Four)
            Assert.Contains("  " + a + ": unlocked", overlay);
    }
}
