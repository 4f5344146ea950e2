using UnityEngine;

/// <summary>
/// 厩舎画面の制御
/// </summary>
public class Scene_Stable : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        GameContext.instance.setMainCamera(null);
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
  	}

    void OnDestroy()
    {
    }
}
