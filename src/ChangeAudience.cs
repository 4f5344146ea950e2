/*
 * Shows one of three objects by rank and toggles a camera; callStart hides the camera, and only a
 * later setCamera call turns it back on with a culling mask.
 */
using UnityEngine;

public class ChangeAudience : MonoBehaviour {

	public GameObject S;
	public GameObject A;
	public GameObject C;

	public Camera m_camera;

	void Awake()
	{
		this.m_camera.enabled = false;
	}

	public void Start () {

	}

	public void callStart( int rank )
	{
		if (this.S == null || this.A == null || this.C == null)
			return;

		Renderer S_Renderer = this.S.GetComponent<Renderer>();
		S_Renderer.enabled = false;
		
		Renderer A_Renderer = this.A.GetComponent<Renderer>();
		A_Renderer.enabled = false;
		
		Renderer C_Renderer = this.C.GetComponent<Renderer>();
		C_Renderer.enabled = false;
		
		// Rank 0 shows C, 1 shows A and 2 shows S; any other rank leaves all three hidden.
		if ( rank == 0 ){
			C_Renderer.enabled = true;
		}
		if ( rank == 1 ){
			A_Renderer.enabled = true;
		}
		if ( rank == 2 ){
			S_Renderer.enabled = true;
		}
		
		this.m_camera.enabled = false;
	}

	public void setCamera( bool visible )
	{
		this.m_camera.enabled = true;

		if ( visible ){
			this.m_camera.cullingMask = 0x00000003;
		} else {
			// A culling mask of zero makes the enabled camera render no layers.
			this.m_camera.cullingMask = 0x00000000;
		}
	}
}
