/*
 * Runs one training session for a horse as a state machine held in mode_, which Update advances
 * each frame. The handlers named after each State chain forward through mode_.Set: facility
 * selection with camera moves, a server request gated on AP, a timed progress bar the player can
 * skip, a result panel with an optional leg-type change, an experience-up sequence, and a final
 * confirm that hands control back to mapManager_. connectTask_ is kept from the request until
 * ResultXP_Init applies its reply to user data. TrainResultAnimLogo spins a logo so it lands on a
 * multiple of 180 degrees and then removes it, and TrainAbilityBarEffect fades a sprite out.
 */
using UnityEngine;

public class SeqTraining : MonoBehaviour
{
	private const uint TrainAP = 1; //トレーニングによってかかるAP.デバッグのためここに記載.

	public enum State
	{
		Init = 0,
		UpdateTrainBoost,
		SelectFacility, // トレーニング場所を選択中.
		Connect,
		Training, // トレーニング中.
		PostTrain,
		Result, // 結果表示中
		WaitPreLeg,
		LegTypeConfirm,
		LegType, // 脚質
		WaitPreXP,
		ResultXP, // 経験値上昇表示中
		Wait,
		End,
		ErrorAP,
		Error, // 接続エラー
	}

	/// <summary>
	/// Not const because PostTrain_Proc overwrites it with the wait length of the result sound.
	/// </summary>
	private float TrainResultWaitTime = 2.0f;
	private const float TransAnimTime = 0.2f;
	private const float TrainingTime = 3.0f;
	private const float PostTrainWait = 0.5f;

	private const float WaitTime = 0.5f;

	private const float SkipEnableTime = 0.3f;
	private const float SkipEnableTimeEnd = 2.7f;

	private const float DialogOffsetZ = -15f;

	public GameObject progressBarPrefab_;

	public _NetTask.HorseData horse_ = null;

	public FacilityUI facility_ = null;

	public MapManagerScript mapManager_ = null;

	public GameObject trainingSelectPrefab_ = null;
	public GameObject trainingResultPrefab_ = null;
	public GameObject seqXPUpPrefab_ = null;

	public GameObject training_end_;

	/// <summary>
	/// Result panel created in PostTrain_Proc and used through End; it is destroyed in End_Proc or
	/// OnDestroy.
	/// </summary>
	private GameObject trainingResult_ = null;
	private GameObject trainingSelect_ = null;

	private float timeCount_;

	private GameObject dialog_ = null; // ダイアログ.
	private GameObject progressBar_ = null; // プログレスバー.
	private _NetTask.TaskBase connectTask_ = null;

	/// <summary>
	/// Seconds elapsed during training. It is clamped to TrainingTime in the Training state but
	/// keeps running afterwards, and dividing it by TrainingTime gives the bar fraction.
	/// </summary>
	private float trainingProgress_; // 0~1
	/// <summary>
	/// Stays -1 until the player leaves facility selection; getResult exposes it.
	/// </summary>
	private int selectResult = -1;
	private FacilityObjectEnumerator facilityEnumerator_ = null;

	/// <summary>
	/// Filled from the server reply in Connect_Proc and read by the result panel, the leg-type
	/// check and the result sound timing.
	/// </summary>
	private TrainingResult.Result result_;
	private uint prevExp_;
	private uint nextExp_;

	private AudioDB audioDB_;

	private Util.Mode<SeqTraining, SeqTraining.State> mode_ = null;

	private void Awake()
	{
		SceneRoot.addChild(gameObject);
	}

	// Use this for initialization
	void Start()
	{
		mode_ = new Util.Mode<SeqTraining, SeqTraining.State>(this);
		// The state is set before the facility check, so the machine starts in SelectFacility even
		// when there is nothing to select.
		mode_.Set(State.SelectFacility);

		audioDB_ = GameContext.instance.mAudioDB;

		trainingSelect_ = null;
		trainingResult_ = null;

		facilityEnumerator_ = mapManager_.getFacilityObjectEnumerator(facility_.gameObject);
		// With no facility to train at, training ends immediately and no selection UI is created.
		if (facilityEnumerator_.Count <= 0)
		{
			// 選択すべき施設がない.
			mapManager_.endTraining(2);
			return;
		}

		moveCameraToCurrentFacility();

		selectResult = -1;

		trainingSelect_ = Instantiate(trainingSelectPrefab_) as GameObject;

		TrainingSelect select = trainingSelect_.GetComponent<TrainingSelect>();
		select.set(horse_, this);
		select.setFacility(facility_.mFacilityData);
	}
	
	// Update is called once per frame
	void Update()
	{
		mode_.Proc();
	}

	//	********************
	//	SelectFacility
	//	トレーニング場所の選択
	//	********************
	void moveCameraToCurrentFacility()
	{
		// The do/while(false) block lets any missing camera piece break out and skip the move.
		do
		{
			if (UIManager.Exists() == false) break;
			if (UIManager.instance.uiCameras[(int)UIManager.CameraID.Event].camera == null) break;

			MainMenuCamera menuCamera = UIManager.instance.uiCameras[(int)UIManager.CameraID.Event].camera.GetComponent<MainMenuCamera>();
			if (menuCamera == null) break;

			// The facility is activated just long enough to read its collider bounds, and then its
			// previous active state is restored.
			bool activeSelfPrev = facility_.gameObject.activeInHierarchy;
			if (activeSelfPrev == false)
			{
				facility_.gameObject.SetActive(true);
			}
			Vector3 fPos = facility_.gameObject.GetComponent<Collider>().bounds.center;
			Vector3 camPos = fPos;
			
			camPos = fPos;
			
			facility_.gameObject.SetActive(activeSelfPrev);

			// Pushes the camera target along z by an amount tied to zoom: orthographic size 60
			// gives +27, and size 15 gives -21 + 27 = +6.
			camPos.z += -21f * (60f - menuCamera.GetComponent<Camera>().orthographicSize) / 45f + 27f;

			menuCamera.setTranslateAnimation(camPos.x, camPos.z, TransAnimTime);

		} while (false);
	}

	public void SelectFacility_Term()
	{
		ObjectUtil.destroyGameObject(ref trainingSelect_);
	}

	public void selectNextFacility()
	{
		// The enumerator picks the next facility, and the selection UI and camera follow it.
		facilityEnumerator_.MoveNext();
		facility_ = facilityEnumerator_.getFacilityUI();
		trainingSelect_.GetComponent<TrainingSelect>().setFacility(facility_.mFacilityData);

		moveCameraToCurrentFacility();
	}

	public void selectPrevFacility()
	{
		facilityEnumerator_.MovePrev();
		facility_ = facilityEnumerator_.getFacilityUI();
		trainingSelect_.GetComponent<TrainingSelect>().setFacility(facility_.mFacilityData);

		moveCameraToCurrentFacility();
	}

	/// <summary>
	/// Result 1 starts the server request, and any other value ends training immediately; the value
	/// is stored either way.
	/// </summary>
	public void endSelectFacility(int result)
	{
		do
		{
			if (result == 1)
			{
				mode_.Set(State.Connect);
				break;
			}

			//結果が「ちょっと待って [待機する]」場合.
			mapManager_.endTraining(2);

		} while (false);

		selectResult = result;
	}
		
	public void toTrainBoost()
	{
		// 施設育成へ.
		selectResult = 0;
		// selectResult is set to 0 before training ends and the boost scene is loaded additively.
		mapManager_.endTraining(1);

		GameContext.loadSceneAdditive(GameContext.Scene.TrainingBoost);
	}

	public void toTrainAssist()
	{
		// If no assist facility is found, nothing changes and selection stays open.
		if (facilityEnumerator_.MoveTrainAssist() == false)
		{
			return;
		}

		selectResult = 0;

		// とりあえず、常時トレーニングです.
		facility_ = facilityEnumerator_.getFacilityUI();
		trainingSelect_.GetComponent<TrainingSelect>().setFacility(facility_.mFacilityData);

		moveCameraToCurrentFacility();

		// The selection is ended with result 0, which ends training through mapManager_, before
		// the horse is dropped on the chosen facility.
		endSelectFacility(0);        // 育成ステートの取得.

		facility_.OnCustomDragDrop(horse_, null);
	}

	public int getResult()
	{
		return selectResult;
	}

	//	********************
	//	共通処理
	//	********************

	Vector3 calcFacilityPosition()
	{
		// The progress bar sits at a fixed offset of 20 up and 20 ahead of the GUI camera.
		Camera guiCamera = GameContext.instance.mGUICamera;

		return guiCamera.transform.position + new Vector3(0f, 20f, 20f);
	}

	//	********************
	//	Connect
	//	お世話くんにトレーニングがあったことを通知する.
	//	********************
	public void Connect_Init()
	{
		_NetTask.UserData		userData	= GameContext.instance.mUserData;
		// Normal and extra AP are pooled; a total below TrainAP (1) goes straight to the AP error
		// without contacting the server.
		uint					ap			= userData.mGamePoint.mAP + userData.mGamePoint.mExAP;

		if (ap < TrainAP)
		{
			//AP切れのエラー時.
			mode_.Set(State.ErrorAP);
			return;
		}

		_NetTask.HorseTrainingReqPacket connectTask
		= new _NetTask.HorseTrainingReqPacket();
		if (connectTask == null)
		{
			mode_.Set(State.Error);
			return;
		}
		
		connectTask.mFacilityID = facility_.mFacilityData.mFacID;
		connectTask.mHorseID = horse_.mUniqueID;
		connectTask.mUserID = userData.mUserID;
		connectTask.mHardness = 0;
		
		// connect 
		connectTask_ = new _NetTask.TaskBase (connectTask);
		if (connectTask_ == null)
		{
			mode_.Set(State.Error);
			return;
		}

		// Input stays locked while the request runs and is unlocked in Connect_Term.
		UIManager.instance.LockInput();
	}
	public void Connect_Proc()
	{
		// Polled once per frame; nothing happens until the task reports STAT_DONE.
		connectTask_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = connectTask_.GetStat();
		
	
		
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			_NetTask.HorseTrainingRepPacket packet = connectTask_.GetResult() as _NetTask.HorseTrainingRepPacket;

			if (packet.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{
				result_.set(horse_, packet);

				_NetTask.UserData user = GameContext.instance.mUserData;
				// Experience is read before the reply is applied to user data, so it serves as the
				// starting value for the later experience animation.
				prevExp_ = user.mGamePoint.mEXP;
				nextExp_ = prevExp_;

				mode_.Set(State.Training);
			}
			else if (packet.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_AP_NOT_ENOUGH)
			{
				// The task is released here on the AP error; on the other error path it stays held
				// until OnDestroy.
				connectTask_.Term();
				connectTask_ = null;

				//AP切れのエラー時.
				mode_.Set(State.ErrorAP);
			}
			else
			{
				mode_.Set(State.Error);
			}
			
		}
	}
	private void Connect_Term()
	{
		UIManager.instance.UnlockInput();
	}

	//	********************
	//	ErrorAP
	//	********************

	public void ErrorAP_Init()
	{
		dialog_ = CommonError.createDialog(CommonError.Error.AP, new CommonDialog.OnClickButton(ErrorAP_OnClick));
	}

	public void ErrorAP_OnClick(GameObject dialog, int buttonNo)
	{
		// Any button closes the dialog and the progress bar and ends training; button 1
		// additionally calls endTraining(1), posts a message and loads the shop scene additively.
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref progressBar_);
			ObjectUtil.destroyGameObject(ref dialog_);
			mapManager_.endTraining(2);
		}
		
		if (buttonNo == 1)
		{
			mapManager_.endTraining(1);

			GameContext.instance.sendMessage(GameContext.MessageID.Param0, 2);

			GameContext.loadSceneAdditive(GameContext.Scene.Shop);
		}
	}
	
	//	********************
	//	Training
	//	********************
	private void updateTrainingProgress()
	{
		// The clamp keeps the bar from passing full during the Training state.
		trainingProgress_ += Time.deltaTime;
		if (trainingProgress_ > TrainingTime)
		{
			trainingProgress_ = TrainingTime;
		}

		float progress = trainingProgress_ / TrainingTime;

		progressBar_.GetComponent<TrainTimeProgress>().Value = progress;
	}

	private void updatePostTrainingProgress()
	{
		// There is no clamp here, so after training the value passes 1 and setPostTraining moves
		// the icon on past the end of the bar.
		trainingProgress_ += Time.deltaTime;

		float progress = trainingProgress_ / TrainingTime;

		progressBar_.GetComponent<TrainTimeProgress>().setPostTraining(progress);
	}

	public void Training_Init()
	{
		progressBar_ = Instantiate(progressBarPrefab_) as GameObject;
		progressBar_.transform.position = calcFacilityPosition();
		progressBar_.transform.parent = transform;

		TrainTimeProgress progress = progressBar_.GetComponent<TrainTimeProgress>();
		// Without a facility, the effect rate uses level 1.
		if (null != facility_)
		{
			progress.initEffectRate(facility_.mFacilityData.mLevel);
		}
		else
		{
			progress.initEffectRate(1);
		}
		// Clicks on the bar are routed to OnClickTimeProgress for skipping.
		progress.setOnClickDelegate(OnClickTimeProgress);
		trainingProgress_ = 0f;
	}

	public void Training_Proc()
	{
		updateTrainingProgress();
		
		if (trainingProgress_ >= TrainingTime)
		{
			// The sound, the star effect and click skipping are all stopped before the state
			// changes, so none of them continue into the result.
			if (null != progressBar_)
			{
				TrainTimeProgress p = progressBar_.GetComponent<TrainTimeProgress>();
				p.stopSE();
				p.stopEffect();
				p.setOnClickDelegate(null);
			}
			AudioSource se = training_end_.GetComponent<AudioSource>();
			ObjectUtil.PlayOneShot(se);
			mode_.Set(State.PostTrain);
		}
	}

	private void OnClickTimeProgress(IUIObject obj)
	{
		// Skipping is allowed only between 0.3 s and 2.7 s into the 3 s run. A skip jumps straight
		// to full and refreshes the bar, so Training_Proc finishes on its next frame.
		if (SkipEnableTime < trainingProgress_ && trainingProgress_ < SkipEnableTimeEnd)
		{
			trainingProgress_ = TrainingTime;
			updateTrainingProgress();
		}
	}

	/// <summary>
	/// Caps progress at fraction p. With p = 0.5 and 2.1 s elapsed (0.7), time is pulled back to
	/// 1.5 s and true is returned; otherwise nothing changes and false is returned.
	/// </summary>
	public bool pauseProgressBar(float p)
	{
		bool pause = false;
		float progress = trainingProgress_ / TrainingTime;
		if (progress > p)
		{
			trainingProgress_ = TrainingTime * p;
			pause = true;
		}

		return pause;
	}

	//	********************
	//	PostTrain
	//	********************
	public void PostTrain_Init()
	{
		timeCount_ = 0f;

		// 入力ブロック.
		UIManager.instance.LockInput();
	}

	public void PostTrain_Proc()
	{
		updatePostTrainingProgress();
		timeCount_ += Time.deltaTime;

		if (timeCount_ >= PostTrainWait)
		{
			// 結果表示.
			trainingResult_ = Instantiate(trainingResultPrefab_) as GameObject;

			TrainingResult result = trainingResult_.GetComponent<TrainingResult>();
			ObjectParam.ObjectInfo objectInfo;
			// The horse and facility names are passed to the panel only when object info exists
			// for the facility type.
			if (GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)facility_.mFacilityData.mType, out objectInfo))
			{
				result.set(result_, horse_.mName, objectInfo.mName);
			}

			// The comment phase of Result lasts as long as the result sound for this outcome.
			TrainResultWaitTime = TrainingResult.GetResultSEWaitTime(result_.train_);

			mode_.Set(State.Result);
		}
	}

	public void PostTrain_Term()
	{
		// 入力ブロック解除.
		UIManager.instance.UnlockInput();
	}

	//	********************
	//	Result
	//	********************
	public void Result_Init()
	{
		TrainingResult result = trainingResult_.GetComponent<TrainingResult>();

		result.changeStep(TrainingResult.ResultStep.Comment);
		result.setClickDelegate(OnClickResultLogo);

		timeCount_ = 0;
	}

	public void Result_Proc()
	{
		TrainingResult result = trainingResult_.GetComponent<TrainingResult>();

		TrainingResult.ResultStep step = result.getStep();

		// During the comment step the bar keeps moving. After TrainResultWaitTime, or an earlier
		// click, the bar is destroyed and the ability-up step begins with the timer reset.
		if (step == TrainingResult.ResultStep.Comment)
		{
			// トレーニング終了コメント表示中.
			updatePostTrainingProgress();
			timeCount_ += Time.deltaTime;

			if (timeCount_ >= TrainResultWaitTime)
			{
				timeCount_ = 0;
				ObjectUtil.destroyGameObject(ref progressBar_);

				result.changeStep(TrainingResult.ResultStep.Result);
			}
		}
		else if(step == TrainingResult.ResultStep.Result)
		{
			// いつでも結果スキップOK.
			if(result.isAbilityUpFinish() == true)
			{
				// Once the ability-up animation finishes, another 0.5 s passes before moving on to
				// the leg-type branch or directly to experience.
				timeCount_ += Time.deltaTime;

				if (timeCount_ >= WaitTime)
				{
					if (result_.isLegTypeChanged())
					{
						mode_.Set(State.WaitPreLeg);
					}
					else
					{
						mode_.Set(State.WaitPreXP);
					}
				}
			}
		}
	}

	private void OnClickResultLogo(IUIObject obj)
	{
		TrainingResult result = trainingResult_.GetComponent<TrainingResult>();

		// Clicks are ignored during the first 0.3 s of the comment step.
		if (result.getStep() == TrainingResult.ResultStep.Comment
		 && timeCount_ > SkipEnableTime)
		{
			timeCount_ = 0;
			ObjectUtil.destroyGameObject(ref progressBar_);

			result.changeStep(TrainingResult.ResultStep.Result);
		}
	}

	public void WaitPreLeg_Init()
	{
		timeCount_ = 0;
	}

	public void WaitPreLeg_Proc()
	{
		timeCount_ += Time.deltaTime;
		if (timeCount_ >= WaitTime)
		{
			mode_.Set(State.LegTypeConfirm);
		}
	}

	public void LegTypeConfirm_Init()
	{
		CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;
		
		db.setParam(horse_);
		// The leg-type dialog is built from the horse set as a parameter just before; any button
		// proceeds to LegType.
		dialog_ = db.createDialog(CommonDialog.ID.LegType, new CommonDialog.OnClickButton(LegTypeConfirm_OnClick), true, DialogOffsetZ);
	}
	
	public void LegTypeConfirm_OnClick(GameObject dialog, int buttonNo)
	{
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);

			mode_.Set(State.LegType);
		}
	}

	//	********************
	//	LegType脚質上昇.
	//	********************
	public void LegType_Init()
	{
		timeCount_ = 0f;
	}

	public void LegType_Proc()
	{
		// First waits 0.5 s before switching the panel to the leg-type step, then drives
		// updateLegType each frame until it finishes, and after another 0.5 s moves on to
		// experience.
		TrainingResult result = trainingResult_.GetComponent<TrainingResult>();
		if (result.getStep() != TrainingResult.ResultStep.LegType)
		{
			timeCount_ += Time.deltaTime;
			if (timeCount_ >= WaitTime)
			{
				result.changeStep(TrainingResult.ResultStep.LegType);
				timeCount_ = 0;
			}
		}
		else
		{
			result.updateLegType();
			if (result.isLegTypeFinish())
			{
				timeCount_ += Time.deltaTime;
				if (timeCount_ >= WaitTime)
				{
					mode_.Set(State.WaitPreXP);
				}
			}
		}
	}

	public void WaitPreXP_Init()
	{
		timeCount_ = 0;
	}

	public void WaitPreXP_Proc()
	{
		timeCount_ += Time.deltaTime;
		if (timeCount_ >= WaitTime)
		{
			mode_.Set(State.ResultXP);
		}
	}


	//	********************
	//	ResultXP 経験値上昇
	//	********************
	public void ResultXP_Init()
	{
		TrainingResult result = trainingResult_.GetComponent<TrainingResult>();

		result.changeStep(TrainingResult.ResultStep.XP);

		timeCount_ = 0;

		// The reply is applied to user data here, then the new experience is read and the task
		// released. If the task is already gone, nextExp_ keeps the starting value.
		if (null != connectTask_)
		{
			_NetTask.HorseTrainingReqPacket req = connectTask_.GetRequest() as _NetTask.HorseTrainingReqPacket;
			_NetTask.HorseTrainingRepPacket packet = connectTask_.GetResult() as _NetTask.HorseTrainingRepPacket;
			new _NetTask.DataSyncHelper(GameContext.instance.mUserData).Update(req, packet);

			nextExp_ = GameContext.instance.mUserData.mGamePoint.mEXP;

			connectTask_.Term();
			connectTask_ = null;

			// 施設育成クエスト.
			if(facility_.mFacilityData.mType == (uint)_NetTask.OBJECT_TYPE.OBJECT_TYPE_TRAINING0)
			{
				// Training at a TRAINING0 facility marks QUEST_NORMAL_101 as cleared.
				QuestMng.instance.SetQuestClearFlag(_NetTask.QUEST_ID.QUEST_NORMAL_101);
			}
		}

		// The experience animation plays only when experience rose; either way the next state is
		// Wait, reached through OnFinishSeqXP in the animated case.
		if (prevExp_ < nextExp_)
		{
			GameObject seqXPUp = Instantiate(seqXPUpPrefab_) as GameObject;
			seqXPUp.transform.parent = transform;
			seqXPUp.GetComponent<SeqXPUp>().start(prevExp_, nextExp_, OnFinishSeqXP, null, null);
		}
		else
		{
			mode_.Set(State.Wait);
		}
	}

	public void OnFinishSeqXP(GameObject obj)
	{
		Destroy(obj);
		mode_.Set(State.Wait);
	}


	//	********************
	//	Wait
	//	********************
	public void Wait_Init()
	{
		timeCount_ = 0;
	}

	public void Wait_Proc()
	{
		timeCount_ += Time.deltaTime;
		if (timeCount_ >= WaitTime)
		{
			mode_.Set(State.End);
		}
	}

	//	********************
	//	End
	//	********************
	public void End_Init()
	{
		// Moves the panel to its confirm step; End_Proc then waits for it to finish.
		trainingResult_.GetComponent<TrainingResult>().changeStep(TrainingResult.ResultStep.Confirm);
		GameContext.GC();
	}

	public void End_Proc()
	{
		if (null != trainingResult_)
		{
			TrainingResult result = trainingResult_.GetComponent<TrainingResult>();

			// Result status 1 switches to the stable scene and locks the menu camera, and any
			// other status calls endTraining(0); the horse becomes the current horse in both
			// cases.
			if (result.isFinish() == true)
			{
				// 終了.
				int resultStatus = result.getResultStatus();
				ObjectUtil.destroyGameObject(ref trainingResult_);
				if (resultStatus == 1)
				{
					GameContext.instance.CurrentHorse = horse_;

					GameContext.instance.ChangeScene(GameContext.Scene.Stable);
					mapManager_.endTraining(1);	//ステージと牧場のカメラ連鎖動作をOFFにする.
					MainMenuCamera.LockCamera(true);
				}
				else
				{
					GameContext.instance.CurrentHorse = horse_;
					mapManager_.endTraining(0);
				}
			}
			
		}
	}

	//	********************
	//	Error
	//	********************
	public void Error_Init()
	{
		dialog_ = CommonError.createDialog(CommonError.Error.Connect, new CommonDialog.OnClickButton(Error_OnClick));
	}

	public void Error_OnClick(GameObject dialog, int buttonNo)
	{
		// Any button closes the dialog and ends training.
		if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			mapManager_.endTraining(2);
		}
	}

	public void OnDestroy()
	{
		ObjectUtil.destroyGameObject(ref dialog_);
		ObjectUtil.destroyGameObject(ref progressBar_);
		ObjectUtil.destroyGameObject(ref trainingResult_);

		ObjectUtil.destroyGameObject(ref trainingSelect_);
                
		facilityEnumerator_ = null;

		// A task still held, such as after a non-AP server error, is terminated here.
		if (null != connectTask_)
		{
			connectTask_.Term();
			connectTask_ = null;
		}
	}
}

public class TrainResultAnimLogo : MonoBehaviour
{
	private const float UnitRot = 100f;
	
	private const float StableTime = 1f;
	
	public float animTime_;
	
	private float rotTime_;
	private float count_;
	
	private Quaternion rot_;
	private float r_;
	
	// Use this for initialization
	void Start()
	{
		count_ = 0f;
		// Spins for all but the last second, starting from an angle chosen so the spin ends on a
		// multiple of 180 degrees. With animTime_ = 3, the 2 s spin covers 200 degrees, which
		// reduces to 20, so r_ starts at 160 and ends near 360.
		rotTime_ = animTime_ - StableTime;
		
		float dummy = rotTime_ * UnitRot;
		for (; dummy > 180f; dummy -= 180f) { }
		r_ = 180f - dummy;
		rot_ = Quaternion.Euler(0f, r_, 0f);
		transform.localRotation = rot_;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (count_ <= rotTime_)
		{
			// Subtracting 180 keeps the angle bounded without changing where it lands modulo 180.
			if (r_ > 270f)
			{
				r_ -= 180f;
			}
			
			rot_ = Quaternion.Euler(0f, r_, 0f);
			transform.localRotation = rot_;
			
			r_ += UnitRot * Time.deltaTime;
		}
		
		count_ += Time.deltaTime;
		
		// The object destroys itself once animTime_ has elapsed.
		if (count_ > animTime_)
		{
			count_ -= animTime_;
			Destroy(gameObject);
		}
	}
}

public class TrainAbilityBarEffect : MonoBehaviour
{
	private const float TotalTime = 0.5f;
	/// <summary>
	/// InvTotalTime equals 1 / TotalTime, so alpha falls linearly from 1 to 0 (for example, 0.5 at
	/// 0.25 s), and the object is destroyed at 0.5 s.
	/// </summary>
	private const float InvTotalTime = 2f;
	
	private float time_;
	
	private SimpleSprite sprite_ = null;

	public float width_ = 1f;
	public float height_ = 1f;

	// Use this for initialization
	void Start()
	{
		time_ = 0f;
		sprite_ = gameObject.GetComponent<SimpleSprite>();
		sprite_.SetSize(width_, height_);
	}
	
	// Update is called once per frame
	void Update()
	{
		float amount = 1f - (time_ * InvTotalTime);
		sprite_.SetColor(new Color(1f, 1f, 1f, amount));
		
		time_ += Time.deltaTime;
		
		if (time_ >= TotalTime)
		{
			Destroy(gameObject);
		}
	}
}
