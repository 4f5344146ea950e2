/*
 * Destroys its GameObject once four seconds of scaled frame time have built up.
 */
using UnityEngine;

public class AudioDelayDelete : MonoBehaviour {

	const float DelayTime = 4;
	
	float time_;

	void Update()
	{
		this.time_ += Time.deltaTime;
		if( this.time_ >= DelayTime ){
			Destroy( this.gameObject );
		}
	}
}
