/*
 * Moves this marker along the stamina gauge each frame and drives the gauge colours and effects.
 * Stamina comes from the plugin's data for the player's horse, which is looked up once, or else
 * from setStamina/setStaminaDirect. It is scaled to 0..65535, averaged over the last eight frames
 * by calcStamina, and mapped between m_start_pos_x and m_end_pos_x. Update also spawns a point
 * effect when stamina rises, pulses a healing particle by leg-type merit, switches a gauge
 * comment, and swaps the white and red bars at 90%. Nothing happens until raceMainInitFlag is set;
 * callStart must have found the gauge objects first.
 */
using UnityEngine;

public class raceGaugePointAction : MonoBehaviour {

	private ParticleSystem m_healing_particle_comp;
	public GameObject m_healing_particle_obj;

	public GameObject m_gauge_point_simple_prefab;
	
	private GameObject m_gauge_white_obj;
	private GameObject m_gauge_red_obj;
	private GameObject m_gauge_base_obj;
	private SimpleSprite m_gauge_white_bt_comp;
	private SimpleSprite m_gauge_red_bt_comp;
	
	private PluginImport m_plugin_import_comp;
	private float m_scale;
	private float m_start_pos_x;
	private float m_end_pos_x;
	private const int GAUGE_REVISE_MAX = 8; 
	private const float STAMINA_MAX = 100;
	private PluginImport m_plugin_import;
	private	GameContext	mGameCtx;
	
	private int			m_time;
	private EffectUtil.BlinkEff m_blink_eff = new EffectUtil.BlinkEff();
	private int			m_mine_id = -1;
	private float		m_before_stamina;
	private float		m_eff_inter_timer;
	private const float EFF_INTER_TIME = 0.3f;
	private bool		m_is_plugin;
	
	private float		m_stamina_buff;
	private float		m_stamina_direct_buff;
	
	private float		m_stamina_backup;
	
	/// <summary>
	/// History of the last eight gauge ratios, newest at index 0, averaged by calcStamina.
	/// </summary>
	private float[] 	m_twrd = new float[GAUGE_REVISE_MAX];
	
	public UIStateToggleBtn mGaugeComment;
	public GameObject mGaugeObj;
	private bool mIsGaugeCommentEnable;
	private int mGaugeCommentIndex = -1;

	public bool raceMainInitFlag = false;
	/// <summary>
	/// Starts above 0.5 so the comment is evaluated on the first eligible frame.
	/// </summary>
	private float mGaugeChangeCount = 10;

	// Use this for initialization
	void Start () {
		m_healing_particle_comp = m_healing_particle_obj.GetComponent<ParticleSystem>();
		
		m_healing_particle_comp.enableEmission = false;
	}

	public void callStart(bool isPlugin, Transform transStaminaGauge) {
		
		m_is_plugin  = isPlugin;
		
		// Set-up runs once; later calls only update m_is_plugin.
		if(m_gauge_base_obj) return;
		
		Transform gaugeBaseTrans = transStaminaGauge.Find("GaugeBasePrefab");
		if(!gaugeBaseTrans) return;
		
		m_gauge_base_obj = gaugeBaseTrans.gameObject;
		
		m_gauge_white_obj = transStaminaGauge.Find("GaugeWhitePrefab").gameObject;
		m_gauge_white_bt_comp = m_gauge_white_obj.GetComponent<SimpleSprite>();
		m_gauge_red_obj = transStaminaGauge.Find("GaugeRedPrefab").gameObject;
		m_gauge_red_bt_comp = m_gauge_red_obj.GetComponent<SimpleSprite>();

		m_gauge_white_obj.SetActive(true);
		m_gauge_red_obj.SetActive(false);

		// The track spans 245 on each side of the base's centre, 490 in total, which matches the
		// 490 used to size the white bar.
		const float GAUGE_WIDTH = 245.0f;
		m_scale = 1;
		m_start_pos_x = m_gauge_base_obj.transform.position.x-GAUGE_WIDTH*m_scale;
		m_end_pos_x = m_gauge_base_obj.transform.position.x+GAUGE_WIDTH*m_scale;
		
		m_plugin_import = PluginImport.instance;
		mGameCtx = GameContext.instance;
		m_time = 0;
		
		m_blink_eff.init (EffectUtil.BlinkEff.BLINK_COLOR.COLOR_WHITE);

		m_eff_inter_timer = Time.time;

		m_gauge_white_obj.SetActive(false);
		m_gauge_red_obj.SetActive(false);
		
		mIsGaugeCommentEnable = GameStatic.isRevivalNotification ();
		if (!mIsGaugeCommentEnable) {
			GameObject.Destroy(mGaugeObj);
			mGaugeObj = null;
		}
		if (mGaugeObj != null) {
			mGaugeObj.SetActive(false);
		}
    }
	
	public void setStamina(float sta) {
		m_stamina_buff = sta;
	}

	public void setStaminaDirect(float sta) {
		m_stamina_direct_buff = sta;

		for(int ii=0; ii< GAUGE_REVISE_MAX; ii++) {
			// Filling the whole history makes the smoothed value start at the new level instead of
			// ramping toward it: 50 sets all eight entries to 0.5.
			m_twrd[ii] = m_stamina_direct_buff/STAMINA_MAX;
		}
	}

	public float getStaminaBackup() {
		return m_stamina_backup;
	}

	public int getMyWhipWarningTotalfrm() {
		return m_plugin_import.GetRaceHorse(m_mine_id).whip_warning_total_frm;
	}


	// Update is called once per frame
	void Update () {
		
		if (raceMainInitFlag == false) {
			return;
		}
			
		float sta = 0;
		
		if(m_is_plugin ) {
			
			if(!m_gauge_base_obj) return;
			
			// Searches every frame until the player's horse is found and returns early until then.
			if( m_mine_id == -1) {
				HorseMove[] horses = FindObjectsOfType(typeof(HorseMove)) as HorseMove[];
				foreach(HorseMove hm in horses) {
					if(hm.isMine()){
						 m_mine_id = hm.getEntryID(); // 自馬ID
					}
				}
			} 
			if(m_mine_id == -1) {
				return;
			}
			sta = m_plugin_import.GetRaceHorse(m_mine_id).stamina;
		}else {
			sta = m_stamina_buff;
		}

		m_stamina_backup = sta;
		
		// Scales 0..100 stamina to 0..65535, so 50 gives 32767.
		int staGauge = (int)((sta*65535.0f/STAMINA_MAX));
		float staRatio = calcStamina(staGauge);
		
		// A direct value replaces the smoothed ratio for this one frame and is then cleared. A
		// direct value of 0 takes no effect through this path.
		if(!m_is_plugin && m_stamina_direct_buff != 0) {
			
			m_stamina_backup = m_stamina_direct_buff;
			
			staRatio = m_stamina_direct_buff/STAMINA_MAX;
			m_stamina_direct_buff = 0;
			
		}
		
		UnityEngine.Vector3 point = base.transform.position;
		point.x = m_start_pos_x+(m_end_pos_x-m_start_pos_x)*staRatio;
		base.transform.position = point;
		
		// The effect fires only when stamina rose since the last frame and at least 0.3 s have
		// passed since the previous effect.
		if(m_before_stamina < sta && 
		   m_eff_inter_timer + EFF_INTER_TIME < Time.time) {
			UnityEngine.Vector3 now_pos = base.transform.position;
			now_pos.z +=0.01f;
			Instantiate(m_gauge_point_simple_prefab, now_pos, base.transform.rotation);
			m_eff_inter_timer = Time.time;
		}
		
		m_before_stamina = sta;

		//脚色回復ゲージ更新
		float	f_legval; 
		if(m_is_plugin) {
			f_legval = m_plugin_import.getLegTypeMeritNow(m_mine_id, (DOCMParam.LEG_TYPE)mGameCtx.mCurrHorseData.mLegType);
		} else {
			f_legval = 0;
		}
		if( f_legval > 0.1f )
		{
			// m_time counts thirds of a second. Above 0.8 emission is always on; above 0.6 it is
			// on in every other third; above 0.1 it is on in one third out of four.
			m_time = (int)(3.0f*Time.time);
			bool fn_flag = false;
			if( f_legval > 0.8f )
			{
				fn_flag = true;
			}
			else if( f_legval > 0.6f )
			{
				fn_flag = ((m_time & 0x1)==0);
			}
			else
			{
				fn_flag = ((m_time & 0x3)==0);
			}
			
			if( fn_flag == true )
			{
				m_healing_particle_comp.enableEmission = true;
			}
			else
			{
				if( m_healing_particle_obj.activeSelf == true )
				{
					m_healing_particle_comp.enableEmission = false;
				}
			}
		}
		else
		{
			if( m_healing_particle_obj.activeSelf == true )
			{
				m_healing_particle_comp.enableEmission = false;
			}
		}

		// ゲージによるコメント制御
		if (mIsGaugeCommentEnable) {
			// Re-evaluated about every half second. Thresholds 0.05, 0.4 and 0.7 give an index
			// 0..3; index 0 hides the comment, so keyArray's first entry is never shown.
			if (mGaugeChangeCount > 0.5f) {
				int commentIndex = 0;
				if (f_legval > 0.05f) {
					commentIndex++;
				}
				if (f_legval > 0.4f) {
					commentIndex++;
				}
				if (f_legval > 0.7f) {
					commentIndex++;
				}
				if (mGaugeCommentIndex != commentIndex) {
					mGaugeCommentIndex = commentIndex;
					string[] keyArray = {"level1", "level3", "level2", "level1"};
					if (mGaugeCommentIndex != 0) {
						mGaugeComment.SetToggleState(keyArray[mGaugeCommentIndex]);
						mGaugeObj.SetActive(true);
					} else {
						mGaugeObj.SetActive(false);
					}
				}
				mGaugeChangeCount = 0;
			} else {
				mGaugeChangeCount += Time.deltaTime;
			}	
		}
		
		// Uses the unsmoothed stamina against a fixed 100, so the red bar appears at 90 or above
		// regardless of smoothing.
		float color_ratio = m_stamina_backup / 100.0f;
		if (color_ratio >= 0.9f) {
			m_blink_eff.setColor (EffectUtil.BlinkEff.BLINK_COLOR.COLOR_RED);
			if(! m_gauge_red_obj.activeSelf){
				m_gauge_red_obj.SetActive(true);
				m_gauge_white_obj.SetActive(false);
			}
		} else {
			m_blink_eff.setColor (EffectUtil.BlinkEff.BLINK_COLOR.COLOR_WHITE);
			if(! m_gauge_white_obj.activeSelf){
				m_gauge_white_obj.SetActive(true);
				m_gauge_red_obj.SetActive(false);
			}
		}
		
		Color c = new Color();
		c = m_blink_eff.proc ();
		
		if(color_ratio >= 0.9f) {
			// Keeps the sprite's existing alpha so only the blink colour changes.
			c.a = m_gauge_white_bt_comp.Color.a;
			m_gauge_red_bt_comp.SetColor(c);
		}else{
			// The white bar shrinks as stamina rises: a ratio of 0.25 gives a width of 367.5.
			float b = 490.0f*(1.0f-staRatio);
			Vector3 cv = new Vector3(0,0,0);
			cv = m_gauge_white_obj.transform.localScale;
			cv.x = b;
			
			c.a = m_gauge_white_bt_comp.Color.a;
			m_gauge_white_bt_comp.SetColor(c);

			m_gauge_white_obj.transform.localScale = cv;
		}
		
	}
	
	/// <summary>
	/// Clamps the input, shifts the history, inserts the new ratio and returns the mean. Each call
	/// changes the history, so it should run once per frame. From an all-zero history, an input of
	/// 65535 returns 0.125.
	/// </summary>
	private float calcStamina(int stamina) {
		if(stamina<0) stamina = 0;
		else if(stamina>65535) stamina = 65535;
		
		float ratio, tratio;
		tratio = (float)stamina/65535.0f;
		
		for(int i=GAUGE_REVISE_MAX-1; i>0; i--) {
			m_twrd[i] = m_twrd[i-1];
		}
		m_twrd[0] = tratio;
		
		float tmp = 0;
		for(int i=0; i<GAUGE_REVISE_MAX; i++) {
			tmp += m_twrd[i];
		}
		
		ratio = tmp/(float)GAUGE_REVISE_MAX;
		
		
		return ratio;
	}

}
