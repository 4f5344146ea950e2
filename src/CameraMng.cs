/*
 * Alternates between two cameras as each finishes its shot: a rotating shot on cameraTwo and a
 * side-following shot on cameraOne, each reporting completion through getEnd. Start caches both
 * camera components and the race mode controller, then deactivates everything; while m_not_active
 * is set, Update returns at once.
 */
using UnityEngine;

public class CameraMng : MonoBehaviour {

	public GameObject cameraOne;
	public GameObject cameraTwo;
	public GameObject cameraGUI;

	EasyRotateCam erc;
	SideFollowCam sfc;

	bool m_not_active;
	
	RaceModeCtrl m_race_mode_ctrl_comp;
	
	// Use this for initialization
	void Start () {
		cameraOne.SetActive (false);
		cameraOne.SetActive (true);
		cameraTwo.SetActive (false);
		erc = cameraTwo.GetComponent ("EasyRotateCam") as EasyRotateCam;
		sfc = cameraOne.GetComponent ("SideFollowCam") as SideFollowCam;

		m_race_mode_ctrl_comp = GameObject.Find("RaceModeCtrl").GetComponent<RaceModeCtrl>();
		
		setNotActive();
	}

	void setNotActive()
	{
		cameraOne.SetActive (false);
		cameraOne.SetActive (false);
		cameraTwo.SetActive (false);
		m_not_active = true;
	}

	// Update is called once per frame
	void Update () {
		if( m_not_active )
		{
			return;
		}

		// Reaching the main race scene switches both cameras off and sets m_not_active, so later
		// frames return early.
		if( m_race_mode_ctrl_comp.getScene() == RaceSceneCamera.SCENE.SCENE_RACEMAIN )
		{
			setNotActive();
		}

		if( erc.getEnd() && cameraTwo.activeSelf )
		{
			cameraOne.SetActive(true);
			cameraTwo.SetActive(false);
			cameraGUI.SetActive(false);
			cameraGUI.SetActive(true);
			// Both end flags are cleared so the camera just switched to does not start with a
			// leftover end flag and flip straight back.
			sfc.setEnd( false );
			erc.setEnd( false );
		}
		else if( sfc.getEnd() && cameraOne.activeSelf )
		{
			cameraOne.SetActive(false);
			cameraTwo.SetActive(true);
			cameraGUI.SetActive(false);
			cameraGUI.SetActive(true);
			sfc.setEnd( false );
			erc.setEnd( false );
		}
	}
}
