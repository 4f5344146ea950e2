/*
 * Replays the attached clip repeatedly. Each time the countdown drops below zero, it plays one
 * shot and schedules the next 0.5 to 1.5 seconds before the clip ends, so plays overlap; clips of
 * one second or less wait a random 0 to 1 second instead.
 */
using UnityEngine;

public class AudioAmbientEx : MonoBehaviour
{
	float count_;

	void Update()
	{
		if( count_ < 0.0f ){
			if( GetComponent<AudioSource>() ) {
				ObjectUtil.PlayOneShot(GetComponent<AudioSource>());
				if( 1.0f < GetComponent<AudioSource>().clip.length ){
					count_ = Random.Range( GetComponent<AudioSource>().clip.length-1.5f, GetComponent<AudioSource>().clip.length-0.5f );
				}else{
					count_ = Random.Range( 0.0f, 1.0f );
				}
			}
		}else{
			count_ -= Time.deltaTime;
		}
	}
}
