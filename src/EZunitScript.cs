/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class EZunitScript:MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
