// Stands in for Photon PUN: NetworkingPeer, the connection under PhotonNetwork. With no server there is
// nothing to send.
public class NetworkingPeer
{
	public PeerState PeerState
	{
		get { return PhotonNetwork.connectionStateDetailed; }
	}

	public string ServerAddress
	{
		get { return PhotonNetwork.ServerAddress; }
	}

	public bool SendOutgoingCommands()
	{
		return false;
	}
}
