/*
 * Unity component whose Start and Update are empty, adding no behavior.
 */
using UnityEngine;


public class TouchEffectScript : MonoBehaviour
{
	//--------------------------------------
	void Start ()
	{
	}
	//--------------------------------------
	void Update()
	{
	}
}
