/*
 * Runs three server requests as coroutines: the user's game points, the user's passports, and a
 * passport purchase. Each builds a request packet with the current user ID and wraps it in a
 * TaskBase. It then polls Proc and GetStat until the task is done or has failed. On success it
 * merges the reply into GameContext user data, waits a frame, and passes the result to the
 * caller's callback. initialize must run first, since every request reads mGameCtx.
 */
using UnityEngine;
using System.Collections;
using System;

public class Passportpaket : MonoBehaviour
{
	/// <summary>
	/// Replaced by each request, so one instance tracks only its latest request.
	/// </summary>
	private _NetTask.TaskBase task_;
	private GameContext mGameCtx;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	public void initialize()
	{
		mGameCtx = GameContext.instance;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	//////////////////////////////////////////////////////////////////////////////////////////////////
	internal IEnumerator GamePoint(Action<uint,uint> OnGamePointFinishedCoroutine)
	{
		_NetTask.GetUserGamePointReqPacket packet = new _NetTask.GetUserGamePointReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		task_ = new _NetTask.TaskBase(packet);
		
		bool loop = true;
		
		while(loop)
		{
			// The loop has no yield before completion, so polling runs within a single frame until
			// the task is done or fails.
			task_.Proc();
			
			switch(task_.GetStat())
			{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				_NetTask.GetUserGamePointRepPacket result_ = task_ .GetResult() as _NetTask.GetUserGamePointRepPacket;
				
				mGameCtx.mUserData.mGamePoint = result_.mGamePoint;

				uint cp = result_.mGamePoint.mCP;
				uint cpfree = result_.mGamePoint.mCPFree;

	
				//安全を見て 次の処理を行うコルーチンに返却をします。まじめに安全第一 なんちて。
				yield return 0;
				// The callback gets paid and free points separately: mCP 500 with mCPFree 120
				// gives (380, 120). On error it is never called.
				OnGamePointFinishedCoroutine(cp-cpfree,cpfree);
				loop = false;
				break;
				
			case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
				// ESP ERROR.
				loop = false;
				break;
			}
		}
		
		//任せて安心次処理。
		yield return 0;
	}



	//////////////////////////////////////////////////////////////////////////////////////////////////
	/// パスポートを持ってくる
	/// </summary>
	internal IEnumerator PassPortGet(Action<bool> OnPassPortDataFinishedCoroutine)
	{
		bool Action_bool = false;
		_NetTask.GetUserPassportReqPacket packet = new _NetTask.GetUserPassportReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		task_ = new _NetTask.TaskBase(packet);
		
		bool loop = true;
		
		while(loop)
		{
			task_.Proc();
			
			switch(task_.GetStat())
			{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				Action_bool = true;
				loop = false;
				
				_NetTask.GetUserPassportRepPacket result_ = task_ .GetResult() as _NetTask.GetUserPassportRepPacket;
				// A different count replaces the array. The same count copies element by element
				// into the existing array, so anyone holding that array sees the new entries.
				if(result_.mUserPassportInfo.Length != mGameCtx.mUserData.mUserPassportInfo.Length)
				{
					mGameCtx.mUserData.mUserPassportInfo = result_.mUserPassportInfo;
				}else
				{	
					for(int i=0; i<result_.mUserPassportInfo.Length; i++)
					{
						mGameCtx.mUserData.mUserPassportInfo[i] = result_.mUserPassportInfo[i];
					}
				}
				break;
				
			case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
				// ESP ERROR.
				Action_bool = false;
				loop = false;
				break;
			}
		}
		
		//安全を見て 次の処理を行うコルーチンに返却をします。まじめに安全第一 なんちて。
		yield return 0;
		// Called whether or not the request succeeded; true only when the task finished.
		OnPassPortDataFinishedCoroutine(Action_bool);
	}


	//////////////////////////////////////////////////////////////////////////////////////////////////
	/// 購入確認
	/// </summary>
	internal IEnumerator Purchase(Action<_NetTask.SERVER_RESULT> PurchaseFinishedCoroutine ,uint mPassportID)
	{
		_NetTask.PurchasePassportReqPacket packet = new _NetTask.PurchasePassportReqPacket();
		packet.mUserID = mGameCtx.mUserData.mUserID;
		packet.mPassportID = mPassportID;
		task_ = new _NetTask.TaskBase(packet);
		bool loop = true;
		
		while(loop)
		{
			task_.Proc();
			
			switch(task_.GetStat())
			{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				loop = false;

				_NetTask.PurchasePassportRepPacket result_ = task_ .GetResult() as _NetTask.PurchasePassportRepPacket;
				switch(result_.mServerResult.reply_code)
				{
				case _NetTask.SERVER_RESULT.SERVER_RESULT_OK:
					// On success the new passport is added at the end of a copy one element
					// longer: two existing entries give length 3, with the new one at index 2.
					_NetTask.UserPassportInfo[] ccc = new _NetTask.UserPassportInfo[mGameCtx.mUserData.mUserPassportInfo.Length + 1];

					ccc[mGameCtx.mUserData.mUserPassportInfo.Length] = result_.mUserPassportInfo;
					Array.Copy(mGameCtx.mUserData.mUserPassportInfo,ccc,mGameCtx.mUserData.mUserPassportInfo.Length);
					
					mGameCtx.mUserData.mUserPassportInfo = ccc;

					mGameCtx.mUserData.mGamePoint = result_.mGamePoint;
					break;
					
				default:
					break;
				}

				
				//安全を見て 次の処理を行うコルーチンに返却をします。まじめに安全第一 なんちて。
				yield return 0;
				// The callback gets every reply code the server sends; a task error ends the loop
				// without calling it.
				PurchaseFinishedCoroutine(result_.mServerResult.reply_code);
				break;
				
			case _NetTask.TaskBase.TASK_STAT.STAT_ERROR:
				// ESP ERROR.
				loop = false;
				break;
			}
		}
		
		//任せて安心次処理。
		yield return 0;
	}
}
