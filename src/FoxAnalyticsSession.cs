/*
 * Sends a FoxPlugin start-session call on Awake and again each time the app resumes from pause.
 */
using UnityEngine;

public class FoxAnalyticsSession : MonoBehaviour {
	void Awake () {
		FoxPlugin.sendStartSession();
	}

	/// <summary>
	/// FOXと通信をする契機を増やす
	/// </summary>
	void OnApplicationPause (bool pause) {
		if (!pause) {
			FoxPlugin.sendStartSession();
		}
	}
}
