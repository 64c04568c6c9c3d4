// Online jobs with several instances of the game stepped frame by frame together, each in a load of its own; the rules they rest on.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

// An instance of the game in a load of its own, driven through the public static methods of OnlineTests.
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

    readonly Type tests;
    readonly MethodInfo step;

    public Peer(string user, string folder)
    {
        Context load = new Context();
        tests = load.LoadFromAssemblyPath(typeof(Peer).Assembly.Location).GetType(nameof(OnlineTests));
        step = load.LoadFromAssemblyPath(typeof(PlayerLoop).Assembly.Location).GetType(typeof(PlayerLoop).FullName).GetMethod("Step");
        Do(nameof(OnlineTests.Boot), user, folder);
    }

    public void Step() { step.Invoke(null, null); }

    public object Do(string method, params object[] args)
    {
        try { return tests.GetMethod(method).Invoke(null, args); }
        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
    }

    public void Key(KeyCode key) { Do(nameof(OnlineTests.Press), (int)key); }
    public string Last(string who) { return (string)Do(nameof(OnlineTests.Seen), who); }
    public bool Saw(string line) { return (bool)Do(nameof(OnlineTests.Shown), line); }
    public string Slot(string name) { return (string)Do(nameof(OnlineTests.SlotOf), name); }
}

public class OnlineTests
{
    static Peer[] all;

#pragma warning disable xUnit1013
    // In a peer's load.
    public static void Boot(string user, string folder) { Play.Start(user, folder); }
    public static void Press(int key) { Input.PressKey((KeyCode)key); }
    public static string Seen(string who) { return Play.Last(who); }
    public static bool Shown(string line) { return Play.Screen.ToString().Contains(line + "\n"); }
    public static string State() { return MultiplayerClientState.ClientState + " " + GUIManager.Instance.StateMenu; }
    public static ulong LobbyId() { return ((SteamPlatform)Platform.Current).Network.Lobby.m_SteamID; }
    public static string Save() { return SaveManager.GetIntValue(IntKeys.LastSkill) + " " + SaveManager.GetULongValue(ULongKeys.TotalMultiPlays) + " " + SaveManager.GetULongValue(ULongKeys.TotalWins); }
    public static string Dump() { return Play.Screen.ToString(); }
    public static void Mark(string s) { Play.Screen.WriteLine("---- " + s); }
    public static void Leave() { Application.Quit(); PlayerLoop.Step(); }

    public static void Prepare(float exp, int character, int rank, int wins, int plays)
    {
        SaveManager.SetFloatValue(FloatKeys.Exp, exp);
        S.SetSelectedCharacter(0, character);
        SaveManager.SetIntValue(IntKeys.LastRank, rank);
        SaveManager.SetULongValue(ULongKeys.TotalWins, (ulong)wins);
        SaveManager.SetULongValue(ULongKeys.TotalMultiPlays, (ulong)plays);
    }

    // The right (or wrong) tool for the box under the local player's tools.
    public static void Hit(bool right)
    {
        MoveBox m = GameManager.Instance.playerManager[0].moveBox;
        Input.PressKey((m.lista[m.indexFirstBox].GetTypeBox() == BoxType.blue) == right ? KeyCode.D : KeyCode.A);
    }

    // The member of that name as this instance has it: id, character, rank, wins, the slot's ready text and dress.
    public static string SlotOf(string name)
    {
        foreach (LobbyMember m in LobbyMembersManager.LobbyMembers.Values)
            if (m.name == name)
            {
                OnlinePlayerPanel p = OnlineLobbyPanel.Instance.playerPanel[m.playerId];
                return string.Join(" ", m.playerId, m.charId, m.rank, m.wins, p.readyText.text, p.blacksmithCostume.groupSprite.torso.sprite.name);
            }
        return null;
    }
#pragma warning restore xUnit1013

    static void Run(float seconds)
    {
        for (int i = 0; i < seconds * 60; i++)
            foreach (Peer p in all) p.Step();
    }

    static void Until(Func<bool> done, float seconds = 10)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < seconds * 60, "not within " + seconds + " s");
            foreach (Peer p in all) p.Step();
        }
    }

    static void Keys(Peer p, params KeyCode[] keys)
    {
        foreach (KeyCode k in keys) { p.Key(k); Run(0.3f); }
    }

    static Peer[] Instances(params string[] users)
    {
        string folder = Play.NewFolder();
        return all = Array.ConvertAll(users, u => new Peer(u, folder));
    }

    static void Search(Peer p) { Keys(p, KeyCode.DownArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return); }
    static void Create(Peer p) { Keys(p, KeyCode.DownArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return); }

    // The host creates a game, the guest searches and joins it.
    static void Meet(Peer host, Peer guest)
    {
        Create(host);
        Search(guest);
        Until(() => host.Slot("bob") != null && guest.Last("Avatar 2 name") == "alice");
    }

    // Both ready, the owner's Play now: the first round's countdown on both.
    static void StartMatch(Peer host, Peer guest)
    {
        Keys(guest, KeyCode.Return);
        Keys(host, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return);
        Until(() => host.Last("P1 Countdown") == "1" && guest.Last("P1 Countdown") == "1");
        Run(1);
    }

    [Fact]
    public void SearchKeepsSearchingThenJoinsTheCreatedGame()
    {
        if (Fresh.Enter(GetType())) return;
        var (alice, bob) = Two(Instances("alice", "bob"));
        alice.Do(nameof(Prepare), 100f, 1, 7, 3, 0);
        Search(bob);
        Run(5);
        Assert.Equal("SEARCHING GAME", bob.Last("Status"));
        Assert.Equal("SearchingLobby inMain", bob.Do(nameof(State)));
        Create(alice);
        Assert.True(alice.Saw("[Status] CREATING GAME"));
        Until(() => bob.Slot("alice") != null && alice.Slot("bob") != null);
        Run(1);
        Assert.Equal("1 1 7 3 NOT READY Costumes/GhostSmith/torso", bob.Slot("alice"));
        Assert.Equal("alice", bob.Last("Avatar 2 name"));
        Assert.Equal("7", bob.Last("Avatar 2 rank"));
        Assert.Equal("12000", bob.Last("Avatar 2 skill"));
        Assert.Equal("1 0 0 0 NOT READY Costumes/BlackSmith/torso", alice.Slot("bob"));
        Assert.Equal("bob", alice.Last("Avatar 2 name"));
        Assert.Equal("WaitingForOpponent inOnlineLobby", alice.Do(nameof(State)));
    }

    [Fact]
    public void MatchExplore()
    {
        if (Fresh.Enter(GetType())) return;
        var (alice, bob) = Two(Instances("alice", "bob"));
        var w = Stopwatch.StartNew();
        try {
        alice.Do(nameof(Prepare), 0f, 0, 0, 0, 4);
        Meet(alice, bob);
        StartMatch(alice, bob);
        for (int i = 0; i < 20; i++) { alice.Do(nameof(Hit), true); Run(0.25f); }
        Run(4);
        foreach (Peer x in all) x.Do(nameof(Mark), "r1 " + w.ElapsedMilliseconds);
        Keys(alice, KeyCode.Return); Keys(bob, KeyCode.Return);
        Until(() => alice.Last("P1 Countdown") == "1" && bob.Last("P1 Countdown") == "1"); Run(1);
        bob.Do(nameof(Hit), false); Run(4);
        foreach (Peer x in all) x.Do(nameof(Mark), "r2 " + w.ElapsedMilliseconds);
        Keys(alice, KeyCode.Return); Keys(bob, KeyCode.Return);
        Until(() => alice.Last("P1 Countdown") == "1" && bob.Last("P1 Countdown") == "1"); Run(1);
        bob.Do(nameof(Hit), false); Run(5);
        foreach (Peer x in all) x.Do(nameof(Mark), "r3 " + w.ElapsedMilliseconds + " " + alice.Do(nameof(Save)) + " / " + bob.Do(nameof(Save)));
        Keys(alice, KeyCode.Return); Keys(bob, KeyCode.Return);
        Run(2);
        foreach (Peer x in all) x.Do(nameof(Mark), "lobby " + w.ElapsedMilliseconds);
        Keys(bob, KeyCode.Return); Keys(alice, KeyCode.Return);
        Until(() => alice.Last("P1 Countdown") == "1" && bob.Last("P1 Countdown") == "1"); Run(1);
        foreach (Peer x in all) x.Do(nameof(Mark), "m2 " + w.ElapsedMilliseconds);
        bob.Do(nameof(Leave)); all = new[] { alice };
        Run(5);
        alice.Do(nameof(Mark), "left " + w.ElapsedMilliseconds + " " + alice.Do(nameof(Save)) + " / " + bob.Do(nameof(Save)));
        Keys(alice, KeyCode.RightArrow, KeyCode.Return); Run(2);
        } finally {
        foreach (Peer x in new[] { alice, bob }) x.Do(nameof(Mark), w.ElapsedMilliseconds.ToString());
        File.WriteAllText("/tmp/ot/m0.txt", (string)alice.Do(nameof(Dump)));
        File.WriteAllText("/tmp/ot/m1.txt", (string)bob.Do(nameof(Dump)));
        }
    }

    static (Peer, Peer) Two(Peer[] p) { return (p[0], p[1]); }
}
