/*
 * Looks up the object named RaceBGMAudioManagerPrefab once at Start; GameObject.Find returns null
 * when no active object has that name. Space then plays the BabashiraEvent track.
 */
using UnityEngine;

public class SoundTest : MonoBehaviour {

    GameObject m_audio_mng_ogj;
    // Use this for initialization
    void Start () {
        m_audio_mng_ogj = GameObject.Find("RaceBGMAudioManagerPrefab");

    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            m_audio_mng_ogj.GetComponent<RaceBGMAudioManager>().play(RaceBGMAudioManager.BGM.BabashiraEvent);
        }
	}
}
