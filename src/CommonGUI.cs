/*
 * Accumulates elapsed seconds since Start in a private field, frame by frame.
 */
using UnityEngine;

public class CommonGUI : MonoBehaviour {

    private float time;	

	void Start () {
        time = 0;//時間の初期化
	}
	
    void Update () {
        time += Time.deltaTime;
	}
}
