/*
 * Runs a quest's dialog flow. Awake keeps the object across scene loads and locks camera and
 * input. Start closes the map script panel, applies the mask, and resolves three texts from the
 * key in mText00. Each Enter handler shows one dialog in a slot of m_questDialog and unlocks
 * input; each Exit handler destroys all dialogs and locks input again. QuestCheck_Update fires
 * "ok" or "not_yet" from the quest's clear state, and OnDestroy removes the dialogs and unmasks.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using _NetTask;
using PlayMakerCustom;

public class QUEST_NORMAL : FieldQuestBase
{
  MapManagerScript mMapManagerScript;
	public Texture2D mIcon01;
	public Texture2D mIcon02;
	public Texture2D mIcon03;
	/// <summary>
	/// When true, QuestCheck_Update fires "ok" even if the quest is not cleared.
	/// </summary>
	public bool debugClear;

	private GameObject se_;
	/// <summary>
	/// Holds the dialogs created by the Enter handlers in slots 0 to 2; deleteDialog destroys and
	/// nulls every slot.
	/// </summary>
	private GameObject[] m_questDialog = new GameObject[4];

	/// <summary>
	/// Starts out as a text key; questStart replaces it with resolved text, so after Start it no
	/// longer holds the key.
	/// </summary>
	public string mText00 = string.Empty;
	private string mText01 = string.Empty;
	private string mText02 = string.Empty;

	public string QuestName = string.Empty;

	private void Awake()
	{
		questAwake();
		lockInput();
	}

	private void Start()
	{
		questStart();
	}

	private void OnDestroy()
	{
		questDestroy();
	}

	public void questAwake()
	{
		DontDestroyOnLoad(gameObject);
		MainMenuCamera.LockCamera(true);
	}

	public void questStart()
	{
    GameObject targetObj_ = GameObject.Find("MapManagerPrefab");
    if (targetObj_ != null) {
      mMapManagerScript = targetObj_.GetComponent<MapManagerScript>();
      mMapManagerScript.CloseScriptPanel();
    }
    
    allMask(true);

		_NetTask.QuestInfo qInfo;
		// With no quest info the method stops here, leaving mText00 as the bare key and mText01
		// and mText02 empty.
		if(!QuestMng.instance.TryGetQuestInfo(questID_, out qInfo)) return;

		QuestName = qInfo.mName;
		// The _mid and _end keys are derived before mText00 gets its _1st suffix: "Q1" gives
		// "Q1_mid", "Q1_end" and then "Q1_1st". In the other order they would read "Q1_1st_mid".
		// Running this a second time would append suffixes to already resolved text.
		mText01 = mText00 + "_mid";
		mText02 = mText00 + "_end";
		mText00 = mText00 + "_1st";

		CommonDialog.CommonDialogDB com = GameContext.instance.mCommonDialogDB;
		TextTable textTable = GameStatic.instance.getTable(GameStatic.TableID.QuestText);

		setQuestValue();
		// The user and current horse are passed to the dialog DB ahead of the getText calls below.
		com.setParam(GameContext.instance.mUserData);
		com.setParam(GameContext.instance.mCurrHorseData);

		this.mText00 = com.getText(textTable.get(mText00));
    this.mText01 = com.getText(textTable.get(mText01));
    this.mText02 = com.getText(textTable.get(mText02));
  }

	public void questStart_306()
	{
    GameObject targetObj_ = GameObject.Find("MapManagerPrefab");
    if (targetObj_ != null) {
      mMapManagerScript = targetObj_.GetComponent<MapManagerScript>();
      mMapManagerScript.CloseScriptPanel();
    }
    
    allMask(true);

		_NetTask.QuestInfo qInfo;
		if(!QuestMng.instance.TryGetQuestInfo(questID_, out qInfo)) return;

		QuestName = qInfo.mName;
		mText01 = mText00 + "_mid";
		mText02 = mText00 + "_end";
		mText00 = mText00 + "_1st";

		CommonDialog.CommonDialogDB com = GameContext.instance.mCommonDialogDB;
		TextTable textTable = GameStatic.instance.getTable(GameStatic.TableID.QuestText);

		// Unlike questStart, this fills the dialog parameters from the first three entries of
		// qInfo.mParam, so mParam needs at least three elements. It also puts the received horse's
		// name into QuestValue03.
		com.setString(CommonDialog.ParamID.QuestRequest, qInfo.mParam[0]);
		com.setString(CommonDialog.ParamID.QuestStatus, qInfo.mParam[1]);
		com.setString(CommonDialog.ParamID.QuestValue02, qInfo.mParam[2]);
		ulong hID = (ulong)QuestMng.instance.getReceiveHorse();
		// Fallback name used when no owned horse has the received ID; if several horses match, the
		// last one wins.
		string hName = "貰った馬";
		for(int i=0; i<GameContext.instance.mUserData.mHorseData.Length; i++){
			if(GameContext.instance.mUserData.mHorseData[i].mUniqueID == hID){
				hName = GameContext.instance.mUserData.mHorseData[i].mName;
			}
		}
		com.setString(CommonDialog.ParamID.QuestValue03, hName);

		com.setParam(GameContext.instance.mUserData);
		com.setParam(GameContext.instance.mCurrHorseData);

		this.mText00 = com.getText(textTable.get(mText00));
    this.mText01 = com.getText(textTable.get(mText01));
    this.mText02 = com.getText(textTable.get(mText02));
	}

	public void questDestroy()
	{
		deleteDialog();
		allMask(false);
  }

	public void deleteDialog()
	{
		// j holds the array length, so i runs from 0 to 3; nulling each slot makes repeated calls
		// harmless.
		for(int j = m_questDialog.Length, i = 0; j > i; ++i)
		{
			if(m_questDialog[i] != null)
			{
				Destroy(m_questDialog[i]);
				m_questDialog[i] = null;
			}
		}
	}

	public void comment_00_Enter()
	{
		m_questDialog[0] = createDialog(QuestName, mText00, mIcon01, true);
		forceUnlockInput();
	}

	public void comment_00_Exit()
	{
		deleteDialog();
		lockInput();
	}

	public void comment_01_Enter()
	{
		m_questDialog[1] = createDialog(QuestName, mText01, mIcon02, false);
		forceUnlockInput();
	}

	public void comment_01_Exit()
	{
		deleteDialog();
		lockInput();
	}

	public void QuestCheck_Update()
	{
		var bClear = QuestMng.instance.IsQuestClear(questID_);
		if(bClear == true || debugClear == true)
		{
			Fsm.Event("ok");
		}
		else
		{
			Fsm.Event("not_yet");
		}
	}

	public void comment_02_Enter()
	{
		m_questDialog[2] = createDialog(QuestName, mText02, mIcon03, false);

    AudioSource se = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.hanataba);
    se_ = Instantiate(se.gameObject) as GameObject;
    se_.transform.parent = transform;
    AudioFadeEffect afe = se_.AddComponent<AudioFadeEffect>();
    afe.play();

		forceUnlockInput();
	}

	public void comment_02_Exit()
	{
    if(null != se_)
    {
      se_.GetComponent<AudioFadeEffect>().stopOverScene();
    }
    deleteDialog();
    lockInput();
  }
}
