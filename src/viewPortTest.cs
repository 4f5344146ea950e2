/*
 * Each frame, records the cube and camera world positions and the cube's viewport position, then
 * OnGUI prints all three as labels stacked 20 pixels apart.
 */
using UnityEngine;

public class viewPortTest : MonoBehaviour {

	public GameObject m_cube_obj;
	public GameObject m_camera;

	private Vector3 m_cube_pos = new Vector3(0,0,0);
	private Vector3 m_camera_pos = new Vector3(0,0,0);
	private Vector3 m_view_port_pos = new Vector3(0,0,0);

	void Start () {
	
	}
	
	void Update () {
		Camera cam = this.m_camera.GetComponent<Camera>();
		this.m_camera_pos = cam.transform.position;
		this.m_cube_pos = this.m_cube_obj.transform.position;
		// Viewport x and y run from 0 at the bottom-left to 1 at the top-right of the camera view,
		// and z is the distance from the camera in world units.
		this.m_view_port_pos = cam.WorldToViewportPoint (this.m_cube_pos);
	}

	void OnGUI() {
		float posX = 0;
		float posY = 0;
		float SPAN_Y = 20;
		GUI.Label (new Rect (posX,posY, 500,50), "m_cube_pos "+this.m_cube_pos.x +" : "
			+this.m_cube_pos.y + " : "+this.m_cube_pos.z);
		posY += SPAN_Y;
		GUI.Label (new Rect (posX,posY, 500,50), "m_camera_pos "+this.m_camera_pos.x +" : "
			+this.m_camera_pos.y + " : "+this.m_camera_pos.z);
		posY += SPAN_Y;
		GUI.Label (new Rect (posX,posY, 500,50), "m_view_port_pos "+this.m_view_port_pos.x +" : "
			+this.m_view_port_pos.y + " : "+this.m_view_port_pos.z);
	}
}
