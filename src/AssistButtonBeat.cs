/*
 * Scales this object as a pulse around the assist button, using a state machine that Update steps
 * once per frame. Each timed state reads its AnimationCurve at count_ times the inverse of its
 * duration, so the curve runs over 0..1, and the result becomes the x and y scale. The one-beat
 * states watch AssistButtonAction.isInWhipZone, so one pulse plays each time the moving button
 * enters the zone. initialize must supply the button before any one-beat state runs. setAbbState
 * hides the object during replays or when the option has the animation off.
 */
using UnityEngine;

public class AssistButtonBeat : MonoBehaviour {
	public enum ABB_STATE {
		NONE,			//表示なし
		START,		//スタート
		START_PLAY,	//スタート演出再生
		WAIT,			//待機
		END,			//終了
		END_PLAY,		//終了演出再生
		ONE_BEAT_PREV,//ビート演出前
		ONE_BEAT_WAIT,//ビート待機
		ONE_BEAT_START,//ビート演出開始
		ONE_BEAT_PLAY,//ビート演出再生
		ONE_BEAT_END,	//ビート演出終了
	}
	
	
	//パブリック変数(外からの入力変数)
	public AnimationCurve	anim_;
	public AnimationCurve	waitAnim_;
	public AnimationCurve	endAnim_;
	public AnimationCurve	anim2_;
	
	const float startAnimTime = 0.89f;
	/// <summary>
	/// Each Inv constant is the reciprocal of its duration; endInvTime 5 matches 1 / 0.2.
	/// </summary>
	const float startInvTime = 1f/0.89f;
	const float waitAnimTime = 0.806f;
	const float waitInvTime = 1f/0.806f;
	const float endAnimTime = 0.2f;
	const float endInvTime = 5.0f;
	const float oneBeatAnimTime = 0.26f;
	const float oneBeatInvTime = 1f/0.26f;
	
	//プライベート変数(変更できる/クラス内でしか使わない変数)
	private float m_add;
	private float count_;	//経過時間
	private AssistButtonAction	assistButtonAction_;
	private	AssistButtonMainEff	assistButtonMainEff_;
	private	ABB_STATE			m_abb_state;
	private ABB_STATE			m_before_abb_state;

	private bool				m_beat_enabled = true;

	public	void	initialize( AssistButtonAction assistButtonAction, AssistButtonMainEff assistButtonMainEff ) {
		this.assistButtonAction_ = assistButtonAction;
		this.assistButtonMainEff_ = assistButtonMainEff;

		bool isTutorial = GameContext.instance.mCurrentScene == GameContext.Scene.TutorialRoom;
		bool isEffectTutorial = GameContext.instance.m_curr_tutorial_id != -1;

		// Tutorials show the beat whatever the option says.
		if (isTutorial == true || isEffectTutorial == true){
			m_beat_enabled = true;
		}else{
			m_beat_enabled = GameStatic.isAssistAnimOn();
		}
	}
		
	public	ABB_STATE	getAbbState() {
		return m_abb_state;
	}

	public	void		setAbbState( ABB_STATE	st ) {
		m_abb_state = st;
		// A nonzero replay id hides the object even when the beat is enabled.
		if( GameContext.instance.mRaceReplayDataID != 0 ) {
			this.gameObject.SetActive( false );
		} else if ( !m_beat_enabled ){
			this.gameObject.SetActive( false );
		} else {
			this.gameObject.SetActive( true );
		}
	}
	
	 void Start(){
		count_ = 0.0f;
		// Zero x and y scale hides the pulse until a state writes a scale.
		transform.localScale = new Vector3( 0f,0f,1f );	//比率
		

		
		// Reads the option again, so whichever of Start and initialize runs last decides
		// m_beat_enabled.
		m_beat_enabled = GameStatic.isAssistAnimOn();
	}
	
	void Update () {
		//拡大縮小
		float anim = 1.0f;
		
		switch( m_abb_state ) {
		case ABB_STATE.NONE:
			count_ = 0.0f;
			anim = 0.0f;
			this.gameObject.SetActive( false );	
			break;
		case ABB_STATE.START:
			count_ = 0f;
			// START does not play START_PLAY; it goes straight into the one-beat cycle.
			m_abb_state = ABB_STATE.ONE_BEAT_PREV;
			anim = 0f;
			break;	
		case ABB_STATE.START_PLAY:
			count_ += Time.deltaTime;
			
			if( count_ > startAnimTime ) {
				m_abb_state = ABB_STATE.WAIT;
			}
			
			anim = anim_.Evaluate( count_*startInvTime );
			anim += m_add;
			break;
		case ABB_STATE.WAIT:
			count_ += Time.deltaTime;
			
			if( count_ > waitAnimTime ) {
				// Subtracting the duration instead of zeroing keeps the overshoot, so the curve
				// loops smoothly: count_ 0.82 becomes 0.014.
				count_ -= waitAnimTime;
			}
			
			anim = waitAnim_.Evaluate( count_*waitInvTime );
			break;
		case ABB_STATE.END:
			count_ = 0f;
			m_abb_state = ABB_STATE.END_PLAY;
			anim = endAnim_.Evaluate( count_*endInvTime );
			anim += m_add;
			break;
		case ABB_STATE.END_PLAY:
			count_ += Time.deltaTime;
			if( count_ > endAnimTime ) {
				m_abb_state = ABB_STATE.ONE_BEAT_PREV;
			}
			
			anim = endAnim_.Evaluate( count_*endInvTime );
			anim += m_add;
			break;
		case ABB_STATE.ONE_BEAT_PREV:
			anim = 0f;
			// Waits for the marker to leave the zone first, so a marker already inside triggers no
			// pulse.
			if( assistButtonAction_.isInWhipZone() == false ) {
				m_abb_state = ABB_STATE.ONE_BEAT_WAIT;
			}
			break;
		case ABB_STATE.ONE_BEAT_WAIT:
			anim = 0f;
			if( assistButtonAction_.isInWhipZone() ) {
				count_ = 0.0f;
				// Restarts the clock so anim2_ is read from its start on each entry.
				m_abb_state = ABB_STATE.ONE_BEAT_PLAY;
			}
			break;
		case ABB_STATE.ONE_BEAT_PLAY:
			count_ += Time.deltaTime;
			
			if( count_ > oneBeatAnimTime ) {
				m_abb_state = ABB_STATE.ONE_BEAT_END;
			}
			
			anim = anim2_.Evaluate( count_*oneBeatInvTime );
			anim += m_add;
			break;
		case ABB_STATE.ONE_BEAT_END:
			anim = 0f;
			// Re-arms only after the marker leaves, giving one pulse per entry into the zone.
			if( assistButtonAction_.isInWhipZone() == false ) {
				m_abb_state = ABB_STATE.ONE_BEAT_WAIT;
			}
			break;
		}
		
		// NONE has the value 0, so in NONE the scale is written only on the frame the state
		// changes to it.
		if( 0 < (int)m_abb_state || m_before_abb_state != m_abb_state ) {
			Vector3		beatSize = new Vector3( anim, anim, 1.0f );
			transform.localScale = beatSize;
		}
		
		
		
		m_before_abb_state = m_abb_state;
	}
	
	public	bool	inPlay() {
		// Range by enum value: NONE, START, START_PLAY and WAIT count as playing.
		if( ABB_STATE.NONE <= m_abb_state && m_abb_state <= ABB_STATE.WAIT ) {
			return true;
		}
		
		return false;
	}
	
	public	bool	isOneBeatWait() {
		if( m_abb_state == ABB_STATE.ONE_BEAT_WAIT ) {
			return true;
		}
		return false;
	}
}
