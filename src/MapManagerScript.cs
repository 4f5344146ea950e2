/*
 * Manages the training-centre map: facility objects live in a static list under a static root
 * object so they outlive one manager, and a later manager reattaches them in Awake. Each Update
 * turns the mouse or touch point into a clamped grid index through the inverse of mMatrix, and
 * then hides facilities outside a square around the screen centre whose size follows the camera's
 * orthographic size. Placement checks test a cursor footprint against the map bounds and the
 * footprints of placed facilities. The class also colours facilities for a horse drop, runs one
 * training sequence at a time, and opens message dialogs through static fields that callers poll.
 */
using UnityEngine;
using System.Collections.Generic;
using HorseButtonUI = HorseButtonUI2;

/// <summary>
/// マップのマネージメント
/// </summary>
public class MapManagerScript : MonoBehaviour
{

	/// <summary>
	/// Maps grid coordinates (x, height, y as z) to world space; Awake rebuilds it, and Update and
	/// getCenterIndex use its inverse to go back to grid indices.
	/// </summary>
	public static Matrix4x4 mMatrix = Matrix4x4.identity;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so exists() is false between two maps.
	/// </summary>
	private static MapManagerScript instance_;
	private Vector3 mMousePos;
	private Vector3 cursorBallPos;
	private bool mIsCursorUpdate = true;
	private bool mIsIndexChange;
	private Int2 mMapIndex;
	/// <summary>
	/// Static with RootObj, so the facilities survive this manager; the next Awake points them at
	/// the new instance.
	/// </summary>
	private static List<FacilityUI> facilityUIs_;
	private static GameObject RootObj = null;

	private UIStateToggleBtn mButton;
	POINTER_INFO.INPUT_EVENT inputEvent;	//![in]入力タイプ
	POINTER_INFO.INPUT_EVENT inputEventOld;

	public bool mIsCursorDisp = false;			// 進化カーソルの表示・非表示
	public GameObject cursorPrefab;			// 進化カーソルPrefab
	private GameObject mCursorPrefab;			// 進化カーソルのPrefab
	private UnitCursorManagerScript mCursor;		// カーソルのインスタンス
	public Int2 mCursorScale;						// カーソルのサイズ
	private UnitPanelButtonScript.BUTTON_ID mIsButtonOk; // OKボタンか

	private bool mIsDecide = false;	// 選択OK/選択キャンセル
	
	public GameObject mUnitGradeUpPanelObj;
	private GameObject mUnitGradeUpPanel;
	
	public GameObject seqTrainingPrefab_;
	private GameObject seqTraining_;

	public GameObject mapUnitMaskPrefab;
	private GameObject mMapUnitMaskPrefab;
	private MapUnitMaskScript mMapUnitMaskScript;

	public GameObject mMainFacilityPopupPrefab;
	private MainMenuFacilityPopup mMainMenuFacilityScript;
	public GameObject mMainPopupItemPrefab;

	public bool isOtherPlayer = false;
	public GameObject FriendPanelObject = null;

	public GameObject MapCollision = null;
	public Material facilityMaterial_;			//![in]
	public Material facilityGrayMaterial_;		//![in]

	/// <summary>
	/// トレセン施設のレベルのタイプ
	/// </summary>
	public enum BuildLevelType {
		_Grade01 = 0,
		_Grade02 = 1,
		_Grade03 = 2,
		_Grade04 = 3,
		_Grade05 = 4
	};
	
	
	public GameObject trainFacilityDoubles2DPrefab_;			//![in]トレーニング施設ダブルスの UI生成プレハブ
	public GameObject autoTrainPanelPrefab_;
	private CustomInput m_input = null;
	/// <summary>
	/// Decides in OnDestroy whether the facilities are destroyed or only hidden; it is set for
	/// another player's map, by isDestroyObject, or through mapUnitDestroy.
	/// </summary>
	private bool isDestroy = false;
	private TraGroundManager traGroundManager_ = null;

	public const int MapSize = 108;
	public const int XOffset = 72;
	public const int ZOffset = 36;
	public const float HeightUnit = 0.05f;
	public const string MapUnitTrainingName = "/SceneRoot/MapUnitTrainingPrefab(Clone)";
	private const string TracGroundPath = "/MainMenu/tra_ground_Prefab";

	/// <summary>
	/// Inclusive bounds: x runs from -71 to 36 and y from -36 to 71, 108 cells each way, the same
	/// count as MapSize; Update clamps to them and isPositionOut tests against them.
	/// </summary>
	public readonly Int2 mapPosMax = new Int2 (36, 71);
	public readonly Int2 mapPosMin = new Int2 (-71, -36);
	/// <summary>
	/// Stays true until Awake finds an existing root; while it is true CreateFacility adds every
	/// facility, afterwards only those passed as default.
	/// </summary>
	private bool isFirstLoad = true;
	/// <summary>
	/// Feeds both the projection in Awake (nearClip = 5 / 3) and the first cursor scale in Start.
	/// </summary>
	private float unitScale = 3.0f;
	/// <summary>
	/// Eight cached decoration prefabs indexed by type minus EMBLEM_DRAGON in CreateFacilityUnit,
	/// so only the eight decoration types from EMBLEM_DRAGON on fit.
	/// </summary>
	public GameObject [] loaded = new GameObject [8];

	public static bool exists ()
	{
		return null != instance_;
	}

	public static MapManagerScript getInstance ()
	{
		return instance_;
	}

	/// <summary>
	/// 表示情報を持っているかどうか
	/// </summary>
	public bool enableDetailPanel { get; set; }

	void Awake ()
	{
		// The scene is searched for "/UnitGroup" only when the static reference has been lost.
		instance_ = this;

		if (RootObj == null) {
			RootObj = GameObject.Find ("/UnitGroup");
		}

		// 他プレイヤーはここで施設を削除
		if (isOtherPlayer) {
			// On another player's map the player's own facilities go first, so RootObj becomes
			// null and an empty root is made just below.
			destroyFacilitys ();
		}

		if (facilityUIs_ == null) {
			facilityUIs_ = new List<FacilityUI> ();
		}

		if (RootObj == null) {
			RootObj = new GameObject ();
			RootObj.name = "UnitGroup";
			RootObj.AddComponent<MapUnitGroupScript> ();
			isFirstLoad = true;
		} else {
			// On reuse the root is shown again, each facility is rebound to this manager with its
			// drop colouring cleared, and one clipping pass runs so only facilities near the view
			// are visible before the first Update.
			RootObj.SetActive (true);
			if (facilityUIs_ != null) {
				foreach (FacilityUI ui in facilityUIs_) {
					ui.mMapManagerScript = this;
					resetFacilityUIMaterial (ui);
				}
				mapChipClip ();
			}
			isFirstLoad = false;
		}

		if (isOtherPlayer) {
			isDestroy = true;
		}
		// 投影
		float scale = 30.0f;
		// With unitScale 3: nearClip = 5 / 3 ≈ 1.667, z = tan 30° × 1.667 ≈ 0.962, and yScale = z
		// / nearClip = tan 30° ≈ 0.577.
		float nearClip = 5.0f / unitScale;
		float z = Mathf.Tan (Mathf.Deg2Rad * scale) * nearClip;
		float yScale = z / nearClip;

		Matrix4x4 m;
		m = new Matrix4x4 ();
		m = Matrix4x4.identity;
		// These entries give world x = n(gx + gz) and world z = n(gz − gx); the Scale then shrinks
		// world z by yScale, so grid (1, 0, 0) maps to world (1.667, 0, −0.962), and height passes
		// through unchanged.
		m [0, 0] = nearClip;
		m [0, 2] = nearClip;
		m [2, 0] = -(nearClip);
		m [2, 2] = nearClip;

		Vector3 mat = new Vector3 (1, 1, yScale);
		mMatrix = Matrix4x4.Scale (mat) * m;

		// マップコリジョンのボタン管理
		mButton = MapCollision.GetComponent<UIStateToggleBtn> ();
		// Every pointer event on the map collision button goes through MyInputDelegate, which
		// feeds getInputEvent.
		mButton.AddInputDelegate (new EZInputDelegate (MyInputDelegate));
		inputEvent = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
		inputEventOld = inputEvent;

		//--------------------------------------------------------//

		enableDetailPanel = true;
	}

	// Use this for initialization
	void Start ()
	{
		GameContext mContext = GameContext.instance;
		mContext.mCommonDialogDB.setParam (mContext.mUserData);
		mContext.mCommonDialogDB.setParam (mContext.mCurrHorseData);
		// 進化カーソルPrefabインスタンス生成
		if (mCursorPrefab == null) {
			// The cursor is made once per manager and parented under it; isCursorDisp below needs
			// mCursor, so GetComponent must come first.
			mCursorPrefab = Instantiate (cursorPrefab) as GameObject;
			mCursorPrefab.transform.parent = transform;
		}
		mCursor = mCursorPrefab.GetComponent<UnitCursorManagerScript> ();
		isCursorDisp (false);

		// This scale is replaced by isCursorRestart further down, so the cursor starts at scale
		// (1, 1), that is mCursorScale (0, 0).
		setCursorScale (new Int2 ((int)unitScale, (int)unitScale));

		// マスクボタン
		if (mMapUnitMaskPrefab == null) {
			mMapUnitMaskPrefab = Instantiate (mapUnitMaskPrefab) as GameObject;
			mMapUnitMaskPrefab.transform.parent = transform;
		}
		mMapUnitMaskScript = mMapUnitMaskPrefab.GetComponent<MapUnitMaskScript> ();
		activeMask (false);

		// 進化適応時UIPanel
		SetActiveUnitGradeUpPanel (false);

		// モバイル・３Ｄ用固定施設UI情報用
		if (mMainFacilityPopupPrefab) {
			mMainMenuFacilityScript = mMainFacilityPopupPrefab.GetComponent<MainMenuFacilityPopup> ();
			setInfoPanelActive (false);
		}

		isCursorRestart ();
		// The editor and the Windows player read the mouse through CustomInputMouse; other
		// platforms read touches. isScreenTouch in Update reads whichever was chosen.
		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
			m_input = new CustomInputMouse ();
		} else {
			m_input = new CustomInput ();
		}

	}

	//==============================================================
	//========	破壊する処理
	//==============================================================
	public void isDestroyObject (bool flag)
	{
		isDestroy = flag;
	}

	public bool isLoadReady ()
	{
		return !isFirstLoad;
	}

	/// <summary>
	/// Destroys every tracked facility and the root, leaving the list empty and RootObj null so the
	/// next Awake builds a fresh root.
	/// </summary>
	public static void destroyFacilitys ()
	{
		if (facilityUIs_ != null) {
			foreach (FacilityUI ui in facilityUIs_) {
				Destroy (ui.gameObject);
			}
			facilityUIs_.Clear ();
		}
		Destroy (RootObj);
		RootObj = null;
	}

	void OnDestroy ()
	{
		// Without isDestroy the facilities stay in the static list and the root is only hidden, so
		// a later manager's Awake can reuse them.
		if (isDestroy) {
			destroyFacilitys ();
			isFirstLoad = true;
		} else if (RootObj != null) {
			RootObj.SetActive (false);
		}
		instance_ = null;
	}

	void Update ()
	{
		if (Camera.main != null) {
			// マウスの座標を取得
			mMousePos = Input.mousePosition;
			
			// マウス座標位置をワールド座標に変換
			Vector3 worldPosTmp = new Vector3 (0, 0, 0);	// ワールド座標に移し替える前の座標のダミー座標   
			// The world origin's screen depth is kept while x and y are replaced by the mouse, so
			// ScreenToWorldPoint returns the world point under the mouse at that depth; its height
			// is then fixed at 0.1.
			Vector3 screenPos = Camera.main.WorldToScreenPoint (worldPosTmp);	// 
			screenPos.x = mMousePos.x;		//　ダミー座標のスクリーン上のX座標にマウスのX座標を代入   
			screenPos.y = mMousePos.y;		//　ダミー座標のスクリーン上のY座標にマウスのY座標を代入   

			Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint (screenPos);	// マウス座標をワールド座標に変換
			cursorBallPos = new Vector3 (mouseWorldPos.x, 0.1f, mouseWorldPos.z);
		}
		// Without a main camera cursorBallPos keeps its last value, and the index below is derived
		// from it again.
		Matrix4x4 originMatrix = mMatrix;
		Vector3 cursorIndex = cursorBallPos;
		cursorIndex = originMatrix.inverse.MultiplyPoint (cursorIndex);
		// Grid x 3.2 gives round(2.7) = 3, plus 1, so 4; grid z 3.2 gives round(2.7) = 3.
		cursorIndex.x = (int)Mathf.Round (cursorIndex.x - 0.5f) + 1;
		cursorIndex.y = (int)Mathf.Round (cursorIndex.z - 0.5f);

		// Clamping keeps the index on the map: x 50 becomes 36, y −40 becomes −36.
		if (cursorIndex.x >= mapPosMax.x) {
			cursorIndex.x = mapPosMax.x;
		}
		if (mapPosMin.x >= cursorIndex.x) {
			cursorIndex.x = mapPosMin.x;
		}
		if (cursorIndex.y >= mapPosMax.y) {
			cursorIndex.y = mapPosMax.y;
		}
		if (mapPosMin.y >= cursorIndex.y) {
			cursorIndex.y = mapPosMin.y;
		}
		// mIsIndexChange is true only for the frame in which the index moves; the cursor is moved
		// then only while mIsCursorUpdate is set.
		mIsIndexChange = false;
		if ((mMapIndex.x != cursorIndex.x) || (mMapIndex.y != cursorIndex.y)) {
			mMapIndex.x = (int)cursorIndex.x;
			mMapIndex.y = (int)cursorIndex.y;
			if (mIsCursorUpdate) {
				updateCursor (mMapIndex);
			}
			mIsIndexChange = true;
		}

		// マップチップのクリッピング更新
		mapChipClip ();

		// The event recorded by the delegate since the last Update becomes inputEventOld and
		// inputEvent is reset, so getInputEvent reports each event for one frame and NO_CHANGE
		// otherwise.
		inputEventOld = inputEvent;
		inputEvent = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
		// A touch that begins outside the area tested by isActiveArea closes every facility panel.
		if (isScreenTouch () && !isActiveArea ()) {
			CloseTapPanel ();
		}
	}

	//---------------------------------------------------------------------------------
	//	独自カーソル管理
	//---------------------------------------------------------------------------------
	/// <summary>
	/// カーソルの再設置
	/// </summary>
	public void isCursorRestart ()
	{
		isCursorDisp (false);
		setCursorScale (new Int2 (1, 1));
		isCursorUpdate (true);
	}

	/// <summary>
	/// カーソルの表示・非表示を設定
	/// </summary>
	/// <param name="isDisp">描画フラグ</param>
	public void isCursorDisp (bool isDisp)
	{
		mIsCursorDisp = isDisp;
		mCursor.isDisp (mIsCursorDisp);
		// Showing the cursor and raising the collision plane always go together here.
		isMapCollisionUP (mIsCursorDisp);
	}

	/// <summary>
	/// カーソルの設定
	/// </summary>
	public void touchCursorMode ()
	{
		// The collision plane is raised but the cursor is drawn hidden; scale (2, 2) gives
		// mCursorScale (1, 1), a 2 × 2 footprint.
		mIsCursorDisp = true;
		mCursor.isDisp (false);
		isMapCollisionUP (mIsCursorDisp);
		setCursorScale (new Int2 (2, 2));
		isCursorUpdate (true);
	}

	/// <summary>
	/// カーソルのコリジョンの表示・非表示を設定
	/// </summary>
	/// <param name="isUp">描画フラグ</param>
	public void isMapCollisionUP (bool isUp)
	{
		// Only the height changes: 10 when raised, −20 when lowered; x and z stay where they are.
		Vector3 vec = new Vector3 (MapCollision.transform.position.x, -20, MapCollision.transform.position.z);
		if (isUp) {
			vec.y = 10;
		}
		MapCollision.transform.position = vec;
	}

	/// <summary>
	/// カーソルスケールの設定
	/// </summary>
	/// <param name="sc">インデックススケール</param>
	public void setCursorScale (Int2 sc)
	{
		Vector2 vec = new Vector2 ((float)sc.x, (float)sc.y);
		// Scale (3, 3) gives cursor size (1, 1) and mCursorScale (2, 2); (1, 1) and (2, 2) both
		// truncate to size (0, 0). mCursorScale is how far the footprint reaches beyond pos,
		// toward −x and +y.
		vec /= 3.0f;
		Int2 gs = new Int2 ((int)vec.x, (int)vec.y);
		mCursor.setSize (gs);
		mCursorScale = new Int2 (sc.x - 1, sc.y - 1);
	}

	/// <summary>
	/// カーソルの色
	/// </summary>
	/// <param name="isHit">干渉</param>
	public void isCursorCollisionHit (bool isHit)
	{
		mCursor.isGreen (!isHit);
	}

	/// <summary>
	/// カーソルの位置更新を設定
	/// </summary>
	/// <param name="isUpdate">更新フラグ</param>
	public void isCursorUpdate (bool isUpdate)
	{
		mIsCursorUpdate = isUpdate;
	}

	/// <summary>
	/// カーソルの位置を更新
	/// </summary>
	/// <param name="pos">位置</param>
	public void updateCursor (Int2 pos)
	{
		mCursor.setIndex (pos.x, pos.y, 1.0f);
	}

	/// <summary>
	/// カーソルの位置を取得
	/// </summary>
	/// <returns>カーソルの位置</returns>
	public Int2 getMapPos ()
	{
		return mMapIndex;
	}

	/// <summary>
	/// インデックス位置が変わったか
	/// </summary>
	/// <returns></returns>
	public bool isIndexChange ()
	{
		return mIsIndexChange;
	}

	/// <summary>
	/// センターのインデックス
	/// </summary>
	/// <returns></returns>
	public Int2 getCenterIndex ()
	{
		// Uses the same rounding as Update, but the result is not clamped to the map bounds.
		Int2 index = new Int2 (0, 0);

		Vector3 at = new Vector3 (0.5f, 0.5f, 0.0f);
		// Assigning to a Vector2 drops the depth, so ScreenToWorldPoint receives depth 0.
		Vector2 screenPos = Camera.main.ViewportToScreenPoint (at);
		Vector3 worldPos = Camera.main.ScreenToWorldPoint (screenPos);

		Matrix4x4 originMatrix = mMatrix;
		worldPos = originMatrix.inverse.MultiplyPoint (worldPos);
		index.x = (int)Mathf.Round (worldPos.x - 0.5f) + 1;
		index.y = (int)Mathf.Round (worldPos.z - 0.5f);

		return index;
	}


	/// <summary>
	///	範囲外チェック
	/// </summary>
	/// <param name="pos">データ</param>
	/// <returns>干渉フラグ/// </returns>
	public bool isPositionOut (Int2 pos)
	{
		Int2 size = new Int2 (0, 0);
		return isPositionOut (pos, size);
	}

	/// <summary>
	///	範囲外チェック
	/// </summary>
	/// <param name="pos">データ</param>
	/// <param name="size">サイズ</param>
	/// <returns>干渉フラグ</returns>
	public bool isPositionOut (Int2 pos, Int2 size)
	{
		bool isCollisionHit = false;

		// The footprint reaches size.x toward −x and size.y toward +y from pos, so those two
		// bounds are tightened by the size. With size (2, 2), pos.x −70 is out because −71 + 2 =
		// −69, and pos.y 70 is out because 71 − 2 = 69.
		if (pos.x > mapPosMax.x) {
			isCollisionHit = true;
		}
		if (mapPosMin.x + size.x > pos.x) {
			isCollisionHit = true;
		}
		if (pos.y > mapPosMax.y - size.y) {
			isCollisionHit = true;
		}
		if (mapPosMin.y > pos.y) {
			isCollisionHit = true;
		}

		return isCollisionHit;
	}



	/// <summary>
	///	衝突判定番号を返す
	/// </summary>
	/// <param name="pos">位置</param>
	/// <returns>番号</returns>
	public int getCollisionHitFacID (Int2 pos, int ignoreID)
	{
		// Entries that are null or have mFacID 0 are skipped; the first match in list order that
		// is not ignoreID wins, and −1 means no hit.
		int hitFacID = -1;
		// The cursor covers x from cx to pos.x and y from pos.y to cy; a facility covers x from
		// ux2 + 1 to ux and y from uy to uy2 − 1.
		int cx = pos.x - mCursorScale.x;	// cursor
		int cy = pos.y + mCursorScale.y;	// cursor
		// 出世ロードの時はまだ生成されていない
		if (facilityUIs_ != null) {
			foreach (FacilityUI ui in facilityUIs_) {
				// なんか、たまに、存在しないFAC_IDが設定されている時がある
				if (ui != null && ui.mFacilityData.mFacID != 0) {
					int ux = ui.mFacilityData.mPosX;
					int uy = ui.mFacilityData.mPosY;
					int ux2 = ux - ui.mPanelSize.x;
					int uy2 = uy + ui.mPanelSize.y;
					// Facility at (10, 5) with panel (2, 2) covers x 9–10 and y 5–6. A cursor at
					// (11, 4) with scale (1, 1) covers x 10–11 and y 4–5: 11 > 8, 10 ≥ 10, 4 < 7
					// and 5 ≤ 5, so it hits.
					if (pos.x > ux2 && ux >= cx && pos.y < uy2 && uy <= cy) {
						int facID = (int)ui.mFacilityData.mFacID;
						if (facID != ignoreID) {
							hitFacID = facID;
							break;
						}
					}
				}
			}
		}
		return hitFacID;
	}
	/// <summary>
	/// The same overlap test as getCollisionHitFacID, but it returns the facility's object instead
	/// of its id.
	/// </summary>
	public GameObject getCollisionHitObj (Int2 pos, int ignoreID)
	{
		GameObject hitObj = null;
		int cx = pos.x - mCursorScale.x;	// cursor
		int cy = pos.y + mCursorScale.y;	// cursor
		// 出世ロードの時はまだ生成されていない
		if (facilityUIs_ != null) {
			foreach (FacilityUI ui in facilityUIs_) {
				// なんか、たまに、存在しないFAC_IDが設定されている時がある
				if (ui != null && ui.mFacilityData.mFacID != 0) {
					int ux = ui.mFacilityData.mPosX;
					int uy = ui.mFacilityData.mPosY;
					int ux2 = ux - ui.mPanelSize.x;
					int uy2 = uy + ui.mPanelSize.y;
					if (pos.x > ux2 && ux >= cx && pos.y < uy2 && uy <= cy) {
						int facID = (int)ui.mFacilityData.mFacID;
						if (facID != ignoreID) {
							hitObj = ui.gameObject;
							break;
						}
					}
				}
			}
		}
		return hitObj;
	}

	/// <summary>	
	///	衝突判定
	/// </summary>
	/// <param name="pos">位置</param>
	/// <returns>干渉フラグ</returns>
	public bool isCollisionHit (Int2 pos)
	{
		return isCollisionHit (pos, -1);
	}

	public bool isCollisionHit (Int2 pos, int ignoreID)
	{
		bool isCollisionHit = false;
		// The bounds check runs first with the cursor footprint; facilities are searched only when
		// the footprint is on the map, and only an id above 0 counts as a hit.
		isCollisionHit = isPositionOut (pos, mCursorScale);
		if (!isCollisionHit) {
			int hitFacID = getCollisionHitFacID (pos, ignoreID);
			if (hitFacID > 0) {
				isCollisionHit = true;
			}
		}
		return isCollisionHit;
	}

	public bool getCollisionHit (FacilityUI facUI)
	{
		bool isCollisionHit = false;
		// Tests a single facility against the cursor at the current mMapIndex rather than at a
		// given position.
		int cx = mMapIndex.x - mCursorScale.x;	// cursor
		int cy = mMapIndex.y + mCursorScale.y;	// cursor
		// 出世ロードの時はまだ生成されていない
		if (facUI != null && facUI.mFacilityData.mFacID != 0) {
			int ux = facUI.mFacilityData.mPosX;
			int uy = facUI.mFacilityData.mPosY;
			int ux2 = ux - facUI.mPanelSize.x;
			int uy2 = uy + facUI.mPanelSize.y;
			if (mMapIndex.x > ux2 && ux >= cx && mMapIndex.y < uy2 && uy <= cy) {
				isCollisionHit = true;
			}
		}
		return isCollisionHit;
	}
	public int getCollisionHitFacID (Int2 pos)
	{
		return getCollisionHitFacID (pos, -1);
	}

	//--------------------------------------------------------
	private void MyInputDelegate (ref POINTER_INFO ptr)
	{
		inputEvent = ptr.evt;
		switch (ptr.evt) {
		// A tap is recorded and then replaced with NO_CHANGE in the pointer info, so later
		// handling of this pointer sees no tap.
		case POINTER_INFO.INPUT_EVENT.TAP:
			{
				// イベントを破棄
				ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
				break;
			}
		}
	}

	/// <summary>
	/// 入力の状態取得
	/// </summary>
	/// <returns>入力の状態</returns>
	public POINTER_INFO.INPUT_EVENT getInputEvent ()
	{
		return inputEventOld;
	}

	/// <summary>
	/// ユニットオブジェクトを生成
	/// </summary>
	/// <param name="fac">施設情報</param>
	/// <param name="isDefault">デフォルトか？</param>
	public GameObject CreateFacility (_NetTask.FacilityData fac, bool isDefault)
	{
		GameObject obj = null;
		// On a reused map only default facilities are created here; otherwise null is returned and
		// the list is unchanged.
		if (isFirstLoad || isDefault) {
			obj = CreateFacilityUnit (fac);
			if (obj) {
				facilityUIs_.Add (obj.GetComponent<FacilityUI> ());
			}
		}
		return obj;
	}

	public GameObject [] trainPrefabs_ = null;
	/// <summary>
	/// Only types strictly between TRAIN_CORN and TRAIN_NUM have a prefab; others give null.
	/// </summary>
	public GameObject getFacility (_NetTask.OBJECT_TYPE type)
	{
		// 値が想定範囲で無い場合はnullを返す
		if (type <= _NetTask.OBJECT_TYPE.TRAIN_CORN)
			return null;

		if (type >= _NetTask.OBJECT_TYPE.TRAIN_NUM)
			return null;


		// The type just after TRAIN_CORN maps to slot 0, so trainPrefabs_ needs one entry for each
		// type in that range, in enum order.
		int category = (int)type - (int)_NetTask.OBJECT_TYPE.TRAIN_CORN - 1;
		return trainPrefabs_ [category];
	}

	public GameObject loadFacility (_NetTask.OBJECT_TYPE type)
	{
		// 値が想定範囲で無い場合はnullを返す
		if (type <= _NetTask.OBJECT_TYPE.TRAIN_CORN)
			return null;

		if (type >= _NetTask.OBJECT_TYPE.TRAIN_NUM)
			return null;


		int category = (int)type - (int)_NetTask.OBJECT_TYPE.TRAIN_CORN - 1;
		return Instantiate (trainPrefabs_ [category]) as GameObject;
	}

	/// <summary>
	/// 施設ユニットオブジェクトを生成
	/// </summary>
	/// <param name="fac">施設情報</param>
	public GameObject CreateFacilityUnit (_NetTask.FacilityData fac)
	{
		GameObject obj = null;
		// Returns null for facility id 0 or for a type without object info.
		if (fac.mFacID == 0) {
			return obj;
		}
		GameContext mContext = GameContext.instance;
		ObjectParam.ObjectInfo trainerInfo;
		_NetTask.OBJECT_TYPE type = (_NetTask.OBJECT_TYPE)fac.mType;
		// パラメータを見つけられない場合はnullを返す
		if (!mContext.mObjectParam.TryGetObjectInfo (type, out trainerInfo)) {
			return null;
		}
		string key = trainerInfo.mName;
		if (trainerInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_OTHER) {
			// The first decoration of a type is loaded and that instance itself is kept in loaded;
			// later ones are clones of it, so they copy whatever state it has when cloned.
			int id = (int)type - (int)_NetTask.OBJECT_TYPE.EMBLEM_DRAGON;
			if (loaded [id] != null) {
				obj = Instantiate (loaded [id]) as GameObject;
			} else {
				obj = loadFacility (type);
				loaded [id] = obj;
			}
		} else {
			obj = loadFacility (type);
		}

		// Parenting under RootObj lets destroyFacilitys and getRootChild reach the facility.
		obj.transform.parent = RootObj.transform;
		// マップ施設情報の保持
		FacilityUI facilityUI = obj.GetComponent<FacilityUI> ();
		facilityUI.mFacilityData = fac;
		facilityUI.setFacilityName (key);
		facilityUI.mMapManagerScript = this;
		facilityUI.refreshBuildLevel ();
		facilityUI.setIndex (fac.mPosX, fac.mPosY);
		// 吹き出しコンポーネント追加
		if (!isOtherPlayerMode ()) {
			// Extra components are added only on the player's own map. Other facilities, except
			// TRAIN_GROW, and AP-effect decorations get the fukidashi component.
			if ((trainerInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_OTHER_FACILITY) && (trainerInfo.mObjectType != _NetTask.OBJECT_TYPE.TRAIN_GROW)) {
				facilityUI.addFukidashiComponent ();
			} else if (trainerInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_GROW_CENTER) {
				// The grow centre gets its info component only while it is unused and auto
				// training is unlocked.
				if (mContext.m_grow_center_used == false) {
					if (!isAutoTrainLocked ()) {
						facilityUI.addGrowCenterInfoComponent ();
					}
				}
			} else if (trainerInfo.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_AP_EFF) {
				facilityUI.addFukidashiComponent ();
			}
		}
		return obj;
	}
	
	public void RemoveFacility (GameObject obj)
	{
		facilityUIs_.Remove (obj.GetComponent<FacilityUI> ());
	}
	
	/// <summary>
	/// Builds a copy of a facility for the info popup; unlike CreateFacilityUnit, the result is not
	/// added to facilityUIs_.
	/// </summary>
	public GameObject CreateFacilityUnit2D (_NetTask.FacilityData fac)
	{
		GameObject obj = null;
		if (fac.mFacID == 0) {
			return obj;
		}

		_NetTask.OBJECT_TYPE type = (_NetTask.OBJECT_TYPE)fac.mType;

		ObjectParam.ObjectInfo info;
		if (!GameContext.instance.mObjectParam.TryGetObjectInfo ((_NetTask.OBJECT_TYPE)fac.mType, out info)) {
			return null;
		}

		string key = info.mName;
		
		obj = loadFacility (type);
		
		// The copy is moved to the GUI layer, rotated to 270° on x, and its mesh collider is
		// turned off.
		obj.layer = GameStatic.GUILayer;
		obj.transform.eulerAngles = new Vector3 (270, 0, 0);
		MeshCollider meshCollider = obj.GetComponent<MeshCollider> ();
		meshCollider.enabled = false;

		FacilityUI facilityUI = obj.GetComponent<FacilityUI> ();
		facilityUI.setFacilityData(fac);
		facilityUI.setFacilityName (key);
		facilityUI.mMapManagerScript = this;
		facilityUI.refreshBuildLevel ();
		if (facilityUI.doubleTrans != null) {
			facilityUI.doubleTrans.gameObject.layer = GameStatic.GUILayer;
		}
		facilityUI.is2DObject = true;
		UIStateToggleBtn button = obj.GetComponent<UIStateToggleBtn>();
		button.Text = string.Empty;
		// A button width of 40 gives scale 5; a width of 5 would give 40, which is capped at 20.
		float scale = 200.0f / button.width;

		if(scale > 20.0f) {
			scale = 20.0f;
		}
		obj.transform.localScale = new Vector3 (scale, 1, scale);
		obj.transform.parent = mMainFacilityPopupPrefab.transform;
		// The x offset grows with the panel's x share: panel (2, 1) gives −311 + 200 × 2/3 ≈
		// −177.7.
		float ox = -311.0f;
		float rod = (float) facilityUI.mPanelSize.x / (float) (facilityUI.mPanelSize.x + facilityUI.mPanelSize.y);
		ox += 200.0f * rod;
		// The copy is lowered by half its scaled height; facilities other than training facilities
		// go down another 22.
		float oy = -(button.height * scale / 2.0f);
		if (info.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY) {
			oy += -22.0f;
		}

		obj.transform.localPosition = new Vector3 (ox, oy, -0.05f);
		
		string info_str = string.Empty;
		mMainMenuFacilityScript.setName(key);
		if (info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY) {
			TextTable stable = GameStatic.instance.getTable (GameStatic.TableID.Text);
			// Only training facilities show a level line, made from the text table entry followed
			// by the level number; others get an empty string.
			info_str = stable.get ("TrCn_info_panel_level") + fac.mLevel;
 		}
		mMainMenuFacilityScript.setLevel (info_str);
		
		//----------------------------------------
		// level
		type = (_NetTask.OBJECT_TYPE)fac.mType + (fac.mLevel - 1);
		// The info for the current level lives at type + (level − 1), so level 1 uses the base
		// type. Comment, remove button and personal data are set only when that info exists, and
		// the last two only on the player's own map.
		if (GameContext.instance.mObjectParam.TryGetObjectInfo (type, out info)) {
			info_str = info.mText;
			mMainMenuFacilityScript.setComment (info_str);
			if (!isOtherPlayerMode ()) {
				mMainMenuFacilityScript.setRemoveButton (info);
				if (info.mObjectType == _NetTask.OBJECT_TYPE.OBJ_PERSONAL) {
					mMainMenuFacilityScript.set_personal(info);
				}
			}
		}
		// The facility data is passed to the popup whether or not the level info was found.
		mMainMenuFacilityScript.setFacilityParam(fac);

		return obj;
	}
	
	public void CloseTapPanel ()
	{
		if (facilityUIs_ != null) {
			foreach (FacilityUI ui in facilityUIs_) {
				// Called from Update when a touch begins outside the active area.
				ui.isPanelActive (false);
			}
		}
	}

	public void CloseScriptPanel ()
	{
		if (facilityUIs_ != null) {
			foreach (FacilityUI ui in facilityUIs_) {
				ui.scriptEnd ();
			}
		}
	}

	/// <summary>
	/// ユニットオブジェクトを返す
	/// </summary>
	/// <param name="index">インデックス</param>
	/// <returns>ユニットオブジェクト</returns>
	public GameObject getUnitObject (int index)
	{
		GameObject obj = null;
		if (facilityUIs_ != null) {
			foreach (FacilityUI ui in facilityUIs_) {
				// Returns the first facility with that id, or null when none matches.
				if (ui.mFacilityData.mFacID == index) {
					obj = ui.gameObject;
					break;
				}
			}
		}
		return obj;
	}

	public GameObject getUnitObject (_NetTask.OBJECT_TYPE objType)
	{
		GameObject obj = null;
		if (facilityUIs_ != null) {
			foreach (FacilityUI ui in facilityUIs_) {
				if (ui.mFacilityData.mType == (ushort)objType) {
					obj = ui.gameObject;
					break;
				}
			}
		}
		return obj;
	}
	
	/// <summary>
	/// ドロップにされているか
	/// </summary>
	/// <param name="canDrop"></param>
	public void setUnitCanDrop(bool canDrop) {
		if (facilityUIs_ != null) {
			foreach (FacilityUI ui in facilityUIs_) {
				ui.mCanDrop = canDrop;
			}
		}		
	}
	
	/// <summary>
	/// ユニットオブジェクトの位置を返す
	/// </summary>
	/// <param name="objType">施設Idのタイプ</param>
	/// <returns>施設の位置</returns>
	public Vector3 getUnitObjectPosition (_NetTask.OBJECT_TYPE objType)
	{
		Vector3 pos = new Vector3 (0, 0, 0);
		if (facilityUIs_ != null) {
			foreach (FacilityUI ui in facilityUIs_) {
				if (ui.mFacilityData.mType == (ushort)objType) {
					Matrix4x4 originMatrix = new Matrix4x4 ();
					Vector3 facPos = new Vector3 (ui.mFacilityData.mPosX, 0, ui.mFacilityData.mPosY);
					originMatrix = mMatrix;
					// Grid position (posX, 0, posY) goes through mMatrix; a facility at (1, 0)
					// ends up at world (1.667, 0, −0.962). Without a match the result is the
					// origin.
					pos = originMatrix.MultiplyPoint (facPos);
					break;
				}
			}
		}
		return pos;
	}

	/// <summary>
	/// 馬の鳴き声取得
	/// </summary>
	/// <returns>ランダムで、３種類（音声データ）</returns>
	public AudioSource getHorseCall ()
	{
		// The integer Random.Range excludes its maximum, so 0, 1 and 2 come with equal chance and
		// pick train sounds 3, 4 and 5.
		int cnt = Random.Range (0, 3);
		switch (cnt) {
		case 0:
			cnt = 3;
			break;
		case 1:
			cnt = 4;
			break;

		default:
			cnt = 5;
			break;
		}
		
		return GameContext.instance.mAudioDB.get (AudioDB.Category.Train, cnt);
	}
	
	/// <summary>
	/// 馬の鳴き声を鳴らす
	/// </summary>
	public void playHorseCall ()
	{
		AudioSource horseCall = getHorseCall ();
		ObjectUtil.PlayOneShot (horseCall);
	}
	
	public void isOKButton ()
	{
		mIsDecide = true;
		// Callers check isDecideButton and then isOkButton; SetActiveUnitGradeUpPanel clears the
		// decision again.
		mIsButtonOk = UnitPanelButtonScript.BUTTON_ID._OK;
	}
	
	public void isCANCELButton ()
	{
		mIsDecide = true;
		mIsButtonOk = UnitPanelButtonScript.BUTTON_ID._CANCEL;
	}
	
	public bool isDecideButton ()
	{
		return mIsDecide;
	}

	
	//------------------------------------------------------
	// 馬パネルドロップ
	//------------------------------------------------------
	public UnitPanelButtonScript.BUTTON_ID isOkButton ()
	{
		return mIsButtonOk;
	}

	//--------------------------------------------------------
	/// <summary>
	/// 成長パネルの呼び出し
	/// </summary>
	/// <param name="isActive">true:呼び出し / false:非アクティブ</param>
	public void SetActiveUnitGradeUpPanel (bool isActive)
	{
		// Showing creates the panel only if none exists; hiding destroys it.
		if (isActive) {
			if (mUnitGradeUpPanel == null)
				mUnitGradeUpPanel = Instantiate (mUnitGradeUpPanelObj) as GameObject;
		} else {
			if (mUnitGradeUpPanel != null) {
				Destroy (mUnitGradeUpPanel);
				mUnitGradeUpPanel = null;
			}
		}
		// The decision flag is cleared on both show and hide, so a new panel always starts
		// undecided.
		mIsDecide = false;
	}

	/// <summary>
	/// マスク（施設非可能色）の表示非表示
	/// </summary>
	/// <param name="isActive">true:表示 / false:非表示</param>
	public void activeMask (bool isActive)
	{
		mMapUnitMaskPrefab.SetActive (isActive);
	}

	/// <summary>
	/// 表示場所とサイズ
	/// </summary>
	/// <param name="index">インデックス</param>
	/// <param name="size">サイズ</param>
	public void setMask (Int2 index, Int2 size)
	{
		mMapUnitMaskScript.setPanelSize (size);
		mMapUnitMaskScript.setIndex (index);
	}

	/// <summary>
	/// すべてのマスクを表示させないように
	/// </summary>
	public void allMask (bool isActive)
	{
		activeMask (isActive);
		// The mask is set to zero size at (0, 0) in addition to its visibility.
		setMask (new Int2 (0, 0), new Int2 (0, 0));
	}

	//---------------------------------------------------------------
	//	呼び出しニン
	//---------------------------------------------------------------
	public bool startTraining (FacilityUI facility)
	{
		// Only one training sequence runs at a time; a second call returns false and changes
		// nothing.
		if (seqTraining_ == null) {
			seqTraining_ = Instantiate (seqTrainingPrefab_) as GameObject;

			SeqTraining st = seqTraining_.GetComponent<SeqTraining> ();
			st.horse_ = GameContext.instance.CurrentHorse;
			st.facility_ = facility;
			st.mapManager_ = this;

			GameObject mapUnitTraining = GameObject.Find (MapUnitTrainingName);
			if (mapUnitTraining != null) {
				MapUnitTrainingScript script = mapUnitTraining.GetComponent<MapUnitTrainingScript>();
				script.showMenu(false);
			}
			// The camera stays locked until endTraining is called with a status other than 3.
			MainMenuCamera.LockCamera(true);
			return true;
		} else {
			return false;
		}
	}

	public void endTraining (int status)
	{
		ObjectUtil.destroyGameObject (ref seqTraining_);

		GameObject mapUnitTraining = GameObject.Find (MapUnitTrainingName);
		if (mapUnitTraining != null) {
			MapUnitTrainingScript mapUnitTrainingScript = mapUnitTraining.GetComponent<MapUnitTrainingScript> ();
			mapUnitTrainingScript.showMenu (true);
			// Status 0 resets the horse and recolours the facilities for the current horse; 1
			// resets the horse and cancels; 2 only shows the menu again. Any other value falls
			// through the switch.
			switch (status) {
			case 0:  // Ok
				mapUnitTrainingScript.resetHorseStatus ();
				_NetTask.HorseData hdata = GameContext.instance.CurrentHorse;
				HorseButtonUI.Status hstatus = HorseButtonUI.getStatus (hdata);
				setDropMaterial (hstatus, hdata);
				break;
			case 1:  // Cancel
				mapUnitTrainingScript.resetHorseStatus ();
				mapUnitTrainingScript.isCANCELButton (null);
				break;
			case 2:
				break;
			}
            
		}
		// Status 3 leaves the camera locked; every other status unlocks it.
		if (status != 3) {
			MainMenuCamera.LockCamera(false);
		}
	}

	public bool isTraining ()
	{
		return (seqTraining_ != null);
	}
	
	public bool pauseTrainingProgressBar (float p)
	{
		bool result = false; 
		if (seqTraining_ != null) {
			// Returns false when no training sequence is running.
			result = seqTraining_.GetComponent<SeqTraining>().pauseProgressBar(p);
		}
		return result;
	}
	
	/// <summary>
	/// Returns an object that enumerates the data of the facilities.
	/// </summary>
	/// <returns>Facility objects enumerator.</returns>
	/// <param name="startObject">Start object.</param>
	public FacilityObjectEnumerator getFacilityObjectEnumerator (GameObject startObject)
	{
		int index = 0;
		if (null != startObject) {
			// The enumerator starts at startObject's index, or at 0 when startObject is null or
			// not found.
			for (int i = 0; i < facilityUIs_.Count; ++i) {
				if (startObject == facilityUIs_ [i].gameObject) {
					index = i;
					break;
				}
			}
		}
		return new FacilityObjectEnumerator (facilityUIs_, index);
	}
	
	// 研鑽の地面
	private TraGroundManager findTraGroundManager() {
		// The ground manager is cached once found; while it is missing the scene is searched again
		// on each call.
		if (null == traGroundManager_) {
			GameObject ground = GameObject.Find(TracGroundPath);
			if (null != ground) {
				traGroundManager_ = ground.GetComponent<TraGroundManager>();
			}
		}
		return traGroundManager_;
	}
	
	// 自動トレーニングのチェック
	public static bool isAutoTrainFull() {
		// True as soon as the grow-horse data length is nonzero.
		if (GameContext.instance.mUserData.mGrowHorseDataLen != 0) {
			return true;
		}
		return false;
	}
	
	public static bool isAutoTrainOpen() {
		return true;
	}
	
	// 自動トレーニングのロックチェック
	public static bool isAutoTrainLocked() {
		// Unlocked when any non-null inventory entry of object type 1022 has a count above 0; an
		// empty inventory means locked. isSpeedTrainLocked does the same with type 1021.
		foreach (_NetTask.ObjectData obj in GameContext.instance.mUserData.mInventories) {
			if( obj == null ){
				continue;
			}
			if (1022 == obj.mObjectType && 0 < obj.mNum) {
				return false;
			}
		}
		return true;
	}

	public static bool isSpeedTrainLocked() {
		foreach (_NetTask.ObjectData obj in GameContext.instance.mUserData.mInventories) {
			if( obj == null ){
				continue;
			}
			if (1021 == obj.mObjectType && 0 < obj.mNum) {
				return false;
			}
		}
		return true;
	}
	
	public static bool isSpeedTrainOpen() {
		_NetTask.GrowParam gp = GameContext.instance.mUserData.mGrowParam;
		GameContext.instance.mUserData.mGrowParam.mBreedingHorsePointTbl [7] = GameContext.instance.mUserData.mGrowParam.mBreedingHorsePointTbl [6];
		GameContext.instance.mUserData.mGrowParam.mBreedingHorsePointTbl [8] = GameContext.instance.mUserData.mGrowParam.mBreedingHorsePointTbl [6];
		System.DateTime fdate = DOCMTimeUtil.fromUTC (gp.mTimeFrom);
		System.DateTime tdate = DOCMTimeUtil.fromUTC (gp.mTimeTwrd);
		System.DateTime now = DOCMTimeUtil.getLocalNow ();
		// Both ends of the window count as open, compared in local time after converting from UTC.
		if ((tdate >= now) && (now >= fdate)) {
			return true;
		}
		return false;
	}
	
	public bool isVSRaceOpen() {
        // The tutorial must be finished before the window is even checked.
        if ( !QuestMng.instance.isTutorailEnd() ) {
            return false;
        }

		_NetTask.VsBusInfo vbi = GameContext.instance.mUserData.mVsBusInfo;
		System.DateTime fdate = DOCMTimeUtil.fromUTC (vbi.mTimeFrom);
		System.DateTime tdate = DOCMTimeUtil.fromUTC (vbi.mTimeTwrd);
		System.DateTime now = DOCMTimeUtil.getLocalNow ();
		if ((tdate >= now) && (now >= fdate)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// ドロップ出来る施設にマテリアルを施す
	/// </summary>
	public void setDropMaterial (HorseButtonUI.Status status, _NetTask.HorseData horseData)
	{
		// Each facility starts as not droppable, so only the branches below that set mCanDrop to
		// true leave it droppable.
		foreach (FacilityUI ui in facilityUIs_) {
			ui.mCanDrop = false;

			HorseButtonUI.Drop drop = HorseButtonUI.canDrop (status, ui.mType, ui.mObjectCategory, horseData) ;
			if(drop==HorseButtonUI.Drop.False) {
				// ドロップ不可
				ui.setMaterial (FacilityUI.MaterialState.Gray);
				ui.isTextDisp (false);
				ui.activeAddExObject(false);
				switch(ui.mObjectCategory) {
				case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_GROW_CENTER:
					// A grow centre that cannot take the horse has all its extra objects hidden.
					for(int i = 0; ui.mExtUseObj.Length > i; i++){
						ui.mExtUseObj[i].SetActive(false);
					}
					break;
				default:
					break;
				}
				continue;
			}
			switch (ui.mObjectCategory) {

			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY:
				ui.setMaterial (FacilityUI.MaterialState.Green);
				ui.isTextDisp (true);
				ui.mCanDrop = true;
				ui.activeAddExObject(false);
				break;
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_GROW_CENTER:
				// The grow centre is usable when either auto or speed training is available; extra
				// object 0 shows when usable and 1 when not, so at least three entries are needed.
				bool atf = (!isAutoTrainLocked() && isAutoTrainOpen());
				bool stf = (!isSpeedTrainLocked() && isSpeedTrainOpen());
				if (atf || stf) {
					ui.setMaterial(FacilityUI.MaterialState.Green);
					ui.isTextDisp (true);
					ui.mCanDrop = true;
					ui.mExtUseObj[0].SetActive(true);
					ui.mExtUseObj[1].SetActive(false);
					ui.mExtUseObj[2].SetActive(false);
					ui.activeAddExObject(true);
				} else {
					ui.setMaterial(FacilityUI.MaterialState.Gray);
					ui.isTextDisp (true);
					ui.mCanDrop = false;
					ui.mExtUseObj[0].SetActive(false);
					ui.mExtUseObj[1].SetActive(true);
					ui.mExtUseObj[2].SetActive(false);
				}
				break;
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_OTHER_FACILITY:
				// Race and grow facilities are always red and droppable; other facilities of this
				// category depend on the VS race window.
				if (ui.mType == _NetTask.OBJECT_TYPE.TRAIN_RACE
				    || ui.mType == _NetTask.OBJECT_TYPE.TRAIN_GROW) {
					ui.setMaterial (FacilityUI.MaterialState.Red);
					ui.isTextDisp (true);
					ui.activeAddExObject (true);
					ui.mCanDrop = true;
				} else {
					if (isVSRaceOpen ()) {
						ui.setMaterial (FacilityUI.MaterialState.Red);
						ui.isTextDisp (true);
						ui.activeAddExObject (true);
						ui.mCanDrop = true;
					} else {
						ui.setMaterial (FacilityUI.MaterialState.Gray);
						ui.isTextDisp (true);
						ui.activeAddExObject (false);
						ui.mCanDrop = false;
						// Only the first extra object is shown, and only if the array has one that
						// is set.
						if (ui.mExtUseObj.Length > 0) {
							if (ui.mExtUseObj [0] != null) {
								ui.mExtUseObj [0].SetActive (true);
							}
						}
					}
				}
				break;
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_AP_EFF:
				ui.setMaterial(FacilityUI.MaterialState.Red);
				ui.isTextDisp (true);
				ui.mCanDrop = true;
				ui.activeAddExObject (true);
				break;
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_FLOWER:
				ui.setMaterial (FacilityUI.MaterialState.Yellow);
				ui.isTextDisp (true);
				ui.mCanDrop = true;
				ui.activeAddExObject (false);
				break;
			default:
				// Other categories keep their material and stay not droppable; only their added
				// object is hidden.
				ui.activeAddExObject (false);
				break;
			}
		}

		// The ground is darkened while drop colours show; resetDropMaterial brightens it again.
		TraGroundManager gman = findTraGroundManager();
		if (null != gman) {
			gman.Dark();
		}
	}

	private void resetFacilityUIMaterial(FacilityUI facilityUI) {
		facilityUI.setMaterial(FacilityUI.MaterialState.Normal);
		facilityUI.isTextDisp(false);
		facilityUI.mCanDrop = false;
		if( facilityUI.mExtUseObj != null ) {
			// mExtUseObj may be null; when present, every entry is turned off.
			foreach( GameObject item in facilityUI.mExtUseObj ) {
				item.SetActive(false);
			}
		}
	}

	public void resetDropMaterial() {
		// Only facilities whose previous material state is not Normal are reset; the others are
		// left as they are.
		foreach (FacilityUI ui in facilityUIs_) {
			// 違いがあった場合はリセットする
			if( ui.prevMaterialState_ != FacilityUI.MaterialState.Normal )	{
				resetFacilityUIMaterial(ui);
			}
		}

		TraGroundManager gman = findTraGroundManager();
		if (null != gman) {
			gman.Bright();
		}

		// Every facility's added object is shown again after a drop ends.
		UnitFukidashiActive(true);
	}
	
	//--------------------------------------------------------
	
	/// <summary>
	/// 施設情報を表示するかどうかを設定する
	/// </summary>
	/// <param name="isActive">true:表示 / false:非表示</param>
	public void setInfoPanelActive (bool isActive)
	{
		mMainMenuFacilityScript.setActive (isActive);
	}
	
	/// <summary>
	/// 決定が押されたか
	/// </summary>
	/// <returns>押されたらtrue</returns>
	public bool isInfoPanelDecide ()
	{
		return mMainMenuFacilityScript.isDecide();
	}
	
	public bool isInfoPanelDepot ()
	{
		return mMainMenuFacilityScript.isDepot();
	}
	
	public bool isInfoPanelClose ()
	{
		return mMainMenuFacilityScript.isClose();
	}
	
	public GameObject makePopupItem (GameObject obj)
	{
		GameObject popupItem = Instantiate (mMainPopupItemPrefab) as GameObject;
		popupItem.transform.parent = obj.transform;
		return popupItem;
	}
	
	public bool isOtherPlayerMode ()
	{
		return isOtherPlayer;
	}
	
	public GameObject getFriendPanelObject ()
	{
		return FriendPanelObject;
	}

	public static bool _PanelClick = false;
	public static int _ButtonNo = 0;
	private static GameObject dialog_ = null;
	/// <summary>
	/// 確認用　OKボタンのみ
	/// </summary>
	/// <param name="dialog">ダイアログ</param>    
	/// <param name="buttonNo">ボタン番号</param>           
	public static void ErrorAP_OnClick (GameObject dialog, int buttonNo)
	{
		// Records that a button was pressed and which one, then closes the dialog; callers poll
		// _PanelClick and _ButtonNo.
		_PanelClick = true;
		_ButtonNo = buttonNo;
		termMssPanel ();
	}

	/// <summary>
	/// サーバーエラーパネルの設定
	/// </summary>
	/// <param name="_replayCode">レスポンスコード</param>
	public static void setErrPanel (_NetTask.SERVER_RESULT _replayCode)
	{
		string str = _replayCode.ToString ();
		// The result code's enum name is the key into the CommonText table for the message.
		dialog_ = CommonDialog.createInstance (false, true, false, 
			"＋＋\u3000サーバーエラー\u3000＋＋",
			GameStatic.instance.getTable (GameStatic.TableID.CommonText).get (str),
			ErrorAP_OnClick, null, null, false, -10.0f, true);
		_PanelClick = false; // クリックされてません
	}
	
	/// <summary>
	/// 確認用のパネルの設定
	/// </summary>
	/// <param name="mss">メッセージ</param>
	public static void setMssPanel (string mss)
	{
		setMssPanel ("＋＋\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000＋＋", mss);
		_PanelClick = false; // クリックされてません
	}
	
	//--------------------------------------------------------
	/// <summary>
	/// パネルタイトルとメッセージ表示
	/// </summary>
	/// <param name="title">タイトル文字データ</param>
	/// <param name="mss">メッセージ文字データ</param>
	public static void setMssPanel (string title, string mss)
	{
		// mss is a key into the Text table, not the shown text.
		dialog_ = CommonDialog.createInstance (false, true, false, 
			title, GameStatic.instance.getTable (GameStatic.TableID.Text).get (mss),
			ErrorAP_OnClick, null, null, false, -10.0f, true);
		_PanelClick = false; // クリックされてません
	}

	/// <summary>
	/// パネルタイトルとメッセージ表示
	/// </summary>
	/// <param name="title">タイトル文字データ</param>
	/// <param name="mss">メッセージ文字データ</param>
	public static void setSelectMssPanel (string title, string mss)
	{
		// The same as setMssPanel except that the first flag passed to CommonDialog is true.
		dialog_ = CommonDialog.createInstance (true, true, false, 
			title, GameStatic.instance.getTable (GameStatic.TableID.Text).get (mss),
			ErrorAP_OnClick, null, null, false, -10.0f, true);
		_PanelClick = false; // クリックされてません
	}
	/// <summary>
	/// エラーパネルを閉じる
	/// </summary>
	public static void termMssPanel ()
	{
		// Does nothing when no dialog is open.
		if (dialog_) {
			Destroy (dialog_);
			dialog_ = null;
		}
	}

	//--------------------------------------------------------
	// 援交タップ出来る回数
	public bool canFriendUnitTap ()
	{
		bool isHelp = false;
		if (getFriendTapCount () > 0) {
			isHelp = true;
		}
		return isHelp;
	}

	public uint getFriendTapCount ()
	{
		// Taps left are the maximum minus those used, never below 0: a maximum of 5 with 3 used
		// leaves 2.
		int cnt = (int)(Scene_Friend.mHelpMaxCount - Scene_Friend.mHelpingHandLen);
		if (cnt < 0) {
			cnt = 0;
		}
		return (uint)cnt;
	}

	// 次にタップ出来るまでの時間
	public ulong getFriendTapTimeCount ()
	{
		ulong now = DOCMTimeUtil.UTCToSecNow ();
		ulong next = Scene_Friend.mRecoverTime; 
		ulong n = 0;
		// Seconds until mRecoverTime, or 0 once that time has passed; the check comes first
		// because the values are unsigned.
		if (next >= now) {
			n = next - now;
		}

		return n;
	}

	//　援交タップ回数を増やす
	public static void addFriendTapCount ()
	{
		// Both counters go up by one, so getFriendTapCount drops by one.
		Scene_Friend.mHelpingHandLen++;
		Scene_Friend.mCurrentHelping++;
	}

	//----------------------------------------------
	/// <summary>
	/// タップ位置が操作エリア内か
	/// </summary>
	/// <returns></returns>
	public bool isActiveArea ()
	{
		// The mouse position is made relative to the screen size, 0 to 1 on each axis, before
		// comparing with the rectangle for this map mode.
		float mX = mMousePos.x / Screen.width;
		float mY = mMousePos.y / Screen.height;
		bool mActive = false;
		if (!isOtherPlayerMode ()) {
			if (rectP.width > mX) {
				if (mX > rectP.xMin) {
					if (rectP.height > mY) {
						if (mY > rectP.yMin) {
							mActive = true;
						}
					}
				}
			}
		} else {
			if (rectO.width > mX) {
				if (mX > rectO.xMin) {
					if (rectO.height > mY) {
						if (mY > rectO.yMin) {
							mActive = true;
						}
					}
				}
			}
		}

		return mActive;
	}

	private bool isScreenTouch ()
	{
		bool isTouch = false;
		// True only on the frame the first touch begins.
		if (m_input.getTouchCount () > 0 && m_input.getTouchPhase (0) == TouchPhase.Began) {
			isTouch = true;
		}
		return isTouch;
	}

	//----------------------------------------------
	/// <summary>
	/// エリアの範囲
	/// </summary>
	private readonly Rect rectP = new Rect (0.125f, 0.28125f, 0.875f, 0.859375f);
	/// <summary>
	/// The Rect values are used directly as bounds: x must lie strictly between 0.125 and 0.875,
	/// and y between 0.28125 (own map) or 0.03125 (other player) and 0.859375.
	/// </summary>
	private readonly Rect rectO = new Rect (0.125f, 0.03125f, 0.875f, 0.859375f);

	public int clipSize = 1;
	public float camSize = 1.0f;
	private float camSizeOld;
	/// <summary>
	/// Camera sizes from 19 to 82 are mapped onto clip half-sizes from 15 to 60.
	/// </summary>
	public readonly float camSizeMin = 19.0f;
	public readonly float camSizeMax = 82.0f;
	public readonly float clipSizeMin = 15.0f;
	public readonly float clipSizeMax = 60.0f;
	public float clipPer = 1.0f;
	/// <summary>
	/// Starting at (−1, −1), with camSizeOld at 0, makes the first clipping pass run unless the
	/// centre really is (−1, −1).
	/// </summary>
	private Int2 clipIndex = new Int2 (-1, -1);

	/// <summary>
	/// マップのクリッピング
	/// </summary>
	private void mapChipClip ()
	{
		Int2 center = getCenterIndex ();
		camSize = Camera.main.orthographicSize;
		// Clipping is recomputed only when the centre index or the camera size changes.
		if (center.x != clipIndex.x || center.y != clipIndex.y || camSize != camSizeOld) {
			clipIndex = center;
			camSizeOld = camSize;

			Int2 cu = center;
			// Camera size 50.5 gives per = 31.5 / 63 = 0.5, so clipSize = (int)(45 × 0.5 + 15) =
			// 37. A size outside 19–82 gives a per outside 0–1 and is not clamped.
			float per = (camSize - camSizeMin) / (camSizeMax - camSizeMin);
			clipSize = (int)((clipSizeMax - clipSizeMin) * per + clipSizeMin);
			// cu is the −x, +y corner and cd the +x, −y corner of the visible square around the
			// centre.
			cu.x -= clipSize;
			cu.y += clipSize;


			Int2 cd = center;
			cd.x += clipSize;
			cd.y -= clipSize;

			clipPer = per;

			if (facilityUIs_ != null) {
				foreach (FacilityUI ui in facilityUIs_) {
					// A facility is shown only when its footprint overlaps the square; entries
					// with mFacID 0 are always hidden, and null entries are skipped.
					bool isDisp = false;
					if (ui != null) {
						// ２回目のロード後みたいな時にデータ存在しないのがある
						if (ui.mFacilityData.mFacID != 0) {
							int ux = ui.mFacilityData.mPosX;
							if (ux >= cu.x) {
								int ux2 = ux - ui.mPanelSize.x;
								if (cd.x > ux2) {
									int uy = ui.mFacilityData.mPosY;
									if (uy <= cu.y) {
										int uy2 = uy + ui.mPanelSize.y;
										if (cd.y < uy2) {
											isDisp = true;
										}
									}
								}
							}
						}
						// The added object follows the facility's visibility only when the
						// facility has one.
						if (ui.mAddExObject) {
							ui.isExActive (isDisp);
						}
						ui.gameObject.SetActive (isDisp);
					}
				}
			}
		}
	}

	/// <summary>
	/// 施設の吹き出しの表示非表示
	/// </summary>
	/// <param name="isActive">アクティブフラグ</param>
	public void UnitFukidashiActive (bool isActive)
	{
		if (facilityUIs_ != null) {
			foreach (FacilityUI ui in facilityUIs_) {
				if (ui != null) {
					ui.activeAddExObject (isActive);
				}
			}
		}
	}

	//-------------------------------------------
	// マップの大きさ
	public static int getRootChildCount ()
	{
		// Returns 0 when there is no root, so a loop bounded by it never calls getRootChild.
		return RootObj == null ? 0 : RootObj.transform.childCount;
	}

	public static Transform getRootChild (int index)
	{
		// The root is not null-checked here; index must be below getRootChildCount.
		return RootObj.transform.GetChild (index);
	}

	//-------------------------------------------
	// ｼﾝの判定　消す
	public static void mapUnitDestroy (GameContext.Scene scene)
	{
		// Leaving for TutorialRoom or Ranking marks the current manager so its OnDestroy destroys
		// the facilities; other scenes leave them hidden for reuse.
		if (exists ()) {
			MapManagerScript mapMng = instance_;
			if (mapMng != null) {
				switch (scene) {
				case GameContext.Scene.TutorialRoom:
				case GameContext.Scene.Ranking:
					mapMng.isDestroyObject (true);
					break;
				}
			}
		}
	}

	public static float calcHeight(int x, int z)
	{
		// Height rises with x and falls with z: (10, 5) gives 0.2 + 0.05 − 0.02 = 0.23.
		return  0.2f + x * 0.005f - z * 0.004f;
	}

	//座標から高さ作る
	public float getHeight (FacilityUI facilityUI)
	{
		// Uses the facility's X_index and Z_index, not its stored facility position.
		return calcHeight(facilityUI.X_index, facilityUI.Z_index);
	}
}
