// Stands in for Photon PUN: PeerState, the step the connection is at.
public enum PeerState
{
	PeerCreated,
	Connecting,
	ConnectedToMaster,
	JoinedLobby,
	Joining,
	Joined,
	Disconnecting
}
