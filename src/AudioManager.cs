/*
 * Spawns sounds from prefabs under this object and tracks them in one of two modes chosen by
 * m_is_se. For music (false), instances are kept in a dictionary by clip name, capped at
 * m_array_max, and can be faded or stopped by name. For effects (true), instances go into a queue,
 * and the oldest is stopped once the cap is reached. Tracked instances are ended through their
 * AudioCtrl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {
	public bool m_is_se;
	public int m_array_max = 10;
	private Dictionary<string, GameObject>		m_audio_table	= new Dictionary<string, GameObject>();
	private Queue<GameObject>					m_audio_queue	= new Queue<GameObject>();
	/// <summary>
	/// 与えられたプレハブからオーディオをInstantiateする.
	/// </summary>
	/// <returns>The audio.</returns>
	/// <param name="audio_prefab">Audio prefab.</param>
	/// <param name="pitch">Pitch.</param>
	public GameObject play( GameObject audio_prefab, float pitch )
	{
		GameObject audio = Instantiate( audio_prefab ) as GameObject;

		AddTable( audio,pitch );

		audio.transform.parent = this.transform;

		return audio;
	}

	private void AddTable( GameObject audio, float pitch )
	{
		AudioSource audio_source = audio.GetComponent<AudioSource>();
		AudioCtrl	audio_ctrl	 = audio.GetComponent<AudioCtrl>();
		audio_source.pitch = pitch;

		// Instances lacking either component are still parented and returned by play, but they are
		// never tracked, so names, caps and allStop do not reach them.
		if( audio_source == null || audio_ctrl == null ){
			return;
		}

		// seならキューにつめる
		if( !m_is_se ){
			// At the cap, a new music instance is left untracked instead of replacing one, though
			// it still plays.
			if( m_array_max <= m_audio_table.Count ){
				return;
			}

			// The clip name becomes the key used by getAudio, startFadeIn, startFadeOut and stop.
			audio.name = audio_source.clip.name;

			GameObject prev_audio = null;
			if( m_audio_table.TryGetValue( audio.name, out prev_audio ) ){
				// Below the cap, playing a clip that is already tracked stops the old instance and
				// replaces it.
				prev_audio.GetComponent<AudioCtrl>().stop();
			}
			m_audio_table[ audio.name ] = audio;
		}else{
			// The oldest effect is stopped to make room, so the queue never grows past
			// m_array_max.
			if( m_array_max <= m_audio_queue.Count ){
				GameObject audio_obj = m_audio_queue.Dequeue();
				AudioCtrl  ctrl	= audio_obj.GetComponent<AudioCtrl>();
				ctrl.stop();
			}
			m_audio_queue.Enqueue( audio );
		}
	}

	public GameObject getAudio( string audio_name )
	{
		GameObject audio = null;

		if( !m_is_se ){
			m_audio_table.TryGetValue( audio_name, out audio );
		}
		return audio;
	}

	public void startFadeIn( string audio_name )
	{		
		if( !m_is_se ){
			GameObject audio = null;
			if( m_audio_table.TryGetValue( audio_name, out audio ) ){
				AudioCtrl ctrl	= audio.GetComponent<AudioCtrl>();
				ctrl.startFadeIn();
			}
		}
	}

	public void startFadeOut( string audio_name )
	{
		if( !m_is_se ){
			GameObject audio = null;
			if( m_audio_table.TryGetValue( audio_name, out audio ) ){
				// The entry is removed before the fade starts, so the name can be reused at once
				// while the old sound fades out.
				m_audio_table.Remove( audio_name );
				AudioCtrl ctrl	= audio.GetComponent<AudioCtrl>();
				ctrl.startFadeOut();
			}
		}
	}

	public void stop( string audio_name )
	{
		if( !m_is_se ){
			GameObject audio = null;
			if( m_audio_table.TryGetValue( audio_name, out audio ) ){
				m_audio_table.Remove( audio_name );
				AudioCtrl ctrl	= audio.GetComponent<AudioCtrl>();
				ctrl.stop();
			}
		}
	}

	public void allStop()
	{
		if( !m_is_se ){
			// The values are copied into a list before the table is cleared, and each one is
			// stopped from that copy.
			List<GameObject> audios = new List<GameObject>( m_audio_table.Values );
			m_audio_table.Clear();
			foreach( GameObject audio in audios ){
				AudioCtrl ctrl	= audio.GetComponent<AudioCtrl>();
				ctrl.stop();
			}
		}else{
			while( m_audio_queue.Count != 0 ){
				GameObject audio = m_audio_queue.Dequeue();
				AudioCtrl ctrl	= audio.GetComponent<AudioCtrl>();
				ctrl.stop();
			}
		}
	}
}
