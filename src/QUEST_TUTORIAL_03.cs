/*
 * Drives a training and review tutorial through state callbacks, where each Name_Enter,
 * Name_Update or Name_Exit method runs while its state is active and moves the flow on by sending
 * ok or cancel. The early states wait for the horse info panel or the training farm screen. Then
 * the camera is aimed at one facility and a mask is kept around it until a drop on it is seen.
 * Later states wait for the review button, show a help dialog with an arrow on the top-ranked
 * button, and branch on the first horse's achievement bit and review count. The facility UI and
 * review button script found in earlier states are reused by later ones, so the states must run in
 * this order.
 */
using UnityEngine;
using System.Collections;
using System;
using PlayMakerCustom;

public class QUEST_TUTORIAL_03 : FieldQuestBase
{
		/// <summary>
		/// Seconds the camera takes to pan to the facility; RaceDropWait_Enter resets it to 0.5 and
		/// RaceDropWait_Update counts it down to zero.
		/// </summary>
		public float mLookCount = 0.5f;

		private MapManagerScript mMapManagerScript;
		private MainMenuCamera mCameraScript;
		/// <summary>
		/// Facility type that RaceDropWait_Enter asks the map manager for; public, so it is set on
		/// the object rather than in this code.
		/// </summary>
		public _NetTask.OBJECT_TYPE LookObjType;
		private GameObject mUnitObj;
		private FacilityUI mUnitUI;
		/// <summary>
		/// Grid position and panel size of the facility, refreshed by mapUnitCenterPositionSet and
		/// handed to setMask.
		/// </summary>
		private Int2 mUnitIndex;
		private Int2 mUnitMaskSize;
		private Vector3 mUnitPosition;
		private GameObject m_AnswerDialog;
		private GameObject LeftPoint;
		private ReviewButtonScript mReviewButtonScript;

		private void Awake ()
		{
				// Kept across scene loads; the masks and the camera lock go up here, before Start
				// and before any state runs.
				DontDestroyOnLoad (gameObject);
				allMask (true);							// 全体マスク
				QuestMng.mask_FeildMenu (true);		// フィールドメニューマスク
				MainMenuCamera.LockCamera (true);
		}

		private void Start ()
		{
				// The map manager is looked up only once; if no instance exists yet, the camera
				// script stays unset here and is found again in RaceDropWait_Enter.
				if (mMapManagerScript == null) {
						mMapManagerScript = MapManagerScript.getInstance ();
						if (null != mMapManagerScript) {
								mMapManagerScript.CloseScriptPanel ();
								mCameraScript = GameObject.Find ("MainCameraPrefab").GetComponent<MainMenuCamera> ();
								allMask (true);		// 全体マスク
						}
				}
		}

		void OnDestroy ()
		{
				// Removes the mask when the tutorial object is destroyed, so none is left on
				// screen.
				deleteMask ();
		}

		/****************************
			* 1番目
			* 最初のトレーニング牧場を開く
			* トレーニングタブまでカメラ移動
			****************************/
		public void RaceHorseTouchWait_Enter ()
		{
				MainMenuCamera.LockCameraMove (true);
				allMask (true);							// 全体マスク
		}

		public void RaceHorseTouchWait_Update ()
		{
				String _string = "/InfoHorse";
				// Finding the horse info panel sends cancel, while finding the training farm
				// screen below sends ok, so whichever object is present picks the branch.
				if (isFindObjectInterval_True (_string)) {
						send (ActionBase.Event.cancel);
				}
				mInterval--;
				//===============================================
				//トレーニングオブジェクトがマウスクリックされ
				//トレーニング牧場の画面が表示されたら終了
				//===============================================
				if (isFindObjectInterval_True ("/SceneRoot/MapUnitTrainingPrefab(Clone)")) {
						send (ActionBase.Event.ok);
				}
		}
		//===============================================
		//トレーニング結果説明表示
		//===============================================
		public void waitTrainTouch_Update ()
		{
				String _string = "/InfoHorse";
				if (isFindObjectInterval_NULL (_string)) {
						send (ActionBase.Event.ok);
				}
		}

		/****************************
			* 2番目
			* 今日のトレーニング欄まで
			* カメラが動けば終了
			****************************/
		public void RaceDropWait_Enter ()
		{
				makeMask ();
				// Both scripts are looked up by object name again here, so this state does not
				// rely on Start having found the map manager.
				mMapManagerScript = GameObject.Find ("MapManagerPrefab").GetComponent<MapManagerScript> ();
				mCameraScript = GameObject.Find ("MainCameraPrefab").GetComponent<MainMenuCamera> ();

				// Drops are switched off on the map manager, then mCanDrop is set on the chosen
				// facility's UI, whose mIsDroped flag RaceDropWait_Update watches.
				mMapManagerScript.setUnitCanDrop (false);	// ドロップ判定フラグ解除

				mUnitObj = mMapManagerScript.getUnitObject (LookObjType);
				mUnitUI = mUnitObj.GetComponent<FacilityUI> ();
				mUnitUI.mCanDrop = true;

				// The mask is placed before the pan so it already frames the facility; the camera
				// then moves to the facility centre's x and z over 0.5 seconds.
				mapUnitCenterPositionSet ();
				mLookCount = 0.5f;
				mCameraScript.setTranslateAnimation (mUnitPosition.x, mUnitPosition.z, mLookCount);
				allMask (false);	// マスク
				MainMenuCamera.LockCameraMove (true);
		}

		public void RaceDropWait_Update ()
		{
				// カメラがほぼ真上を向いているとき、カメラを近づけてから移動する
				mCameraScript.OnCameraZoomUp ();
				mCameraScript.OnCameraZoomUp ();
				mCameraScript.OnCameraZoomUp ();
				mCameraScript.OnCameraZoomUp ();
				// Recomputed every frame so the mask keeps following the facility while the camera
				// pans and zooms.
				mapUnitCenterPositionSet ();
				// Counts down by frame time and clamps at zero; at 60 frames per second, 0.5
				// reaches zero after about 30 frames.
				if (mLookCount > 0.0f) {
						mLookCount -= Time.deltaTime;
				} else {
						mLookCount = 0.0f;
				}
				//===================================================
				//表示されたトレーニングのドロップが確認されたら終了
				//===================================================
				if (mUnitUI.mIsDroped) {
						// The flag is cleared before moving on so the same drop is not seen again,
						// and the whole screen is masked for the next step.
						mUnitUI.mIsDroped = false;
						allMask (true);		// 全体マスク
						send (ActionBase.Event.ok);
				}
		}

		public void RaceDropWait_Exit ()
		{
		}
		//===================================================
		//トレーニングの中心位置を取得する
		//===================================================
		public void mapUnitCenterPositionSet ()
		{
				// Reads mUnitUI, which is set in RaceDropWait_Enter, so this must only run after
				// that state has entered.
				mUnitIndex = new Int2 (mUnitUI.mFacilityData.mPosX, mUnitUI.mFacilityData.mPosY);
				mUnitPosition = mUnitUI.getCenterPosition ();
				mUnitMaskSize = new Int2 (mUnitUI.mPanelSize.x, mUnitUI.mPanelSize.y);
				// マスクの中心座標とサイズをセットする
				setMask (mUnitIndex, mUnitMaskSize);
		}

		/****************************
			* 3番目
			* 調教判定ダイアログを表示
			* カメラ移動操作をさせない
			****************************/
		public void ButtonDispWait_Update ()
		{
				String _root = "/RaceReview/GUI/ReviewButton";
				GameObject _gameobject = findObjectInterval (_root);
				// The button object can exist while hidden, so ok is sent only once it is both
				// found and active.
				if (_gameobject != null && _gameobject.activeSelf) {
						send (ActionBase.Event.ok);
				}
		}

		/****************************
			* 4番目
			* 判定結果権情報ダイアログ
			* が閉じられたら終了
			****************************/
		public void AnswerButtonWait_Enter ()
		{
				// Input stays locked for the whole state, and AnswerButtonWait_Exit unlocks it, so
				// the two calls must stay paired.
				UIManager.instance.LockInput ();
		}


		public void AnswerButtonWait_Exit ()
		{
				UIManager.instance.UnlockInput ();
		}

		/****************************
			* 5番目
			* 調教判定表示
			* リトライ失敗表示
			****************************/
		public void AnswerSupport_Enter ()
		{
				CommonDialog.CommonDialogDB CommonDB = GameContext.instance.mCommonDialogDB;
				TextTable textTableRef = GameStatic.instance.getTable (GameStatic.TableID.TutorialText);
				GameObject _gameobject = GameObject.Find ("RaceReview/GUI/ReviewButton");
				// The button script is kept because ButtonCloseWait_Enter later needs its
				// topRelianceButtonID.
				mReviewButtonScript = _gameobject.GetComponent<ReviewButtonScript> ();
				// The top-ranked review text is stored under QuestValue02 before getText runs, so
				// the TutorialButtonHelper message can show it.
				CommonDB.setString (CommonDialog.ParamID.QuestValue02, mReviewButtonScript.topRelianceText);
				m_AnswerDialog = CommonDialog.createInstance (false, true, false, null, CommonDB.getText (textTableRef.get ("TutorialButtonHelper")), null, "OK", OnAnswerClick, null, null, true, -13);
		}

		public void OnAnswerClick (GameObject dialog, int buttonNo)
		{
				//========================
				//ダイアログが閉じられる
				//========================
				if (m_AnswerDialog != null) {
						Destroy (m_AnswerDialog);
						m_AnswerDialog = null;
				}
				send (ActionBase.Event.ok);
		}

		/****************************
			* 6番目
			* ☓ボタン押下待ち
			****************************/
		public void ButtonCloseWait_Enter ()
		{
				// Builds the name of the top-ranked button, for example ID 2 gives
				// .../ReviewButtonPrefab2, and the arrow is tied to it through
				// setDependentObjName.
				string _name = "RaceReview/GUI/ReviewButton/ReviewButtonPrefab" + mReviewButtonScript.topRelianceButtonID;
				//=========
				//矢印表示
				//=========
				GameObject _gameobject2 = (GameObject)AssetBundleManager.ResourcesLoad ("Tutorial/GUI/PointPrefab");
				LeftPoint = (GameObject)Instantiate (_gameobject2);
				LeftPoint.transform.position = new Vector3 (80.0f, -80.0f, -0.1f);
				LeftPoint.transform.localRotation = Quaternion.Euler (0, 0, 45);
				// The negative x scale mirrors the arrow, on top of the 45 degree turn above.
				LeftPoint.transform.localScale = new Vector3 (-0.8f, 0.8f, 0.8f);
				LeftPoint.GetComponent<PointActionEff> ().setDependentObjName (_name);
				// Parented to the tutorial object, so the arrow also goes when that object is
				// destroyed; ButtonCloseWait_Exit removes it when the state ends.
				LeftPoint.transform.parent = transform;
		}

		public void ButtonCloseWait_Update ()
		{
				String _root = "/RaceReview/GUI/ReviewButton";
				// The review window counts as closed once its button root can no longer be found.
				if (isFindObjectInterval_NULL (_root)) {
						send (ActionBase.Event.ok);
				}
		}

		public void ButtonCloseWait_Exit ()
		{
				if (LeftPoint != null) {
						Destroy (LeftPoint);
						LeftPoint = null;
				}
		}

		/****************************
			* 7番目
			* レーティング表示
			* 厩舎カーソル表示するため
			* 馬データセットする
			****************************/
		public void setCurrentHorseData_Update ()
		{
				// Always takes the first horse in the user's list as the current horse, so the
				// list must not be empty, then moves on at once.
				GameContext.instance.mCurrHorseData = GameContext.instance.mUserData.mHorseData [0];
				send (ActionBase.Event.ok);
		}

		/****************************
			* 8番目
			* 厩舎モデルが見える位置に
			* カメラが来ている
			****************************/
		public void AchievementWait_Update ()
		{
				// Sends nothing until the previous tutorial id becomes 3, so this state keeps
				// checking every frame.
				if (GameContext.instance.m_prev_tutorial_id == 3) {
						send (ActionBase.Event.ok);
				}
		}
		/****************************
			* 9番目
			* 厩舎到着実績があれば
			* 厩舎非表示
			****************************/
		public void AchivementCheck_Enter ()
		{
				// The achievement flags are read as a bit array with the TUTORIAL_03_2 enum value
				// as the bit index: a set bit sends ok and a clear bit sends cancel.
				System.Collections.BitArray _bit = new System.Collections.BitArray (GameContext.instance.mUserData.mPlayData.mAchievementFlag);
				_NetTask.ACHIEVEMENT_ID _id = _NetTask.ACHIEVEMENT_ID.TUTORIAL_03_2;
				if (_bit.Get ((int)_id)) {
						send (ActionBase.Event.ok);
				} else {
						send (ActionBase.Event.cancel);
				}
		}
		/****************************
			* 10番目
			* 厩舎到着
			* レビュー表示までカメラ移動
			****************************/
		public void ReviewHorseTouchWait_Enter ()
		{
				MainMenuCamera.LockCameraMove (true);
				allMask (true);							// 全体マスク
		}

		public void ReviewHorseTouchWait_Update ()
		{
				String _string = "/InfoHorse";
				if (isFindObjectInterval_True (_string)) {
						send (ActionBase.Event.cancel);
				}
				mInterval--;
				//===============================================
				//トレーニングオブジェクトがマウスクリックされ
				//トレーニング牧場の画面が表示されたら終了
				//===============================================
				if (isFindObjectInterval_True ("/SceneRoot/MapUnitTrainingPrefab(Clone)")) {
						send (ActionBase.Event.ok);
				}
				// Unlike RaceHorseTouchWait_Update, this state rebuilds the mask every frame,
				// after both checks.
				makeMask ();
		}
		//===============================================
		//トレーニング結果説明表示
		//===============================================
		public void waitReviewTouch_Update ()
		{
				String _string = "/InfoHorse";
				if (isFindObjectInterval_NULL (_string)) {
						send (ActionBase.Event.ok);
				}
		}
		/****************************
			* 11番目
			* 受け取り可能な判定があれば完了
			* なければキャンセル
			****************************/
		public void isReviewEnd_Update ()
		{
				// Decides at once: a nonzero review count on the first horse sends ok and zero
				// sends cancel, while isReviewReceive_Update keeps waiting on zero.
				int _int = GameContext.instance.mUserData.mHorseData [0].mRaceReviewCount;
				if (_int != 0) {
						send (ActionBase.Event.ok);
				} else {
						send (ActionBase.Event.cancel);
				}
		}
		/****************************
			* 12番目
			* 受け取り済みの判定があれば完了
			* なければ待つ
			****************************/
		public void isReviewReceive_Update ()
		{
				int _int = GameContext.instance.mUserData.mHorseData [0].mRaceReviewCount;
				if (_int != 0) {
						send (ActionBase.Event.ok);
				}
		}

		public void RaceTouchDispWait_Exit ()
		{
				// Removes the mask when this state ends, the same cleanup OnDestroy does.
				deleteMask ();
		}
}
