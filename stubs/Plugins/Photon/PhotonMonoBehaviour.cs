// Stands in for Photon PUN: Photon.MonoBehaviour, a MonoBehaviour that knows its object's PhotonView.
namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		PhotonView mPhotonView;

		public PhotonView photonView
		{
			get
			{
				if (mPhotonView == null)
				{
					mPhotonView = GetComponent<PhotonView>();
				}
				return mPhotonView;
			}
		}
	}
}
