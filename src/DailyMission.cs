/*
 * Builds the scrolling daily-mission list from the missions in GameContext, with one row per
 * mission and reward slot. It loads the rows a few at a time across frames and then runs the
 * reward-claim sequence for a chosen row. Start flattens the missions into mInfo, and updateLoad
 * creates the rows from it. OnClickRecieve opens the claim sequence, and OnClickFinish marks every
 * row of the claimed mission as received, updates the shared mission flags, and asks AchieveCommon
 * to recount its badges. A single reward popup is reused across icon clicks and toggled by
 * showInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyMission : MonoBehaviour
{
	public UIScrollList scroll_;

	public GameObject m_DailyMissionEntryPrefab;

	public GameObject m_DailyMissionSeqPrefab;

	public GameObject m_ObjectPopupPrefab;

	public DailyMissionParam.OneMissionInfo[] mInfo;

	private GameObject seqDailymission_;

	private DailyMissionEntry target_;

	private GameObject objectPopup_;

	private bool load_;

	private uint numEntries_;

	private int getMissionID_;

	private void Awake()
	{
		GameContext.unloadAssets();
		this.numEntries_ = 0u;
	}

	private IEnumerator Start()
	{
		_NetTask.MissionInfo[] info = GameContext.instance.mMissionInfo;
		// The list is built only when the first mission slot holds a nonzero ID. Otherwise
		// numEntries_ stays 0 from Awake, and updateLoad shows a single "no mission" row.
		if (info != null && info[0] != null && info[0].mMissionCore.mMissionID != 0u)
		{
			this.numEntries_ = 0u;
			int lastMissionID = -1;
			// One entry is made per mission per reward slot. For example, 3 missions with 2 reward
			// slots give 6 entries, and numEntries_ ends at 6.
			this.mInfo = new DailyMissionParam.OneMissionInfo[DailyMissionParam.m_MissionMax * DailyMissionParam.m_MissionRewardObjNum];
			for (int i = 0; i < DailyMissionParam.m_MissionMax; i++)
			{
				for (int j = 0; j < DailyMissionParam.m_MissionRewardObjNum; j++)
				{
					this.mInfo[this.numEntries_] = new DailyMissionParam.OneMissionInfo();
					this.mInfo[this.numEntries_].mMissionCore = info[i].mMissionCore;
					// lastMissionID holds the ID from the previous entry, so every reward row
					// after the first one of a mission is marked as an overlap. For one mission
					// with 3 slots, the marks are false, true, true. DailyMissionEntry hides the
					// progress text and the claim button on overlap rows.
					if ((long)this.mInfo[this.numEntries_].mMissionCore.mMissionID == (long)lastMissionID)
					{
						this.mInfo[this.numEntries_].mOverlapMissionID = true;
					}
					else
					{
						this.mInfo[this.numEntries_].mOverlapMissionID = false;
					}
					lastMissionID = (int)info[i].mMissionCore.mMissionID;
					Debug.Log(string.Concat(new object[]
					{
						"LOG:",
						lastMissionID,
						"\n"
					}));
					this.mInfo[this.numEntries_].mMissionString = info[i].mMissionString;
					this.mInfo[this.numEntries_].mMissionTitle = info[i].mMissionTitle;
					this.mInfo[this.numEntries_].mMissionType = info[i].mMissionType;
					this.mInfo[this.numEntries_].mReward = info[i].mReward[j];
					this.numEntries_ += 1u;
				}
			}
		}
		this.seqDailymission_ = null;
		this.objectPopup_ = null;
		this.load_ = false;
		base.StartCoroutine(this.updateLoad());
		LevelLoader.startWipeOut();
		while (LevelLoader.exist())
		{
			yield return 0;
		}
	}

	private void OnDestroy()
	{
		ObjectUtil.destroyGameObject(ref this.objectPopup_);
		ObjectUtil.destroyGameObject(ref this.seqDailymission_);
		GameContext.unloadAssets();
	}

	private void OnClickClose(IUIObject obj)
	{
		if (null != this.seqDailymission_)
		{
			return;
		}
		if (MapManagerScript.exists())
		{
			UnityEngine.Object.Destroy(MapManagerScript.getInstance().gameObject);
		}
		base.StopAllCoroutines();
		GameContext.instance.ChangeScene(GameContext.Scene.Main);
	}

	private IEnumerator updateLoad()
	{
		CustomSlider slider = this.scroll_.GetComponent<CustomSlider>();
		int count = 0;
		for (uint i = 0u; i < this.numEntries_; i += 1u)
		{
			// Rows are created only for rewards that have both an object type and a nonzero count.
			// Empty reward slots still count toward the 16-entry batch below.
			if (this.mInfo[i].mReward.mObjectType != 0 && this.mInfo[i].mReward.mNum != 0u)
			{
				GameObject entryObj = UnityEngine.Object.Instantiate(this.m_DailyMissionEntryPrefab) as GameObject;
				entryObj.GetComponent<DailyMissionEntry>().set(this.mInfo[i], this);
				this.scroll_.AddItem(entryObj);
			}
			// After every 16 entries, the slider is resized and the coroutine yields a frame. This
			// spreads the instantiation over several frames.
			if (++count >= 16)
			{
				count = 0;
				slider.setSliderSize();
				yield return 0;
			}
		}
		if (this.numEntries_ == 0u)
		{
			GameObject entryObj2 = UnityEngine.Object.Instantiate(this.m_DailyMissionEntryPrefab) as GameObject;
			entryObj2.GetComponent<DailyMissionEntry>().SetNoMission(this);
			this.scroll_.AddItem(entryObj2);
			if (++count >= 16)
			{
				count = 0;
				slider.setSliderSize();
				yield return 0;
			}
		}
		slider.setSliderSize();
		// Claims are accepted only after this point, since OnClickRecieve checks load_.
		this.load_ = true;
		yield break;
	}

	public void OnClickRecieve(DailyMissionEntry entry)
	{
		// Only one claim sequence can run at a time. A second click is ignored until OnClickFinish
		// destroys the sequence.
		if (this.load_ && this.seqDailymission_ == null)
		{
			this.target_ = entry;
			this.getMissionID_ = (int)this.target_.mInfo_.mMissionCore.mMissionID;
			this.seqDailymission_ = (UnityEngine.Object.Instantiate(this.m_DailyMissionSeqPrefab) as GameObject);
			this.seqDailymission_.GetComponent<SeqDailyMission>().set(entry.mInfo_, new SeqDailyMission.OnFinishDelegate(this.OnClickFinish));
		}
	}

	public void OnClickFinish(bool success)
	{
		if (success)
		{
			// Each mission has one row per reward slot, so every row sharing the claimed mission
			// ID is marked received and has its progress text cleared.
			this.target_.receieved();
			DailyMissionEntry[] entries = this.scroll_.GetComponentsInChildren<DailyMissionEntry>(true);
			for (int i = 0; i < entries.Length; i++)
			{
				if (this.target_.mInfo_.mMissionCore.mMissionID == entries[i].mInfo_.mMissionCore.mMissionID)
				{
					entries[i].receieved();
					entries[i].m_ProgressNum.Text = string.Empty;
				}
			}
			AchieveCommon.SetMissionAndAchieveClearFlag(true);
			for (int i = 0; i < DailyMissionParam.m_MissionMax; i++)
			{
				if (GameContext.instance.mMissionInfo[i].mMissionCore.mMissionID == this.target_.mInfo_.mMissionCore.mMissionID)
				{
					// Setting bit 8 in the shared mission data makes AchieveCommon's
					// IsDailyMissionFlag stop counting this mission on its requested recount.
					GameContext.instance.mMissionInfo[i].mMissionCore.mFlags |= 8u;
				}
			}
		}
		// The sequence is destroyed whether or not the claim succeeded, so after a failure the
		// player can try again.
		ObjectUtil.destroyGameObject(ref this.seqDailymission_);
		this.target_ = null;
	}

	/// <summary>
	/// Opens a reward popup for the row's object, or closes it if the same object is clicked again.
	/// A different object reuses the open popup. Rows with no reward type, or with a type unknown
	/// to mObjectParam, do nothing.
	/// </summary>
	public void showInfo(DailyMissionParam.OneMissionInfo info)
	{
		if (info.mReward.mObjectType == 0)
		{
			return;
		}
		ObjectParam.ObjectInfo objectInfo;
		if (!GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)info.mReward.mObjectType, out objectInfo))
		{
			return;
		}
		if (this.objectPopup_ == null)
		{
			this.objectPopup_ = (UnityEngine.Object.Instantiate(this.m_ObjectPopupPrefab) as GameObject);
			this.objectPopup_.GetComponent<MainMenuObjectPopup>().set(objectInfo, new MainMenuObjectPopup.OnCloseDelegate(this.closeInfo), info.mReward.mNum);
		}
		else
		{
			MainMenuObjectPopup popup = this.objectPopup_.GetComponent<MainMenuObjectPopup>();
			ObjectParam.ObjectInfo info2 = popup.Info;
			if (objectInfo == info2)
			{
				this.closeInfo();
			}
			else
			{
				popup.set(objectInfo, new MainMenuObjectPopup.OnCloseDelegate(this.closeInfo), info.mReward.mNum);
			}
		}
	}

	public void closeInfo()
	{
		ObjectUtil.destroyGameObject(ref this.objectPopup_);
	}
}
