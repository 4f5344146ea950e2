// Stands in for the Unity engine: UnityEngine.Network, Unity's old networking; here only its connection
// tester: a TCP connection to connectionTesterIP:connectionTesterPort, tried once.
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Network
	{
		static Task<bool> sTest;

		public static string connectionTesterIP = "127.0.0.1";
		public static int connectionTesterPort = 10000;

		public static ConnectionTesterStatus TestConnection()
		{
			if (sTest == null) {
				string ip = connectionTesterIP;
				int port = connectionTesterPort;
				sTest = Task.Run(() => {
					try {
						using (TcpClient client = new TcpClient()) {
							return client.ConnectAsync(ip, port).Wait(3000) && client.Connected;
						}
					} catch (System.Exception) {
						return false;
					}
				});
			}
			if (!sTest.IsCompleted) {
				return ConnectionTesterStatus.Undetermined;
			}
			return sTest.Result ? ConnectionTesterStatus.PublicIPIsConnectable : ConnectionTesterStatus.Error;
		}
	}
}
