/*
 * Sets up a race for the plugin and the scene. A persistent singleton passes the race init data to
 * the plugin, taking it from a tutorial asset, the stored packet or the network packet, along with
 * the course's track and spline binaries. From the plugin's init output it then builds the start
 * gate, every horse, the course and sky scenes and the owner icons. raceBeforeLoadSetting must run
 * first, because it sets m_plugin_import and, except on a quick start, runs RaceInit, whose output
 * startGateCreate, horseCreate and courseSetting read. callStart then runs as a coroutine that
 * loads the course and sky scenes additively and waits for each. Offline, setup is finished at the
 * end of callStart; in peer-to-peer races callUpdate polls NetworkStateSync until every player
 * reports loaded, and only then does isStartCreateEnd turn true.
 */
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RaceBeforeSetting : MonoBehaviour {
	public GameObject m_horse_prefab;
	public GameObject m_start_gate_right_prefab;
	public GameObject m_start_gate_left_prefab;

	public GameObject m_starter_prefab;
	public GameObject m_starter_lift_prefab;

	/// <summary>
	/// One icon per entry, indexed by entry ID. callStart fills it from caches and messages, and
	/// downloadIcon fills the slots of ghost owners still missing one. The inspector may replace
	/// this default array.
	/// </summary>
	public Texture2D[] m_icons = new Texture2D[RaceParam.RACE_HORSE_NUM];
	/// <summary>
	/// Icons of the two clubs in a club match or replay, indexed like cvcMatcingResult_.mClubInfo.
	/// A slot stays null when neither the cache nor the download yields an icon.
	/// </summary>
	public Texture2D[] m_club_icons = new Texture2D[2];

	private HorseMove[] m_horse_moves;
	private GameObject m_course_obj;
	private GameObject m_sky_obj;
	private GameObject m_start_gate_obj;
	private GameObject m_starter_obj;
	private GameObject m_starter_lift_obj;

	public GameObject m_g1_goal_manager_prefab;	// G1ゴールアニメ用

	private NetworkStateSync m_network_state_sync_comp;

	public GameObject m_race_bgm_mng_prefab;
	public GameObject m_race_se_mng_prefab;
	public GameObject m_race_aisac_mng_prefab;

	private RaceBGMAudioManager m_race_bgm_mng = null;
	private RaceSEAudioManager m_race_se_mng = null;
	private RaceAisacAudioManager m_race_aisac_mng = null;
  
	private PluginImport m_plugin_import = null;	// プラグインクラス

	public GameObject StartGate {
		get {return m_start_gate_obj;}
	}

	public RaceBGMAudioManager RaceBGMManager {
		get {return m_race_bgm_mng;}
	}

	public RaceSEAudioManager RaceSEManager {
		get {return m_race_se_mng;}
	}

	public RaceAisacAudioManager RaceAisacManager {
		get {return m_race_aisac_mng;}
	}

	/// <summary>
	/// Returns the set instance, else one found in the scene, else a new GameObject carrying this
	/// component, so it never returns null.
	/// </summary>
	public static RaceBeforeSetting instance{
		get{
			if(null==s_Instance){
				s_Instance = GameObject.FindObjectOfType(typeof(RaceBeforeSetting)) as RaceBeforeSetting;
				if(s_Instance==null){
					var obj = new GameObject();
					obj.name = "RaceBeforeSetting";
					s_Instance = obj.AddComponent(typeof(RaceBeforeSetting)) as RaceBeforeSetting;
				}
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Unlike instance, this reports whether a singleton is set without finding or creating one.
	/// </summary>
	public static bool exists(){
		return (null!=s_Instance);
	}

	private byte[] mRaceInitData;

	public bool m_is_p2p;
	public bool m_rocket_start;
	public Texture2D m_rivalIcon;

	/// <summary>
	/// Claims the singleton slot only when it is empty and keeps this object across scene loads.
	/// The course, sky, gate and horses are all parented under it later.
	/// </summary>
	private void Awake()
	{
		
		GameContext context = GameContext.instance;
		
		context.setMainCamera(null);

		if(s_Instance==null){
			s_Instance = this;
		}
		DontDestroyOnLoad(this);

		m_is_p2p = context.m_is_p2p;
		
		if (context.mIsWinningStreakBonus)
		{	// 連勝ログボ加算対象のレース
			WinningStreak.setWinTime();
		}

		// UTC time the setup object woke, exposed through the public m_race_start_time field.
		m_race_start_time = DOCMTimeUtil.UTCNow();
	}

	/// <summary>
	/// Clears the slot whichever instance is destroyed, so the next instance call finds or creates
	/// a fresh one.
	/// </summary>
	private void OnDestroy()
	{
		s_Instance = null;
	}

	private static RaceBeforeSetting s_Instance = null;

	public bool isStartCreateEnd() {
		return m_start_create_end;
	}

	/// <summary>
	/// Destroys the singleton's whole GameObject, with everything parented under it. The slot is
	/// cleared at once rather than when OnDestroy runs, so exists turns false immediately.
	/// </summary>
	public static void destoroy()
	{
		if(null!=s_Instance)
		{
			GameObject.Destroy(s_Instance.gameObject);
			s_Instance = null;
		}
	}

	/// <summary>
	/// Scene names indexed by the value RaceUtil.getCourseStringId returns. courseCreate and
	/// courseBundleLoad index this array directly, so an ID outside it throws.
	/// </summary>
	static readonly string[] m_course_s = new string[]
	{//コース
		"Scene_RaceCourse_Tokyo",		//東京
		"Scene_RaceCourse_Kyoto",		//京都
		"Scene_RaceCourse_Nakayama",		//中山
		"Scene_RaceCourse_Chukyo",		//中京
		"Scene_RaceCourse_Hanshin",		//阪神
		"Scene_RaceCourse_Nakayama_evening",
		"Scene_RaceCourse_DORBETOR_3rd",		//DORBETOR 3rd
		"Scene_RaceCourse_DORBETOR_1st",		//DORBETOR 1st
		"Scene_RaceCourse_Longchamp",		//ロンシャン
		"Scene_RaceCourse_Meydan",		//メイダン
		"Scene_RaceCourse_Ooi",
		"Scene_RaceCourse_Ascot",		// ロイヤルアスコット
		"Scene_RaceCourse_Shatin"		// 沙田
	};

	/// <summary>
	/// Sky scene names indexed by getSkyStringId, whose results run from 0 to 8 and so reach all
	/// nine entries.
	/// </summary>
	static readonly string[] m_sky_s = new string[] {
		"Scene_Sky001",
		"Scene_Sky002",
		"Scene_Sky003",
		"Scene_Sky004",
		"Scene_Sky005",
		"Scene_Sky006",
		"Scene_Sky007",
		"Scene_Sky008",
		"Scene_Sky009"
	};


	/// <summary>
	/// Must run before callStart. It sets m_plugin_import and, except on a quick start, runs
	/// RaceInit so the plugin's init output is ready for the gate and horses.
	/// </summary>
	public void raceBeforeLoadSetting(){
		GameContext context = GameContext.instance;
		m_plugin_import = PluginImport.instance;
		// レース初期化
		if (context.m_is_race_quick_start)
		{
		} else if (!m_is_p2p) {
			// チュートリアル時疑似レースデータセット.
			int tutorialNo = RaceUtil.getRaceAutoTutorialNo();
			// A tutorial race replaces the stored init packet with one built from a text asset.
			// For example, tutorial 3 loads Race_TUTORIAL_03_1, takes race program 1003 and
			// instantiates the Tutorial/TUTORIAL_03_1 prefab. If the asset is missing, the
			// existing packet is used unchanged.
			if (tutorialNo != -1) {
				GameStatic.TempStrBuilder.Length = 0;
				GameStatic.TempStrBuilder.AppendFormat("Race_TUTORIAL_{0:D2}_1", tutorialNo);

				var assetObj = AssetBundleManager.ResourcesLoad(GameStatic.TempStrBuilder.ToString(), typeof(TextAsset));
				var textAsset = assetObj as TextAsset;
				if(textAsset != null){
					context.m_raceInitData = new _NetTask.FetchRaceInitDataRepPacket();
					context.mCurrRaceInfomation = new _NetTask.RaceInformation();
					context.m_raceInitData.mRaceInitData = textAsset.bytes;	

					uint courseID = (uint)tutorialNo;
					DOCMParam.RaceProgram rp;
					context.mRaceParam.TryGetRaceProgram(1000 + courseID, out rp);
					context.mCurrRaceProgram = rp;
					context.m_curr_tutorial_id = (int)courseID;
					context.m_prev_tutorial_id = -1;

					GameStatic.TempStrBuilder.Length = 0;
					GameStatic.TempStrBuilder.AppendFormat("Tutorial/TUTORIAL_{0:D2}_1", tutorialNo);
				
					var prefab = AssetBundleManager.ResourcesLoad(GameStatic.TempStrBuilder.ToString());
					GameObject.Instantiate(prefab);
				}
			}
					// Offline races initialise from whatever packet context.m_raceInitData holds
					// at this point, tutorial or not, so that packet must already be set.
					RaceInit(m_plugin_import, context.m_raceInitData.mRaceInitData);
					
					// For a tutorial or a replay, the current horse data is rebuilt field by field
					// from entry 0 of the plugin's init output, and entry 0's player type is set
					// to 1.
					if (context.m_curr_tutorial_id != -1 || context.mRaceReplayDataID != 0)
					{
						_NetTask.HorseData horseData = new _NetTask.HorseData();
						DOCMINIT_CS_RESULT.Entry.Horse rawHorse = m_plugin_import.GetRaceInitOut().entries[0].horse;
						horseData.mUniqueID = rawHorse.uniqueID;
						horseData.mName = rawHorse.name_s;
						horseData.mSexType = rawHorse.sexType;
						horseData.mFurColor = rawHorse.furColor;
						horseData.mFaceMarking = rawHorse.faceMarking;
						horseData.mEarnings = rawHorse.earnings;
						horseData.mWinCount = rawHorse.winCount;
						horseData.mRaceCount = rawHorse.raceCount;
						horseData.mLegType = rawHorse.legType;
						horseData.mSpeed = rawHorse.speed;
						horseData.mStamina = rawHorse.stamina;
						horseData.mSharpness = rawHorse.sharpness;
						horseData.mGut = rawHorse.gut;
						horseData.mStart = rawHorse.start;
						horseData.mCorner = rawHorse.corner;
						horseData.mBox = rawHorse.box;
						horseData.mCompe = rawHorse.compe;
						horseData.mTenac = rawHorse.tenac;
						horseData.mAgility = rawHorse.agility;
						horseData.mReliance = rawHorse.reliance;
						horseData.mSireName = rawHorse.sire_name_s;
						horseData.mDamName = rawHorse.dam_name_s;
						context.mCurrHorseData = horseData;
						context.m_raceInitData.mPlayerType[0] = 1;
					}
		} else {
			// Peer-to-peer: the sync object is found by its clone name and moved under this
			// object, so it must already exist in the scene.
			GameObject go = GameObject.Find("NetworkStateSyncPrefab(Clone)");
			go.transform.parent = this.transform;
			m_network_state_sync_comp = go.GetComponent<NetworkStateSync>();
			// Initialises from the network packet, then hands a fresh packet and the network one
			// to ObjectUtil.copy. The race program is looked up by the program ID the plugin read
			// from that data.
			RaceInit(m_plugin_import, context.m_netRaceInitData.mRaceInitData);
			context.m_raceInitData = new _NetTask.FetchRaceInitDataRepPacket();
			ObjectUtil.copy(context.m_raceInitData, context.m_netRaceInitData);
			DOCMINIT_CS_RESULT csResult = m_plugin_import.GetRaceInitOut();
			DOCMParam.RaceProgram rp;
			context.mRaceParam.TryGetRaceProgram((uint)csResult.programID, out rp);
			context.mCurrRaceProgram = rp;
			context.mCurrRaceInfomation.mRaceID = (ushort)(context.mCurrRaceProgram.mRaceID);
				PlayerPrefs.SetInt("RaceControl", context.m_race_control);
		}

		if (context.m_curr_tutorial_id == -1 && context.mIsReplay == false)
		{	// TUTORIAL時は通常BGMを流さない
			playBGM();
		}

		// The SE and aisac managers are created on every call; the BGM manager is created only
		// once, through createBGMManager.
		m_race_se_mng = RaceSEAudioManager.create(m_race_se_mng_prefab);
		m_race_aisac_mng = RaceAisacAudioManager.create(m_race_aisac_mng_prefab);
	}

	/// <summary>
	/// Creates the BGM manager lazily, and again if the Unity object was destroyed, so playBGM and
	/// fadeoutBGM work even when raceBeforeLoadSetting skipped the BGM.
	/// </summary>
	private void createBGMManager()
	{
		if(!m_race_bgm_mng){
			m_race_bgm_mng = RaceBGMAudioManager.create(m_race_bgm_mng_prefab);
		}
	}

	/// <summary>
	/// Peer-to-peer races play RacingG1 and all other races play RaceProgram. fadeoutBGM picks by
	/// the same rule, so it fades the track that is playing.
	/// </summary>
	public void playBGM()
	{
		createBGMManager();
		if(m_is_p2p) {
			m_race_bgm_mng.play(RaceBGMAudioManager.BGM.RacingG1);
		}
		else {
			m_race_bgm_mng.play(RaceBGMAudioManager.BGM.RaceProgram);
		}
	}

	public void fadeoutBGM()
	{
		createBGMManager();
		if(m_is_p2p) {
			m_race_bgm_mng.startFadeOut(RaceBGMAudioManager.BGM.RacingG1);
		}
		else {
			m_race_bgm_mng.startFadeOut(RaceBGMAudioManager.BGM.RaceProgram);
		}
	}

	private bool m_start_create_end;

	public DateTime m_race_start_time;
	/// <summary>
	/// Reads the track ID from the raw init data, loads that course's binaries and passes
	/// everything to the plugin, with 1 as the last argument for an auto race. Auto races also keep
	/// the raw data in mAutoRaceInitData.
	/// </summary>
	public static void RaceInit(PluginImport pluginImport, byte[] raceInitData)
	{
		byte[] trackData, trackSub, splineData, splineSub;
		int trackID = PluginImport.GetCourseTrackID(raceInitData);
		loadCourseData(trackID, out trackData, out trackSub, out splineData, out splineSub);
		
		pluginImport.RaceInit(
			raceInitData,
			GameContext.getRaceParamPath(),
			trackData,
			trackSub,
			splineData,
			splineSub,
			GameContext.instance.isAutoRace ? 1 : 0);

		if(GameContext.instance.isAutoRace)
		{
			GameContext.instance.mAutoRaceInitData = raceInitData;
		}
	}

	/// <summary>
	/// Loads Track and Spline assets for the main track and for the sub track derived from it,
	/// using three-digit IDs: track 7 gives data/trackbin/Track007 and Spline007. Each asset that
	/// is not found leaves its output null, and if the main track is missing all four outputs stay
	/// null.
	/// </summary>
	public static void loadCourseData(int trackID,
											out byte[] trackData,
											out byte[] trackSub,
											out byte[] splineData,
											out byte[] splineSub)
	{
		trackData = null;
		trackSub = null;
		splineData = null;
		splineSub = null;

		StringBuilder sb = GameStatic.getTempStrBuilder();
		sb.Append("data/trackbin/");
		sb.AppendFormat("Track{0:D3}",trackID);

		var trackAsset = AssetBundleManager.ResourcesLoad(sb.ToString()) as TextAsset;
		if(null!=trackAsset)
		{
			trackData = trackAsset.bytes;

			// Empties the shared builder before each new path, because every load reuses it.
			sb.Length = 0;
			sb.Append("data/trackbin/");
			sb.AppendFormat("Spline{0:D3}",trackID);
			TextAsset splineAsset = AssetBundleManager.ResourcesLoad(sb.ToString()) as TextAsset;
			if(null!=splineAsset)
			{
				splineData = splineAsset.bytes;
			}

			//サブコースの取得判別
			int subTrackID = PluginImport.GetCourseSubTrackID(trackID,trackData);

			sb.Length = 0;
			sb.Append("data/trackbin/");
			sb.AppendFormat("Track{0:D3}",subTrackID);
			var trackSubAsset = AssetBundleManager.ResourcesLoad(sb.ToString()) as TextAsset;
			if(null!=trackSubAsset)
			{
				trackSub = trackSubAsset.bytes;
			}

			sb.Length = 0;
			sb.Append("data/trackbin/");
			sb.AppendFormat("Spline{0:D3}",subTrackID);
			TextAsset splineSubAsset = AssetBundleManager.ResourcesLoad(sb.ToString()) as TextAsset;
			if(null!=splineSubAsset)
			{
				splineSub = splineSubAsset.bytes;
			}
		}
	}

	public GameObject getCourse() {
		return m_course_obj;
	}

	public GameObject getSky() {
		return m_sky_obj;
	}

	/// <summary>
	/// Coroutine run after raceBeforeLoadSetting. The gate and horses are built first from the
	/// plugin output, then the course and sky scenes load one after the other. courseSetting and
	/// skySetting run only after both loads finish, because they look up root objects those scenes
	/// create.
	/// </summary>
	public IEnumerator callStart() {
		GameContext context = GameContext.instance;

		startGateCreate();
	
		m_horse_moves = new HorseMove[RaceParam.RACE_HORSE_NUM];
		// Creates entries two per pass, so RACE_HORSE_NUM must be even. m_horse_moves is allocated
		// first because horseCreate writes into it.
		for (int i = 0; i < RaceParam.RACE_HORSE_NUM; i+=2) {
			horseCreate(i);
			horseCreate(i + 1);
		}

		//先行非同期でコースをLoad
		int courseID = RaceUtil.getCourseStringId(context.mCurrRaceProgram.mCourseID, context.mCurrRaceProgram.mRaceID);
		AsyncOperation courseAsyncOperation = courseCreate(courseID);
		
		//コースのLoadが完了するまで待機
		while(!courseAsyncOperation.isDone){
			yield return null;
		}

		// The weather in the plugin's init output selects the sky. For example, a rainy race gets
		// sky 8 unless the course or program overrides it.
		DOCMParam.WEATHER weather = (DOCMParam.WEATHER)m_plugin_import.GetRaceInitOut().weather;

		int skyID = getSkyStringId(context.mCurrRaceProgram.mCourseID, context.mCurrRaceProgram.mRaceID, weather);

		//空のLoadを開始
		courseAsyncOperation = skyCreate(skyID);

		//空のLoadが完了するまで待機
		while(!courseAsyncOperation.isDone) {
			yield return null;
		}

		courseSetting();
		skySetting();

		// Only G1 races get the starter, its lift and the goal camera.
		if (context.mCurrRaceProgram.mRaceGrade == DOCMParam.GRADE.RACE_GRADE_G1)
		{
			starterCreate();
			g1GoalCreate();
		}

		yield return null;
		
		// In a club match or replay, a CvCMatchingRepPacket received as the Param1 message is kept
		// for downloadIcon's club icons. Any other Param1 value is ignored.
		if (context.mIsClubMatch || context.mIsReplay)
		{
			object obj = null;
			if(context.receiveMessage(GameContext.MessageID.Param1, ref obj)){
				if(obj is _NetTask.CvCMatchingRepPacket){
					cvcMatcingResult_ = obj as _NetTask.CvCMatchingRepPacket;
				}
			}
		}

		// Resets the index that downloadIcon walks with.
		m_iconProcess = 0;
		IconCaches iconObjCache = IconCaches.instance;
		// Stays 0 without match info; in that case any horse whose owner ID is 0 takes the
		// visiting texture when one was received.
		uint visitorOwnerID = 0;	
		if(context.mCurrMatchInfo != null)
		{
			visitorOwnerID = context.mCurrMatchInfo.mRaceUser.mUserID;
		}
		object                  result = null;
		context.receiveMessage(GameContext.MessageID.VisitingData, ref result);
		Texture2D iconTex = result as Texture2D;
		for (int i = 0;i < RaceParam.RACE_HORSE_NUM; ++i) {
			HorseMove hm = m_horse_moves[i];
			uint owner = hm.getOwnerID();
			var playerType = (_NetTask.RACEPLAYER_TYPE)context.m_raceInitData.mPlayerType[hm.getEntryID()];
			// Own, friend and user horses take the owner's cached icon, and rival horses a fixed
			// resource icon. After that, a horse owned by the current match user takes the
			// visiting texture instead.
			if (hm.isMine() || hm.isFriendBool(playerType) || hm.isUserRivalBool() || hm.isUserBool()) {
				m_icons[i] = iconObjCache.find(owner);
			} else if (hm.isRivalBool()) {
				m_icons[i] = AssetBundleManager.ResourcesLoad("sra_ownericon") as Texture2D;
			}
			if(null != iconTex && visitorOwnerID == owner)
			{
				m_icons[i] = iconTex;
			}
		}
		// Peer-to-peer races fill the gaps in two passes: first from the downloaded match icons
		// for non-zero owners, then from club member icons for any slot still empty. Only this
		// branch pushes the icons onto the horses.
		if (m_is_p2p) {
			result = null;
			if(context.receiveMessage(GameContext.MessageID.Gatcha, ref result) && result is MatchIconDownloader.IconCache) {
				MatchIconDownloader.IconCache iconData = result as MatchIconDownloader.IconCache;
				for (int i = 0;i < RaceParam.RACE_HORSE_NUM; ++i) {
					uint owner = m_horse_moves[i].getOwnerID();
					if (0 == owner) {
						continue;
					}
					if (null != m_icons[i]) {
						continue;
					}
					m_icons[i] = iconData.findIcon(owner);
				}
			}

			for (int i = 0;i < RaceParam.RACE_HORSE_NUM; ++i) {
				if (null != m_icons[i]) {
					continue;
				}
				HorseMove hm = m_horse_moves[i];
				uint owner = hm.getOwnerID();
				m_icons[i] = iconObjCache.findClubMemberIcon(owner);
			}
			for (int i = 0;i < RaceParam.RACE_HORSE_NUM; ++i) {
				m_horse_moves[i].setIconTexture(m_icons[i]);
			}
		}
		context.clearMessages();

		for (int i = 0;i < RaceParam.RACE_HORSE_NUM; ++i) {
			m_horse_moves[i].mJockeyTextureChange2.ApplyJockeyTexture();
		}

		// Offline setup is complete here. Peer-to-peer races wait in NS_LOADWAIT_OTHER until
		// callUpdate sees NS_ALL_LOAD_OK.
		if (m_is_p2p) {
			m_network_state_sync_comp.setState(NetworkStateSync.NETWORK_STATE.NS_LOADWAIT_OTHER);
		} else {
			m_start_create_end = true;
		}
	}

	public void startDownload() {
		StartCoroutine(downloadIcon());
	}

	/// <summary>
	/// Coroutine started by startDownload. It needs callStart's horses and icon slots and, for club
	/// icons, the matching result that callStart stored.
	/// </summary>
	private IEnumerator downloadIcon() {
		GameContext context = GameContext.instance;
		if (context.mIsClubMatch || context.mIsReplay) {
			if (null != cvcMatcingResult_) {
				var iconObjCache = IconCaches.instance;
				// For each of the two clubs, a cache miss triggers an HTTP fetch. Only a 2xx or
				// 3xx reply with no exception becomes a texture, so a failed fetch leaves that
				// club's icon null.
				for (int i = 0; i < 2; ++i) {
					m_club_icons[i] = iconObjCache.findClub(cvcMatcingResult_.mClubInfo[i].mClubID);
					if (null == m_club_icons[i]) {
						HTTP.Request www = IconCacheUpdater.createClubGetRequest(cvcMatcingResult_.mClubInfo[i].mClubID);
						www.Send();
						do {
							yield return null;
						} while (!www.isDone);
						if (null == www.exception) {
							HTTP.Response res = www.response;
							if (200 <= res.status && res.status < 400) {
								byte[] bin = res.Bytes;
								m_club_icons[i] = ObjectUtil.createIconTexture(bin);
							}
						}
					}
				}
			}
		}

		// Walks the entries using the m_iconProcess field. A horse is fetched, by owner name, only
		// if it still lacks an icon, is a ghost whose owner ID is at least 10000, and is neither
		// the player's nor a friend's. Each result is set both on the horse and in m_icons.
		for (m_iconProcess = 0; m_iconProcess < RaceParam.RACE_HORSE_NUM; ++m_iconProcess) {
			if (null != m_icons[m_iconProcess]) {
				continue;
			}
			var hm = m_horse_moves[m_iconProcess];
			uint owner = hm.getOwnerID();
			var playerType = (_NetTask.RACEPLAYER_TYPE)context.m_raceInitData.mPlayerType[hm.getEntryID()];
			if (hm.isMine() || hm.isFriendBool(playerType)) {
				continue;
			}
			if (!hm.isGhostBool() || owner < 10000) {
				continue;
			}
			// Yields a frame before each request, waits while it runs and yields once more
			// afterwards, so the downloads spread over several frames.
			yield return 0;
			HTTP.Request www = IconCacheUpdater.createGetRequest(hm.getOwnerName());
			if (null == www) {
				continue;
			}
			www.Send();
			do {
				yield return 0;
			} while (!www.isDone);
			yield return 0;
			if (null == www.exception && null != www.response) {
				HTTP.Response res = www.response;
				if (200 <= res.status && res.status < 400) {
					byte[] bin = res.Bytes;
					Texture2D result = ObjectUtil.createIconTexture(bin);
					hm.setIconTexture(result);
					m_icons[m_iconProcess] = result;
				}
			}
		}
	}

	/// <summary>
	/// Acts only in peer-to-peer races before setup ends. It drives the sync object and sets
	/// m_start_create_end once every player reports loaded; after that it does nothing.
	/// </summary>
	public void callUpdate() {
		if (m_start_create_end == false && m_is_p2p == true) {
			m_network_state_sync_comp.callUpdate();

			if (m_start_create_end == false) {
				if (m_network_state_sync_comp.getState() == NetworkStateSync.NETWORK_STATE.NS_ALL_LOAD_OK) {
					m_start_create_end = true;
				}
			}
		}
		else {
		}
	}

	public HorseMove getHorseMove(int i) {
		return m_horse_moves[i];
	}

	/// <summary>
	/// Builds entry i at the origin under this object. The plugin's init output for entry i
	/// supplies its ID, ownership, bib, coat, colours and accessories. m_horse_moves must already
	/// be allocated.
	/// </summary>
	public void horseCreate(int i) {
		GameContext context = GameContext.instance;
		Vector3 pos = new Vector3(0.0f,0.0f,0.0f);
		GameObject go = Instantiate(m_horse_prefab, pos, Quaternion.identity);
		m_horse_moves[i] = go.GetComponent<HorseMove>();
		m_horse_moves[i].transform.parent = this.transform;
		HorseMove horseMove = m_horse_moves[i];
		horseMove.setEntryID(i);

		int horse_id = RaceModeCtrl.getUnum2Id_CODM_DOCMINIT_CS_RESULT(m_plugin_import, i);
		horseMove.setID(horse_id);

		// Outside a data-race replay, the horse at the player's entry ID is theirs. In a replay,
		// entry i is theirs when its owner ID matches the user's ID.
		if (!context.isVsDataRaceReplay)
		{
			if(context.m_my_entryID == i) {
				horseMove.setIsMine (true);
				context.m_my_race_id = i;
			}
		}
		else
		{
			uint checkUser_id = 0;
			for(int j=0; j<1 && j + i<16; j++)
			{
				checkUser_id = m_plugin_import.GetRaceInitOut().entries[j + i].owner.ownerID;
				UnityEngine.Debug.Log("****checkUser_id=" + checkUser_id.ToString());
				if(checkUser_id == context.mUserData.mUserID)
				{
					horseMove.setIsMine (true);
					context.m_my_race_id = j + i;
					UnityEngine.Debug.Log ("******user_id =" + checkUser_id.ToString() + ":m_my_race_id=" + context.m_my_race_id.ToString() );
					break;
				}
			}	
			// The replay-all flag is cleared on its first check, so this fallback by entry ID runs
			// in one horseCreate call only.
			if(context.isVsDataRaceReplayAll)
			{
				context.isVsDataRaceReplayAll = false;
				if(context.m_my_entryID == i) {
					horseMove.setIsMine (true);
					context.m_my_race_id = i;
				}
			}
		}
		horseMove.callStart();

		DOCMINIT_CS_RESULT.Entry.Horse csResultHorse = m_plugin_import.GetRaceInitOut().entries[i].horse;

		// unum counts from 0, so the bib counts from 1; the bib then indexes the 16-row indexTbl
		// as bib - 1.
		int zekkenNumber = csResultHorse.unum + 1;
		HorseTextureChange2 horseTextureChange2 = horseMove.mHorseTextureChange2;
		// G1 gives 5, or 0 for race 10 and 4 for races 3, 4, 9 and 17. G2 gives 3, G3 gives 2 and
		// any other grade 0; for example, a G2 race gets 3.
		int gradeIndex = 0;
		switch(context.mCurrRaceProgram.mRaceGrade){
			case DOCMParam.GRADE.RACE_GRADE_G1: 
				gradeIndex = 5;
				if(context.mCurrRaceProgram.mRaceID == 10){
					gradeIndex = 0;
				}
				else if(context.mCurrRaceProgram.mRaceID == 3 ||
						context.mCurrRaceProgram.mRaceID == 17 ||
						context.mCurrRaceProgram.mRaceID == 4 ||
						context.mCurrRaceProgram.mRaceID == 9){
					gradeIndex = 4;
				}
				break; 
			case DOCMParam.GRADE.RACE_GRADE_G2: gradeIndex = 3; break; 
			case DOCMParam.GRADE.RACE_GRADE_G3: gradeIndex = 2; break; 
		}
		horseTextureChange2.m_raceGradeIndex = gradeIndex;
		horseTextureChange2.m_skinIndex = m_plugin_import.GetRaceInitOut().entries[i].horse.furColor;
		horseTextureChange2.m_zekkenIndex = zekkenNumber;
		horseTextureChange2.callStart();

		JockeyTextureChange2 jtc = horseMove.mJockeyTextureChange2;
		// The cap always follows the bib. When the owner's uniform is enabled it sets the body and
		// sleeve patterns and colours; otherwise all four colours take the bib's shared colour.
		// For example, bib 5 reads row 4, giving cap 2 and colour 13.
		jtc.m_capIndex = indexTbl[zekkenNumber - 1, 0];
		bool jockeyUniform = (PluginImport.instance.GetRaceInitOut().entries[i].owner.mUniformEnable != 0);
		if (jockeyUniform) {
			jtc.m_bodyPatternIndex = PluginImport.instance.GetRaceInitOut().entries[i].owner.mUniformBodyPattern;
			jtc.m_bodyColorIndexA = PluginImport.instance.GetRaceInitOut().entries[i].owner.mUniformBodyBaseCol;
			jtc.m_bodyColorIndexB = PluginImport.instance.GetRaceInitOut().entries[i].owner.mUniformBodyPatternCol;
			jtc.m_sleevePatternIndex = PluginImport.instance.GetRaceInitOut().entries[i].owner.mUniformSleevePattern;
			jtc.m_sleeveColorIndexA = PluginImport.instance.GetRaceInitOut().entries[i].owner.mUniformSleeveBaseCol;
			jtc.m_sleeveColorIndexB = PluginImport.instance.GetRaceInitOut().entries[i].owner.mUniformSleevePatternCol;
		} else {
			jtc.m_bodyColorIndexA = jtc.m_bodyColorIndexB = jtc.m_sleeveColorIndexA = jtc.m_sleeveColorIndexB = indexTbl[zekkenNumber - 1, 1];
		}
		jtc.SetJockeyTexture();
		HorseAccessary2 ha = horseMove.horse123_.GetComponent<HorseAccessary2>();
		ha.m_menko_index = PluginImport.instance.GetRaceInitOut().entries[i].horse.menkoID;
		ha.m_facemark_index = PluginImport.instance.GetRaceInitOut().entries[i].horse.faceMarking;
		ha.m_bandage_index = PluginImport.instance.GetRaceInitOut().entries[i].horse.bandageID;
		ha.m_shadowroll_index = PluginImport.instance.GetRaceInitOut().entries[i].horse.shadowRollID;
		// Menko IDs above 999 fall back to 0.
		if (999 < ha.m_menko_index) {
			ha.m_menko_index = 0;
		}
		// Accessories are set up last because they take the coat index chosen above.
		ha.callStart(horseTextureChange2.m_skinIndex);
	}

	/// <summary>
	/// Snow courses choose by course and program; program 25 and Longchamp choose by program; every
	/// other course chooses by weather. For example, program 40 on any other course in light rain
	/// gives 3, which is Scene_Sky004.
	/// </summary>
	private int getSkyStringId(uint courseID,uint  programid, DOCMParam.WEATHER weather) {
		int id = 0;
		switch(courseID){
			case 	(int)DOCMParam.COURSE.COURSE_SNOW: id = 2; break;
			case 	(int)DOCMParam.COURSE.COURSE_SNOW2: 
				{
					if(programid == 43){
						id = 6;	//雪海
					}
					else{
						id = 7;	//雪化粧
					}
				}
				break;
			default: {
				if(programid == 25){//騎手
					id = 1;
				}else if(courseID == (int)DOCMParam.COURSE.COURSE_LONGCHAMP){
					switch (programid) 
					{
						//凱旋門賞
						case 31:
						case 32:
						case 33:
						case 34:
						case 35:
						case 36:
						case 37:
						case 152:
						case 153:
						case 154:
						case 155:
						case 157:
						case 273:
						case 276:
						case 277:
							//General
							id = 5; break;
						
						default:
							//MiraclePlanet
							id = 4; break;
					}	
			}else{
				switch (weather){
					case DOCMParam.WEATHER.WEATHER_FINE:
						id = 0; 
						break;
					case DOCMParam.WEATHER.WEATHER_RAINY:
						id = 8;
						break;
					case DOCMParam.WEATHER.WEATHER_LIGHTRAINY:
						id = 3;
						break;
					case DOCMParam.WEATHER.WEATHER_CLOUDY:
						id = 3;
						break;
					default:
						id = 3;
						break;
				}
			}
			}
			break;
		}
		return id;
	}

	/// <summary>
	/// Loads the scene additively, so this object and the scenes already loaded stay; the caller
	/// waits on the returned operation.
	/// </summary>
	public AsyncOperation courseCreate(int courseID) {
		return SceneManager.LoadSceneAsync(m_course_s[courseID], LoadSceneMode.Additive);
	}

	public UnityEngine.WWW courseBundleLoad(int courseID){
		return AssetBundleManager.instance().loadBundle(m_course_s[courseID]);
	}

	/// <summary>
	/// Runs once the course scene has loaded, because it looks for the root CoursePrefab object
	/// that scene provides. Without that object nothing is set up.
	/// </summary>
	private void courseSetting() {
		GameContext context = GameContext.instance;
		m_course_obj = GameObject.Find("/CoursePrefab");
		if (m_course_obj == null) { return; }
		// Audience level for ChangeAudience: 2 for G1, 1 for G2 and G3, and 0 otherwise.
		int grade = 0;
		switch (context.mCurrRaceProgram.mRaceGrade) {
			case DOCMParam.GRADE.RACE_GRADE_G1: grade = 2; break;
			case DOCMParam.GRADE.RACE_GRADE_G2:
			case DOCMParam.GRADE.RACE_GRADE_G3:
				grade = 1; break;
		}
		m_course_obj.GetComponent<ChangeAudience>().callStart(grade);
		Vector3 pos = new Vector3(0,0,0);
		m_course_obj.transform.position = pos;
		// Turns the course 180 degrees about Y and parents it here, so it is destroyed with the
		// singleton.
		m_course_obj.transform.Rotate(new Vector3(0,180,0));
		m_course_obj.transform.parent = this.transform;
		
		var c = m_course_obj.GetComponentInChildren<Camera>();
		if(null!=c)
		{
			GameObject.Destroy(c.gameObject);
		}
		
		// ゴールボード色付き演出
		if (context.mCurrRaceProgram.mCourseID == (uint)DOCMParam.COURSE.COURSE_LONGCHAMP2)
		{
			// On LONGCHAMP2 the goal board position comes from the plugin output with z negated,
			// the same conversion startGateCreate applies.
			Float3 goalBoardPosCS = PluginImport.instance.GetRaceInitOut().goalBoardPos;
			Vector3 goalBoardPos = new Vector3(goalBoardPosCS.x, goalBoardPosCS.y, -goalBoardPosCS.z);
			var trackid = context.mCurrRaceProgram.mTrackID;
			GameObject hideGoal;
			// Tracks other than TURF_2400 move goal to that position, drop goal_gate when x is
			// below -3000 and hide goal_1000. TURF_2400 hides goal instead.
			if ((int)DOCMParam.TRACK_ID.TRACK_ID_LONGCHAMP_TURF_2400 != trackid) {
				GameObject goal = m_course_obj.transform.Find("crs_longchamp").Find("goal").gameObject;
				goal.transform.position = goalBoardPos;

				if(goalBoardPosCS.x < -3000){
					GameObject goal_gate = m_course_obj.transform.Find("crs_longchamp").Find("goal_gate").gameObject;	
					goal_gate.SetActive(false);
				}

				hideGoal = m_course_obj.transform.Find("crs_longchamp").Find("goal_1000").gameObject;
			}else{
				hideGoal = m_course_obj.transform.Find("crs_longchamp").Find("goal").gameObject;	
			}
			if (hideGoal) {
				hideGoal.SetActive(false);
			}
		}
	}

	public AsyncOperation skyCreate(int skyID) {
		return SceneManager.LoadSceneAsync(m_sky_s[skyID], LoadSceneMode.Additive);
	}

	public UnityEngine.WWW skyBundleLoad(int skyID){
		return AssetBundleManager.instance().loadBundle(m_sky_s[skyID]);
	}

	/// <summary>
	/// Runs after the sky scene has loaded and reparents the root SkyPrefab here if it is present.
	/// </summary>
	private void skySetting() {
		m_sky_obj = GameObject.Find("/SkyPrefab");
		if (m_sky_obj == null) { return; }
		m_sky_obj.transform.parent = this.transform;
	}
	
	/// <summary>
	/// Needs the plugin's init output. The gate sits at gateMdlPos with z negated, and gateMdlRot
	/// is in radians and becomes a yaw of 180 minus the degrees, so pi/2 gives 90. A roundType of 1
	/// picks the right-hand prefab; any other value picks the left.
	/// </summary>
	public void startGateCreate() {
		GameContext context = GameContext.instance;
		Vector3 pos = new Vector3(0,0,0);
		DOCMINIT_CS_RESULT csResult = m_plugin_import.GetRaceInitOut();

		//座標の設定位置はOutから取得するようにして、属性の設定はStartGateManagerで行う。
			pos.x = csResult.gateMdlPos.x;
			pos.y = csResult.gateMdlPos.y;
			pos.z = -csResult.gateMdlPos.z;
			float rot = csResult.gateMdlRot * 180.0f / 3.14159265358979323846f;
			Quaternion quat = Quaternion.Euler (0.0f, -rot + 180.0f, 0.0f);
			if (csResult.roundType == 1) {
				m_start_gate_obj = Instantiate (m_start_gate_right_prefab, pos, quat);
				m_start_gate_obj.name = "StartGatePrefab";
			} else {
				m_start_gate_obj = Instantiate (m_start_gate_left_prefab, pos, quat);
				m_start_gate_obj.name = "StartGatePrefab";
			}

		// Race IDs above 30 reach StartGateManager as -1.
		int raceId = (int)context.mCurrRaceProgram.mRaceID;
		if (30 < raceId) {
			raceId = -1;
		}
		m_start_gate_obj.GetComponent<StartGateManager>().callStart(raceId);
		m_start_gate_obj.transform.parent = this.transform;
	}

	public void starterCreate() {
		Vector3 pos = new Vector3(0,0,0);
		Quaternion quat = Quaternion.Euler(0,0,0);
		m_starter_obj = Instantiate(m_starter_prefab, pos, quat);
		m_starter_obj.name = "StarterPrefab";
		m_starter_obj.transform.parent = this.transform;
		m_starter_lift_obj = Instantiate(m_starter_lift_prefab, pos, quat);
		m_starter_lift_obj.name = "StarterLiftPrefab";
		m_starter_lift_obj.transform.parent = this.transform;
	}
	
	/// <summary>
	/// Sets the goal animation index to the race ID and moves the camera that callStart returns
	/// under this object. It then destroys the manager's own object, so only the camera is kept.
	/// </summary>
	public void g1GoalCreate() {
		GameContext context = GameContext.instance;
		GameObject m_g1_goal_obj = GameObject.Instantiate(m_g1_goal_manager_prefab);
        G1GoalManager g1Goal = m_g1_goal_obj.GetComponent<G1GoalManager>();
        g1Goal.m_g1Index = context.mCurrRaceInfomation.mRaceID;
        GameObject cameraGo = g1Goal.callStart();

		cameraGo.transform.parent = this.transform;

        GameObject.Destroy(m_g1_goal_obj);
	}
	

	public void destoroyStartGate() {
		ObjectUtil.destroyGameObject(ref m_start_gate_obj);
	}

	public HorseMove[] getHorseMoves() {
		return m_horse_moves;
	}

	/// <summary>
	/// Entry index for downloadIcon's loop, reset to 0 in callStart.
	/// </summary>
	private int m_iconProcess;

	/// <summary>
	/// Matching result of a club match or replay, set by callStart from the Param1 message.
	/// </summary>
	public _NetTask.CvCMatchingRepPacket cvcMatcingResult_;
  
	/// <summary>
	/// One row per bib from 1 to 16. Column 0 is the cap index and column 1 the shared colour used
	/// when the owner's uniform is off; bibs come in pairs with equal rows.
	/// </summary>
	int[,] indexTbl = new int[,] {
		{0,0},	// 1
		{0,0},	// 2
		{1,1},	// 3
		{1,1},	// 4
		{2,13},	// 5
		{2,13},	// 6
		{3,3},	// 7
		{3,3},	// 8
		{4,23},	// 9
		{4,23},	// 10
		{5,7},	// 11
		{5,7},	// 12
		{6,14},	// 13
		{6,14},	// 14
		{7,10},	// 15
		{7,10}	// 16
	};

}
