/*
 * Runs the race scene. Start gathers scene objects, horses, input devices and the P2P link, picks
 * an owner-rank result mode and builds the horse-name label list, then sets the race state machine
 * to RS_INIT (or RS_AUTORACE for auto races that are not replays). Each frame, Update feeds input
 * and camera control, advances the lag integrator in P2P play, runs m_rs_state.Proc() and then the
 * network state sync. raceUpdate is the per-frame race body: it opens the gate, refreshes name
 * labels, distance, rank numbers and the final-straight switch, and moves the state to goal or
 * tutorial wait once every horse has finished. Helpers choose BGM by race grade and then by
 * category, and OnDestroy tears down tasks and, outside a retry, the connection and race data.
 */
using UnityEngine;
using System;

public partial class RaceModeCtrl : Photon.MonoBehaviour
{
		/**
* @brief レース本編更新
*/
	private void raceUpdate()
	{
		// m_cnt counts raceUpdate calls and Start resets it to 0, so the start gate is destroyed
		// on the call where the count reaches 400.
		m_cnt++;
		if( m_cnt == 400 ){
			//大外枠決まるもの入れる
			RaceBeforeSetting.instance.destoroyStartGate();
		}

		// CSからスタートタイミング前にバンブーを与える場合
		if(m_plugin_import.mProcOut.horse_00.starter_timing < m_plugin_import.mProcOut.horse_00.cnt &&
			!m_is_vib && GameStatic.getPrefBool(GameStatic.PrefKey.Vibration) == true ){
			// m_is_vib stops this from repeating on later frames once horse_00's cnt has passed
			// its starter_timing, and nothing vibrates while the Vibration preference is off.
			Handheld.Vibrate();
			m_is_vib = true;
		}

		//全馬のスタートが決まったら、スタートゲート前進開放
		if( m_plugin_import.isAllStarted() == true && m_is_start_gate_open == false ){
			// Gate opening is guarded by m_is_start_gate_open, so it runs on the first frame on
			// which isAllStarted reports true.
			startGateOpen();
			m_is_start_gate_open = true;

			//BGMとSEのAISAC制御
			gallopAisacCtrl(true);

			//アシストホイップの有無によりホイップ有効化
			if( RaceBeforeSetting.instance.m_rocket_start == true ){
				// With rocket start, Start disabled the whip buttons and they are enabled again
				// here. The assist whip wins when both exist, and chase and hold are enabled only
				// on the normal-whip path, the same split Start used when disabling them.
				if(null != m_assist_whip_bt_copm){
					m_assist_whip_bt_copm.m_is_enable = true;
					m_assist_whip_bt_copm.setActive();
				}
				else if(null != m_whip_bt_comp){
					m_whip_bt_comp.m_is_enable = true;
					m_whip_bt_comp.setActive();
					//チェイス、ホールド有効化
					m_chase_bt_comp.m_is_enable = true;
					m_hold_bt_comp.m_is_enable = true;
				}
			}
			
		}
		

		

		//-------------------------------------------------------
		//コース図表示
		if( mGameCtx.m_curr_tutorial_id >= 1 || mGameCtx.m_curr_tutorial_id == -1 )
		{
			// The course map updates for tutorial ids of 1 or above and outside tutorials (id -1);
			// tutorial id 0 skips it.
			courseMapUpdate();
		}
		



		//全馬のゴールが確定した場合
		if( m_plugin_import.isAllGoaled() == true ){

			// LagIngegatorUninit pairs with the LagIngegatorInit that Start calls for P2P races.
			if( m_is_p2p == true ) {
				LagIngegatorUninit();
			}

			Debug.Log("test:::::::::::::");
			if( m_is_tutorial == true ){

				// In tutorials the state changes only when RaceIsEnd is true, so until then this
				// block runs again on later frames. The auto tutorial builds a result packet with
				// horse ID 0 and the tutorial category, and other tutorials set the packet to
				// null.
				if( m_plugin_import.RaceIsEnd() == true ){
					//自動チュートリアルのリザルトリクエスト送信
					if( m_is_auto_tutorial == true ){
						Debug.Log("test:::::::::::::test");
						mGameCtx.m_raceResultPacket = CreatePacket<_NetTask.SendRaceResultReqPacket>();
						mGameCtx.m_raceResultPacket.mRaceResult.mHorseID = 0;
						mGameCtx.m_raceResultPacket.mRaceResult.mRaceCategory = (byte)_NetTask.RaceCategory.RACE_CATEGORY_TUTORIAL;

					}
					else {
						Debug.Log("test:::::::::::::testelse");
						mGameCtx.m_raceResultPacket = null;
					}
					m_rs_state.Set(RACE_STATE.RS_TUTORIAL_WAIT_2);	
				}
			}else{
				Debug.Log("test:::::::::::::testRES");				
				m_rs_state.Set(RACE_STATE.RS_GOAL);
			}

			//土煙停止
			for( int i=0 ; i<MAX_PLAYER_NUM ; i++ )
			{
				// Dust is stopped for indices 0 to MAX_PLAYER_NUM-1, so m_horses must hold at
				// least that many horses.
				m_horses[i].setDustEmit(false);
			}
		}


		//レース画面の順位更新
		PluginImport.RaceProcOut.Horse my_horse = m_plugin_import.GetRaceHorse(m_my_id);
		bool is_free,is_lt_ten_m;
		// Labels show while a camera other than the own camera is in a free mode (not a gate-in,
		// none or stay mode), or while the own camera is active and the own horse has run more
		// than 10. They hide as soon as the own horse's goal_flg is positive.
		is_free         = !m_race_scene_camera_comp.IsMyCamera() 
						&& m_race_scene_camera_comp.getMode() != RaceSceneCamera.MODE.MODE_GATEIN1
						&& m_race_scene_camera_comp.getMode() != RaceSceneCamera.MODE.MODE_GATEIN2
						&& m_race_scene_camera_comp.getMode() != RaceSceneCamera.MODE.MODE_GATEIN3
						&& m_race_scene_camera_comp.getMode() != RaceSceneCamera.MODE.MODE_NONE
						&& m_race_scene_camera_comp.getMode() != RaceSceneCamera.MODE.MODE_STAY;
		is_lt_ten_m     = m_race_scene_camera_comp.IsMyCamera() && (my_horse.run_dis > 10.0);
		if( my_horse.goal_flg <= 0 && (is_free || is_lt_ten_m) )
		{
			m_horse_name_attr_comp.callUpdate();
			m_horse_name_attr_comp.dispHorseNames();
		}
		else
		{
			m_horse_name_attr_comp.hideHorseName();
		}

		// Tutorials stop here, so distance text, rank numbers, the heart effect, the radar and the
		// final-straight check run only in normal races.
		if( m_is_tutorial == true ) return;
		//TextMeshに渡す距離情報
		int int_distance = (int)m_plugin_import.GetRaceHorse( m_my_id ).rem_dis;
		// A negative remaining distance is clamped to 0, and the int cast truncates, so 12.7 is
		// shown as "12m".
		if( int_distance < 0 ) int_distance = 0;
		m_distance_text_comp.Text = int_distance.ToString() + "m";

		//ナンバー取得
		if( m_is_final_straight == false ){
			int rank = m_plugin_import.GetRaceHorse( m_my_id ).rnk;
			if (rank != m_before_rank_id)
			{
				// Only the old and new rank objects are toggled, so m_result_number_obj is indexed
				// by rnk and m_before_rank_id must already hold a valid index.
				m_result_number_obj[m_before_rank_id].SetActive(false);
				m_result_number_obj[rank].SetActive(true);
				m_before_rank_id = rank;
			}
		
			// These are the unum values of the top three horses by rank, and each one also indexes
			// m_number_obj.
			int[] now_number = {m_plugin_import.getRnkHorse( 0, true ).unum,
								m_plugin_import.getRnkHorse( 1, true ).unum,
								m_plugin_import.getRnkHorse( 2, true ).unum,};
		
			// The first pass hides any number shown last frame that is no longer in the top three.
			// The second pass shows the current three and moves them to the m_number_pos slots.
			// Example: before {3,5,7}, now {5,3,9}: only 7 is hidden, 9 is shown, 5 moves to slot
			// 0 and 3 to slot 1.
			for( int i=0 ; i<3 ; i++ ){
				// prev unum -> hide
				if (m_before_number[i] != now_number[0] && 
					m_before_number[i] != now_number[1] && 
					m_before_number[i] != now_number[2]) 
	
				{
					m_number_obj[m_before_number[i]].SetActive(false);
				}
			}
			for( int i=0 ; i<3 ; i++ ){
				// current unum -> show
				m_before_number[i] = m_plugin_import.getRnkHorse(i, true).unum;
				if (!m_number_obj[m_before_number[i]].activeSelf)
				{
					m_number_obj[m_before_number[i]].SetActive(true);
				}

				m_number_obj[m_before_number[i]].transform.position = m_number_pos[i];
			}
		}
		// The heart effect and the final-straight check both wait for m_is_call_proc_first before
		// they use the horse data.
		if (m_plugin_import.m_is_call_proc_first)
		{
			m_heart_eff_comp.setTgtParam( (uint)m_plugin_import.GetRaceHorse( m_my_id ).reliance );
		}
		//-------------------------------------------------------
		m_race_rader_ctrl_comp.proc();


		//最終直線に入ったかどうかチェック
		if( m_is_final_straight == false ){
			//残距離が最終直線距離以下だった場合
			if( m_plugin_import.GetRaceInitOut().fstraight_dis >= m_plugin_import.GetRaceHorse( m_my_id ).rem_dis && m_plugin_import.m_is_call_proc_first == true ){
				// The final straight starts once the remaining distance is at or below
				// fstraight_dis. m_is_final_straight makes it fire only once and also freezes the
				// rank and number display above.
				finalStraightStart();
				m_is_final_straight = true;
			}
		}

	}


		/**
* @brief	ＩｎｐｕｔＳｙｎｃ初期化。エントリーID取得。
*/
	private void	initInputSync()
	{
		//inputSyncデバイス
		GameObject[] input_syncs = GameObject.FindGameObjectsWithTag( "NetInputSync" );
		// In P2P, each object tagged NetInputSync has its component stored in m_nic_comp, in
		// FindGameObjectsWithTag order. Otherwise a single InputSync found by name is used, which
		// startInputModule later relies on.
		if( m_is_p2p == true ){
			m_nic_comp = new NetInputSync[input_syncs.Length];
			int i = 0;
			foreach( GameObject device_obj in input_syncs ){
				m_nic_comp[i] = device_obj.GetComponent<NetInputSync>();
				++i;;
			}
		}
		else {
			GameObject sync = GameObject.Find("InputSync");
			m_input_sync_comp = sync.GetComponent<InputSync>();
		}


		int n=0;
		// n is kept in step with the foreach so it gives the index, and every horse gets its LOD
		// camera set. Only non-P2P passes the entry ID to InputSync, and m_my_index ends at the
		// last horse whose isMine is true.
		foreach( HorseMove it in m_horses ){
			LevelOfDetail horse_lod = m_horses[n].GetComponentInChildren<LevelOfDetail>();
			horse_lod.SetCamera();

			//自分の馬のエントリーIDを取得
			if( m_horses[n].isMine() == true )
			{
				//自分の馬の配列番号を取得しておく.
				m_my_index = n;
				if( m_is_p2p == false ){
					m_input_sync_comp.setEntryID(m_horses[n].getEntryID());
				}
			}

			n++;
		}

	}

	/// <summary>
	/// Maps pairs of unum values to an index: 3–4 → 0, 5–6 → 1, and so on up to 15–16 → 6, so 9
	/// gives 3. Any other value, such as 1, 2 or 17, falls to the default and also returns 0.
	/// </summary>
	private	int	convUnum2namep( int unum ) {
		int nump = 0;
		switch(unum){
		case 3:
		case 4:
			nump = 0;break;
		case 5:
		case 6:
			nump = 1;break;
		case 7:
		case 8:
			nump = 2;break;
		case 9:
		case 10:
			nump = 3;break;
		case 11:
		case 12:
			nump = 4;break;
		case 13:
		case 14:
			nump = 5;break;
		case 15:
		case 16:
			nump = 6;break;
		default: break;
		}
		return nump;
	}

	/// <summary>
	/// Orders horse objects by ascending entry ID in the int form that List.Sort and Array.Sort
	/// take: equal IDs give 0, a larger first ID gives 1, a smaller one gives -1. Both objects need
	/// a HorseMove component.
	/// </summary>
	static int entryIDCompare(GameObject x, GameObject y)
	{
		HorseMove h1 = x.GetComponent<HorseMove>();
		HorseMove h2 = y.GetComponent<HorseMove>();
		int ret = -1;
		if (h1.getEntryID() == h2.getEntryID())
		{
			ret = 0;
		}
		else if (h1.getEntryID() > h2.getEntryID())
		{
			ret = 1;
		}
		else if (h1.getEntryID() < h2.getEntryID())
		{
			ret = -1;
		}

		return ret;
	}

	private void startInputModule()
	{
		// Each whip, chase and hold button that exists has its dummy SE turned off and its active
		// state reset before input starts.
		if( m_assist_whip_bt_copm )
		{
		    m_assist_whip_bt_copm.setDummySE(false);
		    m_assist_whip_bt_copm.resetActive();
		}
		if( m_whip_bt_comp )
		{
		    m_whip_bt_comp.setDummySE(false);
		    m_whip_bt_comp.resetActive();
		}
		if( m_chase_bt_comp )
		{
		    m_chase_bt_comp.setDummySE(false);
		    m_chase_bt_comp.resetActive();
		}
		if( m_hold_bt_comp )
		{
		    m_hold_bt_comp.setDummySE(false);
		    m_hold_bt_comp.resetActive();
		}

		m_input_mng_comp.startUpdate(m_horses);

		// In P2P, every NetInputSync from initInputSync gets the whip button (the normal whip if
		// present, else the assist whip), chase, hold and the assist button component, which stays
		// null without m_assist_button_obj. Otherwise the single InputSync gets callStart and then
		// startUpdate, so initInputSync must run first.
		if( m_is_p2p == true ){
			AssistButtonAction assist_button_comp = null;
			if( m_assist_button_obj ){
				assist_button_comp = m_assist_button_obj.GetComponent<AssistButtonAction>();
			}

			raceButton whip_button = m_whip_bt_comp != null ? m_whip_bt_comp : m_assist_whip_bt_copm;
			for(int i=0 ; i<m_nic_comp.Length ; ++i) {
				m_nic_comp[i].startUpdate( whip_button, m_chase_bt_comp, m_hold_bt_comp, assist_button_comp );
			}
		}
		else {
			m_input_sync_comp.callStart();
			m_input_sync_comp.startUpdate();
		}

		// The gauge offset is the child named StaminaGauge under m_gui_obj.
		Transform gauge_offset_obj = m_gui_obj.transform.Find("StaminaGauge");
		m_race_gauge_point_act_comp.callStart(true, gauge_offset_obj);

	}

	public RaceSceneCamera.SCENE getScene(){
		return m_scene;
	}

	void OnDestroy()
	{
		RaceBeforeSetting.destoroy();
		
		ObjectUtil.destroyTask( ref mTask );
		ObjectUtil.destroyTask( ref mResultTask );
		// Tasks are destroyed every time, but the rest of the teardown (GUI camera clear flags,
		// the server-time reload flag, the connection canvas, the Photon disconnect in P2P, and
		// the race information) is skipped on a race retry, which keeps the connection and race
		// data.
		if( mGameCtx.m_is_in_race_retry == false ){
			GameObject uiCamera = GameObject.Find("GUICamera");
			if(uiCamera)
			{
				uiCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.Nothing;
			}
			mGameCtx.m_block_reload_server_time = false;
			
			GameObject dontConnCanvas = GameObject.Find("/ConnectionGUI");
            if (dontConnCanvas != null)
            {
                Destroy(dontConnCanvas);
            }
			if( mGameCtx.m_is_p2p == true ){
				PhotonNetwork.Disconnect();
			}
			
			mGameCtx.clearRaceInformation();
		}
	}

	void Awake()
	{
		GameContext.unloadAssets();
		// 2016-07-14 for CMCS非表示
		UIManager.instance.OnLevelWasLoaded(0);
	}

	// Use this for initialization
	void Start()
	{


		mGameCtx = GameContext.instance;
		// The wipe-out runs only outside auto races and only when a LevelLoader exists.
		if (mGameCtx.isAutoRace == false && LevelLoader.exist() == true)
		{
			LevelLoader.startWipeOut();
		}

		GameObject uiCamera = GameObject.Find("GUICamera");
		// The GUI camera clears depth only during the race, and OnDestroy sets it back to Nothing
		// outside a retry. Start assumes GUICamera exists.
		uiCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;

		mGameCtx.setMainCamera(m_race_scene_camera_comp.m_camera_comp);

		//ログ送信用ファイル追加
		LogObject.addEnterLog (LogObject.LogPrefKey.LogRace);

		//以前の経験値とギャランポイント、オーナーランクを保存しておく
		m_prev_xp = mGameCtx.mUserData.mGamePoint.mEXP;
		// EXP, GP and owner class slot 0 are stored here as their values before this race.
		m_prev_gp = mGameCtx.mUserData.mGamePoint.mGP;
		m_prev_owner_rank = mGameCtx.mUserData.mPlayData.mOwnerClass[0]; 

		mRaceBeforeSetting = GameObject.Find( "/RaceBeforeSettingPrefab" ).GetComponent<RaceBeforeSetting>();

		{ // ブラックプレイン削除
			GameObject flaser = GameObject.Find("/BlackPlane");
			if (flaser)
			{
				Destroy(flaser);
			}
		}

		mGameCtx.resetIndicator();

		if( Application.isEditor == true || Application.platform == RuntimePlatform.WindowsPlayer ) {
			m_input = new CustomInputMouse();
		}
		else {
			m_input = new CustomInput();
		}
		
		m_plugin_import = PluginImport.instance;
		//Horse配列
		HorseMove[] move_array = mRaceBeforeSetting.getHorseMoves();
		// Horses are copied into the existing m_horses array, so move_array must not be longer
		// than m_horses.
		for( int i=0 ; i < move_array.Length ; i++ ){
			m_horses[i] = move_array[ i ];
		}
		
		//-------------------------------------------------------
		//レース状態 初期化
		m_rs_state = new Util.Mode<RaceModeCtrl,RACE_STATE>(this);
		m_rs_state.Set(RACE_STATE.RS_NONE);
		
		//起立台 取っておく
		m_start_gate_obj = RaceBeforeSetting.instance.StartGate;
		m_start_gate_obj.SetActive( false );
		
		//レース状態初期化からはじめる
		m_cnt=0;
		//P2P対応
		m_rs_state.Set(RACE_STATE.RS_INIT);
		
		//マイID
		m_my_id = mGameCtx.m_my_race_id;
		
		// Any tutorial id other than -1 marks a tutorial race.
		if( mGameCtx.m_curr_tutorial_id != -1 ){
			m_is_tutorial = true;
		}


		//---------------------------------------------------------
		//新オーナーランクＵＩ
		{
			// The first matching branch wins. Replays, non-world-rank matches and grades without
			// promotion unlocked get None. Demote needs a grade above the minimum with jockey
			// points equal to floor points. Promote needs jockey points at or above ceil points,
			// and everything else is Normal. Example: floor 100, ceil 200 at a non-minimum grade:
			// 200 points gives Promote and 100 gives Demote.
			_NetTask.OwnerGradeInfo OwnerGrade = mGameCtx.mUserData.mPlayData.mOwnerGrade;
			if(mGameCtx.mIsReplay)
			{//リプレイの場合
				rankMode_ = OwnerRankResult.RankMode.None;
			}
			else if(!mGameCtx.mIsWorldRankMatch)
			{//昇格戦以外
				rankMode_ = OwnerRankResult.RankMode.None;
			}
			else if(!DOCMParam.isUnlockOwnerPromote(OwnerGrade.mOwnerGrade))
			{//ｵｰﾅｰﾗﾝｸｱｯﾌﾟ可能が未開放
				rankMode_ = OwnerRankResult.RankMode.None;
			}
			else if(!DOCMParam.isMinOwnerGrade(OwnerGrade.mOwnerGrade) && OwnerGrade.mFloorPoint == OwnerGrade.mJockeyPoint)
			{//ﾃﾞﾓｰｼｮﾝ
				rankMode_ = OwnerRankResult.RankMode.Demote;
			}
			else if(OwnerGrade.mCeilPoint <= OwnerGrade.mJockeyPoint)
			{//ﾌﾟﾛﾓｰｼｮﾝ
				rankMode_ = OwnerRankResult.RankMode.Promote;
			}
			else
			{//ﾉｰﾏﾙ
				rankMode_ = OwnerRankResult.RankMode.Normal;
			}

			prevOwnerGrade_ = OwnerGrade;
		}

		//---------------------------------------------------------
		//リザルト・レース情報GUI
		raceMainGUIStartInit();
		horseListGUIStartInit();
		resultListGUIStartInit();
		//報酬リスト・記録賞も非表示
		for( int i =0 ; i<3; i++ )
		{
			// The three reward list objects start hidden, along with the record stamp.
			m_rewardlist_obj[i].SetActive(false);
		}
		m_recordStampObj.SetActive(false);

		//---------------------------------------------------------
		//目標GUI
		m_target_obj = GameObject.Find( "targetGUI" );
		
		//POG・CommonStakesチェック
		if( mGameCtx.mCurrRaceInfomation.mCategory == (byte)_NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_GROW ||
			mGameCtx.mCurrRaceInfomation.mCategory == (byte)_NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_RANK ){
			// World grow and world rank races get no target GUI; its object is destroyed instead
			// of initialised.
			ObjectUtil.destroyGameObject( ref m_target_obj );
		}
		else {
			targetGUIStartInit();
		}

		//RseatManager
		m_rocket_start_comp = m_rocket_start_obj.GetComponent<RocketStartManager>();
		m_rocket_start_obj.SetActive(false);
	
		//---------------------------------------------------------
		//　環境光を設定
		float color_r=0.45490196f,color_g=0.5764706f,color_b=0.6f;
		RenderSettings.ambientLight = new Color( color_r, color_g, color_b, 1.0f );
		//---------------------------------------------------------
		//コースマップ
		m_course_map_comp = m_course_map_obj.GetComponent<CourseMap>();

		courseMapCreate();		

		//---------------------------------------------------------
		//NetworkStyateSyncの取得、馬を生成した後に行う
		{
			// Finding this clone is what turns on P2P mode; without it the race runs locally and
			// m_is_p2p is false.
			GameObject network_state_sync_obj = GameObject.Find("NetworkStateSyncPrefab(Clone)");
			if ( network_state_sync_obj )
			{
				m_input_mng_comp.setP2P( true );
				m_network_state_sync_obj   = network_state_sync_obj;
				m_network_state_sync_comp  = network_state_sync_obj.GetComponent<NetworkStateSync>();
				m_is_p2p = true;
				
				//--------------------------------------------
				//切断追跡処理
				foreach( PhotonPlayer player in PhotonNetwork.otherPlayers ) {
					// Each other player's UserID custom property is parsed as a uint into
					// mDisconnectUserIDList, and a non-numeric value throws here.
					uint client_user_id = uint.Parse(player.customProperties["UserID"].ToString());
					mDisconnectUserIDList.Add(client_user_id);
				}
				//=====================================================================
				//P2Pクラブマッチの場合はフォトリプレイを有効化
				_NetTask.RaceCategory category = (_NetTask.RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory;
				// Only league races turn on the club match flag and photo replay.
				switch( category ) {
				case _NetTask.RaceCategory.RACE_CATEGORY_P2P_LEAGUE :
					isClubMatch = true;
					photoReplayEnable = true;
					m_input_mng_comp.setPhotoPlayEnable( true );
					break;
				default :
					break;
				}
				//=====================================================================
				Debug.LogWarning( "**** p2p ****" );
			}
			else {
				m_is_p2p = false;
			}
		}
		if( m_is_p2p == true ){
			// The lag integrator starts only in P2P, and raceUpdate stops it once every horse has
			// goaled.
			LagIngegatorInit();
		}
		//---------------------------------------------------------
		//デバッグログ
		if( m_is_p2p == false )
		{
			//自分ユーザーIDをセット
			DebugLog.setUid( mGameCtx.mUserData.mUserID );
			//自分の馬IDをセット
			DebugLog.setHid( mGameCtx.mCurrHorseData.mUniqueID );
			DebugLog.setMaster( false );
		}


		//---------------------------------------------------------
		//馬名ラベルのエントリーID設定
		// m_id_list[0] : 自分のID
		// m_id_list[1～3] : その他：優先度高
		// m_id_list[4～] : その他：優先度低
		HorseNameAttr.InitParam param = new HorseNameAttr.InitParam();
		param.init();
		// m_id_list[0] is the own horse, except in a replay that is not a VS data replay. There,
		// slots fill from index 0 with user horses whose club ID is non-zero.
		if (mGameCtx.mIsReplay)
		{
			if (!GameContext.instance.isVsDataRaceReplay)
			{
				DOCMINIT_CS_RESULT.Entry[]			_entries = m_plugin_import.GetRaceInitOut().entries;
				int idCount = 0;
				{
					// 1～16着の間で全てのクラブ所属馬をリストアップ
					for(int i=0;i<_entries.Length;i++)
					{
						if((DOCMParam.USER_TYPE)_entries[i].horse.userType == DOCMParam.USER_TYPE.USER_TYPE_RACE_USERNOOWNERCARD ||
						(DOCMParam.USER_TYPE)_entries[i].horse.userType == DOCMParam.USER_TYPE.USER_TYPE_RACE_USER)
						{
							// Entry index i also indexes mRaceUserData, so the two arrays must
							// line up.
							if( mGameCtx.m_raceInitData.mRaceUserData[i].mClubID != 0 )
							{
								param.m_id_list[idCount] = i;
								++idCount;
							}
						}
					}
				}
				param.m_num = idCount;
			}
			else
			{
				// 自分
				param.m_id_list[0] = m_my_id;
				DOCMINIT_CS_RESULT.Entry[]			_entries = m_plugin_import.GetRaceInitOut().entries;
				int idCount = 1;
				for(int i=0;i<_entries.Length;i++)
				{
					if((DOCMParam.USER_TYPE)_entries[i].horse.userType == DOCMParam.USER_TYPE.USER_TYPE_RACE_USERNOOWNERCARD ||
					(DOCMParam.USER_TYPE)_entries[i].horse.userType == DOCMParam.USER_TYPE.USER_TYPE_RACE_USER)
					{
						if( mGameCtx.m_raceInitData.mRaceUserData[i].mClubID != 0 )
						{
							param.m_id_list[idCount] = i;
							++idCount;
						}
					}
				}
				param.m_num = idCount;
			}
		}
		else if (mGameCtx.mIsClubMatch)
		{
			// 自分
			param.m_id_list[0] = m_my_id;
			DOCMINIT_CS_RESULT.Entry[]			_entries = m_plugin_import.GetRaceInitOut().entries;
			int idCount = 1;
			for(int i=0;i<_entries.Length;i++)
			{
				// 自分は既に処理済み
				if (m_my_id == i)
				{
					continue;
				}

				DOCMParam.USER_TYPE _usertype = (DOCMParam.USER_TYPE)_entries[i].horse.userType;
				if (_usertype == DOCMParam.USER_TYPE.USER_TYPE_RACE_USER)
				{// 友達の馬なら
					// In club matches, user horses get labels only when their club ID equals 2100,
					// while no-owner-card user horses always do.
					if (mGameCtx.m_raceInitData.mRaceUserData[i].mClubID == 2100)
					{
						param.m_id_list[idCount] = i;
						++idCount;
					}
				}
				else if (_usertype == DOCMParam.USER_TYPE.USER_TYPE_RACE_USERNOOWNERCARD)
				{// フォロワーの馬なら
					param.m_id_list[idCount] = i;
					++idCount;
				}

				
			}
			param.m_num = idCount;				
		}
		else if (m_is_p2p)
		{
			// 自分
			param.m_id_list[0] = m_my_id;
			DOCMINIT_CS_RESULT.Entry[]			_entries = m_plugin_import.GetRaceInitOut().entries;
			
			// 自分以外の、友達の馬を取る
			int idCount = 1;
			for(int i=0;i<_entries.Length;i++)
			{
				// 自分は既に処理済み
				if (m_my_id == i)
				{
					continue;
				}

				DOCMParam.USER_TYPE _usertype = (DOCMParam.USER_TYPE)_entries[i].horse.userType;
				_NetTask.RACEPLAYER_TYPE _raceusertype = (_NetTask.RACEPLAYER_TYPE)mGameCtx.m_raceInitData.mPlayerType[i];
				// In P2P, other horses get labels if they have no owner card or carry the FRIEND
				// or MATCH bit in mPlayerType.
				if (_usertype == DOCMParam.USER_TYPE.USER_TYPE_RACE_USERNOOWNERCARD || (_raceusertype & _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_FRIEND) == _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_FRIEND || (_raceusertype & _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_MATCH) == _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_MATCH)
				{// 友達の馬なら
					param.m_id_list[idCount] = i;
					++idCount;
				}

				
			}
			
			
			param.m_num = idCount;	
		}
		else
		{
			// fav_tmp keeps the favorite values of slots 1 to USER_GROSTA_MAX in ascending order.
			// Slot 0 is unused, and the 0xff start lets any smaller favorite take a slot.
			byte[]		fav_tmp = new byte[]{0xff, 0xff, 0xff, 0xff};

			// 自分
			param.m_id_list[0] = m_my_id;
			DOCMINIT_CS_RESULT.Entry[]			_entries = m_plugin_import.GetRaceInitOut().entries;
			int idCount = 1;
			for(int i=0;i<_entries.Length;i++)
			{
				// 自分は既に処理済み
				if (m_my_id == i)
				{
					continue;
				}


				// リプレイなら除外
				if ((DOCMParam.USER_TYPE)_entries[i].horse.userType != DOCMParam.USER_TYPE.USER_TYPE_RACE_USER)
				{
					continue;
				}
				_NetTask.RACEPLAYER_TYPE _raceusertype = (_NetTask.RACEPLAYER_TYPE)mGameCtx.m_raceInitData.mPlayerType[i];
				if ((_raceusertype & _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_MATCH) == _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_MATCH)
				{// 敵クラブなら除外
					continue;
				}
				// 自分以外の、友達の馬たち
				idCount = Mathf.Min(idCount+1, DOCMParam.USER_GROSTA_MAX+1); 
				// This is an insertion sort. The entry takes the first slot whose favorite is
				// larger, later slots shift right and the last one drops off. Example: slots
				// {5,9}, favorite 7: 7 takes slot 2 and 9 moves to slot 3.
				for(int j=1 ; j<DOCMParam.USER_GROSTA_MAX+1 ; j++)
				{
					if (_entries[i].horse.favorite < fav_tmp[j])
					{// 昇順をつくろう
						
						for(int k=DOCMParam.USER_GROSTA_MAX ; k>=j+1 ; k--)
						{// 最後の馬から順にずらしていく
							fav_tmp[k] = fav_tmp[k-1];
							param.m_id_list[k] = param.m_id_list[k-1];
						}
						fav_tmp[j] = _entries[i].horse.favorite;
						param.m_id_list[j] = i;
						break;
					}
				}
			}

			// ラストにクラブの馬を置いていく
			for(int i=0;i<_entries.Length;i++)
			{
				// 自分は既に処理済み
				if (m_my_id == i)
				{
					continue;
				}

				_NetTask.RACEPLAYER_TYPE _raceusertype = (_NetTask.RACEPLAYER_TYPE)mGameCtx.m_raceInitData.mPlayerType[i];
				// MATCH-flagged horses, which the friend loop skipped, are appended after the
				// sorted friends.
				if ((_raceusertype & _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_MATCH) == _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_MATCH)
				{// クラブの馬ならば、ラベル表示してもOK
					param.m_id_list[idCount] = i;
					++idCount;
				}
			}
			
			
			param.m_num = idCount;
		}
		
		// VS data replays start the name labels in non-replay mode.
		if( !GameContext.instance.isVsDataRaceReplay )
			m_horse_name_attr_comp.callStart(param, mGameCtx.mIsReplay);
		else
			m_horse_name_attr_comp.callStart(param, false);


		//---------------------------------------------------------
		//チュートリアル時のオブジェクトを取得
		if( m_is_tutorial == true ){
			//全体のローディング終わり
			LevelLoader.startWipeOut();
			
			//---------------------------------------------------------
			//チュートリアル
			GameStatic.TempStrBuilder.Length = 0;
			// The object name is built from a two-digit tutorial id, so id 3 gives
			// "TUTORIAL_03_1(Clone)".
			GameStatic.TempStrBuilder.AppendFormat("TUTORIAL_{0:00}_1(Clone)",mGameCtx.m_curr_tutorial_id);
			GameObject tutorial_obj = GameObject.Find( GameStatic.TempStrBuilder.ToString() );
			if( tutorial_obj ){
				m_tutorial_race_base_obj = tutorial_obj.GetComponent<TutorialRaceBase>();
				m_tutorial_race_base_obj.m_race_mode_ctrl_obj = this.gameObject;
				
				// Tutorial 2 gets the normal whip, chase and hold buttons, and every other
				// tutorial gets the assist whip.
				if( mGameCtx.m_curr_tutorial_id != 2 ){
					m_tutorial_race_base_obj.m_assist_whip_bt_obj = m_assist_whip_bt_obj;
					m_tutorial_race_base_obj.m_assist_whip_bt_copm = m_assist_whip_bt_copm;
				}
				else {
					m_tutorial_race_base_obj.m_whip_bt_comp = m_whip_bt_comp;
					m_tutorial_race_base_obj.m_chase_bt_comp = m_chase_bt_comp;
					m_tutorial_race_base_obj.m_hold_bt_comp = m_hold_bt_comp;
				}
				m_tutorial_race_base_obj.m_race_gauge_point_act_comp = m_race_gauge_point_act_comp;
			}
		}

		//--------------------------------
		RaceBeforeSetting before_setting_comp = RaceBeforeSetting.instance;
		m_is_auto_tutorial = false;
		// The auto tutorial flag is set for any auto tutorial number other than -1.
		if( RaceUtil.getRaceAutoTutorialNo() != -1 ){
			m_is_auto_tutorial = true;
		}
		m_race_scene_camera_comp.init();
		SetCamButton();

		// Rocket start disables the whips until raceUpdate enables them again at gate open, using
		// the same assist-first branch.
		if( RaceBeforeSetting.instance.m_rocket_start == true ){
				if(null != m_assist_whip_bt_copm){
					m_assist_whip_bt_copm.m_is_enable = false;
				}
				else if(null != m_whip_bt_comp){
					m_whip_bt_comp.m_is_enable = false;
					m_chase_bt_comp.m_is_enable = false;
					m_hold_bt_comp.m_is_enable = false;
				}
		}
		// Rain particles sit under the race camera as the child "rain" and are hidden for any
		// weather other than rainy.
		m_rain_comp = m_race_scene_camera_comp.m_race_camera_comp.transform.Find("rain").gameObject.GetComponent<ParticleSystem>();
		//天候
		DOCMParam.WEATHER weather_type = (DOCMParam.WEATHER)m_plugin_import.GetRaceInitOut().weather;
		if (weather_type != DOCMParam.WEATHER.WEATHER_RAINY)
		{// 晴れなら雨を非表示に
			m_rain_comp.gameObject.SetActive(false);
		}
		if (mGameCtx.isAutoRace && !mGameCtx.isAutoRaceReplay)
		{
			// Auto races that are not replays replace RS_INIT with RS_AUTORACE.
			m_rs_state.Set(RACE_STATE.RS_AUTORACE);
		}

		GameContext.GC();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Input updates only in states ordered before RS_FINAL_RESULTLIST, which depends on the
		// RACE_STATE ordering.
		if( getRSState() < RACE_STATE.RS_FINAL_RESULTLIST )
		{
			m_input_mng_comp.callUpdate();
			//リプレイチェイス
			if( mGameCtx.mRaceReplayDataID != 0 ) {
				// During a replay, horse_00's opr value of 1, 2 or 3 activates whip, chase or
				// hold, which needs m_whip_bt_comp, m_chase_bt_comp and m_hold_bt_comp to be set.
				switch( m_plugin_import.mProcOut.horse_00.opr ) {
					case 1 :
						m_whip_bt_comp.setActive();
						break;
					case 2 :
						m_chase_bt_comp.setActive();
						break;
					case 3 :
						m_hold_bt_comp.setActive();
						break;
					default :
						//何もしない
						break;
				}
			}
		}

		//レース中にフォトリプレイ中かを判定してSCENEを変更する
		if(isPhotoReplayNow)
		{
			// Photo replay forces the photo replay scene before camera control reads m_scene, and
			// m_scene is not switched back here.
			m_scene = RaceSceneCamera.SCENE.SCENE_PHOTOREPLAY;
		}
		m_input_mng_comp.ctrlCamera( m_scene );
		

		//---------------------------------------------------------
		//P2Pならレースを進行とは別にラグ度調整
		if( m_is_p2p == true ){
			// Lag adjustment runs every frame in P2P, ahead of m_rs_state.Proc().
			LagIngegatorUpdate();
		}

		//---------------------------------------------------------
		//レースの状態更新(ここでメインの処理を行う)
		m_rs_state.Proc();
		
		
		//---------------------------------------------------------
		//接続チェック(p2p時)
		if( m_network_state_sync_comp ){
			// The network sync runs after state processing and only when a NetworkStateSync was
			// found in Start.
			m_network_state_sync_comp.callUpdate();
		}
	}

	/**
* @brief レース状態取得
*/
	public RaceModeCtrl.RACE_STATE	getRSState()
	{
		return m_rs_state.Get();
	}
	
	/**
* @brief レース状態設定
*/
	public	void	setRSState( RaceModeCtrl.RACE_STATE state )
	{
		m_rs_state.Set( state );
	}

	// start gate open
	private void startGateOpen()
	{
		// 起立台演出を既存のままにする
		mRaceBeforeSetting.RaceSEManager.play(RaceSEAudioManager.SE.GateOpen);
		// Every direct child of the start gate must have an Animation component.
		foreach( Transform child in m_start_gate_obj.transform ){
			child.GetComponent<Animation>().Play();
		}
	}
	
	// スタート
	private void raceIntroBGMCtrl( bool isPlay )
	{
		// BGM.Num means nothing was chosen, and the allowance grade leaves it unset, so no intro
		// BGM plays unless the category sets one. The category overrides the grade, so a G1 league
		// race plays Paddock.
		RaceBGMAudioManager.BGM bgmType = RaceBGMAudioManager.BGM.Num;

		switch( mGameCtx.mCurrRaceProgram.mRaceGrade ){
		case DOCMParam.GRADE.RACE_GRADE_G1: bgmType = RaceBGMAudioManager.BGM.BabashiraG1;break;
		case DOCMParam.GRADE.RACE_GRADE_OPEN: case DOCMParam.GRADE.RACE_GRADE_G2: bgmType = RaceBGMAudioManager.BGM.BabashiraHeavy;break;
		case DOCMParam.GRADE.RACE_GRADE_WORLDRACE: case DOCMParam.GRADE.RACE_GRADE_G3: bgmType = RaceBGMAudioManager.BGM.BabashiraOpen;break;
		case DOCMParam.GRADE.RACE_GRADE_OPEN_SP: case DOCMParam.GRADE.RACE_GRADE_MAIDEN: bgmType = RaceBGMAudioManager.BGM.BabashiraKusa;break;
		case DOCMParam.GRADE.RACE_GRADE_ALLOWANCE: break;
		}
		_NetTask.RaceCategory category = (_NetTask.RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory;
		switch( category ) {
			case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_01 :
			case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_02 :
			case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_03 :
			case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_04 :
				bgmType = RaceBGMAudioManager.BGM.BabashiraEvent;
				break;
			case _NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_GROW :
			case _NetTask.RaceCategory.RACE_CATEGORY_P2P_LEAGUE :
			case _NetTask.RaceCategory.RACE_CATEGORY_OWNER_PROMOTE :
			case _NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_RANK :
				bgmType = RaceBGMAudioManager.BGM.Paddock;
				break;
			default :
				break;
		}

		if( bgmType != RaceBGMAudioManager.BGM.Num )
		{
			if( isPlay )
			{
				mRaceBeforeSetting.RaceBGMManager.play(bgmType);
			}
			else
			{
				mRaceBeforeSetting.RaceBGMManager.startFadeOut(bgmType);
			}
		}
	}
	private void fanfareSeStart()
	{
		// The default is KantoIppan. The category overrides the grade, so event races use
		// EventFanf01 and the three P2P categories plus owner promote use KansaiG1, whatever the
		// grade.
		RaceBGMAudioManager.BGM bgm = RaceBGMAudioManager.BGM.KantoIppan;
		switch( mGameCtx.mCurrRaceProgram.mRaceGrade ){
		case DOCMParam.GRADE.RACE_GRADE_G1: bgm = RaceBGMAudioManager.BGM.KantoG1;break;
		case DOCMParam.GRADE.RACE_GRADE_OPEN: case DOCMParam.GRADE.RACE_GRADE_G2: bgm = RaceBGMAudioManager.BGM.KantoHeavy;break;
		case DOCMParam.GRADE.RACE_GRADE_WORLDRACE: bgm = RaceBGMAudioManager.BGM.KantoSP;break;
		case DOCMParam.GRADE.RACE_GRADE_G3: case DOCMParam.GRADE.RACE_GRADE_OPEN_SP: case DOCMParam.GRADE.RACE_GRADE_MAIDEN: case DOCMParam.GRADE.RACE_GRADE_ALLOWANCE: bgm = RaceBGMAudioManager.BGM.KantoIppan;break;
		}
		_NetTask.RaceCategory category = (_NetTask.RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory;
		switch( category ) {
			case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_01 :
			case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_02 :
			case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_03 :
			case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_04 :
				bgm = RaceBGMAudioManager.BGM.EventFanf01;
				break;
			case _NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_GROW :
			case _NetTask.RaceCategory.RACE_CATEGORY_P2P_LEAGUE :
			case _NetTask.RaceCategory.RACE_CATEGORY_OWNER_PROMOTE :
			case _NetTask.RaceCategory.RACE_CATEGORY_P2P_WORLD_RANK :
				bgm = RaceBGMAudioManager.BGM.KansaiG1;
				break;
			default :
				break;
		}
		mRaceBeforeSetting.RaceBGMManager.play(bgm);
	}
	private void winingRunSeStart( uint rank )
	{
		//馬のラストラン演出はBGMはこっち、SEはCS側が
		RaceBGMAudioManager.BGM bgm = RaceBGMAudioManager.BGM.Lose;
		// Non-winning ranks play Lose. Winners pick by grade, where the allowance grade also stays
		// at Lose, and then event categories switch to WinEvent. Cheers AISAC is turned on either
		// way.
		if( RaceUtil.isWinnerAction( (int)rank ) ){
			switch( mGameCtx.mCurrRaceProgram.mRaceGrade ){
			case DOCMParam.GRADE.RACE_GRADE_G1: bgm = RaceBGMAudioManager.BGM.WinG1;break;
			case DOCMParam.GRADE.RACE_GRADE_OPEN: case DOCMParam.GRADE.RACE_GRADE_G2: bgm = RaceBGMAudioManager.BGM.WinHeavy;break;
			case DOCMParam.GRADE.RACE_GRADE_WORLDRACE: bgm = RaceBGMAudioManager.BGM.WinSP;break;
			case DOCMParam.GRADE.RACE_GRADE_G3: case DOCMParam.GRADE.RACE_GRADE_OPEN_SP: case DOCMParam.GRADE.RACE_GRADE_MAIDEN: bgm = RaceBGMAudioManager.BGM.WinIppan;break;
			case DOCMParam.GRADE.RACE_GRADE_ALLOWANCE: break;
			}
			_NetTask.RaceCategory category = (_NetTask.RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory;
			switch( category ) {
				case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_01 :
				case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_02 :
				case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_03 :
				case _NetTask.RaceCategory.RACE_CATEGORY_EVENT_04 :
					bgm = RaceBGMAudioManager.BGM.WinEvent;
					break;
				default :
					//何もしない
					break;
			}
		}
		mRaceBeforeSetting.RaceBGMManager.play(bgm);
		cheersAisacCtrl(true,true);
	}
	
	
	public void RS_INIT_Init()
	{
		// Hides the race GUI and flags the gauge for initialisation, then picks the next state.
		// Tutorials go to RS_TUTORIAL_WAIT_1; otherwise club match takes priority over world rank,
		// and the fallback is RS_RACE_TARGET.
		m_gui_obj.SetActive( false );
		
		//2016-10-27 新規追加　マイケース初期化
		m_race_gauge_point_act_comp.raceMainInitFlag = true;
		
		if( m_is_tutorial == true ){
			m_rs_state.Set( RACE_STATE.RS_TUTORIAL_WAIT_1 );
		}
		else {

			//--------------------------------------
			//レース開始演出SEのフェードはOPため
			m_matchTimer = 30.0f;//初期待機時間
			if( mGameCtx.mIsClubMatch == true ) {
				m_rs_state.Set( RACE_STATE.RS_CLUBMATH_TILE );
			}
			else {
				if( mGameCtx.mIsWorldRankMatch == true ) {
					m_rs_state.Set( RACE_STATE.RS_OWNER_PROMOTE );
				}
				else {
					m_rs_state.Set( RACE_STATE.RS_RACE_TARGET );
				}
			}
			// Only the P2P master client builds this log line: category, the room name for league
			// races, the unique race number, and each player's UserID and ClubID as pairs such as
			// "(uID:12,cID:3)".
			if( m_is_p2p == true && PhotonNetwork.isMasterClient == true ) {
				//------------------------------------
				//Debug　レース情報のログ
				string send_str = "maching_info;";
				send_str += "race_category:" + mGameCtx.mCurrRaceInfomation.mCategory;
				_NetTask.RaceCategory category = (_NetTask.RaceCategory)mGameCtx.mCurrRaceInfomation.mCategory;
				switch( category ) {
					case _NetTask.RaceCategory.RACE_CATEGORY_P2P_LEAGUE :
						send_str += ",room_name:" + PhotonNetwork.room.name;
						break;
					default :
						break;
				}
				send_str += ",race_unipue_id:" + mGameCtx.m_raceInitData.mUniqueRaceNumber;
				send_str += ",user_info:";
				foreach(PhotonPlayer client_data in PhotonNetwork.playerList) {
					// A non-numeric UserID or ClubID property throws here.
					uint client_user_id = uint.Parse(client_data.customProperties["UserID"].ToString());
					uint client_user_club_id = uint.Parse(client_data.customProperties["ClubID"].ToString());
					send_str += "(uID:" + client_user_id + ",cID:" + client_user_club_id + ")";
				}
				DebugLog.Log( send_str, true );
			}
		}
	}

}
