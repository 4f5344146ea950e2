/*
 * Wraps an AudioSource with coroutine fades. play fades up from silence to maxVolume_ in about two
 * seconds. stop fades down from the current level in about 1.5 seconds, or in the time set by
 * setFadeOutTime, and can destroy the object afterwards. Each start cancels the running fade, and
 * both coroutines step from the shared currentVolume_. Each step is a fixed amount scaled by
 * GameContext.InvMillisecond, not each frame's measured delta.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioFadeEffect : MonoBehaviour {

	AudioSource audioSource_;
	/// <summary>
	/// current audio volume.
	/// </summary>
	float currentVolume_;
	/// <summary>
	/// maxVolume_-currentVolume_
	/// </summary>
	float duration_;
	/// <summary>
	/// max volume.
	/// </summary>
	float maxVolume_;

	// フェードアウト時間
	float invFadeOutTime_;

	const float FadeInTime = 2.0f;
	const float InvFadeInTime = 1/FadeInTime;

	const float FadeOutTime = 1.5f;
	const float InvFadeOutTime = 1/FadeOutTime;

	void Awake()
	{
		audioSource_ = GetComponent<AudioSource>();
		currentVolume_ = audioSource_.volume;
		duration_ = audioSource_.volume;
		maxVolume_ = audioSource_.volume;
		invFadeOutTime_ = InvFadeOutTime;
	}

	public void set( float current, float max )
	{
		currentVolume_ = current;
		maxVolume_ = max;
	}

	public void setFadeOutTime( float fadeOutTime )
	{
		// Times of 0.001 seconds or less are ignored and the previous rate is kept.
		if( 0.001f < fadeOutTime ){
			invFadeOutTime_ = 1/fadeOutTime;
		}
	}

	public void play()
	{
		StopAllCoroutines();
		
		currentVolume_ = 0.0f;
		// duration_ is the full distance the fade must cover, and it sizes each step.
		duration_ = maxVolume_ - currentVolume_;
		audioSource_.volume = currentVolume_;
		audioSource_.Play();
		
		StartCoroutine(fadeIn());
	}

	public void play( bool fadeIn )
	{
		if( fadeIn ){
			play();
		}else{
			// Without a fade, playback starts at the source's current volume, and currentVolume_
			// is synced so a later stop fades from that level.
			currentVolume_ = audioSource_.volume;
			audioSource_.Play();
		}
	}

	public bool isPlaying()
	{
		return audioSource_.isPlaying;
	}

	public void stop()
	{
		stop(false);
	}

	public void stopOverScene()
	{
		// The object is detached and kept across scene loads so the fade-out can finish after a
		// scene change; stop(true) then destroys it.
		transform.parent = null;
		DontDestroyOnLoad(gameObject);
		stop(true);
	}

	public void stop( bool destroy )
	{
		StopAllCoroutines();
		
		if (audioSource_.isPlaying) {
			// The fade-out covers whatever level was reached, so a stop during a fade-in fades
			// down from the partial volume.
			duration_ = currentVolume_;
			audioSource_.volume = currentVolume_;
			StartCoroutine(fadeOut(destroy));
		} else if( destroy ) {
			Destroy(gameObject);
		}
	}

	IEnumerator fadeIn()
	{
		// frame=InvMillisecond, 2s以内にフェードインを完了させる.
		float step = duration_*InvFadeInTime * GameContext.InvMillisecond;
		
		while( currentVolume_ < maxVolume_ ){
			audioSource_.volume = currentVolume_;
			currentVolume_ += step;
			yield return 0;
		}
		// Clamps the overshoot left by the last step.
		audioSource_.volume = currentVolume_ = maxVolume_;
	}
	
	IEnumerator fadeOut( bool destroy )
	{
		if( destroy ){
			// Detaching first means destroying the former parent no longer cuts the fade short.
			transform.parent = null;
		}

		// 1.5s以内にフェードアウトを完了させる.
		float step = duration_ * invFadeOutTime_ * GameContext.InvMillisecond;
		
		while( currentVolume_ > 0.0f ){
			audioSource_.volume = currentVolume_;
			currentVolume_ -= step;
			yield return 0;
		}
		audioSource_.volume = currentVolume_ = 0.0f;
		audioSource_.Stop();
		
		if( destroy ){
			Destroy(gameObject);
		}
	}
}
