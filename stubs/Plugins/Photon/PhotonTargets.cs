// Stands in for Photon PUN: PhotonTargets, who receives an RPC.
public enum PhotonTargets
{
	All,
	Others,
	MasterClient,
	AllBuffered
}
