/*
 * A per-sound controller that starts its AudioSource on Awake and moves between NORMAL, FADE_IN,
 * FADE_OUT and STOP. Fades advance in Update over 1/InvTime = 2.5 seconds. STOP and a finished
 * fade-out both destroy the GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class AudioCtrl : MonoBehaviour {
	private const float InvTime = 0.4f;

	private AudioSource m_audio_sourse;

	private float m_timeBuff;
	private float fromVol_;
	private float toVol_;

	public enum AUDIO_STATE {
		NORMAL	= 0,
		FADE_IN,
		FADE_OUT,
		STOP
	};

	private AUDIO_STATE state_;

	private void changeState( AUDIO_STATE state )
	{
		state_ = state;

		switch( state ){
		case AUDIO_STATE.FADE_IN:
			this.fade( 0, 1 );
			// Calling Update at once sets the volume from the fade's start value in the same frame
			// the fade begins, not the next one.
			Update ();
			break;
		case AUDIO_STATE.FADE_OUT:
			this.fade( 1, 0 );
			Update ();
			break;
		case AUDIO_STATE.STOP:
			m_audio_sourse.Stop();
			Destroy(gameObject);
			break;
		}
	}

	void Awake()
	{
		m_timeBuff = 0;
		m_audio_sourse = this.GetComponent<AudioSource>();
		state_ = AUDIO_STATE.NORMAL;
		m_audio_sourse.Play ();
	}

	public void startFadeIn()
	{
		this.changeState( AUDIO_STATE.FADE_IN );
	}

	public void startFadeOut()
	{
		this.changeState( AUDIO_STATE.FADE_OUT );
	}

	public void stop()
	{
		this.changeState( AUDIO_STATE.STOP );
	}

	// Update is called once per frame
	void Update () {

		switch( state_ ){
		case AUDIO_STATE.FADE_IN:
			// m_timeBuff goes from 0 to 1 at 0.4 per second and is the Lerp fraction.
			m_timeBuff += InvTime* Time.deltaTime;
			m_audio_sourse.volume = Mathf.Lerp( fromVol_, toVol_, m_timeBuff );
			if( m_timeBuff > 1 ){
				m_timeBuff = 0;
				m_audio_sourse.volume = toVol_;
				// A fade-in ends at full volume and returns to NORMAL, in which Update does
				// nothing.
				this.changeState( AUDIO_STATE.NORMAL );
			}
			break;
		case AUDIO_STATE.FADE_OUT:
			m_timeBuff += InvTime* Time.deltaTime;
			m_audio_sourse.volume = Mathf.Lerp( fromVol_, toVol_, m_timeBuff );
			if( m_timeBuff > 1 ){
				m_timeBuff = 0;
				m_audio_sourse.Stop();
				Destroy(gameObject);
			}
			break;
		}
	}

	private void fade( float from_vol, float to_vol )
	{
		fromVol_ = from_vol;
		toVol_ = to_vol;
	}
}
