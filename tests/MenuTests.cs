using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Explore()
    {
        if (Fresh.Enter(GetType())) return;
        try {
        Play.Start("alice", Play.NewFolder());
        Play.Screen.WriteLine("KEY Enter");
        Play.Key(KeyCode.Return, 3);
        Play.Screen.WriteLine("KEY X");
        Play.Key(KeyCode.X, 5);
        for (int i = 0; i < 12; i++) {
            string c = Play.Last("P1 Conveyor");
            Play.Screen.WriteLine("KEY for " + c);
            Play.Key(c.StartsWith("B") ? KeyCode.D : KeyCode.A, 0.3f);
        }
        Play.Key(Play.Last("P1 Conveyor").StartsWith("B") ? KeyCode.A : KeyCode.D, 4);
        } finally {
        System.IO.File.WriteAllText("/tmp/mt/out.txt", Play.Screen.ToString());
        }
    }
}
