/*
 * Persistent manager for race sound effects: create reuses an existing root object named
 * RaceSEAudioManagerPrefab or instantiates the prefab, and play passes the audio object for an SE
 * value to the base class at pitch 1.
 */
using UnityEngine;

public class RaceSEAudioManager : AudioManager
{
	public enum SE {
		Race = 0,
		Reward,
		Clapping,
		GateOpen,
		Muchi,
		Oi,
		Osae,
	};
	
	public GameObject[] AudioObjects;

	public static GameObject find() {
		GameObject seManagerPrefab = GameObject.Find( "/RaceSEAudioManagerPrefab" );

		return seManagerPrefab;
	}
	
	public static RaceSEAudioManager create( GameObject prefab )
	{
		GameObject seManagerPrefab = find();

		if ( null == seManagerPrefab ){
			seManagerPrefab = GameObject.Instantiate( prefab );

			seManagerPrefab.name = prefab.name;
		}

		return seManagerPrefab.GetComponent<RaceSEAudioManager>();
	}
	
	void Awake()
	{
		DontDestroyOnLoad( this.gameObject );
	}
	
	public void destroy() {
		Destroy( this.gameObject );
	}
	
	public GameObject play( SE se ) {
		return play( this.AudioObjects[(int)se], 1f );
	}

	/// <summary>
	/// Sets mute on the AudioSources of the Muchi, Oi and Osae objects; nothing in this class
	/// clears it again.
	/// </summary>
	public void setMuteRaceButtonSE() {
		this.AudioObjects[(int)SE.Muchi].GetComponent<AudioSource>().mute = true;
		this.AudioObjects[(int)SE.Oi].GetComponent<AudioSource>().mute = true;
		this.AudioObjects[(int)SE.Osae].GetComponent<AudioSource>().mute = true;
	}
}
