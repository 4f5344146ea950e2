/*
 * Draws the race radar strip. `init` must run first: it sets up the per-horse smoothing, attaches
 * the marker circles and builds pools of tick objects parked off screen. Each `proc` call reads
 * horse distances from `PluginImport` and fits a distance window around the field. It places 16
 * horse caps across a width of 960 by distance, and lays ticks every 25 m to go. Marks at whole
 * hundreds to go get furlong objects, and 0 m also moves the goal bar. After `upStart`, every
 * `proc` moves the whole strip and its contents up by 2.
 */
using UnityEngine;

public class RaceRader : MonoBehaviour
{
	/// <summary>
	/// These two values and 75/130 in `proc` map the field's spread to the window width: a spread
	/// of 25 m or less gives 75, and 100 m or more gives 130.
	/// </summary>
	const float TO_SCR_WIDTH_MIN = 25f;
	const float TO_SCR_WIDTH_MAX = 100f;
	const int WIDTH_INTERVAL = 100;
	const int NDIVIDE_LINE = 4;
	const int SATELLITE_OFS_Y = 84;

	const float RADER_APPEAR_DIS = 0f;
	const float RADER_DISAPPEAR_DIS = -99999f;

	const float PRI_GOAL		= 0.5f;
	const float PRI_CAP_START	= 0.2f;
	const float PRI_CAP_END		= 0.25f;
	const float PRI_BAR		= 0.3f;
	const float PRI_BAR_TXT	= 0.4f;

	const int NB_LINE_BAR = 15;
	const int NB_FURLONG_BAR = 15;
	const int NB_GOAL_BAR = 1;
	const int NG_CAP = 16;
	/// <summary>
	/// -1 fails the 0..15 check in `init`, so the matching circle is destroyed instead of attached.
	/// </summary>
	public const int UNLIVE_ID = -1;	// 円を付けない

	public GameObject m_rader_obj;
	public GameObject m_mark_furlong_m;
	public GameObject m_mark_furlong;
	public GameObject m_goal_bar_obj;

	public GameObject[] m_cap_obj = new GameObject[NG_CAP];

	/// <summary>
	/// Pools of tick marks: slot 0 is the scene template and the rest are clones; unused entries
	/// sit at `outof_screen`.
	/// </summary>
	GameObject[] m_line_bar_obj = new GameObject[NB_LINE_BAR];
	GameObject[] m_furlong_bar_obj = new GameObject[NB_FURLONG_BAR];

	public GameObject m_raderCircle;
	public GameObject m_raderCircleRival;
	public GameObject m_raderCircleUserRival;
	public GameObject clubRaderCirclePrefab_;
	public GameObject clubRaderCircleMemberPrefab_;
	public GameObject clubRaderCircleRivalPrefab_;

	static readonly Vector3 outof_screen = new Vector3( 9999f, -9999f, 0f );

	struct RADER_DATA
	{
		public Vector3	pos;
		public string	str;
		public int disp_meter;
		public void reset(){
			pos = Vector3.zero;
			str = string.Empty;
			disp_meter = 0;
		}
	}
	/// <summary>
	/// `left` is the larger distance and maps to x 0; `right` is `left - width` and maps to x 960.
	/// </summary>
	struct SCREEN_DISTANCE_DATA
	{
		public float left;
		public float right;
		public float width;
		public bool set_flg;
		public void reset(){
			left = right = width = 0f;
			set_flg = false;
		}
	}
	enum DISP
	{
		DISP_NONE	= 0,
		DISP_APPEAR	= 1,
		DISP_DISAPPEAR,

	}
	RADER_DATA[] m_cap = new RADER_DATA[ NG_CAP ];

	int m_nbar;
	const int nUpperDisp = 3;
	const int BarDispMax = 20;
	RADER_DATA[] m_bar = new RADER_DATA[ BarDispMax ];
	/// <summary>
	/// Keeps the window from the first frame a goal is seen; `set_flg` stops later frames from
	/// replacing it.
	/// </summary>
	SCREEN_DISTANCE_DATA m_src_dist_data = new SCREEN_DISTANCE_DATA();
	HomingFloat[] m_homing = new  HomingFloat[NG_CAP];
	bool		m_rader_move_Y;
	/// <summary>
	/// Extra z per horse slot: -0.5 for the player's horse, -0.4 for the user rival and -0.3 for
	/// the rival, which sets them apart in depth from the rest of the field.
	/// </summary>
	float[] zoffset_ = new float[NG_CAP];
	/// <summary>
	/// Grows by 2 per `proc` after `upStart` and is added to cap and tick y, so they rise together
	/// with the radar object.
	/// </summary>
	float		m_ofs_up_y;
	bool		m_is_up;

	PluginImport m_plugin_import;

	//======================================================
	//	init	
	//======================================================
	public void init( int my_horsenum, int rivalNum,int userRivalNum ){

		m_plugin_import = PluginImport.instance;


		m_src_dist_data.reset();	
		for( int i = 0; i < NG_CAP; i++ ){
			m_homing[i] = new HomingFloat();
			m_homing[i].setRate( 0.95f, 0f );
			zoffset_[i] = 0f;
		}

		// Circles are attached only for slots 0..15; otherwise the object is destroyed through
		// `ref`, which clears the field.
		if( 0 <= my_horsenum && NG_CAP > my_horsenum ){
			m_raderCircle.transform.parent = m_cap_obj[ my_horsenum ].transform;
			m_raderCircle.transform.localPosition = Vector3.zero;
			zoffset_[ my_horsenum ] = -1.0f + 0.5f;
		}else{
			ObjectUtil.destroyGameObject( ref m_raderCircle );
		}
		
		if( 0 <= rivalNum && NG_CAP > rivalNum ){
			m_raderCircleRival.transform.parent = m_cap_obj[ rivalNum ].transform;
			m_raderCircleRival.transform.localPosition = Vector3.zero;
			zoffset_[ rivalNum ] = -0.3f;
		}else{
			ObjectUtil.destroyGameObject( ref m_raderCircleRival );
		}

		if( 0 <= userRivalNum && NG_CAP > userRivalNum ){
			m_raderCircleUserRival.transform.parent = m_cap_obj[ userRivalNum ].transform;
			m_raderCircleUserRival.transform.localPosition = Vector3.zero;
			zoffset_[ userRivalNum ] = -0.4f;
		}else{
			ObjectUtil.destroyGameObject( ref m_raderCircleUserRival );
		}
	

		m_line_bar_obj[0] = m_mark_furlong_m;
		for( int i = 1; i < NB_LINE_BAR; i++ ){
			m_line_bar_obj[i] = Object.Instantiate( m_mark_furlong_m,m_rader_obj.transform.position, m_rader_obj.transform.rotation);
			m_line_bar_obj[i].transform.parent = m_rader_obj.transform;	
			m_line_bar_obj[i].transform.position = outof_screen;
		}
		m_line_bar_obj[0].transform.parent = m_rader_obj.transform;	
		m_line_bar_obj[0].transform.position = outof_screen;

		m_furlong_bar_obj[0] = m_mark_furlong;
		for( int i = 1; i < NB_FURLONG_BAR; i++ ){
			m_furlong_bar_obj[i] = Object.Instantiate( m_mark_furlong,m_rader_obj.transform.position, m_rader_obj.transform.rotation);
			m_furlong_bar_obj[i].transform.parent = m_rader_obj.transform;	
			m_furlong_bar_obj[i].transform.position = outof_screen;
		}
		m_furlong_bar_obj[0].transform.parent = m_rader_obj.transform;	
		m_furlong_bar_obj[0].transform.position = outof_screen;


		m_rader_move_Y = GameStatic.isRaderMoveY();
	}
	void setRaderCircle( GameObject parent, GameObject prefab )
	{
		GameObject obj = Instantiate( prefab, new Vector3(0,0,0), Quaternion.identity);
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// `index` must be 0..15; the club circle replaces the standard player circle.
	/// </summary>
	public void setClubMine( int index ){
		zoffset_[ index ] = -1.0f + 0.5f;
		ObjectUtil.destroyGameObject( ref m_raderCircle );
		setRaderCircle( m_cap_obj[index], clubRaderCirclePrefab_ );
	}
	public void setClubMember( int index ){
		zoffset_[ index ] = -0.4f;
		setRaderCircle( m_cap_obj[index], clubRaderCircleMemberPrefab_ );
	}
	public void setClubRival( int index ){
		zoffset_[ index ] = -0.3f;
		setRaderCircle( m_cap_obj[index], clubRaderCircleRivalPrefab_ );
	}
	public void setRival( int index ){
		zoffset_[ index ] = -0.3f;
		setRaderCircle( m_cap_obj[index], m_raderCircleRival );
	}
	public void setUserRival( int index ){
		zoffset_[ index ] = -0.4f;
		setRaderCircle( m_cap_obj[index], m_raderCircleUserRival );
	}	
	
	//======================================================
	//	start	
	//======================================================
	public void upStart(){
		m_is_up = true;

	}



	//======================================================
	//	proc	
	//======================================================
	public void proc( ){	
		const int width = 960;
		// Nothing is placed until the plugin has completed its first race step.
		if( false == m_plugin_import.m_is_call_proc_first ) return;
	

		PluginImport.RaceProcOut.Horse goal_horse = m_plugin_import.getRnkHorse(0, true);	

		bool goal_check_flg = (goal_horse.goal_flg == 0 ? false :  true);

		float ax_x = 0f;	
		float ax_y = 0f, ax_z = 0f;
		int end_dis = m_plugin_import.GetRaceInitOut().distance;

		//範囲を決める
		float min_dis = 99999f;
		float max_dis = RADER_DISAPPEAR_DIS;

		for( int h = 0; h < m_plugin_import.mHorseNum; h++ ){
			PluginImport.RaceProcOut.Horse horse = m_plugin_import.GetRaceHorse( h );
			if( horse.now_dis < min_dis ){ min_dis = horse.now_dis;};
			if( horse.now_dis > max_dis ){ max_dis = horse.now_dis;};
		}

		float	src_length = max_dis - min_dis;
		SCREEN_DISTANCE_DATA	sdd = new SCREEN_DISTANCE_DATA();
		// Example: a spread of 50 gives (50-25)*55/75+75 = 93.33, which is above 50*1.3 = 65, so
		// it stays 93.33. A spread of 120 clamps to 130, but 156 wins, so the window is always at
		// least 1.3 times the spread.
		sdd.width = Mathf.Clamp( ( src_length - TO_SCR_WIDTH_MIN )*(130f-75f)/( TO_SCR_WIDTH_MAX-TO_SCR_WIDTH_MIN)+75f,75f,130f );
		sdd.width = Mathf.Max( sdd.width, src_length*1.3f );

		// The window is centred on the field's midpoint, running width/2 on either side of
		// (min+max)/2.
		sdd.left = min_dis + (src_length + sdd.width)*0.5f;
		sdd.right = sdd.left - sdd.width;

		//目盛り＋先頭を移動させる

		m_nbar = 0; //バーの個数

		//目盛り

		//尻尾側の目盛から描画
		for( int m = ( int )sdd.right/25; m < ((int)sdd.left/ 25+1); m++ ){
			int	disp_meter = 25*m;
			int mod = end_dis % 25;
			if( mod > 0 ) disp_meter += mod;

			int r_meter = end_dis - disp_meter;

			if( sdd.right < disp_meter && disp_meter < sdd.left ){ //レンジ内なら描画する		
				if( m_nbar >= BarDispMax ) break;
				// Same mapping as `left`/`right`: x = (left - d) / width * 960.
				ax_x = (sdd.left - disp_meter)/ sdd.width * width; 
				m_bar[ m_nbar ].pos = new Vector3( ax_x,84+m_ofs_up_y,0f );
				m_bar[ m_nbar ].disp_meter = r_meter;
				m_nbar++;
			}
		}

		
		for( int h = 0; h < m_plugin_import.mHorseNum; h++ ){
			PluginImport.RaceProcOut.Horse horse = m_plugin_import.getUnumHorse( h, true );


			if( goal_check_flg ){ //さいごゴール時の処理
				ax_x = RaceUtil.getPointFromLinearP( horse.now_dis, new Vector2(sdd.left,0), new Vector2( sdd.right, width),false );
			}else{
				// Example with a spread of 50 and a width of 93.33: the leader gets x = 480 -
				// 960*25/93.33 ≈ 222.9 and the last horse ≈ 737.1.
				float relized =  ( max_dis - horse.now_dis)/sdd.width - src_length/sdd.width/2 ;				
				ax_x = width/2 + width*relized;
			}
			if( m_rader_move_Y ){
				ax_y = horse.now_line;
			}else{
				ax_y = 5*horse.unum;
			}			
			// z runs linearly from `PRI_CAP_END` at number 0 to `PRI_CAP_START` at `mHorseNum`,
			// and the per-slot offset is added on top.
			ax_z = RaceUtil.getPointFromLinearP( horse.unum, new Vector2(0f, PRI_CAP_END),new Vector2(m_plugin_import.mHorseNum,PRI_CAP_START),false );
			ax_z += zoffset_[h];

			// The homing value smooths x at rate 0.95 instead of snapping; y and z are set
			// directly.
			m_homing[h].proc( ax_x );
			HomingFloat.DATA hf = m_homing[h].getData();

			m_cap[h].pos = new Vector3( hf.now, ax_y+m_ofs_up_y, ax_z );
		}

		if( goal_check_flg && false == m_src_dist_data.set_flg ){
			m_src_dist_data = sdd;
			m_src_dist_data.set_flg = true;
		}		
		
		
		//馬座標合わせ
		for( int i = 0; i < NG_CAP; i++ ){
			Vector3 obj_pos = m_cap[ i ].pos;
			obj_pos.x -= 480f;
			obj_pos.y += 238f;			
			m_cap_obj[ i ].transform.position = obj_pos;
		}

		//目盛り合わせ
		int fcnt_l = 0, fcnt_f = 0, fcnt_g = 0;
		for( int i = 0; i < m_nbar; i++ ){
			int disp_m = m_bar[ i ].disp_meter;
			// Remaining meters that are not a multiple of 100 use line bars, and multiples of 100
			// use furlong bars. At 0 the furlong slot is not advanced, so a later furlong mark or
			// the parking loop below reuses that object.
			bool flg_fur = (disp_m % WIDTH_INTERVAL == 0);
			bool flg_goal = (disp_m == 0);

			if( false == flg_fur ){
				Vector3 obj_pos = m_bar[ i ].pos;
				obj_pos.x -= 480f;
				obj_pos.y += 197f;			
				m_line_bar_obj[ fcnt_l ].transform.position = obj_pos;	
				fcnt_l++;
			}
			if( flg_fur ){
				Vector3 obj_pos = m_bar[ i ].pos;
				obj_pos.x -= 480f;
				obj_pos.y += 197f;				
				m_furlong_bar_obj[ fcnt_f ].transform.position = obj_pos;
				if( false == flg_goal ){// 最後に描画した文字が、最上面にやってくる
					fcnt_f++;
				}
			}
			if( flg_goal ){
				fcnt_g++;
				m_goal_bar_obj.transform.position = m_bar[ i ].pos;	
			}

		}
		for( int i = fcnt_l; i < NB_LINE_BAR; i++ ){
			m_line_bar_obj[ i ].transform.position = outof_screen;
		}
		for( int i = fcnt_f; i < NB_FURLONG_BAR; i++ ){
			m_furlong_bar_obj[ i ].transform.position = outof_screen;
		}
		// The goal bar is parked whenever no 0 m mark fell inside the window this frame.
		if( 0 == fcnt_g ){
			m_goal_bar_obj.transform.position = outof_screen;
		}


		//ゴール時、上にこれっとこ
		if( m_is_up ){
			Vector3 obj_pos = m_rader_obj.transform.position;
			obj_pos.y += 2;
			m_ofs_up_y += 2;
			m_rader_obj.transform.position = obj_pos;
		}
	}
}
