/*
 * Spins flash objects with looping iTween rotations. Start turns this object to z -720 and flash2
 * to +720, each over two seconds, so they rotate in opposite directions. stop halts both, and
 * rotateFlash restarts flash2 with a new loop time.
 */
using UnityEngine;

public class RarityFlash : MonoBehaviour {
	public GameObject flash1;
	public GameObject flash2;
	// Use this for initialization
	void Start () {
		// Replaces any assigned flash1 with this object itself, so the null check below always
		// passes.
		flash1=this.gameObject;
		if(flash1 != null)
		{
			iTween.RotateTo(flash1, iTween.Hash("z", -720,"looptype","loop","easetype","linear","delay",0,"time",2));
		}
		if(flash2 != null)
		{
			iTween.RotateTo(flash2, iTween.Hash("z", 720,"looptype","loop","easetype","linear","delay",0,"time",2));
		}
	}
	
	public void stop()
	{
		if(flash1 != null)
		{
			iTween.Stop(flash1, "rotate");
		}
		if(flash2 != null)
		{
			iTween.Stop(flash2, "rotate");
		}
	}
	
	public void rotateFlash(float speed)
	{
		// speed is the loop time in seconds, so a larger value spins slower.
		iTween.RotateTo(flash2, iTween.Hash("z", 720,"looptype","loop","easetype","linear","delay",0,"time",speed));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
