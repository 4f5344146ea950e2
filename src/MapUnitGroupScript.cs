using UnityEngine;

public class MapUnitGroupScript : MonoBehaviour
{
    void     Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}
