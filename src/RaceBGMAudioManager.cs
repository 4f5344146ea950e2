/*
 * Keeps one persistent manager that spawns each BGM prefab as a child, at most once per track.
 * create reuses an object found at the scene root under a fixed name, or otherwise instantiates
 * one. play records each instance in a per-track slot. startFadeOut and allStop hand the instance
 * to its AudioCtrl, or destroy it if there is none, and then clear the slot so play can start that
 * track again.
 */
using UnityEngine;

public class RaceBGMAudioManager : MonoBehaviour
{
	public enum BGM {
		BabashiraEvent,
		BabashiraG1,
		BabashiraHeavy,
		BabashiraKusa,
		BabashiraOpen,

		RaceProgram,

		EventFanf01,

		FanfareKusa,
		FanfareKusaBad,

		KantoG1,
		KantoHeavy,
		KantoIppan,
		KantoSP,

		Takarazuka,

		KansaiG1,

		Lose,

		WinEvent,
		WinG1,
		WinHeavy,
		WinIppan,
		WinSP,
		Paddock,
		RacingG1,

		Num,
	};

	public GameObject[] BGMPrefabs;
	/// <summary>
	/// One slot per BGM value; BGMPrefabs is indexed the same way and must hold at least that many
	/// entries.
	/// </summary>
	GameObject[] playedObjects_ = new GameObject[(int)BGM.Num];

	public static GameObject find() {
		GameObject bgmManagerPrefab = GameObject.Find( "/RaceBGMAudioManagerPrefab" );

		return bgmManagerPrefab;
	}

	public static RaceBGMAudioManager create( GameObject prefab )
	{
		GameObject bgmManagerPrefab = find();

		if ( null == bgmManagerPrefab ){
			bgmManagerPrefab = GameObject.Instantiate( prefab );

			// Instantiate names the copy with a "(Clone)" suffix; restoring the prefab name lets
			// find match it later when the prefab carries the searched name.
			bgmManagerPrefab.name = prefab.name;
		}

		return bgmManagerPrefab.GetComponent<RaceBGMAudioManager>();
	}

	//　生成時に呼ばれる
	void Awake()
	{
		DontDestroyOnLoad( this.gameObject );
	}
	
	public void destroy() {
		Destroy( this.gameObject );
	}

	public void play( BGM id ) {
		int index = (int)id;
	
		if( null != playedObjects_[index] ){
			return;
		}

		GameObject play = this.BGMPrefabs[index];

		if( null != play ){
			GameObject go = GameObject.Instantiate( play );

			go.transform.parent = this.transform;

			playedObjects_[index] = go;
		}
	}

	public void startFadeOut( BGM id ) {
		int index = (int)id;
		
		if( null == playedObjects_[index] ){
			return;
		}

		AudioCtrl audioCtrl = playedObjects_[index].GetComponent<AudioCtrl>();

		if( null != audioCtrl ){
			audioCtrl.startFadeOut();
		} else {
			Destroy( this.playedObjects_[index] );
		}

		playedObjects_[index] = null;
	}

	public void allStop() {
		int length = this.playedObjects_.Length;

		for ( int i = 0; i < length; i++ ){
			if( null != playedObjects_[i] ){
				AudioCtrl audioCtrl = playedObjects_[i].GetComponent<AudioCtrl>();
				
				if( null != audioCtrl ){
					audioCtrl.stop();
				} else {
					Destroy( this.playedObjects_[i] );
				}
				
				playedObjects_[i] = null;
			}
		}
	}
}
