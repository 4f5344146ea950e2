// Stands in for Photon PUN: ServerSettings, the connection settings (PhotonNetwork.PhotonServerSettings).
using ExitGames.Client.Photon;

public class ServerSettings
{
	public ConnectionProtocol Protocol = ConnectionProtocol.Udp;
}
