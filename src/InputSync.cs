/*
 * Samples the race buttons each rendered frame and passes one InputInfo per expected simulation
 * frame to InputMng under this player's entry ID. callStart picks the button set from the race
 * control setting and must run first. Update does nothing until startUpdate is called and a
 * non-negative entry ID is set.
 */
using UnityEngine;

public class InputSync : MonoBehaviour {

	public InputMng m_input_mng_comp;
	public GameObject whipButton_;
	public GameObject whipButtonAssist_;
	public raceButton m_chase_bt_comp;
	public raceButton m_hold_bt_comp;

	public GameObject m_assist_button_obj;

	private int m_frame_cnt;
	private raceButton m_whip_bt_comp;
	private bool m_is_start_update;

	//入力の保存
	private int m_entry_id = -1;

	//他連携用のコンテキスト
	private GameContext mGameCtx;

	//SE用に前フレームの情報を取得
	INPUT_TYPE m_before_input_type = INPUT_TYPE.IT_NONE;
	RaceSEAudioManager m_race_se_mng_comp;

	// タイムキーパー
	private VFRCalc m_vfr_calc = new VFRCalc();


	public void callStart() {
		m_frame_cnt = 0;
		mGameCtx = GameContext.instance;
		GameObject button;
		// Control mode 1 uses the assist whip and clears the chase and hold buttons, so Update's
		// null checks skip them; other modes clear the assist objects.
		if (mGameCtx.m_race_control!=1) {
			button = whipButton_;
			whipButtonAssist_ = null;
			m_assist_button_obj = null;
		}else{
			button = whipButtonAssist_;
			whipButton_ = null;
			m_chase_bt_comp = null;
			m_hold_bt_comp = null;
		}
		m_whip_bt_comp = button.GetComponent<raceButton>();
		m_race_se_mng_comp = RaceBeforeSetting.instance.RaceSEManager;
	}

	public void startUpdate() {
		m_is_start_update = true;
		m_vfr_calc.init();
	}
	
	public void setEntryID(int id){
		m_entry_id = id;
	}
	
	private static int InputInfoCompare(InputInfo ix, InputInfo iy){
		int ret = -1;
		if (ix.frame == iy.frame){
			ret = 0;
		} else if (ix.frame > iy.frame){
			ret = 1;
		} else if (ix.frame < iy.frame){
			ret = -1;
		}
		return ret;
	}

	public void setInputMng(InputInfo info) {
		m_input_mng_comp.setInput(info, m_entry_id);
	}

	// アップデート
	void Update () {
		if (!m_is_start_update) {
			return;
		}
		if (m_entry_id < 0){
			return;
		}
		
		// Priority is whip, then chase, then hold; only one input is sent per frame.
		INPUT_TYPE 	input = INPUT_TYPE.IT_NONE;
		
		//ゲーム用の処理
		//ムチ打）押された
		if (m_whip_bt_comp.isActive()){
			input = INPUT_TYPE.IT_WHIP;
			if (m_assist_button_obj && m_assist_button_obj.activeSelf){
				AssistButtonAction am = m_assist_button_obj.GetComponent<AssistButtonAction>();
				am.resetMove();
			}
			// The sound plays only when the input differs from the previous rendered frame's
			// input.
			if (m_before_input_type != input) {
				m_race_se_mng_comp.play(RaceSEAudioManager.SE.Muchi);
			}
		}else if (m_chase_bt_comp && m_chase_bt_comp.isActive()){
			input = INPUT_TYPE.IT_CHASE;
			if (m_before_input_type != input) {
				m_race_se_mng_comp.play(RaceSEAudioManager.SE.Oi);
			}
		}else if (m_hold_bt_comp && m_hold_bt_comp.isActive()){
			input = INPUT_TYPE.IT_HOLD;
			if (m_before_input_type != input) {
				m_race_se_mng_comp.play(RaceSEAudioManager.SE.Osae);
			}
		}
		
		// The frames VFRCalc expects beyond the count already sent set how many inputs this update
		// produces.
		int expectFrame = m_vfr_calc.getExpectFrame();
		int advFrame = expectFrame - m_frame_cnt;

		//通常通りの判定
		m_before_input_type = input;
		if (advFrame > 0){
			
			//更新
			for (int i = 0 ; i < advFrame ; i++){
				m_frame_cnt++;
				
				InputInfo info;
				info.input = input;
				info.frame = m_frame_cnt;
				
				setInputMng(info);
				input = INPUT_TYPE.IT_NONE;
			}
		}
	}
}
