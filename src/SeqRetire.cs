/*
 * Retires or releases one horse through a mode machine, as a plain object whose proc the owner
 * must call each frame. The constructor reads the retire limit and starts at RetireInit or
 * RemoveInit. The retire path counts retired and active horses, asks for confirmation and checks
 * the limit and the last-active-horse case. It then sends a retire request and plays a result
 * animation with music. The release path confirms, sends the same packet with the release flag
 * set, notifies onRemoveTarget_ and shows a done dialog. Each finishing path calls term, which
 * reports the outcome and invokes the quest tutorial.
 */
using UnityEngine;

public class SeqRetire
{
	public delegate void OnRemoveTarget(_NetTask.HorseData target);

	private enum State
	{
		RetireInit,             // ‹x–{‰Šú‰»
		RetireConnect,          // Ú‘±’†
		RetireResult,           // Š®—¹
		RetireNotEnough,        // ‹x–{Š„‡ŠN‚ÌƒGƒ‰[

		RemoveInit,             // „œO‰Šú‰»
		RemoveFromNoFarm,       // „œO‰Šú‰»(–¢“o˜^”n)
		RemoveConnect,          // Ú‘±’†
		RemoveResult,           // Š®—¹

		Error,                  // Ú‘±ƒGƒ‰[

	};

	public enum ProcMode
	{
		Retire,             // ‹x–{
		Remove,             // „œO
	}

	ObjectUtil.OnResultDelegate onResultDelegate_ = null;
	/// <summary>
	/// This is public so the owner can set it after construction, and it is reset to null in the
	/// constructor. It is the only hook told that the horse was released, and it runs before the
	/// data sync.
	/// </summary>
	public OnRemoveTarget onRemoveTarget_ = null;


	public _NetTask.HorseData target_ = null;

	Util.Mode<SeqRetire, State> mode_ = null;

	/// <summary>
	/// numRetired_ is the play data's current retire count. numActive_ counts horses with a nonzero
	/// unique ID and a zero retired flag. Both are read once in RetireInit and then used by the
	/// limit checks.
	/// </summary>
	uint numRetired_ = 0;
	int numActive_ = 0;


	/// <summary>
	/// The constructor overwrites this with GameContext.getMaxRetireHorses.
	/// </summary>
	int maxRetireStalls_ = 99;

	// ’èŒ^’è`
	_NetTask.TaskBase task_ = null;

	GameObject retireInfoBasePrefab_ = null;
	GameObject retireHorsePrefab_ = null;
	GameObject bgm_ = null;

	/// <summary>
	/// This stays null when the main scene root is not found, and each use checks it first.
	/// </summary>
	Scene_MainMenu mainMenu_ = null;

	public SeqRetire(ProcMode mode, _NetTask.HorseData target,
		ObjectUtil.OnResultDelegate onResultDelegate,
		GameObject retireInfoBasePrefab, GameObject retireHorsePrefab)
	{
		maxRetireStalls_ = GameContext.instance.getMaxRetireHorses();
		target_ = target;
		onResultDelegate_ = onResultDelegate;
		retireInfoBasePrefab_ = retireInfoBasePrefab;
		retireHorsePrefab_ = retireHorsePrefab;
		onRemoveTarget_ = null;

		mode_ = new Util.Mode<SeqRetire, State>(this);
		switch (mode)
		{
			case ProcMode.Retire:
				mode_.Set(State.RetireInit);
				break;
			case ProcMode.Remove:
				mode_.Set(State.RemoveInit);
				break;
		}

		task_ = null;
	}

	// ”jŠüŠÖ”
	void OnDestroy()
	{
		// ’Êß’âŽ~‚µ‚Ä‚à—Ç‚¢
		if (task_ != null)
		{
			task_.Term();
			task_ = null;
		}
	}

	public void proc()
	{
		mode_.Proc();
	}
	//--------------------------------------------------------
	// I—¹ˆ—
	//--------------------------------------------------------
	void term(bool success)
	{
		if (onResultDelegate_ != null)
		{
			onResultDelegate_(success);
		}
		// This runs on every exit, success or failure, after the result delegate.
		GameContext.instance.mQuestMng.InvokeTutorial();
	}

	void RetireInit_Init()
	{
		var gc = GameContext.instance;

		numRetired_ = gc.mUserData.mPlayData.mCurrentRetireCount;

		numActive_ = 0;
		var ref_horses = gc.mUserData.mHorseData;

		foreach (var ref_ in ref_horses)
		{
			// Empty slots (unique ID 0) and already retired horses are not counted as active.
			if (ref_.mUniqueID == 0) continue;
			if (ref_.mRetired != 0) continue;

			++numActive_;
		}

		var root = GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.Main]);
		if (null != root)
		{
			mainMenu_ = root.GetComponent<Scene_MainMenu>();
		}

		var common = gc.mCommonDialogDB;
		common.setParam(target_);
		var dialog = common.createDialog(
			CommonDialog.ID.ConfirmRetire,
			RetireConfirm_Click,
			true, -22f);

		CommonDialog dialogCommon = dialog.GetComponent<CommonDialog>();
		dialogCommon.addButton2("手放す");
	}

	void RetireConfirm_Click(GameObject dialog, int buttonNo)
	{
		// Buttons 0 and 2 cancel, button 1 retires after the limit checks, and button 3 switches
		// to the no-farm release confirmation. Other values do nothing.
		if(buttonNo == 0 || buttonNo == 2) // Ç‚Ç‚ÇŒÇ»ÇµÅA=>Ç‚Ç‚ÇŒÇ»Çµ
		{
			ObjectUtil.destroyGameObject(ref dialog);
			term(false);
		}
		else if (buttonNo == 1) // Ç©ÇÊÇ§Ç©Å@ÇÄÇÊÇªÇÕÇ»ÇµÇÊÇ§Ç©(¡¤¢)
		{
			ObjectUtil.destroyGameObject(ref dialog);

			// Both failed checks go to RetireNotEnough, which tells them apart by repeating the
			// first comparison. For example, with 2 retired and a limit of 2 the full-retire
			// dialog shows, while with 0 retired and 1 active horse the last-active-horse warning
			// shows.
			if (numRetired_ >= maxRetireStalls_)
			{
				mode_.Set(State.RetireNotEnough);
				return;
			}
			if (numActive_ <= 1)
			{
				mode_.Set(State.RetireNotEnough);
				return;
			}

			mode_.Set(State.RetireConnect);
		}
		else if(buttonNo == 3) // º “Ç∆Ç‚ÇŒÇ»ÇµÅ@ÉçÉXÉgÉÅÉìÅ[ÉãÇÃé©ï™ÇæÇØêÊÇ…ëó‚ÇÈ
		{
			ObjectUtil.destroyGameObject(ref dialog);
			mode_.Set(State.RemoveFromNoFarm);
		}
	}

	// ‹x–{Ú‘±‰Šú‰»
	void RetireConnect_Init()
	{
		UIManager.instance.LockInput();

		var packet = new _NetTask.RetireHorseReqPacket();
		packet.mHorseID = target_.mUniqueID;
		packet.mUserID = GameContext.instance.mUserData.mUserID;
		// Zero marks a retire request; RemoveConnect_Init sends the same packet type with 1 for a
		// release.
		packet.mIsRelease = 0;	// ÁŒã‚Å‚Í‚È‚­‚Ä‹x–{
		task_ = new _NetTask.TaskBase(packet);
	}

	// ‹x–{Ú‘±’†
	void RetireConnect_Proc()
	{
		task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		switch (stat)
		{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				{
					_NetTask.RetireHorseRepPacket result = task_.GetResult() as _NetTask.RetireHorseRepPacket;
					if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
					{
						_NetTask.RetireHorseReqPacket req = task_.GetRequest() as _NetTask.RetireHorseReqPacket;
						var gc = GameContext.instance;
						new _NetTask.DataSyncHelper(gc.mUserData).Update(req, result);

						// The horse data from the reply replaces the target, so the result widget
						// shows the updated horse.
						target_ = result.mHorseData;

						// The fur color is written onto the prefab's component before Instantiate,
						// so the new instance starts with it.
						RetireHorseBehaviour behaviour = retireHorsePrefab_.GetComponent<RetireHorseBehaviour>();
						behaviour.m_skin = result.mHorseData.mFurColor;

						GameObject obj = Object.Instantiate(retireHorsePrefab_) as GameObject;
						SceneRoot.addChild(obj);
						RetireHorseBehaviour bev = obj.GetComponent<RetireHorseBehaviour>();
						// The music object is kept so RetireResult_Click can destroy it, and the
						// main menu's ambient sound stays off until that click.
						bgm_ = bev.GetMusic();

						if (mainMenu_)
							mainMenu_.Ambient.enabled = false;

						mode_.Set(State.RetireResult);
					}
					else
					{
						mode_.Set(State.Error);
					}

					// The task is released on both outcomes.
					task_.Term();
					task_ = null;

					break;
				}
		}
	}

	// —§•û‚ÌŠ®—¹•[Šo‚«widget‚Ì‘€ì‰Šú‰»
	void RetireResult_Init()
	{
		UIManager.instance.UnlockInput();

		GameObject obj = Object.Instantiate(retireInfoBasePrefab_) as GameObject;
		SceneRoot.addChild(obj);
		obj.GetComponent<RetireInfoBase>().set(target_, null, RetireResult_Click, false, false);
		obj.transform.localPosition = new Vector3(0.0f, 0.0f, -20.0f); // æ‘œ“™‚ÉŸ‚¸‚ç‚·
	}


	// —§•û‚ÌŠ®—¹•[Šo‚«‚ğ•Â‚¶‚é
	void RetireResult_Click(IUIObject obj)
	{
		ObjectUtil.destroyGameObject(ref bgm_);
		Object.Destroy(obj.transform.parent.gameObject);

		if (mainMenu_)
			mainMenu_.Ambient.enabled = true;

		term(true);
	}

	// Šn‚«•—Š„‡ŠNƒGƒ‰[
	void RetireNotEnough_Init()
	{
		// This is the same comparison as in RetireConfirm_Click. A reached limit shows the
		// full-retire dialog; otherwise the horse was the last active one, and the player is asked
		// to confirm anyway.
		if (numRetired_ >= maxRetireStalls_)
		{
			CommonDialog.createInstance(CommonDialog.ID.FullRetire,
				RetireNotEnough_Click, true, -22f);
		}
		else
		{
			CommonDialog.createInstance(
				true, true, true, null, target_.mName + "は最後の現役馬です。\nレースへの出走ができなくなりますが、\n本当によろしいですか？",
				RetireNotEnough_Click, null, null, true, -22f, true);
		}
	}

	void RetireNotEnough_Click(GameObject dialog, int buttonNo)
	{
		// At the limit, any button ends with failure. In the last-active case, button 1 still
		// retires and other non-negative buttons cancel.
		if (numRetired_ >= maxRetireStalls_)
		{
			if (buttonNo >= 0)
			{
				ObjectUtil.destroyGameObject(ref dialog);
				term(false);
			}
		}
		else if (buttonNo == 1)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			mode_.Set(State.RetireConnect);
		}
		else if (buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			term(false);
		}
	}

	// „œOˆ—‰Šú‰»
	void RemoveInit_Init()
	{
		var common = GameContext.instance.mCommonDialogDB;
		common.setParam(target_);
		common.createDialog(CommonDialog.ID.ConfirmRelease,
			OnRemoveConfirmDialog, true, -22f);
	}
	void RemoveFromNoFarm_Init()
	{
		var common = GameContext.instance.mCommonDialogDB;
		common.setParam(target_);
		common.createDialog(CommonDialog.ID.ConfirmReleaseNoFarm,
			OnRemoveConfirmDialog, true, -22f);
	}

	// „œO‚Ì‚¨‹CŽ–
	void OnRemoveConfirmDialog(GameObject dialog, int btNo)
	{
		// Both release confirmations share this handler: button 1 sends the release and other
		// non-negative buttons cancel.
		if (btNo == 1)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			mode_.Set(State.RemoveConnect);
		}
		else if (btNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			term(false);
		}
	}


	// „œOÚ‘±‰Šú‰»
	void RemoveConnect_Init()
	{
		UIManager.instance.LockInput();

		var packet = new _NetTask.RetireHorseReqPacket();
		packet.mHorseID = target_.mUniqueID;
		packet.mUserID = GameContext.instance.mUserData.mUserID;
		packet.mIsRelease = 1;
		task_ = new _NetTask.TaskBase(packet);
	}

	// „œOÚ‘±’†
	void RemoveConnect_Proc()
	{
		task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		switch (stat)
		{
			case _NetTask.TaskBase.TASK_STAT.STAT_DONE:
				{
					_NetTask.RetireHorseRepPacket result = task_.GetResult() as _NetTask.RetireHorseRepPacket;
					if (result.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
					{
						_NetTask.RetireHorseReqPacket req = task_.GetRequest() as _NetTask.RetireHorseReqPacket;

						// --------------------------------------
						// „œO‚³‚ê‚½‚çne—L–³‚ğD‚İ‚É‚©‚©‚í‚ç‚¸
						// ‚à‚¤–{K‚É‰H‚Ö·‚µ‚É‚¢‚«‚Ü‚·
						// --------------------------------------

						// ‚æ‚ñ‚Å‚é
						if (null != onRemoveTarget_)
						{
							// This is called with the target as it was before the data sync, and
							// before the done dialog opens.
							onRemoveTarget_(target_);
						}

						UIManager.instance.UnlockInput();
						var common = GameContext.instance.mCommonDialogDB;
						common.setParam(target_);
						common.createDialog(CommonDialog.ID.DoneRelease,
							OnRemoveFinishDialog, true, -22f);

						var gc = GameContext.instance;
						// Œ‹‰Ê‚ğ”½‰f‚³‚¹‚è‚å
						new _NetTask.DataSyncHelper(gc.mUserData).Update(req, result);

						// RemoveResult has no work of its own; the sequence waits for the done
						// dialog's callback to call term.
						mode_.Set(State.RemoveResult);
					}
					else
					{
						mode_.Set(State.Error);
					}

					task_.Term();
					task_ = null;

					break;
				}
		}
	}

	// „œO‚Ì‚¨‹CŽ–
	void RemoveResult_Init()
	{
		// (‚à‚¤ˆ—‚È‚¢‚æ)
	}


	// •[Šo‚«‚È‚µ
	void OnRemoveFinishDialog(GameObject dialog, int btNo)
	{
		if (btNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog);
			term(true);
		}
	}

	// Ú‘±ƒGƒ‰[
	void Error_Init()
	{
		// Both connect states reach this state on a non-OK reply. It releases the input locked in
		// their Init and reports failure without showing a dialog.
		UIManager.instance.UnlockInput();
		term(false);
	}
};
