using UnityEngine;

/// <summary>
/// Reports one press or tap per call and ray-casts it through the first UI camera.
/// </summary>
public class MainMenuPopupUtil{
	public static bool HitGUI( out RaycastHit hitInfo , out bool touched )
	{
		Camera camera = UIManager.instance.uiCameras[0].camera;
		// The editor and the Windows player use the left mouse press; other platforms use a single
		// touch in its Ended phase.
		if( Application.isEditor || ( Application.platform == RuntimePlatform.WindowsPlayer ) ){
			if( Input.GetMouseButtonDown( 0 ) ){
				touched = true;
				var ray = camera.ScreenPointToRay( Input.mousePosition );
				// The cast reaches 1000 units and tests only layer 8 (mask 256). touched is true
				// even when nothing is hit, so callers can treat a tap on empty space as its own
				// case.
				return Physics.Raycast( ray , out hitInfo, 1000.0f, 256 );
			}
		}else{
			if( 1 == Input.touchCount ){
				if( TouchPhase.Ended == Input.GetTouch(0).phase )
				{
					touched = true;
					var ray = camera.ScreenPointToRay( Input.GetTouch( 0 ).position );
					return Physics.Raycast( ray , out hitInfo, 1000.0f, 256 );    
				}
			}
		}
		touched = false;
		hitInfo = new RaycastHit();
		return false;
	}
}
