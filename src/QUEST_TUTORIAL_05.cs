/*
 * Runs the horse birth tutorial, which finds or creates an unnamed foal, plays a birth scene,
 * captures a snapshot of it, and opens a name entry dialog showing that snapshot. The server
 * request for a new foal is polled each frame through task_, and its reply updates the local user
 * data. While the birth scene plays, the farm camera, farm root and GUI camera are turned off, and
 * naming turns them back on. OnDestroy frees whatever the flow left behind: the scene, the texture
 * and any live task.
 */
using UnityEngine;
using System.Collections;
using System;
using PlayMakerCustom;

public class QUEST_TUTORIAL_05 : FieldQuestBase
{

		/// <summary>
		/// Fixed parent IDs that Create_Enter puts into the create request.
		/// </summary>
		public static readonly ulong mSireID = 102; 	// 牡馬
		public static readonly ulong mDamID = 104;		// 牝馬

		public GameObject nameDialogPrefab_;
		public GameObject birthScenePrefab_;
		private _NetTask.HorseData foalHorse_;
		private GameObject birthScene_;
		private float count_;
		private Texture2D foalTexture_;
		private GameObject farmMain_;

		private void Awake ()
		{
				DontDestroyOnLoad (gameObject);
				allMask (true);							// 全体マスク
				QuestMng.mask_FeildMenu (true); 		// フィールドメニューマスク
				MainMenuCamera.LockCamera (true);
				birthScene_ = null;
				foalTexture_ = null;
				farmMain_ = null;
				// Set for as long as this tutorial object lives and cleared again in OnDestroy.
				QuestMng.instance.mIsInvokeHorseMakeTutorial = true;
		}

		// Use this for initialization
		private void Start ()
		{
		}

		// 消滅（チュートリアルが終了した）
		private void OnDestroy ()
		{
				QuestMng.instance.mIsInvokeHorseMakeTutorial = false;
				allMask (false);							// 全体マスク
				if (birthScene_ != null) {
						ObjectUtil.destroyGameObject (ref birthScene_);
				}
				if (null != foalTexture_) {
						// The snapshot texture is created at runtime, so it must be destroyed
						// explicitly; Unity does not free such textures by itself.
						Destroy (foalTexture_);
						foalTexture_ = null;
				}
				// Ends a request still held in task_, such as one kept after a non-OK reply.
				if (task_ != null) {
						task_.Term ();
						task_ = null;
				}
		}
	
		public void NoNameCheck_Enter ()
		{
				bool _noNameHorse = false;
				// Starts true but is cleared on the first loop pass, so it stays true only when
				// the horse list is empty.
				bool _noFoalHorse = true;
				for (int i = 0; i < GameContext.instance.mUserData.mHorseData.Length; i++) {
						_noFoalHorse = false;
						// The first horse named "-" counts as unnamed; it becomes both the foal
						// and the current horse, and the search stops.
						if (GameContext.instance.mUserData.mHorseData [i].mName == "-") {
								_noNameHorse = true;
								foalHorse_ = GameContext.instance.mUserData.mHorseData [i];
								GameContext.instance.mCurrHorseData = foalHorse_;
								break;
						}
				}
		
				// Three outcomes: an unnamed horse fires NO NAME HORSE, no horses at all fires ok,
				// and horses that all have names fire cancel.
				if (_noNameHorse) {
						Fsm.Event ("NO NAME HORSE");
				} else {
						if (_noFoalHorse) {
								Fsm.Event ("ok");
						} else {
								Fsm.Event ("cancel");
						}
				}
		}
	
		public void Create_Enter ()
		{
				_NetTask.CreateHorseReqPacket packet = new _NetTask.CreateHorseReqPacket ();
				packet.mSireID = mSireID;
				packet.mDamID = mDamID;
				packet.mUserID = GameContext.instance.mUserData.mUserID;
				// Only the first item slot is filled before the task is built from the packet.
				packet.mItems [0] = 3007;

				task_ = new _NetTask.TaskBase (packet);
		}
	
		public void Create_Update ()
		{
				// Proc is called every frame to advance the request, and no event is sent until it
				// reports done.
				task_.Proc ();
				_NetTask.TaskBase.TASK_STAT stat = task_.GetStat ();
				switch (stat) {
				case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
						// 馬を生成してeventを発行する
						_NetTask.CreateHorseRepPacket result = (_NetTask.CreateHorseRepPacket)task_.GetResult ();
						// On an OK reply the foal is stored, request and reply are synced into the
						// user data, and the task is ended before ok; any other reply sends error
						// and leaves the task for OnDestroy.
						if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
								foalHorse_ = result.mHorseData;
								_NetTask.CreateHorseReqPacket request = (_NetTask.CreateHorseReqPacket)task_.GetRequest ();
								_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper (GameContext.instance.mUserData);
								helper.Update (request, result);
								GameContext.instance.mCurrHorseData = result.mHorseData;
				
								task_.Term ();
								task_ = null;
								send (ActionBase.Event.ok);
						} else {
								send (ActionBase.Event.error);
						}
						break;
				case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
						// An error status sends no event here, so the state stays where it is.
						break;
				}
		}
	
		public void Connect_Exit ()
		{
				;
		}
	
		public void Birth_Enter ()
		{
				count_ = 0.0f;
				// The birth model gets colour 0, 0, 0, while the foal model takes its fur colour
				// and face marking from the created horse.
				birthScene_ = (GameObject)Instantiate (birthScenePrefab_);
		
				HiHorseTexAcce birthHorseAcce = birthScene_.GetComponentInChildren<HiHorseTexAcce> ();
				if (null != birthHorseAcce) {
						birthHorseAcce.setHorseColor (0, 0, 0);
				}
		
				FoalTexAcce foalHorseAcce = birthScene_.GetComponentInChildren<FoalTexAcce> ();
				if (null != foalHorseAcce) {
						foalHorseAcce.m_skinIndex = foalHorse_.mFurColor;
						foalHorseAcce.m_facemarkIndex = foalHorse_.mFaceMarking;
				}
				// cullingOff waits one frame, then sets the farm camera's culling mask to zero so
				// it renders nothing, hides the farm root and turns off the GUI camera.
				StartCoroutine(cullingOff());
		}
		
		private IEnumerator cullingOff()
		{
				yield return 0;
				GameObject cameraObj = GameObject.Find ("FarmCamera");
				if (null != cameraObj) {
						cameraObj.GetComponent<Camera>().cullingMask = 0;
				}
				farmMain_ = GameObject.Find ("/Farm/Main");
				if (null != farmMain_) {
						farmMain_.SetActive (false);
				}
				GameContext.instance.mGUICamera.gameObject.SetActive( false );
		}
		
		public void Birth_Update ()
		{
				count_ += Time.deltaTime;
				if (count_ >= 5.0f) {
						// float.MinValue lies so far below zero that adding frame times never
						// brings it back to 5, so the snapshot starts only once.
						count_ = float.MinValue;
						StartCoroutine (takeSS ());
				}
		}
	
		private IEnumerator takeSS ()
		{
				// Waiting for the end of the frame lets rendering finish before the screen is
				// captured; ok follows one frame later.
				yield return new WaitForEndOfFrame ();
				foalTexture_ = BreedingNameEntry.takeSS ();
		
				yield return 0;
				send (ActionBase.Event.ok);
		}
	
		public void Name_Enter ()
		{
				GameContext.instance.mGUICamera.gameObject.SetActive( true );
				// The GUI camera is turned back on and handed to the UI manager before the birth
				// scene is destroyed and the dialog is built.
				UIManager.instance.ReplaceCamera (0, GameContext.instance.mGUICamera);

				ObjectUtil.destroyGameObject (ref birthScene_);

				GameObject _go = (GameObject)Instantiate (nameDialogPrefab_);
				Vector3 diff = _go.transform.position;
				// Moves the dialog 2 units down the z axis from where the prefab put it.
				diff.z -= 2.0f;
				_go.transform.position = diff;
		
				BreedingNameEntry _entry = _go.GetComponent<BreedingNameEntry> ();
				_entry.set (foalHorse_);
				_entry.clickDelegate_ = Name_Click;
				_entry.setImage (foalTexture_);

				_go.transform.parent = this.transform;

				send (ActionBase.Event.ok);
		}
	
		public void Name_Click (BreedingNameEntry nameEntry)
		{
				// The delegate is cleared first so further clicks do not run this again.
				nameEntry.clickDelegate_ = null;
				
				GameObject cameraObj = GameObject.Find ("FarmCamera");
				if (null != cameraObj) {
						// Restores the farm camera's mask and the farm root that cullingOff turned
						// off.
						cameraObj.GetComponent<Camera>().cullingMask = 32 + 15;
				}
				if (null != farmMain_) {
						farmMain_.SetActive (true);
				}

				send (ActionBase.Event.ok);
		}
	
		public void NameConnect_Enter ()
		{
		}

		public virtual void ReceiveRewardT01_Enter ()
		{
				// Only the first received object is checked; a null entry, a zero count or an
				// object type unknown to mObjectParam shows no dialog.
				_NetTask.ObjectData reward = proceedResult_.mReceiveObject [0];
				if (reward != null) {
						uint rewardNum = reward.mNum;
						if (rewardNum > 0) {
								GameContext gameContext = GameContext.instance;
								ObjectParam.ObjectInfo objectInfo;
								if (!gameContext.mObjectParam.TryGetObjectInfo ((_NetTask.OBJECT_TYPE)(reward.mObjectType), out objectInfo)) {
										return;
								}
								CommonDialog.CommonDialogDB commonDB = gameContext.mCommonDialogDB;
								// Name and count go into the dialog DB before getText runs, so the
								// squest_birth001 texts can include them.
								commonDB.setString (CommonDialog.ParamID.ItemName, objectInfo.mName);
						commonDB.setString (CommonDialog.ParamID.ItemNum, rewardNum);
						TextTable textTableRef = GameStatic.instance.getTable (GameStatic.TableID.QuestText);						
						String titleText = commonDB.getText (textTableRef.get ("squest_birth001T"));
						String bodyText = commonDB.getText (textTableRef.get ("squest_birth001"));
						
						m_dialog = ItemGetDialog.createInstance (bodyText, titleText, reward, ReceiveReward_OnClick, true, false, -22, true, ItemGetDialog.BackType.Normal);
				}
		}
	}

	public virtual void ReceiveRewardT01_Update ()
	{
		// Fires ok once m_dialog is null, which also happens at once if no dialog was created on
		// entry and m_dialog was already null.
		if( m_dialog == null )
		{
			//ダイアログを破棄したら次
			Fsm.Event ("ok");
		}
	}

}
