// Stands in for Photon PUN: ViewSynchronization, how a PhotonView sends its observed state.
public enum ViewSynchronization
{
	Off,
	ReliableDeltaCompressed,
	Unreliable,
	UnreliableOnChange
}
