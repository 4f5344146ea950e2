/*
 * Points Unity's connection tester at the loopback address on port 10000, then runs a connection
 * test on every frame.
 */
using UnityEngine;

/// <summary>
/// 接続テスト
/// </summary>
public class networkTest : MonoBehaviour {

	void Start () {
		Network.connectionTesterIP = "127.0.0.1";
		Network.connectionTesterPort = 10000;
	}

	void Update () {
		Network.TestConnection();
	}
}
