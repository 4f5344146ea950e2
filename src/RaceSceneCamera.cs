/*
 * The race scene's camera director, on the object "RaceSceneCameraPrefab". RaceModeCtrl names the
 * scene (SCENE) every frame through InputMng.ctrlCamera; for each scene this picks a shot (MODE),
 * works out from the race engine's horse positions where the camera stands and what it looks at,
 * and hands that to RaceCamera, which smooths and applies it. MODE_NONE leaves the camera where it
 * is (title and result screens). In the race the normal camera cuts from the sending-off shot
 * behind the gate to the side shot of the leader, the corner shots, the goal-in shot and, once the
 * leader is home, the stay shot; the "my" camera follows the player's horse from behind instead.
 * A cut raises the switch flag that HorseNameAttr reads with isSwitch.
 */
using UnityEngine;

public class RaceSceneCamera : MonoBehaviour
{
	public enum SCENE
	{
		SCENE_NONE,
		SCENE_DISP_TITLE,			// タイトル等の表示中
		SCENE_TUTORIAL_DISCRIPTION,	// チュートリアル説明中
		SCENE_NORMAL_START,			// 出走馬一覧（コース全景）
		SCENE_WARM_UP,				// 返し馬
		SCENE_STARTER,				// スターター
		SCENE_GATEIN,				// ゲートイン
		SCENE_RACEMAIN,				// レース本編
		SCENE_PHOTOREPLAY,			// フォトリプレイ
		SCENE_WINNINGRUN,			// ウイニングラン
		SCENE_DISPRESULT,			// リザルト表示中
	}

	public enum MODE
	{
		MODE_NONE = 0,			// カメラ制御なし
		MODE_WARM_UP,			// 返し馬の馬を前から
		MODE_STARTER,			// スターター台
		MODE_GATEIN1,			// ゲートを正面から
		MODE_GATEIN2,			// ゲートを横から
		MODE_GATEIN3,			// ゲートを後ろから
		MODE_SENDING_OFF1,		// 見送り（低い）
		MODE_SENDING_OFF2,		// 見送り（高い）
		MODE_SIDE,				// 先頭を横から
		MODE_CORNER2,			// ２コーナー
		MODE_CORNER3,			// ３コーナー
		MODE_MY,				// 自分の馬を後ろから
		MODE_GOALIN,			// ゴール前
		MODE_STAY,				// ゴール後その場から
		MODE_WINNING_RUN,		// ウイニングラン

		SENDING_OFF_START = MODE_SENDING_OFF1,
		SENDING_OFF_END = MODE_SENDING_OFF2,
	}

	private const int GATEIN_CUT_FRAME = 150;		// ゲートインのカット切り替え
	private const float SENDING_OFF_DIS = 150f;		// 見送りを映す距離
	private const float GOALIN_DIS = 200f;			// ゴール前カメラに切り替える残り距離
	private const float CORNER_OFS_DIS = 50f;		// コーナー判定の補正距離

	public Camera m_camera_comp;				// 描画カメラ
	public RaceCamera m_race_camera_comp;		// カメラの補間と反映

	private PluginImport m_plugin_import;
	private GameContext mGameCtx;
	private RaceCamera.CAM_ATTR m_attr;
	private SCENE m_scene = SCENE.SCENE_NONE;
	private int m_scene_cnt;			// 今のシーンになってからのフレーム数
	private MODE m_mode = MODE.MODE_NONE;
	private int m_mode_cnt;				// 今のモードになってからのフレーム数
	private bool m_is_switch;			// カットが切り替わった
	private bool m_is_my_camera;		// 自分の馬を追うカメラ
	private int m_warm_target = -1;		// 返し馬で映す馬（RaceModeCtrlの馬の並び）
	private bool m_warm_has_mask;		// その馬がメンコを着けている
	private Vector3 m_anchor;			// 固定カメラの位置

	public void init()
	{
		m_plugin_import = PluginImport.instance;
		mGameCtx = GameContext.instance;
		if (m_camera_comp == null) {
			m_camera_comp = m_race_camera_comp.GetComponent<Camera>();
		}
		m_race_camera_comp.init();
		m_race_camera_comp.setPerspective(RaceCamera.FOV_BASE);
		m_attr.reset();
		m_scene = SCENE.SCENE_NONE;
		m_mode = MODE.MODE_NONE;
		m_is_my_camera = false;
		m_warm_target = -1;
	}

	public MODE getMode()
	{
		return m_mode;
	}

	// カットが切り替わったか。clear なら読んだあと戻す
	public bool isSwitch(bool clear)
	{
		bool ret = m_is_switch;
		if (clear) {
			m_is_switch = false;
		}
		return ret;
	}

	public bool IsMyCamera()
	{
		return m_is_my_camera && m_mode == MODE.MODE_MY;
	}

	// カメラボタン：通常カメラと自分の馬カメラを切り替える
	public void changeCamera()
	{
		m_is_my_camera = !m_is_my_camera;
	}

	public void forceNormalCamera()
	{
		m_is_my_camera = false;
	}

	public Vector3 getCameraPos()
	{
		return m_race_camera_comp.getPos();
	}

	// 逆回り（右回り）か
	public bool GetRoundTypeFlag()
	{
		return (DOCMParam.ROUND_TYPE)m_plugin_import.GetRaceInitOut().roundType == DOCMParam.ROUND_TYPE.ROUND_TYPE_RIGHT;
	}

	public void setWarmTargetHorseNum(int index, bool has_mask)
	{
		m_warm_target = index;
		m_warm_has_mask = has_mask;
		m_is_switch = true;
		m_mode_cnt = 0;
	}

	public void resetWarmTargetHorseNum()
	{
		m_warm_target = -1;
		m_warm_has_mask = false;
	}

	// 毎フレーム呼ばれる
	public void ctrlCamera(SCENE scene)
	{
		if (scene != m_scene) {
			m_scene = scene;
			m_scene_cnt = 0;
		} else {
			m_scene_cnt++;
		}

		MODE mode = selectMode();
		if (mode != m_mode) {
			m_mode = mode;
			m_mode_cnt = 0;
			m_is_switch = true;
		} else {
			m_mode_cnt++;
		}
		if (m_mode == MODE.MODE_NONE || m_plugin_import == null) {
			return;
		}

		calcAttr();
		m_race_camera_comp.proc(ref m_attr);
		m_race_camera_comp.disp();
	}

	private MODE selectMode()
	{
		switch (m_scene) {
		case SCENE.SCENE_WARM_UP:
			return (m_warm_target < 0) ? MODE.MODE_NONE : MODE.MODE_WARM_UP;
		case SCENE.SCENE_STARTER:
			return MODE.MODE_STARTER;
		case SCENE.SCENE_NORMAL_START:
			return MODE.MODE_GATEIN1;
		case SCENE.SCENE_GATEIN:
			return MODE.MODE_GATEIN1 + (m_scene_cnt / GATEIN_CUT_FRAME) % 3;
		case SCENE.SCENE_RACEMAIN:
			return selectRaceMode();
		case SCENE.SCENE_PHOTOREPLAY:
			return MODE.MODE_GOALIN;
		case SCENE.SCENE_WINNINGRUN:
			return MODE.MODE_WINNING_RUN;
		default:
			return MODE.MODE_NONE;
		}
	}

	private MODE selectRaceMode()
	{
		PluginImport.RaceProcOut.Horse top = m_plugin_import.getRnkHorse(0, true);
		if (top.goal_flg != 0) {
			return MODE.MODE_STAY;
		}
		if (m_is_my_camera) {
			return MODE.MODE_MY;
		}
		if (top.rem_dis < GOALIN_DIS) {
			return MODE.MODE_GOALIN;
		}
		if (top.run_dis < SENDING_OFF_DIS) {
			return (top.run_dis < SENDING_OFF_DIS * 0.5f) ? MODE.MODE_SENDING_OFF1 : MODE.MODE_SENDING_OFF2;
		}
		if (m_plugin_import.isNearCorner(2, top.run_dis, CORNER_OFS_DIS, CORNER_OFS_DIS)) {
			return MODE.MODE_CORNER2;
		}
		if (m_plugin_import.isNearCorner(3, top.run_dis, CORNER_OFS_DIS, CORNER_OFS_DIS)) {
			return MODE.MODE_CORNER3;
		}
		return MODE.MODE_SIDE;
	}

	private void calcAttr()
	{
		PluginImport.RaceProcOut.Horse horse;
		if (m_mode == MODE.MODE_MY || m_mode == MODE.MODE_WINNING_RUN) {
			horse = m_plugin_import.GetRaceHorse(mGameCtx.m_my_race_id);
		} else {
			horse = m_plugin_import.getRnkHorse(0, true);
		}
		Vector3 pos = new Vector3(horse.x, horse.y, horse.z);
		Vector3 dir = new Vector3(horse.vecx, 0f, horse.vecz);
		dir = (dir.sqrMagnitude > 0f) ? dir.normalized : Vector3.forward;
		float rnd = RaceUtil.getRoundVal((DOCMParam.ROUND_TYPE)m_plugin_import.GetRaceInitOut().roundType);
		Vector3 side = new Vector3(dir.z * rnd, 0f, -dir.x * rnd);	// 外ラチ側
		Vector3 up = Vector3.up;

		Vector3 cam = m_race_camera_comp.getPos();
		Vector3 tgt = pos;
		bool smooth = (0 < m_mode_cnt);
		switch (m_mode) {
		case MODE.MODE_WARM_UP: {
			HorseMove[] horses = RaceBeforeSetting.instance.getHorseMoves();
			Vector3 hpos = horses[m_warm_target].getPos();
			Vector3 front = horses[m_warm_target].transform.forward;
			float height = m_warm_has_mask ? 2.5f : 1.8f;	// メンコは顔を映す
			cam = hpos + front * 8f + up * height;
			tgt = hpos + up * height;
			break;
		}
		case MODE.MODE_STARTER: {
			GameObject starter = GameObject.Find("StarterPrefab");
			Vector3 spos = (starter != null) ? starter.transform.position : pos;
			cam = spos + new Vector3(0f, 3f, -12f);
			tgt = spos + up * 3f;
			break;
		}
		case MODE.MODE_GATEIN1:
		case MODE.MODE_GATEIN2:
		case MODE.MODE_GATEIN3: {
			GameObject gate = GameObject.Find("StartGatePrefab");
			Transform t = (gate != null) ? gate.transform : null;
			Vector3 gpos = (t != null) ? t.position : pos;
			Vector3 fwd = (t != null) ? t.forward : dir;
			Vector3 right = (t != null) ? t.right : side;
			if (m_mode == MODE.MODE_GATEIN1) {
				cam = gpos + fwd * 40f + up * 8f;
			} else if (m_mode == MODE.MODE_GATEIN2) {
				cam = gpos + right * 40f + up * 6f;
			} else {
				cam = gpos - fwd * 30f + up * 12f;
			}
			tgt = gpos + up * 2f;
			smooth = false;
			break;
		}
		case MODE.MODE_SENDING_OFF1:
		case MODE.MODE_SENDING_OFF2:
			// スタート地点に残って馬群を見送る
			if (m_mode_cnt == 0 && m_mode == MODE.MODE_SENDING_OFF1) {
				m_anchor = pos - dir * 20f;
			}
			cam = m_anchor + up * ((m_mode == MODE.MODE_SENDING_OFF1) ? 4f : 15f);
			break;
		case MODE.MODE_SIDE:
			cam = pos + side * 60f + up * 10f - dir * 10f;
			break;
		case MODE.MODE_CORNER2:
		case MODE.MODE_CORNER3:
			// コーナーの内側の高い所から
			cam = pos - side * 50f + up * ((m_mode == MODE.MODE_CORNER2) ? 20f : 30f);
			break;
		case MODE.MODE_MY:
			cam = pos - dir * 25f + up * 7f;
			tgt = pos + dir * 10f;
			break;
		case MODE.MODE_GOALIN:
			// ゴール板の外ラチ側に固定
			if (m_mode_cnt == 0) {
				m_anchor = pos + dir * horse.rem_dis + side * 40f + up * 8f;
			}
			cam = m_anchor;
			break;
		case MODE.MODE_STAY:
			break;
		case MODE.MODE_WINNING_RUN:
			cam = pos + dir * 20f + side * 15f + up * 5f;
			tgt = pos + up * 2f;
			break;
		}

		m_attr.pos = cam;
		m_attr.tgt = tgt;
		m_attr.pos_k = m_attr.tgt_k = 0.1f;
		m_attr.pos_i = m_attr.tgt_i = 0.5f;
		m_attr.smooth_on = smooth;
	}
}
