using System;
using UnityEngine;
using Xunit;

public class SingleGameTests
{
    static KeyCode Right(bool right = true)
    {
        MoveBox m = Play.Find<PlayerManager>().moveBox;
        return (m.lista[m.indexFirstBox].GetTypeBox() == BoxType.blue) == right ? KeyCode.D : KeyCode.A;
    }
    static void St(string w) { PlayerLoop.Output.WriteLine("--- " + w + " " + GUIManager.Instance.StateGame + " " + GameManager.Instance.IsInputEnabled + " " + Play.Find<PlayerManager>().blacksmithManager.counterStrokesGameplay); }

    [Fact]
    public void Explore()
    {
        if (Fresh.Enter(GetType())) return;
        Play.Start("alice", Play.NewFolder());
        Play.Key(KeyCode.Return, 1.3f);
        St("x");
        Play.Key(KeyCode.X, 2);
        St("after x");
        Play.Key(Right(), 0.5f);
        Play.Key(Right(), 0.5f);
        Play.Key(Right(), 0.5f);
        St("after hits");
        Play.Key(KeyCode.Escape, 1);
        St("after esc");
        System.IO.File.WriteAllText("/tmp/single/out.txt", Play.Screen.ToString());
    }
}
