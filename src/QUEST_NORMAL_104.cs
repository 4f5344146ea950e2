/*
 * Subclass whose handlers check the CPU friend and mail status, report the quest as finished to
 * the server and fetch message headers. Each handler answers with an event such as ok, not_yet,
 * cancel or error. The network steps share task_: Enter creates it, Update polls it, and Exit or
 * OnDestroy terminates it.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using _NetTask;
using PlayMakerCustom;

public class QUEST_NORMAL_104 : QUEST_NORMAL
{
	private void Awake()
	{
		questAwake();
	}


	private void Start()
	{
		questStart();
	}

	private void OnDestroy()
	{
		questDestroy();

		// Terminates a request still pending if the object is destroyed between an Enter and its
		// Exit.
		if(task_ != null) {
			task_.Term();
			task_ = null;
		}
  }

  public void FriendCheck_Update()
  {
	var bClear = QuestMng.instance.isCPUFriend();
	if(bClear == true)
	{
	    QuestMng.instance.SetQuestClearFlag(questID_);
        send("ok");
	}
	else
	{
        send("not_yet");
	}
  }

	public void MailCheck_Update()
	{
		// The result is inverted here: "cancel" is sent when isCPUMail is true, otherwise "ok".
		var bClear = QuestMng.instance.isCPUMail();
		if(bClear == true)
		{
			send("cancel");
		}
		else
		{
			send("ok");
		}
	}

	public void SendProceeding_Enter()
	{
		ProceedQuestReqPacket req = new ProceedQuestReqPacket();
		req.mUserID = GameContext.instance.mUserData.mUserID;
		req.mProceeding = QUEST_PROCEEDING.QUEST_PROCEEDING_FINISH;
		req.mQuestData = QuestMng.instance.getEventQuest(questID_);
		task_ = new TaskBase(req);
	}


	public void SendProceeding_Update()
	{
		// Polled once per update; nothing happens until the task reaches STAT_DONE, then the reply
		// code selects ok, not_yet or error.
		task_.Proc();
		TaskBase.TASK_STAT stat = task_.GetStat();
		if(stat != TaskBase.TASK_STAT.STAT_DONE)
			return;
		ProceedQuestRepPacket rep = (ProceedQuestRepPacket)task_.GetResult();
		if(rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
		{
			ProceedQuestReqPacket req = (ProceedQuestReqPacket)task_.GetRequest();
      // On success, the user data is updated from the request and reply pair.
      DataSyncHelper her = new DataSyncHelper(GameContext.instance.mUserData);
			her.Update(req, rep);
			send(ActionBase.Event.ok);
		}
		else if(rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_NG_QUEST_NOT_YET)
		{
			send(ActionBase.Event.not_yet);
		}else{
			send(ActionBase.Event.error);
		}
		
	}

	public void SendProceeding_Exit()
	{
		// Assumes SendProceeding_Enter created task_; nulling it keeps OnDestroy from terminating
		// it a second time.
		task_.Term();
		task_ = null;
	}


	public void getMessage_Enter()
	{
		GetMessageHeadersReqPacket req = new GetMessageHeadersReqPacket();
		req.mUserID = GameContext.instance.mUserData.mUserID;
		task_ = new TaskBase(req);
	}


	public void getMessage_Update()
	{
		// Uses the same polling and reply handling as SendProceeding_Update, here for the
		// message-header request.
		task_.Proc();
		TaskBase.TASK_STAT stat = task_.GetStat();
		if(stat != TaskBase.TASK_STAT.STAT_DONE)
			return;
		GetMessageHeadersRepPacket rep = (GetMessageHeadersRepPacket)task_.GetResult();
		if(rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
		{
			GetMessageHeadersReqPacket req = (GetMessageHeadersReqPacket)task_.GetRequest();
			DataSyncHelper her = new DataSyncHelper(GameContext.instance.mUserData);
			her.Update(req, rep);
			send(ActionBase.Event.ok);
		}
		else if(rep.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_NG_QUEST_NOT_YET)
		{
			send(ActionBase.Event.not_yet);
		}else{
			send(ActionBase.Event.error);
		}
	}

	public void getMessage_Exit()
	{
		task_.Term();
		task_ = null;
    Scene_CommonMenu.resetFriendButtonStatic();
	}
}
