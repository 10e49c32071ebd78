/*
 * Plays an online Versus match between the game client and a second player that is a plain UDP
 * socket of the test, against the match server hosted in-process. The game server reports the
 * outer socket's port as the match port, so the client talks to the relay. The relay logs each
 * client request and forwards it through inner to the server's real port, then sends the server's
 * replies back to the client unless drop rejects them. The peer sends framed requests with
 * PeerSend and collects replies in Frame. RunUntil repeats Frame until a condition holds or time
 * runs out. Every datagram is a two-byte big-endian length followed by a protobuf body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Viceprotocol.Commands;
using Xunit;
using Wire = Viceprotocol.Commands.Command;

// An online Versus match between the game client and a second player that is a plain UDP peer of the test, through the
// match server stand-in; a relay between the client and the server sees the client's requests and drops what it is told.
public class OnlineTests : IDisposable
{
    readonly GameServer gameServer = new GameServer();
    /// <summary>
    /// Port 0 lets the system pick a free loopback port for each socket.
    /// </summary>
    readonly UdpClient peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
    readonly UdpClient outer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
    readonly UdpClient inner = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
    readonly List<ServerMessage> peerReceived = new List<ServerMessage>();
    /// <summary>
    /// The relay task writes this list while the test thread reads it, so every access takes its
    /// lock.
    /// </summary>
    readonly List<ClientRequest> clientSent = new List<ClientRequest>();
    /// <summary>
    /// Team and simulation step of each unit spawned after the match has started.
    /// </summary>
    readonly List<KeyValuePair<int, uint>> spawned = new List<KeyValuePair<int, uint>>();
    /// <summary>
    /// Checked by the relay for each server reply. Returning true keeps that reply from the client,
    /// and the default passes everything.
    /// </summary>
    Func<ServerMessage, bool> drop = message => false;
    GameServer.Match match;
    /// <summary>
    /// The client's current endpoint, learned from its latest request.
    /// </summary>
    IPEndPoint client;
    int serverPort;
    int peerIndex;

    public OnlineTests()
    {
        // A new data folder per instance keeps one test's saved match state out of the others.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        // Serving on port 0 binds a free port, and the next line reads back the port that was
        // chosen.
        gameServer.udpPort = 0;
        MatchServer.Serve(gameServer);
        serverPort = gameServer.udpPort;
        // The real port is kept for the relay and the peer, while clients are told the relay's
        // outer port instead.
        gameServer.udpPort = ((IPEndPoint)outer.Client.LocalEndPoint).Port;
        gameServer.matchCreated += created => match = created;
        // A 20 ms server step; Dispose restores the normal STEP_MS.
        MatchServer.stepMs = 20;
        // The relay runs in the background for the life of the instance.
        Task.Run(Relay);
        SocketIOComponent.server = gameServer;
        Scenes.Attach();
    }

    public void Dispose()
    {
        if (Mc && Mc.matchNetwork != null) Mc.matchNetwork.Cleanup();
        UnityHost.Reset();
        MatchServer.stepMs = SimStepManager.STEP_MS;
        Singleton<FtueFlow>.Instance.isEnabled = true;
        peer.Close();
        outer.Close();
        inner.Close();
    }

    async Task Relay()
    {
        var server = new IPEndPoint(IPAddress.Loopback, serverPort);
        _ = Task.Run(async () =>
        {
            while (true)
            {
                UdpReceiveResult back = await inner.ReceiveAsync();
                // The first two bytes are the length prefix, so parsing starts at offset 2.
                if (!drop(ServerMessage.Parser.ParseFrom(back.Buffer, 2, back.Buffer.Length - 2)))
                {
                    // Sent from outer, so to the client the reply comes from the port it sent to.
                    await outer.SendAsync(back.Buffer, back.Buffer.Length, client);
                }
            }
        });
        while (true)
        {
            UdpReceiveResult request = await outer.ReceiveAsync();
            // Updated on every request, so a restarted client on a new port gets the replies from
            // then on.
            client = request.RemoteEndPoint;
            lock (clientSent) clientSent.Add(ClientRequest.Parser.ParseFrom(request.Buffer, 2, request.Buffer.Length - 2));
            // Forwarded byte for byte, prefix included.
            await inner.SendAsync(request.Buffer, request.Buffer.Length, server);
        }
    }

    int peerRequestId;

    void PeerSend(Wire command, IMessage message)
    {
        // Request ids count up from 1 for each test instance.
        var request = new ClientRequest { Id = ++peerRequestId, Pack = new CommandPack { Command = command, Msg = message.ToByteString() } };
        byte[] body = request.ToByteArray();
        // Prepends the body length as two big-endian bytes; for example, a 300-byte body gets the
        // prefix 0x01, 0x2C.
        byte[] frame = new byte[] { (byte)(body.Length >> 8), (byte)body.Length }.Concat(body).ToArray();
        peer.Send(frame, frame.Length, new IPEndPoint(IPAddress.Loopback, serverPort));
    }

    void Frame()
    {
        // One simulation step of Unity time.
        UnityHost.Step(SimStepManager.STEP_MS / 1000f);
        // Available is checked first, so draining never blocks once the socket is empty.
        while (peer.Available > 0)
        {
            IPEndPoint from = null;
            byte[] data = peer.Receive(ref from);
            peerReceived.Add(ServerMessage.Parser.ParseFrom(data, 2, data.Length - 2));
        }
        // The short sleep gives the server and relay threads time to run between frames.
        Thread.Sleep(2);
    }

    void RunUntil(Func<bool> done, int seconds = 10)
    {
        DateTime deadline = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < deadline)
        {
            Frame();
        }
        // Checked once more so that reaching the deadline fails the test.
        Assert.True(done());
    }

    static MatchController Mc { get { return Singleton<GameContext>.Instance.mc; } }

    void StartGame()
    {
        // Restarts from the startup scene with the first-time flow switched off and no match
        // controller left over, then waits for the menu.
        UnityHost.Reset();
        Singleton<FtueFlow>.Instance.isEnabled = false;
        Singleton<GameContext>.Instance.mc = null;
        SceneManager.LoadScene("startup");
        RunUntil(Program.MenuIsUp);
    }

    // The player asks for a match from the battle button, cancels the search and asks again, and the peer joins it;
    // the Auth ack starts the simulator.
    void StartMatch()
    {
        StartGame();
        UI ui = Singleton<GameContext>.Instance.ui;
        Button online = GameObject.Find("Canvas").transform.FindDeepChild("Arena/Online").GetComponent<Button>();
        online.onClick.Invoke();
        Assert.True(ui.searchingForMatchPopup.activeSelf);
        ui.searchingForMatchPopup.transform.Find("CancelButton").GetComponent<Button>().onClick.Invoke();
        ui.searchingForMatchPopup.GetComponent<SearchingOpponents>().DisablePopup();
        Assert.False(ui.searchingForMatchPopup.activeSelf);
        // The peer queues alone, and no match forms, which shows that the cancelled search no
        // longer waits on the server.
        string peerUser = gameServer.AddUser("Peer");
        gameServer.GetMatch(peerUser, 1);
        Assert.Null(match);
        // The second request pairs the client with the waiting peer. The run waits for the
        // simulator and checks that the searching popup is gone.
        online.onClick.Invoke();
        Assert.True(ui.searchingForMatchPopup.activeSelf);
        RunUntil(() => Mc != null && Mc.simulator.Started);
        Assert.False(ui && ui.searchingForMatchPopup.activeInHierarchy);
        // The peer's place in the match decides its token and its side.
        peerIndex = match.players.IndexOf(peerUser);
        PeerSend(Wire.Auth, new AuthCommand { Token = match.tokens[peerIndex], MatchId = match.matchid, NumPlayers = 2 });
        RunUntil(() => Mc.stepManager.SimStep >= 10);
        // Hooked only after the first 10 steps, so spawned records the cards the tests play.
        Mc.onUnitSpawned += unit => spawned.Add(new KeyValuePair<int, uint>(unit.team, Mc.stepManager.SimStep));
    }

    static int UnitInHand(int player)
    {
        // The first of the four hand slots that holds a unit card.
        return Enumerable.Range(0, 4).First(i => Mc.players[player].GetCardFromHand(i).type == CardType.Unit);
    }

    static void PlayCard()
    {
        // Spawns on the player's own half: y = -6 for player 0 and y = 6 for player 1.
        Mc.player1Controller.GetHand()[UnitInHand(Mc.myPlayer)].TryToSpawn(new Vector3(0f, Mc.myPlayer == 0 ? -6f : 6f, 0f));
    }

    Dictionary<int, long> ClientChecksums(int from)
    {
        lock (clientSent)
        {
            // Groups by step and keeps the first checksum sent for each step; from skips the
            // requests logged before a given point.
            return clientSent.Skip(from).Where(r => r.Pack.Command == Wire.Checksum).Select(r => ChecksumCommand.Parser.ParseFrom(r.Pack.Msg))
                .GroupBy(c => c.Step).ToDictionary(g => g.Key, g => g.First().Checksum);
        }
    }

    [Fact]
    public void OnlineVersusPlaysCardsAtTheServersStepsRefillsADroppedStepAndEndsOnTheGameOverPanel()
    {
        StartMatch();
        // A datagram that does not parse is dropped, and the ones after it are still read.
        outer.Send(new byte[] { 0, 2, 0xFF, 0xFF }, 4, client);
        PlayCard();
        // The peer's card position is in fixed point: 6 times FixedMath.One, negative for player
        // 0.
        PeerSend(Wire.UseCard, new UseCardCommand { HandId = UnitInHand(peerIndex), PosY = (peerIndex == 0 ? -6 : 6) * Lockstep.FixedMath.One, PlayerId = peerIndex });
        RunUntil(() => spawned.Select(s => s.Key).Distinct().Count() == 2);
        foreach (int team in new[] { 0, 1 })
        {
            // For each team, the server step carrying its UseCard must be the step at which the
            // client spawned that team's unit.
            ServerMessage step = peerReceived.First(m => m.Pack.Any(p => p.Command == Wire.UseCard && UseCardCommand.Parser.ParseFrom(p.Msg).PlayerId == team));
            Assert.Equal(step.Step, spawned.First(s => s.Key == team).Value);
        }

        // A lost empty step after the last card is asked for again and filled.
        uint lost = Mc.stepManager.SimStep + 5;
        // The empty step message five steps ahead is withheld. The client must ask for it with
        // Resend and keep going well past it.
        drop = message => message.Id == 0 && message.Step == lost;
        RunUntil(() => Mc.stepManager.SimStep > lost + 5);
        lock (clientSent) Assert.Contains(clientSent, r => r.Pack.Command == Wire.Resend && ResendCommand.Parser.ParseFrom(r.Pack.Msg).StepFirst == lost);

        // Faster server steps let the match reach game over within the 60-second limit, after
        // which the server holds the saved match.
        MatchServer.stepMs = 2;
        RunUntil(() => GameOverPanel.gameOverPanel && GameOverPanel.gameOverPanel.activeInHierarchy, 60);
        Assert.True(gameServer.savedMatches.ContainsKey(match.matchid));
    }

    [Fact]
    public void ARestartedClientReconnectsToItsMatchCatchesUpAndShowsALaterDesync()
    {
        StartMatch();
        PlayCard();
        RunUntil(() => spawned.Count > 0 && Mc.stepManager.SimStep >= spawned[0].Value + 20);
        // Closes the client's match connection so the restart below acts like a crashed client.
        Mc.matchNetwork.Cleanup();
        // What the closed client sent last reaches the relay first.
        Thread.Sleep(200);
        // Every step checksummed before the restart, and the point in the log where the new
        // client's requests begin.
        Dictionary<int, long> before = ClientChecksums(0);
        int sentBefore = clientSent.Count;

        Singleton<GameContext>.Instance.mc = null;
        UnityHost.Reset();
        SceneManager.LoadScene("startup");
        // Waits until the restarted client sends a checksum one step past the last one it sent
        // before, which shows it has caught up.
        RunUntil(() => ClientChecksums(sentBefore).ContainsKey(before.Keys.Max() + 1));
        Assert.True(Singleton<GameContext>.Instance.Match["isReconnecting"].b);
        Dictionary<int, long> after = ClientChecksums(sentBefore);
        lock (clientSent) Assert.Contains(clientSent.Skip(sentBefore), r => r.Pack.Command == Wire.Reconnect);
        // Every step it simulates again must give the same checksum it gave the first time.
        Assert.All(before, pair => Assert.Equal(pair.Value, after[pair.Key]));

        // The peer reports an off-by-one checksum for the latest step, which must raise the desync
        // popup.
        PeerSend(Wire.Checksum, new ChecksumCommand { Step = after.Keys.Max(), Checksum = after[after.Keys.Max()] + 1 });
        RunUntil(() => GameObject.Find("Canvas").transform.FindDeepChild("DesyncPopup").gameObject.activeSelf);
    }

    [Fact]
    public void PingerPicksTheFasterOfTwoLocalHosts()
    {
        // Hosts of their own in 127/8, so no other run holds the pinger's port on them.
        string prefix = "127.0." + new System.Random().Next(1, 250) + ".";
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(folder, "Data"));
        File.WriteAllText(Path.Combine(folder, "Data", "config.json"),
            "{\"custom\": {\"match_udp_hosts\": \"[\\\"" + prefix + "2\\\", \\\"" + prefix + "3\\\"]\"}}");
        string resources = Resources.folderPath;
        var context = Singleton<GameContext>.Instance;
        Config config = context.Config;
        // The slow host echoes one byte of the first ping after 200 ms.
        var slow = new UdpClient(new IPEndPoint(IPAddress.Parse(prefix + "2"), MatchServer.PING_PORT));
        var fast = new MatchServer(prefix + "3", 0, 3);
        try
        {
            Resources.folderPath = folder;
            context.Config = new Config();
            context.Config.Load();
            slow.ReceiveAsync().ContinueWith(t =>
            {
                Thread.Sleep(200);
                slow.Send(t.Result.Buffer, 1, t.Result.RemoteEndPoint);
            });

            var pinger = new UDPServerPinger();
            pinger.PingServers();
            // Update is pumped each frame until a best host is chosen; index 1 is the host ending
            // in 3.
            RunUntil(() => { pinger.Update(0f); return pinger.GetBestHostIndex() >= 0; });
            Assert.Equal(1, pinger.GetBestHostIndex());
        }
        finally
        {
            // Config and the resource folder are shared, so both are put back.
            Resources.folderPath = resources;
            context.Config = config;
            slow.Close();
        }
    }
}
