using UnityEngine;

public class CommHeartParticleScript : MonoBehaviour {

	// 1.消えるまでの時間
	public float closeSec;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		closeSec -= Time.deltaTime;
		if (closeSec < 0){
			Destroy(this.gameObject);
		}
	}
}
