// Online play with several instances of the game stepped frame by frame together, each in a load of its own; the rules they rest on.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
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
    public static string Save() { return SaveManager.GetIntValue(IntKeys.LastSkill) + " " + SaveManager.GetULongValue(ULongKeys.TotalMultiPlays) + " " + SaveManager.GetULongValue(ULongKeys.TotalWins); }
    public static bool Failed() { return Play.Screen.ToString().Contains("Exception"); }
    public static string Timer() { Text t = Play.Find<LobbyTimerText>().timerText; return t.gameObject.activeSelf ? t.text : null; }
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

    static string folder;

    static Peer[] Instances(params string[] users)
    {
        folder = Play.NewFolder();
        return all = Array.ConvertAll(users, u => new Peer(u, folder));
    }

    static void Search(Peer p) { Keys(p, KeyCode.DownArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return); }
    static void Create(Peer p) { Keys(p, KeyCode.DownArrow, KeyCode.Return, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return); }

    // Every instance in the round, past its countdown.
    static void Round(int n)
    {
        Until(() => all.All(p => p.Last("P1 Round") == "ROUND " + n && ((string)p.Do(nameof(State))).StartsWith("Playing")), 15);
    }

    static void NoErrors(params Peer[] peers) { foreach (Peer p in peers) Assert.False((bool)p.Do(nameof(Failed))); }

    // Alice creates, Bob searches and joins; both ready, Alice's Play now starts the first round.
    static (Peer, Peer) Match()
    {
        Peer[] p = Instances("alice", "bob");
        Create(p[0]);
        Search(p[1]);
        Until(() => p[0].Last("Avatar 2 name") == "bob" && p[1].Last("Avatar 2 name") == "alice");
        Keys(p[1], KeyCode.Return);
        Keys(p[0], KeyCode.Return, KeyCode.DownArrow, KeyCode.Return);
        Round(1);
        return (p[0], p[1]);
    }

    [Fact]
    public void SearchKeepsSearchingThenJoinsTheCreatedGame()
    {
        if (Fresh.Enter(GetType())) return;
        Peer[] p = Instances("alice", "bob");
        Peer alice = p[0], bob = p[1];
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
        NoErrors(p);
    }

    [Fact]
    public void LobbyCharacterReadyBackPlayNowAndKickTimer()
    {
        if (Fresh.Enter(GetType())) return;
        Peer[] p = Instances("alice", "bob", "carol", "dave");
        Peer alice = p[0], bob = p[1], carol = p[2], dave = p[3];
        alice.Do(nameof(Prepare), 100f, 0, 0, 0, 0);
        Create(alice);
        Search(bob);
        Search(carol);
        Until(() => alice.Slot("carol") != null && carol.Slot("bob") != null);

        // Arrows: the two characters of level 2, round and round.
        Keys(alice, KeyCode.RightArrow);
        Assert.EndsWith("GhostSmith/torso", alice.Slot("alice"));
        Keys(alice, KeyCode.RightArrow);
        Assert.EndsWith("BlackSmith/torso", alice.Slot("alice"));
        Keys(alice, KeyCode.LeftArrow);
        Assert.EndsWith("GhostSmith/torso", alice.Slot("alice"));

        // Bob's Ready shows on every instance, also on Dave's, who joins later and fills the lobby: the kick timer runs.
        Keys(bob, KeyCode.Return);
        Search(dave);
        Until(() => dave.Slot("carol") != null);
        Run(2.5f);
        Assert.Equal("1 0 0 0 READY Costumes/BlackSmith/torso", alice.Slot("bob"));
        Assert.Equal("2 0 0 0 READY Costumes/BlackSmith/torso", carol.Slot("bob"));
        Assert.Equal("2 0 0 0 READY Costumes/BlackSmith/torso", dave.Slot("bob"));
        Assert.Equal("3 0 0 0 NOT READY Costumes/BlackSmith/torso", dave.Slot("carol"));
        foreach (Peer x in p) Assert.InRange(int.Parse((string)x.Do(nameof(Timer))), 5, 8);

        // Back: Dave is at the menu again, the others see his slot empty, the lobby is not full and the timer stops.
        Keys(dave, KeyCode.Escape);
        Run(1);
        Assert.Equal("trigger show_menu", dave.Last("Menu"));
        Assert.Equal("None inMain", dave.Do(nameof(State)));
        all = new[] { alice, bob, carol };
        Assert.Equal("EMPTY", alice.Last("Avatar 4 name"));
        Assert.Null(carol.Slot("dave"));
        Assert.Null(alice.Do(nameof(Timer)));

        // Two ready: Alice's Play now; Carol gets the kick timer, which counts down and readies her; the three play.
        Keys(alice, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return);
        Assert.EndsWith(" READY Costumes/GhostSmith/torso", carol.Slot("alice"));
        Assert.Equal("10", carol.Do(nameof(Timer)));
        Run(5);
        Assert.Equal("5", carol.Do(nameof(Timer)));
        Assert.Contains("NOT READY", alice.Slot("carol"));
        Round(1);
        Assert.True(bob.Saw("[Lobby P3 ready] READY"));
        Assert.Equal("ROUND 1", carol.Last("P3 Round"));
        NoErrors(p);
    }

    [Fact]
    public void MatchToThreeWinsSkillRematchLeaveAndQuit()
    {
        if (Fresh.Enter(GetType())) return;
        Peer alice, bob;
        (alice, bob) = Match();
        alice.Do(nameof(Prepare), 0f, 0, 0, 0, 4);

        // The same seed on every board, after the round's title and countdown.
        foreach (Peer x in all)
        {
            foreach (string line in new[] { "[P1 Round] ROUND 1", "[P2 Round] ROUND 1", "[P1 Countdown] 3", "[P1 Countdown] 2", "[P1 Countdown] 1" })
                Assert.True(x.Saw(line), line);
            Assert.Equal(alice.Last("P1 Boxes"), x.Last("P2 Boxes"));
            Assert.Equal(alice.Last("P1 Boxes"), x.Last("P1 Boxes"));
        }

        // Alice's hits show on Bob's board of her; 20 points ahead, Bob is defeated and Alice wins the round.
        for (int i = 0; i < 5; i++) { alice.Do(nameof(Hit), true); Run(0.3f); }
        Assert.Equal(alice.Last("P1 Score"), bob.Last("P2 Score"));
        Assert.Equal(alice.Last("P1 Boxes"), bob.Last("P2 Boxes"));
        for (int i = 0; i < 40 && alice.Last("P1 Score") != "20"; i++) { alice.Do(nameof(Hit), true); Run(0.3f); }
        Until(() => bob.Last("Online end panel") == "trigger show_popup");
        Assert.True(bob.Saw("[P1 Defeated] trigger show_popup"));
        foreach (Peer x in all)
        {
            Assert.Equal("alice", x.Last("Online place 1 Online name"));
            Assert.Equal("20", x.Last("Online place 1 Score"));
            Assert.Equal("bob", x.Last("Online place 2 Online name"));
            Assert.True(x.Saw("[Online place 1 Cup 1] play cupShop"));
        }

        // Play on both starts the next rounds; a wrong tool ends Bob's; at three wins the match is over.
        for (int round = 2; round <= 3; round++)
        {
            Run(1);
            Keys(alice, KeyCode.Return);
            Keys(bob, KeyCode.Return);
            Round(round);
            bob.Do(nameof(Hit), false);
            Until(() => alice.Last("Online end panel") == "trigger show_popup" && bob.Last("Online end panel") == "trigger show_popup");
            Assert.True(alice.Saw("[P2 Bad tool] trigger show_popup"));
            Assert.True(alice.Saw("[Online place 1 Cup " + round + "] play cupShop"));
        }
        Run(1);
        Assert.Equal("GAME OVER", alice.Last("Online end title"));
        Assert.Equal("+50", alice.Last("Skill change"));
        Assert.Equal("-", alice.Last("Rank change"));
        Assert.Equal("-50", bob.Last("Skill change"));
        Assert.Equal("NOT YET", bob.Last("Rank change"));
        Assert.Equal("12050 5 1", alice.Do(nameof(Save)));
        Assert.Equal("11950 1 0", bob.Do(nameof(Save)));
        Assert.Equal("12050", File.ReadAllText(Path.Combine(folder, "leaderboards", "Skill.txt")).Split(' ')[1]);
        Assert.Equal("1", alice.Last("Rank"));
        Assert.Equal("1", alice.Last("Avatar 1 rank"));
        Assert.Equal("12050", alice.Last("Avatar 1 skill"));

        // Rematch (once the rank change has gone): both back in the lobby; the owner ready last starts the next match on both.
        Run(2.5f);
        Keys(alice, KeyCode.Return);
        Keys(bob, KeyCode.Return);
        Run(1);
        Assert.Equal("trigger show_popup", bob.Last("Lobby"));
        Assert.Equal("1 0 1 1 NOT READY Costumes/BlackSmith/torso", bob.Slot("alice"));
        Assert.Equal("11950", alice.Last("Avatar 2 skill"));
        Keys(bob, KeyCode.Return);
        Keys(alice, KeyCode.Return);
        Round(1);

        // Bob leaves during the round: his board ends, Alice wins the match; leaving costs Bob twice the loss.
        bob.Do(nameof(Leave));
        all = new[] { alice };
        Until(() => alice.Last("Online end title") == "GAME OVER" && alice.Last("Online end panel") == "trigger show_popup");
        Assert.True(alice.Saw("[P2 Player left] trigger show_popup"));
        Assert.Equal("12099 6 2", alice.Do(nameof(Save)));
        Assert.Equal("11852 2 0", bob.Do(nameof(Save)));

        // Quit (once the rank change has gone): the main menu.
        Run(4);
        Keys(alice, KeyCode.RightArrow, KeyCode.Return);
        Run(1);
        Assert.Equal("trigger show_menu", alice.Last("Menu"));
        Assert.Equal("None inMain", alice.Do(nameof(State)));
        NoErrors(alice, bob);
    }

    [Fact]
    public void InviteOnTheCommandLineJoinsThatLobby()
    {
        if (Fresh.Enter(GetType())) return;
        Peer alice = Instances("alice")[0];
        StringWriter console = new StringWriter();
        TextWriter was = Console.Out;
        Console.SetOut(console);
        try { Create(alice); }
        finally { Console.SetOut(was); }
        string id = console.ToString().Split("Lobby created: ")[1].Trim();

        ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            { RedirectStandardInput = true, RedirectStandardOutput = true };
        foreach (string a in new[] { typeof(Scenes).Assembly.Location, "+connect_lobby", id }) start.ArgumentList.Add(a);
        start.Environment["STEAM_STANDIN_DIR"] = folder;
        start.Environment["STEAM_STANDIN_USER"] = "bob";
        StringBuilder seen = new StringBuilder();
        using (Process bob = Process.Start(start))
        {
            bob.OutputDataReceived += (s, e) => { lock (seen) seen.AppendLine(e.Data); };
            bob.BeginOutputReadLine();
            try
            {
                Until(() => { System.Threading.Thread.Sleep(15); lock (seen) return alice.Slot("bob") != null && seen.ToString().Contains("[Avatar 2 name] alice"); }, 25);
            }
            finally { bob.Kill(); bob.WaitForExit(); }
        }
        Assert.Equal("1", alice.Slot("bob").Split(' ')[0]);
    }

    [Fact]
    public void APeerThatStopsAnsweringTimesOutBackToTheMenu()
    {
        if (Fresh.Enter(GetType())) return;
        var (alice, bob) = Match();
        all = new[] { alice };
        Run(19);
        Assert.Equal("Playing inMain", alice.Do(nameof(State)));
        Run(2);
        Assert.Equal("Network timeout!", alice.Last("Status"));
        Assert.Equal("selected", alice.Last("Status back"));
        Keys(alice, KeyCode.Return);
        Run(1);
        Assert.Equal("trigger show_menu", alice.Last("Menu"));
        Assert.Equal("None inMain", alice.Do(nameof(State)));
        NoErrors(alice);
    }

    [Fact]
    public void MessagesReadBackWhatWasWritten()
    {
        if (Fresh.Enter(GetType())) return;
        Assert.Equal(new byte[] { (byte)GameNetworkMessage.Connect }, new BaseServerMessage(GameNetworkMessage.Connect).ToBytes());
        PlayerActionMessage action = BaseServerMessage.ReadMessage<PlayerActionMessage>(new PlayerActionMessage(1, 300).ToBytes());
        Assert.Equal((GameNetworkMessage.PlayerAction, 1, 300), (action.GetMessageType(), action.direction, action.points));
        PlayerFailMessage fail = BaseServerMessage.ReadMessage<PlayerFailMessage>(new PlayerFailMessage((byte)TypeGameOver.badTool, -2, true).ToBytes());
        Assert.Equal((GameNetworkMessage.PlayerFail, (byte)TypeGameOver.badTool, -2, true), (fail.GetMessageType(), fail.typeOver, fail.points, fail.isRed));
        PlayerForceFailMessage force = BaseServerMessage.ReadMessage<PlayerForceFailMessage>(new PlayerForceFailMessage(ulong.MaxValue - 5, 20).ToBytes());
        Assert.Equal((GameNetworkMessage.PlayerForceFail, ulong.MaxValue - 5, 20), (force.GetMessageType(), force.deadPlayerID, force.points));
        EndGameMessage end = BaseServerMessage.ReadMessage<EndGameMessage>(new EndGameMessage(76561198000000001, 42).ToBytes());
        Assert.Equal((GameNetworkMessage.EndGame, 76561198000000001UL, 42), (end.GetMessageType(), end.winnerSteamID, end.points));
    }

    static LobbyMember Member(ulong id, int playerId, int skill = 12000)
    {
        return LobbyMembersManager.LobbyMembers[id] = new LobbyMember { steamID = new CSteamID(id), playerId = playerId, skill = skill };
    }

    [Fact]
    public void MembersIdsReadyDeathsLeavingAndGameOver()
    {
        if (Fresh.Enter(GetType())) return;
        Play.Start("alice", Play.NewFolder());
        Play.Key(KeyCode.DownArrow);
        Play.Key(KeyCode.Return);
        Play.Key(KeyCode.DownArrow);
        Play.Key(KeyCode.DownArrow);
        Play.Key(KeyCode.Return, 2);
        ulong me = SteamUser.GetSteamID().m_SteamID;
        LobbyMember alice = LobbyMembersManager.LocalMember();
        Assert.Equal((0, "alice", false), (alice.playerId, alice.name, alice.ready));
        LobbyMembersManager.SetLobbyMemberData(MemberDataKey.Ready, true.ToString());
        LobbyMembersManager.RefreshMemberInfo(alice);
        Assert.True(alice.ready);

        LobbyMember bob = Member(1, 1), carol = Member(2, 2), dave = Member(3, 3);
        Assert.Same(carol, LobbyMembersManager.GetLobbyMemberById(2));

        // Bob leaves in game: kept aside, ready, and nobody waits for his connect.
        LobbyMembersManager.OnMemberLeftInGame(bob, 1);
        Assert.True(bob.ready && LobbyMembersManager.LeftMembers.ContainsKey(1));
        LobbyMembersManager.AddConnectedMember(2);
        Assert.False(LobbyMembersManager.CheckStartGame());
        LobbyMembersManager.AddConnectedMember(3);
        Assert.True(LobbyMembersManager.CheckStartGame());
        Assert.False(LobbyMembersManager.CheckStartGame());

        // The round is over when one or none is alive.
        LobbyMembersManager.LobbyMemberDied(1);
        LobbyMembersManager.LobbyMemberDied(2);
        Assert.True(LobbyMembersManager.IsLobbyMemberDead(2));
        Assert.False(LobbyMembersManager.IsLobbyMemberDead(3));
        Assert.False(LobbyMembersManager.IsGameOver());
        LobbyMembersManager.LobbyMemberDied(me);
        Assert.True(LobbyMembersManager.IsGameOver());
        LobbyMembersManager.LobbyMemberDied(3);
        Assert.True(LobbyMembersManager.IsGameOver());
        LobbyMembersManager.ClearDeadMembers();
        Assert.False(LobbyMembersManager.IsGameOver());

        // The next match of three: Bob's id goes past them, Dave takes the empty one.
        LobbyMembersManager.SetPlayersCount(3);
        LobbyMembersManager.UpdateEmptyLobbyMemberIds();
        Assert.Equal((0, 3, 2, 1), (alice.playerId, bob.playerId, carol.playerId, dave.playerId));
        LobbyMembersManager.OnMemberLeft(bob, 1);
        Assert.Null(LobbyMembersManager.GetLobbyMember(1));
    }

    [Fact]
    public void SkillChangesByTheEloRule()
    {
        if (Fresh.Enter(GetType())) return;
        Play.Start("alice", Play.NewFolder());
        ulong me = SteamUser.GetSteamID().m_SteamID;
        MultiplayerManager mp = MultiplayerManager.Instance;
        // Alice at 12000 (place 0) and the others' skills; Bob (1) wins when Alice loses.
        int Change(bool win, int mult, params int[] skills)
        {
            SaveManager.SetIntValue(IntKeys.LastSkill, 12000);
            LobbyMembersManager.LobbyMembers.Clear();
            Member(me, 0);
            for (int i = 1; i < skills.Length; i++) Member((ulong)i, i, skills[i]);
            GameManager.Instance.NewGame(skills.Length, 1);
            typeof(MultiplayerManager).GetField("winnerId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mp, 1);
            mp.CalculateEloChange(win, mult);
            return SaveManager.GetIntValue(IntKeys.LastSkill) - 12000;
        }
        Assert.Equal(50, Change(true, 1, 0, 12000));
        Assert.Equal(-50, Change(false, 1, 0, 12000));
        Assert.Equal(-44, Change(false, 1, 0, 12600));
        Assert.Equal(-88, Change(false, 2, 0, 12600));
        Assert.Equal(44, Change(true, 1, 0, 11400));
        Assert.Equal(51, Change(true, 1, 0, 5, 12600, 11400));
        Assert.Equal(6UL, SaveManager.GetULongValue(ULongKeys.TotalMultiPlays));
        Assert.Equal(3UL, SaveManager.GetULongValue(ULongKeys.TotalWins));
    }

    [Fact]
    public void LobbyTimerFiresOnceWhenItsTimeIsOut()
    {
        if (Fresh.Enter(GetType())) return;
        int fired = 0;
        LobbyTimer timer = new LobbyTimer(LobbyTimerType.KickTimer, 10, t => { Assert.Equal(LobbyTimerType.KickTimer, t); fired++; });
        timer.SetTimeOut(1);
        timer.Tick();
        Assert.False(timer.IsActive());
        timer.Start();
        for (int i = 0; i < 30; i++) timer.Tick();
        timer.Start();
        Assert.Equal(29 / 60f, timer.CurrentTime(), 4);
        Assert.Equal(31 / 60f, timer.NormalizedTime(), 4);
        for (int i = 0; i < 28; i++) timer.Tick();
        Assert.Equal(0, fired);
        timer.Tick();
        timer.Tick();
        Assert.Equal(1, fired);
        Assert.False(timer.IsActive());
        timer.Tick();
        Assert.Equal(1, fired);
        timer.Start();
        Assert.Equal(59 / 60f, timer.CurrentTime(), 4);
        timer.Stop();
        Assert.Equal(1f, timer.CurrentTime());
    }
}
