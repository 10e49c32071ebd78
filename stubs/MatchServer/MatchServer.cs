// Stand-in for the game's UDP match server (not rebuilt): speaks src/Commands.proto as MatchNetwork frames it
// (2-byte big-endian length, then the protobuf body), on one loopback socket; it also answers the pinger's byte.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Google.Protobuf;
using UnityEngine;
using Viceprotocol.Commands;

public class MatchServer
{
    public const int PING_PORT = 54322;
    // A step every 125 ms; a setting, so tests play a match faster.
    public static int stepMs = 125;
    // A match ends once every client was silent this long (the client sends no end message).
    public static int silentSeconds = 5;

    class Match
    {
        public string[] tokens;
        public DateTime created = DateTime.Now;
        public int timeoutSec;
        public IPEndPoint[] clients;
        public DateTime[] heard;
        public uint step;
        public DateTime nextStep;
        public List<CommandPack> pending = new List<CommandPack>();
        public List<ReconnectStep> log = new List<ReconnectStep>();
        public Dictionary<int, long?[]> checksums = new Dictionary<int, long?[]>();
        public HashSet<int> desyncSent = new HashSet<int>();
        public bool over;

        public bool Running { get { return step > 0; } }
    }

    readonly Socket socket;
    readonly Socket pingSocket;
    readonly Dictionary<string, Match> matches = new Dictionary<string, Match>();
    readonly Dictionary<IPEndPoint, Match> byClient = new Dictionary<IPEndPoint, Match>();
    readonly Dictionary<IPEndPoint, HashSet<int>> seenIds = new Dictionary<IPEndPoint, HashSet<int>>();
    readonly DateTime started = DateTime.Now;
    readonly int idleTimeoutSec;
    readonly Thread thread;
    volatile bool stopped;

    public int Port { get; private set; }

    // port 0 takes a free one; the pinger's port is taken when free. With no match added within
    // idleTimeoutSec, or once every match added is over, the server stops by itself.
    public MatchServer(string host, int port = 0, int idleTimeoutSec = 300)
    {
        this.idleTimeoutSec = idleTimeoutSec;
        IPAddress address = Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        socket.Bind(new IPEndPoint(address, port));
        Port = ((IPEndPoint)socket.LocalEndPoint).Port;
        try
        {
            pingSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            pingSocket.Bind(new IPEndPoint(address, PING_PORT));
        }
        catch (SocketException)
        {
            Debug.Log("MatchServer: ping port taken, pings go unanswered");
            pingSocket = null;
        }
        thread = new Thread(Run) { IsBackground = true, Name = "MatchServer" };
        thread.Start();
    }

    // Plays the game server's matches (bot-filled ones are played offline): each match it creates is added
    // here, on its udp host and port; a server that stopped is started anew, and port 0 takes a free one.
    public static void Serve(GameServer gameServer)
    {
        MatchServer server = new MatchServer(gameServer.udpHost, gameServer.udpPort);
        gameServer.udpPort = server.Port;
        gameServer.matchCreated += match =>
        {
            if (match.bot != null) return;
            if (!server.AddMatch(match.matchid, match.tokens))
            {
                server.thread.Join();
                server = new MatchServer(gameServer.udpHost, gameServer.udpPort);
                server.AddMatch(match.matchid, match.tokens);
            }
        };
    }

    // False once the server has stopped.
    public bool AddMatch(string matchId, IList<string> tokens, int timeoutSec = 300)
    {
        lock (matches)
        {
            if (stopped) return false;
            matches[matchId] = new Match
            {
                tokens = tokens.ToArray(),
                timeoutSec = timeoutSec,
                clients = new IPEndPoint[tokens.Count],
                heard = new DateTime[tokens.Count],
            };
            return true;
        }
    }

    void Run()
    {
        var buffer = new byte[65536];
        try
        {
            while (!stopped)
            {
                var readable = new List<Socket> { socket };
                if (pingSocket != null) readable.Add(pingSocket);
                Socket.Select(readable, null, null, 10000);
                foreach (Socket s in readable)
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int length;
                    try
                    {
                        length = s.ReceiveFrom(buffer, ref from);
                    }
                    catch (SocketException)
                    {
                        continue;
                    }
                    if (s == pingSocket)
                    {
                        if (length == 1 && buffer[0] == 'p') pingSocket.SendTo(buffer, 1, SocketFlags.None, from);
                    }
                    else
                    {
                        try
                        {
                            lock (matches) Receive(buffer, length, (IPEndPoint)from);
                        }
                        catch (InvalidProtocolBufferException)
                        {
                            // A malformed request is dropped.
                        }
                    }
                }
                lock (matches) Tick();
            }
        }
        catch (Exception e)
        {
            if (!stopped) Debug.LogError("MatchServer: " + e);
        }
        stopped = true;
        socket.Close();
        if (pingSocket != null) pingSocket.Close();
    }

    void Receive(byte[] data, int length, IPEndPoint from)
    {
        if (length < 2) return;
        int size = (data[0] << 8) | data[1];
        if (size > length - 2) return;
        ClientRequest request = ClientRequest.Parser.ParseFrom(data, 2, size);
        if (request.Pack == null) return;
        ByteString msg = request.Pack.Msg;

        Match match;
        if (request.Pack.Command == Viceprotocol.Commands.Command.Auth)
        {
            var auth = AuthCommand.Parser.ParseFrom(msg);
            if (!matches.TryGetValue(auth.MatchId, out match) || match.over) return;
            int index = Array.IndexOf(match.tokens, auth.Token);
            if (index < 0) return;
            if (match.clients[index] != null) byClient.Remove(match.clients[index]);
            match.clients[index] = from;
            byClient[from] = match;
            // A client that authenticates (again, after a restart) numbers its requests from 1 anew.
            seenIds[from] = new HashSet<int> { request.Id };
            match.heard[index] = DateTime.Now;
            Send(from, new ServerMessage { Id = request.Id });
            if (!match.Running && match.clients.All(c => c != null))
            {
                match.nextStep = DateTime.Now;
                StepMatch(match);
            }
            return;
        }

        if (!byClient.TryGetValue(from, out match)) return;
        int player = Array.IndexOf(match.clients, from);
        match.heard[player] = DateTime.Now;
        bool first = seenIds[from].Add(request.Id);
        var answer = new ServerMessage { Id = request.Id };

        switch (request.Pack.Command)
        {
            case Viceprotocol.Commands.Command.UseCard:
                if (first) match.pending.Add(request.Pack);
                break;
            case Viceprotocol.Commands.Command.Checksum:
                if (first) CompareChecksum(match, player, ChecksumCommand.Parser.ParseFrom(msg));
                break;
            case Viceprotocol.Commands.Command.Resend:
                var resend = ResendCommand.Parser.ParseFrom(msg);
                if (resend.StepFirst >= 1 && resend.StepFirst <= match.log.Count)
                {
                    answer = StepMessage(match.log[resend.StepFirst - 1]);
                    answer.Id = request.Id;
                }
                break;
            case Viceprotocol.Commands.Command.Reconnect:
                var reconnect = new ReconnectCommand();
                reconnect.Steps.AddRange(match.log.Where(s => s.Pack.Count > 0));
                answer.Step = match.step;
                answer.Pack.Add(new CommandPack { Command = Viceprotocol.Commands.Command.Reconnect, Msg = reconnect.ToByteString() });
                break;
        }
        Send(from, answer);
    }

    void CompareChecksum(Match match, int player, ChecksumCommand checksum)
    {
        long?[] values;
        if (!match.checksums.TryGetValue(checksum.Step, out values))
        {
            values = new long?[match.clients.Length];
            match.checksums[checksum.Step] = values;
        }
        values[player] = checksum.Checksum;
        if (values.All(v => v.HasValue) && values.Distinct().Count() > 1 && match.desyncSent.Add(checksum.Step))
        {
            var desync = new ServerMessage { Step = (uint)checksum.Step };
            desync.Pack.Add(new CommandPack { Command = Viceprotocol.Commands.Command.Checksum, Msg = checksum.ToByteString() });
            SendAll(match, desync);
        }
    }

    void Tick()
    {
        DateTime now = DateTime.Now;
        foreach (Match match in matches.Values)
        {
            if (match.over) continue;
            bool silent = match.heard.All(h => (now - h).TotalSeconds >= silentSeconds);
            if ((match.Running && silent) || (now - match.created).TotalSeconds >= match.timeoutSec)
            {
                match.over = true;
                continue;
            }
            while (match.Running && now >= match.nextStep)
            {
                StepMatch(match);
            }
        }
        if (matches.Count > 0 ? matches.Values.All(m => m.over) : (now - started).TotalSeconds >= idleTimeoutSec)
        {
            stopped = true;
        }
    }

    void StepMatch(Match match)
    {
        var step = new ReconnectStep { Step = ++match.step };
        step.Pack.AddRange(match.pending);
        match.pending.Clear();
        match.log.Add(step);
        match.nextStep = match.nextStep.AddMilliseconds(stepMs);
        SendAll(match, StepMessage(step));
    }

    static ServerMessage StepMessage(ReconnectStep step)
    {
        var message = new ServerMessage { Step = step.Step };
        message.Pack.AddRange(step.Pack);
        if (step.Pack.Count == 0)
        {
            message.Pack.Add(new CommandPack { Command = Viceprotocol.Commands.Command.None });
        }
        return message;
    }

    void SendAll(Match match, ServerMessage message)
    {
        foreach (IPEndPoint client in match.clients)
        {
            if (client != null) Send(client, message);
        }
    }

    void Send(IPEndPoint to, ServerMessage message)
    {
        byte[] body = message.ToByteArray();
        var frame = new byte[body.Length + 2];
        frame[0] = (byte)(body.Length >> 8);
        frame[1] = (byte)body.Length;
        body.CopyTo(frame, 2);
        socket.SendTo(frame, to);
    }
}
