/*
 * Tracks one race input button (whip, chase or hold). A press raises m_is_active, which a poller
 * consumes through isActive, and Update mirrors the flag onto the button's visual state. Each
 * press also updates a running average of press intervals, optionally starts an effect, and
 * optionally plays a sound. During tutorials each press pushes the assist button's timing
 * judgement onto a stack, which getHitButtonStateResult summarises over the latest entries. During
 * replays input is disabled.
 */
using UnityEngine;
using System.Collections;

public class raceButton : MonoBehaviour {

	public UIButton m_race_bt;
	public bool m_is_active 	= false;
	public bool m_is_enable 	= true;
 	public bool m_is_log		= false;

    private GameObject m_assist_button_obj = null;

    /// <summary>
    /// Number of most recent judgements examined per summary.
    /// </summary>
    private const int CORRECT_CHECK_MAX = 10; // 何回前までチェックするか
    /// <summary>
    /// Minimum count of correct judgements among those examined for the summary to be CORRECT.
    /// </summary>
    private const int CORRECT_MAX = 5; // 何回以上で交換するか

    /// <summary>
    /// Created only in tutorials; every method that uses it first checks m_assist_button_obj.
    /// </summary>
    private System.Collections.Stack m_active_correct_stack = null;

	public GameObject m_button_action_eff_obj = null;
	 private ButtonActionEff m_button_action_eff_comp;

	public INPUT_TYPE m_input_type = INPUT_TYPE.IT_WHIP;

	private bool m_is_dummy_se = false;
	private RaceSEAudioManager m_race_se_mng_comp;

	// 今押しているボタンとその前に押したボタンの差の平均
	private float m_hit_inter_average = -1;
	/// <summary>
	/// Time of the previous press. resetAverageInter sets it to now, so the first interval is
	/// measured from the reset.
	/// </summary>
	private float m_hit_inter_before_time = -1;

	// Use this for initialization
	void Start () {
		
		// A non-zero replay ID means playback, so the delegate is not attached and the button is
		// disabled.
		if(GameContext.instance.mRaceReplayDataID == 0){	
				m_race_bt.AddInputDelegate(pointerInfoDelegate);
		}else{
			m_race_bt.controlIsEnabled = false;
		}

        // チュートリアルだったらサポートボタンを監視
        if(GameContext.instance.m_curr_tutorial_id != -1) {
            m_assist_button_obj = GameObject.Find("AssistButtonPrefab");
            m_active_correct_stack = new System.Collections.Stack();
		}

		if(m_button_action_eff_obj) {
			m_button_action_eff_comp = m_button_action_eff_obj.GetComponent<ButtonActionEff>();
		}

		// 今押しているボタンとその前に押したボタンの差の平均
		resetAverageInter();

		m_is_dummy_se = false;
		m_race_se_mng_comp = RaceBeforeSetting.instance.RaceSEManager;
    }

   private void pointerInfoDelegate(ref POINTER_INFO ptr) {
		if(m_is_enable) {
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
				setActive();
			}
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG) {
				// POINTER_INFO is passed by ref, so rewriting a drag to NO_CHANGE changes the
				// event seen after this delegate returns.
				ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
			}
		} 
	}

	public void setDummySE(bool isSE) {
		m_is_dummy_se = isSE;
	}


	/// <summary>
	/// Read-and-clear: several presses between two polls still yield a single true.
	/// </summary>
	public bool isActive() {
		bool res = m_is_active;
		m_is_active = false;
		
		return res;
	}
	
	// Update is called once per frame
	public void Update () {
		if(m_is_enable) {
			if(m_is_active) {
				m_race_bt.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
			}else{
				m_race_bt.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}
	}


    public void setDeactive() {
        if (m_assist_button_obj)
        {
            m_assist_button_obj.GetComponent<AssistButtonAction>().resetMove();
            m_assist_button_obj.SetActive(false);
        }
    }


	public void setActive() {
		m_is_active = true;
		if(m_assist_button_obj) {
            m_active_correct_stack.Push(m_assist_button_obj.GetComponent<AssistButtonAction>().getHitButtonState());
		}

		if(m_button_action_eff_comp) {
			m_button_action_eff_comp.effStart();
		}

		// 今押しているボタンとその前に押したボタンの差の平均
		if(m_hit_inter_average < 0) { // 初回
			m_hit_inter_average = Time.time - m_hit_inter_before_time;
		}else{
			m_hit_inter_average = ( m_hit_inter_average + ( Time.time - m_hit_inter_before_time ) ) * 0.5f;
		}
		m_hit_inter_before_time = Time.time;

		// The sound plays only when dummy sounds are switched on and a sound manager was found.
		if(m_is_dummy_se && m_race_se_mng_comp) {
			switch(m_input_type) {
			  case INPUT_TYPE.IT_WHIP:
				m_race_se_mng_comp.play (RaceSEAudioManager.SE.Muchi);
				break;
			 case INPUT_TYPE.IT_CHASE:
				 m_race_se_mng_comp.play (RaceSEAudioManager.SE.Oi);

				break;
			 case INPUT_TYPE.IT_HOLD:
				 m_race_se_mng_comp.play (RaceSEAudioManager.SE.Osae);
 				break;
			}
		}
	}

	 public void resetAverageInter() {
		m_hit_inter_average = -1;		// 今押しているボタンとその前に押したボタンの差の平均
		m_hit_inter_before_time = Time.time;
	}

	public void resetActive() {
		// Called only to clear the flag; its return value is discarded.
		isActive(); 
		if(m_button_action_eff_comp) {
			m_button_action_eff_comp.termEff();
		}

		resetAverageInter();
	}

    public void clearActiveCorrectStack() {
        if(m_assist_button_obj) {
            m_active_correct_stack.Clear();
        }
    }

	// 今押しているボタンとその前に押したボタンの差の平均
	public float getHitInterAverage() {
		return m_hit_inter_average;
	}

	// 判定
    public int countActiveCorrectStack() {
        // Returns -1 outside tutorials, when no stack exists.
        int ret = -1;
        if(m_assist_button_obj) {
            ret = m_active_correct_stack.Count;
        }
        return ret;
    }

    public AssistButtonGradation.HIT_BUTTON_STATE getHitButtonStateResult() {

        if(!m_assist_button_obj) {
            return AssistButtonGradation.HIT_BUTTON_STATE.HIT_QUICK;
        }

        System.Collections.Stack check_stack = new System.Collections.Stack();
        // Works on a copy so popping does not consume the recorded history; Pop yields the newest
        // judgement first.
        check_stack = (System.Collections.Stack)m_active_correct_stack.Clone();

        int quick_count = 0;
        int correct_count = 0;
        int delay_count = 0;

        // 一度のレースで何回もチェックしてるとスタック全部を見ることになる。
        // 遅い　＞　良い　＞　早い　の判定で順に見ていくと
        // delayが出て補正が一時的にかかってしまう。

        for(int iy=0; iy < CORRECT_CHECK_MAX; iy++) {
            if (check_stack.Count == 0) {
                break;
            }

            switch ((AssistButtonGradation.HIT_BUTTON_STATE)check_stack.Pop())
            {
                case AssistButtonGradation.HIT_BUTTON_STATE.HIT_QUICK:
                    quick_count++;
                    break;
                case AssistButtonGradation.HIT_BUTTON_STATE.HIT_CORRECT:
                    correct_count++;
                    break;
                case AssistButtonGradation.HIT_BUTTON_STATE.HIT_DELAY:
                    delay_count++;
                    break;
                default:
                    break;
            }
        }

        AssistButtonGradation.HIT_BUTTON_STATE ret = AssistButtonGradation.HIT_BUTTON_STATE.HIT_QUICK;
        // CORRECT wins when at least 5 of the last 10 are correct. Otherwise the result is QUICK
        // only if quick strictly outnumbers delay, so with 4 correct, 3 quick and 3 delay the
        // result is DELAY. Outside tutorials the method returns QUICK.
        if (correct_count >= CORRECT_MAX) { // 正
            ret = AssistButtonGradation.HIT_BUTTON_STATE.HIT_CORRECT;
        }else{
            if (quick_count > delay_count) {
                ret = AssistButtonGradation.HIT_BUTTON_STATE.HIT_QUICK;
            }else{
                ret = AssistButtonGradation.HIT_BUTTON_STATE.HIT_DELAY;
            }
        }

        return ret;
    }
}
