using UnityEngine;
using Xunit;

public class SplitScreenTests
{
    static void Hit(int p, bool right = true)
    {
        MoveBox m = Play.Find<GameManager>().playerManager[p].moveBox;
        bool blue = m.lista[m.indexFirstBox].GetTypeBox() == BoxType.blue;
        bool pliers = blue == right;
        Play.Key(p == 0 ? (pliers ? KeyCode.D : KeyCode.A) : (pliers ? KeyCode.RightArrow : KeyCode.LeftArrow), 0.3f);
    }

    [Fact]
    public void Explore()
    {
        if (Fresh.Enter(GetType())) return;
        Play.Start("alice", Play.NewFolder());
        Play.Key(KeyCode.DownArrow);
        Play.Key(KeyCode.Return);
        Play.Key(KeyCode.Return);
        Play.Key(KeyCode.Return, 6);
        Play.Screen.WriteLine("---- r1 playing");
        for (int i = 0; i < 5; i++) { Hit(0); Hit(1); }
        Hit(1, false);
        Play.Seconds(4);
        Play.Screen.WriteLine("---- r1 over? deaths " + SaveManager.GetULongValue(ULongKeys.TotalDeaths));
        Play.Key(KeyCode.Return, 6);
        Play.Screen.WriteLine("---- r2 playing");
        Hit(1);
        Play.Seconds(7);
        Play.Screen.WriteLine("---- r2 over?");
        Play.Key(KeyCode.Return, 6);
        Play.Screen.WriteLine("---- r3 playing");
        Hit(1);
        for (int i = 0; i < 24; i++) Hit(0);
        Play.Seconds(4);
        Play.Screen.WriteLine("---- r3 over?");
        Play.Key(KeyCode.Return, 6);
        Play.Screen.WriteLine("---- r4 playing");
        Hit(0, false);
        Play.Seconds(4);
        Play.Screen.WriteLine("---- r4 over?");
        System.IO.File.WriteAllText("/tmp/split/screen1.txt", Play.Screen.ToString());
    }
}
