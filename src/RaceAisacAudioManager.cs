/*
 * Instantiates a persistent set of audio objects and plays or fades them by ID, handing the work
 * to the AudioManager base class.
 */
using UnityEngine;

public class RaceAisacAudioManager : AudioManager
{

	public enum ID {
		Gallop01 = 0,	//蹄音1
		Gallop02,		//蹄音2
		Gallop03,		//蹄音3
		Gallop04,		//蹄音4
		Gallop05,		//蹄音5
		Gallop06,		//蹄音6
		Gallop07,		//蹄音7
		GallopEnd,		//蹄音最後終了

		CheersS,		//歓声小
		CheersM,		//歓声中
		CheersL,		//歓声大
		CheersAll,		//歓声アーア

		Num,
	};

	/// <summary>
	/// Indexed by the ID value, so the array order must match the enum: for example, GallopEnd is
	/// slot 7 and CheersS is slot 8.
	/// </summary>
	public GameObject[] AudioObjects;

	public static RaceAisacAudioManager create( GameObject prefab )
	{
		GameObject go = GameObject.Instantiate( prefab );

		go.name = prefab.name;

		return go.GetComponent<RaceAisacAudioManager>();
	}

	void Awake()
	{
		DontDestroyOnLoad( this.gameObject );
	}
	
	public void destroy() {
		Destroy( this.gameObject );
	}

	public void play( ID id, float pitch ) {
		play( this.AudioObjects[(int)id], pitch );
	}

	public void startFadeOut( ID id ) {
		AudioSource audioSource = this.AudioObjects[(int)id].GetComponent<AudioSource>();
		// Fading is addressed by the clip's name, so the source must have a clip assigned.
		string name = audioSource.clip.name;

		startFadeOut( name );
	}

	public void startFadeIn( ID id ) {
		AudioSource audioSource = this.AudioObjects[(int)id].GetComponent<AudioSource>();
		string name = audioSource.clip.name;

		startFadeIn( name );
	}
}
