using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    static void WaitFor(Func<bool> done, Action each = null, int seconds = 5)
    {
        DateTime deadline = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < deadline)
        {
            if (each != null) each();
            Thread.Sleep(10);
        }
        Assert.True(done());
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
            WaitFor(() => pinger.GetBestHostIndex() >= 0, () => pinger.Update(0.01f));
            Assert.Equal(1, pinger.GetBestHostIndex());
        }
        finally
        {
            Resources.folderPath = resources;
            context.Config = config;
            slow.Close();
            fast.Stop();
        }
    }
}
