/*
 * Runs the claim of one daily mission reward as a small state machine. set stores the mission and
 * callback and switches mode_ to Connect; Update then advances it every frame. The reward request
 * is sent and polled; an OK reply syncs user data and moves to Result, any other reply to Error.
 * Result shows the reward dialog and, for an EXP reward, plays the XP-up sequence before the
 * callback gets true. The callback gets false after the error dialog is closed.
 */
using UnityEngine;

using _NetTask;

public class SeqDailyMission : MonoBehaviour {

	/// <summary>
	/// Reward object type that triggers the XP-up sequence after the result dialog.
	/// </summary>
	private const uint ExpObjectType = 4;

	public GameObject	dialogPrefab_;			// 報酬ダイアログ
	public GameObject	seqXPPrefab_;			//XPアップ
	public enum State{
		Init,
		Connect,
		Result,
		Reward,
		Error
	}

	private DailyMissionParam.OneMissionInfo info_;
	private OnFinishDelegate onFinishDelegate_ = null;


	Util.Mode<SeqDailyMission, State> mode_;
	
	TaskBase task_;				// サーバ処理


	uint prevExp_;
	uint nextExp_;



	//結果報告後の処理
	public delegate void OnFinishDelegate( bool success );



	public void set( DailyMissionParam.OneMissionInfo info, OnFinishDelegate onFinishDelegate){
		info_				= info;
		onFinishDelegate_	= onFinishDelegate;

		// クリア通信開始
		mode_.Set(State.Connect);
	}

	void Awake () {
		mode_ = new Util.Mode<SeqDailyMission, State>(this);
	}

	void Update () {
		mode_.Proc();
	}

	void OnDestroy(){

		ObjectUtil.destroyTask(ref task_);
	}

	void Connect_Init(){

		// Both start at the current EXP, so they stay equal unless the claim succeeds.
		prevExp_ = nextExp_ = GameContext.instance.mUserData.mGamePoint.mEXP;		

		var request = new ReceiveMissionRewardReqPacket();
        request.mUserID     = GameContext.instance.mUserData.mUserID;
		request.mMissionID = info_.mMissionCore.mMissionID;

		task_ = new TaskBase(request);
	}


	void Connect_Proc(){
		// 通信完了待ち
		task_.Proc();

		TaskBase.TASK_STAT stat = task_.GetStat();
		// Returns until the task reaches STAT_DONE; any other state is polled again next frame.
		if( stat != TaskBase.TASK_STAT.STAT_DONE ){
			return;
		}

		// 結果処理へ
		var response = task_.GetResult() as ReceiveMissionRewardRepPacket;
		if (response.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK) {
			var request = task_.GetRequest() as ReceiveMissionRewardReqPacket;
			(new DataSyncHelper(GameContext.instance.mUserData)).Update(request, response);

			// The XP animation runs from the old EXP to the old EXP plus the reward count; 1200
			// with a reward of 50 gives 1250.
			nextExp_ = prevExp_ + info_.mReward.mNum;

			mode_.Set(State.Result);
		}
		else {
			mode_.Set (State.Error);
		}
	}

	//結果表示
	void Result_Init(){
		// 結果表示ダイアログ起動

		GameObject g = Instantiate(dialogPrefab_) as GameObject;
        g.transform.parent = this.transform;
		g.transform.localPosition = new Vector3(0f,0f, -22f);

		CampaignCommon comCaption = g.GetComponent<CampaignCommon>();

		comCaption.setDailyMission(info_,OnClickResult,true);

	}


	void OnClickResult(GameObject dialog, int buttonNo){
		if( buttonNo >= 0 ){
			ObjectUtil.destroyGameObject( ref dialog);

			// XP報酬があれば、XPアップ処理..
			if( info_.mReward.mObjectType == ExpObjectType ){
				GameObject seqXP = Instantiate(seqXPPrefab_) as GameObject;
				seqXP.transform.parent = this.transform;
				seqXP.GetComponent<SeqXPUp>().start(prevExp_, nextExp_, OnFinishXPUp, null, null);
			}else{
				if(onFinishDelegate_ != null){
					onFinishDelegate_(true);
				}
			}
		}
	}

	void OnFinishXPUp( GameObject seqXP ){
		Destroy(seqXP);


		if(onFinishDelegate_ != null){
			onFinishDelegate_(true);
		}
	}



	// エラー表示
	void Error_Init(){
		string detail = string.Empty;

		TaskBase.TASK_STAT stat = task_.GetStat();
		// The reply code is shown as detail only when the task has finished; otherwise the dialog
		// gets an empty detail.
		if( stat == TaskBase.TASK_STAT.STAT_DONE ){
			var response = task_.GetResult() as ReceiveMissionRewardRepPacket;
			detail = response.mServerResult.reply_code.ToString();
		}


		CommonDialog.createInstance(false, true, false, null,
		                            detail, OnErrorClick, null, null, true, -22f, true);


		ObjectUtil.destroyTask(ref task_);

	}

	void OnErrorClick(GameObject dialog, int buttonNo){
		if( buttonNo >= 0){
			ObjectUtil.destroyGameObject(ref dialog);

			if(onFinishDelegate_ != null){
				onFinishDelegate_(false);
			}

		}
	}

}
