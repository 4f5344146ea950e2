/*
 * Steps the race simulation in the native plugin and keeps horse state in step between players.
 * Each callUpdate compares the expected frame from VFRCalc with the local frame count and advances
 * the plugin one frame per step, using buffered inputs: a per-entry list when offline, per-entry
 * queues in p2p. It then calls RaceProc. On a p2p client that is not the master, horse states
 * serialized by the master arrive through OnPhotonSerializeView. They are turned into per-frame
 * velocities and correction offsets and blended into the plugin's horse records on each update.
 * After each update the code records goal order, the leader's remaining-distance ratio that limits
 * how far a client may advance, and a one-time photo-finish snapshot that AllHorseOneFramePlay
 * plays back later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class InputMng : Photon.MonoBehaviour {
	public RaceSceneCamera    m_race_scene_camera_comp;

	//非PHOTON時の処理
	private int m_frame_cnt;
	/// <summary>
	/// callUpdate returns at once until startUpdate sets this and supplies the horses.
	/// </summary>
	private bool m_is_start_update;
	
	// ログ
	private readonly string INPUT_LOG_FILE_NAME = "inputLog";

	/// <summary>
	/// Gives the expected frame number and the start time. It is built in Start with the config's
	/// local-time flag and reset by startUpdate.
	/// </summary>
	private VFRCalc m_vfr_calc;
	/// <summary>
	/// Selects p2pRaceProc over the list-based raceProc, and turns on frame-jump capping and
	/// client-side sync in callUpdate.
	/// </summary>
	private bool m_is_p2p;

	// 
	private HorseMove[] m_horses;

	// プラグインインポートインスタンス
	PluginImport m_plugin_import;

	// Game Context
	GameContext mGameCtx;

	// for Reproduct
	public struct SnapShotHorse{
		public float x;
		public float y;
		public float z;
		public float ry;
		public string horseAnimName;
		public float horseAnimTime;
		public string jockyAnimName;
		public float jockyAnimTime;
	}
	/// <summary>
	/// Holds at most one snapshot per race, because isSnapshotSetEnd blocks further captures;
	/// AllHorseOneFramePlay reads it by index.
	/// </summary>
	private List<SnapShotHorse[]> m_snapshot_horse_list  = new List<SnapShotHorse[]>();
	/// <summary>
	/// Largest run_dis gap between the leader and the next horse that still triggers a snapshot. A
	/// non-zero config value replaces it.
	/// </summary>
	private float mPhotoReplayThreshold = 0.5f;


	//netRace.csv的なconfig
	#region config
	private int configJumpFrameLimit = 3;
	/// <summary>
	/// On a client, expectFrame is capped at m_sync_cnt + configExpectFrameBase +
	/// (int)(configExpectFrameLimit * raceRemainRatio). With base 3, limit 7 and ratio 0.5 this is
	/// 3 + (int)3.5 = 6 frames past the last sync.
	/// </summary>
	private int configExpectFrameLimit = 7;
	private int configExpectFrameBase = 3;
	/// <summary>
	/// Position corrections shorter than this are applied at once in recvSyncParameters. Longer
	/// ones are bled in over several frames by calcInterporationOnFrame.
	/// </summary>
	private float configReplacePosMagnitude = 80.0f;
	/// <summary>
	/// Share of the remaining correction applied per interpolation call. At 0.05, a 10-unit offset
	/// moves 0.5 and leaves 9.5.
	/// </summary>
	private float configInterporationRate = 0.05f;

	/// <summary>
	/// When positive, only every Nth received packet is processed. At -1 no packet is skipped.
	/// </summary>
	[SerializeField]
	private static readonly int FORCE_LAG_LEVEL = -1;
	[SerializeField]
	private static readonly int PHOTON_TIME_INTERVAL = -1;
	#endregion

	//強制ラグ計測用.本来不要
	#region LagCoeck
	private int m_LagSlotNum = 20;
	/// <summary>
	/// Time.time of each processed receive, trimmed by AddLocalTime; CheckComeData averages the
	/// gaps between entries.
	/// </summary>
	private List<float> m_SyncTimeList = new List<float>();
	float m_LagCheckAvgTime = 0f;
	#endregion

	//マルチ用パラメータ
	#region Multi
	// 最後に受け取ったフレーム
	private int m_last_recv_frame;
	// 最後に受け取ったフレーム目の座標
	private Vector3[] m_last_recv_pos = new Vector3[22];
	// もともとの座標位置
	private Vector3[] m_curr_pos = new Vector3[22];
	/// <summary>
	/// Per-frame position velocity taken from the last two packets, used to extrapolate between
	/// receives.
	/// </summary>
	private Vector3[] m_vel = new Vector3[22];
	private Vector3[] m_last_vel = new Vector3[22];
	private Vector3[] m_next_vel = new Vector3[22];
	// 差分座標位置
	private Vector3[] m_diff_pos = new Vector3[22];

	// 進んだ距離
	private float[] m_last_run_dis = new float[22];
	private float[] m_last_now_dis = new float[22];
	private float[] m_last_rem_dis = new float[22];
	/// <summary>
	/// Per-frame rates of the three distance values, derived the same way as m_vel.
	/// </summary>
	private float[] m_run_dis_vel = new float[22];
	private float[] m_now_dis_vel = new float[22];
	private float[] m_rem_dis_vel = new float[22];
	// 差分進んだ距離
	private float[] m_diff_run_dis = new float[22];
	/// <summary>
	/// Distance corrections still to be applied; unlike positions, these are never snapped in one
	/// go.
	/// </summary>
	private float[] m_diff_now_dis = new float[22];
	private float[] m_diff_rem_dis = new float[22];


	public int GoalHorseCount { get; private set; }
	/// <summary>
	/// Horse indices in finishing order, -1 where no horse has finished yet; mHorseGoaled stops a
	/// horse being recorded twice.
	/// </summary>
	private int[] goalOrder = new int[16];
	public int[] GoalHorseIndex { get { return goalOrder; } }
	private bool[] mHorseGoaled = new bool[16];


	/// <summary>
	/// Frame reached by the latest update. The writer sends only when this differs from
	/// m_last_send_frame, so each frame goes out once.
	/// </summary>
	private int m_last_calc_frame;
	private int m_last_send_frame;
	public int syncFrameCnt {get; protected set;}
	private int syncCount = 0;
	/// <summary>
	/// On a client, reset to the received frame on each packet and incremented per update; it
	/// limits how far expectFrame may run ahead.
	/// </summary>
	private int m_sync_cnt;
	/// <summary>
	/// Set after the one-time copy of plugin state into m_sync_horse on the first client update.
	/// </summary>
	private bool once;

	/// <summary>
	/// Target state for all 22 plugin indices. On a client it is written into the plugin every
	/// update.
	/// </summary>
	private HorsePos[] m_sync_horse = new HorsePos[22];

	private double prevT = 0;
	private float calcT = 0f;
	/// <summary>
	/// Frame of the previous interpolation call, used to count the frames that have passed since.
	/// </summary>
	private int mLastFrame = 0;
	public float m_interpolation_rate = 0.05f;

	private bool photoReplayEnable = false;
	private bool isPhotoReplayExec = false;
	private bool isSnapshotSetEnd = false;
	//進んだ距離を取得
	private float m_firstHorseRemdis = 0.0f;

	//レース残り割合
	private float raceRemainRatio = 1.0f;
	#endregion


	//InputSyncをやめた後に残ったもの。
	Dictionary<int, List<InputInfo>> m_input_list_table = new Dictionary<int, List<InputInfo>>();
	/// <summary>
	/// p2p input queues indexed directly by entry ID, so IDs must be 0..15. A slot is null until
	/// its first enqueue or after removeInput.
	/// </summary>
	Queue<InputInfo>[] m_input_queue = new Queue<InputInfo>[16];

	private long updateCount;
    private void Start() {
		m_plugin_import = PluginImport.instance;
		mGameCtx = GameContext.instance;
		NetRaceConfig cfg = mGameCtx.mNetRaceConfig;
		// Each setting replaces its default only when the config value is non-zero, so zero means
		// keep the default.
		if (cfg.mJumpFrameLimit!=0) configJumpFrameLimit = cfg.mJumpFrameLimit;
		if (cfg.mExpectFrameLimit!=0) configExpectFrameLimit = cfg.mExpectFrameLimit;
		if (cfg.mExpectFrameBase!=0) configExpectFrameBase = cfg.mExpectFrameBase;
		m_vfr_calc = new VFRCalc(cfg.mUseLocalTime);
		Debug.Log(string.Concat(
			"jumpFrame=",configJumpFrameLimit,
			"\nexpectFrameLimit=",configExpectFrameLimit,
			"\nexpectFrameBase=",configExpectFrameBase,
			"\nuseLocalTime=",cfg.mUseLocalTime?"YES":"NO"
		));
		if (cfg.mReplacePosMagnitude!=0f) configReplacePosMagnitude = cfg.mReplacePosMagnitude;
		if (cfg.mInterporationRate!=0f) configInterporationRate = cfg.mInterporationRate;
		Debug.Log(string.Concat(
			"replacePosMagnitude=", configReplacePosMagnitude,
			", interporationRate=", configInterporationRate
		));
		if (mGameCtx.m_is_p2p) {
			// Options 1..3 are cast straight to ViewSynchronization; 0 or anything above 3 falls
			// back to UnreliableOnChange.
			if (cfg.mPhotonNetRaceObservedOption!=0 && cfg.mPhotonNetRaceObservedOption<=3) {
				// config 指定記録方法
				photonView.synchronization = (ViewSynchronization)cfg.mPhotonNetRaceObservedOption;
			}else{
				// default 記録方法
				photonView.synchronization = ViewSynchronization.UnreliableOnChange;
			}
			DebugLog.Log(string.Concat(
				"photon_server_settings;user_id:", mGameCtx.mUserData.mUserID,
				",protocol:", PhotonNetwork.PhotonServerSettings.Protocol,
				",net_race_observed_option:", photonView.synchronization
			), true);

		}
		if (cfg.mPhotoReplayThreshold != 0f){
			mPhotoReplayThreshold = cfg.mPhotoReplayThreshold;
		}

		for (int i = 0 ; i < 22; ++i){
			m_sync_horse[i] = new HorsePos();
		}
		for (int i = 0 ; i < 16 ; ++i){
			goalOrder[i] = -1;
		}
		GoalHorseCount = 0;
		m_LagSlotNum=cfg.mLagSlotNum;
	}

	public void setP2P(bool is_p2p) {
		m_is_p2p = is_p2p;
	}
	public void setPhotoPlayEnable(bool _photoReplayEnable) {
		photoReplayEnable = _photoReplayEnable;
	}

	/// <summary>
	/// Must run before callUpdate does any work. m_horses[i] is later treated as plugin horse i for
	/// indices 0..15.
	/// </summary>
	public void startUpdate(HorseMove[] horses) {
		m_is_start_update = true;
		m_horses = horses;
		m_vfr_calc.init();
	}
	
	/// <summary>
	/// Orders inputs by frame: -1 earlier, 0 same, 1 later.
	/// </summary>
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

	/// <summary>
	/// Appends to the entry's list and creates it on first use. InputSync adds frames in increasing
	/// order, so the list stays ordered.
	/// </summary>
	public void setInput(InputInfo info, int entryID){
		if (!m_input_list_table.ContainsKey(entryID)){
			List<InputInfo> info_list = new List<InputInfo>();
			m_input_list_table.Add(entryID, info_list);
		}
		List<InputInfo> info_list_disptable = m_input_list_table[entryID];
		// サイズが1だけなので Sort しない
		info_list_disptable.Add(info);
	}
	
	/// <summary>
	/// Offline step. It succeeds only when the table holds exactly one entry whose head input is
	/// for m_frame_cnt. The horses then consume their inputs, and the plugin prepares the next
	/// frame unless the race has ended. A false result makes callUpdate roll the frame counter
	/// back.
	/// </summary>
	private bool raceProc() {
		if (m_is_p2p) {
			return p2pRaceProc();
		}
		bool isAllEntry = true;
		bool isCountup = true;
		foreach(KeyValuePair<int, List<InputInfo>> item in m_input_list_table){
			List<InputInfo> info_list = item.Value;
			if (info_list.Count == 0){
				isCountup = false;
				isAllEntry = false;
				break;
			}
			//frame = 0は削除
			if (info_list[0].frame == 0){
				info_list.RemoveAt(0);
				isCountup = false;
				isAllEntry = false;
				continue;
			}
			// If the head input is ahead, for example frame 6 while m_frame_cnt is 5, isAllEntry
			// fails and the frame rolls back to 4 to wait.
			bool isOk = (info_list[0].frame == m_frame_cnt);
			isAllEntry &= isOk;
			if (!isOk){
				if (info_list[0].frame < m_frame_cnt){
					//サーバーより進んでいる
					isCountup = false;
				}
			}
		}
		if (m_input_list_table.Count < 1){
			isAllEntry = false;
			isCountup = false;
		}
		if (isAllEntry && isCountup){
			if (m_input_list_table.Count != 1){
				isCountup = false;
			}
			if (m_input_list_table.Count > 1){
				isCountup = false;
			}
			

			//全馬エントリしている場合
			if (isCountup){
				// A horse whose entry ID has no list gets no new input this frame; only the head
				// input of a list is consumed.
				foreach (HorseMove horse in m_horses){
					if (m_input_list_table.ContainsKey(horse.getEntryID())){
						List<InputInfo> info_list = m_input_list_table[horse.getEntryID()];
						if (info_list.Count == 0){
							isCountup = false;
							break;
						}
						horse.setBeforeCalc(info_list[0].input);
						info_list.RemoveAt(0);
					}
				}
				//次フレームの準備
				if (!m_plugin_import.RaceIsEnd()){
					m_plugin_import.RaceProcNext();
				}
			}
		}
		return isCountup;
	}
	
    /// <summary>
    /// Called once per rendered frame after startUpdate; the steps below depend on the p2p role.
    /// </summary>
    public void callUpdate() {
		if (!m_is_start_update) {
			return;
		}
		
		int adv_frame = 0;
		int expectFrame = m_vfr_calc.getExpectFrame();
		int horseExpectFrame = expectFrame;
		// A client may run only a limited number of frames past the last received sync, and never
		// past VFRCalc's own expected frame.
		if (m_is_p2p && !PhotonNetwork.isMasterClient && m_sync_cnt < expectFrame) {
			if (raceRemainRatio == 0) {
				// A ratio of 0 happens when no leader could be found, for example once any horse
				// has finished, so a flat 10-frame lead is allowed.
				expectFrame = m_sync_cnt + 10;
			}else{
				expectFrame = m_sync_cnt + configExpectFrameBase + (int)(configExpectFrameLimit * raceRemainRatio);
			}
			expectFrame = Mathf.Min(expectFrame, horseExpectFrame);
		}
		
		// Nothing is done when the expected frame is not ahead of the local count.
		adv_frame = expectFrame - m_frame_cnt;
		if (adv_frame <= 0){
			return;
		}
		if (m_is_p2p) {
			//1フレームが 8(17fps), 10(20fps) などになるときはカット
			if (adv_frame > configJumpFrameLimit) {
				adv_frame = configJumpFrameLimit;
			}
		}


		// リプレイ系　フレームの数え方がちょっと違います
		for (int i = 0 ; i < adv_frame ; i++){
			m_frame_cnt++;
			bool isCountup = raceProc();
			if (!isCountup){
				m_frame_cnt--;
			}
		}
		// RaceProc runs once per update, whatever number of steps were taken.
		m_plugin_import.RaceProc();
		m_last_calc_frame = m_frame_cnt;
		if (m_is_p2p && !PhotonNetwork.isMasterClient) {
			if (!once){
				//なんらかの原因で、Startの時点では、オーナーの値が正しく得られないので
				//ここでオーナーのデータにスナップする
				for (int i=0; i<22; ++i){
					var horse = m_plugin_import.GetRaceHorse(i);
					m_sync_horse[i].ry = horse.ry;
					m_sync_horse[i].stamina = horse.stamina;
					m_sync_horse[i].run_dis = horse.run_dis;
					m_sync_horse[i].now_dis = horse.now_dis;
					m_sync_horse[i].rem_dis = horse.rem_dis;
					m_last_run_dis[i] = horse.run_dis;
					m_last_now_dis[i] = horse.now_dis;
					m_last_rem_dis[i] = horse.rem_dis;

					m_sync_horse[i].rocket_start = horse.rocket_start;
					m_sync_horse[i].motion = horse.motion;
					m_sync_horse[i].tactics_area = horse.tactics_area;
				}
				once = true;
			}

			// Seconds since the race start on the Photon clock.
			calcT = (float)(PhotonNetwork.time - m_vfr_calc.getStartTime());

			// Advances the interpolated targets by the frames simulated since the previous call,
			// then overwrites the plugin's values with them.
			calcInterporationOnFrame(m_last_calc_frame);
			for (int i=0; i<16; ++i) {
				var horse = m_plugin_import.GetRaceHorse(i);
				var sync = m_sync_horse[i];
				horse.x = sync.x;
				horse.y = sync.y;
				horse.z = sync.z;
				horse.ry = sync.ry;
				horse.stamina = sync.stamina;
				horse.run_dis = sync.run_dis;
				horse.now_dis = sync.now_dis;
				horse.rem_dis = sync.rem_dis;
				horse.rocket_start = sync.rocket_start;
				horse.motion = sync.motion;
				horse.tactics_area = sync.tactics_area;

				horse.now_line = sync.now_line;
				//残り距離で判定
				horse.goal_flg = horse.rem_dis > 0f ? 0 : 1;
				m_plugin_import.SetRaceHorse(i, horse);
			}
			for (int i=16; i<22; ++i) {
				var horse = m_plugin_import.GetRaceHorse(i);
				var sync = m_sync_horse[i];
				horse.x = sync.x;
				horse.y = sync.y;
				horse.z = sync.z;
				// 障害馬はスタミナ無し
				horse.rem_dis = sync.rem_dis;
				//残り距離で判定
				horse.goal_flg = horse.rem_dis > 0f ? 0 : 1;
				m_plugin_import.SetRaceHorse(i, horse);
			}
			// Counts simulated updates since the last packet. It is reset to the received frame on
			// each receive.
			++m_sync_cnt;
		}

		//先頭馬の残距離算出
		float firstHorseRunDis = 0.0f;
		float firstRunDis = 0.0f;
		float raceRange = 1.0f;
		//2着との差算出
		float maxDistance = 0f;
		// Leader tracking runs only while no horse had finished before this update.
		int goalCountAtFrameStart = GoalHorseCount;
		//着順決定
		for (int i=0; i<16; ++i) {
			if (mHorseGoaled[i]) continue;

			PluginImport.RaceProcOut.Horse horse = m_plugin_import.GetRaceHorse(i);
			//２着馬の残り距離の算出が終わったら、着順を詰めにはいる
			if (goalCountAtFrameStart == 0) {
				// firstRunDis ends as the largest run_dis and maxDistance as the next largest. For
				// run_dis 100, 98, 99: the first becomes the leader, 98 goes into maxDistance,
				// then 99 replaces it.
				if (firstRunDis < horse.run_dis) {
					maxDistance = firstRunDis;
					raceRange = horse.rem_dis;
					firstRunDis = horse.run_dis;
					firstHorseRunDis = horse.run_dis + horse.rem_dis;
					} else if (maxDistance < horse.run_dis) {
						maxDistance = horse.run_dis;
					}
			}

			// A horse finishes when rem_dis is 0 or below. Horses finishing in the same update are
			// ordered by index.
			if (horse.rem_dis > 0.0f) continue;

			mHorseGoaled[i] = true;
			goalOrder[GoalHorseCount++] = i;
		}
		//先頭とのレース範囲設定
		if (firstHorseRunDis <= 0.0f) {
			raceRemainRatio = 0.0f;
		}else{
			raceRemainRatio = raceRange / firstHorseRunDis;
		}

		//移動完了コール
		foreach(HorseMove horse in m_horses) {
			horse.updateTrans(m_race_scene_camera_comp.getCameraPos(), true);
		}
		//レース残り割合
		if (firstHorseRunDis <= 0.0f) {
			raceRemainRatio = 0.0f;
		}else{
			raceRemainRatio = raceRange / firstHorseRunDis;
		}

		//updateTrans後に行う。
		//フォトリプレイ(全馬の位置情報を取得)
		if (photoReplayEnable && !isSnapshotSetEnd && raceRange <= 0.0f ) {
			float maxHorseRange = firstRunDis - maxDistance;
			// For a leader at 100 and the next horse at 99.7, the gap is 0.3, which is within the
			// default 0.5, so a snapshot is taken.
			if (maxHorseRange <= mPhotoReplayThreshold) {
				// Keeps the leader's overshoot past the goal, 0 or negative, which
				// AllHorseOneFramePlay uses to shift positions.
				m_firstHorseRemdis = raceRange;

				//リプレイ情報を保存する
				SnapShotHorse[] snapshotHorse = new SnapShotHorse[16];
				for (int i = 0 ; i < 16 ; ++i){
					var horse = m_plugin_import.GetRaceHorse(i);
					var hm = m_horses[i];
					snapshotHorse[i].x = horse.x;
					snapshotHorse[i].y = horse.y;
					snapshotHorse[i].z = horse.z;
					snapshotHorse[i].ry = horse.ry;
					snapshotHorse[i].horseAnimName = hm.GetHorseAnimationState().name;
					snapshotHorse[i].horseAnimTime = hm.GetHorseAnimationState().time;
					snapshotHorse[i].jockyAnimName = hm.GetJockyAnimationState().name;
					snapshotHorse[i].jockyAnimTime = hm.GetJockyAnimationState().time;
				}
				m_snapshot_horse_list.Add(snapshotHorse);
				isPhotoReplayExec = true;
			} else {
				isPhotoReplayExec = false;
			}
			isSnapshotSetEnd = true;
		}

		CheckComeData();

    }
	
	/// <summary>
	/// AllHorseOneFramePlay
	/// </summary>
	/// <returns>
	/// true:完了 false:継続
	/// </returns>
	public bool AllHorseOneFramePlay(int snapShotNum, bool roundTypeFlag) {
		int count=0;
		bool allDone=false;
		SnapShotHorse[] snapshot = m_snapshot_horse_list[snapShotNum];
		for (int i = 0 ; i < 16 ; ++i){
			var horse = m_plugin_import.GetRaceHorse(i);
			var snapshotH = snapshot[i];
			float  firstHorseRemDis = -m_firstHorseRemdis;
			float crewPos = 20 + firstHorseRemDis;	//クルーが出る場所の設定
			
			if(roundTypeFlag){
				//逆周りの場合は全馬を逆に行かせたいので逆周りフロア幅+先発馬リプレイ再生中に走行した距離が必要
				snapshotH.x = snapshotH.x - (crewPos + 0.6f);
			}else{
				//通常の周りの場合、馬の出現位置-先頭馬がゴールする前にまで走行した距離分後ろにぬけけば良い
				snapshotH.x = snapshotH.x + (crewPos);
			}
			horse.x = snapshotH.x;
			horse.y = snapshotH.y;
			horse.z = snapshotH.z;
			horse.ry = snapshotH.ry;

			m_plugin_import.SetRaceHorse(i, horse);

			HorseMove hm = m_horses[i];
			hm.updateTrans(m_race_scene_camera_comp.getCameraPos(), false);

			bool moveCompleteFlag = hm.OneFramePlay(snapshotH.horseAnimName, snapshotH.horseAnimTime, snapshotH.jockyAnimName, snapshotH.jockyAnimTime);

			if (moveCompleteFlag) {
				count++;
			}
		}

		allDone=(count == m_horses.Length);
		if(allDone){
			foreach ( HorseMove hm in m_horses) {
				hm.ResetMoveCompFlag();
			}
		}

		return allDone;
	}

	public RaceSceneCamera.MODE getCameraMode() {
		return m_race_scene_camera_comp.getMode();
	}

	public void ctrlCamera( RaceSceneCamera.SCENE scene){
		m_race_scene_camera_comp.ctrlCamera( scene );
	}

	public int getExpectFrameCnt() {
		return m_vfr_calc.getExpectFrame();
	}

	//フォトプレイ
	public List<SnapShotHorse[]> GetSnapshotHorseList() {
		return m_snapshot_horse_list;
	}
	// 先頭馬にあと何m残っているか
	public float GetFirstHorseRemDis() {
		return m_firstHorseRemdis;
	}

	public void SetFirstHorseRemDis(float firstHorseRemdis) {
		m_firstHorseRemdis = firstHorseRemdis;
	}

	public bool GetPhotoReplayExec() {
		return isPhotoReplayExec;
	}

	public void SetPhotoReplayExec(bool _isPhotoReplayExec) {
		isPhotoReplayExec = _isPhotoReplayExec;
	}

	/// <summary>
	/// Queues a p2p input for an entry and creates the queue on first use.
	/// </summary>
	public void enqueue(InputInfo info, int entryID){
		if (m_input_queue[entryID] == null){
			m_input_queue[entryID] = new Queue<InputInfo>();
		}
		m_input_queue[entryID].Enqueue(info);
	}
	/// <summary>
	/// After removal, that entry's horse runs with IT_NONE on every frame.
	/// </summary>
	public void removeInput(int entryID){
		m_input_queue[entryID] = null;
	}
	/// <summary>
	/// Each horse takes at most one queued input, otherwise IT_NONE. The stored frame number is not
	/// checked, and the step always succeeds.
	/// </summary>
	private bool p2pRaceProc() {
		foreach(HorseMove horse in m_horses){
			Queue<InputInfo> queue = m_input_queue[horse.getEntryID()];
			InputInfo info;
			info.input = INPUT_TYPE.IT_NONE;
			info.frame = m_frame_cnt;
			if (queue != null && queue.Count > 0){
				info = queue.Dequeue();
			}
				
			horse.setBeforeCalc(info.input);
		}
		m_plugin_import.RaceProcNext();
		return true;
	}

	private float m_last_inter;

	/// <summary>
	/// The writer sends the frame number, 12 values for each of horses 0..15 and 4 for each of
	/// horses 16..21. recvSyncParameters must read them in exactly this order and these types. ry
	/// and stamina are packed into shorts by HalfHelper.
	/// </summary>
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			if (m_last_send_frame != m_last_calc_frame) {
				m_last_send_frame = m_last_calc_frame;

				//-----通常送信----------------
				stream.SendNext(m_last_send_frame);
				// 常に全頭送信(これしか通さない)
				for (int i=0 ; i<16 ; ++i) {
					var horse = m_plugin_import.GetRaceHorse(i);
					float x = horse.x;
					float y = horse.y;
					float z = horse.z;
					short ry = HalfHelper.SingleToShort(horse.ry);
					short st = HalfHelper.SingleToShort(horse.stamina);
					float run_dis = horse.run_dis;
					float now_dis = horse.now_dis;
					float rem_dis = horse.rem_dis;
					stream.SendNext(x);
					stream.SendNext(y);
					stream.SendNext(z);
					stream.SendNext(ry);
					stream.SendNext(st);
					stream.SendNext(run_dis);
					stream.SendNext(now_dis);
					stream.SendNext(rem_dis);
					stream.SendNext((byte)horse.rocket_start);
					stream.SendNext((byte)horse.motion);
					stream.SendNext((byte)horse.tactics_area);
					stream.SendNext((byte)horse.now_line);
				}
				for (int i=16 ; i<22; ++i) {
					var horse = m_plugin_import.GetRaceHorse(i);
					float x = horse.x;
					float y = horse.y;
					float z = horse.z;
					float rem_dis = horse.rem_dis;
					// とりあえず、必要な情報だけを送る
					stream.SendNext(x);
					stream.SendNext(y);
					stream.SendNext(z);
					stream.SendNext(rem_dis);
				}
			}
		} else {
			
			//強制ラグモードにてフレームスキップ。
			if (FORCE_LAG_LEVEL > 0) {
				// With a level of 3, packets 1 and 2 are skipped and packet 3 is processed.
				if ((syncCount += 1) % FORCE_LAG_LEVEL != 0) return;
			}
			// A processed packet resets m_sync_cnt to the master's frame and records the arrival
			// time used for lag estimation.
			recvSyncParameters(stream);
			m_sync_cnt = syncFrameCnt;
			AddLocalTime();
		}
	}
	/// <summary>
	/// Seeds both the current and the last received position, so the first velocity and correction
	/// start from this point.
	/// </summary>
	public void initPos(int i, Vector3 pos) {
		m_last_recv_pos[i] = m_curr_pos[i] = pos;
	}
	
	/// <summary>
	/// Moves each target by velocity times elapsed frames, then applies configInterporationRate of
	/// the pending correction and keeps the rest for later calls.
	/// </summary>
	private void calcInterporationOnFrame(int frame) {
		float passedFrame = frame - mLastFrame;
		mLastFrame = frame;
		float df;
		
		for (int i=0 ; i<16 ; ++i) {
			m_curr_pos[i] += m_vel[i] * passedFrame;
			m_curr_pos[i] += m_diff_pos[i] * configInterporationRate;
			m_diff_pos[i] *= (1.0f - configInterporationRate);
			
			m_sync_horse[i].x = m_curr_pos[i].x;
			m_sync_horse[i].y = m_curr_pos[i].y;
			m_sync_horse[i].z = m_curr_pos[i].z;
			df = m_diff_run_dis[i] * configInterporationRate;
			m_diff_run_dis[i] -= df;
			m_sync_horse[i].run_dis += m_run_dis_vel[i] * passedFrame + df;
			df = m_diff_now_dis[i] * configInterporationRate;
			m_diff_now_dis[i] -= df;
			m_sync_horse[i].now_dis += m_now_dis_vel[i] * passedFrame + df;
			df = m_diff_rem_dis[i] * configInterporationRate;
			m_diff_rem_dis[i] -= df;
			m_sync_horse[i].rem_dis += m_rem_dis_vel[i] * passedFrame + df;
		}
		for (int i=16 ; i<22; ++i) {
			m_curr_pos[i] += m_vel[i] * passedFrame;
			m_curr_pos[i] += m_diff_pos[i] * configInterporationRate;
			m_diff_pos[i] *= (1.0f - configInterporationRate);

			df = m_diff_rem_dis[i] * configInterporationRate;
			m_diff_rem_dis[i] -= df;

			m_sync_horse[i].x = m_curr_pos[i].x;
			m_sync_horse[i].y = m_curr_pos[i].y;
			m_sync_horse[i].z = m_curr_pos[i].z;
			m_sync_horse[i].rem_dis += m_rem_dis_vel[i] * passedFrame + df;
		}
	}
	
	/// <summary>
	/// Velocity is the change between packets divided by the frame gap, and the target is projected
	/// passedFrame+1 frames ahead. Last frame 10 at x=0 and new frame 12 at x=4 give a gap of 2, a
	/// velocity of 2 and a target of 4+3*2=10. Gaps below configReplacePosMagnitude are applied at
	/// once. ry, stamina and the byte fields are taken as sent.
	/// </summary>
	private void recvSyncParameters(PhotonStream stream) {

		// フレーム数差分
		int last_recv_frame = (int)stream.ReceiveNext();
		
		float passedFrame = last_recv_frame - m_last_recv_frame;
		float rate = passedFrame + 1.0f;
		m_last_recv_frame = last_recv_frame;
		syncFrameCnt = m_last_recv_frame;

		Vector3 recv_pos = Vector3.zero;
		// 座標
		for (int i=0 ; i<16 ; ++i) {
			recv_pos.x = (float)stream.ReceiveNext();
			recv_pos.y = (float)stream.ReceiveNext();
			recv_pos.z = (float)stream.ReceiveNext();
			m_sync_horse[i].ry = HalfHelper.ShortToSingle( (short)stream.ReceiveNext() );
			m_sync_horse[i].stamina = HalfHelper.ShortToSingle( (short)stream.ReceiveNext() );
			float run_dis = (float)stream.ReceiveNext();
			float now_dis = (float)stream.ReceiveNext();
			float rem_dis = (float)stream.ReceiveNext();
			m_sync_horse[i].rocket_start = (byte)stream.ReceiveNext();
			m_sync_horse[i].motion = (byte)stream.ReceiveNext();
			m_sync_horse[i].tactics_area = (byte)stream.ReceiveNext();
			m_sync_horse[i].now_line = (byte)stream.ReceiveNext();
			
			Vector3 vel = (recv_pos - m_last_recv_pos[i]) / passedFrame;
			m_last_vel[i] = m_next_vel[i];
			m_next_vel[i] = m_vel[i] = vel;
			
			m_last_recv_pos[i] = recv_pos;
			
			m_diff_pos[i] = (recv_pos + rate * vel) - m_curr_pos[i];
			float mag = m_diff_pos[i].magnitude;
			if (mag < configReplacePosMagnitude) {
				m_curr_pos[i] += m_diff_pos[i];
				m_diff_pos[i] = Vector3.zero;
			}
			
			m_run_dis_vel[i] = (run_dis - m_last_run_dis[i]) / passedFrame;
			m_now_dis_vel[i] = (now_dis - m_last_now_dis[i]) / passedFrame;
			m_rem_dis_vel[i] = (rem_dis - m_last_rem_dis[i]) / passedFrame;
			m_last_run_dis[i] = run_dis;
			m_last_now_dis[i] = now_dis;
			m_last_rem_dis[i] = rem_dis;
			m_diff_run_dis[i] = (run_dis + rate * m_run_dis_vel[i]) - m_sync_horse[i].run_dis;
			m_diff_now_dis[i] = (now_dis + rate * m_now_dis_vel[i]) - m_sync_horse[i].now_dis;
			m_diff_rem_dis[i] = (rem_dis + rate * m_rem_dis_vel[i]) - m_sync_horse[i].rem_dis;
		}
		for (int i=16 ; i<22; ++i) {
			recv_pos.x = (float)stream.ReceiveNext();
			recv_pos.y = (float)stream.ReceiveNext();
			recv_pos.z = (float)stream.ReceiveNext();
			float rem_dis = (float)stream.ReceiveNext();
			
			m_rem_dis_vel[i] = (rem_dis - m_last_rem_dis[i]) / passedFrame;
			m_last_rem_dis[i] = rem_dis;
			
			Vector3 vel = (recv_pos - m_last_recv_pos[i]) / passedFrame;
			m_last_vel[i] = m_next_vel[i];
			m_next_vel[i] = m_vel[i] = vel;
			
			m_last_recv_pos[i] = recv_pos;
			
			m_diff_pos[i] = (recv_pos + rate * vel) - m_curr_pos[i];
			float mag = m_diff_pos[i].magnitude;
			if (mag < configReplacePosMagnitude) {
				m_curr_pos[i] += m_diff_pos[i];
				m_diff_pos[i] = Vector3.zero;
			}
			
			m_diff_rem_dis[i] = (rem_dis + rate * m_rem_dis_vel[i]) - m_sync_horse[i].rem_dis;
		}
	}

	//データ到着状況の検査
	/// <summary><c>CheckComeData</c>は遅れ見積もりを計算します。</summary>
	private void CheckComeData(){
		//ホストはチェックしない
		if (PhotonNetwork.isMasterClient){
			m_LagCheckAvgTime = 0f;
			m_SyncTimeList.Clear();
			return;
		}
		//計算できない時は何もしない。
		if (m_SyncTimeList.Count < 2){
			return;
		} else {
			float checkTimeSum=0f;
			for (int i=1; i<m_SyncTimeList.Count-1; i++){
				checkTimeSum = checkTimeSum + (m_SyncTimeList[i+1] - m_SyncTimeList[i]);
			}
			checkTimeSum = checkTimeSum + (Time.time - m_SyncTimeList[m_SyncTimeList.Count -1]);
			m_LagCheckAvgTime =  checkTimeSum / (float)(m_SyncTimeList.Count - 1);
		}
	}

	//受信した時間を記録。
	/// <summary><c>AddLocalTime</c>は 時間を記録します。</summary>
	private void AddLocalTime(){
		// Trimming happens before adding, so the list can hold m_LagSlotNum+1 entries, for example
		// 21 with the default of 20.
		if (m_SyncTimeList.Count > m_LagSlotNum){
			m_SyncTimeList.RemoveAt(0);
		}
		m_SyncTimeList.Add(Time.time);
	}

	//ラグ推定
	public float GetLagCheckTime(){
		return Mathf.Abs(m_LagCheckAvgTime);
	}

}
