/*
 * Drives a race tutorial through an FSM: handlers named after its states (Name_Enter, Name_Update)
 * fire events on m_fsm when RaceModeCtrl reports race progress, animate the stamina gauge during
 * the starting descriptions, grade stamina and whip timing into result events at checkpoints, and
 * finally send the race result to the server. The controller, FSM, gauge and whip-button
 * components come from TutorialRaceBase, and Update adds global checks alongside the per-state
 * handlers.
 */
using UnityEngine;
using System;
using System.Runtime;
using _AssetsDef;
using _NetTask;

public class Tutorial_03 : TutorialRaceBase
{
		/// <summary>
		/// Stamina value animated into the gauge during the start descriptions; each description's
		/// Enter sets its starting point.
		/// </summary>
		private float m_stamina_buff;
		/// <summary>
		/// Thresholds compared against the gauge's getStaminaBackup in the SelectResult handlers,
		/// plus the remaining distance at which RaceMain3 finishes.
		/// </summary>
		private const float REG_AREA_END_STAMINA_PROPER_MIN = 33f;
		private const float REG_AREA_END_STAMINA_PROPER_MAX = 42f;
		private const float FINAL_STRAIGHT_BEFORE_STAMINA_PROPER = 70f;
		private const float FINAL_STRAIGHT_PROPER_MIN = 70f;
		private const float FINAL_STRAIGHT_PROPER_MAX = 98f;
		private const float FINAL_STRAIGHT_LIMIT_REM_DIS = 50f;
		/// <summary>
		/// Set once the main race has triggered to_go, so Update sends that event only once.
		/// </summary>
		private bool m_is_to_go;
		/// <summary>
		/// Last before-description shown, 1 to 4, or 5 once StartInit is entered;
		/// BeforeDescriptionSelector routes by it.
		/// </summary>
		private int m_before_description_no = 1;
		public TaskBase resultTask_;

		/// <summary>
		/// Ends a result task still running if the object is destroyed before sendRaceResult_Exit.
		/// </summary>
		void OnDestroy ()
		{
				if (resultTask_ != null) {
						resultTask_.Term ();
						resultTask_ = null;
				}
		}

		void Awake ()
		{
				// Keeps the tutorial object alive across scene loads.
				UnityEngine.Object.DontDestroyOnLoad (this.gameObject);
				base.callStart ();
				m_before_description_no = 1;
		}
	
		/// <summary>
		/// Runs every frame regardless of state: the main race starting fires to_go once and clears
		/// the whip stack, the course map appearing in RaceMainTim fires to_naviDesctiption, and in
		/// SelectResultTim the whip result picks the event.
		/// </summary>
		public virtual void Update ()
		{
				if (!m_race_mode_ctrl_obj) {
						return;
				}
				if ((m_race_mode_ctrl_obj.GetComponent<RaceModeCtrl> ().getRSState () == RaceModeCtrl.RACE_STATE.RS_RACE_MAIN) && !m_is_to_go) {
						m_fsm.Fsm.Event ("to_go");
						m_is_to_go = true;
						m_assist_whip_bt_copm.clearActiveCorrectStack ();
				} else if ((m_race_mode_ctrl_obj.GetComponent<RaceModeCtrl> ().isAutoCourseMapAppear ()) && (m_fsm.Fsm.ActiveState.Name == "RaceMainTim")) {
						m_fsm.Fsm.Event ("to_naviDesctiption");
				} else if (m_fsm.Fsm.ActiveState.Name == "SelectResultTim") {
						// Six or more correct-stack entries are graded by hit timing; fewer send
						// to_result4.
						if (m_assist_whip_bt_copm.countActiveCorrectStack () >= 6) {
								switch (m_assist_whip_bt_copm.getHitButtonStateResult ()) {
								case AssistButtonGradation.HIT_BUTTON_STATE.HIT_CORRECT:
										m_fsm.Fsm.Event ("to_result1");
										break;
										
								case AssistButtonGradation.HIT_BUTTON_STATE.HIT_QUICK:
										m_fsm.Fsm.Event ("to_result2");
										break;
										
								case AssistButtonGradation.HIT_BUTTON_STATE.HIT_DELAY:
										m_fsm.Fsm.Event ("to_result3");
										break;
								}
						} else {
								m_fsm.Fsm.Event ("to_result4");
						}
				}
		}
//===================================
// RaceBeforeWait
//===================================
		public void RaceBeforeWait_Enter ()
		{
		}
	
		public void RaceBeforeWait_Update ()
		{
				// Leaves this state on its first update.
				m_fsm.Fsm.Event ("cancel");
		}
//===================================
// BeforeDescriptionSelector
//===================================
		public void BeforeDescriptionSelector_Enter ()
		{
				// Values outside 1 to 5 fire no event, so the FSM stays here.
				switch (m_before_description_no) {
				case 1:
						m_fsm.Fsm.Event ("toBD1");
						break;
						
				case 2:
						m_fsm.Fsm.Event ("toBD2");
						break;
						
				case 3:
						m_fsm.Fsm.Event ("toBD3");
						break;
						
				case 4:
						m_fsm.Fsm.Event ("toBD4");
						break;
						
				case 5:
						m_fsm.Fsm.Event ("toStartInit");
						break;
				}
		}
//===================================
// BeforeDescription1
//===================================
		public void BeforeDescription1_Enter ()
		{
				m_before_description_no = 1;
		}
	
//===================================
// BeforeDescription2
//===================================
		public void BeforeDescription2_Enter ()
		{
				m_before_description_no = 2;
		}
	
//===================================
// BeforeDescription3
//===================================
		public void BeforeDescription3_Enter ()
		{
				m_before_description_no = 3;
		}
	
//===================================
// BeforeDescription4
//===================================
		public void BeforeDescription4_Enter ()
		{
				m_before_description_no = 4;
		}
	
		public void StartInit_Enter ()
		{
				// 5 makes a later return to the selector go straight to toStartInit instead of
				// repeating descriptions.
				m_before_description_no = 5;
		}
	
		public void StartInit_Update ()
		{
				// Unlike most updates, this one checks the controller object exists before using
				// it.
				if (m_race_mode_ctrl_obj && (m_race_mode_ctrl_obj.GetComponent<RaceModeCtrl> ().getRSState () == RaceModeCtrl.RACE_STATE.RS_TUTORIAL_WAIT_1)) {
						m_fsm.Fsm.Event ("FINISHED");
				}
		}

//===================================
// StartDescription2
//===================================
		public void StartDescription2_Enter ()
		{
		}
	
		public void StartDescription2_Update ()
		{
				// Fills at 8 per second until just past 30; the check precedes the add, so the
				// last step can overshoot slightly.
				if (m_stamina_buff <= 30.0f) {
						m_stamina_buff += Time.deltaTime * 8.0f;
				}
				m_race_gauge_point_act_comp.setStamina (m_stamina_buff);
		}
	
//===================================
// StartDescription3
//===================================
		public void StartDescription3_Enter ()
		{
				m_stamina_buff = 30.0f;
		}
	
		public void StartDescription3_Update ()
		{
				// Drains from 30 at 8 per second, ending a little below 0.
				if (m_stamina_buff >= 0.0f) {
						m_stamina_buff -= Time.deltaTime * 8.0f;
				}
				m_race_gauge_point_act_comp.setStamina (m_stamina_buff);
		}
	
//===================================
// StartDescription4
//===================================
		public void StartDescription4_Enter ()
		{
				m_stamina_buff = 60.0f;
		}
	
		public void StartDescription4_Update ()
		{
				// Fills from 60 at 16 per second, passing 100 after about 2.5 seconds.
				if (m_stamina_buff <= 100.0f) {
						m_stamina_buff += Time.deltaTime * 16.0f;
				}
				m_race_gauge_point_act_comp.setStamina (m_stamina_buff);
		}
	
//===================================
// Ready
//===================================
		public void Ready_Enter ()
		{
				// The buffer is set to 60 while the gauge is shown empty.
				m_stamina_buff = 60.0f;
		
				m_race_gauge_point_act_comp.setStamina (0.0f);
		}
	
		public void Ready_Update ()
		{
				if (m_race_mode_ctrl_obj.GetComponent<RaceModeCtrl> ().getRSState () == RaceModeCtrl.RACE_STATE.RS_RACE_MAIN) {
						m_fsm.Fsm.Event ("to_go");
				}
		}
	
//===================================
// RaceMain1
//===================================
		public void RaceMain1_Enter ()
		{
		}
	
		public void RaceMain1_Update ()
		{
				if (m_race_mode_ctrl_obj.GetComponent<RaceModeCtrl> ().isAutoCourseMapAppear ()) {
						m_fsm.Fsm.Event ("FINISHED");
				}
		}
	
//===================================
// RegAreaMessage
//===================================
		public void RegAreaMessage_Enter ()
		{
		}
	
		public void RegAreaMessage_Update ()
		{
				if (!m_race_mode_ctrl_obj.GetComponent<RaceModeCtrl> ().isAutoCourseMapAppear ()) {
						m_fsm.Fsm.Event ("FINISHED");
				}
		}
	
//===================================
// SelectResult1
//===================================
		public void SelectResult1_Enter ()
		{
				// 33 to 42 inclusive is graded result1, below 33 result3, above 42 result2; 35
				// gives result1.
				if (m_race_gauge_point_act_comp.getStaminaBackup () < REG_AREA_END_STAMINA_PROPER_MIN) {
						m_fsm.Fsm.Event ("to_result3");
				} else if (m_race_gauge_point_act_comp.getStaminaBackup () > REG_AREA_END_STAMINA_PROPER_MAX) {
						m_fsm.Fsm.Event ("to_result2");
				} else {
						m_fsm.Fsm.Event ("to_result1");
				}
		}
	
//===================================
// RegAreaEndMessage
//===================================
		public void RegAreaEndMessage_Enter ()
		{
				// Clearing on entry means only whip presses made during this message count toward
				// to_warning.
				m_assist_whip_bt_copm.clearActiveCorrectStack ();
		}
	
		public void RegAreaEndMessage_Update ()
		{
				// A whip press takes priority over reaching the final straight.
				if (m_assist_whip_bt_copm.countActiveCorrectStack () > 0) {
						m_fsm.Fsm.Event ("to_warning");
				} else if (m_race_mode_ctrl_obj.GetComponent<RaceModeCtrl> ().isAutoFinalStraight ()) {
						m_fsm.Fsm.Event ("FINISHED");
				}
		}
	
//===================================
// RegAreaEndMessage2
//===================================
		public void RegAreaEndMessage2_Enter ()
		{
				m_assist_whip_bt_copm.clearActiveCorrectStack ();
		}
	
		public void RegAreaEndMessage2_Update ()
		{
				if (m_assist_whip_bt_copm.countActiveCorrectStack () > 0) {
						m_fsm.Fsm.Event ("to_warning");
				} else if (m_race_mode_ctrl_obj.GetComponent<RaceModeCtrl> ().isAutoFinalStraight ()) {
						m_fsm.Fsm.Event ("FINISHED");
				}
		}
//===================================
// warning
//===================================
		public void warning2_Enter ()
		{
				m_assist_whip_bt_copm.clearActiveCorrectStack ();
		}
	
		public void warning2_Update ()
		{
				if (m_assist_whip_bt_copm.countActiveCorrectStack () > 0) {
						m_fsm.Fsm.Event ("to_warning");
				} else if (m_race_mode_ctrl_obj.GetComponent<RaceModeCtrl> ().isAutoFinalStraight ()) {
						m_fsm.Fsm.Event ("FINISHED");
				}
		}
		
		public void warning1_Enter ()
		{
		}
	
		public void warning1_Update ()
		{
				if (m_race_mode_ctrl_obj.GetComponent<RaceModeCtrl> ().isAutoFinalStraight ()) {
						m_fsm.Fsm.Event ("FINISHED");
				}
		}
	
//===================================
// SelectResult2
//===================================
		public void SelectResult2_Enter ()
		{
				if (m_race_gauge_point_act_comp.getStaminaBackup () <= 70.0f) {
						m_fsm.Fsm.Event ("to_result1");
				} else if (m_race_gauge_point_act_comp.getStaminaBackup () > 70.0f) {
						m_fsm.Fsm.Event ("to_result2");
				}
		}
//===================================
// RaceMain3
//===================================
		public void RaceMain3_Enter ()
		{
		}
	
		public void RaceMain3_Update ()
		{
				if (m_race_mode_ctrl_obj.GetComponent<RaceModeCtrl> ().getMyRemDis () <= FINAL_STRAIGHT_LIMIT_REM_DIS) {
						m_fsm.Fsm.Event ("FINISHED");
				}
		}
	
//===================================
// SelectResult3
//===================================
		public void SelectResult3_Enter ()
		{
				// 70 or less gives result2, above 70 up to 98 result1, above 98 result3 if whip
				// warnings lasted at most 3 frames, else result4. Example: 99 with 5 warning
				// frames gives result4.
				if (FINAL_STRAIGHT_BEFORE_STAMINA_PROPER >= m_race_gauge_point_act_comp.getStaminaBackup ()) {
						m_fsm.Fsm.Event ("to_result2");
				} else if (FINAL_STRAIGHT_PROPER_MAX >= m_race_gauge_point_act_comp.getStaminaBackup ()) {
						m_fsm.Fsm.Event ("to_result1");
				} else if (FINAL_STRAIGHT_PROPER_MAX < m_race_gauge_point_act_comp.getStaminaBackup () && m_race_gauge_point_act_comp.getMyWhipWarningTotalfrm () <= 3) {
						m_fsm.Fsm.Event ("to_result3");
				} else {
						m_fsm.Fsm.Event ("to_result4");
				}
		}

//===================================
// RaceMain4
//===================================
		public void RaceMain4_Enter ()
		{
		}
	
		public void RaceMain4_Update ()
		{
				if (m_race_mode_ctrl_obj.GetComponent<RaceModeCtrl> ().getRSState () == RaceModeCtrl.RACE_STATE.RS_TUTORIAL_WAIT_2) {
						m_fsm.Fsm.Event ("FINISHED");
				}
		}
	
//===================================
// SelectResult4
//===================================
		public void SelectResult4_Enter ()
		{
		}
	
		public void SelectResult4_Update ()
		{
				// Same 70 split without the 98 band, re-evaluated each update: 70 or less result2,
				// above 70 with at most 3 warning frames result1, else result3.
				if (FINAL_STRAIGHT_BEFORE_STAMINA_PROPER >= m_race_gauge_point_act_comp.getStaminaBackup ()) {
						m_fsm.Fsm.Event ("to_result2");
				} else if (FINAL_STRAIGHT_BEFORE_STAMINA_PROPER < m_race_gauge_point_act_comp.getStaminaBackup () && m_race_gauge_point_act_comp.getMyWhipWarningTotalfrm () <= 3) {
						m_fsm.Fsm.Event ("to_result1");
				} else {
						m_fsm.Fsm.Event ("to_result3");
				}
		}
//===================================
// EndDescriptionSelector
//===================================
		public void EndDescriptionSelector_Enter ()
		{
				// getRaceAutoTutorialNo returns -1 once the TUTORIAL_00_2 achievement bit is set,
				// so to_ed_2 runs then and to_ed_1 while it is clear.
				if (RaceUtil.getRaceAutoTutorialNo () != -1) {
						m_fsm.Fsm.Event ("to_ed_1");
				} else {
						m_fsm.Fsm.Event ("to_ed_2");
				}
		}

//===================================
// sendRaceResult
//===================================
		public void sendRaceResult_Enter ()
		{
				// Stamps the first horse's unique id and the user id into the pending packet
				// before wrapping it in a task; with no packet the state finishes at once.
				if (GameContext.instance.m_raceResultPacket != null) {
						GameContext.instance.m_raceResultPacket.mRaceResult.mHorseID = GameContext.instance.mUserData.mHorseData [0].mUniqueID;
						GameContext.instance.m_raceResultPacket.mRaceResult.mUserID = GameContext.instance.mUserData.mUserID;
						this.resultTask_ = new TaskBase (GameContext.instance.m_raceResultPacket);
				
				} else {
						send (PlayMakerCustom.ActionBase.Event.ok);
				}
		}

		public void sendRaceResult_Update ()
		{
				// Polls the task each frame and returns until it reports STAT_DONE.
				if (this.resultTask_ != null) {
						this.resultTask_.Proc ();

			
						TaskBase.TASK_STAT retStat = this.resultTask_.GetStat ();
						if (retStat != TaskBase.TASK_STAT.STAT_DONE) {
								return;
						}

						SendRaceResultRepPacket rep = resultTask_.GetResult () as SendRaceResultRepPacket;
						// On success the reply is merged into the user data and the packet cleared
						// so it is not sent again; on failure the error is logged, the packet
						// kept, and the flow still continues with ok.
						if (rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
								DataSyncHelper syncHelper = new DataSyncHelper (GameContext.instance.mUserData);
								syncHelper.Update (GameContext.instance.m_raceResultPacket, rep);
								GameContext.instance.m_raceResultPacket = null;
								send (PlayMakerCustom.ActionBase.Event.ok);

						} else {
								Debug.LogError ("sendRaceResult failed: " + rep.mServerResult.reply_code);
								send (PlayMakerCustom.ActionBase.Event.ok);
						}
				} else {
						send ("ok");

				}
		}

		public void sendRaceResult_Exit ()
		{
				// Ends and drops the task on leaving the state, so OnDestroy has nothing left to
				// end.
				if (resultTask_ != null) {
						resultTask_.Term ();
						resultTask_ = null;
				}
		}
}
