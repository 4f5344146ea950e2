using UnityEngine;
using System.Net.Sockets;

//シーンを跨いでもタスク初期化してくれるようにしたクラス
public class ObjDontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {

    }

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
        DontDestroyOnLoad(gameObject);
	}
}
