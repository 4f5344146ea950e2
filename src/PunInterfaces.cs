/*
 * Photon hooks for serializing an observed object's state through a stream, and for supplying and
 * releasing prefab instances by id.
 */
using UnityEngine;

public interface IPunObservable {
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public interface IPunPrefabPool {
	GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
	void Destroy(GameObject gameObject);
}
