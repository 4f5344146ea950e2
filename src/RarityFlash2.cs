using UnityEngine;

public class RarityFlash2 : MonoBehaviour {
	public GameObject flash1;
	// Use this for initialization
	void Start () {
	
	}
	
	public void rotateFlash(float speed)
	{
		iTween.RotateTo(flash1, iTween.Hash("z", 720,"looptype","loop","easetype","linear","delay",0,"time",speed));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
