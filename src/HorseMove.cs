/*
 * Moves and animates one race entrant's horse and jockey. It also places the dust and spark
 * particles, the overhead arrow and the name label that follow them. callStart must run after
 * setEntryID and setIsMine: it caches transforms and clip info, sorts the entrant into one
 * category flag, and builds the arrow, sparks and label that fit that category. Each frame,
 * updateTrans reads this entrant's simulation result from PluginImport, places everything through
 * directTrans, turns sparks on or off, and turns the simulation's motion code into a MOTION_ID.
 * motionUpdate then advances m_motion_time and drives m_motion_state, which works through the
 * MID_*_Init/_Proc/_Term methods; these switch clips mostly at loop ends and keep the jockey clip
 * in step with the horse clip. The winning-run and warm-up paths feed directTrans from
 * calcWinningRunData instead.
 */
using UnityEngine;
using System.Text;
using static DOCMParam;

	/// <summary>
	/// 馬とジョッキーの移動・モーション制御
	/// </summary>
public class HorseMove : MonoBehaviour
{
#region 基本情報

#region トランスフォーム参照情報

	// 火花パーティクルのプレハブ
	public GameObject fireParticlePrefab;

	/// <summary>
	/// ホース・ヘッド・ネーム・プレハブ
	/// </summary>
	public GameObject horseHeadNamePrefab;

	/// <summary>
	/// 馬オブジェクト
	/// </summary>
	public GameObject horse123_;

	/// <summary>
	/// ジョッキーオブジェクト
	/// </summary>
	public GameObject jockey123_;

	/// <summary>
	/// 影 - オブジェクト
	/// </summary>
	public GameObject shadowObject_;
	
#endregion
#region エントリ系変数

	/// <summary>
	/// エントリIDです。
	/// </summary>
	public int m_entry_id = -1;

	/// <summary>
	/// IDです。
	/// </summary>
	public int m_id = -1;
	
#endregion
#region プラグイン系変数
	/// <summary>
	/// プラグイン - オブジェクト
	/// </summary>
	private GameObject m_plugin_obj = null;

	/// <summary>
	/// 入力同期 - オブジェクト
	/// </summary>
	private GameObject m_input_sync_obj = null;

	/// <summary>
	/// 自分の馬か
	/// </summary>
	private bool m_is_mine;

	/// <summary>
	/// プラグイン・インポート
	/// </summary>
	PluginImport m_plugin_import;
	
#endregion
#region ダスト情報

	/// <summary>
	/// ダスト·トランス
	/// </summary>
	private Transform m_dust_trans;

	/// <summary>
	/// ダスト·コンプリート
	/// </summary>
	private ParticleSystem m_dust_comp;

	/// <summary>
	/// 火花のトランスフォーム
	/// </summary>
	private Transform m_fire_trans;

	/// <summary>
	/// 火花のパーティクル
	/// </summary>
	private ParticleSystem m_fire_comp;

	/// <summary>
	/// 頭上の名前テキスト
	/// </summary>
	private SpriteText m_horse_head_name_text_comp;
	
#endregion
#region ゲームコンテキスト

	/// <summary>
	/// ゲーム·コンテキスト
	/// </summary>
	GameContext mGameCtx;
#endregion

#region モーション系

	/// <summary>
	/// モーション時間
	/// </summary>
	private float m_motion_time = 0;

	/// <summary>
	/// 手綱（左）
	/// </summary>
	public GameObject m_tadunaL;

	/// <summary>
	/// 手綱（右）
	/// </summary>
	public GameObject m_tadunaR;
	
#endregion
	
#region 勝ちモーション格納用Argument

	// 勝ちモーションカウント
	public int mWinMotCount;
#endregion
	
#region パブリック宣言

	/// <summary>
	/// MOTIO N_I D
	/// </summary>
	public enum MOTION_ID
	{
		/// <summary>
		/// MOTION_ID values are the states of m_motion_state. Each value has a matching
		/// MID_&lt;name&gt;_Init, _Proc and _Term method further down, and those methods map the
		/// state to indexes in the horse and jockey clip tables below.
		/// </summary>
		MID_GATE_00,
		MID_GATE_01,
		MID_GATE_02,
		MID_RUN_STRAIGHT_MUCHI_00,
		MID_RUN_STRAIGHT_MUCHI_01,
		MID_RUN_STRAIGHT_NORMAL,
		MID_RUN_STRAIGHT_OI,
		MID_RUN_STRAIGHT_OSAE,
		MID_WIN_GUTS_01,
		MID_WIN_GUTS_02,
		MID_WIN_NORMAL_00,
		MID_WIN_NORMAL_01,
		MID_WIN_TAP,
		MID_WIN_TROT,
		MID_START_00,
		MID_WARM_UP,				// ウォームアップ情報
		MID_WARM_UP_LOOK_MASK,		// 馬がマスクを結びこまないように見るウォームアップ情報
		MID_MAX,

	}

	/// <summary>
	/// HORS E_MOTIO_N_I D
	/// </summary>
	public enum HORSE_MOTION_ID
	{
		/// <summary>
		/// HID_NONE is -1, so HID_GATE_00 is 0 and HID_MAX equals the number of real entries. These
		/// values index m_horse_anim_state_list, which callStart fills in the order the horse's
		/// Animation component lists its states. That order must therefore match this enum.
		/// </summary>
		HID_NONE = -1,
		HID_GATE_00,
		HID_GATE_01,
		HID_GATE_02,
		HID_RUN_STRAIGHT_NORMAL,
		HID_RUN_STRAIGHT_OSAE,
		HID_RUN_WIN,
		HID_RUN_WIN_TROT,
		/// <summary>
		/// This entry keeps the MID_ prefix, but it is the horse start-clip index that
		/// MID_START_00_Init and MID_START_00_Proc use.
		/// </summary>
		MID_START_00,
		HID_MAX,
	}

	/// <summary>
	/// JOCKE Y_MOTIO_N_I D
	/// </summary>
	public enum JOCKEY_MOTION_ID
	{
		/// <summary>
		/// JID_NONE is -1, so JID_GATE_00 is 0 and JID_MAX sizes m_jocky_anim_state_list. As with
		/// the horse table, the order must follow the order in which the jockey's Animation
		/// component lists its states.
		/// </summary>
		JID_NONE = -1,
		JID_GATE_00,
		JID_GATE_01,
		JID_GATE_02,
		JID_RUN_STRAIGHT_MUCHI_00,
		JID_RUN_STRAIGHT_MUCHI_01,
		JID_RUN_STRAIGHT_NORMAL,
		JID_RUN_STRAIGHT_OI,
		JID_RUN_STRAIGHT_OSAE,
		JID_RUN_WIN_GUTS_01,
		JID_RUN_WIN_GUTS_02,
		JID_RUN_WIN_NORMAL_00,
		JID_RUN_WIN_NORMAL_01,
		JID_RUN_WIN_TAP,
		JID_RUN_WIN_TROT,
		JID_START_00,
		JID_MAX,
	}
#endregion

	/// <summary>
	/// アニメーション状態へのハンドル
	/// </summary>
	private AnimInfo[] m_horse_anim_state_list = new AnimInfo[(int)HORSE_MOTION_ID.HID_MAX];	

	/// <summary>
	/// 現在の馬のモーション名を取得するハンドルのようなもの
	/// </summary>
	/// <returns>The horse animation state.</returns>
	public AnimationState GetHorseAnimationState() {
		// Scans the table in enum order and returns the first state that the Animation component
		// reports as playing. During a crossfade two clips can play at once, and the one earlier
		// in the table wins. The method returns null when nothing is playing.
		AnimationState animState = null;
		foreach (AnimInfo animInfo in m_horse_anim_state_list) {
			if (m_horse_anim_comp.IsPlaying(animInfo.state.name)) {
				animState = m_horse_anim_comp[animInfo.state.name];
				break;
			}
		}
		return animState;
	}

	/// <summary>
	/// アニメーション状態へのハンドル
	/// </summary>
	private AnimInfo[] m_jocky_anim_state_list = new AnimInfo[(int)JOCKEY_MOTION_ID.JID_MAX];	

	/// <summary>
	/// 現在のジョッキー モーション名を取得するハンドルのようなもの
	/// </summary>
	/// <returns>The horse animation state.</returns>
	public AnimationState GetJockyAnimationState() {
		// Same scan as GetHorseAnimationState, run over the jockey table and the jockey Animation
		// component. It returns null if no listed clip is playing.
		AnimationState animState = null;
		foreach (AnimInfo animInfo in m_jocky_anim_state_list) {
			if (m_jocky_anim_comp.IsPlaying(animInfo.state.name)) {
				animState = m_jocky_anim_comp[animInfo.state.name];
				break;
			}
		}
		return animState;
	}

	/// <summary>
	/// ホース・ヘッド・ネームです。
	/// </summary>
	/// <value>The horse head name.</value>
	public SpriteText HorseHeadName{ get { return m_horse_head_name_text_comp; } }
	// ウマ番号
	public static Texture2D getHorseNumberIcon(int index)
	{
		StringBuilder sb = GameStatic.getTempStrBuilder();

		// The index is zero-based and printed one higher with two digits. For example, unum 0
		// gives "s_number/race_s_number01" and unum 11 gives "s_number/race_s_number12". The
		// result is null when the resource is missing or is not a Texture2D.
		sb.AppendFormat("s_number/race_s_number{0:00}", index + 1);

		return AssetBundleManager.ResourcesLoad(sb.ToString()) as Texture2D;
	}

	/// <summary>
	/// レースの矢印
	/// </summary>
	private RaceArrow createRaceArrow(GameObject prefab)
	{
		// Stores the instance in m_race_arrow_obj, which updateTrans, setIconTexture,
		// initTransWinRun and the name-label builders use later. A second call replaces the stored
		// reference.
		m_race_arrow_obj = Instantiate(prefab);
		m_race_arrow_obj.transform.parent = transform;

		return m_race_arrow_obj.GetComponent<RaceArrow>();
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void callStart()
	{
		// The property ID is cached once, so updateFireParticle can set the spark material colour
		// every frame without a string lookup.
		colorId_ = Shader.PropertyToID("_Color");

		// Clearing the label and spark references lets createHorseNameObj and createFireParticle
		// build new objects. Both return early when their reference is already set.
		m_horse_head_name_text_comp = null;

		mGameCtx = GameContext.instance;

		m_plugin_import = PluginImport.instance;
		
		m_fire_comp = null;

		// callStart needs a child named CloudOfDustPrefab. Find returns null without it, and
		// reading gameObject from null throws here.
		GameObject obj = transform.Find("CloudOfDustPrefab").gameObject;

		m_dust_trans = obj.transform;
		m_dust_comp = obj.GetComponent<ParticleSystem>();

		// 初期化
		m_horse_trans = horse123_.transform;
		m_jocky_trans = jockey123_.transform;

		// 座標の初期化
		Vector3 horseTrans = m_horse_trans.position;
		Vector3 jockyTrans = m_jocky_trans.position;
		// Both models, and the shadow at the jockey's position, start 100 units below where they
		// were placed. They stay out of view until directTrans or resetTrans first sets their
		// local positions.
		horseTrans.y -= 100f;
		jockyTrans.y -= 100f;
		m_horse_trans.position = horseTrans;
		m_jocky_trans.position = jockyTrans;
		
		shadowObject_.transform.position = jockyTrans;

		// アニメーション
		m_horse_anim_comp = horse123_.GetComponent<Animation>();
		m_jocky_anim_comp = m_jocky_trans.GetComponent<Animation>();


		// 馬アニメーション情報の取得
		int index = 0;

		Animation anim = m_horse_anim_comp.GetComponent<Animation>();
		
		// Each animation state fills the next slot, starting at 0, together with its clip length.
		// If the model has more states than HID_MAX the index runs past the array and throws. If
		// it has fewer, the remaining slots keep their default values.
		foreach (AnimationState state in anim) {
			m_horse_anim_state_list[index].init();
			m_horse_anim_state_list[index].state = state;
			m_horse_anim_state_list[index].clipLength = state.clip.length;
			index++;
		}

		// ジョッキーアニメーション情報の取得
		index = 0;
		// Fills the jockey table the same way. The number of states on the jockey model must not
		// exceed JID_MAX.
		foreach (AnimationState state in m_jocky_anim_comp.GetComponent<Animation>()) {
			m_jocky_anim_state_list[index].init();
			m_jocky_anim_state_list[index].state = state;
			m_jocky_anim_state_list[index].clipLength = state.clip.length;
			index++;
		}

		// モーションステートの初期化
		m_motion_state = new Util.Mode<HorseMove, MOTION_ID> (this);
		m_motion_state.Set(MOTION_ID.MID_GATE_00);

		// 砂煙を出さない
		setDustEmit(false);
		// プレイヤー種別の判定
		_NetTask.RaceUserData raceUserData = mGameCtx.m_is_p2p ? 
			mGameCtx.m_netRaceInitData.mRaceUserData[m_entry_id] :
			mGameCtx.m_raceInitData.mRaceUserData[m_entry_id];
		// m_entry_id must already be set through setEntryID. At its default of -1, this lookup and
		// the user-data lookup above index out of range.
		DOCMINIT_CS_RESULT.Entry entry = m_plugin_import.GetRaceInitOut().entries[m_entry_id];
		DOCMParam.USER_TYPE eUserType = (DOCMParam.USER_TYPE)entry.horse.userType;
		// Unlike raceUserData, the player type is always read from m_raceInitData, whether or not
		// the race is peer to peer.
		_NetTask.RACEPLAYER_TYPE playerType = (_NetTask.RACEPLAYER_TYPE)mGameCtx.m_raceInitData.mPlayerType[m_entry_id];

		uint clubID = raceUserData.mClubID;

		// The colour category combines player type, user type, the entry's owner ID and club IDs.
		// It decides both isRival_ and which arrow setup runs below.
		DOCMStringUtil.PLAYER_USER_TYPE_COLOR color = DOCMStringUtil.getPlayerUserTypeColorEnum(
			playerType, eUserType, entry.owner.ownerID, clubID, mGameCtx.getOwnClubIDForNetRace());

		Texture2D iconTrt = null;

		// isRival_ gets exactly one flag per colour, and both rival colours share RivalFlag. A
		// colour not listed here leaves isRival_ unchanged, which is 0 on the first call.
		// updateTrans treats 0 as "no category".
		if (color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL ||
			color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL)
		{
			isRival_ = RivalFlag;
		}
		else if(color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL)
		{
			isRival_ = UserRivalFlag;
		}
		else if(color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER)
		{
			isRival_ = ClubMemberFlag;
		}
		else if(color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE)
		{
			isRival_ = ClubRivalFlag;
		}
		else if(color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_GHOST)
		{
			isRival_ = GhostFlag;
		}
		else if(color == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER)
		{
			isRival_ = UserFlag;
		}


		// Friend status comes from the player-type bits rather than the colour, so a friend can
		// also carry any of the flags above.
		bool isFriend = isFriendBool(playerType);
		bool isGhost = isGhostBool();
		// Both club colours count as club entrants for the arrow branch that follows.
		bool isClubOpp = DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_MEMBER == color ||
						DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_CLUB_OPPOSITE == color;

		// レース矢印
		RaceArrow race_arrow = null;
		
		// unum is passed to getHorseNumberIcon, which adds one when it builds the icon path.
		int index_ = entry.horse.unum;
		// チームメンバーレース矢印
		if (isClubOpp)
		{
			// The branches are tried in order (club, own, rival, friend/user/user-rival, ghost)
			// and only the first match runs. For example, an own horse in a club match takes this
			// branch and gets the empty arrow type, not the owner-icon path below.
			race_arrow = createRaceArrow(m_race_arrow_prefab);
			
			Texture2D horseNumberIconTex = getHorseNumberIcon(index_);
			race_arrow.setIconTexture(horseNumberIconTex);
			
			// isMine reads m_is_mine, so setIsMine has to be called before callStart for this
			// choice to be right.
			if(isMine())
			{
				race_arrow.setIconType(RaceArrow.RACE_ARROW_TYPE.RAT_EMPTY, horseNumberIconTex);
			}
			else
			{
				race_arrow.setIconType(RaceArrow.RACE_ARROW_TYPE.RAT_OWNER, horseNumberIconTex);
			}

			// Own and club horses always get a spark system. The other branches create one only
			// when GameStatic.isRaceEffect() is true.
			createFireParticle();
		}
		else if(isMine())
		{
			race_arrow = createRaceArrow(m_race_arrow_prefab);
			
			Texture2D horseNumberIconTex = getHorseNumberIcon(index_);
			race_arrow.setIconTexture(horseNumberIconTex);

			IconCaches iconCaches = IconCaches.instance;
			
			// The owner's icon comes from IconCaches. When one is found the arrow shows it next to
			// the number; otherwise it falls back to the empty arrow type.
			iconTrt = iconCaches.find(getOwnerID());
			if(iconTrt)
				race_arrow.setTriTexture(iconTrt, horseNumberIconTex);
			else
				race_arrow.setIconType(RaceArrow.RACE_ARROW_TYPE.RAT_EMPTY, horseNumberIconTex);

			createFireParticle();

		}
		else if(isRivalBool())
		{
			race_arrow = createRaceArrow(m_race_arrow_prefab);
			
			Texture2D horseNumberIconTex = getHorseNumberIcon(index_);

			// Rivals use one shared icon loaded from resources. If that texture is absent, the
			// arrow uses the rival type and shows the number icon on its own.
			iconTrt = AssetBundleManager.ResourcesLoad("sra_ownericon") as Texture2D;

			if(!iconTrt)
			{
				race_arrow.setIconType(RaceArrow.RACE_ARROW_TYPE.RAT_RIVAL, horseNumberIconTex);
				race_arrow.setIconTexture(horseNumberIconTex);
			}
			else
			{
				race_arrow.setTriTexture(iconTrt, horseNumberIconTex);
			}

			if(GameStatic.isRaceEffect()) createFireParticle();

		}
		else if(isFriend || isUserRivalBool() || isUserBool())
		{
			race_arrow = createRaceArrow(m_race_arrow_prefab);
			
			Texture2D horseNumberIconTex = getHorseNumberIcon(index_);
			race_arrow.setIconTexture(horseNumberIconTex);
			
			IconCaches iconCaches = IconCaches.instance;
			
			// Friends and user entrants look up the entry owner's cached icon. If there is none,
			// the arrow uses the owner type with only the number.
			iconTrt = iconCaches.find(entry.owner.ownerID);
			if(!iconTrt)
				race_arrow.setIconType(RaceArrow.RACE_ARROW_TYPE.RAT_OWNER, horseNumberIconTex);
			else
				race_arrow.setTriTexture(iconTrt, horseNumberIconTex);
			if(GameStatic.isRaceEffect()) createFireParticle();

		}
		else if(isGhost)
		{
			// Both ghost paths build the same arrow. In a vs-data replay it is created and then
			// switched off, so m_race_arrow_obj is still valid for updateTrans to position.
			if(!mGameCtx.isVsDataRaceReplay)
			{
				race_arrow = createRaceArrow(m_race_arrow_prefab);
				
				Texture2D horseNumberIconTex = getHorseNumberIcon(index_);
				race_arrow.setIconTexture(horseNumberIconTex);
				race_arrow.setIconType(RaceArrow.RACE_ARROW_TYPE.RAT_OWNER, horseNumberIconTex);
				
				if(GameStatic.isRaceEffect()) createFireParticle();
			}
			else	// 対戦データリプレイでは矢印を非表示
			{
				// This arrow stays inactive unless createHorseNameObj or createHorseNameObjVsData
				// is later called on this instance, because both reactivate m_race_arrow_obj.
				race_arrow = createRaceArrow(m_race_arrow_prefab);
				
				Texture2D horseNumberIconTex = getHorseNumberIcon(index_);
				race_arrow.setIconTexture(horseNumberIconTex);
				race_arrow.setIconType(RaceArrow.RACE_ARROW_TYPE.RAT_OWNER, horseNumberIconTex);
				
				race_arrow.gameObject.SetActive(false);
				
				if(GameStatic.isRaceEffect()) createFireParticle();
			}
		}
		
		// Only the own horse gets a head label here. Outside vs-data replay it is created only
		// when mIsReplay is false; in vs-data replay the VsData builder is used.
		if (!mGameCtx.isVsDataRaceReplay)
		{
			if (m_is_mine && !mGameCtx.mIsReplay) {
				createHorseNameObj(true);
			}
		}
		else
		{
			//リプレイ
			if(m_is_mine)
			{
				createHorseNameObjVsData(true);
				
				Debug.Log("aaaaaaaa");
			}
		}
	}
	
	/// <summary>
	/// 火花パーティクルを生成する
	/// </summary>
	private void createFireParticle()
	{
		// The spark system is built once per instance. Emission stays off until updateFireParticle
		// turns it on, and the speed bias used for its colour is computed at that point.
		if(null == m_fire_comp)
		{
			GameObject obj = Instantiate(fireParticlePrefab);
			obj.transform.parent = transform;
			m_fire_trans = obj.transform;
			m_fire_comp = obj.GetComponent<ParticleSystem>();
			m_fire_comp.enableEmission = false;

			calcSpeedBias();
		}
	}

	void calcSpeedBias() {
		// Turf 0 selects the turf table and any other value selects dirt. The race condition picks
		// the entry, so it must be 0 to 3. The result is scaled by 1200 over the race distance.
		// For example, turf, condition 2 and distance 2400 give 1.8 × 1200 / 2400 = 0.9.
		DOCMINIT_CS_RESULT re = m_plugin_import.GetRaceInitOut();
		float[] tbl = re.turf==0 ? TurfSurfaceSpdTb : DirtSurfaceSpdTb;
		speedBias_ = tbl[re.condition] * 1200.0f / re.distance;
	}

	/// <summary>
	/// The bias shifts the speed before colour mapping. At or below 60.5 the colour blends from
	/// Colors[0] to Colors[1] across 55.5–60.5; above that it blends from Colors[1] to Colors[2]
	/// across 60.5–65. For example, 57 km/h plus a bias of 0.9 gives 57.9, so t = 2.4 / 5 = 0.48
	/// between the first two colours.
	/// </summary>
	Color getParticleColor(float kph) {
		kph += speedBias_;
		if (kph <= 60.5f) {
			return Color.Lerp(Colors[0], Colors[1], Mathf.Clamp01((kph - 55.5f)/5.0f));
		} else
			return Color.Lerp(Colors[1], Colors[2], Mathf.Clamp01((kph - 60.5f)/4.5f));
	}
	
	/// <summary>
	/// 火花のパーティクル。
	/// </summary>
	void updateFireParticle(ref PluginImport.RaceProcOut.Horse horse)
	{
		// Horses that never got a spark system return here, so the updateTrans call is harmless
		// for them.
		if(!m_fire_comp) return;
		
		m_fire_comp.enableEmission = true;
		
		// 心拍数
		float heart_value = Mathf.Lerp(0.2f, 5.0f, horse.opr_value);
		// opr_value is clamped by Lerp into 0.2–5.0, and that value is added to both ends of the
		// random size range. For example, opr_value 0.5 gives 2.6, so the size is drawn from 3.1
		// to 4.6.
		m_fire_comp.startSize = UnityEngine.Random.Range(0.5f + heart_value, 2.0f + heart_value);
		
		// 脚質(レンジ)
		float merit = m_plugin_import.getLegTypeMeritNow(m_entry_id, (DOCMParam.LEG_TYPE)(int)mGameCtx.mCurrHorseData.mLegType);
		// The leg-type merit (0–1) becomes 0–30, so the start speed ranges from 13 × 0.2 = 2.6 up
		// to 43 × 0.2 = 8.6.
		float merit_value = Mathf.Lerp(0f, 30f, merit);
		m_fire_comp.startSpeed = (13f + merit_value) * 0.2f;
		
		// スピードパラメータは(速度調整値)
		float clamp = Mathf.Clamp01((horse.kph - 50.0f) / 15f);
		// Speed is clamped over 50–65 km/h and mapped to 0.2–700. At 57.5 km/h the clamp is 0.5,
		// giving 350.1, so lifetime is drawn from about 0.105–0.21 and emission rate from about
		// 105–140.
		float speed_value = Mathf.Lerp(0.2f, 700f, clamp);
		m_fire_comp.startLifetime = UnityEngine.Random.Range(0.0003f, 0.0006f) * speed_value;
		m_fire_comp.emissionRate = UnityEngine.Random.Range(0.3f, 0.4f) * speed_value;
		
		// 火花
		m_fire_comp.GetComponent<Renderer>().material.SetColor(colorId_, getParticleColor(horse.kph));
	}
	
	/// <summary>
	/// ホース・ヘッド・ネーム・オブジェクトを作成する
	/// </summary>
	public void createHorseNameObjVsData(bool isBase)
	{
		// Only the first call on an instance has any effect. Later calls return while a label
		// exists, even if isBase differs.
		if( null != m_horse_head_name_text_comp )
		{
			return;
		}
		
		GameObject obj = Instantiate( horseHeadNamePrefab );
		
		if( isBase )
		{
			// With isBase the label is parented to this object as it is. Otherwise its
			// SimpleSprite child is destroyed and it is attached under the horse at
			// HorseNameAttr.NameOffset, anchored at its lower centre.
			obj.transform.parent = transform;
		}
		else
		{
			// 不要なスプライトを削除
			SimpleSprite npcBorder = obj.GetComponentInChildren<SimpleSprite>();
			if( npcBorder )
			{
				Destroy(npcBorder.gameObject);
			}
			
			// Scale is set to zero before parenting, so the label draws nothing until something
			// else gives it a scale.
			obj.transform.localScale = Vector3.zero;
			obj.transform.parent = horse123_.transform;
			obj.transform.localPosition = HorseNameAttr.NameOffset;
			
			SpriteText text = obj.GetComponent<SpriteText>();
			text.anchor = SpriteText.Anchor_Pos.Lower_Center;
		}

		// This reactivates the arrow, including one that callStart switched off for a vs-data
		// replay ghost.
		if (m_race_arrow_obj)
		{
			m_race_arrow_obj.SetActive(true);
		}
		
		m_horse_head_name_text_comp = obj.GetComponent( typeof( SpriteText ) ) as SpriteText;
		
		// 自分の馬（リプレイ以外）
		if( m_entry_id == mGameCtx.m_my_entryID &&
			!mGameCtx.mIsReplay )
		{
			// The player's own horse outside a replay keeps its label active in white and skips
			// the category colouring.
			m_horse_head_name_text_comp.Color = Color.white;
			return;
		}
		
		// Every other label is emptied and deactivated here. It starts white, so any case the
		// branches below do not recolour stays white.
		m_horse_head_name_text_comp.Text = string.Empty;
		m_horse_head_name_text_comp.gameObject.SetActive (false);
		m_horse_head_name_text_comp.Color = Color.white;
		
		// Replay or club match takes priority over peer to peer. There, club members get a light
		// blue, club opponents red, and everyone else keeps white.
		if(mGameCtx.mIsReplay || mGameCtx.mIsClubMatch){
			if(isClubMemberBool() ){
				m_horse_head_name_text_comp.Color = new Color( 0f , .5294118f , 1f );
			}else if(isClubRivalBool()){
				m_horse_head_name_text_comp.Color = Color.red;
			}
		}else if( mGameCtx.m_is_p2p )
		{
			// In peer to peer, user rivals are yellow, rivals and ghosts white, and every other
			// entrant red. Outside peer to peer only user rivals differ from white.
			if(isUserRivalBool())
			{ 
				m_horse_head_name_text_comp.Color = Color.yellow; 
			}else if(isRivalBool() || isGhostBool()){
				m_horse_head_name_text_comp.Color = Color.white;
			}else
			{
				m_horse_head_name_text_comp.Color = Color.red;
			}
		}else{
			if(isUserRivalBool())
			{ 
				m_horse_head_name_text_comp.Color = Color.yellow; 
			}else{
				m_horse_head_name_text_comp.Color = Color.white;
			}
		}
	}

	/// <summary>
	/// ホース・ヘッド・ネーム・オブジェクトを作成する
	/// </summary>
	/// <param name='isBase'>
	/// 自分の直下に配置するか
	/// </param>
	public void createHorseNameObj(bool isBase)
	{
		// Same once-only rule and placement as createHorseNameObjVsData. The isBase parameter
		// chooses between direct parenting and attaching under the horse.
		if( null != m_horse_head_name_text_comp )
		{
			return;
		}
		
		GameObject obj = Instantiate( horseHeadNamePrefab );
		
		if( isBase )
		{
			obj.transform.parent = transform;
		}
		else
		{
			// 不要なスプライトを削除
			SimpleSprite npcBorder = obj.GetComponentInChildren<SimpleSprite>();
			if( npcBorder )
			{
				Destroy(npcBorder.gameObject);
			}
			
			obj.transform.localScale = Vector3.zero;
			obj.transform.parent = horse123_.transform;
			obj.transform.localPosition = HorseNameAttr.NameOffset;
			
			SpriteText text = obj.GetComponent<SpriteText>();
			text.anchor = SpriteText.Anchor_Pos.Lower_Center;
		}
		
		if (m_race_arrow_obj)
		{
			m_race_arrow_obj.SetActive(true);
		}
		
		m_horse_head_name_text_comp = obj.GetComponent( typeof( SpriteText ) ) as SpriteText;
		
		// 自分の馬（リプレイ以外）
		if( m_entry_id == mGameCtx.m_my_entryID &&
		    !mGameCtx.mIsReplay )
		{
			m_horse_head_name_text_comp.Color = Color.white;
			return;
		}

		// Unlike the VsData variant, white is not set before the branches. In replay or club-match
		// mode a non-club entrant's label keeps whatever colour its SpriteText already had.
		m_horse_head_name_text_comp.Text = string.Empty;
		m_horse_head_name_text_comp.gameObject.SetActive(false);


		if(mGameCtx.mIsReplay || mGameCtx.mIsClubMatch){
			if(isClubMemberBool() ){
				m_horse_head_name_text_comp.Color = new Color( 0f , .5294118f , 1f );
			}else if(isClubRivalBool()){
				m_horse_head_name_text_comp.Color = Color.red;
			}
		}else if( mGameCtx.m_is_p2p )
		{
			if(isUserRivalBool())
			{ 
				m_horse_head_name_text_comp.Color = Color.yellow; 
			}else if(isRivalBool() || isGhostBool()){
				m_horse_head_name_text_comp.Color = Color.white;
			}else
			{
				m_horse_head_name_text_comp.Color = Color.red;
			}
		}else{
			if(isUserRivalBool())
			{ 
				m_horse_head_name_text_comp.Color = Color.yellow; 
			}else{
				m_horse_head_name_text_comp.Color = Color.white;
			}
		}
	}
	
	/// <summary>
	/// エントリIDを取得します。
	/// </summary>
	/// <returns>The entry I.</returns>
	public int getEntryID()
	{
		return m_entry_id;
	}
	
	/// <summary>
	/// 設定エントリID。
	/// </summary>
	/// <returns>The entry I.</returns>
	public void setEntryID(int id)
	{
		m_entry_id = id;
	}
	
	/// <summary>
	/// IDを取得します。
	/// </summary>
	/// <returns>The entry I.</returns>
	public int getID()
	{
		return m_id;
	}
	
	/// <summary>
	/// IDを設定します。
	/// </summary>
	/// <returns>The entry I.</returns>
	public void setID(int id)
	{
		m_id = id;
	}
	
	/// <summary>
	/// オーナーIDを取得します。
	/// </summary>
	/// <returns>The owner I.</returns>
	public uint getOwnerID()
	{
		// Reads the plugin's race-init entry for this entrant, so it needs a valid m_entry_id and
		// the init output loaded.
		return m_plugin_import.GetRaceInitOut().entries[m_entry_id].owner.ownerID;
	}


	public ulong getHorseUniqueID()
	{
		return m_plugin_import.GetRaceInitOut().entries[m_entry_id].horse.uniqueID;
	}
	
	/// <summary>
	/// オーナー名を取得します。
	/// </summary>
	/// <returns>The owner I.</returns>
	public string getOwnerName()
	{
		// The owner name always comes from m_raceInitData, even in peer-to-peer races where
		// callStart reads m_netRaceInitData.
		return mGameCtx.m_raceInitData.mRaceUserData[m_entry_id].mUserName;
	}
	
	/// <summary>
	/// アイコンテクスチャを設定する
	/// </summary>
	/// <param name="texture">
	/// テクスチャー<see cref="Texture2D"/>
	/// </param>
	public void setIconTexture(Texture2D texture)
	{
		// Does nothing if the texture or arrow is missing, or if the arrow object has no RaceArrow
		// component.
		if(null != texture && null != m_race_arrow_obj)
		{
			RaceArrow arrow = m_race_arrow_obj.GetComponent<RaceArrow>();
			if(null != arrow)
			{
				arrow.setTriTexture(texture);
			}
		}
	}
	
	/// <summary>
	/// 自分の馬か。
	/// </summary>
	public bool isMine()
	{
		return m_is_mine;
	}
	
	/// <summary>
	/// 自分の馬かを設定する。
	/// </summary>
	/// <param name="isMine">
	/// 自分の馬か<see cref="bool"/>
	/// </param>
	public void setIsMine(bool isMine)
	{
		m_is_mine = isMine;
	}
	
	/// <summary>
	/// 計算前の入力を設定する
	/// </summary>
	public void setBeforeCalc(INPUT_TYPE op)
	{
		///入力の設定
		m_plugin_import.RaceProcBefore(m_entry_id, (int)op);
	}
	
	/// <summary>
	/// ゲット位置。
	/// </summary>
	/// <returns>The position.</returns>
	public Vector3 getPos()
	{
		return m_pos;
	}
	
	/// <summary>
	/// クォータニオンを得る。
	/// </summary>
	/// <returns>The quaternion.</returns>
	public Quaternion getQuaternion()
	{
		return m_quaternion;
	}
	
	/// <summary>
	/// ダストを設定する。
	/// </summary>
	public void setDustEmit(bool isEmit)
	{
		// m_dust_comp is assigned in callStart, so calling this earlier dereferences null.
		m_dust_comp.enableEmission = isEmit;
	}

	#region WINNING_RUN
	/// <summary>
	/// 勝ち走りの初期化
	/// </summary>
	public void initTransWinRun(uint rank) {

		// Seeding Unity's shared generator with the frame count also affects every later
		// UnityEngine.Random call, including the win-motion draws in MID_WIN_NORMAL_01_Proc.
		UnityEngine.Random.seed = Time.frameCount;

		// NORMAL_01 is the default, and it is kept when the race program lookup below fails.
		MOTION_ID winNextMotion = MOTION_ID.MID_WIN_NORMAL_01;

		// Ranks that RaceUtil does not treat as winner action trot. Winners pick by grade: G1 to
		// G3 get NORMAL_01 and every other grade gets TAP.
		if (RaceUtil.isWinnerAction((int)rank) == false) {

			winNextMotion = MOTION_ID.MID_WIN_TROT;

		} else {

			RaceProgram raceProgram;
			if (mGameCtx.mRaceParam.TryGetRaceProgram(mGameCtx.mCurrRaceProgram.mRaceID, out raceProgram)) {
			
				switch (raceProgram.mRaceGrade) {

				case GRADE.RACE_GRADE_G1:
				case GRADE.RACE_GRADE_G2:
				case GRADE.RACE_GRADE_G3:
					winNextMotion = MOTION_ID.MID_WIN_NORMAL_01;
					break;

				default:
					winNextMotion = MOTION_ID.MID_WIN_TAP;
					break;
				}
			}
		}
		
		// Resetting the counter lets MID_WIN_NORMAL_01_Proc draw one guts motion after its first
		// loop. m_win_motion_buff is the motion that updateTransWinRun requests every frame.
		mWinMotCount = 0;
		m_win_motion_buff = winNextMotion;
		motionUpdate(m_win_motion_buff);
		
		// 炎、火花設定
		if(m_fire_comp != null) {
			// Sparks and the overhead arrow are switched off for the winning run. Sparks are
			// checked for null because only some entrants have them.
			m_fire_comp.enableEmission = false;
			m_fire_trans.gameObject.SetActive(false);
		}
		
		if(null != m_race_arrow_obj) {
			m_race_arrow_obj.SetActive(false);
		}
	}

	/// <summary>
	/// 勝ち走りの更新
	/// </summary>
	/// <param name='cnt'>
	/// CNT<see cref="int"/>
	/// </param>
	public void updateTransWinRun(int cnt, int is_canter)
	{
		// calcWinningRunData must run before getWinningRunData, which returns the output for this
		// count and canter flag.
		m_plugin_import.calcWinningRunData(cnt, is_canter);
		PluginImport.WinRunDataOut o = m_plugin_import.getWinningRunData();

		Vector3 pos = new Vector3(o.posx, o.posy, o.posz);
		float ror = RaceUtil.getRotFromVec(new Vector2(o.vecx, -(o.vecz)));
		// The round type gives a multiplier (rnd) that flips the side vector used below.
		int rnd = RaceUtil.getRoundVal((ROUND_TYPE)(m_plugin_import.GetRaceInitOut().roundType));

		// The angle from getRotFromVec is in radians. It is negated and converted to degrees, and
		// 180 is added when it is used as the heading.
		float myrot = -(ror * 180f / Mathf.PI);
		Vector2 vec = new Vector2(o.vecz * rnd, -o.vecx * rnd);

		// The normalised side vector supplies the x and z Euler angles passed to directTrans, so
		// pitch and roll each stay within ±1 degree. The heading goes in y.
		Vector3 vector = new Vector3(vec.normalized.x, myrot + 180, vec.normalized.y);
		// Slant 0 means the winning run never banks the models, and motionUpdate is then driven
		// with the fixed win motion.
		directTrans(pos, vector, 0);
		motionUpdate(m_win_motion_buff);
		
	}
	#endregion

	/// <summary>
	/// 直接変換
	/// </summary>
	/// <param name='pos'>
	/// 位置<see cref="Vector3"/>
	/// </param>
	/// <param name='vec'>
	/// Vec<see cref="Vector3"/>
	/// </param>
	/// <param name='slant'>
	/// 傾き<see cref="float"/>
	/// </param>
	public void directTrans(Vector3 pos, Vector3 vec, float slant)
	{
		// 基本的な座標を計算します。
		m_pos = pos;
		m_vec = vec;
		// The Euler angles are in degrees: x is pitch, y heading and z roll. This unbanked
		// rotation is used for dust, sparks and shadow.
		m_quaternion = Quaternion.Euler(vec.x, vec.y, vec.z);
		
		// ダスト  
		m_dust_trans.localPosition = m_pos;
		m_dust_trans.rotation = m_quaternion;
		
		// 火花
		if(m_fire_comp != null) {
			Vector3 fireposition = m_pos;
			// Sparks sit 38 units above the horse's position and share its unbanked rotation.
			fireposition.y += 38f;
			
			m_fire_trans.localPosition = fireposition;
			m_fire_trans.rotation = m_quaternion;
		}
		
		// バンク(スリップ)
		Quaternion bankrot = Quaternion.Euler(vec.x, vec.y, vec.z - slant*150f);

		// 馬とジョッキー
		Transform tr = m_horse_trans;
		// Horse and jockey share one local position. Their rotation, assigned below, is bankrot,
		// the heading with slant × 150 degrees taken off the roll; for example slant 0.1 rolls
		// them 15 degrees.
		Vector3 temp = m_pos;
		m_jocky_trans.localPosition = temp;
		tr.localPosition = temp;
		
		// 影
		pos.y += 0.3f;
		// pos is the by-value parameter, so lifting the shadow 0.3 units does not change m_pos or
		// getPos.
		shadowObject_.transform.localPosition = pos;
		
		// 馬とジョッキーの回転
		m_horse_trans.rotation = m_jocky_trans.rotation = bankrot;
		
		// 影
		shadowObject_.transform.rotation = m_quaternion;
	}
	
	/// <summary>
	/// トランスをリセットする
	/// </summary>
	public void resetTrans()
	{
		// 基本的な座標
		m_pos = new Vector3(0, -100f, 0);
		// m_pos returns to y = -100, the same hidden height callStart uses, with zero orientation.
		m_vec = Vector3.zero;
		m_quaternion = Quaternion.identity;
		
		// ダスト
		m_dust_trans.localPosition = m_pos;
		m_dust_trans.rotation = m_quaternion;
		
		// 火花
		if(m_fire_comp != null) {
			Vector3 fireposition = m_pos;
			fireposition.y += 38f;
			
			m_fire_trans.localPosition = fireposition;
			m_fire_trans.rotation = m_quaternion;
		}
		
		// 馬とジョッキー
		Transform tr = m_horse_trans;
		Vector3 temp = m_pos;
		m_jocky_trans.localPosition = temp;
		tr.localPosition = temp;
		
		// 影
		m_pos.y += 0.3f;
		// Here the 0.3 lift is applied to m_pos itself, so after a reset getPos reports y = -99.7.
		shadowObject_.transform.localPosition = m_pos;
		
		// 馬とジョッキーの回転
		Transform tr2 = m_horse_trans;
		Quaternion temp2 = m_quaternion;
		m_jocky_trans.rotation = temp2;
		tr2.rotation = temp2;
		
		// 影
		shadowObject_.transform.rotation = m_quaternion;
	}
	
	/// <summary>
	/// フレンドか
	/// </summary>
	/// <returns>The friend B.</returns>
	public bool isFriendBool(_NetTask.RACEPLAYER_TYPE playerType)
	{
		// Tests only the bit with value 2. For example, player type 3 gives true and 1 gives
		// false.
		return ((int)playerType & 2) == 2;
	}
	
	/// <summary>
	/// ゴーストか
	/// </summary>
	/// <returns>The rival B.</returns>
	public bool isGhostBool()
	{
		// Plain equality works because callStart stores a single flag, never a combination. Each
		// is*Bool is true for exactly one category.
		return GhostFlag == isRival_;
	}
	
	/// <summary>
	/// ライバルか
	/// </summary>
	/// <returns>The rival B.</returns>
	public bool isRivalBool()
	{
		return RivalFlag == isRival_;
	}
	
	/// <summary>
	/// ユーザーライバルか
	/// </summary>
	/// <returns>The rival B.</returns>
	public bool isUserRivalBool()
	{
		return UserRivalFlag == isRival_;
	}
	
	/// <summary>
	/// ユーザーか
	/// </summary>
	/// <returns>The rival B.</returns>
	public bool isUserBool()
	{
		return UserFlag == isRival_;
	}

	public bool isClubMemberBool()
	{
		return ClubMemberFlag == isRival_;
	}
	
	public bool isClubRivalBool()
	{
		return ClubRivalFlag == isRival_;
	}

	#endregion

	#region エクスポートメソッド

	/// <summary>
	/// 写真リプレイの初期化
	/// </summary>
	public void PhotoReplayInit()
	{
		// Hides the spark object and stops both animations, so later OneFramePlay calls start from
		// a stopped state.
		if(m_fire_comp != null)
		{
			m_fire_comp.gameObject.SetActive(false);
		}
		
		if (m_horse_anim_comp.isPlaying)
		{
			m_horse_anim_comp.Stop();
		}
		
		if (m_jocky_anim_comp.isPlaying)
		{
			m_jocky_anim_comp.Stop();
		}
		
	}

	/// <summary>
	/// 動作終了フラグ
	/// </summary>
	private bool isHorseMoveComp;
	/// <summary>
	/// Set once a side has been posed by OneFramePlay. ResetMoveCompFlag clears both flags before a
	/// new pose.
	/// </summary>
	private bool isJockyMoveComp;

	/// <summary>
	/// 動作終了フラグをリセットする
	/// </summary>
	public void ResetMoveCompFlag(){
		isHorseMoveComp = false;
		isJockyMoveComp = false;
	}

	/// <summary>
	/// フレーム一時停止(一時停止するのは一コマのみ)
	/// </summary>
	/// <returns>true:発車済み
	/// false:未発車</returns>
	/// <param name="horse_anim_name">馬のアニメーション名</param>
	/// <param name="horse_anim_time">馬のアニメーション時間</param>
	/// <param name="jocky_anim_name">ジョッキーのアニメーション名</param>
	/// <param name="jocky_anim_time">ジョッキーのアニメーション時間</param>
	public bool OneFramePlay(string horse_anim_name, float horse_anim_time, string jocky_anim_name, float jocky_anim_time){

		// Called repeatedly with target clip times until both sides are posed. On a side whose
		// time differs and is stopped, the first call seeks the clip and plays it. A later call
		// then finds it playing, stops it and marks that side done. A side already at the exact
		// target time is marked done, stopping it if playing. The method returns true only when
		// both flags are set, for example on the second call when both sides needed seeking.
		bool _isNextRun = false;
		
		if(! isHorseMoveComp){

			// Uses exact float equality, so only an identical time skips the seek-and-play step.
			if(m_horse_anim_comp[horse_anim_name].time != horse_anim_time){

				if(! m_horse_anim_comp.isPlaying){

					m_horse_anim_comp[horse_anim_name].time = horse_anim_time;
					m_horse_anim_comp.Play(horse_anim_name);
					
				}else{

					//再生済みなので、動作を止める
					isHorseMoveComp = true;
					m_horse_anim_comp.Stop();
					
				}

			}else{
				
				if(m_horse_anim_comp.isPlaying){
					
					isHorseMoveComp = true;
					m_horse_anim_comp.Stop(horse_anim_name);
					
				}else{
					
					isHorseMoveComp = true;
					
				}
				
			}

		}
		
		if(! isJockyMoveComp){

			if(m_jocky_anim_comp[jocky_anim_name].time != jocky_anim_time){
				
				if(! m_jocky_anim_comp.isPlaying){
					
					m_jocky_anim_comp[jocky_anim_name].time = jocky_anim_time;
					m_jocky_anim_comp.Play(jocky_anim_name);
					
				}else{
					
					//再生済みなので、動作を止める
					isJockyMoveComp = true;
					m_jocky_anim_comp.Stop();
					
				}
				
			}else{
				
				if(m_jocky_anim_comp.isPlaying){
					
					isJockyMoveComp = true;
					m_jocky_anim_comp.Stop(jocky_anim_name);

				}else{
					
					isJockyMoveComp = true;
					
				}
				
			}
			
		}
		
		// Non-short-circuit AND of the two flags. It stays false until both sides have finished.
		_isNextRun = isHorseMoveComp & isJockyMoveComp;
		
		return _isNextRun;

	}

	/// <summary>
	/// 座標の更新
	/// </summary>
	/// <param name='cameraPos'>
	/// カメラ位置<see cref="Vector3"/>
	/// </param>
	public void updateTrans(Vector3 cameraPos, bool isMotionUpdate = true)
	{
		// Pulls this entrant's simulation output. The values are in radians, and slope and heading
		// are negated into degrees for the Euler angles.
		PluginImport.RaceProcOut.Horse outHorse = m_plugin_import.GetRaceHorse(m_entry_id);

		// 馬の向き
		float myrot = -(outHorse.ry * 180f / Mathf.PI);
		float slope = -outHorse.slope * 180 / Mathf.PI;


		m_vec.x = slope;
		m_vec.y = myrot + 180; 
			
		m_vec.z = 0f;
		m_pos.x = outHorse.x;
		m_pos.y = outHorse.y;
		m_pos.z = outHorse.z;
		// Pitch from slope, heading from ry, and roll handled inside directTrans by the
		// simulation's slant.
		directTrans(m_pos, m_vec, outHorse.slant);

		// The spark zone starts at the shortest straight distance plus 200, or plus 150 when the
		// course ID is 5. For example, a straight of 300 gives a threshold of 500, or 450 on that
		// course.
		float shortest_straight_distance = (float)m_plugin_import.GetRaceInitOut().fstraight_dis;

		// 残り距離が規定以下、速度50km/h以上、走行カウント10以上、ゴール前なら火花を出す
		float shortest_straight_distance_ = shortest_straight_distance + 200;
		bool isSherlock = mGameCtx.mCurrRaceProgram.mCourseID == 5U;
		if(isSherlock)
		{
			shortest_straight_distance_ -= 50;
		}
		
		// Sparks need all four conditions each frame; otherwise emission is turned off if a spark
		// system exists. goal_flg 1 ends them once the horse has finished.
		if(outHorse.rem_dis <= shortest_straight_distance_ && 
			outHorse.kph >= 50f && 
			outHorse.run_cnt >= 10 && 
			outHorse.goal_flg != 1 ) 
		{
			updateFireParticle(ref outHorse);
		}
		else if(m_fire_comp)
		{
			m_fire_comp.enableEmission = false;
		}

		// モーション決定
		MOTION_ID mot = MOTION_ID.MID_RUN_STRAIGHT_NORMAL;

		int curMot = outHorse.motion;

		// Until the start is seen, any code above 30 is treated as 2. That makes the first running
		// code play MID_START_00 and set isStarted. isStarted is never cleared here, so this only
		// happens once per instance.
		if(!isStarted && curMot > 30) curMot = 2;
		
		// Codes not listed, including 0, 1 and 4, fall through to MID_RUN_STRAIGHT_NORMAL. Each
		// listed group maps to one MOTION_ID.
		switch(curMot)
		{
			// ムチモーション
		case 38:
		case 39:
		case 44:
		case 45:
		case 50:
		case 51:
		case 56:
		case 57:
			mot = MOTION_ID.MID_RUN_STRAIGHT_MUCHI_00;
			break;
			
			// 追いモーション
		case 35:
		case 36:
		case 41:
		case 42:
		case 47:
		case 48:
		case 53:
		case 54:
			mot = MOTION_ID.MID_RUN_STRAIGHT_OI;
			break;
			
			// 抑えモーション
		case 37:
		case 43:
		case 49:
		case 55:
			mot = MOTION_ID.MID_RUN_STRAIGHT_OSAE;
			break;
			
			// ゲーム開始前の動作
		case 5:
			mot = MOTION_ID.MID_GATE_00;
			break;
		case 6:
			mot = MOTION_ID.MID_GATE_01;
			break;
		case 7:
			mot = MOTION_ID.MID_GATE_02;
			break;

		case 2:
		case 3:
			mot = MOTION_ID.MID_START_00;
			isStarted = true;
			break;
		default:
			break;
		}

		// Passing false keeps position updates going but leaves m_motion_time and the state
		// machine untouched.
		if (isMotionUpdate)
			motionUpdate(mot);

		// 矢印とか名前とかを調整します。
		bool isGhost = isGhostBool();
		// Every case accepted here had an arrow created in callStart. The arrow is turned toward
		// the camera, flipped 180 degrees and lifted 25 units above the horse.
		if (m_is_mine || isGhost || isRival_ != 0)
		{
			Vector3 objpos = m_pos;
			objpos.y += 25f;
			
			m_race_arrow_obj.transform.LookAt(cameraPos);
			m_race_arrow_obj.transform.Rotate(0f, 180f, 0f);
			
			m_race_arrow_obj.transform.transform.position = objpos;
		}
	}
	
	/// <summary>
	/// 走行モーションか
	/// </summary>
	/// <returns>
	/// はい。
	/// いいえ。
	/// </returns>
	/// <param name='mid'>
	/// モーションID。
	/// </param>
	private bool isRunMotion(MOTION_ID mid)
	{
		bool isRunMotion = false;

		// These five straight motions count as running. Their Init methods crossfade the jockey
		// between them instead of restarting both clips.
		if(mid == MOTION_ID.MID_RUN_STRAIGHT_MUCHI_00 ||
			mid == MOTION_ID.MID_RUN_STRAIGHT_MUCHI_01 ||
			mid == MOTION_ID.MID_RUN_STRAIGHT_NORMAL ||
			mid == MOTION_ID.MID_RUN_STRAIGHT_OI ||
			mid == MOTION_ID.MID_RUN_STRAIGHT_OSAE )
		{
			isRunMotion = true;
		}
		
		return isRunMotion;
	}
	
	/// <summary>
	/// 抑えモーションか
	/// </summary>
	/// <returns>
	/// はい。
	/// いいえ。
	/// </returns>
	/// <param name='mid'>
	/// モーションID。
	/// </param>
	private bool isRunOsaeMotion(MOTION_ID mid)
	{
		bool isRunOsaeMotion = false;
		
		if(mid == MOTION_ID.MID_RUN_STRAIGHT_OSAE )
		{
			isRunOsaeMotion = true;
		}
		
		return isRunOsaeMotion;
	}
	
	/// <summary>
	/// 勝ちモーションか
	/// </summary>
	/// <returns>
	/// はい。
	/// いいえ。
	/// </returns>
	/// <param name='mid'>
	/// モーションID。
	/// </param>
	private bool isWinMotion(MOTION_ID mid)
	{
		// The six win motions. Their Init methods swap only the jockey clip when the previous
		// motion was also a win motion.
		bool isWinMotion = false;
		
		if(mid == MOTION_ID.MID_WIN_GUTS_01 ||
			mid == MOTION_ID.MID_WIN_GUTS_02 ||
			mid == MOTION_ID.MID_WIN_NORMAL_00 ||
			mid == MOTION_ID.MID_WIN_NORMAL_01 ||
			mid == MOTION_ID.MID_WIN_TAP ||
			mid == MOTION_ID.MID_WIN_TROT)
		{
			isWinMotion = true;
		}
		
		return isWinMotion;
	}
	
	/// <summary>
	/// ゲートモーションか
	/// </summary>
	/// <returns>
	/// はい。
	/// いいえ。
	/// </returns>
	/// <param name='mid'>
	/// モーションID。
	/// </param>
	private bool isGateMotion(MOTION_ID mid)
	{
		bool isGateMotion = false;
		
		if(mid == MOTION_ID.MID_GATE_00 ||
			mid == MOTION_ID.MID_GATE_01 ||
			mid == MOTION_ID.MID_GATE_02)
		{
			isGateMotion = true;
		}
		
		return isGateMotion;
	}

	/// <summary>
	/// スタートモーションか
	/// </summary>
	/// <returns>
	/// はい。
	/// いいえ。
	/// </returns>
	/// <param name='mid'>
	/// モーションID。
	/// </param>
	private bool isStartMotion(MOTION_ID mid)
	{
		bool isRunStartMotion = false;
		
		if(mid == MOTION_ID.MID_START_00)
		{
			isRunStartMotion = true;
		}
		
		return isRunStartMotion;
	}

	#region モーション操作
	
	/// <summary>
	/// モーション更新
	/// </summary>
	/// <param name='mid'>
	/// モーション<see cref="MOTION_ID"/>
	/// </param>
	public void motionUpdate(MOTION_ID mid)
	{
		// m_motion_time advances at the current motion speed, so it tracks the clip time of clips
		// whose speed was set to m_motion_speed. The requested motion is stored before Proc, which
		// lets the running handler decide whether to switch.
		m_motion_time += Time.deltaTime * m_motion_speed;

		m_motion_state_buff = mid;
		m_motion_state.Proc();
	}

	#region ゲートブレーク
	/// <summary>
	/// ゲート00初期化
	/// </summary>
	public void MID_GATE_00_Init()
	{
		// 速度はランダム
		float speed = UnityEngine.Random.Range(0.9f, 1.0f);
		// One random speed from 0.9–1.0 is applied to both clips and to m_motion_speed, so the
		// loop checks below measure in clip time.
		m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_00].state.speed = speed;
		m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_GATE_00].state.speed = speed;
		m_motion_speed = speed;

		m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_00].state.name);
		m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_GATE_00].state.name);

		// Moving between gate motions keeps m_motion_time, so the loop position carries over.
		// Entering from any other motion starts at 0.
		if (isGateMotion(m_prev_motion_state) == false)
			m_motion_time = 0;	// ゲート以外からの遷移ならリセット
	}

	public void MID_GATE_00_Proc()
	{
		// ゲートモーション
		bool next_motion = false;
		// When the clip has passed its end, there is a one-in-three chance (Random.value below
		// 1/3) of allowing a gate change. The while loop wraps time back into range even if
		// several loops elapsed.
		if (m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_00].clipLength - m_motion_time < 0)
		{
			// ランダム
			if (UnityEngine.Random.value  * 3 < 1)
				next_motion = true;
			
			// 繰り返す
			while (m_motion_time >= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_00].clipLength)
				m_motion_time -= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_00].clipLength;
		}

		// A different gate motion is accepted only at a loop end that passed the random check. A
		// start request is accepted at once, at any time.
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_GATE_00 && isGateMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		else if(m_motion_state_buff != MOTION_ID.MID_GATE_00 && isStartMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
	}
	
	public void MID_GATE_00_Term()
	{
		// Term records the motion being left, which the next Init reads to decide between
		// resetting and continuing.
		m_prev_motion_state = MOTION_ID.MID_GATE_00;
	}
	/// <summary>
	/// ゲート01初期化
	/// </summary>
	public void MID_GATE_01_Init()
	{
		// 速度はランダム
		float speed = UnityEngine.Random.Range(0.9f, 1.0f);
		m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_01].state.speed = speed;
		// Every gate state uses the jockey's first gate clip; only the horse clip changes.
		m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_GATE_00].state.speed = speed;
		m_motion_speed = speed;
		
		m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_01].state.name);
		m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_GATE_00].state.name);
		
		if (isGateMotion(m_prev_motion_state) == false)
			m_motion_time = 0;	// ゲート以外からの遷移ならリセット
	}
	public void MID_GATE_01_Proc()
	{
		// ゲートモーション
		bool next_motion = false;
		// Unlike gate 00, reaching the loop end always allows a switch to another requested gate
		// motion.
		if (m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_01].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
			
			// ループバック
			while (m_motion_time >= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_01].clipLength)
				m_motion_time -= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_01].clipLength;
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_GATE_01 && isGateMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		else if(m_motion_state_buff != MOTION_ID.MID_GATE_01 && isStartMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
	}
	public void MID_GATE_01_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_GATE_01;
	}
	/// <summary>
	/// ゲート02初期化
	/// </summary>
	public void MID_GATE_02_Init()
	{
		// 速度はランダム
		float speed = UnityEngine.Random.Range(0.9f, 1.0f);
		m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_02].state.speed = speed;
		m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_GATE_00].state.speed = speed;
		m_motion_speed = speed;

		// ゲートモーション
		m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_02].state.name);
		m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_GATE_00].state.name);
		
		if (isGateMotion(m_prev_motion_state) == false)
			m_motion_time = 0;	// ゲート以外からの遷移ならリセット
	}
	public void MID_GATE_02_Proc()
	{
		// ゲートモーション
		bool next_motion = false;
		if (m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_02].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
			
			// ループバック
			while (m_motion_time >= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_02].clipLength)
				m_motion_time -= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_02].clipLength;
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_GATE_02 && isGateMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		else if(m_motion_state_buff != MOTION_ID.MID_GATE_02 && isStartMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
	}
	public void MID_GATE_02_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_GATE_02;
	}

	#endregion
	#region DIRECT_STRAIGHT
	/// <summary>
	/// ムチ00直線
	/// </summary>
	public void	MID_RUN_STRAIGHT_MUCHI_00_Init()
	{
		// Coming from a non-restraining run motion, only the jockey crossfades while the horse's
		// normal run clip and m_motion_time carry on. Otherwise both clips are restarted with
		// Play, but m_motion_time is not reset here.
		m_motion_speed = 1.0f;
		
		// 抑え以外の走行モーションからはクロスフェード
		if (isRunMotion(m_prev_motion_state) && isRunOsaeMotion(m_prev_motion_state) == false)
		{
			// 走行中のモーション
			m_jocky_anim_comp.GetComponent<Animation>().CrossFade(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_MUCHI_00].state.name);
		}
		else
		{
			// 暫定
			m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.name);
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_MUCHI_00].state.name);
		}
		
		// Copying the horse clip time puts the new jockey clip on the same stride phase.
		m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_MUCHI_00].state.time = 
			m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.time;
	}
	/// <summary>
	/// ムチ00直線
	/// </summary>
	public void MID_RUN_STRAIGHT_MUCHI_00_Proc()
	{
		// モーションが終わったら切り替える
		bool next_motion = false;
		// Loop length is the horse normal-run clip. The jockey whip clip does not decide when a
		// switch is allowed.
		if (m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
			
			// ループバック
			while (m_motion_time >= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].clipLength)
				m_motion_time -= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].clipLength;
		}
		
		// Other run motions take over only at a loop end. Win motions take over on the frame they
		// are requested.
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_RUN_STRAIGHT_MUCHI_00 && isRunMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		else if(isWinMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		
		// アニメ再調整
		float jockeyTime = m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_MUCHI_00].state.time;
		float horeseTime = m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.time;
		
		// The jockey is snapped back if it drifts more than 0.02 seconds from the horse. For
		// example, horse 0.50 and jockey 0.47 snaps to 0.50, while 0.49 is left alone.
		if (horeseTime - MOTION_DIFF_FRAME > jockeyTime || horeseTime + MOTION_DIFF_FRAME < jockeyTime)
		{
			m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_MUCHI_00].state.time = 
				m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.time;
		}
	}
	public void MID_RUN_STRAIGHT_MUCHI_00_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_RUN_STRAIGHT_MUCHI_00;
	}

	/// <summary>
	/// ムチ01直線
	/// </summary>
	public void	MID_RUN_STRAIGHT_MUCHI_01_Init()
	{
		// Same entry rules as the first whip motion, playing the second whip jockey clip over the
		// horse's normal run.
		m_motion_speed = 1.0f;
		
		// 抑え以外の走行モーションからはクロスフェード
		if (isRunMotion(m_prev_motion_state) && isRunOsaeMotion(m_prev_motion_state) == false)
		{
			// 順次モーション
			m_jocky_anim_comp.GetComponent<Animation>().CrossFade(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_MUCHI_01].state.name);
		}
		else
		{
			// 暫定
			m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.name);
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_MUCHI_01].state.name);
		}
		
		m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_MUCHI_01].state.time = 
			m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.time;
	}
	/// <summary>
	/// ムチ01直線
	/// </summary>
	public void MID_RUN_STRAIGHT_MUCHI_01_Proc()
	{
		// モーションが終わったら切り替える
		bool next_motion = false;
		if (m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
			
			// ループバック
			while (m_motion_time >= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].clipLength)
				m_motion_time -= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].clipLength;
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_RUN_STRAIGHT_MUCHI_01 && isRunMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		else if(isWinMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		
		// アニメ再調整
		float jockeyTime = m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_MUCHI_01].state.time;
		float horeseTime = m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.time;
		
		if (horeseTime - MOTION_DIFF_FRAME > jockeyTime || horeseTime + MOTION_DIFF_FRAME < jockeyTime)
		{
			m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_MUCHI_01].state.time = 
				m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.time;
		}
	}
	public void MID_RUN_STRAIGHT_MUCHI_01_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_RUN_STRAIGHT_MUCHI_01;
	}

	/// <summary>
	/// 一直線通常
	/// </summary>
	public void	MID_RUN_STRAIGHT_NORMAL_Init()
	{
		m_motion_speed = 1.0f;
		
		// Same crossfade rule as the whip motions. On a fresh start this one also resets
		// m_motion_time to 0.
		if (isRunMotion(m_prev_motion_state) && isRunOsaeMotion(m_prev_motion_state) == false)
		{
			// 作動中のモーション
			m_jocky_anim_comp.GetComponent<Animation>().CrossFade(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_NORMAL].state.name);
		}
		else
		{
			m_motion_time = 0;
			m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.name);
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_NORMAL].state.name);
		}
		
		m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_NORMAL].state.time = 
			m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.time;
	}
	/// <summary>
	/// 一直線通常
	/// </summary>
	public void MID_RUN_STRAIGHT_NORMAL_Proc()
	{
		// モーションが終わったら切り替える
		bool next_motion = false;
		if (m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
			
			// ループバック
			while (m_motion_time >= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].clipLength)
				m_motion_time -= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].clipLength;
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_RUN_STRAIGHT_NORMAL && isRunMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		else if(isWinMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		
		// アニメ再調整
		float jockeyTime = m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_NORMAL].state.time;
		float horeseTime = m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.time;

		if (horeseTime - MOTION_DIFF_FRAME > jockeyTime || horeseTime + MOTION_DIFF_FRAME < jockeyTime)
		{
			m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_NORMAL].state.time = 
				m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.time;
		}
	}
	public void MID_RUN_STRAIGHT_NORMAL_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_RUN_STRAIGHT_NORMAL;
	}

	/// <summary>
	/// 一直線 追いモーション
	/// </summary>
	public void	MID_RUN_STRAIGHT_OI_Init()
	{
		m_motion_speed = 1.0f;
		
		// The chase motion follows the same entry and resync rules as normal running, with its own
		// jockey clip.
		if (isRunMotion(m_prev_motion_state) && isRunOsaeMotion(m_prev_motion_state) == false)
		{
			// 作動中のモーション
			m_jocky_anim_comp.GetComponent<Animation>().CrossFade(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_OI].state.name);
		}
		else
		{
			m_motion_time = 0;
			m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.name);
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_OI].state.name);
		}
		
		m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_OI].state.time = 
			m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.time;
	}
	/// <summary>
	/// 一直線 追いモーション
	/// </summary>
	public void MID_RUN_STRAIGHT_OI_Proc()
	{
		// モーションが終わったら切り替える
		bool next_motion = false;
		if (m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
			
			// ループバック
			while (m_motion_time >= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].clipLength)
				m_motion_time -= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].clipLength;
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_RUN_STRAIGHT_OI && isRunMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		else if(isWinMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		
		// アニメ再調整
		float jockeyTime = m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_OI].state.time;
		float horeseTime = m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.time;
		
		if (horeseTime - MOTION_DIFF_FRAME > jockeyTime || horeseTime + MOTION_DIFF_FRAME < jockeyTime)
		{
			m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_OI].state.time = 
				m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL].state.time;
		}
	}
	public void MID_RUN_STRAIGHT_OI_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_RUN_STRAIGHT_OI;
	}

	/// <summary>
	/// 抑え直線
	/// </summary>
	public void	MID_RUN_STRAIGHT_OSAE_Init()
	{
		// Both horse and jockey crossfade into the restraining clips. m_motion_time is kept when
		// coming from any run motion and reset otherwise.
		m_motion_speed = 1.0f;
		
		// join animation
		if (isRunMotion(m_prev_motion_state) == false)
			m_motion_time = 0;
		
		m_horse_anim_comp.GetComponent<Animation>().CrossFade(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_OSAE].state.name);
		m_jocky_anim_comp.GetComponent<Animation>().CrossFade(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_OSAE].state.name);
	}
	/// <summary>
	/// 抑え直線
	/// </summary>
	public void MID_RUN_STRAIGHT_OSAE_Proc()
	{
		// モーションが終わったら切り替える
		bool next_motion = false;
		// This state loops on the horse restraining clip, so its loop length can differ from the
		// other run motions.
		if (m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_OSAE].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
			
			// ループバック
			while (m_motion_time >= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_OSAE].clipLength)
				m_motion_time -= m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_OSAE].clipLength;
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_RUN_STRAIGHT_OSAE && isRunMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		else if(isWinMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
		
		// アニメ再調整
		float jockeyTime = m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_OSAE].state.time;
		float horeseTime = m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_OSAE].state.time;
		
		if (horeseTime - MOTION_DIFF_FRAME > jockeyTime || horeseTime + MOTION_DIFF_FRAME < jockeyTime)
		{
			m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_OSAE].state.time = 
				m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_OSAE].state.time;
		}
	}
	public void MID_RUN_STRAIGHT_OSAE_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_RUN_STRAIGHT_OSAE;
	}

	#endregion
	#region WINNING_RUN

	/// <summary>
	/// 勝ち走りガッツ01初期化.
	/// </summary>
	public void MID_WIN_GUTS_01_Init()
	{
		// From another win motion only the jockey clip is replaced, and horse and motion time
		// continue. Otherwise both restart from 0.
		m_motion_speed = 1.0f;

		// 勝ちモーション中ならジョッキーのみ切り替え
		if (isWinMotion(m_prev_motion_state))
		{
			// 実行中のモーション
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_GUTS_01].state.name);
		}
		else
		{
			m_motion_time = 0;
			m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_WIN].state.name);
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_GUTS_01].state.name);
		}
	}
	/// <summary>
	/// 勝ち走りガッツ01.
	/// </summary>
	public void MID_WIN_GUTS_01_Proc()
	{
		// モーションが終わったら切り替える
		bool next_motion = false;
		// Loop length comes from the jockey's guts clip. At its end the request is overwritten
		// with NORMAL_01, so the state returns there on the same frame.
		if (m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_GUTS_01].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
			
			// 次の動き
			m_motion_state_buff = MOTION_ID.MID_WIN_NORMAL_01;
			
			// ループバック
			while (m_motion_time >= m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_GUTS_01].clipLength)
				m_motion_time -= m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_GUTS_01].clipLength;
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_WIN_GUTS_01 && isWinMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
	}
	public void MID_WIN_GUTS_01_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_WIN_GUTS_01;
	}

	/// <summary>
	/// 勝ち走りガッツ02初期化.
	/// </summary>
	public void	MID_WIN_GUTS_02_Init()
	{
		m_motion_speed = 1.0f;

		// 勝ちモーション中ならジョッキーのみ切り替え
		if (isWinMotion(m_prev_motion_state))
		{
			// 実行中のモーション
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_GUTS_02].state.name);
		}
		else
		{
			m_motion_time = 0;
			m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_WIN].state.name);
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_GUTS_02].state.name);
		}
	}
	/// <summary>
	/// 勝ち走りガッツ02.
	/// </summary>
	public void MID_WIN_GUTS_02_Proc()
	{
		// モーションが終わったら切り替える
		bool next_motion = false;
		if (m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_GUTS_02].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
			
			// 次の動き
			m_motion_state_buff = MOTION_ID.MID_WIN_NORMAL_01;
			
			// ループバック
			while (m_motion_time >= m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_GUTS_02].clipLength)
				m_motion_time -= m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_GUTS_02].clipLength;
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_WIN_GUTS_02 && isWinMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
	}
	public void MID_WIN_GUTS_02_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_WIN_GUTS_02;
	}

	/// <summary>
	/// 勝ち走りノーマル00初期化.
	/// </summary>
	public void	MID_WIN_NORMAL_00_Init()
	{
		m_motion_speed = 1.0f;

		{
			// This motion always restarts both clips and m_motion_time, whatever motion came
			// before.
			m_motion_time = 0;
			m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_WIN].state.name);
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_NORMAL_00].state.name);
		}
		
		m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_NORMAL_00].state.time = 
			m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_WIN].state.time;
	}
	/// <summary>
	/// 勝ち走りノーマル00.
	/// </summary>
	public void MID_WIN_NORMAL_00_Proc()
	{
		// モーションが終わったら切り替える
		bool next_motion = false;
		if (m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_NORMAL_00].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
			
			// ループバック
			while (m_motion_time >= m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_NORMAL_00].clipLength)
				m_motion_time -= m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_NORMAL_00].clipLength;
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_WIN_NORMAL_00 && isWinMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
	}
	public void MID_WIN_NORMAL_00_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_WIN_NORMAL_00;
	}
	/// <summary>
	/// 勝ち走りノーマル01初期化.
	/// </summary>
	public void	MID_WIN_NORMAL_01_Init()
	{
		m_motion_speed = 1.0f;

		// Always restarts both clips and motion time, even when coming back from a guts motion.
		m_motion_time = 0;
		m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_WIN].state.name);
		m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_NORMAL_01].state.name);
		
		m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_NORMAL_01].state.time = 
			m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_WIN].state.time;
	}
	/// <summary>
	/// 勝ち走りノーマル01.
	/// </summary>
	public void MID_WIN_NORMAL_01_Proc()
	{
		// モーションが終わったら切り替える
		bool next_motion = false;
		if (m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_NORMAL_01].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
			
			// ループバック
			while (m_motion_time >= m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_NORMAL_01].clipLength)
				m_motion_time -= m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_NORMAL_01].clipLength;
			
			// 初回のみ次のモーションを抽選
			if(mWinMotCount == 0)
			{
				mWinMotCount++;
				// 次の動き
				MOTION_ID next = MOTION_ID.MID_WIN_GUTS_01;

				int roll = UnityEngine.Random.Range(0, 10);
				if(roll > 5)
				{
					next = MOTION_ID.MID_WIN_GUTS_01;
				}
				else
				{
					next = MOTION_ID.MID_WIN_GUTS_02;
				}

			
			
				m_motion_state_buff = next;
			}
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_WIN_NORMAL_01 && isWinMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
	}
	public void MID_WIN_NORMAL_01_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_WIN_NORMAL_01;
	}


	/// <summary>
	/// 勝ち走りタップ初期化.
	/// </summary>
	public void MID_WIN_TAP_Init()
	{
		m_motion_speed = 1.0f;

		// Tap keeps looping while updateTransWinRun keeps requesting it. It only changes if a
		// different win motion is requested at a loop end.
		if (isWinMotion(m_prev_motion_state))
		{
			// 作動中のモーション
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_TAP].state.name);
		}
		else
		{
			m_motion_time = 0;
			m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_WIN].state.name);
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_TAP].state.name);
		}
	}
	/// <summary>
	/// 勝ち走りタップ.
	/// </summary>
	public void MID_WIN_TAP_Proc()
	{
		// モーションが終わったら切り替える
		bool next_motion = false;
		if (m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_TAP].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
			
			// ループバック
			while (m_motion_time >= m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_TAP].clipLength)
				m_motion_time -= m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_TAP].clipLength;
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_WIN_TAP && isWinMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
	}
	
	public void MID_WIN_TAP_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_WIN_TAP;
	}

	/// <summary>
	/// 勝ち走りトロット初期化.
	/// </summary>
	public void MID_WIN_TROT_Init()
	{
		m_motion_speed = 1.0f;

		if (isWinMotion(m_prev_motion_state))
		{
			// 作動中のモーション
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_TROT].state.name);
		}
		else
		{
			m_motion_time = 0;
			// Trot uses its own horse trot clip rather than the shared win-run clip.
			m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_WIN_TROT].state.name);
			m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_TROT].state.name);
		}
	}
	
	/// <summary>
	/// 勝ち走りトロット
	/// </summary>
	public void MID_WIN_TROT_Proc()
	{
		// モーションが終わったら切り替える
		bool next_motion = false;
		if (m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_TROT].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;

			// ループバック
			while (m_motion_time >= m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_TROT].clipLength)
				m_motion_time -= m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_TROT].clipLength;
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_WIN_TROT && isWinMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
	}
	
	/// <summary>
	/// 勝ち走りトロット終了
	/// </summary>
	public void MID_WIN_TROT_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_WIN_TROT;
	}

	#endregion WINNING_RUN

	/// <summary>
	/// スタート初期化.
	/// </summary>
	public void MID_START_00_Init()
	{
		// 速度はランダム
		float speed = UnityEngine.Random.Range(0.7f, 1.0f);
		// A random speed from 0.7–1.0 is shared by both start clips and m_motion_time. The horse
		// index here is the start entry of HORSE_MOTION_ID.
		m_horse_anim_state_list[(int)HORSE_MOTION_ID.MID_START_00].state.speed = speed;
		m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_START_00].state.speed = speed;
		m_motion_speed = speed;

		// モーション時間をリセット
		m_motion_time = 0;
		
		// アニメーションが再生される
		m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.MID_START_00].state.name);
		m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_START_00].state.name);
	}
	/// <summary>
	/// スタート
	/// </summary>
	public void MID_START_00_Proc()
	{
		// モーションが終わったら切り替える
		bool next_motion = false;
		// Time is not wrapped, so after the clip ends every frame qualifies and the first run
		// request switches out. Before the end, run requests are ignored.
		if (m_horse_anim_state_list[(int)HORSE_MOTION_ID.MID_START_00].clipLength - m_motion_time < 0)
		{
			// 終わり！
			next_motion = true;
		}
		
		if (next_motion && m_motion_state_buff != MOTION_ID.MID_START_00 && isRunMotion(m_motion_state_buff))
		{
			m_motion_state.Set(m_motion_state_buff);
		}
	}
	/// <summary>
	/// スタート終了
	/// </summary>
	public void MID_START_00_Term()
	{
		m_prev_motion_state = MOTION_ID.MID_START_00;
	}

	public void setWarmUp(MOTION_ID motID){
		// Sets the state and the buffer to the given motion, then starts the gate clips directly.
		// The warm-up Proc plays its chosen clips each time it runs.
		m_motion_state.Set(motID);
		m_win_motion_buff = motID;
		
		m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_GATE_00].state.name);
		m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_GATE_00].state.name);
	}


	public void	setMatchInfo()
	{
		// The state returns to gate 00, but the win clips are played from one shared random
		// fraction (0–0.9) of their lengths. For example, 0.5 on a 2-second horse clip starts at 1
		// second, with the jockey at the same fraction.
		m_motion_state.Set(MOTION_ID.MID_GATE_00);
		m_win_motion_buff = MOTION_ID.MID_GATE_00;

		AnimationState animWinHorseAnimation = m_horse_anim_state_list[(int)HORSE_MOTION_ID.HID_RUN_WIN].state;
		AnimationState animWinJockeyAnimation = m_jocky_anim_state_list[(int)JOCKEY_MOTION_ID.JID_RUN_WIN_NORMAL_01].state;

		m_horse_anim_comp.GetComponent<Animation>().Stop();
		m_jocky_anim_comp.GetComponent<Animation>().Stop();

		// アニメ再調整
		float time = UnityEngine.Random.Range(0.0f, 0.9f);
		animWinHorseAnimation.time = time * animWinHorseAnimation.length;
		animWinJockeyAnimation.time = time * animWinJockeyAnimation.length;
		
		m_horse_anim_comp.GetComponent<Animation>().Play(animWinHorseAnimation.name);
		m_jocky_anim_comp.GetComponent<Animation>().Play(animWinJockeyAnimation.name);
	}
	#endregion MOTION

	/// <summary>
	/// ウォームアップ初期化。
	/// </summary>
	public void MID_WARM_UP_Init()
	{
		// (int)(Random.value × 10) gives 0–9, and 10 when value is exactly 1, which the default
		// case sends to trot. Trot, win run and normal run each take three values, and restraining
		// takes one. runCountAdd is 2 only for trot. Speed is 0.9 for trot, 1.0 for win, and
		// otherwise stays at 0.8.
		runCountAdd = 2;

		{
			m_motion_speed = 0.8f;
			m_motion_time = 0;
			
			m_horse_anim_comp.enabled = true;
			m_jocky_anim_comp.enabled = true;

			switch ((int)(UnityEngine.Random.value * 10))
			{
			default:
			case 0:
			case 1:
			case 2:
				_horseMotID = (int)HORSE_MOTION_ID.HID_RUN_WIN_TROT;
				_jockeyMotID = (int)JOCKEY_MOTION_ID.JID_RUN_WIN_TROT;
				m_motion_speed = 0.9f;
				break;
			case 3:
			case 4:
			case 5:
				_horseMotID = (int)HORSE_MOTION_ID.HID_RUN_WIN;
				_jockeyMotID = (int)JOCKEY_MOTION_ID.JID_RUN_WIN_NORMAL_01;
				runCountAdd = 6;
				m_motion_speed = 1.0f;
				break;
			case 6:
			case 7:
			case 8:
				_horseMotID = (int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL;
				_jockeyMotID = (int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_NORMAL;
				runCountAdd = 6;
				break;
			case 9:
				_horseMotID = (int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_OSAE;
				_jockeyMotID = (int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_OSAE;
				runCountAdd = 6;
				break;
			}


			// Only the chosen pair of clips gets the warm-up speed. MID_WARM_UP_Term puts every
			// clip back to 1.0.
			m_horse_anim_state_list[_horseMotID].state.speed = m_motion_speed;
			m_jocky_anim_state_list[_jockeyMotID].state.speed = m_motion_speed;
		}
	}
	public void MID_WARM_UP_Proc()
	{
		// Each Proc re-enables both Animation components and plays the chosen clips again, so a
		// clip that stopped or was disabled comes back.
		m_horse_anim_comp.enabled = true;
		m_jocky_anim_comp.enabled = true;

		m_horse_anim_comp.GetComponent<Animation>().Play(m_horse_anim_state_list[_horseMotID].state.name);
		m_jocky_anim_comp.GetComponent<Animation>().Play(m_jocky_anim_state_list[_jockeyMotID].state.name);
	}

	public void MID_WARM_UP_Term()
	{
		// Resets the speed of every clip in both tables, which also clears the random speeds set
		// by the gate and start Inits.
		for (int i = 0; i < (int)HORSE_MOTION_ID.HID_MAX; i++)
			m_horse_anim_state_list[i].state.speed = 1.0f;
		for (int i = 0; i < (int)JOCKEY_MOTION_ID.JID_MAX; i++)
			m_jocky_anim_state_list[i].state.speed = 1.0f;

		m_prev_motion_state = MOTION_ID.MID_WARM_UP;
	}
	/// <summary>
	/// マスクを見るウォームアップ初期化。
	/// </summary>
	public void MID_WARM_UP_LOOK_MASK_Init()
	{
		{
			m_motion_speed = 0.8f;
			m_motion_time = 0;
			
			m_horse_anim_comp.enabled = true;
			m_jocky_anim_comp.enabled = true;


			// The look-mask warm-up always uses the normal run clips at 0.8 speed, with
			// runCountAdd 6.
			_horseMotID = (int)HORSE_MOTION_ID.HID_RUN_STRAIGHT_NORMAL;
			_jockeyMotID = (int)JOCKEY_MOTION_ID.JID_RUN_STRAIGHT_NORMAL;
			runCountAdd = 6;
						
			m_horse_anim_state_list[_horseMotID].state.speed = m_motion_speed;
			m_jocky_anim_state_list[_jockeyMotID].state.speed = m_motion_speed;
		}
	}
	public void MID_WARM_UP_LOOK_MASK_Proc()
	{
		// runCountAdd is set to 6 on every frame before the shared warm-up Proc plays the clips.
		runCountAdd = 6;
		MID_WARM_UP_Proc();
	}

	public void MID_WARM_UP_LOOK_MASK_Term()
	{
		MID_WARM_UP_Term();
	}

	#endregion

	/// <summary>
	/// 馬の動きを調整するためのSetactiveメソッド
	/// </summary>
	/// <param name="isActive"></param>
	public void setActive(bool isActive)
	{
		// Hides or shows the horse, the jockey and the shadow together. Dust, sparks, arrow and
		// label are not affected.
		m_horse_trans.gameObject.SetActive(isActive);
		m_jocky_trans.gameObject.SetActive(isActive);
		
		shadowObject_.SetActive(isActive);
	}

	/// <summary>
	/// ウォームアップ走行の更新。
	/// </summary>
	/// <param name='cnt'>
	/// CNT<see cref="float"/>
	/// </param>
	/// <param name='is_canter'>
	/// キャンターかどうか<see cref="int"/>
	/// </param>
	/// <param name='id'>
	/// ID<see cref="int"/>
	/// </param>
	public void updateTransWarmUpRun(float cnt, int is_canter, int id)
	{
		float haCount = cnt;
		
		switch((HORSE_MOTION_ID)_horseMotID)
		{
		case HORSE_MOTION_ID.HID_RUN_WIN_TROT:
			break;
		case HORSE_MOTION_ID.HID_RUN_WIN:
			break;
		}
		
		// cnt is truncated to int (12.7 becomes 12) and passed with is_canter to the winning-run
		// update. Warm-up placement and motion therefore come from calcWinningRunData and
		// m_win_motion_buff.
		updateTransWinRun((int)haCount, is_canter);
	}
	
	/// <summary>
	/// 手綱を非表示
	/// </summary>
	public void hideTaduna()
	{
		// Both rein objects are public references and must be assigned, or SetActive throws.
		m_tadunaL.SetActive(false);
		m_tadunaR.SetActive(false);
	}
	/// <summary>
	/// AnimInfo is a struct, so callStart changes table entries through the array index. Changing a
	/// copied element in a local variable would leave the table unchanged.
	/// </summary>
	public struct AnimInfo
	{
		public AnimationState state;
		public float clipLength;

		public void init()
		{
			state = new AnimationState();
			clipLength = 0.0f;
		}

	}

#region プライベートな心
	
	/// <summary>
	/// 速度
	/// </summary>
	private float m_motion_speed = 1.0f;

	/// <summary>
	/// モーションステート
	/// </summary>
	private Util.Mode<HorseMove, MOTION_ID> m_motion_state;

	/// <summary>
	/// トランスフォームホース
	/// </summary>
	private Transform m_horse_trans;

	/// <summary>
	/// ジョッキー
	/// </summary>
	private Transform m_jocky_trans;

	/// <summary>
	/// 馬のアニメーション
	/// </summary>
	private Animation m_horse_anim_comp = null;

	/// <summary>
	/// ジョッキーのアニメーション.
	/// </summary>
	private Animation m_jocky_anim_comp = null;

	/// <summary>
	/// 馬のLOD制御。
	/// </summary>
	public GameObject m_horse_lod_ctrl_obj;

	/// <summary>
	/// ジョッキーのLOD制御.
	/// </summary>
	public GameObject m_jockey_lod_ctrl_obj;

	/// <summary>
	/// マーレース矢 - オブジェクト
	/// </summary>
	public GameObject m_race_arrow_obj = null;

	/// <summary>
	/// レース矢印のプレハブ
	/// </summary>
	public GameObject m_race_arrow_prefab = null;

	/// <summary>
	/// 位置
	/// </summary>
	private Vector3 m_pos = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// 向き
	/// </summary>
	private Vector3 m_vec = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// 回転
	/// </summary>
	private Quaternion m_quaternion = Quaternion.identity;
	
	/// <summary>
	/// rival.
	/// </summary>
	private const int RivalFlag		= 1<<0;		//  1:16進 0000 0001
	private const int UserRivalFlag	= 1<<1;		//  2:16進 0000 0010
	
	private const int ClubMemberFlag= 1<<2;		//  4:16進 0000 0100
	private const int ClubRivalFlag	= 1<<3;		//  8:16進 0000 1000
	private const int GhostFlag		= 1<<4;		// 16:16進 0001 0000
	
	private const int UserFlag		= 1<<5;		// 32:16進 0010 0000
	/// <summary>
	/// If is rival.
	/// </summary>
	private int isRival_ = 0;
	
	/// <summary>
	/// 馬のテクスチャ。
	/// </summary>
	/// <value>
	/// 馬のテクスチャ。
	/// </value>
	public HorseTextureChange2 mHorseTextureChange2;

	/// <summary>
	/// ジョッキーのテクスチャ。
	/// </summary>
	/// <value>
	/// ジョッキーのテクスチャ。
	/// </value>
	public JockeyTextureChange2 mJockeyTextureChange2;

	/// <summary>
	/// カラープロパティID。
	/// </summary>
	private int colorId_;

    /// <summary>
	/// 火花の色
    /// </summary>
	readonly Color[] Colors = new Color[3] { new Color(10.0f / 255.0f, 10.0f / 255.0f, 255.0f / 255.0f, 1.0f), new Color(0f / 255.0f, 255.0f / 255.0f, 15.0f / 255.0f, 1.0f), new Color(255.0f / 255.0f, 110.0f / 255.0f, 110.0f / 255.0f, 1.0f) };
	/// <summary>
	/// Indexed by the race condition value (0–3) in calcSpeedBias. The result is a km/h offset
	/// added to speed before choosing the spark colour.
	/// </summary>
	static readonly float[] TurfSurfaceSpdTb = { 0, 0.9f, 1.8f, 2.7f };
	static readonly float[] DirtSurfaceSpdTb = { 2.0f, 1.3f, 0f, 0.4f };
	float speedBias_;

#endregion

	/// <summary>
	/// スタート済みか
	/// </summary>
	bool isStarted = false;

#region モーション

	/// <summary>
	/// モーション・ステート・バフ
	/// </summary>
	MOTION_ID m_motion_state_buff = MOTION_ID.MID_GATE_00;

	/// <summary>
	/// 前回のモーション
	/// </summary>
	MOTION_ID m_prev_motion_state = MOTION_ID.MID_GATE_00;

	/// <summary>
	/// 馬とジョッキーのモーション時間の許容誤差
	/// </summary>
	const float MOTION_DIFF_FRAME = 0.02f;
	
#endregion

#region 勝ち
	
	/// <summary>
	/// 勝ちモーションバッファ
	/// </summary>
	MOTION_ID m_win_motion_buff = MOTION_ID.MID_WIN_GUTS_01;
#endregion
	/// <summary>
	/// Trot is the default until a warm-up Init picks another pair. These indexes go straight into
	/// the clip tables.
	/// </summary>
	int _horseMotID = (int)HORSE_MOTION_ID.HID_RUN_WIN_TROT;
	int _jockeyMotID = (int)JOCKEY_MOTION_ID.JID_RUN_WIN_TROT;
#region モーション系
	
	/// <summary>
	/// The warm-up Inits set this to 2 for trot and 6 for the other choices, and the look-mask Proc
	/// keeps it at 6.
	/// </summary>
	public float runCountAdd = 2;
#endregion
}
