/*
 * Spawns execPrefab as a child on Start and loops the selection animation on this object.
 */
using UnityEngine;

public class UnitSelectScript : MonoBehaviour {

	public GameObject execPrefab;

	void Start () {
		GameObject obj = Instantiate ( execPrefab ) as GameObject;
		obj.transform.parent = transform;
		GetComponent<Animation>().wrapMode = WrapMode.Loop;
		GetComponent<Animation>().Play ("UnitSelectAnimation");
	}

	void Update () {
	}
}
