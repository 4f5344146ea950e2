/*
 * Sweeps a button marker along a half circle of radius m_radius around m_whip_bt_obj, one pass
 * every m_max_sec seconds, and drops a copy of m_assist_bt_simple_prefab behind it every
 * EFF_INTER_TIME seconds. Update derives the angle from the time since m_move_start_time. When a
 * pass is over, Update calls resetMove, so the sweep repeats with no outside calls. initMove
 * backdates the start time so that the next Update ends the pass at once. isInWhipZone and
 * getHitButtonState compare the current angle with the AssistButtonGradation found by name in
 * Start.
 */
using UnityEngine;

public class AssistButtonAction : MonoBehaviour {

	public const float m_radius 		= 81.0f;	//ボタンの半径
	public const float m_max_degree 	= 180f;		//ボタンの左端からの距離

	public const float m_max_sec		= 2.5f;
	public const float m_start_bt_sec	= 1.0f;		//ここから×で速くなる
	
	public const float m_min_degree		= 0.0f;
	public const float m_jump_sec_rate	= 0.0f;
	/// <summary>
	/// Length in seconds of the part of a pass spent returning from m_whip_degree to 0; Start sets
	/// it to 0.
	/// </summary>
	private  float m_jump_sec 			= m_jump_sec_rate *m_max_sec;

	// 開始時のゲージ位置調整用変数
	public const float StartRate = 2.0f/5.0f;

	private float m_move_start_time;
	private float m_curr_degree;
	private float m_whip_degree;

	private bool  m_is_move_start = false;	//移動開始可能フラグ

	public	GameObject	m_whip_bt_obj;
	public	GameObject	m_assist_bt_simple_prefab;
	private float		m_eff_inter_timer	= 0.0f;
	private float		offsetDegree = AssistButtonGradation.offsetDegree;
	private const float	EFF_INTER_TIME		= 0.3f;

	private Vector3	m_offset_pos = new Vector3(-3.0f,0f,0f);


	private AssistButtonGradation	m_assist_button_grad_comp;
	
	public AssistButtonAction.ABA_STATE	getAbaState() { 
		return m_aba_state; 
	}
	private AssistButtonAction.ABA_STATE	m_aba_state;

	public enum ABA_STATE {
		ABA_STOP,
		ABA_MOVE,
		ABA_JUMP
	}


	void Start () {
		// Backdating by m_max_sec puts the clock at the end of a pass from the first frame.
		m_move_start_time 	= Time.time - m_max_sec;
		m_jump_sec			= 0;
		m_assist_button_grad_comp = GameObject.Find( "AssistButtonGradationBase" ).transform.gameObject.GetComponent<AssistButtonGradation>();

		m_aba_state = AssistButtonAction.ABA_STATE.ABA_STOP;
	}
	
	public void resetMove() {
		m_move_start_time 	= Time.time;
		// Keeps the angle reached, so the return phase in Update starts from where the marker
		// stopped.
		m_whip_degree	= m_curr_degree;

		m_is_move_start	= false;

		
		m_aba_state = AssistButtonAction.ABA_STATE.ABA_MOVE;

	}
	
	public void initMove() {
		// Backdating by m_max_sec + m_start_bt_sec makes move_sec exceed m_max_sec (3.5 > 2.5 s),
		// so the next Update takes the end branch and restarts the pass through resetMove.
		m_move_start_time 	= Time.time-m_max_sec-m_start_bt_sec;
		m_whip_degree		= 0;

		m_is_move_start	= true;
		
		m_aba_state = AssistButtonAction.ABA_STATE.ABA_STOP;

	}

	void Update () {
		float	degree = m_max_degree;
		float	move_sec = Time.time - m_move_start_time;

		if( move_sec <= m_max_sec ) {
			if( m_jump_sec <= move_sec) {
				if(m_is_move_start){
					//開始直後はなるべく見えない位置にする
					float sin,cos;
					cos = m_radius * Mathf.Cos( 0);
					sin = m_radius * Mathf.Sin( 0);
					Vector3 vector_tmp;
					vector_tmp =  new Vector3(cos,sin,10.0f);
					// Puts the marker at angle 0 with z raised by 10; later frames keep this
					// depth, because the final placement copies the current z.
					transform.position = m_whip_bt_obj.transform.position + vector_tmp + m_offset_pos;

					m_is_move_start	= true;

					m_eff_inter_timer = Time.time;
				}
				// Linear sweep from 0 to m_max_degree. With m_jump_sec 0 and move_sec 1.25, this
				// gives 1.25 / 2.5 * 180 = 90 degrees.
				degree = (move_sec-m_jump_sec)/(m_max_sec-m_jump_sec)*m_max_degree;

				if( m_eff_inter_timer + EFF_INTER_TIME < Time.time ) {

					Vector3 add_pos = transform.position;
					add_pos.z += 0.01f;
					Instantiate( m_assist_bt_simple_prefab, add_pos, transform.rotation );
					m_eff_inter_timer = Time.time;
				}
				
				m_aba_state = AssistButtonAction.ABA_STATE.ABA_MOVE;
			}else{
				// Interpolates from m_whip_degree at move_sec 0 down to 0 at move_sec m_jump_sec.
				degree = move_sec/m_jump_sec*(0.0f-m_whip_degree)+m_whip_degree;

				m_aba_state = AssistButtonAction.ABA_STATE.ABA_JUMP;

			}
		} else {
			degree = 0;

			m_aba_state = AssistButtonAction.ABA_STATE.ABA_STOP;

			resetMove();

		}

		m_curr_degree = degree;


		float radian;
		// Adds offsetDegree from AssistButtonGradation and converts to radians, so degree 0..180
		// covers a half circle rotated by that offset.
		radian = ( m_curr_degree + offsetDegree ) * Mathf.PI / m_max_degree;
		
		float sin2,cos2;
		cos2 = m_radius * Mathf.Cos( radian);
		sin2 = m_radius * Mathf.Sin( radian);
		Vector3 vector_tmp2;
		vector_tmp2 =  new Vector3(cos2,	sin2	,0);
		vector_tmp2 = vector_tmp2 + m_whip_bt_obj.transform.position + m_offset_pos;

		// Keeps the present depth instead of the whip button's, so the marker stays in front of or
		// behind the button as set before.
		vector_tmp2.z = transform.position.z;			//deviceのz座標(ボタンの手前にあるか奥にあるか)

		transform.position = vector_tmp2;

	}
	
	public bool isInWhipZone() {
		if( m_assist_button_grad_comp.getStartDegree() <= m_curr_degree &&
			m_curr_degree <= m_assist_button_grad_comp.getEndDegree() ) {
			return true;
		}

		return false;
	}

	public AssistButtonGradation.HIT_BUTTON_STATE getHitButtonState() {
		// Unity's object-to-bool check: a missing or destroyed gradation component gives
		// HIT_QUICK.
		if( m_assist_button_grad_comp == false ) {
			return AssistButtonGradation.HIT_BUTTON_STATE.HIT_QUICK;
		}
		float radian;
		// Same angle conversion as in Update, so the hit state matches where the marker is drawn.
		radian = ( m_curr_degree + offsetDegree ) * Mathf.PI / m_max_degree;
		
		return m_assist_button_grad_comp.getHitButtonStateRad( radian );
	}
}
