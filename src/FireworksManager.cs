using UnityEngine;

public class FireworksManager : MonoBehaviour {

	private ParticleSystem m_p;

	// Use this for initialization
	void Start () {
		m_p = GetComponent <ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		if(m_p.isStopped)
		{
			GameObject.Destroy(this.gameObject);
		}
	}
}
