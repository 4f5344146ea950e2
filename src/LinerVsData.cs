/*
 * Moves this object in a straight line from its position when enabled to endPosition over time
 * seconds, then destroys it.
 */
using UnityEngine;

public class LinerVsData : MonoBehaviour {
	
	public Vector3 endPosition;
	private float startTime;
	private Vector3 startPosition;
	public float time=0.5f;
	
	private void OnEnable(){
		
		
		// A non-positive time would divide by zero in Update, so the object snaps to endPosition
		// and stops without being destroyed.
		if(time<=0){
			transform.position = endPosition;
			this.enabled = false;
			return;
		}
		
		startTime = Time.timeSinceLevelLoad;
		
		startPosition = transform.position;
	}
	
	
	// Update is called once per frame
	void Update () {
	
		
		float sTime = Time.timeSinceLevelLoad-startTime;
		if(sTime > time){
			transform.position = endPosition;
			this.enabled = false;
			onDes();
		}
		
		// Lerp clamps a above 1, so the final frame keeps endPosition.
		float a = sTime/time;
		
		transform.position = Vector3.Lerp(startPosition,endPosition,a);
	
	}
	
	void onDes(){
		Destroy(gameObject);
		
	}
	
	private void OnDrawGizmosSelected() {
		Gizmos.DrawSphere(endPosition,0.1f);
		Gizmos.DrawSphere(startPosition,0.1f);
		Gizmos.DrawLine(startPosition,endPosition);
	}
}
