using UnityEngine;

public class forestScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
		RenderSettings.ambientLight = new Color(0.6f,0.7f,0.7f,1.0f);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
