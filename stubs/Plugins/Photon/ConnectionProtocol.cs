// Stands in for Photon: ExitGames.Client.Photon.ConnectionProtocol, the transport set in the server settings.
namespace ExitGames.Client.Photon
{
	public enum ConnectionProtocol : byte
	{
		Udp = 0,
		Tcp = 1
	}
}
