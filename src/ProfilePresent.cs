/*
 * Builds the invite reward panel: a coroutine started from Start fills a scroll list with one card
 * per reward, sets a line about the item sent on invitation, and picks the rarest reward for two
 * feature lines. Cards call back into this holder when tapped; close re-activates the parent
 * invite scene and destroys this object, and another button opens the reward lineup web page.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class ProfilePresent : CategoryIconHolder
{
	public UIButton closeButton_;

	public UIButton buttonOpenWeb_;

	public UIScrollList scroll_;

	public GameObject itemPrefab_;

	public Scene_Invite parent_;

	public SpriteText sendText_;

	public SpriteText featureText0_;

	public SpriteText featureText1_;

	private void Start()
	{
		closeButton_.SetValueChangedDelegate(OnClickClose);
		buttonOpenWeb_.SetValueChangedDelegate(onClickOpenWeb);
		AudioDB mAudioDB = GameContext.instance.mAudioDB;
		closeButton_.soundOnClick = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		buttonOpenWeb_.soundOnClick = mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		StartCoroutine(updateLoad());
	}

	/// <summary>
	/// Unknown object types count as rarity 0, so they never win the rarest-reward search.
	/// </summary>
	private int getRarity(out ObjectParam.ObjectInfo info, _NetTask.ObjectData obj, ObjectParam objParam)
	{
		if (objParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)(int)obj.mObjectType, out info))
		{
			return info.mRarity;
		}
		return 0;
	}

	private IEnumerator updateLoad()
	{
		_NetTask.InviteData mInviteData = GameContext.instance.mUserData.mInviteData;
		int numInvited = mInviteData.mNumInvite;
		// An object type of 0 means nothing is sent, so the send line is cleared.
		if (mInviteData.mSendObject.mObjectType != 0)
		{
			ObjectParam.ObjectInfo info;
			GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)(int)mInviteData.mSendObject.mObjectType, out info);
			TextTable table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
			string text = table.get("InviteSend");
			sendText_.Text = string.Format(text, info.mName, mInviteData.mSendObject.mNum);
		}
		else
		{
			sendText_.Text = string.Empty;
		}
		int cnt = 0;
		// Walks the indices of mNumReward, reading mReward at the same index; entries with object
		// type 0 get no card.
		for (int i = 0; i < mInviteData.mNumReward.Length; i++)
		{
			if (mInviteData.mReward[i].mObjectType != 0)
			{
				cnt++;
				GameObject item = Object.Instantiate(itemPrefab_);
				ProfilePresentCard component = item.GetComponent<ProfilePresentCard>();
				component.set(mInviteData.mReward[i], mInviteData.mNumReward[i], numInvited, this);
				scroll_.AddItem(item);
				// Waits one frame after each card so the cards appear over several frames.
				yield return 0;
			}
		}
		ObjectParam mObjectParam = GameContext.instance.mObjectParam;
		ObjectParam.ObjectInfo maxInfo;
		// Reads mReward[0] directly, so at least one reward entry is required; the strict < below
		// keeps the earliest index on ties, e.g. rarities 2, 5, 5 give index 1.
		int maxRarity = getRarity(out maxInfo, mInviteData.mReward[0], mObjectParam);
		int index = 0;
		for (int j = 1; j < mInviteData.mReward.Length; j++)
		{
			ObjectParam.ObjectInfo rewardInfo;
			int rarity = getRarity(out rewardInfo, mInviteData.mReward[j], mObjectParam);
			if (maxRarity < rarity)
			{
				maxRarity = rarity;
				index = j;
				maxInfo = rewardInfo;
			}
		}
		StringBuilder tempStrBuilder = GameStatic.getTempStrBuilder();
		tempStrBuilder.AppendFormat("{0}人招待で", mInviteData.mNumReward[index]);
		featureText0_.Text = tempStrBuilder.ToString();
		// Emptied between the two texts so the second does not contain the first.
		tempStrBuilder.Length = 0;
		tempStrBuilder.AppendFormat("「{0}×{1}」", maxInfo.mName, mInviteData.mReward[index].mNum);
		featureText1_.Text = tempStrBuilder.ToString();
		DOCMStringUtil.raceNameAutoScale(featureText1_.Text, featureText1_.gameObject, 10);
	}

	private void OnClickClose(IUIObject obj)
	{
		parent_.setActivate(true);
		Object.Destroy(base.gameObject);
	}

	private void onClickOpenWeb(IUIObject obj)
	{
		WebView.openWebView(GameContext.createInviteRewardLineupWebURL(), true, false, null, null);
	}
}
