/*
 * Runs a field event quest as a series of dialogs driven by Fsm state callbacks: up to eleven text
 * scenes, template dialogs and an opening reward dialog. Start finds the quest's info and the
 * user's record for it. It then fills each mQuest entry's title, text and optional portrait from
 * tagged fields in mGetText, passed through the quest text table and the common dialog database,
 * and sets the template switches. The callbacks named Scene<n>, QuestOpening and Template<n> open
 * a dialog in m_questDialog, the one dialog slot they all share. Scene Update callbacks send "ok"
 * once that slot is empty, and Exit callbacks destroy whatever dialog is left.
 */
using UnityEngine;
using System;

[Serializable]
public class questImportText
{
	public Texture2D mIcon;
	public string mTitle = string.Empty;
	public string mText = string.Empty;
}

public class QUEST_EVENT_00 : FieldQuestBase
{
	private MapManagerScript mMapManagerScript;
	private GameObject m_questDialog;
	/// <summary>
	/// Indexed by scene number: SceneN_Enter reads mQuest[N], so the array needs an entry for every
	/// scene the state machine enters.
	/// </summary>
	public questImportText[] mQuest;
	
	public string QuestName = string.Empty;
	private _NetTask.QuestInfo mInfo;
	private _NetTask.QuestData mData;
	
	/// <summary>
	/// Tagged source read by MsgParser: Pu&lt;n&gt; gives a portrait number for scene n, Ut1 and
	/// Ut2 set the template switches, and T&lt;n&gt;/M&lt;n&gt; hold text-table keys for scene n's
	/// title and message.
	/// </summary>
	private string mGetText = "<Pu1>1</Pu1><Ut1>1</Ut1><Ut2>1</Ut2><T1>title1{25}</T1><M1>mss1{26}{27}{28}</M1><T0>title0</T0><M0>mss0</M0><T2>title2</T2><M2>mss2</M2><T3>title3</T3><M3>mss3</M3><T4>title4</T4><M4>mss4</M4><T5>title5</T5><M5>mss5</M5><T6>title6</T6><M6>mss6</M6><T7>title7</T7><M7>mss7</M7><T8>title8</T8><M8>mss8</M8><T9>title9</T9><M9>mss9</M9><T10>title10</T10><M10>mss10</M10>";
	
	
	// debug
	public bool mUseTemplate00 = true;
	public bool mUseTemplate01 = true;
	public bool mUseTemplate02 = true;
	/// <summary>
	/// These strings start as text-table keys and are replaced in Start by the looked-up text after
	/// getText has processed it.
	/// </summary>
	public string mQuestTitle = "いべんと";
	public string mQuestMessage = "いべんとやってるよ";
	public string mTemplateTitle01 = "今回のレース１";
	public string mTemplateMessage01 = "テンプレ１";
	public string mTemplateTitle02 = "今回のレース２";
	public string mTemplateMessage02 = "テンプレ２";
	
	private void Awake()
	{
		// Keeps the quest object across scene loads, so its dialogs and Fsm callbacks survive
		// until OnDestroy.
		DontDestroyOnLoad(gameObject);
		
		// 画面制限をする
			MainMenuCamera.LockCamera(true);
	}
	
	private void Start()
	{
		mMapManagerScript = GameObject.Find("MapManagerPrefab").GetComponent<MapManagerScript>();
		// Closes the map's script panel before any quest dialog appears.
		mMapManagerScript.CloseScriptPanel();

		allMask(true);

		// Falls back to an empty name when the quest manager has no info for questID_.
		QuestName = QuestMng.instance.TryGetQuestInfo(questID_, out mInfo) ? mInfo.mName : string.Empty;
		
		_NetTask.QuestData[] quests = GameContext.instance.mUserData.mQuestData;
		// Linear search for the user's record of this quest; the first match wins, and mData stays
		// unset if none matches, which QuestOpening_Enter later reads.
		for(int cnt=0; cnt<quests.Length; cnt++)
		{
			if(questID_ == quests[cnt].mQuestID)
			{
				mData = quests[cnt];
				break;
			}
		}
		
		CommonDialog.CommonDialogDB mCommonDialogDB = GameContext.instance.mCommonDialogDB;
		
		TextTable txt = GameStatic.instance.getTable(GameStatic.TableID.QuestText);
		
		setQuestValue();
		
		// User and current horse data go into the shared dialog database before any getText call
		// below, so the text built here can draw on them.
		mCommonDialogDB.setParam( GameContext.instance.mUserData);
		
		
		mCommonDialogDB.setParam(GameContext.instance.mCurrHorseData);
		
		// A zero Ut1 value turns mUseTemplate00 on and any other value turns it off; Ut2 does the
		// same for mUseTemplate01, while mUseTemplate02 keeps its inspector value.
		mUseTemplate00 = 0==MsgParser.getInt(mGetText,"Ut1") ? true : false;
		mUseTemplate01 = 0==MsgParser.getInt(mGetText,"Ut2") ? true : false;
		
		for(int cnt=0; cnt<mQuest.Length; cnt++)
		{
			
			// Scene n reads tag M<n>; a null result leaves that entry's title and icon untouched.
			mQuest[cnt].mText = MsgParser.getString(mGetText,"M"+cnt);
			
			if(null != mQuest[cnt].mText)
			{
				// Two steps: the tag value is a text-table key, and the looked-up text then goes
				// through the dialog database's getText.
				mQuest[cnt].mText = mCommonDialogDB.getText(txt.get(mQuest[cnt].mText));
				mQuest[cnt].mTitle = MsgParser.getString(mGetText,"T"+cnt);
				mQuest[cnt].mTitle = mCommonDialogDB.getText(txt.get(mQuest[cnt].mTitle));
				int  umako = MsgParser.getInt(mGetText,"Pu"+cnt);
				// Only a positive Pu<n> value loads a portrait and registers its texture rect with
				// the dialog database; otherwise mIcon keeps its inspector value.
				if(0<umako)
				{
					Rect rect;
					mQuest[cnt].mIcon = IconTextureLoader.loadUmako(umako,out rect);
					// 上側のテクスチャ調整
					mCommonDialogDB.setTexture(mQuest[cnt].mIcon,rect,mQuest[cnt].mIcon.width,mQuest[cnt].mIcon.height,null);
				}
			}
		}
		
		// The opening and template strings go through the same key lookup and getText as the scene
		// texts.
		mQuestTitle = mCommonDialogDB.getText(txt.get(mQuestTitle));
		mQuestMessage = mCommonDialogDB.getText(txt.get(mQuestMessage));
		
		
		mTemplateTitle01 = mCommonDialogDB.getText(txt.get(mTemplateTitle01));
		mTemplateMessage01 = mCommonDialogDB.getText(txt.get(mTemplateMessage01));
		
		mTemplateTitle02 = mCommonDialogDB.getText(txt.get(mTemplateTitle02));
		mTemplateMessage02 = mCommonDialogDB.getText(txt.get(mTemplateMessage02));
		
		
	}
	
	
	
	private void OnDestroy()
	{
		// The dialog is removed first, then allMask(false) undoes the allMask(true) from Start.
		deleteDialog();
		
		allMask(false);
		
	}
	
	
	public void deleteDialog()
	{
		// Does nothing when no dialog is open, so every Exit callback can call it without
		// checking.
		if( m_questDialog != null )
		{
			Destroy(m_questDialog);
			m_questDialog = null;
		}
	}
	
	
	public void QuestCheckBefore_Update()
	{
		
		
		
		// Both check callbacks send "ok" when QuestMng reports questID_ as cleared and "not_yet"
		// otherwise, so each call always sends one of the two events.
		bool _QuestCheckBefore = QuestMng.instance.IsQuestClear(questID_);
		
		
		if(true == _QuestCheckBefore)
		{
			Fsm.Event("ok");
		}
		else
		{
			Fsm.Event("not_yet");
		}
	}
	
	public void QuestCheck_Update()
	{
		bool _QuestCheck = QuestMng.instance.IsQuestClear(questID_);
		
		
		if(true == _QuestCheck)
		{
			Fsm.Event("ok");
		}
		else
		{
			Fsm.Event("not_yet");
		}
	}
	
	
	private void setQuestText( int id )
	{
		// A scene with empty text opens no dialog, so m_questDialog stays null and the matching
		// Update sends "ok" on its next call, skipping the scene.
		if(mQuest[id].mText != string.Empty)
		{
			m_questDialog = createDialog(mQuest[id].mTitle, mQuest[id].mText, mQuest[id].mIcon, false);
		}
		
	}
	
	
	public void Scene0_Enter()
	{
		int id = 0;
		
		setQuestText( id );
		
	}
	
	public void Scene0_Update()
	{
		// An empty dialog slot is the signal to advance; a Unity object destroyed elsewhere also
		// compares equal to null here.
		if(null == m_questDialog)
		{
			Fsm.Event("ok");
		}
		
	}
	public void Scene0_Exit()
	{
		deleteDialog();
		
	}
	
	/// <summary>
	/// Scenes 1 to 10 repeat the scene 0 pattern, each with its own index into mQuest.
	/// </summary>
	public void Scene1_Enter()
	{
		int id = 1;
		
		setQuestText( id );
		
	}
	
	public void Scene1_Update()
	{
		if(null == m_questDialog)
		{
			Fsm.Event("ok");
		}
		
	}
	public void Scene1_Exit()
	{
		deleteDialog();
		
	}
	public void Scene2_Enter()
	{
		int id = 2;
		
		setQuestText( id );
		
	}
	
	public void Scene2_Update()
	{
		if(null == m_questDialog)
		{
			Fsm.Event("ok");
		}
		
	}
	public void Scene2_Exit()
	{
		deleteDialog();
		
	}
	public void Scene3_Enter()
	{
		int id = 3;
		
		setQuestText( id );
		
	}
	
	public void Scene3_Update()
	{
		if(null == m_questDialog)
		{
			Fsm.Event("ok");
		}
		
	}
	public void Scene3_Exit()
	{
		deleteDialog();
		
	}
	public void Scene4_Enter()
	{
		int id = 4;
		
		setQuestText( id );
		
	}
	
	public void Scene4_Update()
	{
		if(null == m_questDialog)
		{
			Fsm.Event("ok");
		}
		
	}
	public void Scene4_Exit()
	{
		deleteDialog();
		
	}
	public void Scene5_Enter()
	{
		int id = 5;
		
		setQuestText( id );
		
	}
	
	public void Scene5_Update()
	{
		if(null == m_questDialog)
		{
			Fsm.Event("ok");
		}
		
	}
	public void Scene5_Exit()
	{
		deleteDialog();
		
	}
	public void Scene6_Enter()
	{
		int id = 6;
		
		setQuestText( id );
		
	}
	
	public void Scene6_Update()
	{
		if(null == m_questDialog)
		{
			Fsm.Event("ok");
		}
		
	}
	public void Scene6_Exit()
	{
		deleteDialog();
		
	}
	public void Scene7_Enter()
	{
		int id = 7;
		
		setQuestText( id );
		
	}
	
	public void Scene7_Update()
	{
		if(null == m_questDialog)
		{
			Fsm.Event("ok");
		}
		
	}
	public void Scene7_Exit()
	{
		deleteDialog();
		
	}	
	public void Scene8_Enter()
	{
		int id = 8;
		
		setQuestText( id );
		
	}
	
	public void Scene8_Update()
	{
		if(null == m_questDialog)
		{
			Fsm.Event("ok");
		}
		
	}
	public void Scene8_Exit()
	{
		deleteDialog();
		
	}
	public void Scene9_Enter()
	{
		int id = 9;
		
		setQuestText( id );
		
	}
	
	public void Scene9_Update()
	{
		if(null == m_questDialog)
		{
			Fsm.Event("ok");
		}
		
	}
	public void Scene9_Exit()
	{
		deleteDialog();
		
	}
	public void Scene10_Enter()
	{
		int id = 10;
		
		setQuestText( id );
		
	}
	
	public void Scene10_Update()
	{
		if(null == m_questDialog)
		{
			Fsm.Event("ok");
		}
		
	}
	public void Scene10_Exit()
	{
		deleteDialog();
		
	}
	
	
	
	public void UseTemplate00_Update()
	{
		
		// Each template check sends "ok" when its flag is set and "cancel" otherwise.
		if(mUseTemplate00)
		{
			Fsm.Event("ok");
		}
		else
		{
			Fsm.Event("cancel");
		}
		
		
	}
	public void UseTemplate01_Update()
	{
		if(mUseTemplate01)
		{
			
			Fsm.Event("ok");
		}
		else
		{
			Fsm.Event("cancel");
		}
	}
	public void UseTemplate02_Update()
	{
		if(mUseTemplate02)
		{
			
			Fsm.Event("ok");
		}
		else
		{
			Fsm.Event("cancel");
		}
	}
	
	public void QuestOpening_Enter()
	{
		
		_NetTask.ObjectData objData;
		// Only the first entry of mData.mObject is shown; a null entry, a count of zero or less,
		// or an object type with no ObjectInfo leaves no dialog open.
		objData = mData.mObject[0];
		if(null == objData)
			return;
		_NetTask.OBJECT_TYPE objType = (_NetTask.OBJECT_TYPE) objData.mObjectType;
		if(0 >= objData.mNum)
			return; // アイテム数が0の時は処理を飛ばす
				
		GameContext context = GameContext.instance;
		ObjectParam.ObjectInfo objInfo;
		if (context.mObjectParam.TryGetObjectInfo( objType, out objInfo) == false)
			return;

		ObjectParam.OBJECT_CATEGORY category = objInfo.mObjectCategory;
		switch (category)
		{
			case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE:
			{
				// Item-horse object types are numbered from 5000, so subtracting 5000 gives the
				// item-horse ID; for example, type 5003 becomes ID 3.
				int itemID = (int)objType - 5000;
				_NetTask.HorseData couponHorse;
				if (!context.mItemHorseDataParam.TryGetItemHorseData( (uint)itemID, out couponHorse) )
					return;
				// The horse case and the default case both use the opening title and message, and
				// both route clicks to OpReward_OnClick.
				m_questDialog = ItemGetDialog.createInstance(mQuestMessage, mQuestTitle, couponHorse, new ItemGetDialog.OnClickButton(OpReward_OnClick), true,-22,true,ItemGetDialog.BackType.Normal);
				break;
			}
			default:
				m_questDialog = ItemGetDialog.createInstance(mQuestMessage, mQuestTitle, objData, new ItemGetDialog.OnClickButton(OpReward_OnClick), true,false,-22,true,ItemGetDialog.BackType.Normal);
				break;
		}
    }
	
	
	
	public void QuestOpening_Exit()
	{
		deleteDialog();
	}
	
	public void OpReward_OnClick(GameObject dialog, int buttonNo){
		// Button 1 sends "ok", while button 0 and any other number send "cancel"; if the dialog
		// slot is already empty, any click sends "ok".
		if(m_questDialog != null){
			switch(buttonNo){
				default:
				case 0:
					Fsm.Event("cancel");
					break;
				case 1:
					Fsm.Event("ok");
					break;
			}
		}else{
			Fsm.Event("ok");
		}
	}
	
	public void Template01_Enter()
	{
		// Template dialogs have no icon; their Exit callbacks destroy them.
		m_questDialog = createDialog(mTemplateTitle01, mTemplateMessage01, null, false);
		
		
	}
	public void Template01_Exit()
	{
		deleteDialog();
	}
	
	public void Template02_Enter()
	{
		m_questDialog = createDialog(mTemplateTitle02, mTemplateMessage02, null, false);
		
	}
	public void Template02_Exit()
	{
		deleteDialog();
	}
	
	
}
