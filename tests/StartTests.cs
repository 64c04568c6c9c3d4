using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheMenuAndCountsLaunches()
    {
        if (Fresh.Enter(GetType())) return;
        string folder = Play.NewFolder();
        Play.Start("alice", folder, 0);
        // The first logo is hidden when the second plays.
        SplashNode[] logos = Play.Find<SplashScene>().nodes;
        for (int i = 0; i < 600 && !logos[1].gameObject.activeSelf; i++)
            PlayerLoop.Step();
        Assert.False(logos[0].gameObject.activeSelf);
        Play.Seconds(8);

        Assert.Equal("alice", Play.Last("Player name"));
        Assert.Equal("12000", Play.Last("Skill"));
        Assert.True(Play.Find<MenuAvatarPanel>().notYetText.activeSelf);
        Assert.Equal("0", Play.Last("Horseshoes"));
        Assert.Equal("BLACKSMITH", Play.Last("Character"));
        Assert.Equal(1, SaveManager.GetIntValue(IntKeys.LaunchTimes));
    }

    [Fact]
    public void SecondStartKeepsTheSaveAndCountsAgain()
    {
        string folder = Play.NewFolder();
        Fresh.Run(GetType(), nameof(StartAs), "bob", folder, 1);
        Fresh.Run(GetType(), nameof(StartAs), "bob", folder, 2);
        Fresh.Run(GetType(), nameof(StartAs), "carol", folder, 1);
    }

#pragma warning disable xUnit1013
    public void StartAs(string user, string folder, int launches)
    {
        Play.Start(user, folder);
        Assert.Equal(launches, SaveManager.GetIntValue(IntKeys.LaunchTimes));
        Application.Quit();
        Play.Seconds(0.1f);
    }
}
