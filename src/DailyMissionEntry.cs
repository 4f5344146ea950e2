/*
 * Fills and updates one row of the daily-mission list from a flattened mission entry. Flag bit 4
 * in the mission decides between the cleared display and the reward-text display, and bit 8
 * decides between a claim button and the completed marker. Clicks are forwarded to the owning
 * DailyMission: the button starts a claim and the icon opens the reward popup. The owner calls
 * receieved to switch the row to its claimed state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyMissionEntry : MonoBehaviour
{
	public SpriteText comment_;

	public SpriteText number_;

	public SpriteText reward_;

	public SpriteText numReward_;

	public SpriteText m_ProgressNum;

	public SpriteText m_ProgressStr;

	public SimpleSprite icon_;

	public UIButton iconClick_;

	public GameObject buttonPrefab_;

	public GameObject clearTextPrefab_;

	public GameObject incompleteTextPrefab_;

	private GameObject button_;

	public DailyMissionParam.OneMissionInfo mInfo_;

	private DailyMission parent_;

	private GameObject completePrefab_;

	private static readonly Vector3 ButtonPos = new Vector3(316f, -32f, -0.4f);

	private static readonly Vector3 ButtonHidePos = new Vector3(316f, -32f, 1f);

	private static readonly Vector3 IncompTextPos = new Vector3(318f, -0f, -0.2f);

	private static readonly Vector3 ClearTextPos = new Vector3(-89.3f, -40f, -0.2f);

	private List<uint> mMissionID_ = new List<uint>();

	public DailyMissionEntry @set(DailyMissionParam.OneMissionInfo info, DailyMission parent)
	{
		this.parent_ = parent;
		this.mInfo_ = info;
		this.m_ProgressNum.SetColor(Color.black);
		this.m_ProgressStr.SetColor(Color.black);
		// Progress is shown only on the first row of a mission, as "done / goal", for example "3 /
		// 10". Overlap rows leave it blank.
		if (this.mInfo_.mOverlapMissionID)
		{
			this.m_ProgressNum.Text = string.Empty;
			this.m_ProgressStr.Text = string.Empty;
		}
		else
		{
			this.m_ProgressNum.Text = this.mInfo_.mMissionCore.mDoneCount.ToString() + " / " + this.mInfo_.mMissionCore.mGoalCount.ToString();
			this.m_ProgressStr.Text = "達成状況";
		}
		this.comment_.Text = this.mInfo_.mMissionString.Replace("{$n}", "\n");
		ObjectParam.ObjectInfo rewardInfo;
		// If the reward object is unknown, the method returns null before the icon, the reward
		// texts and the icon-click handler are set up.
		if (!GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)this.mInfo_.mReward.mObjectType, out rewardInfo))
		{
			return null;
		}
		IconTextureLoader.setIconSizeLimited(this.icon_, rewardInfo, this.mInfo_.mReward.mNum);
		this.number_.Text = DOCMStringUtil.getItemNumString(this.mInfo_.mReward.mNum, true);
		// The completed marker is created hidden for every known reward. It is shown when bit 8 is
		// already set, or later by receieved.
		this.completePrefab_ = this.createObject(this.incompleteTextPrefab_, DailyMissionEntry.IncompTextPos);
		this.completePrefab_.SetActive(false);
		if ((this.mInfo_.mMissionCore.mFlags & 4u) != 0u)
		{
			this.createObject(this.clearTextPrefab_, DailyMissionEntry.ClearTextPos);
			this.m_ProgressNum.Text = string.Empty;
			this.m_ProgressStr.Text = string.Empty;
			if ((this.mInfo_.mMissionCore.mFlags & 8u) == 0u)
			{
				if (!this.mInfo_.mOverlapMissionID)
				{
					// Only the first row of a cleared, unclaimed mission gets a claim button. The
					// other rows are updated through OnClickFinish.
					this.createButton(DailyMissionEntry.ButtonPos);
				}
			}
			else
			{
				this.completePrefab_.SetActive(true);
				this.m_ProgressNum.Text = string.Empty;
				this.m_ProgressStr.Text = string.Empty;
			}
		}
		else
		{
			this.reward_.Text = string.Format("報酬：【{0}】", rewardInfo.mName);
			this.numReward_.Text = DOCMStringUtil.getItemNumString(this.mInfo_.mReward.mNum, true);
		}
		this.iconClick_.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnIconClick));
		return this;
	}

	public void SetNoMission(DailyMission parent)
	{
		this.parent_ = parent;
		this.comment_.Text = DailyMissionParam.m_NonMissionText;
		this.m_ProgressNum.Text = string.Empty;
		this.m_ProgressStr.Text = string.Empty;
		this.number_.Text = string.Empty;
		this.reward_.Text = string.Empty;
		this.numReward_.Text = string.Empty;
	}

	/// <summary>
	/// Sets bit 8 in this row's info and shows the completed marker. If a claim button exists, it
	/// is moved to ButtonHidePos, which differs from ButtonPos only in z, and it is disabled.
	/// </summary>
	public void receieved()
	{
		this.mInfo_.mMissionCore.mFlags |= 8u;
		if (null != this.button_)
		{
			this.button_.transform.localPosition = DailyMissionEntry.ButtonHidePos;
			this.button_.GetComponent<UIButton>().controlIsEnabled = false;
			this.completePrefab_.SetActive(true);
		}
		else
		{
			this.completePrefab_.SetActive(true);
		}
		this.m_ProgressNum.Text = string.Empty;
		this.m_ProgressStr.Text = string.Empty;
	}

	private GameObject createObject(GameObject prefab, Vector3 pos)
	{
		GameObject instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
		instance.transform.parent = base.transform;
		// The local position is set after parenting, so the offset is relative to the row.
		instance.transform.localPosition = pos;
		return instance;
	}

	private void createButton(Vector3 pos)
	{
		this.button_ = this.createObject(this.buttonPrefab_, pos);
		UIButton button = this.button_.GetComponent<UIButton>();
		button.SetValueChangedDelegate(new EZValueChangedDelegate(this.OnClick));
		AudioDB audioDB = GameContext.instance.mAudioDB;
		button.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
	}

	private void OnClick(IUIObject obj)
	{
		this.parent_.OnClickRecieve(this);
	}

	private void OnIconClick(IUIObject obj)
	{
		this.parent_.showInfo(this.mInfo_);
	}
}
