// Online jobs: instances of the game in loads of their own, stepped frame by frame together; the rules they rest on.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

// Another instance of the game in this process: a load of its own, stepped beside the test's load.
class Peer
{
    class Context : AssemblyLoadContext
    {
        readonly string folder = Path.GetDirectoryName(typeof(Peer).Assembly.Location);
        public Context() : base(true) { }
        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(folder, name.Name + ".dll");
            return name.Name.StartsWith("xunit") || !File.Exists(path) ? null : LoadFromAssemblyPath(path);
        }
    }

    readonly Context load = new Context();
    readonly Type tests;
    readonly MethodInfo step;

    public Peer(string user, string folder)
    {
        tests = load.LoadFromAssemblyPath(typeof(Peer).Assembly.Location).GetType(nameof(OnlineTests));
        step = load.LoadFromAssemblyPath(typeof(PlayerLoop).Assembly.Location).GetType(typeof(PlayerLoop).FullName).GetMethod("Step");
        Do(nameof(OnlineTests.Boot), user, folder);
    }

    public void Step() { step.Invoke(null, null); }

    // Runs a public static method of OnlineTests in the peer's load.
    public object Do(string method, params object[] args)
    {
        try { return tests.GetMethod(method).Invoke(null, args); }
        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
    }

    public void Key(KeyCode key) { Do(nameof(OnlineTests.Press), (int)key); }
    public string Last(string who) { return (string)Do(nameof(OnlineTests.Seen), who); }
    public void Unload() { Do(nameof(OnlineTests.Quit)); load.Unload(); }
}

public class OnlineTests
{
#pragma warning disable xUnit1013
    public static void Boot(string user, string folder) { Play.Start(user, folder); }
    public static void Press(int key) { Input.PressKey((KeyCode)key); }
    public static string Seen(string who) { return Play.Last(who); }
    public static string All() { return Play.Screen.ToString(); }
    public static void Mark(string s) { Play.Screen.WriteLine(s); }
    public static void Hit(bool right)
    {
        MoveBox m = GameManager.Instance.playerManager[0].moveBox;
        Input.PressKey((m.lista[m.indexFirstBox].GetTypeBox() == BoxType.blue) == right ? KeyCode.D : KeyCode.A);
    }
    public static void Quit() { Application.Quit(); PlayerLoop.Step(); }
#pragma warning restore xUnit1013

    // Steps the test's own instance and the peers together.
    static void Run(float seconds, params Peer[] peers)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            PlayerLoop.Step();
            foreach (Peer p in peers) p.Step();
        }
    }

    static void Key(KeyCode key, float seconds, params Peer[] peers)
    {
        Input.PressKey(key);
        Run(seconds, peers);
    }

    [Fact]
    public void Explore()
    {
        if (Fresh.Enter(GetType())) return;
        var w = System.Diagnostics.Stopwatch.StartNew();
        string folder = Play.NewFolder();
        Play.Start("alice", folder);
        Peer bob = new Peer("bob", folder);
        long t0 = w.ElapsedMilliseconds;
        Key(KeyCode.DownArrow, 0.5f, bob); Key(KeyCode.Return, 0.5f, bob); Key(KeyCode.DownArrow, 0.3f, bob); Key(KeyCode.DownArrow, 0.3f, bob);
        Key(KeyCode.Return, 3f, bob);
        bob.Key(KeyCode.DownArrow); Run(0.5f, bob); bob.Key(KeyCode.Return); Run(0.5f, bob); bob.Key(KeyCode.DownArrow); Run(0.5f, bob); bob.Key(KeyCode.Return); Run(5f, bob);
        Key(KeyCode.Return, 1f, bob);
        bob.Key(KeyCode.Return); Run(1f, bob);
        Key(KeyCode.DownArrow, 0.5f, bob);
        Key(KeyCode.Return, 8f, bob);
        for (int r = 0; r < 3; r++)
        {
            for (int i = 0; i < 5; i++) { Hit(true); Run(0.3f, bob); }
            bob.Do(nameof(Hit), false); Run(8f, bob);
            Play.Screen.WriteLine("---- next"); bob.Do(nameof(Mark), "---- next");
            Key(KeyCode.Return, 0.5f, bob); bob.Key(KeyCode.Return); Run(6f, bob);
        }
        File.WriteAllText("/tmp/ot/a.txt", Play.Screen.ToString() + "\n---- " + t0 + " " + w.ElapsedMilliseconds);
        File.WriteAllText("/tmp/ot/b.txt", (string)bob.Do(nameof(All)));
        bob.Unload();
    }
}
