/*
 * Runs the pre-race screen as a state machine driven from Update. Start copies quick-start and
 * tutorial flags into GameContext, works out the special gift target and builds the GUI. The
 * states then search for a ghost opponent, load race settings and the course map, and wait for the
 * start or rocket button. They then charge the entry fee on the server and load Scene_RaceMain.
 * The operation mode lives in GameContext.m_race_control and is saved under PlayerPrefs
 * "RaceControl". P2P and replay races skip the buttons and go straight to the fee step.
 */
using UnityEngine;

//------------------------------------------------------------------------------
/** 
 * @class  Scene_RaceBefore
 * @note   「出走画面」のシーンクラス
 */
//------------------------------------------------------------------------------

public class Scene_RaceBefore : MonoBehaviour
{
    /// <summary>
    /// Placeholder shown in record rows when no time, horse or owner is available.
    /// </summary>
    public const string EmptyLine = "------";
    public GameObject m_infor_horse_obj = null;
	public GameObject m_course_infor_obj = null;
	public GameObject m_muti_infor_obj = null;
	public GameObject m_datamatch_bg_obj = null;
    public bool m_is_quick_start = false;
	public SpriteText courseInfoStart_ = null;
	public GameObject courseInfoDipPrefab_ = null;
	public RaceBeforeSetting m_race_before_setting_comp = null;

	/// <summary>
	/// Indexed directly by mCurrRaceProgram.mCourseID in updateCourseMap, so only IDs 0 to 30 are
	/// valid. Entries left at (0,0,0) place the course layer at the origin.
	/// </summary>
	private static readonly Vector3[] m_course_map_pos = new Vector3[] {	// コースIDごとの位置
		new Vector3(0,0,0),

		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(2.6143334f,8.002333f,-194.2238f),//5
		new Vector3(2.6143334f,8.252333f,-194.2238f),//6
		new Vector3(2.531f,8.169f,-194.2238f),//7
		new Vector3(2.4476666f,8.044f,-194.2238f),//8
		new Vector3(2.6143334f,7.9189997f,-194.2238f),//9
		new Vector3(0,0,0),
		new Vector3(2.281f,7.669f,-194.2238f),//11
		new Vector3(0,0,0),
		new Vector3(2.32f,8.2f,-200f),//13
		new Vector3(3f,8.1f,-200f),//14
		new Vector3(2.906f,8.294f,-194.2238f),//15
		new Vector3(2.906f,7.43f,-194.2238f),//16
		new Vector3(0,0,0),
		new Vector3(2.906f,7.43f,-194.2238f),//18
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(2.6143334f,8.377333f,-194.2238f),//21
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0),
		new Vector3(0,0,0)
	};

	//--------------------------------------
	//	コンポーネント
	//--------------------------------------
	private GameContext mGameCtx = null;
	/// <summary>
	/// Holds Time.time from STATE_TERM_WAIT_Init, so the normal path waits 0.15 s before switching
	/// to STATE_TERM.
	/// </summary>
	private float m_timer = 0.0f;

	//--------------------------------------
	//	内部状態
	//--------------------------------------
	private enum STATE
	{
		/// <summary>
		/// Declaration order matters: Update runs its P2P disconnect check only while the state is
		/// at or before STATE_CONSUME_AT. New states must be placed with that comparison in mind.
		/// </summary>
		STATE_INIT,
		STATE_FRIEND_SEARCH,
		STATE_FRIEND_FOUND,
		STATE_RACEBEFORE_LOAD,
		STATE_MAINRACE_LOAD,
		STATE_LOAD_END,
		STATE_CONSUME_AT,
		STATE_TERM_WAIT,
		STATE_TERM,

		STATE_TUTORIAL_LOAD,
        STATE_REPLAY_DATA,
	}
	/// <summary>
	/// The public STATE_&lt;name&gt;_Init, _Proc and _Term methods below are named after these enum
	/// values.
	/// </summary>
	private Util.Mode<Scene_RaceBefore, STATE> m_state = null;

	//--------------------------------------
	//	出走前ボタン
	//--------------------------------------
	public UIButton m_race_start_bt = null;
	public UIButton m_rocket_start_bt = null;
	/// <summary>
	/// In a replay, raceBeforeGUIInit moves this button into m_race_start_bt, so the rest of the
	/// flow treats it as the start button.
	/// </summary>
	public UIButton m_replay_start_bt = null;
	public GameObject m_race_button_audio_prefab = null;

	//--------------------------------------
	//	操作モード
	//--------------------------------------
	public UIStateToggleBtn m_operate_comp = null;
	/// <summary>
	/// In non-auto, non-replay races this gets OnChangeAssistState as its change handler. The auto
	/// and replay paths null it, so no handler is attached.
	/// </summary>
	public UIButton m_operate_comp_dummy = null;
	public GameObject m_operate_auto = null;

	//--------------------------------------
	//	出走前マップ
	//--------------------------------------
	public GameObject m_course_map_obj = null;
	public CourseMap m_course_map_comp = null;
	GameObject umaodialog_;

	/// <summary>
	/// Maps m_race_control to toggle state names: 0 is "beteran" and 1 is "assist". setState
	/// indexes this array, so any other value throws.
	/// </summary>
	private string[] stateTbl = new string[]{
		"beteran",		//玄人の証
		"assist"		//サポートモード！

	};
	
	public SpriteText text_couseInfor;        //レース名とコース情報
	public SpriteText text_distance;          //コースの説明的なやつ。
	public SpriteText text_ownerRecord;       //前回のコース時間のオーナー名がはいる

	public SpriteText Line1_time;             //前回のコース時間がはいる
	public SpriteText Line1_horsename;        //前回のコースの馬の名前
	public SpriteText Line1_ownername;		  //前回のコースのオーナー名
	public SpriteText Line2_time;             //全国平均時間
	public SpriteText Line2_horsename;		  //ここは入力しない
	public SpriteText Line2_ownername;		  //ここは入力しない

	public SpriteText Line4_label;            //全国レコードの見出し
	public SpriteText Line4_time;             //全国レコード時間
	public SpriteText Line4_horsename;        //全国レコードの馬名
	public SpriteText Line4_ownername;		  //全国レコードのオーナー名
    
    public SpriteText text_comment;           //出走前コメント

    public UIButton buttonMoviePage_ = null;

	//--------------------------------------
	//	作成するオブジェクト
	//--------------------------------------
	GameObject m_race_bgm_mng_obj = null;
	GameObject m_race_se_mng_obj = null;

    /// <summary>
    /// Sum of mNum over inventory entries of the rocket item type, counted in raceBeforeGUIInit.
    /// STATE_LOAD_END_Init uses it to decide whether the rocket button is usable.
    /// </summary>
    private uint numRocket_ = 0;

    _NetTask.TaskBase task_ = null;
    /// <summary>
    /// Set by the first start or rocket click and never reset, so later clicks cannot re-enter
    /// STATE_CONSUME_AT.
    /// </summary>
    private bool atConsumed_ = false;

	//------------------------------------------------------------
	GameObject m_common_dialog_obj = null;

	public GameObject m_friend_time_obj = null;
	public GameObject m_friend_name_obj = null;
	public GameObject m_friend_icon_obj = null;
	public GameObject m_friend_record_label_obj = null;

	public SpriteText m_tips = null;

	void Awake()
	{
		// Frees unused assets before Start builds this screen. STATE_TERM_Init does the same
		// before leaving.
		GameContext.unloadAssets();
	}

    /// <summary>
    /// Creates the state machine first because Update calls m_state.Proc every frame, then prepares
    /// GameContext and the GUI. P2P and replay races return early, so the course-map hiding,
    /// raceBeforeGUIInit and the tip text below do not run for them.
    /// </summary>
    void Start()
    {
        Debug.Log("Scene_RaceBefor Start()");
		m_common_dialog_obj = null;
		m_state = new Util.Mode<Scene_RaceBefore, STATE>(this);

		m_state.Set(STATE.STATE_INIT);

		mGameCtx = GameContext.instance;


		//------------------
		// 使用する音声ファイルを用意

		m_race_bgm_mng_obj = RaceBGMAudioManager.find();
		m_race_se_mng_obj = RaceSEAudioManager.find();

		// クイックレース設定
		int race_auto_tutorial_no = RaceUtil.getRaceAutoTutorialNo();
		// An automatic tutorial number other than -1 overrides the current tutorial ID.
		if (race_auto_tutorial_no != -1)
		{
			mGameCtx.m_curr_tutorial_id = race_auto_tutorial_no;
		}

		mGameCtx.m_is_race_quick_start = m_is_quick_start;
		// Quick start cancels any tutorial and replaces friend data with an empty array, so no
		// friend horse takes part.
		if (mGameCtx.m_is_race_quick_start)	// クイックレース遷移の場合、仲間馬は無し
		{
			mGameCtx.m_curr_tutorial_id = -1;
			mGameCtx.mUserData.mFriendData = new _NetTask.FriendData[0];
		}

		// Released in STATE_FRIEND_FOUND_Init, STATE_LOAD_END_Init, the fee reply handling, or
		// OnDestroy.
		mGameCtx.mUIManager.LockInput();

		// For tutorials the buttons are hidden and stay hidden; STATE_LOAD_END_Proc moves
		// tutorials on without waiting for a click.
		if (mGameCtx.m_curr_tutorial_id != -1)
		{
			GameContext.instance.startIndicator();
			// チュートリアルの場合はボタン関連を隠しておく
			if (m_race_start_bt)
			{
				m_race_start_bt.gameObject.SetActive(false);
			}
			if (m_replay_start_bt)
			{
				m_replay_start_bt.gameObject.SetActive(false);
			}
			if (m_rocket_start_bt)
			{
				m_rocket_start_bt.gameObject.SetActive(false);
			}
		}
		else
		{
			if (mGameCtx.m_is_p2p)
			{
                // クラブマッチ自動参加のスペシャルギフト
                Debug.Log(mGameCtx.mCurrRaceInfomation);
                
                // Looks up a gift ID from the entry cost count and race category. A positive
                // result becomes the SpecialGiftTarget, and anything else clears it. The same
                // calculation runs again below for normal races.
                int clubAddNum = DOCMParam.GetSpecaialgiftSetting(
                    System.Convert.ToInt32(mGameCtx.mCurrRaceInfomation.mNeedObject.mNum),
                    (int)mGameCtx.mCurrRaceInfomation.mCategory, 
                    0);

                if (clubAddNum > 0)
                {
                    mGameCtx.mSpecialGiftTarget = new _NetTask.SpecialGiftTarget();
                    mGameCtx.mSpecialGiftTarget.mSpecialGiftID = System.Convert.ToUInt32(clubAddNum);
                    mGameCtx.mSpecialGiftTarget.mCategory = mGameCtx.mCurrRaceInfomation.mCategory;
                    mGameCtx.mSpecialGiftTarget.mConsumeATNum = System.Convert.ToInt32(mGameCtx.mCurrRaceInfomation.mNeedObject.mNum);
                }
                else
                {
                    mGameCtx.mSpecialGiftTarget = null;
                }
				return;
			}
            else if(mGameCtx.mIsReplay)
            {
                return;
            }

			// Starts the screen wipe. STATE_INIT_Proc waits while the LevelLoader still exists
			// before routing normal races.
			LevelLoader.startWipeOut();
			if (m_race_before_setting_comp)
			{
				m_race_before_setting_comp.playBGM();
			}

			if (mGameCtx.mCurrRaceInfomation.mCategory == 13)	// データマッチ
			{
				m_datamatch_bg_obj.SetActive(true);
			}

            Debug.Log(mGameCtx.mCurrRaceInfomation);

			// スペシャルギフト
			int addNum = DOCMParam.GetSpecaialgiftSetting(
				System.Convert.ToInt32(mGameCtx.mCurrRaceInfomation.mNeedObject.mNum),
				(int)mGameCtx.mCurrRaceInfomation.mCategory, 
				0);

			if (addNum > 0)
			{
				mGameCtx.mSpecialGiftTarget = new _NetTask.SpecialGiftTarget();
				mGameCtx.mSpecialGiftTarget.mSpecialGiftID = System.Convert.ToUInt32(addNum);
				mGameCtx.mSpecialGiftTarget.mCategory = mGameCtx.mCurrRaceInfomation.mCategory;
				mGameCtx.mSpecialGiftTarget.mConsumeATNum = System.Convert.ToInt32(mGameCtx.mCurrRaceInfomation.mNeedObject.mNum);
			}
			else
			{
				mGameCtx.mSpecialGiftTarget = null;
			}

			buttonMoviePage_.SetValueChangedDelegate(OnClickMoviePage);
		}

		m_course_map_obj.SetActive(false);
		
		// GUIの情報も同時に設定
		raceBeforeGUIInit();

		m_infor_horse_obj.SetActive(false);

		// Random.Range with ints excludes the upper bound, giving 0 to 5. Values 4 and 5 both hit
		// default, so the pinch-zoom tip shows twice as often as each other tip.
		int tipType = UnityEngine.Random.Range(0,6);
		switch(tipType)
		{
			case 0:	m_tips.Text = "各アビリティが効いてる状況では、\n画面左下の対応するアビリティが光ります"; break;
			case 1:	m_tips.Text = "最終直線で表示される炎は、\nスピードに応じて色と大きさが変わります"; break;
			case 2:	m_tips.Text = "最終直線の頭上の炎は、\nユーザー・ゴースト馬にのみ表示されます"; break;
			case 3:	m_tips.Text = "ゴースト馬の中での人気が高い３頭に対して、\n頭上に馬名が表示されます"; break;
			default:m_tips.Text = "自分中心カメラのとき、ピンチイン・ピンチアウトで\nカメラを拡大縮小できます"; break;
		}
	}

	/// <summary>
	/// Calls UnlockInput until blockInput turns false, so input locks taken by this screen are
	/// released however many remain when the scene is unloaded.
	/// </summary>
	void OnDestroy()
	{
		if (UIManager.Exists())
		{
			for (; UIManager.instance.blockInput; )
			{
				UIManager.instance.UnlockInput();
			}
		}
	}

	//--------------------------------------
	//	更新
	//--------------------------------------
    void Update()
    {
		// Only P2P races check the Photon connection. A drop before the fee is charged flushes
		// outgoing commands, shows a dialog, marks the registration paused, clears race info and
		// reboots. The return skips m_state.Proc for this frame.
		if (mGameCtx.m_is_p2p)
		{
			if ((m_state.Get() <= STATE.STATE_CONSUME_AT) && !PhotonNetwork.connected)
			{
				PhotonNetwork.SendOutgoingCommands();
				Binding.ShowSystemDialog("CAUTION", "対戦ネットワークが切断しました。\nトップ画面に戻ります");
				GameStatic.SetRaceRegPause(GameContext.instance.mUserData.mUserID, true);
				mGameCtx.mUIManager.UnlockInput();
				mGameCtx.clearRaceInformation();
				mGameCtx.Reboot();
				return;
			}
		}

        m_state.Proc();
    }

    //--------------------------------------
    //	内部関数
    //--------------------------------------
    // レース開始ボタン
    private void OnRaceStartBtClick(IUIObject obj)
    {
        // Clears the rocket flag before the fee step so a normal start never carries a rocket from
        // earlier. Only the first click changes state.
        m_race_before_setting_comp.m_rocket_start = false;
        if (!atConsumed_)
        {
            m_state.Set(STATE.STATE_CONSUME_AT);
            atConsumed_ = true;
        }
    }
    private void OnRocketStartBtClick(IUIObject obj)
    {
        // The rocket flag is set on every click, but the state change and SetAutoRocket for this
        // entry ID happen only on the first click.
        m_race_before_setting_comp.m_rocket_start = true;

        if (!atConsumed_)
        {
            m_state.Set(STATE.STATE_CONSUME_AT);
            atConsumed_ = true;

			// ロケット使ったレース登録のフラグを立てとく
			PluginImport.instance.SetAutoRocket(mGameCtx.m_my_entryID, 1);
        }
    }

	// チュートリアル動画ページリンク
	private void OnClickMoviePage(IUIObject obj)
	{
		// OnCloseMoviePage is passed as the close callback and does nothing.
		WebView.openWebView(GameContext.createTutorialMoviePageURL(), false, false, OnCloseMoviePage, null);
	}

	private void OnCloseMoviePage()
	{
	}
	
	public void setState(int i)
	{
		// Calls SetToggleState only when the name differs, which avoids reapplying the state the
		// toggle already shows.
		if(m_operate_comp.StateName!=stateTbl[i]){
			m_operate_comp.SetToggleState(stateTbl[i]);
		}
	}

	/// <summary>
	/// Builds the distance markers along the progress bar, from x = -415 to right = 432. Example
	/// for 1800 m: firstDist = 200, offset = 432 - 200*847/1800 ≈ 337.9, span ≈ 188.2. This gives
	/// labels 200, 600, 1000 and 1400 at about 337.9, 149.7, -38.6 and -226.8.
	/// </summary>
	private void gradeDistCreate()
	{
        const float top = -415;
        const float width = 847;
        const float right = top + width;
		float coursedist = 0;

		DOCMParam.RaceProgram raceprogram;
		// If no race program is found, coursedist stays 0. The divisions below then give
		// non-finite positions and a single "400" label.
		if (mGameCtx.mRaceParam.TryGetRaceProgram(mGameCtx.mCurrRaceProgram.mRaceID, out raceprogram))
		{
			coursedist = (float)raceprogram.mDistance;
		}

		int coursedisp = (int)coursedist;
		courseInfoStart_.Text = "残り" + coursedisp.ToString() + "m";
        int firstDist = (int)coursedist % 400;
        // Distances divisible by 400 start at 400 rather than 0, so the first marker is never at
        // the far right end.
        if (firstDist == 0)
            firstDist = 400;
        
        float offset = (right - (firstDist * width / coursedist));
        float span = (400 * width / coursedist);
        int dist = firstDist;
        int loop = 0;
        // The loop always instantiates at least one marker and stops once the next label would
        // reach the course distance.
        for(;;)
		{
			GameObject courseInfoObj = GameObject.Instantiate(courseInfoDipPrefab_);
			courseInfoObj.transform.position = courseInfoDipPrefab_.transform.position;
			courseInfoObj.transform.parent = courseInfoDipPrefab_.transform.parent;

			Vector3 pos = courseInfoObj.transform.localPosition;
			pos.x = offset - span * loop;
			courseInfoObj.transform.localPosition = pos;
			courseInfoObj.GetComponent<SpriteText>().Text = dist.ToString();
            dist += 400;
			if (dist >= coursedist)
			    break;
			
			loop++;
		}

		// The template is destroyed after cloning, so this method can run only once per scene.
		GameObject.Destroy(courseInfoDipPrefab_);
	}

	// GUIの初期化
	private void raceBeforeGUIInit()
	{
		// 操作モードの初期化

		if (mGameCtx.mIsReplay)
		{
			GameObject.Destroy(m_race_start_bt.gameObject);
			m_race_start_bt = m_replay_start_bt;
			m_replay_start_bt = null;

			GameObject.Destroy(m_operate_comp_dummy.gameObject);
			m_operate_comp_dummy = null;

			ObjectUtil.destroyGameObject(ref m_muti_infor_obj);
		}
		else
		{
			GameObject.Destroy(m_replay_start_bt.gameObject);
			m_replay_start_bt = null;


			// 操作モード selectboxに不透明度設定
			GameObject color_sample_obj = m_muti_infor_obj.transform.FindChild("colorSample").gameObject;
			SimpleSprite ss = color_sample_obj.GetComponent<SimpleSprite>();
			ss.Color = new Color(0,0,0,0);

			if ((mGameCtx.m_race_control == 1)&&(! mGameCtx.isAutoRace)) // 自動かつガイドレースではカットイン要素は非表示にする
			{
				m_muti_infor_obj.SetActive(true);
			}
			else
			{
				m_muti_infor_obj.SetActive(false);
			}

			if (! mGameCtx.isAutoRace)
			{
				// Manual races restore the saved mode, defaulting to 1, and show it on the toggle.
				mGameCtx.m_race_control = PlayerPrefs.GetInt("RaceControl", 1);
				setState(mGameCtx.m_race_control);
			}
			else  
			{
				// 自動レースの場合、操作ボタンはやたら強制 
				if (GameStatic.modeAutoConvertFlag == 0)
				{
					mGameCtx.m_race_control = 1; // 強制的に自動で上書き
				}

				setState(mGameCtx.m_race_control);

				// Nulling the dummy keeps raceBeforeGUISet from attaching OnChangeAssistState, so
				// the mode cannot be changed in auto races.
				m_operate_comp_dummy.gameObject.SetActive(false);
				m_operate_comp_dummy = null;

				m_operate_auto.SetActive(true);

				buttonMoviePage_.gameObject.SetActive(false);
			}
		}

		// 出走ボタン
		m_race_start_bt.gameObject.SetActive(false);

		if ((mGameCtx.mIsGhostMatch)||(mGameCtx.mIsReplay))
		{
			// The field is nulled after destruction so the null checks in STATE_LOAD_END_Init and
			// STATE_TUTORIAL_LOAD_Init skip it.
			GameObject.Destroy(m_rocket_start_bt.gameObject);
			m_rocket_start_bt = null;
		}
		else
		{
			foreach (_NetTask.ObjectData invObj in mGameCtx.mUserData.mInventories)
			{
				// Null slots and entries of type 0 are skipped; only the rocket item type adds to
				// numRocket_.
				if ((invObj == null)||(invObj.mObjectType == 0))
				{
					continue;
				}

				switch(invObj.mObjectType)
				{
				case 2422:	// ロケットスタート
					numRocket_ += invObj.mNum;
					break;
				}
			}

			m_rocket_start_bt.gameObject.SetActive(false);
		}

		// 出走馬の情報
		inforHorse infer_horse_comp = m_infor_horse_obj.GetComponent<inforHorse>();
		infer_horse_comp.activateInfo(false);

		Transform children = m_course_infor_obj.transform.FindChild("text");
		if (children) {
			children.gameObject.SetActive(false);
		}

		m_friend_time_obj.GetComponent<SpriteText>().Text = string.Empty;
		m_friend_name_obj.GetComponent<SpriteText>().Text = string.Empty;
		m_friend_icon_obj.SetActive(false);
	}

	public void OnClick(GameObject dialog, int buttonNo)
	{
		ObjectUtil.destroyGameObject(ref umaodialog_);
	}

	// GUIのセット
	private void raceBeforeGUISet()
	{

		// 出走馬の情報
		inforHorse infer_horse_comp = m_infor_horse_obj.GetComponent<inforHorse>();
		infer_horse_comp.set( mGameCtx.mCurrHorseData, new Vector3(-185.0f, -23.0f, -1.0f), new Vector3(1.3f, 1.1f, 1.0f));
		infer_horse_comp.activateInfo(true);

		Transform children = m_course_infor_obj.transform.FindChild("text");
		if (children) {
			children.gameObject.SetActive(true);
		}

		DOCMParam.RaceProgram race_program;
		mGameCtx.mRaceParam.TryGetRaceProgram(mGameCtx.mCurrRaceProgram.mRaceID, out race_program);
        //コース
		System.Text.StringBuilder builder = GameStatic.getTempStrBuilder();
		mGameCtx.getRaceNameString(builder);
		builder.Append(" ");
        builder.Append(race_program.mCourseName);

		builder.Append(" ");
		builder.Append(DOCMStringUtil.getGroundTypeStr(race_program.mGroundType, (int)race_program.mCourseID));

		if (race_program.mInOutType == (uint)DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT)
		{
			builder.AppendFormat("{0}", DOCMStringUtil.getInOutTypeStr(DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT));
		}

		builder.Append(" ");
		builder.AppendFormat("{0}m", race_program.mDistance);

        string s = builder.ToString();
		DOCMStringUtil.raceNameAutoScale(s, text_couseInfor.gameObject, 30);

        // レースの名前
        text_couseInfor.Text = s;
		text_distance.Text = DOCMStringUtil.getDistanceTypeStr(RaceUtil.getDistanceRangeType((int)race_program.mDistance, race_program.mGroundType));

        // レコード情報
		if (mGameCtx.mCurrRaceInfomation.mCategory == 12) {
			_NetTask.EventSchedule eventData = mGameCtx.mUserData.mEventSchedule;
			if (eventData.mEventID != 0 && eventData.mEventType == _NetTask.DOCM_GAMEEVENT_TYPE.DOCM_GAMEEVENT_TYPE_TIMEATACK) // マイコースレースかチェック
			{
				text_ownerRecord.Text = "イベントマイレコード";
				text_ownerRecord.gameObject.transform.localScale = new Vector3(0.64f,1f,1f);	// フォントをちょっと小さくし过ぎな感じがあったのを調整
			}
		}

		uint myRecord = mGameCtx.m_raceInitData.mMyRecord;
		// A personal record needs both a nonzero time and a horse name; if either is missing both
		// cells show the placeholder.
		if ((myRecord == 0)||(string.IsNullOrEmpty(mGameCtx.m_raceInitData.mMyRecordHorseName)))
		{
			Line1_time.Text = EmptyLine;
			Line1_horsename.Text = EmptyLine;
		}
		else
		{
			Line1_time.Text = RaceUtil.getTimeString((int)myRecord);
			Line1_horsename.Text = mGameCtx.m_raceInitData.mMyRecordHorseName;
		}

		uint averageRecord = mGameCtx.m_raceInitData.mAverageTime;
		Line2_time.Text = (averageRecord == 0) ? EmptyLine : RaceUtil.getTimeString((int)averageRecord);

		Line2_horsename.Text = string.Empty;
		Line2_ownername.Text = string.Empty;

		// Reset to placeholders here; changeNatinalRecordDisp, run through changeAssistDisp, then
		// clears or fills them according to the mode.
		Line4_time.Text = EmptyLine;
		Line4_horsename.Text = EmptyLine;
		Line4_ownername.Text = EmptyLine;

		// Replays return here, after destroying the friend record label. This skips the comment,
		// the marker bar and changeAssistDisp, which would otherwise touch the destroyed objects.
		if (mGameCtx.mIsReplay == true)
		{
			text_comment.Text = EmptyLine;
			Line1_ownername.Text = string.Empty;

			ObjectUtil.destroyGameObject(ref m_friend_record_label_obj);
			return;
		}
		else
		{
			Line1_ownername.Text = string.Empty;

			if (m_operate_comp_dummy != null)
			{
				// The dummy survives only in manual, non-replay races, so only those can open the
				// mode-change dialog.
				m_operate_comp_dummy.SetValueChangedDelegate(OnChangeAssistState);
			}

			_NetTask.RaceRecord friendRecord = mGameCtx.m_raceInitData.mFriendRecord;
			// The friend row is filled only when time, user name and user ID are all present.
			// Otherwise it shows placeholders and hides the icon sprite.
			if ((friendRecord.mTime == 0)||(string.IsNullOrEmpty(friendRecord.mUserName))||(friendRecord.mUserID == 0))
			{
				m_friend_time_obj.GetComponent<SpriteText>().Text = EmptyLine;
				m_friend_name_obj.GetComponent<SpriteText>().Text = EmptyLine;
				m_friend_icon_obj.GetComponent<SimpleSprite>().Hide(true);
			}
			else
			{
				m_friend_time_obj.GetComponent<SpriteText>().Text = RaceUtil.getTimeString((int)friendRecord.mTime);
				m_friend_name_obj.GetComponent<SpriteText>().Text = friendRecord.mUserName;

				IconCaches iconCaches = IconCaches.instance;
				Texture2D texture = iconCaches.find(friendRecord.mUserID);
				m_friend_icon_obj.SetActive(true);
				// If the icon cache has no texture for this user, the icon object is shown without
				// changing its sprite.
				if (texture)
				{
					SimpleSprite ss = m_friend_icon_obj.GetComponent<SimpleSprite>();
					ObjectUtil.setTextureToSprite(ss, texture);
				}
			}
		}

		if (mGameCtx.isAutoRace) {
			text_comment.Text = raceBeforeCommentCreateAutoRace();
		}
		else {
			text_comment.Text = raceBeforeCommentCreate();
		}
		
		
		// 自分のボタンの色合い
		float point = RaceUtil.getDistPer();
		Color col = Color.Lerp(Color.red, Color.yellow, point);
		GameObject sample_obj = m_muti_infor_obj.transform.FindChild("colorSample").gameObject;
		sample_obj.GetComponent<SimpleSprite>().Color = col;

		// マルチ・シングルで分ける
		if (mGameCtx.m_race_control == 1)
		{
			m_muti_infor_obj.SetActive(true);
		}
		else
		{
			m_muti_infor_obj.SetActive(false);
		}

		gradeDistCreate();
		changeAssistDisp();
	}
	
	// 操作モードに応じて全国記録の表示を切り替える
	private void changeNatinalRecordDisp()
	{
		// Mode 1 blanks the whole national record row, including its label. Other modes show the
		// label and fill the row only when time, horse name and user name are all present.
		// Otherwise the cells keep whatever text they held before.
		if (mGameCtx.m_race_control == 1)
		{
			Line4_label.Text = string.Empty;
			Line4_time.Text = string.Empty;
			Line4_horsename.Text = string.Empty;
			Line4_ownername.Text = string.Empty;
		}
		else
		{
			
			Line4_label.Text = "全国レコード";
			if ((mGameCtx.m_raceInitData.mNationalRecord.mTime == 0)||(string.IsNullOrEmpty(mGameCtx.m_raceInitData.mNationalRecord.mHorseName))
				||(string.IsNullOrEmpty(mGameCtx.m_raceInitData.mNationalRecord.mUserName))) 
			{
				// 未表示でいいデータ。
			}
			else
			{
				Line4_time.Text = RaceUtil.getTimeString((ushort)mGameCtx.m_raceInitData.mNationalRecord.mTime);
				Line4_horsename.Text =  mGameCtx.m_raceInitData.mNationalRecord.mHorseName;
				Line4_ownername.Text = mGameCtx.m_raceInitData.mNationalRecord.mUserName;
			}		
		}
	}

	// 出走直前時のモードによってコメントを変更する	
	// 自動レースでのコメント
	private string raceBeforeCommentCreateAutoRace()
	{
		string comment = string.Empty;
		// Random.Range(0, Length) picks a uniform index. An empty comments array makes the index
		// out of range.
		int rand_pos = UnityEngine.Random.Range(0, mGameCtx.comments.Length);
		comment = mGameCtx.comments[rand_pos];
		return comment;
	}

	private string raceBeforeCommentCreate()
	{
		CommonDialog.CommonDialogDB common_dialog = GameContext.instance.mCommonDialogDB;
		
		TextTable tbl = GameStatic.instance.getTable(GameStatic.TableID.raceBefore);
		// Loads user and horse data into the dialog DB before getText resolves the table entry
		// below.
		common_dialog.setParam(GameContext.instance.mUserData);
		common_dialog.setParam(GameContext.instance.mCurrHorseData);

		//----------------
		// コメント生成
		string tbl_name = string.Empty;

		DOCMParam.RaceProgram race_program;
		mGameCtx.mRaceParam.TryGetRaceProgram(mGameCtx.mCurrRaceProgram.mRaceID, out race_program);
		DOCMParam.LEG_TYPE leg_type = (DOCMParam.LEG_TYPE)mGameCtx.mCurrHorseData.mLegType;
        bool is_ability = false;

		// 前走とつけた適性の地面が違ったら、脚質適性も評価を-1
		if ((byte)race_program.mGroundType == mGameCtx.mCurrHorseData.mGroundType)
		{
			is_ability = true;
		}

		// 距離適正全部取って合計が微妙な人もいるので、一応判断に入れる
		DOCMParam.DISTANCE_TYPE distance_type = RaceUtil.getDistanceRangeType((int)race_program.mDistance, race_program.mGroundType);
		float calcPower = DOCMParam.GetHorsePower(mGameCtx.mCurrHorseData);
		// levelCheck returns 0 for a good match, 1 for the "strong" comment and anything else for
		// the "weak" comment.
		int level = RaceUtil.levelCheck(calcPower, race_program.mRaceGrade, (int)mGameCtx.mCurrRaceProgram.mRaceID, (int)mGameCtx.mCurrRaceProgram.mRaceRating);

		if (level == 0)
		{
			switch(leg_type)
			{
				case DOCMParam.LEG_TYPE.LEG_TYPE_FRONT_RUNNER:		tbl_name = "racecom_good_nige"; break;
				case DOCMParam.LEG_TYPE.LEG_TYPE_START_DASH:	tbl_name = "racecom_good_senko"; break;
				case DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT:	tbl_name = "racecom_good_sashi"; break;
				case DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER:	tbl_name = "racecom_good_oiko"; break;
				case DOCMParam.LEG_TYPE.LEG_TYPE_ALMIGHTY:	tbl_name = "racecom_good_jizai_jizai001"; break;
				default:
					break;
			}
			
			// Example: level 0, last spurt, middle distance and matching ground give
			// "racecom_good_sashi_chuok001". Almighty keeps its complete key with no suffix. An
			// unlisted leg type starts from an empty key and gets only the suffixes.
			if (leg_type != DOCMParam.LEG_TYPE.LEG_TYPE_ALMIGHTY)
			{
				switch(distance_type)
				{
					case DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_SHORT: tbl_name += "_tan"; break;	// 短距離
					case DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_MIDDLE: tbl_name += "_chu"; break;		// 中距離
					case DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_LONG: tbl_name += "_cho"; break;		// 長距離
				}
							
				if (is_ability)
				{
					tbl_name += "ok001";	// 地面＆脚質適正ＯＫ
				}
				else
				{
					tbl_name += "no001";	// 脚質しか適正ない
				}
			}
		}
		else if (level == 1)
		{
			// 全体的にその条件で合計メーターが30を超えてくる場合
			tbl_name = "racecom_bad_strong001";

		}
		else
		{
			// 全体的にその条件で合計メーターが30を切るような微妙な場合馬
			tbl_name = "racecom_bad_weak001";
		}

		Debug.Log("★commentID:" + tbl_name);
		
		return common_dialog.getText(tbl.get(tbl_name));
	}

	// 仲間の切り替え設定
	private void changeAssistDisp()
	{
		// Mode 1 shows the multi info and hides the friend record; any other mode does the
		// reverse. The national record row is refreshed after either case.
		if (mGameCtx.m_race_control == 1)
		{
			m_muti_infor_obj.SetActive(true);

			m_friend_time_obj.SetActive(false);
			m_friend_name_obj.SetActive(false);
			m_friend_icon_obj.SetActive(false);
			m_friend_record_label_obj.SetActive(false);
		}
		else
		{
			m_muti_infor_obj.SetActive(false);

			m_friend_time_obj.SetActive(true);
			m_friend_name_obj.SetActive(true);
			m_friend_icon_obj.SetActive(true);
			m_friend_record_label_obj.SetActive(true);
		}

		changeNatinalRecordDisp();
	}

	public void changeOperate_OnClick(GameObject dialog, int button_no)
	{
		// Only button 1 applies the change: toggle StateNum 0 becomes mode 0 and any other value
		// becomes mode 1. The mode is then saved and the displays refreshed. Any button destroys
		// the dialog, so OnChangeAssistState can open a new one.
		if (button_no == 1)
		{
			int set_race_control = ((m_operate_comp.StateNum == 0)) ? 0 : 1;
			setState(set_race_control);
			mGameCtx.m_race_control = set_race_control;

			PlayerPrefs.SetInt("RaceControl", mGameCtx.m_race_control);

			// 仲間の切り替え
			changeAssistDisp();
		}
		else
		{
		}

		ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
	}

	public void unlockOp_OnClick(GameObject dialog, int button_no)
	{
		ObjectUtil.destroyGameObject(ref m_common_dialog_obj);
	}

	// サポートモードに変更した時の処理
	public void OnChangeAssistState(IUIObject obj)
	{
		// Only one mode dialog can be open at a time; further toggles are ignored until its
		// callback clears m_common_dialog_obj.
		if (null != m_common_dialog_obj)
		{
			return;
		}

		CommonDialog.CommonDialogDB common_dialog = GameContext.instance.mCommonDialogDB;

		if (DOCMParam.isVeteranOk(GameContext.instance.mUserData))
		{
			// Reloads the saved mode so the value in use matches PlayerPrefs until the dialog is
			// confirmed. The dialog is then chosen from the toggle's current name.
			mGameCtx.m_race_control = PlayerPrefs.GetInt("RaceControl", 1);
				// 切り替えが実行されたときのダイアログ処理
			if (m_operate_comp.StateName == stateTbl[1])
			{
				m_common_dialog_obj = common_dialog.createDialog(CommonDialog.ID.ChangeOperation, changeOperate_OnClick, true, -22);
			}
			else
			{
				m_common_dialog_obj = common_dialog.createDialog(CommonDialog.ID.ChangeOperationAssist, changeOperate_OnClick, true, -22);
			}
		}
		else
		{
			// 切り替えられない安内ダイアログ
			setState(1);
			m_common_dialog_obj = common_dialog.createDialog(CommonDialog.ID.ErrorUnlockOp, unlockOp_OnClick, true, -22);
		}
	}
	
	// 初期表示を決めたりもするので、初期表示以外はそのままにしておく
	private void updateCourseMap()
	{

		// 通常状態
		if (mGameCtx.m_curr_tutorial_id == -1)
		{
			if (m_course_map_comp)
			{
				if (m_course_map_comp.getMode() == CourseMap.STATE.STETE_RACE_SCENE)
				{
					if (mGameCtx.m_race_control == 1)	// 自動
					{
						// 自分の走っているトラックを表示する
						m_course_map_comp.RenderMapEnable((int)CourseMap.LAYER_ID.MY_HORSE, true);
					}
					else
					{
						// 自分の走っているトラックを非表示にする
						m_course_map_comp.RenderMapEnable((int)CourseMap.LAYER_ID.MY_HORSE, false);
					}					

					// コースを表示する
					m_course_map_comp.RenderMapEnable((int)CourseMap.LAYER_ID.COURCE, true);

					//最後はメインの出力に合わせて調整をした結果
					int idx = (int)mGameCtx.mCurrRaceProgram.mCourseID;
					// The course ID indexes m_course_map_pos directly, so IDs above 30 throw.
					m_course_map_comp.setLocalPos((int)CourseMap.LAYER_ID.COURCE, m_course_map_pos[idx]);

				}
			}
		}

	}

	//--------------------------------------
	// ステート
	//--------------------------------------
	public void STATE_INIT_Init()
	{

    }

    public void STATE_INIT_Proc()
    {
        // 通常出走時はワイプ終了を待つ
		if (LevelLoader.exist() && (mGameCtx.m_curr_tutorial_id == -1)&&(!mGameCtx.m_is_p2p)&&(!mGameCtx.mIsReplay))
		{
			return;
		}

        // Routing priority is tutorial, then replay, then quick start, then P2P, and otherwise the
        // friend search.
        if (mGameCtx.m_curr_tutorial_id != -1)	// チュートリアル
		{
			m_state.Set(STATE.STATE_TUTORIAL_LOAD);
		}
        else if(mGameCtx.mIsReplay)
        {
            m_state.Set(STATE.STATE_REPLAY_DATA);
        }
		else if (m_is_quick_start)
		{
			// クイックレース時は仲間馬検索無し
			m_state.Set(STATE.STATE_RACEBEFORE_LOAD);
		}
		else if (m_race_before_setting_comp.m_is_p2p)
		{
			m_state.Set(STATE.STATE_RACEBEFORE_LOAD);
		}
		else
		{
			m_state.Set(STATE.STATE_FRIEND_SEARCH);
		}

    }

    public void STATE_INIT_Term()
    {
    }
	
	//--------------------------------------
	// 仲間検索接続中SEを鳴らしながらロードすべきロード
	//--------------------------------------
	private float mTime;
	GameObject dialog_ = null;

	public void STATE_FRIEND_SEARCH_Init()
	{
		// Without race info, or for any category other than friend match, the search is skipped.
		// dialog_ is set to null on those paths, so STATE_FRIEND_SEARCH_Term has nothing to
		// destroy.
		if (GameContext.instance.mCurrRaceInfomation == null)
		{
			dialog_ = null;
			m_state.Set(STATE.STATE_RACEBEFORE_LOAD);
			return;
		}

		_NetTask.RaceCategory category = (_NetTask.RaceCategory)GameContext.instance.mCurrRaceInfomation.mCategory;
		if (category == _NetTask.RaceCategory.RACE_CATEGORY_FRIEND_MATCH)
		{
			mTime = Time.time;

			UIManager.instance.LockInput();
			dialog_ = CommonDialog.createInstance(string.Empty, "対戦するゴースト馬を\n探しています", -22);
			GameContext.instance.startIndicator();
		}
		else
		{
			dialog_ = null;
			m_state.Set(STATE.STATE_RACEBEFORE_LOAD);
		}
	}

	public void STATE_FRIEND_SEARCH_Proc()
	{
		// The search is a fixed one-second display while the dialog and indicator are up; nothing
		// is queried here.
		if (Time.time > (mTime + 1.0f))
		{
			m_state.Set(STATE.STATE_FRIEND_FOUND);
		}
	}

	public void STATE_FRIEND_SEARCH_Term()
	{
		GameContext.instance.stopIndicator();
		ObjectUtil.destroyGameObject(ref dialog_);
	}
	
	//------------------------------
	public void STATE_FRIEND_FOUND_Init()
	{
		// Releases the input lock taken in STATE_FRIEND_SEARCH_Init so the player can press the
		// dialog button.
		mTime = Time.time;

		UIManager.instance.UnlockInput();
		string str;
		bool found = false;
		_NetTask.RaceUserData[] userData =  GameContext.instance.m_raceInitData.mRaceUserData;
		foreach(_NetTask.RaceUserData data in userData)
		{
			// An opponent counts as found when any entrant's user ID is above 10000 and is not the
			// player's own ID.
			if ((data.mUserID > 10000) && (data.mUserID != GameContext.instance.mUserData.mUserID))
			{
				found = true;
				break;
			}
		}


		if (found)
		{
			str = "対戦するゴースト馬が\n見つかりました！";
		}
		else
		{
			str = "ゴースト馬がいない為、\n今回はＣＰＵ馬との対戦になります";
		}

		dialog_ = CommonDialog.createInstance(
			false, true, false, string.Empty, str, OnClickFriendFound, null, null, true, -22, true);
	}

	public void STATE_FRIEND_FOUND_Proc()
	{
	}

	public void STATE_FRIEND_FOUND_Term()
	{
	}
	
	private void OnClickFriendFound(GameObject commonDialog, int buttonNo)
	{
		// Negative button numbers are ignored; any other button closes the dialog and continues to
		// loading.
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			m_state.Set(STATE.STATE_RACEBEFORE_LOAD);
		}
	}

	//------------------------------
	// レースパラメータロード、DL生成作成
	public void STATE_RACEBEFORE_LOAD_Init()
	{
		// Prepares the race settings, then sets up the course map. The course ID goes through a
		// byte cast before becoming a COURSE value.
		m_race_before_setting_comp.raceBeforeLoadSetting();

		// 出走前マップのデータをセット
		m_course_map_obj.SetActive(true);
		m_course_map_comp = m_course_map_obj.GetComponent<CourseMap>();
		DOCMParam.COURSE course_id = (DOCMParam.COURSE)(byte)mGameCtx.mCurrRaceProgram.mCourseID;//コースID
		uint track_id = mGameCtx.mCurrRaceProgram.mTrackID;//状態
		m_course_map_comp.Init(course_id, (DOCMParam.LEG_TYPE)mGameCtx.mCurrHorseData.mLegType, track_id);
		m_course_map_comp.setMode(CourseMap.STATE.STATE_RENDER_RACEBEFORE_POLY);

		// The next state is requested before raceBeforeGUISet runs, but the GUI is still filled
		// within this same Init call.
		m_state.Set(STATE.STATE_MAINRACE_LOAD);

		// 出走馬情報表示
		m_infor_horse_obj.SetActive(true);
		raceBeforeGUISet();
	}

	public void STATE_RACEBEFORE_LOAD_Proc()
	{
	}

	public void STATE_RACEBEFORE_LOAD_Term()
	{
	}

	//------------------------------
	public void STATE_MAINRACE_LOAD_Init()
	{
		// callStart runs as a coroutine on this object; STATE_TERM_Init stops coroutines only on
		// the settings component.
		StartCoroutine(m_race_before_setting_comp.callStart());
	}

	public void STATE_MAINRACE_LOAD_Proc()
	{
		// callUpdate runs every frame until isStartCreateEnd reports true. Downloading starts
		// exactly once, on the frame that leaves this state.
		m_race_before_setting_comp.callUpdate();
		if (m_race_before_setting_comp.isStartCreateEnd())
		{
			// DL開始
			m_race_before_setting_comp.startDownload();

			m_state.Set(STATE.STATE_LOAD_END);
		}

		updateCourseMap();
	}

	public void STATE_MAINRACE_LOAD_Term()
	{
	}

	//------------------------------
	public void STATE_LOAD_END_Init()
	{
		// Releases the lock taken in Start so the start buttons can be pressed.
		mGameCtx.mUIManager.UnlockInput();

        // The click-sound source is parented to this object and stopped at once, so it sounds only
        // when assigned to a button below.
        GameObject race_button_audio_obj = GameObject.Instantiate(m_race_button_audio_prefab);
        race_button_audio_obj.transform.parent = this.transform;
        AudioSource race_start_se_audio = race_button_audio_obj.GetComponent<AudioSource>();
        
        // ボタン音を止めておく
        race_start_se_audio.Stop();

		// P2P and replay races take the club-match rocket flag, clear it in GameContext so it is
		// not reused, and go straight to the fee step without showing buttons.
		if (m_race_before_setting_comp.m_is_p2p || mGameCtx.mIsReplay)
		{
			m_race_before_setting_comp.m_rocket_start = mGameCtx.m_is_club_match_rocketstart;
			mGameCtx.m_is_club_match_rocketstart = false;
			m_state.Set(STATE.STATE_CONSUME_AT);
		}
		else
		{
			// 開始出来るようになる
			if (m_race_start_bt)
			{
				m_race_start_bt.gameObject.SetActive(true);
				m_race_start_bt.SetValueChangedDelegate(OnRaceStartBtClick);
				m_race_start_bt.soundOnClick = race_start_se_audio;
			}
			
        	if (m_rocket_start_bt)
        	{
        	    m_rocket_start_bt.gameObject.SetActive(true);
	            // With rockets the button shows the count, for example "x3", and fires
	            // OnRocketStartBtClick.
	            if (numRocket_ > 0)
	            {
	                m_rocket_start_bt.SetValueChangedDelegate(OnRocketStartBtClick);
	                m_rocket_start_bt.soundOnClick = race_start_se_audio;
	                m_rocket_start_bt.spriteText.text = "x" + numRocket_.ToString();

	            }
	            else
	            {
                    // Without rockets the button stays visible but is disabled, tinted with this
                    // color, and has its ButtonAnimation child destroyed.
                    Color white = new Color(0, 1, 1, 1);
		            m_rocket_start_bt.SetColor(white);
		            m_rocket_start_bt.controlIsEnabled = false;
		            ButtonAnimation anim = m_rocket_start_bt.GetComponentInChildren<ButtonAnimation>();
		            if (anim)
		            {
			            GameObject.Destroy(anim.gameObject);
                    }
                }
            }
        }
    }

	public void STATE_LOAD_END_Proc()
	{
		// Tutorials skip the fee and the buttons: mode 1, except tutorial 2 which uses mode 0,
		// then straight to STATE_TERM_WAIT. Other races stay here until a click handler moves them
		// on.
		if (mGameCtx.m_curr_tutorial_id != -1)
		{
			mGameCtx.m_race_control = 1;
			
			if(mGameCtx.m_curr_tutorial_id == 2)
			{
				mGameCtx.m_race_control = 0;
			}

			m_state.Set(STATE.STATE_TERM_WAIT);
		}

		updateCourseMap();
	}

	public void STATE_LOAD_END_Term()
	{
	}
	//------------------------------
	// 参加料金の引き落とし
	public void STATE_CONSUME_AT_Init()
	{
		// Without race info, or in a replay, nothing is charged.
		if ((mGameCtx.mCurrRaceInfomation == null)||(mGameCtx.mIsReplay))
		{
			m_state.Set(STATE.STATE_TERM_WAIT);
			return;
		}

		mGameCtx.mUIManager.LockInput();

		_NetTask.ConsumeAPReqPacket req = new _NetTask.ConsumeAPReqPacket();
		req.mUserID = mGameCtx.mUserData.mUserID;
		// A net race uses its mRaceDataID; otherwise the local unique race number identifies the
		// registration.
		req.mRaceDataID = (mGameCtx.m_netRaceInitData == null) ?
			mGameCtx.m_raceInitData.mUniqueRaceNumber :
			mGameCtx.m_netRaceInitData.mRaceDataID;	
		req.mHorseID = mGameCtx.CurrentHorse.mUniqueID;

		// 出走リトライ
		if (mGameCtx.m_is_in_race_retry)
		{
			req.mNeedObj = mGameCtx.mCurrRaceInfomation.mRetryObject;
			req.mIsRetry = 1;
			mGameCtx.mOwnerGradePromoteRetry++;
		}
		else
		{
			req.mNeedObj = mGameCtx.mCurrRaceInfomation.mNeedObject;
			req.mIsRetry = 0;
		}

		task_ = new _NetTask.TaskBase(req);
	}

	public void STATE_CONSUME_AT_Proc()
	{
		// The task is polled every frame and stays in this state while it is not yet done.
		if (task_ != null)
		{
			task_.Proc();

			if (task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
			{
				_NetTask.ConsumeAPRepPacket result = task_.GetResult() as _NetTask.ConsumeAPRepPacket;

				if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
				{
					_NetTask.ConsumeAPReqPacket request = task_.GetRequest() as _NetTask.ConsumeAPReqPacket;

					uint AP, exAP;
					// The amounts spent are old minus new values as uints; for example 30 AP
					// before and 25 after gives 5. They are read before DataSyncHelper.Update
					// touches mUserData.
					AP = mGameCtx.mUserData.mGamePoint.mAP - result.mGamePoint.mAP;
					exAP = mGameCtx.mUserData.mGamePoint.mExAP - result.mGamePoint.mExAP;

					_NetTask.ObjectData consume_object	= new _NetTask.ObjectData();
					// consume_object stays a new empty ObjectData when the cost type is 3, so that
					// cost is not reported.
					if (request.mNeedObj.mObjectType != 3)	// 参加費がアイテムの場合は秘伝薬で取るからサーバ報告無し
					{
						consume_object = request.mNeedObj;
					}

					GameStatic.SetRaceRegistoryData(mGameCtx.mUserData.mUserID, request.mRaceDataID, AP, exAP, consume_object);

					_NetTask.DataSyncHelper sync = new _NetTask.DataSyncHelper(mGameCtx.mUserData);
					sync.Update(request, result);

					// オーナーレートアップ限定アイテム
					mGameCtx.m_raceOwnerGradeInfo = result.mOwnerGradeInfo;

					mGameCtx.mUIManager.UnlockInput();

					ObjectUtil.destroyTask(ref task_);

					m_state.Set(STATE.STATE_TERM_WAIT);
				}
				else if(result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_ERROR_ACCESS_TOKEN_INVALID)
				{
					mGameCtx.mUIManager.UnlockInput();
					ObjectUtil.destroyTask(ref task_);

					Binding.ShowSystemDialog("CAUTION", "エラーが発生しました。ログインが無効になりました。トップ画面に戻ります");

					mGameCtx.Reboot();
				}
				else
				{
					mGameCtx.mUIManager.UnlockInput();
					ObjectUtil.destroyTask(ref task_);

					Binding.ShowSystemDialog("CAUTION", "エラーが発生しました。トップ画面に戻ります");

					mGameCtx.Reboot();
				}
			}
		}
	}

	//------------------------------
	public void STATE_TERM_WAIT_Init()
	{
		// Auto races run the whole race synchronously inside this call until RaceIsEnd. They then
		// create a LevelLoader, which STATE_TERM_WAIT_Proc waits on.
		if (GameContext.instance.isAutoRace) {
			if (GameStatic.modeAutoConvertFlag == 0)
			{
				mGameCtx.m_race_control = 1;	// 強制的に自動で上書き
			}

			// 自動レース処理ループ
			PluginImport plugin = PluginImport.instance;
			while (! plugin.RaceIsEnd())
			{
				plugin.RaceProc();
				plugin.RaceProcNext();
			}
			LevelLoader.createInstance(string.Empty, false, false, null);			
		}

		m_race_bgm_mng_obj = RaceBGMAudioManager.find();
		int race_auto_tutorial_no = RaceUtil.getRaceAutoTutorialNo();
		// BGM fades out unless an automatic tutorial number is set.
		if (race_auto_tutorial_no == -1 && ((m_race_before_setting_comp) != null))
		{
			m_race_before_setting_comp.fadeoutBGM();
		}
		mGameCtx.mUIManager.LockInput();
		m_timer = Time.time;
	}

	public void STATE_TERM_WAIT_Proc()
	{
		// Normal races leave after 0.15 s. Auto races leave once the LevelLoader is gone or has
		// reached Finish.
		if ((m_timer + 0.15f) < Time.time && !GameContext.instance.isAutoRace) { // 通常パターン
			
			m_state.Set(STATE.STATE_TERM);
		} else if (GameContext.instance.isAutoRace) { // 自動レース処理
			if (!LevelLoader.exist() || LevelLoader.getState >= LevelLoader.State.Finish)
			{
				m_state.Set(STATE.STATE_TERM);
			}
		}
	}

	//------------------------------
	public void STATE_TERM_Init()
	{
        // リプレイの場合
		if (mGameCtx.mRaceReplayDataID != 0)
		{
            mGameCtx.m_race_control = 0;
		}

        GameContext.unloadAssets();

		m_race_before_setting_comp.StopAllCoroutines();

		// Single mode replaces this scene, and OnDestroy then releases any input locks still held.
		UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_RaceMain",  UnityEngine.SceneManagement.LoadSceneMode.Single);
	}

	//------------------------------
	public void STATE_TUTORIAL_LOAD_Init()
	{
		// Tutorials load settings but skip the course map and raceBeforeGUISet, going straight to
		// the main-race load.
		m_race_before_setting_comp.raceBeforeLoadSetting();

		if (m_rocket_start_bt)
		{
			GameObject.Destroy(m_rocket_start_bt.gameObject);
			m_rocket_start_bt = null;
		}

		m_state.Set(STATE.STATE_MAINRACE_LOAD);

	}

	public void STATE_TUTORIAL_LOAD_Proc()
	{
	}

	public void STATE_TUTORIAL_LOAD_Term()
	{
	}

    //------------------------------
    public void STATE_REPLAY_DATA_Init()
    {
        // Replays pass straight on to the normal race-before load.
        m_state.Set(STATE.STATE_RACEBEFORE_LOAD);
    }
}
