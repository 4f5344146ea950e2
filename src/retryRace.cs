/*
 * Reloads the Scene_RaceMain scene as soon as this component starts.
 */
using UnityEngine;

/// <summary>
/// レースのやり直し
/// </summary>
public class retryRace : MonoBehaviour {

	void Start () {
		Application.LoadLevel("Scene_RaceMain");
	}

	void Update () {
	}
}
