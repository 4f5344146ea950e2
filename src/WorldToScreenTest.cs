/*
 * Each frame, maps the cube's position to screen pixels and back again to place the sphere, and
 * shows the pixel x and y as a label.
 */
using UnityEngine;

public class WorldToScreenTest : MonoBehaviour {

	public GameObject m_debug_cube_obj;
	public GameObject m_camera;
	public GameObject m_sphere_obj;

	private Vector3 m_pos;

	void Start () {
	
	}

	void Update () {
		Camera cam = this.m_camera.GetComponent<Camera> ();
		this.m_pos = cam.WorldToScreenPoint (
			this.m_debug_cube_obj.transform.position
		);
		// The z from WorldToScreenPoint is the depth from the camera, so unprojecting with it puts
		// the sphere at the cube's position.
		this.m_sphere_obj.transform.position = cam.ScreenToWorldPoint (this.m_pos);
	}

	void OnGUI() {
		GUI.Label( new Rect(0,0, 200,50), this.m_pos.x + " , " + this.m_pos.y );
	}
}
