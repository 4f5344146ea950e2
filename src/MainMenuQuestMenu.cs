/*
 * Runs the main-menu quest panel. It fills a scroll list with icons for non-tutorial quests and
 * slides the panel and the achievement button between an open and a closed position. It also flags
 * unseen achievements, sets up the help button and its indicator, and polls daily mission data
 * every frame to show a mission icon. isCloseMenu_ is read from prefs in Start and written back in
 * OnDestroy. inAnimatePanel_ is set during the slide, blocks all three button handlers, and is
 * cleared only by setPanelPosition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuQuestMenu : MonoBehaviour
{
	public UIButton button_;
	public GameObject panel_;
	public UIScrollList scroll_;
	public SpriteText numClears_;
	public UIButton buttonAchieve_;
	public UIButton buttonHelp_;

	public GameObject missionObject_;
	public GameObject missionIcon_;

	public GameObject[] QuestIconPrefabs;
	/// <summary>
	/// Start replaces this with GameContext's array, and Update indexes it up to
	/// DailyMissionParam.m_MissionMax.
	/// </summary>
	private _NetTask.MissionInfo[] missionInfo_ = new _NetTask.MissionInfo[2];


	/// <summary>
	/// The filters compare against MaxTutorialID + 1, so quest 99 gets no icon and quest 100 does.
	/// </summary>
	private const int MaxTutorialID = 99;
	private bool isCloseMenu_;
	/// <summary>
	/// The animation loops also check this flag, so a setPanelPosition call in mid-slide ends the
	/// slide early.
	/// </summary>
	private bool inAnimatePanel_;
	private bool needHelpOpen_;

	private static readonly Vector3 UpPosition = new Vector3(-6.0f, 263.0f, 0.0f);
	private static readonly Vector3 DownPosition = new Vector3(-6.0f, -76.0f, 0.0f);
	private static readonly Vector3 AchieveUpPosition = new Vector3(22.0f, -116.0f, -0.2f);
	private static readonly Vector3 AchieveDownPosition = new Vector3(22.0f, -267.2574f, -0.2f);

	/// <summary>
	/// Update sets this once it reads a mission entry with a non-zero ID, and after that it stops
	/// polling.
	/// </summary>
	private bool missionClearFlag_ = false;
	private int updateCnt = 0;
	private int achieveChildCnt = 0;

	void Start()
	{
		//	遷移時に変わる値ではないので受け取り.
		GameContext context = GameContext.instance;

		// Builds the initial icons from quest data. It appends to the list without clearing it.
		createQuestButton();

		//	最終状態.
		isCloseMenu_ = GameStatic.getPrefBool(GameStatic.PrefKey.QuestMenu);

		//	現在の状態に適用.
		setPanelPosition();

		//	メニュー開閉ボタン.
		button_.SetValueChangedDelegate(OnClick);
		buttonAchieve_.SetValueChangedDelegate(OnClickAchieve);
		//	実績を達成済みだがまだ確認していない時は、新規アイコンをつける.
		resetAchieveFlag();

		AudioDB AUDIO_DB = context.mAudioDB;
		AudioSource asClose = AUDIO_DB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_b);
		// The sound matches the current state, the same way OnClick assigns it after toggling.
		if (isCloseMenu_)
		{
			button_.soundOnClick = asClose;
		}
		else
		{
			button_.soundOnClick = AUDIO_DB.get(AudioDB.Category.System, (int)AudioDB.System.window_open_b);
		}
		buttonAchieve_.soundOnClick = asClose;

		needHelpOpen_ = false;

		//	ランク報酬があるかどうかの判定
		bool flagHelp = false;
		uint lvl;
		int now;
		int next;
		OwnerRankExpTable.GetRankNextExp(out lvl, out now, out next, context.mUserData.mGamePoint.mEXP);
		// A help prompt is raised only at ranks 1, 6, 11, 21, 31 and 41, and only if the stored
		// level is below the current rank. For example, at rank 11 with a stored 6 the prompt
		// shows. After OnClickHelp stores 11, it stays off until rank 21.
		switch (lvl)
		{
			case 1:
			case 6:
			case 11:
			case 21:
			case 31:
			case 41:
				int prefLvl = GameStatic.getNeedOpenLevel();
				flagHelp = (prefLvl < lvl);
				break;

			default:
				break;
		}

		//	ヘルプ.
		string urlGuide = context.mUserData.mGuideURL;
		// Help is considered only when mDatamatchAvailable is 0 or the owners flag is false. With
		// no guide URL the button is hidden. If tutorial 05 is unfinished, the button is visible
		// but disabled.
		if (context.mUserData.mDatamatchAvailable == 0 || GameStatic.getOwnersFlag() == false)
		{
			//	ヘルプ表示しない.
			if (string.IsNullOrEmpty(urlGuide))
			{
				buttonHelp_.gameObject.SetActive(false);
			}
			else if (QuestMng.instance.isTutorialEndBase(_NetTask.QUEST_ID.QUEST_TUTORIAL_05) == false)
			{
				ObjectUtil.enableButton(false, buttonHelp_);
			}
			else
			{
				buttonHelp_.soundOnClick = asClose;
				buttonHelp_.SetValueChangedDelegate(OnClickHelp);

				System.DateTime now_time = DOCMTimeUtil.getLocalNow();
				// Uses the message of the first guide advert whose start and end times, converted
				// from UTC, include the current time (both ends inclusive). If none match, the
				// button keeps its current text.
				foreach (_NetTask.AdvertiseInfo advinfo in context.mUserData.mAdvertiseInfo)
				{
					if (advinfo.mAdvType == _NetTask.ADVERTISE_TYPE.ADV_TYPE_GUIDE)
					{
						System.DateTime st = DOCMTimeUtil.fromUTC(advinfo.mInfoStart);
						System.DateTime ed = DOCMTimeUtil.fromUTC(advinfo.mInfoEnd);
						if (now_time < st || ed < now_time)
							continue;

						buttonHelp_.Text = advinfo.mMessage;
						break;
					}
				}//foreach

				//	(演算する、無視する、限定演出(常時))
				if (GameStatic.getPrefBool(GameStatic.PrefKey.HelpNeedOpen))
				{
					needHelpOpen_ = true;
				}
				else
				{
					needHelpOpen_ = flagHelp;
				}
				if (false == needHelpOpen_)
				{
					Transform icon = findIcon();
					if (icon)
					{
						icon.gameObject.SetActive(false);
					}
				}
			}
		}
		else
		{
			buttonHelp_.gameObject.SetActive(false);
		}

		// The mission icon object follows the achievement button here, in setPanelPosition, and in
		// every animation frame.
		missionObject_.transform.localPosition = buttonAchieve_.transform.localPosition;

		missionClearFlag_ = false;
		missionInfo_ = GameContext.instance.mMissionInfo;


		// A zero scale hides the icon until Update finds a cleared mission.
		missionIcon_.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

	}

	void Update()
	{
		// Re-reads the context array while its first entry is still null.
		if (missionInfo_[0] == null)
		{
			missionInfo_ = GameContext.instance.mMissionInfo;
		}

		int missionClearCnt = 0;

		if (missionClearFlag_)
		{
			return;
		}

		if (DailyMissionParam.m_MissionMax == 0)
		{
			return;
		}

		// A null entry or mission ID 0 returns without touching the icon, so the loop retries next
		// frame.
		for (int i = 0; i < DailyMissionParam.m_MissionMax; i++)
		{
			if (missionInfo_[i] == null)
			{
				return;
			}

			if (missionInfo_[i].mMissionCore.mMissionID == 0)
			{
				return;
			}

			missionClearFlag_ = true;

			// Masking with 31 and then 4 leaves only bit 4. A flags value of 0x04 counts, but 0x0C
			// does not, because bit 8 is set.
			if ((missionInfo_[i].mMissionCore.mFlags & 31u & 4u) == 4u &&
				(missionInfo_[i].mMissionCore.mFlags & 31u & 8u) == 0u)
			{
				missionClearCnt++;
				Debug.Log("MissionClear !!!" + updateCnt);
				break;
			}
		}

		if (missionClearCnt > 0)
		{
			missionIcon_.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
			Debug.Log("MissionClear : missionClearIcon_ --> OK !" + updateCnt);
		}
		else
		{
			missionIcon_.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
			Debug.Log("MissionNotClear : missionClearIcon_ --> ..." + updateCnt);
		}

	}

	//	チュートリアル遷移時に、クエストメニュー状態を取得する.
	public void resetQuestButton()
	{
		// Stopping coroutines can also cut off a panel slide. addNew ends with setPanelPosition,
		// which snaps the panel and clears inAnimatePanel_.
		StopAllCoroutines();
		StartCoroutine(addNew());
	}

	void OnDestroy()
	{
		// Saves the open or closed state for the next Start.
		GameStatic.setPrefBool(GameStatic.PrefKey.QuestMenu, isCloseMenu_);

		missionClearFlag_ = false;
		missionIcon_.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
	}

	//	クリア表示を更新する.
	private void resetClearText()
	{
		// Counts the items with a set check; the label is hidden when the count is zero.
		int numClears = 0;
		for (int index = 0; index < scroll_.Count; ++index)
		{
			if (scroll_.GetItem(index).gameObject.GetComponent<MainMenuQuestItem>().isChecked())
			{
				numClears++;
			}
		}
		if (numClears > 0)
		{
			numClears_.Text = string.Format("{0}クリア！", numClears);
			numClears_.gameObject.SetActive(true);
		}
		else
		{
			numClears_.Text = string.Empty;
			numClears_.gameObject.SetActive(false);
		}
	}

	private IEnumerator addNew()
	{
		// Input stays locked until the end of this coroutine.
		UIManager.instance.LockInput();

		QuestMng quest = QuestMng.instance;
		int count = 0;
		_NetTask.QUEST_ID[] questIDs = quest.m_questID;
		// The first pass only counts non-tutorial IDs, so the second pass can fill an array of
		// exact size.
		foreach (_NetTask.QUEST_ID questId in questIDs)
		{
			if (questId < (_NetTask.QUEST_ID)(MaxTutorialID + 1))
			{
				continue;
			}

			++count;
		}
		_NetTask.QUEST_ID[] questID = new _NetTask.QUEST_ID[count];
		count = 0;
		foreach (_NetTask.QUEST_ID questId in questIDs)
		{
			if (questId < (_NetTask.QUEST_ID)(MaxTutorialID + 1))
			{
				continue;
			}

			questID[count] = questId;
			++count;
		}

		// This array holds list positions to remove first. It is then reused for the IDs of items
		// that are kept.
		int[] indices = new int[questID.Length];
		count = 0;
		int index;
		if (questID.Length <= 0)
		{
			// When no non-tutorial quest remains, items are removed from the top one at a time,
			// one per second.
			while (0 < scroll_.Count)
			{
				scroll_.RemoveItem(0, true, true);
				yield return new WaitForSeconds(1);
			}
		}
		else
		{
			// Collects, in ascending order, the positions of items whose quest is no longer
			// present.
			for (index = 0; index < scroll_.Count; ++index)
			{
				MainMenuQuestItem item = scroll_.GetItem(index).gameObject.GetComponent<MainMenuQuestItem>();
				int i = System.Array.IndexOf(questID, item.questID_);
				if (i < 0)
				{
					indices[count] = index;
					++count;
				}
			}
			for (index = 0; index < count; ++index)
			{
				// Each removal shifts later items down by one, so the number already removed is
				// subtracted. For stale items at positions 2 and 5, the code removes 2 and then 5
				// - 1 = 4.
				scroll_.RemoveItem(indices[index] - index, true, true);
				indices[index] = 0;
				yield return new WaitForSeconds(1);
			}
			for (; index < indices.Length; ++index)
			{
				indices[index] = 0;
			}
		}

		count = 0;
		for (index = 0; index < scroll_.Count; ++index)
		{
			MainMenuQuestItem item = scroll_.GetItem(index).gameObject.GetComponent<MainMenuQuestItem>();
			int i = System.Array.IndexOf(questID, item.questID_);
			if (0 <= i)
			{
				indices[count] = (int)item.questID_;
				++count;
			}
		}
		foreach (_NetTask.QUEST_ID id in questID)
		{
			// The search covers only the first count entries, so the zeroed entries after them
			// never match.
			int i = System.Array.IndexOf(indices, (int)id, 0, count);
			if (i < 0)
			{
				GameObject gameObject = createQuestIcon(id);
				gameObject.GetComponent<MainMenuQuestItem>().setNewAnim();
				// Each new quest is inserted at the top with its new-item animation, one per
				// frame.
				scroll_.InsertItem(gameObject.GetComponent<UIListItemContainer>(),0,true);
				yield return 0;
			}
		}

		resetClearText();
		// Snaps the panel and clears inAnimatePanel_, in case resetQuestButton stopped a slide.
		setPanelPosition();

		UIManager.instance.UnlockInput();
	}

	private GameObject createQuestIcon(_NetTask.QUEST_ID questID)
	{
		_NetTask.QuestInfo info;
		if (QuestMng.instance.TryGetQuestInfo(questID, out info) == false)
		{
			// Returns null when QuestMng has no info for the ID.
			return null;
		}

		// Quest types are clamped to 0..6, so type 9 uses prefab 6 and QuestIconPrefabs needs
		// seven entries.
		int index = Mathf.Clamp((int)info.mQuestType, 0, 6);
		GameObject gameObject = Object.Instantiate(QuestIconPrefabs[index]);
		MainMenuQuestItem item = gameObject.GetComponent<MainMenuQuestItem>();
		item.setCheck(QuestMng.instance.IsQuestClear(questID));
		item.questID_ = questID;
		return gameObject;
	}

	//	初期化.
	public void createQuestButton()
	{
		QuestMng.instance.UpdateQuestData(GameContext.instance.mUserData.mQuestData);
		foreach (_NetTask.QUEST_ID questId in QuestMng.instance.m_questID)
		{
			if (questId < (_NetTask.QUEST_ID)(MaxTutorialID + 1))
			{
				continue;
			}

			GameObject gameObject = createQuestIcon(questId);
			scroll_.AddItem(gameObject);
		}

		resetClearText();
	}

	// メニューを開く/閉じる.
	private void OnClick(IUIObject obj)
	{
		// Clicks during a slide are ignored, so the state can't flip in the middle of an
		// animation.
		if (inAnimatePanel_)
		{
			return;
		}
		AudioDB AUDIO_DB = GameContext.instance.mAudioDB;
		if (!isCloseMenu_)
		{
			isCloseMenu_ = true;
			button_.soundOnClick = AUDIO_DB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_b);
		}
		else
		{
			isCloseMenu_ = false;
			button_.soundOnClick = AUDIO_DB.get(AudioDB.Category.System, (int)AudioDB.System.window_open_b);
		}

		StartCoroutine(startAnimatePanel());
	}

	public void setClear(_NetTask.QUEST_ID id, bool clear)
	{
		{
			// Only the first item with a matching ID is updated. The clear count is recomputed
			// even if nothing matches.
			for (int index = 0; index < scroll_.Count; ++index)
			{
				MainMenuQuestItem item = scroll_.GetItem(index).gameObject.GetComponent<MainMenuQuestItem>();
				if (item.questID_ == id)
				{
					bool oldFlag = item.setCheck(clear);
					break;
				}
			}
		}
		//	クリア回数.
		resetClearText();

	}

	//	パネルの位置について.
	void setPanelPosition()
	{
		// Closed means the panel goes up and the achievement button rises with it.
		panel_.transform.localPosition = isCloseMenu_ ? UpPosition : DownPosition;
		buttonAchieve_.transform.localPosition = isCloseMenu_ ? AchieveUpPosition : AchieveDownPosition;
		missionObject_.transform.localPosition = buttonAchieve_.transform.localPosition; 
		inAnimatePanel_ = false;
	}
	private IEnumerator startAnimatePanel()
	{
		inAnimatePanel_ = true;
		// When closing, the panel factor 4*t reaches 1 at 0.25s and the button factor 6.25*t
		// reaches 1 at 0.16s. The button finishes first and the panel then carries on alone.
		if (isCloseMenu_)
		{
			Vector3 startPos = DownPosition;
			Vector3 endPos = UpPosition;
			Vector3 achieveStartPos = AchieveDownPosition;
			Vector3 achieveEndPos = AchieveUpPosition;
			float time = 0.0f;
			while (inAnimatePanel_ && time < 0.16f)
			{
				time += Time.deltaTime;
				panel_.transform.localPosition = Vector3.Lerp(startPos, endPos, 4.0f * time);
				buttonAchieve_.transform.localPosition = Vector3.Lerp(achieveStartPos, achieveEndPos, 25.0f/4.0f*time);
				missionObject_.transform.localPosition = buttonAchieve_.transform.localPosition;
				yield return 0;
			}
			while (inAnimatePanel_ && time < 0.25f)
			{
				time += Time.deltaTime;
				panel_.transform.localPosition = Vector3.Lerp(startPos, endPos, 4.0f * time);
				yield return 0;
			}
		}
		else
		{
			Vector3 startPos = UpPosition;
			Vector3 endPos = DownPosition;
			Vector3 achieveStartPos = AchieveUpPosition;
			Vector3 achieveEndPos = AchieveDownPosition;
			float time = 0.0f;
			// When opening, the panel moves alone for 0.09s. The button then runs on time minus
			// 0.09 and reaches 1 at 0.25s, because 0.16 * 6.25 = 1.
			while (inAnimatePanel_ && time < 0.09f)
			{
				time += Time.deltaTime;
				panel_.transform.localPosition = Vector3.Lerp(startPos, endPos, 4.0f * time);
				yield return 0;
			}
			while (inAnimatePanel_ && time < 0.25f) // 0.25 - extra = 0.16で場所を戻す.
			{
				time += Time.deltaTime;
				panel_.transform.localPosition = Vector3.Lerp(startPos, endPos, 4.0f * time);
				buttonAchieve_.transform.localPosition = Vector3.Lerp(achieveStartPos, achieveEndPos, 25.0f / 4.0f * (time - 0.09f));
				missionObject_.transform.localPosition = buttonAchieve_.transform.localPosition;
				yield return 0;
			}
		}

		// Snaps to the exact end positions, because the last frame's time can stop short of or
		// overshoot the target. This also clears the flag.
		setPanelPosition();
	}

	private Transform findIcon()
	{
		// May return null, and both callers check before using it.
		return buttonHelp_.transform.FindChild("MainEXPrefab");
	}

	private void resetAchieveFlag()
	{
		BitArray tempBits				= new BitArray(GameContext.instance.mUserData.mPlayData.mAchievementFlag);
		AchievementParam achievementParam = GameContext.instance.mAchievementParam;

		//実績
		//印無しで　印有りの実績がある場合
		for (int n = (int)_NetTask.ACHIEVEMENT_ID.ACHIEVEMENT_03; n <= (int)_NetTask.ACHIEVEMENT_ID.ACHIEVEMENT_42; n = n + 2)
		{
			if (tempBits.Get(n) && !tempBits.Get(n + 1))
			{
				for (int childIndex = 0; childIndex < buttonAchieve_.transform.childCount; childIndex++)
				{
					buttonAchieve_.transform.GetChild(childIndex).gameObject.SetActive(true);
				}
				return;
			}
		}

		//実績v4
		for (int n = (int) _NetTask.ACHIEVEMENT_ID.ACHIEVEMENT_101; n <= (int) _NetTask.ACHIEVEMENT_ID.ACHIEVEMENT_125; n = n + 2)
		{
			if (tempBits.Get(n) && !tempBits.Get(n + 1))
			{
				AchievementParam.AchievementInfo info;
				// In the second range, a pair also needs info in AchievementParam; without it the
				// code moves on to the next pair.
				if (achievementParam.TryGetAchievementInfo((_NetTask.ACHIEVEMENT_ID)n, out info) == false)
				{
					continue;
				}

				for (int childIndex = 0; childIndex < buttonAchieve_.transform.childCount; childIndex++)
				{
					buttonAchieve_.transform.GetChild(childIndex).gameObject.SetActive(true);
				}
				return;
			}
		}

		// 表示を隠す
		for (int childIndex = 0; childIndex < buttonAchieve_.transform.childCount; childIndex++)
		{
			buttonAchieve_.transform.GetChild(childIndex).gameObject.SetActive(false);
		}

		achieveChildCnt = buttonAchieve_.transform.childCount + 1;
	}

	private void OnClickAchieve(IUIObject obj)
	{
		if (inAnimatePanel_)
		{
			return;
		}

		// Blocked during a slide, like the other buttons.
		GameContext.instance.ChangeScene(GameContext.Scene.Achievement);
	}

	// ヘルプボタンを押した
	private void OnClickHelp(IUIObject obj)
	{
		if (inAnimatePanel_)
		{
			return;
		}

		//	フラグが立っている・推奨レベルへ到達したでFlashアイコン（NEW).
		if (needHelpOpen_)
		{
			//	インジケータを消す.
			Transform icon = findIcon();
			if (icon)
			{
				icon.gameObject.SetActive(false);
			}

			//	限定演出.
			bool limited = GameStatic.getPrefBool(GameStatic.PrefKey.HelpNeedOpen);
			// A one-shot pref prompt is simply cleared. A rank prompt stores the current rank
			// instead, so Start's prefLvl < lvl test fails until the next threshold rank.
			if (limited)
			{
				GameStatic.setPrefBool(GameStatic.PrefKey.HelpNeedOpen, false);
			}
			else
			{
				uint lvl;
				int now;
				int next;
				OwnerRankExpTable.GetRankNextExp(out lvl, out now, out next, GameContext.instance.mUserData.mGamePoint.mEXP);
				GameStatic.setNeedOpenLevel((int)lvl);				
			}
		}

		//	ヘルプ起動.
		WebView.openWebView(GameContext.createHelpWebURL(), true, false, null, null);
	}
}
