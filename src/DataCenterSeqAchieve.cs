/*
 * Runs one achievement's reward claim as a small state machine that Update advances every frame.
 * set stores the achievement and the finish callback and moves to Connect, where a request task is
 * polled until it is done. On an OK reply the shared user data is synced and a result dialog
 * opens. Closing that dialog either plays an XP-up sequence for EXP rewards or reports success at
 * once. Any other reply opens an error dialog whose button reports failure, and the task is
 * released there or when the object is destroyed.
 */
using System;
using UnityEngine;
using Util;
using _NetTask;

/// <summary>
/// 取得した実績情報を解析してUIに展開
/// </summary>
public class DataCenterSeqAchieve : MonoBehaviour
{
	/// <summary> 解析終了デリゲート </summary>  
	public delegate void OnFinishDelegate(bool success);

	/// <summary> XP更新シーケンス </summary>  
	public GameObject seqXPPrefab_;
	/// <summary> ダイアログプレハブ </summary>  
	public GameObject dialogPrefab_;

	public enum State : int
	{
		Init = 0,
		Connect,
		Result,
		Reward,
		Error,
	};

	/// <summary> 解析デリゲート </summary>  
	private OnFinishDelegate onFinishDelegate_;
	/// <summary> 状態管理 </summary>  
	private Mode<DataCenterSeqAchieve, State> mode_ = null;
	/// <summary> 実績情報 </summary>  
	private AchievementParam.AchievementInfo info_ = null;
	/// <summary> 通信タスク </summary>  
	private TaskBase task_ = null;

	private uint prevExp_;
	private uint nextExp_;

	/// <summary>
	/// mode_ is only created in Awake, so this must be called after Awake has run. info_ is kept
	/// for the whole sequence and is read by every later step.
	/// </summary>
	public void set(DataCenterAchieve.Entry entry, OnFinishDelegate onFinishDelegate)
	{
		info_ = entry.info_;
		onFinishDelegate_ = onFinishDelegate;
		mode_.Set(State.Connect);
	}

	void Awake()
	{
		mode_ = new Mode<DataCenterSeqAchieve, State>(this);
	}

	void Update()
	{
		mode_.Proc();
	}

	void OnDestroy()
	{
		ObjectUtil.destroyTask(ref task_);
	}

	#region シーケンス

	private void Connect_Init()
	{
		// Both values start at the current EXP, so nextExp_ holds a valid value before any reply
		// arrives. Only the OK branch of Connect_Proc raises it.
		prevExp_ = nextExp_ = GameContext.instance.mUserData.mGamePoint.mEXP;

		var packet = new AchievementReqPacket();

		packet.mUserID = GameContext.instance.mUserData.mUserID;
		packet.mAchievementID = info_.mAchievementID + 1;

		task_ = new TaskBase(packet);
	}

	private void Connect_Proc()
	{
		task_.Proc();

		// Only STAT_DONE is handled here. Any other status leaves the state at Connect, so the
		// task is polled again on the next frame.
		switch (task_.GetStat())
		{
			case TaskBase.TASK_STAT.STAT_DONE:
				var result = task_.GetResult() as AchievementRepPacket;

				if (result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
				{
					var packet = task_.GetRequest() as AchievementReqPacket;
					// The reply is applied to the shared user data before the result dialog
					// appears.
					var dataSyncHelper = new DataSyncHelper(GameContext.instance.mUserData);
					dataSyncHelper.Update(packet, result);

					// 結果テーブルに情報を入れておく
					nextExp_ = prevExp_ + (uint)info_.mRewardNum;

					// nextExp_ was just derived from the reward, for example 1200 + 300 = 1500. It
					// is only used if the reward object turns out to be EXP.
					mode_.Set(State.Result);
				}
				else
				{
					mode_.Set(State.Error);
				}
				break;
		}
	}

	private void Result_Init()
	{
		var dialog = GameObject.Instantiate(dialogPrefab_) as GameObject;
		dialog.transform.parent = transform;
		dialog.transform.localPosition = new Vector3(0.0f, 0.0f, -22.0f);

		dialog.GetComponent<CampaignCommon>().setAchievement(info_, OnClickResult, true);
	}

	/// <summary> ダイアログをクリック時 </summary>  
	private void OnClickResult(GameObject dialog, int buttonNo)
	{
		// Negative button numbers are ignored, so the dialog stays open.
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog);

			if (info_.mRewardObj == OBJECT_TYPE.EXP)
			{
				// EXPアップ演出を再生
				GameObject seqXP = GameObject.Instantiate(seqXPPrefab_) as GameObject;
				seqXP.transform.parent = transform;
				seqXP.GetComponent<SeqXPUp>().start(prevExp_, nextExp_, OnFinishXPUp, null, null);
			}
			else
			{
				if (onFinishDelegate_ != null)
				{
					onFinishDelegate_(true);
				}
			}
		}
	}

	private void OnFinishXPUp(GameObject seqXP)
	{
		// The XP sequence object is destroyed before the callback runs.
		GameObject.Destroy(seqXP);

		if (onFinishDelegate_ != null)
		{
			onFinishDelegate_(true);
		}
	}

	private void Error_Init()
	{
		string reply_code = String.Empty;

		// The server reply code is read only when the task has finished. Otherwise reply_code
		// stays String.Empty.
		switch (task_.GetStat())
		{
			case TaskBase.TASK_STAT.STAT_DONE:
				var packet = task_.GetResult() as AchievementRepPacket;
				reply_code = packet.mServerResult.reply_code.ToString();
				break;
		}

		CommonDialog.createInstance(false, true, false, null,
			reply_code, OnErrorClick, null, null, true, -22f, true);

		// The task is released as soon as the error dialog has been created.
		ObjectUtil.destroyTask(ref task_);
	}

	/// <summary> エラーダイアログをクリック時 </summary>  
	private void OnErrorClick(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog);

			if (onFinishDelegate_ != null)
			{
				// The callback receives false here, while both success paths pass true.
				onFinishDelegate_(false);
			}
		}
	}

	#endregion
}
