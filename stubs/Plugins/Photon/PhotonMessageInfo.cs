// Stands in for Photon PUN: PhotonMessageInfo, who sent an RPC or instantiation.
public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;

	public PhotonMessageInfo(PhotonPlayer player)
	{
		sender = player;
	}
}
