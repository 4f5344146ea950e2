/*
 * Runs race tutorials from a PlayMaker state machine on the same object: callStart caches it, and
 * the init wait state fires "ok" once the race mode UI object is assigned.
 */
using UnityEngine;

public class TutorialRaceBase : TutorialBase
{
	//レースのモード用UI
	public GameObject m_race_mode_ctrl_obj = null;
	public GameObject m_assist_whip_bt_obj = null;
	public raceButton m_assist_whip_bt_copm = null;
	public raceGaugePointAction m_race_gauge_point_act_comp = null;
	public raceButton m_whip_bt_comp;
	public raceButton m_chase_bt_comp;
	public raceButton m_hold_bt_comp;

	protected PlayMakerFSM m_fsm;

	public string getFsmName()
	{
		// Needs callStart to have run first, or m_fsm is still null.
		return m_fsm.Fsm.ActiveState.Name;
	}

	///////////////////////////////////////////////////////////////////////////
	//  機能：  初期化
	///////////////////////////////////////////////////////////////////////////
	override public void callStart()
	{
		m_fsm = GetComponent<PlayMakerFSM>();
		base.callStart();
	}
	
	

	//init_wait
	public void InitWait_Enter()
	{
	}

	public void InitWait_Update()
	{
		// Unity's object test is false while unassigned or destroyed, so the state keeps waiting.
		if( m_race_mode_ctrl_obj )
		{
			m_fsm.Fsm.Event("ok");
		}
	}
}
