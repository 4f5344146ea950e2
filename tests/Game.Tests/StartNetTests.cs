/*
 * Runs a network request task and the race engine end to end. The network tests choose the client
 * path with PacketBase.SetDummyServer and point TaskBase's static address and port at a local
 * endpoint. They then pump the task with Run and check its result or error, and each puts the path
 * back to false in finally. The race test builds init data with known speeds, steps the engine
 * until it reports the end, and checks ranks and times against those speeds.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using _NetTask;
using UnityEngine;
using Xunit;

// The network tasks against the server stand-in on both client paths, and the race engine through
// PluginImport. The two paths are one static setting, so these tests run one at a time.
[Collection("StartNet")]
public class StartNetTests
{
	// Runs the task's frames (about 60 a second) until it is done or has an error.
	static void Run(TaskBase task)
	{
		Stopwatch watch = Stopwatch.StartNew();
		// The 20-second cap stops a hung task; a task cut off this way has neither ended nor
		// reported an error, so the test's asserts fail.
		while (!task.End() && task.GetError() == ClientPlug.NETWORK_ERROR.ERROR_NONE && watch.Elapsed.TotalSeconds < 20) {
			task.Proc();
			System.Threading.Thread.Sleep(16);
		}
	}

	[Theory]
	[InlineData(true)]	// TcpClient
	[InlineData(false)]	// the NetWrapper plug-in
	public void TaskGetsTheReplyTheServerBuilt(bool dummyServer)
	{
		PacketBase.SetDummyServer(dummyServer);
		GameServer server = new GameServer(0);
		server.Start();
		try {
			TaskBase.ServerAddr = "127.0.0.1";
			// The port is read back from the started server rather than taken from the constructor
			// argument.
			TaskBase.ServerPort = server.Port;
			GetUserDataReqPacket req = new GetUserDataReqPacket();
			req.mUserID = 4242;
			TaskBase task = new TaskBase(req);
			Run(task);
			task.Term();

			Assert.True(task.End(), task.GetError().ToString());
			GetUserDataRepPacket rep = Assert.IsType<GetUserDataRepPacket>(task.GetResult());
			Assert.Equal((int)PACKET_ID.PACKET_ID_GET_USER_DATA_REP, rep.mPacketID);
			Assert.Equal(SERVER_RESULT.SERVER_RESULT_OK, rep.mServerResult.reply_code);
			Assert.Equal(4242u, rep.mUserData.mUserID);
			Assert.NotEqual(0, rep.mNewAccessToken);
			Assert.Equal(rep.mNewAccessToken, TaskBase.AccessToken);
		} finally {
			server.Stop();
			PacketBase.SetDummyServer(false);
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TaskWithoutServerEndsInConnectError(bool dummyServer)
	{
		PacketBase.SetDummyServer(dummyServer);
		// Binding port 0 lets the OS pick a free port, and stopping the listener leaves nothing
		// listening there, so the connect is refused.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		try {
			TaskBase.ServerAddr = "127.0.0.1";
			TaskBase.ServerPort = port;
			TaskBase task = new TaskBase(new GetUserDataReqPacket());
			Run(task);
			task.Term();

			Assert.False(task.End());
			Assert.Equal(ClientPlug.NETWORK_ERROR.CONNECT_ERROR, task.GetError());
		} finally {
			PacketBase.SetDummyServer(false);
		}
	}

	[Fact]
	public void RaceEndsWithAllHorsesFinishedInOrder()
	{
		DOCMINIT_CS_RESULT init = new DOCMINIT_CS_RESULT();
		init.distance = 1200;
		for (int i = 0; i < 16; i++) {
			// Because 7 and 16 share no factor, (i*7)%16 hits each of 0..15 once, giving distinct
			// speeds 0..120 in steps of 8; for example, i=9 gives 63%16=15, so horse 9 is fastest
			// at 120.
			init.entries[i].horse.speed = (byte)((i * 7) % 16 * 8);
			init.entries[i].horse.stamina = 64;
		}
		byte[] raceInitData = init.ToArray();
		// Fixes the buffer at 18047 bytes, and any bytes past what ToArray wrote are zero.
		Array.Resize(ref raceInitData, 18047);

		PluginImport plugin = new GameObject("PluginImport").AddComponent<PluginImport>();
		plugin.RaceInit(raceInitData, string.Empty, null, null, null, null);
		int frames = 0;
		while (!plugin.RaceIsEnd() && frames++ < 100000) {
			plugin.RaceProcNext();
			plugin.RaceProc();
		}
		plugin.RaceResult();
		plugin.RaceTerm();

		Assert.True(plugin.isAllGoaled());
		Assert.Equal(1200, plugin.GetRaceInitOut().distance);
		// the fastest horse wins, and the finishing ranks follow the finishing times
		int[] byRank = Enumerable.Range(0, 16).OrderBy(i => plugin.GetRaceHorseResult(i).result).ToArray();
		// Ranks must be exactly 0..15, each used once.
		Assert.Equal(Enumerable.Range(0, 16), byRank.Select(i => (int)plugin.GetRaceHorseResult(i).result));
		Assert.Equal(Enumerable.Range(0, 16).OrderByDescending(i => init.entries[i].horse.speed).First(), byRank[0]);
		Assert.Equal(byRank[0], plugin.getRnkHorse(0, true).unum);
		for (int r = 1; r < 16; r++) {
			// Times may tie but never fall as rank increases.
			Assert.True(plugin.GetRaceHorseResult(byRank[r - 1]).time <= plugin.GetRaceHorseResult(byRank[r]).time);
		}
	}
}
