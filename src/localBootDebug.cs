using UnityEngine;

public class localBootDebug : MonoBehaviour {

	// Local===================================================================
	public GameObject _button;
	//===========================================================================

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
