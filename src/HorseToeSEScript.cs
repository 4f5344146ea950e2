/*
 * Plays hoof sounds from toe heights. toeList uses hysteresis: a toe counts as lifted once it
 * rises above detachedLevel. It lands when it drops below groundLevel, and the landing is heavy if
 * the toe passed highDetachedLevel in between. horseToeSEScript polls every toe each frame and
 * plays a matching AudioSource. It needs at least three AudioSource components.
 */
using UnityEngine;

[System.Serializable]
public class toeList
{
	public GameObject objToe;
	public enum SOUNDTYPE{
		_SE_NONE = 0,
		_SE_PLAY,
		_SE_HEAVY
	}
	public float groundLevel = 1.0f;
	public float detachedLevel  = 1.5f;
	public float highDetachedLevel = 5.0f;

	private SOUNDTYPE isPlay;
	private bool isGround  = true;
	private bool isHeavy  = false;

	public SOUNDTYPE update(){
		// The result is reset on each call, so a sound is reported only on the frame the toe
		// lands.
		isPlay = SOUNDTYPE._SE_NONE;
		if ( isGround ){
			if ( objToe.transform.position.y  >  detachedLevel ){
				isGround = false;
			}
		}else{
			if ( objToe.transform.position.y  >  highDetachedLevel ){
				isHeavy = true;
			}
					
			if ( groundLevel  >  objToe.transform.position.y ){
				isGround = true;

				if (isHeavy)
				{
					isPlay = SOUNDTYPE._SE_HEAVY;
				}else{
					isPlay = SOUNDTYPE._SE_PLAY;
				}

				isHeavy = false;
			}
		}
		return isPlay;
	}

}

public class horseToeSEScript : MonoBehaviour
{
	public toeList[] mObj;
	private AudioSource[] audio_;

	void Start()
	{
		this.audio_ = this.GetComponents<AudioSource>();
	}
	
	void Update()
	{
		int max = mObj.Length;
		for (int i = 0; max > i; i++){
			switch(mObj[i].update())
			{
			case toeList.SOUNDTYPE._SE_NONE:
				break;
			case toeList.SOUNDTYPE._SE_PLAY:
				// The integer overload of Random.Range excludes its upper bound, so a normal step
				// picks source 0 or 1 and source 2 is kept for heavy steps.
				int audioIndex = Random.Range(0, 2);
				audio_[audioIndex].Play();
				break;
			case toeList.SOUNDTYPE._SE_HEAVY:
				this.audio_[2].Play();
				break;
			}
		}
	}
}
