/*
 * Runs a UDP client for a match server. Each outgoing protobuf command is wrapped in a
 * ClientRequest with a rising id and a two-byte big-endian length prefix, then kept until a server
 * message echoes that id. Update resends unacknowledged packets and cancels the match if Auth gets
 * no answer in time. The receive callback runs off the calling thread, so the send tables are
 * shared under the sentPackets lock. Step commands go into the CommandManager under its own lock.
 * OnStart must run before Update, since it creates the socket and sets the auth start time.
 */
using UnityEngine;
using System;

using System.Text;
using System.Collections.Generic;

using System.Net;
using System.Net.Sockets;

using System.IO;
using Google.Protobuf;
using Viceprotocol.Commands;

public class MatchNetwork
{
    /// <summary>
    /// Probability that ResendUnprocessed skips a due resend, compared against
    /// UnityEngine.Random.value; the packet's timestamp still advances when it is skipped.
    /// </summary>
    readonly float PACKET_SEND_DROP_RATE;

    /// <summary>
    /// Milliseconds a packet must wait since its last send before it is sent again.
    /// </summary>
    readonly int MESSAGE_RESEND_MIN_TIME = 600;
    /// <summary>
    /// Milliseconds after OnStart without an Auth acknowledgement before the match is cancelled.
    /// </summary>
    readonly int AUTH_NO_RESPONSE_CANCEL_TIME = 10000;

    MatchController matchController;
    CommandManager commandManager;

    UdpClient udpClient;
    IPEndPoint udpEndPoint;

    int incrementalId = 0;

    /// <summary>
    /// Framed packets keyed by request id, kept until the server acknowledges that id; also the
    /// lock object for all three request tables.
    /// </summary>
    Dictionary<int, byte[]> sentPackets = new Dictionary<int, byte[]>();
    /// <summary>
    /// Command type of each unacknowledged request, used to recognise the Auth acknowledgement.
    /// </summary>
    Dictionary<int, Viceprotocol.Commands.Command> requestCommands = new Dictionary<int, Viceprotocol.Commands.Command>();
    Dictionary<int, DateTime> packetTimestamps = new Dictionary<int, DateTime>();
    /// <summary>
    /// Steps already requested; entries are never removed, so RequestMissingSteps asks for each
    /// step at most once.
    /// </summary>
    HashSet<int> requestedSteps = new HashSet<int>();

    int updatesSinceResend = 0;
    uint lastStep = 0;
    DateTime authStart;

    bool authenticated = false;

    public MatchNetwork(MatchController mc)
    {
        matchController = mc;
        commandManager = matchController.commandManager;
    }

    public void Update()
    {
        ++updatesSinceResend;
        // The resend scan runs on every third Update call, not every frame.
        if (updatesSinceResend >= 3)
        {
            ResendUnprocessed();
        }
        // If Update runs before OnStart, authStart still holds its default value, so this timeout
        // fires at once.
        if (!authenticated && (DateTime.Now - authStart).TotalMilliseconds >= AUTH_NO_RESPONSE_CANCEL_TIME)
        {
            matchController.CancelMatch();
        }
    }

    public void PostUpdateStep(SimStepManager stepManager)
    {
        // Sends one checksum per new step; step 0 never sends, because lastStep starts at 0.
        if (stepManager.SimStep <= lastStep) return;
        lastStep = stepManager.SimStep;

        SendCommand(Viceprotocol.Commands.Command.Checksum, new ChecksumCommand()
        {
            Step = (int)stepManager.SimStep,
            Checksum = stepManager.GetSimulator().CalculatePositionsChecksum()
        });
    }

    public MatchController GetMatchController()
    {
        return matchController;
    }

    public void SendGameCommand(Command command)
    {
        // Only UseCard commands reach the server; any other command id is dropped silently.
        if (command.Id == Viceprotocol.Commands.Command.UseCard)
        {
            SendCommand(command.Id, UseCardCommand.CreateFromCommand((UseCardCommand)command));

        }
    }

    public void RequestMissingSteps(int stepFirst, int stepLast)
    {
        // Each step gets its own Resend with StepFirst equal to StepLast, so a range of 5 to 7
        // sends three packets.
        for (int i = stepFirst; i <= stepLast; ++i)
        {
            if (requestedSteps.Contains(i)) continue;
            requestedSteps.Add(i);

            SendCommand(Viceprotocol.Commands.Command.Resend, new ResendCommand()
            {
                StepFirst = i,
                StepLast = i,
            });
        }
    }

    void ResendUnprocessed()
    {
        updatesSinceResend = 0;

        lock (sentPackets)
        {
            DateTime now = DateTime.Now;

            foreach (KeyValuePair<int, byte[]> pair in sentPackets)
            {
                double elapsedMs = (now - packetTimestamps[pair.Key]).TotalMilliseconds;
                if (elapsedMs >= MESSAGE_RESEND_MIN_TIME)
                {
                    // A skipped resend still gets a fresh timestamp below, so it waits another
                    // full interval.
                    if (UnityEngine.Random.value >= PACKET_SEND_DROP_RATE)
                    {
                        udpClient.Send(pair.Value, pair.Value.Length, udpEndPoint);
                    }

                    packetTimestamps[pair.Key] = now;
                }
            }
        }
    }

    /// <summary>
    /// Order matters: the endpoint is resolved before sending, the socket is opened and listening
    /// before Auth goes out, and the timeout clock starts last.
    /// </summary>
    public void OnStart(JSONObject data)
    {
        string host = data["host"].str;
        int port = (int)data["port"].n;
        string token = data["token"].str;
        string matchId = data["matchId"].str;
        int playerId = (int)data["playerId"].n;

        int numPlayers = data["players"].list.Count;

        matchController.GameStart(playerId);

        try
        {
            // A failed lookup is swallowed and leaves udpEndPoint unchanged.
            udpEndPoint = GetIPEndPointFromHostName(host, port, false);
        }
        catch (Exception)
        {
            
        }

        // Port 0 lets the operating system choose the local port.
        udpClient = new UdpClient(0);
        udpClient.BeginReceive(ReceiveUdpData, this);
        SendCommand(Viceprotocol.Commands.Command.Auth, new AuthCommand()
        {
            Token = token,
            MatchId = matchId,
            NumPlayers = numPlayers
        });
        authStart = DateTime.Now;
    }

    public void Cleanup()
    {
        if (udpClient != null)
        {
            udpClient.Close();
        }
    }

    public void SendReconnectCommand()
    {
        SendCommand(Viceprotocol.Commands.Command.Reconnect, new ReconnectCommand());
    }

    private void ReceiveUdpData(IAsyncResult result)
    {
        byte[] receivedBytes;

        try
        {
            IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
            receivedBytes = udpClient.EndReceive(result, ref remoteEndPoint);
            // Datagrams from any endpoint other than the match server are read and then ignored.
            if (remoteEndPoint.Equals(udpEndPoint))
            {
                TryReadUdpMessage(receivedBytes);
            }
            // Receiving is re-armed after every datagram, and below after one that fails to read.
            udpClient.BeginReceive(ReceiveUdpData, this);

        }
        catch (ObjectDisposedException)
        {
            //Client is being disposed, do not listen.
        }
        catch (Exception)
        {
            // Cleanup's Close can also abort the pending receive with a SocketException; a closed
            // client then refuses to listen again, which ends quietly like the branch above.
            try
            {
                // Parse errors from TryReadUdpMessage land here as well, so one bad datagram does
                // not stop listening.
                udpClient.BeginReceive(ReceiveUdpData, this);
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    private void SendCommand<T>(Viceprotocol.Commands.Command id, T cmd)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            // With leaveOpen false, disposing the CodedOutputStream flushes and closes the
            // MemoryStream; MemoryStream.ToArray still works after it is closed.
            CodedOutputStream pBodyStream = new CodedOutputStream(stream, false);
            ((Google.Protobuf.IMessage)cmd).WriteTo(pBodyStream);
            pBodyStream.Dispose();

            SendBytes(id, stream.ToArray());
        }
    }

    private void SendBytes(Viceprotocol.Commands.Command id, byte[] buffer)
    {
        // The receive thread sends too (Reconnect after the Auth ack) and reads what is stored here.
        lock (sentPackets)
        using (MemoryStream stream = new MemoryStream())
        {
            // Incremented under the lock, so ids are unique and start at 1; the receiver treats id
            // 0 as no acknowledgement.
            ++incrementalId;

            //Add zeroes on packet length prefix
            stream.WriteByte(0);
            stream.WriteByte(0);

            ClientRequest req = new ClientRequest()
            {
                Pack = new CommandPack() { Command = id, Msg = ByteString.CopyFrom(buffer) },
                Id = incrementalId,
            };

            CodedOutputStream pBodyStream = new CodedOutputStream(stream, false);
            req.WriteTo(pBodyStream);
            pBodyStream.Dispose();

            //Calculate lenght excluding lenght prefix
            byte[] bodyBuffer = stream.ToArray();
            // The length excludes the two prefix bytes and is converted to network order before
            // GetBytes. A 40-byte frame gives 38, written as 0x00 0x26. The short cast wraps
            // bodies above 32767 bytes.
            byte[] lenPrefix = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)(bodyBuffer.Length - 2)));
            bodyBuffer[0] = lenPrefix[0];
            bodyBuffer[1] = lenPrefix[1];

            udpClient.Send(bodyBuffer, bodyBuffer.Length, udpEndPoint);
            // Stored after the first send so ResendUnprocessed can repeat the exact bytes until
            // they are acknowledged.
            sentPackets[incrementalId] = bodyBuffer;
            requestCommands[incrementalId] = id;
            packetTimestamps[incrementalId] = DateTime.Now;
        }
    }

    private void TryReadUdpMessage(byte[] data)
    {
        if (data == null || data.Length < 2) return;

        short bodySize = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(data, 0));
        // Rejects negative or oversized lengths; bytes past bodySize are ignored.
        if (bodySize < 0 || bodySize > data.Length - 2) return;

        using (MemoryStream memStream = new MemoryStream(data, 2, bodySize))
        {
            // ParseFrom throws on malformed data, which ReceiveUdpData catches before listening
            // again.
            ServerMessage message = ServerMessage.Parser.ParseFrom(memStream);
            if (message.Id > 0)
            {
                lock (sentPackets)
                {
                    // Runs before the removal, and both happen under the lock that Update's resend
                    // scan also takes.
                    HandleResponses(message.Id);
                    sentPackets.Remove(message.Id);
                }
            }
            if (message.Pack.Count > 0)
            {
                // SimStepManager reads the command store under the same lock, so a step is seen whole.
                lock (commandManager)
                {
                    HandleMessage(message);
                }
            }
        }
    }

    /// <summary>
    /// Only an Auth acknowledgement has an effect; other acknowledged ids are simply forgotten.
    /// </summary>
    void HandleResponses(int id)
    {
        if (requestCommands.ContainsKey(id))
        {
            if (requestCommands[id] == Viceprotocol.Commands.Command.Auth)
            {
                authenticated = true;
                matchController.OnPlayerAuthenticated();
            }
            requestCommands.Remove(id);
        }
    }

    private void HandleMessage(ServerMessage message)
    {
        uint step = message.Step;

        // Taken once before the loop: if the step already existed, a repeated delivery is ignored
        // for None and UseCard entries.
        bool hasSteps = commandManager.HasSteps(step);

        for (int i = 0; i < message.Pack.Count; ++i)
        {
            Viceprotocol.Commands.Command cmdId = message.Pack[i].Command;
            ByteString msg = message.Pack[i].Msg;

            switch (cmdId)
            {
                case Viceprotocol.Commands.Command.None:
                    // Checked again so a step created while handling this same pack is not created
                    // twice.
                    if (!hasSteps && !commandManager.HasSteps(step))
                    {
                        commandManager.collection.CreateStep(step);
                    }
                    break;

                case Viceprotocol.Commands.Command.UseCard:
                    if (!hasSteps)
                    {
                        UseCardCommand useCardMessage = UseCardCommand.Parser.ParseFrom(msg);
                        commandManager.collection.AddCommand(step, UseCardCommand.CreateFromProtocol(useCardMessage));
                    }
                    break;

                case Viceprotocol.Commands.Command.Checksum:
                    // Any Checksum the server sends back marks the match as desynced.
                    matchController.desynced = true;
                    break;

                case Viceprotocol.Commands.Command.Reconnect:
                    ReconnectCommand reconnectCmd = ReconnectCommand.Parser.ParseFrom(msg);
                    // Applied even when the step already exists, and then the step manager is
                    // flagged to re-simulate.
                    commandManager.InitCommandsFromReconnectData(reconnectCmd, step);

                    matchController.stepManager.MarkForReconnectionSimulation();
                    break;
                    
            }
        }
    }

    /// <summary>
    /// Returns the first resolved address. It throws ArgumentException when nothing resolves, or
    /// when several addresses resolve and the caller asked for exactly one.
    /// </summary>
    public static IPEndPoint GetIPEndPointFromHostName(string hostName, int port, bool throwIfMoreThanOneIP)
    {
        var addresses = System.Net.Dns.GetHostAddresses(hostName);
        if (addresses.Length == 0)
        {
            throw new ArgumentException(
                "Unable to retrieve address from specified host name.",
                "hostName"
            );
        }
        else if (throwIfMoreThanOneIP && addresses.Length > 1)
        {
            throw new ArgumentException(
                "There is more that one IP address to the specified host.",
                "hostName"
            );
        }
        return new IPEndPoint(addresses[0], port); // Port gets validated here.
    }
}
