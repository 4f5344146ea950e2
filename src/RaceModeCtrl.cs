/*
 * Sets up the race scene's on-screen UI and keeps the player's last race result packet on local
 * storage. raceMainGUIStartInit picks the button set for the control mode and turns the screen
 * into a replay view when needed. horseListGUIStartInit and resultListGUIInit fill two 16-row
 * boards, runners before the race and finish order after it, and register each row's friend and
 * rival icons with an IconBlinkCtrl. The result packet is encrypted before it is written. An MD5
 * of the encrypted bytes is stored in PlayerPrefs under the file path, so
 * ExistsRaceResultPacketFile can tell whether the file still matches what was written.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using Util;
public partial class RaceModeCtrl : Photon.MonoBehaviour
{
	private const float MaxWaitTime0 = 30f;
	private const float MaxWaitTimeStarter = 6.5f;
	private const float MaxWaitTime = 29.9f;
	private const float MaxWaitTimeWarmUp = 300f;
	private const float MaxWaitTimePreRetry = 5f;
	private const float MaxWaitTimeClubMatch = 5f;
	private const float MaxWaitTimeMatchTitle = 10f;
	private const float MaxWaitTimeMatch = 30f;
	private const float MaxWaitTimePromoteTitle = 10f;
	private const float DialogZ = -10f;
	public GameObject m_netInputSyncObj; // InputSyncに使用する
	public GameObject ProgramListEntryPrefab;
	public GameObject ResultListEntryPrefab;
	public GameObject livePrefab_;
	public HorseNameAttr m_horse_name_attr_comp; // ウマ名、タマゴ絵情報
	public InputMng m_input_mng_comp; // ゲーム入力管理
	/// <summary>
	/// Only when this is true does resultListGUIInit show or hide the warning that the master
	/// client changed during the race.
	/// </summary>
	private bool m_is_p2p = false;
	private GameObject m_start_gate_obj; // ゲート
	private InputSync m_input_sync_comp; // 入力同期
	private NetInputSync[] m_net_input_sync_comp;	// 入力同期の同期判定用
	private NetInputSync[] m_nic_comp;  // 入力同期(2P)の同期判定用
	//リプレイ用
	public GameObject replayLoadingEffectPrefab_;
	public NetPhotoReplaySync m_net_photo_replay_sync_comp;
	private GameObject replayLoadingEffect_;
	private int photoReplayWaitFrameCount = 0;
	private int photoReplaySnapShotNum = 0;
	private int photoReplayLoadingWaitFrame = 0;
	private bool isPhotoReplayNow = false;	//リプレイ前の処理中かどうか
	private const int photoReplayWaitFrameCountMax = 200;	//200フレーム待つ
	private bool photoReplayEnable = false;	//リプレイが有効かどうか
	//クラブマッチ
	private bool isClubMatch;
	private int m_cnt; // カウンタ
	private float m_timer; // タイマ
	private float m_matchTimer;
	private CustomInput m_input; // 単押し判定用
	private int m_rocket_start; // ロケットスタートの有効、無効
	/// <summary>
	/// Each flag is its own bit (1, 2, 4, 8, 16, 32) in m_flags, so all the boolean states share
	/// one uint and can be set or cleared independently.
	/// </summary>
	private const uint Flag_Gate_Open = 1 << 0; // ゲートが開いたフラグ
	private const uint Flag_Tutorial = 1 << 1; // チュートリアル
	private const uint Flag_Vibration = 1 << 2; // バイブレーション
	private const uint Flag_GetTimeBonus = 1 << 3; // タイムボーナス受け取り判定
	private const uint Flag_HaveTimeBonus = 1 << 4; // タイムボーナスを持っているか
	private const uint Flag_Retry = 1 << 5;     // リトライか
	private uint m_flags = 0;
    private GameContext mGameCtx;
	 
	private uint m_prev_xp;
	private uint m_prev_gp;
	private uint m_prev_owner_rank;

	// ウマ用ライフバー、魔法ゲージ
	public RaceRader m_race_rader_ctrl_comp; // レーダー
	public GameObject[] m_name_pt_prefab; 	// リザルト画面顔
	public GameObject[] m_name_p_prefab; 	// リザルト画面顔
	public GameObject[] m_result_number_prefab; // リザルト画面数字
	/// <summary>
	/// Arrays of 16 here and below line up with the 16 entries that every loop in this class walks
	/// over.
	/// </summary>
	private GameObject[] m_result_number_obj = new GameObject[MAX_PLAYER_NUM]; // 数字オブジェクト
	public GameObject[] m_number_obj; // 表示する数字オブジェクト
	private Vector3[] m_number_pos = new Vector3[3]; // 数字表示位置（１桁目、２桁目、終わり）
	private int[] m_before_number = new int[3]; // 数字表示用
	public SpriteText m_wining_run_txt_comp; // 「残り○○ｍ」文字
	public SpriteText m_distance_text_comp; // 「残り○○ｍ」文字
	private EffectUtil.BlinkEff m_wining_run_txt_eff; // ブリンクエフェクト
	//20160223端末の警告認識不具合でリプレイ時に再接続が出る不具合があるので強制削除に対応
	private List<uint> mDisconnectUserIDList = new List<uint>();
	public int m_my_id = -1; // ID
	public GameObject m_gui_obj; // gui
	private GameObject m_result_number_base_obj; // result_number_base

	private int m_my_index = -1; // index
	private int m_before_rank_id; // 以前のランク
	/// <summary>
	/// The index is the row order of the runner board; horseListGUIStartInit maps row i to the race
	/// entry through m_horses[i].getID().
	/// </summary>
	HorseMove[] m_horses = new HorseMove[MAX_PLAYER_NUM]; // ウマの参照

	// アシストボタン
	public GameObject m_assist_button_obj;
	public GameObject m_assist_grad_obj;
	public GameObject m_assist_whip_bt_obj;
	private raceButton m_assist_whip_bt_copm;
	public AssistButtonMainEff m_assist_bt_main_eff_comp;


	public raceButton m_whip_bt_comp; // コントローラー鞭ボタン
	public raceButton m_chase_bt_comp; // 追込みボタン
	public raceButton m_hold_bt_comp; // ハミ掛けボタン
	public UIButton m_cam_btn;
	public raceGaugePointAction m_race_gauge_point_act_comp; // ハートアニメ用
	private StatusHeartEffect m_heart_eff_comp; // ハートのエフェクトコンポーネント
	public int[] favoriteID = new int[MAX_PLAYER_NUM];

	// 決まり手ロゴ
	public GameObject m_race_title_prefab; // 中央タイトルプレハブ（-- ＲＡＣＥ --）

	private GameObject m_program_band_obj;
	private ShoukakusenMixer m_program_band_comp;

	// 出走馬確定フェーズ
	private GameObject m_daily_program_obj;
	/// <summary>
	/// Holds one icon slot per runner row (16 in all), each filled by horseListGUIStartInit.
	/// </summary>
	private IconBlinkCtrl m_dp_ibcomp;

	// リザルトフェーズ
	private GameObject m_result_program_obj;
	/// <summary>
	/// Holds one icon slot per finishing position, filled by resultListGUIInit in rank order.
	/// </summary>
	private IconBlinkCtrl m_rp_ibcomp;

	// 報酬獲得フェーズ
	private const int REWARD_GUI_NUM = 3;
	public GameObject[] m_rewardlist_obj;
	public GameObject m_recordStampObj;
	public GameObject m_recordKingObj;
	private SpriteText m_rewardlist0_comment_comp;
	private SpriteText m_rewardlist1_prize_comp;
	private SpriteText m_rewardlist1_horse_earn_comp;
	private SpriteText m_rewardlist1_owner_earn_comp;

	// ネットワークウマ
	private int m_niCounter = 0; // カウンタ
	public GameObject m_data_match_title_prefab;
	public GameObject m_club_match_title_prefab;
	public GameObject m_club_info_prefab;

	private GameObject m_target_obj;
	//v.3の新スタート
	public GameObject m_rocket_start_obj; // ロケットスタートオブジェクト
	private RocketStartManager m_rocket_start_comp;
	private bool m_is_rocket_start_end;

	public GameObject m_seq_xp_up_prefab;
	private GameObject m_seq_xp_up_obj;
	public GameObject m_seq_gp_up_prefab;
	private GameObject m_seq_gp_up_obj;
	public GameObject m_seq_owner_rnk_up_prefab;
	private GameObject m_seq_owner_rnk_up_obj;

	private NetworkStateSync m_network_state_sync_comp;
	private GameObject m_network_state_sync_obj;

	// スターター処理
	public GameObject[] m_rank_prefab;
	private GameObject m_rank_obj;
	public StarterMove m_starter_move_comp;
	public GameObject m_rocket_start_disp;

	// リトライ用
	public UIButton m_replay_button; // リタイアボタン

	public GameObject ownerRankWinPrefab_;
	public GameObject ownerRankLosePrefab_;
	public GameObject retryLosePrefab_;
	public GameObject ownerRankResultPrefab_;
	/// <summary>
	/// resultListGUIInit reads mRewardMoney indexed by rank and mRewardClubPoint indexed by the
	/// horse's race result, and only outside auto races.
	/// </summary>
	private _NetTask.SendRaceResultRepPacket m_race_result_rep;
	/// <summary>
	/// resultListGUIInit treats the owner as capped when mJockeyPoint equals mCeilPoint.
	/// </summary>
	private _NetTask.OwnerGradeInfo prevOwnerGrade_;
	private OwnerRankResult.RankMode rankMode_;
	private _NetTask.CvcRaceResultRepPacket m_cvc_result_rep;

	public GameObject clubLeagueMatchResultPrefab_;
	public GameObject replayGUIPrefab_;

	public GameObject replayResultPrefab_;

	public GameObject m_resultProgram; // リザルトプログラム
	public UIButton m_resultNextBtn;
	public UIButton m_resultReplayBtn;

	public GameObject m_resultAutoRaceUIGroup;
	public UIButton m_replaySkipBtn;
	private bool isAutoRaceReplaySkip = false;

	private bool m_is_final_straight; // ファイナルストレートフラグ
	private bool m_finish_xp_effect; // ＸＰエフェクトフィニッシュフラグ

	private GameObject m_common_dialog_obj; // 共通ダイアログオブジェクト
	private _NetTask.TaskBase mTask = null;
	private _NetTask.TaskBase mResultTask = null;

	private PluginImport m_plugin_import; // プラグインインポートの参照
	private TutorialRaceBase m_tutorial_race_base_obj; // チュートリアル用BASEオブジェクトの参照
	public RaceBeforeSetting mRaceBeforeSetting;

	private const string LiveName = "Live";

	/// <summary>
	/// OnDialogFinishReplay moves this machine to RS_TERM when the player confirms ending a replay.
	/// </summary>
	private Util.Mode<RaceModeCtrl, RACE_STATE> m_rs_state;	// ステートマシン

	private DIALOG_MODE mDialogMode = DIALOG_MODE.NONE;	// ダイアログモード
	
	private RaceSceneCamera.SCENE m_scene;	// カメラシーン

	////////////////////////////
	//ラグ表示用
	private GameObject m_LagIngegator; // ラグメーター
	private float m_LagThreshold; // ラグ値設定
	private int m_LagDisplayFrame; // 表示フレーム数
	private int m_LagDisplayFrameCnt; // 表示フレームカウント
	private float m_LagBlinkFrame; // ブリンクフレーム
	private const int MaxLagFrame = 90; // 最大ラグ数

	private int mLagFrame = 0;
	////////////////////////////
	//マップ
	public GameObject m_course_map_obj; // マップオブジェクト
	public CourseMap m_course_map_comp;
	private COURSE_MAP_TEX m_course_map_tex_state = COURSE_MAP_TEX.NONE; // 現在のステート
	private COURSE_MAP_TEX m_before_course_map_tex_state = COURSE_MAP_TEX.NONE; // 前回のステート
	private float CourseMapCameraOffsetY = 200f;

	public GameObject m_twitterDialogPrefab;
	private string m_twitterMsg;

	public RaceSceneCamera m_race_scene_camera_comp;// レースシーンコンポーネント

	private ParticleSystem m_rain_comp; // 雨
	private bool m_is_auto_tutorial;
// Gallop再生IDは4つまで
	const int gallopPlayMax= 4;
	int[] m_gallop_play_id;	// ギャロップ再生中は0以上
	const float pitchRangeMin = 0.8f;	// 早い方のピッチ
	const float pitchRangeMax = 1.5f;	// 遅い方のピッチ
	///////////////////////////////////////////////////
	public int mTotalFavorite = 0;
	///////////////////////////////////////////////////
	private bool isWarmUpMode = false;
	private int mChangeCamID = 0;
	private float mRunCount = 0.0f;
	public GameObject WarmUpPanel;
	private WarmUpPanelScript mWarmUpPanel;
	
	private Util.Mode<RaceModeCtrl, WINNING_ACT> m_winning_act;
	                                                     
	private int m_reward_item_cnt;
	private const int AUTO_TRUE = 1;
	private const int AUTO_FALSE = 0;
	private const float FirstCvcResultWaitTime = 1f;
	private const float CvcResultWaitTime = 0.5f;
	private float m_CvcResultWaitTimeCount;
	private bool m_isFirstCvcResultWaited;
	private bool m_isSendCvcRaceResult;
	private _NetTask.SERVER_RESULT m_isSendCvcRaceResultReply;
	private bool toMain;
	private bool needRebootOnFail;
	float mCamChangeCount = 999.0f;
	float mRunCountAdd = 1.0f;
	int camLookID = -1;

	// ゲートが開いたか
	private bool m_is_start_gate_open
	{
		// Tests the single bit; for example m_flags = 5 (gate open plus vibration) gives true
		// here.
		get { return (m_flags & Flag_Gate_Open) != 0; }
		set
		{
			// Setting ORs the bit in and clearing ANDs with its complement, so the other flags are
			// left alone; with m_flags = 5, clearing gate open leaves 4.
			if (value) m_flags |= Flag_Gate_Open;
			else m_flags &= ~Flag_Gate_Open;
		}
	}

	// チュートリアルか
	private bool m_is_tutorial
	{
		get { return (m_flags & Flag_Tutorial) != 0; }
		set
		{
			if (value) m_flags |= Flag_Tutorial;
			else m_flags &= ~Flag_Tutorial;
		}
	}

	// バイブレーション
	private bool m_is_vib
	{
		get { return (m_flags & Flag_Vibration) != 0; }
		set
		{
			if (value) m_flags |= Flag_Vibration;
			else m_flags &= ~Flag_Vibration;
		}
	}

	// タイムボーナス受け取り判定
	private bool m_is_gettimebonus
	{
		get { return (m_flags & Flag_GetTimeBonus) != 0; }
		set
		{
			if (value) m_flags |= Flag_GetTimeBonus;
			else m_flags &= ~Flag_GetTimeBonus;
		}
	}

	// タイムボーナスを持っているか
	private bool m_have_timebonus
	{
		get { return (m_flags & Flag_HaveTimeBonus) != 0; }
		set
		{
			if (value) m_flags |= Flag_HaveTimeBonus;
			else m_flags &= ~Flag_HaveTimeBonus;
		}
	}

	// レース結果パケットの保存先
	private static string GetRaceResultPacketFilePath()
	{
		// The user ID is part of the file name, so each user on a device has a separate file. For
		// user 123 the name ends in P4555JK123.bytes. The same full path is also the PlayerPrefs
		// key that holds the file's hash.
		return string.Format("{0}/P{1}JK{2}.bytes", Application.temporaryCachePath, 4555, GameContext.instance.mUserData.mUserID);
	}

	// レース結果パケットを暗号化して保存し、ハッシュを記録する
	private void WriteRaceResultPacketFile(_NetTask.PacketBase packet)
	{
		// A single MD5 instance is reused across the retries and disposed when the method ends.
		using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
		{
			string path = GetRaceResultPacketFilePath();
			byte[] bytes = packet.ToArray();
			// The packet bytes are encrypted before both the write and the hash, so the stored
			// hash covers the encrypted file content, which is what ExistsRaceResultPacketFile
			// hashes on read.
			ObjectUtil.Cryptography.encrypt(bytes);

			int tryCount = 0;
			// The post-increment test lets the body run at most three times (tryCount 0, 1 and 2).
			// Every exception is swallowed, so after three failures the method returns with
			// nothing new written and no error reported.
			while (tryCount++ < 3)
			{
				try
				{
					if (File.Exists(path))
					{
						File.Delete(path);
					}
					// Any old file is deleted first, so a failed write can't leave the previous
					// packet paired with a new hash.
					File.WriteAllBytes(path, bytes);

					byte[] hash = md5.ComputeHash(bytes);
					string hashStr = BitConverter.ToString(hash).Replace("-", string.Empty);
					// The hash is stored only after the write succeeded. If saving preferences
					// throws, the loop tries again and rewrites the file as well.
					PlayerPrefs.SetString(path, hashStr);
					PlayerPrefs.Save();
					// Leaves the retry loop on the first pass that writes both the file and the
					// hash.
					break;
				}
				catch (Exception)
				{
				}
			}
		}
	}

	// 保存済みレース結果パケットを読み込み、ハッシュが一致するか返す
	public static bool ExistsRaceResultPacketFile(out byte[] data)
	{
		// data stays null whenever the method returns false before reading; when a hash mismatch
		// is found it still holds the decrypted bytes.
		data = null;
		using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
		{
			string path = GetRaceResultPacketFilePath();
			// A missing file returns false at once, with no retries.
			if (!File.Exists(path))
			{
				return false;
			}

			// Like the writer, reading is tried up to three times with exceptions ignored; only if
			// all three attempts throw does control reach the final return false.
			int tryCount = 0;
			while (tryCount++ < 3)
			{
				try
				{
					byte[] bytes = File.ReadAllBytes(path);
					// The hash must be taken before decrypt, because the stored value was computed
					// over the encrypted bytes.
					byte[] hash = md5.ComputeHash(bytes);
					string hashStr = BitConverter.ToString(hash).Replace("-", string.Empty);
					// An absent key yields an empty string, which can't equal the 32-character hex
					// digest, so a file whose hash was never saved (or was cleared by
					// DeleteRaceResultPacketFile) reports false.
					string savedHash = PlayerPrefs.GetString(path, string.Empty);
					// The decrypted result is the same array that was hashed and then passed to
					// decrypt, and it is handed out through data.
					ObjectUtil.Cryptography.decrypt(bytes);
					data = bytes;
					// The hash is compared as an uppercase hex string with the dashes removed,
					// matching the form the writer saved. A mismatch still returns the data, so
					// callers must check the return value before using it.
					return hashStr == savedHash;
				}
				catch (Exception)
				{
				}
			}
		}
		// Reached only when every read attempt threw an exception.
		return false;
	}

	// 保存済みレース結果パケットを削除する
	public static void DeleteRaceResultPacketFile()
	{
		// Both the file and its hash key come from the same path, so they are cleared together.
		string path = GetRaceResultPacketFilePath();
		if (!File.Exists(path))
		{
			return;
		}
		try
		{
			File.Delete(path);
			// Clears the stored hash to an empty string rather than removing the key; any later
			// file at this path then fails the hash check until WriteRaceResultPacketFile stores a
			// new one.
			PlayerPrefs.SetString(path, string.Empty);
			PlayerPrefs.Save();
		}
		catch
		{
		}
	}

	// 馬番からIDを取得
	public static int getUnum2Id_CODM_DOCMINIT_CS_RESULT(PluginImport pluginImport, int unum)
	{
		// A linear scan over the 16 race entries returns the first ID whose horse number equals
		// unum, or -1 when none does.
		for (int id = 0; id < MAX_PLAYER_NUM; id++)
		{
			if (unum == pluginImport.GetRaceInitOut().entries[id].horse.unum)
			{
				return id;
			}
		}
		return -1;
	}

	// 着順からIDを取得
	private int getRnk2Id_DOCMCALC_CS_RESULT(int rnk)
	{
		// This scan compares the value passed in directly with each horse's result field and
		// returns the first matching ID, or -1. resultListGUIInit passes ranks 0 to 15, so those
		// are the values matched.
		int result = -1;
		for (int id = 0; id < MAX_PLAYER_NUM; id++)
		{
			if (rnk == m_plugin_import.GetRaceHorseResult(id).result)
			{
				result = id;
				break;
			}
		}
		return result;
	}

	private void disableGUIGameObject(string name)
	{
		// Only direct children of the GUI root are searched by name, and a missing child is simply
		// skipped.
		Transform childObj = m_gui_obj.transform.FindChild(name);
		if (childObj)
		{
			childObj.gameObject.SetActive(false);
		}
	}
	// GUIのレース開始前の初期化
	private void raceMainGUIStartInit()
	{
		// リプレイの場合は、リプレイ専用ボタンを表示にし
		// 通常プレイボタンを削除する
		if( mGameCtx.mIsReplay ){
			// リプレイ終了ボタンを有効に
			m_replay_button.SetValueChangedDelegate(OnClickFinishReplay);
			// In replay, the retire button is reused as the finish-replay button with a system
			// sound from the audio DB.
			m_replay_button.soundOnClick = mGameCtx.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
			m_replay_button.tag = "Return";
		}else{
			// リプレイボタン削除
			if(m_replay_button != null) {
				// Outside replay the button is destroyed and the field set to null, so later code
				// can test for null instead of touching a destroyed object.
				GameObject.Destroy (m_replay_button.gameObject);
				m_replay_button = null;
			}
		}

		// ボタンのコントローラーと補助の切替
		if (mGameCtx.m_race_control == 1) // コントローラーモード
		{
			// Control mode 1 uses the assist button set: the three standard race buttons are
			// destroyed and their fields cleared, and only the assist whip and beat effect remain.
			GameObject.Destroy(m_whip_bt_comp.gameObject);
			m_whip_bt_comp = null;
			GameObject.Destroy(m_chase_bt_comp.gameObject);
			m_chase_bt_comp = null;
			GameObject.Destroy(m_hold_bt_comp.gameObject);
			m_hold_bt_comp = null;

			// The assist whip is given dummy SE the same way the normal whip is in the other mode.
			m_assist_whip_bt_copm = m_assist_whip_bt_obj.GetComponent<raceButton>();
			m_assist_whip_bt_copm.setDummySE(true);

			// メインボタンにビート用エフェクト追加
			m_assist_bt_main_eff_comp.callStart();
		}
		else
		{
			// In every other mode the assist objects go instead, including the beat effect found
			// by name in the scene.
			ObjectUtil.destroyGameObject(ref m_assist_whip_bt_obj);
			ObjectUtil.destroyGameObject(ref m_assist_button_obj);

			m_assist_grad_obj = null;

			m_whip_bt_comp.setDummySE(true);

			GameObject.Destroy(m_assist_bt_main_eff_comp.gameObject);
			m_assist_bt_main_eff_comp = null;

			// GameObject.Find only sees active objects, so a hidden beat effect is left in place.
			GameObject assistButtonMainEffBeat = GameObject.Find("AssistButtonBeatPrefab");
			if (null != assistButtonMainEffBeat)
			{
				GameObject.Destroy(assistButtonMainEffBeat);
			}
		}

		// This runs only after the unused button set has been removed.
		RaceGUIStartInit();

		// The rocket-start display is destroyed when rocket start is off and just hidden when it
		// is on, so it can be shown later.
		if (RaceBeforeSetting.instance.m_rocket_start == false)
		{
			ObjectUtil.destroyGameObject(ref m_rocket_start_disp);
		}
		else
		{
			m_rocket_start_disp.SetActive(false);
		}

		if (mGameCtx.mIsReplay)
		{
			// In replay every control and gauge the player could use is hidden, and the whole GUI
			// root is then deactivated.
			disableGUIGameObject("AbilityBarPrefab");
			disableGUIGameObject("Hearts");
			disableGUIGameObject("PotentialPrefab");
			disableGUIGameObject("RaceButton");
			disableGUIGameObject("StaminaGauge");
			disableGUIGameObject("window_under_gui_prefab");
			ObjectUtil.destroyGameObject(ref m_rocket_start_disp);

			// Because the root is inactive, the replay GUI created below under it also stays
			// hidden until the root is activated again.
			m_gui_obj.SetActive(false);
			// リプレイ再生中はレースＳＥをミュートにしておく
			mRaceBeforeSetting.RaceSEManager.setMuteRaceButtonSE();
			// 自動視聴の場合は開催、レース名は非表示
			if (!mGameCtx.mIsVsDataReplay)
			{
				// This header, with race name, club names and league, is built only for non-VsData
				// replays.
				GameObject replayGUI = GameObject.Instantiate(replayGUIPrefab_);
				replayGUI.transform.parent = m_gui_obj.transform;

				Transform trans = replayGUI.transform;
				SpriteText raceName = trans.FindChild("RaceName").GetComponent<SpriteText>();
				SpriteText myClubName = trans.FindChild("MyClubName").GetComponent<SpriteText>();
				SpriteText rivalClubName = trans.FindChild("RivalClubName").GetComponent<SpriteText>();
				SpriteText league = trans.FindChild("League").GetComponent<SpriteText>();

				DOCMParam.RaceProgram rp = mGameCtx.mCurrRaceProgram;
				System.Text.StringBuilder sb = GameStatic.getTempStrBuilder();
				sb.Append(" ");
				sb.Append(rp.mCourseName);
				sb.Append(" ");
				sb.Append(DOCMStringUtil.getGroundTypeStr( rp.mGroundType,(int)rp.mCourseID));
				if (rp.mInOutType == (uint)DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT)
				{
					sb.Append(DOCMStringUtil.getInOutTypeStr(DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT));
				}
				// The race line is a space, course name, space, ground type, an inner-course
				// marker if any, then for example " 1600m ", followed by the race name, and is
				// scaled to fit with a size of 33.
				sb.AppendFormat(" {0}m ", rp.mDistance);
				mGameCtx.getRaceNameString(sb);
				raceName.Text = sb.ToString();
				DOCMStringUtil.raceNameAutoScale(sb.ToString(),raceName.gameObject,33);

				_NetTask.CvCMatchingRepPacket res = mRaceBeforeSetting.cvcMatcingResult_;
				uint ownClubID = mGameCtx.getOwnClubIDForNetRace();
				int myClubIndex, rivalIndex;
				// getClubIndex picks which of the two mClubInfo entries is the player's own club
				// using ownClubID, and the other becomes the rival.
				RaceClubInfo.getClubIndex( out myClubIndex, out rivalIndex, ownClubID, res);			
				
				myClubName.Text = res.mClubInfo[myClubIndex].mClubName;
				rivalClubName.Text = res.mClubInfo[rivalIndex].mClubName;

				// The league enum is shown as its numeric value.
				league.Text = ((int)res.mClubInfo[myClubIndex].mLeagueInfo.mLeague).ToString();
			}
		}

	}

	// 出走馬選択ＧＵＩのスタート初期化
	private void horseListGUIStartInit()
	{
		// Looked up while DailyProgram is still active, because GameObject.Find does not return
		// inactive objects; the whole board is hidden only at the end of this method.
		m_daily_program_obj = GameObject.Find("DailyProgram");

		// In a tutorial the board is destroyed and m_dp_ibcomp stays unset.
		if (m_is_tutorial)
		{
			ObjectUtil.destroyGameObject(ref m_daily_program_obj);
			return;
		}

		// 一覧取得
		m_dp_ibcomp = GameObject.Find("DailyProgram/IconBlinkCtrlPrefab").GetComponent<IconBlinkCtrl>();
		// One slot per row, and rows are filled in order 0 to 15.
		m_dp_ibcomp.init(MAX_PLAYER_NUM);

		// 条件表示
		DOCMParam.GRCOND rgAll = (DOCMParam.GRCOND)m_plugin_import.GetRaceInitOut().condition;
		SpriteText condition = GameObject.Find("DailyProgram/titlebar/condition_bord_prefab/control_text").GetComponent<SpriteText>();
		condition.Color = DOCMStringUtil.getRgcondStrColor(rgAll);
		condition.Text = DOCMStringUtil.getRgcondStr(rgAll);
		uint ownClubID = mGameCtx.getOwnClubIDForNetRace();
		
		for (int i = 0; i < MAX_PLAYER_NUM; i++)
		{
			Vector3 pos = ProgramListEntryBasePos;
			// Rows are laid out 34 units apart going down from the base position; row 3, for
			// example, sits 102 units below row 0.
			pos.y -= (34.0f * i);
			GameObject programListEntry = GameObject.Instantiate(ProgramListEntryPrefab, pos, Quaternion.identity);
			programListEntry.transform.parent = m_daily_program_obj.transform;

			// The row index i follows m_horses, while entries and user data are indexed by the
			// horse's race ID.
			int horseID = m_horses[i].getID();
			DOCMINIT_CS_RESULT.Entry res_entry = m_plugin_import.GetRaceInitOut().entries[horseID];
			_NetTask.RaceUserData userData = mGameCtx.m_raceInitData.mRaceUserData[horseID];
			RaceProgramListEntry raceProgramListEntry = programListEntry.GetComponent<RaceProgramListEntry>();
			raceProgramListEntry.ID = horseID;
			raceProgramListEntry.set(i, horseID, res_entry, userData, ownClubID);
			//ダミー追加、追加しないと前により左上にいっちゃう
			GameObject obj = new GameObject("dummyIcon");
			obj.transform.parent = m_daily_program_obj.transform;
			// Each slot first gets an empty placeholder, then the friend icon and at most one
			// rival icon are added to that same slot.
			m_dp_ibcomp.setIcon(i, ref obj);
			
			// The friend icon is kept only when the player-type bits include RETYPE_OWNER_FAV;
			// otherwise it is destroyed and its reference cleared.
			obj = raceProgramListEntry.friendIcon_.gameObject;
			_NetTask.RACEPLAYER_TYPE playerType = (_NetTask.RACEPLAYER_TYPE)mGameCtx.m_raceInitData.mPlayerType[horseID];
			if ( ( playerType & _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_FRIEND ) == _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_FRIEND )
			{
					m_dp_ibcomp.setIcon(i, ref obj);
			}
			else
			{
				UnityEngine.GameObject.Destroy(obj);
				raceProgramListEntry.friendIcon_ = null;
			}

			// color:ライバル情報
			uint npcClubID = userData.mClubID;
			// On this board the color is chosen using the user ID from the race user data.
			DOCMStringUtil.PLAYER_USER_TYPE_COLOR playerUserTypeColor = DOCMStringUtil.getPlayerUserTypeColorEnum(
																							playerType, 
																							(DOCMParam.USER_TYPE)res_entry.horse.userType, 
																							userData.mUserID, 
																							npcClubID, 
																							ownClubID);
			// Official and SRA rivals show the rival icon, user rivals show the user-rival icon,
			// and the unused icon is destroyed; all other players lose both.
			if(playerUserTypeColor == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL || playerUserTypeColor == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL){ // オフィシャルライバル
				obj = raceProgramListEntry.getRivalIcon();
				m_dp_ibcomp.setIcon(i, ref obj);
				raceProgramListEntry.destroyUserRivalIcon();
			}else if(playerUserTypeColor == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL){ // ユーザーライバル
				obj = raceProgramListEntry.getUserRivalIcon();
				m_dp_ibcomp.setIcon(i, ref obj);
				raceProgramListEntry.destroyRivalIcon();
			}else{
				raceProgramListEntry.destroyRivalIcon();
				raceProgramListEntry.destroyUserRivalIcon();
			}
		}

		DOCMParam.RaceProgram raceProgram = mGameCtx.mCurrRaceProgram;
		GameObject xxstar_obj = GameObject.Find("DailyProgram/titlebar/title_Text");
		SpriteText title = xxstar_obj.GetComponent<SpriteText>();

		// The title puts the race name first, then course, ground, inner marker and distance, the
		// reverse of the replay header, and scales it with a size of 30.
		System.Text.StringBuilder sb = GameStatic.getTempStrBuilder();
		mGameCtx.getRaceNameString(sb);
		sb.Append(" ");
		sb.Append(raceProgram.mCourseName);
		sb.Append(" ");
		sb.Append(DOCMStringUtil.getGroundTypeStr(raceProgram.mGroundType,(int)raceProgram.mCourseID));
		if (raceProgram.mInOutType == (uint)DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT)
		{
			sb.Append(DOCMStringUtil.getInOutTypeStr(DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT));
		}
		sb.AppendFormat(" {0}m", raceProgram.mDistance);
		DOCMStringUtil.raceNameAutoScale(sb.ToString(),xxstar_obj,30);
		title.Text  = sb.ToString();

		// The board is hidden only after every Find call in this method has run.
		m_daily_program_obj.SetActive(false);

	}

	// 出走馬リスト確定フェーズ
	private void setHorseListOwnerIcon()
	{
		// Does nothing when the board was never found or was destroyed for a tutorial.
		if(null == m_daily_program_obj) return;

		// Without the include-inactive flag this finds entries only in active objects, so the
		// board must be shown before calling.
		RaceProgramListEntry[] raceProgramListEntry = m_daily_program_obj.GetComponentsInChildren<RaceProgramListEntry>();
		foreach(RaceProgramListEntry entry in raceProgramListEntry)
		{
			// Icons are looked up by each entry's race ID, not by row; rows without a texture hide
			// the icon.
			Texture2D tex = mRaceBeforeSetting.m_icons[entry.ID];
			if(null != tex)
			{
				entry.twitterIcon_.gameObject.SetActive(true);
				ObjectUtil.setTextureToSprite(entry.twitterIcon_, tex);
			}else{
				entry.twitterIcon_.gameObject.SetActive(false);
			}
		}
	}

	// リザルト画面GUIの初期化
	private void resultListGUIInit()
	{
		// 一覧取得
		m_rp_ibcomp = GameObject.Find("ResultProgram/IconBlinkCtrlPrefab").GetComponent<IconBlinkCtrl>();
		// Found with GameObject.Find, so ResultProgram, hidden by resultListGUIStartInit, must be
		// active again before this runs.
		m_rp_ibcomp.init(MAX_PLAYER_NUM);
		// 条件表示
		DOCMParam.GRCOND rgAll = (DOCMParam.GRCOND)m_plugin_import.GetRaceInitOut().condition;
		
		SpriteText condition = GameObject.Find("ResultProgram/titlebar/condition_bord_prefab/control_text").GetComponent<SpriteText>();
		condition.Color = DOCMStringUtil.getRgcondStrColor(rgAll);
		condition.Text = DOCMStringUtil.getRgcondStr(rgAll);
		
		// ネットマッチをしていてマスタークライアントが切り替わっていたら警告メッセージ表示
		if ((this.m_is_p2p) && m_network_state_sync_comp != null)
		{
			// The caution text is shown only when the network state sync reports a master client
			// switch.
			SpriteText mc_change_caution = GameObject.Find("ResultProgram/titlebar/condition_bord_prefab/result_caution_Text").GetComponent<SpriteText>();
			if (m_network_state_sync_comp.GetMasterClientSwitchFlag() == true)
			{
				mc_change_caution.Hide(false);
			}
			else
			{
				mc_change_caution.Hide(true);
			}
		}

		uint ownClubID = mGameCtx.getOwnClubIDForNetRace();
		// Rows are walked by rank, and getRnk2Id_DOCMCALC_CS_RESULT turns each rank into a race ID
		// used for every lookup below.
		for (int rank = 0; rank < MAX_PLAYER_NUM; rank++)
		{
			Vector3 pos = ResultListEntryBasePos;
			pos.y -= (34.0f * rank);
			GameObject resultListEntry = GameObject.Instantiate(ResultListEntryPrefab, pos, Quaternion.identity);
			resultListEntry.transform.parent = m_result_program_obj.transform;

			int id = this.getRnk2Id_DOCMCALC_CS_RESULT(rank);
			DOCMINIT_CS_RESULT.Entry res_entry = m_plugin_import.GetRaceInitOut().entries[id];
			byte raceResult = m_plugin_import.GetRaceHorseResult(id).result;

			_NetTask.RaceUserData userData = mGameCtx.m_raceInitData.mRaceUserData[id];

			// Capped is true exactly when the previous jockey points equal the ceiling.
			bool capped = (prevOwnerGrade_.mJockeyPoint == prevOwnerGrade_.mCeilPoint);

			RaceProgramListEntry raceProgramListEntry = resultListEntry.GetComponent<RaceProgramListEntry>();
			// Outside auto races the reward money and club points come from m_race_result_rep at
			// once.
			if( !mGameCtx.isAutoRace) {
				raceProgramListEntry.setResult(rank, id, raceResult, res_entry, m_race_result_rep.mRewardMoney[rank],
											   m_plugin_import.GetRaceHorseResult(id),
											   mGameCtx.m_raceInitData.mRaceUserData[id],
                                               prevOwnerGrade_, getMyResult(), ownClubID, capped, 
											   m_race_result_rep.mRewardClubPoint[raceResult]);
			}else{
				// In auto races the row starts with zero money and points, and the
				// WaitResultResponseForDisplay coroutine is started for that entry and rank.
				raceProgramListEntry.setResult(rank, id, raceResult, res_entry, 0,
											   m_plugin_import.GetRaceHorseResult(id),
											   mGameCtx.m_raceInitData.mRaceUserData[id],
                                               prevOwnerGrade_, getMyResult(), ownClubID, capped,
											   0);
				StartCoroutine(WaitResultResponseForDisplay(raceProgramListEntry,rank));
			}
			//ダミー追加、追加しないと前により左上にいっちゃう
			GameObject obj = new GameObject("dummyIcon");
			obj.transform.parent = m_result_program_obj.transform;
			m_rp_ibcomp.setIcon(rank, ref obj);

			obj = raceProgramListEntry.friendIcon_.gameObject;
			_NetTask.RACEPLAYER_TYPE playerType = (_NetTask.RACEPLAYER_TYPE)mGameCtx.m_raceInitData.mPlayerType[id];
			if ( (playerType & _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_FRIEND ) == _NetTask.RACEPLAYER_TYPE.PLAYER_TYPE_FRIEND)
			{
				m_rp_ibcomp.setIcon(rank, ref obj);
			}
			else
			{
				UnityEngine.GameObject.Destroy(obj);
				raceProgramListEntry.friendIcon_ = null;
			}

			// Rows with no icon texture destroy the icon and clear the field.
			if(null != mRaceBeforeSetting.m_icons[id])
			{
				ObjectUtil.setTextureToSprite(raceProgramListEntry.twitterIcon_,mRaceBeforeSetting.m_icons[id]);
			}else{
				UnityEngine.GameObject.Destroy(raceProgramListEntry.twitterIcon_.gameObject);
				raceProgramListEntry.twitterIcon_ = null;
			}

			// color:ライバル表記
			uint npcClubID = userData.mClubID;
			// On this board the color uses the owner ID from the init entry rather than the race
			// user data; the rival icon rules match the runner board.
			DOCMStringUtil.PLAYER_USER_TYPE_COLOR playerUserTypeColor = DOCMStringUtil.getPlayerUserTypeColorEnum(
																												playerType, 
																												(DOCMParam.USER_TYPE)res_entry.horse.userType, 
																												res_entry.owner.ownerID, 
																												npcClubID, 
																												ownClubID);
			if(playerUserTypeColor == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_RIVAL || playerUserTypeColor == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_SRA_RIVAL){ // オフィシャルライバル
				obj = raceProgramListEntry.getRivalIcon();
				m_rp_ibcomp.setIcon(rank, ref obj);
				raceProgramListEntry.destroyUserRivalIcon();
			}else if(playerUserTypeColor == DOCMStringUtil.PLAYER_USER_TYPE_COLOR.PUTCOLOR_USER_RIVAL){ // ユーザーライバル
				obj = raceProgramListEntry.getUserRivalIcon();
				m_rp_ibcomp.setIcon(rank, ref obj);
				raceProgramListEntry.destroyRivalIcon();
			}else{
				raceProgramListEntry.destroyRivalIcon();
				raceProgramListEntry.destroyUserRivalIcon();
			}
		}
	}

	// リザルト画面GUIのスタート初期化
	private void resultListGUIStartInit()
	{
		// Must run before resultListGUIInit, which parents its rows to this object.
		m_result_program_obj = GameObject.Find("ResultProgram");

		// In a tutorial the board is destroyed, leaving the field null.
		if (m_is_tutorial)
		{
			ObjectUtil.destroyGameObject(ref m_result_program_obj);
			return;
		}

		// initializeのため非表示にしておく
		m_result_program_obj.SetActive(false);
	}

	// 画面がタッチされたか
	private bool isScreenTouch()
	{
		// True only on the frame the first touch begins; a touch that is being held or has moved
		// returns false.
		return m_input.getTouchCount() > 0 &&
			    m_input.getTouchPhase(0) == TouchPhase.Began;
	}


	// リプレイ終了ダイアログ
	void OnDialogFinishReplay (GameObject dialog, int buttonNo)
	{
		// Negative button numbers are ignored.
		if (buttonNo >= 0)
		{
			// Button 1 ends the replay by moving the race state machine to RS_TERM.
			if (buttonNo == 1) // レース終了
			{
				m_rs_state.Set (RACE_STATE.RS_TERM);
			}
			else // レース続行
		    {
				// Any other button only closes the dialog, and the replay keeps playing.
				Destroy(dialog);
			}
		}
	}
	
	// リプレイ終了ボタンイベントハンドラ
	void OnClickFinishReplay (IUIObject obj) // リタイア確認
	{
		// ダイアログ生成
		CommonDialog.CommonDialogDB db = mGameCtx.mCommonDialogDB;
		// The dialog is created with OnDialogFinishReplay as its callback, so the player's choice
		// is handled there.
		db.createDialog(CommonDialog.ID.FinishReplay, OnDialogFinishReplay, false, -22.0f);
    }
}
