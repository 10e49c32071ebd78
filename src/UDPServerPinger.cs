/*
 * Measures UDP round-trip time to hosts listed in a custom config entry, one host at a time, and
 * picks the fastest. PingServers opens a socket on a system-chosen port, starts an async receive,
 * resolves each host on a fixed port and sends a one-byte ping to the first host. A matching reply
 * from the receive callback, or a timeout seen in Update, finishes the current host and pings the
 * next one. After the last host, GetBestHostIndex returns the chosen host's position in the config
 * list, or -1 while pinging or when no host was pinged. Replies arrive on another thread, so index
 * and host state change under a lock on the instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

public class UDPServerPinger {

	private const int DEFAULT_HOST_ID = -1;
	private const double TIMEOUT_MILLISECONDS = 2000;
	private const Int32 PORT = 54322;
	private static readonly byte[] PING_DATA = { (byte)'p' };

	private UdpClient udpClient;
	private bool inProgress = false;
	/// <summary>
	/// Never reset, so PingServers does its work at most once per instance.
	/// </summary>
	private bool started = false;
	private UdpState state;
	private List<HostData> hosts;
	private HostData bestHost;
	private int index = -1;

	private class HostData {
		public string hostName;
		public DateTime startTime;
		public IPEndPoint endPoint;
		public bool finished;
		public bool timedOut;
		public double roundTripTime;
		/// <summary>
		/// Counted before name resolution, so a host that fails to resolve leaves a gap: if the
		/// second of three fails, the kept hosts have indices 0 and 2.
		/// </summary>
		public int index = -1;
	}

	public class UdpState {
		public UdpClient ut;
		public IPEndPoint e;
		public const int BufferSize = 1024;
		public byte [] buffer = new byte [BufferSize];
		public int counter;
	}

	public UDPServerPinger() {

	}

	public void PingServers() {

		if(inProgress || started) {
			return;
		}

		inProgress = true;
		started = true;

		state = new UdpState();

		udpClient = new UdpClient(0);
		udpClient.BeginReceive(new AsyncCallback(ReceiveUdpData), state);

		var config = Singleton<GameContext>.Instance.Config;

		hosts = new List<HostData>();

		if (config.isInitialized && config.ContainsCustomKey("match_udp_hosts")){
			var hostsJson = Singleton<GameContext>.Instance.Config.GetCustom("match_udp_hosts");

			var parsed = JSONObject.Create(Regex.Unescape(hostsJson));

			if(parsed != null) {
				int i = 0;
				foreach(var host in parsed.list) {

					HostData data = new HostData();
					data.index = i++;
					data.hostName = host.str;

					try {
						data.endPoint = MatchNetwork.GetIPEndPointFromHostName(data.hostName, PORT, false);
						hosts.Add(data);
					} catch (Exception) {

					}

				}
			}
		}


		if (hosts.Count > 0) {
			// Locked, so a quick reply waits until the start time is set.
			lock(this)
			PingNextServer();
		}

	}

	public void Update(float delta) {
		if(!inProgress) {
			return;
		}

		// The receive callback finishes hosts too, on another thread.
		lock(this)
		if(index >= 0) {
			var elapsed = (DateTime.Now - hosts[index].startTime).TotalMilliseconds;
			// Measured from the send time, so a timed-out host records a round-trip time of at
			// least 2000 ms.
			if(elapsed >= TIMEOUT_MILLISECONDS) {
				FinishPingingCurrentServer(DateTime.Now, true);
			}
		}
	}

	public int GetBestHostIndex() {

		if (inProgress || bestHost == null) {
			return DEFAULT_HOST_ID;
		}

		return bestHost.index;
	}

	private void FinishPingingCurrentServer(DateTime time, bool timedOut = false) {

		if(!inProgress) {
			return;
		}

		HostData host = hosts[index];
		host.finished = true;
		host.roundTripTime = (time - host.startTime).TotalMilliseconds;
		host.timedOut = timedOut;

		PingNextServer();
	}

	private void PingNextServer() {

		index++;
		if(index >= hosts.Count) {
			inProgress = false;
			index = -1;

			if(hosts.Count > 0) {
				//find server with best time
				bestHost = hosts[0];

				for(int i = 0; i < hosts.Count; i++) {
					var host = hosts[i];

					if(!host.timedOut && host.roundTripTime < bestHost.roundTripTime) {
						bestHost = host;
					}
				}
			}
			return;
		}

		Debug.Log("Starting to ping host index: " + index + ", hostname: " + hosts[index].hostName);
		udpClient.Send(PING_DATA, PING_DATA.Length, hosts[index].endPoint);
		// The time is set after Send. The caller's lock keeps a reply from being handled before it
		// is set.
		hosts[index].startTime = DateTime.Now;
	}

	private void ReceiveUdpData(IAsyncResult result) {

		try {
			IPEndPoint sender = new IPEndPoint(123, PORT);

			// EndReceive fills sender with the address the datagram came from. That address is
			// then matched against the current host.
			Byte[] receiveBytes = udpClient.EndReceive(result, ref sender);

			//compare if correct end point for current index
			lock(this)
			if(index >= 0 && sender.Equals(this.hosts[this.index].endPoint) && receiveBytes.Length == 1 && receiveBytes[0] == PING_DATA[0]) {
				FinishPingingCurrentServer(DateTime.Now);
			}

			// Starts the next receive so that replies for later hosts are still seen.
			udpClient.BeginReceive(new AsyncCallback(this.ReceiveUdpData), this);

		} catch (Exception e) {
			Debug.LogError(e.ToString());
		}
	}

	

}
