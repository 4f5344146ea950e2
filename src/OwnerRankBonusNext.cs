/*
 * Fills an owner rank reward panel at start. The last entry of the user's owner class reward list
 * becomes a card at a fixed position, and entries 8 to 12 fill five labels with name and count.
 * createItemCard chooses a horse card or an item card, and setOnClick wires the panel button with
 * the OK sound.
 */
using System;
using System.Text;
using UnityEngine;

public class OwnerRankBonusNext : CategoryIconHolderSimple
{
	private const string RewardStringFormat = "{0}x{1}";

	private const string Empty = "-";

	public SpriteText[] rewardText_;

	public SpriteText rankName_;

	public UIButton button_;

	public GameObject itemCardPrefab_;

	public GameObject horseCardPrefab_;

	public void setOnClick(EZValueChangedDelegate buttonDelegate)
	{
		this.button_.SetValueChangedDelegate(buttonDelegate);
		AudioDB audioDB = GameContext.instance.mAudioDB;
		this.button_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
	}

	private GameObject createItemCard(_NetTask.ObjectData objData)
	{
		GameObject card;
		// Horse items get the horse prefab filled with horse data derived from the item type; all
		// others get the item prefab with the raw object data. Both pass this panel as holder.
		if (ObjectUtil.isItemHorse(objData.mObjectType))
		{
			card = UnityEngine.Object.Instantiate<GameObject>(this.horseCardPrefab_);
			_NetTask.HorseData horseDataFromItemID = ObjectUtil.getHorseDataFromItemID(objData.mObjectType);
			DepotItem horseCard = card.GetComponent<DepotItem>();
			horseCard.set(horseDataFromItemID, this, false);
		}
		else
		{
			card = UnityEngine.Object.Instantiate<GameObject>(this.itemCardPrefab_);
			DepotItem itemCard = card.GetComponent<DepotItem>();
			itemCard.set(objData, this);
		}
		return card;
	}

	private void Start()
	{
		// The builder is shared through GameStatic, so its Length is reset to 0 before each
		// format.
		StringBuilder tempStrBuilder = GameStatic.getTempStrBuilder();
		GameContext instance = GameContext.instance;
		_NetTask.UserData mUserData = instance.mUserData;
		TextTable table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
		_NetTask.ObjectData objectData = mUserData.mOwnerClassReward[mUserData.mOwnerClassReward.Length - 1];
		// An entry counts only if it is non-null, has a nonzero type and has a positive count.
		if (objectData != null && objectData.mObjectType != 0u && 0u < objectData.mNum)
		{
			ObjectParam.ObjectInfo objectInfo;
			if (instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objectData.mObjectType, out objectInfo))
			{
				tempStrBuilder.Length = 0;
				tempStrBuilder.AppendFormat("{0}x{1}", objectInfo.mName, objectData.mNum);
			}
			GameObject card = this.createItemCard(objectData);
			card.transform.parent = base.transform;
			card.transform.localPosition = new Vector3(-212f, 20f, -0.6f);
		}
		// Label i shows entry i + 8, so the list needs at least 13 entries. For example, count 3
		// of "Rope" shows "Ropex3", while an empty entry or unknown type shows "-".
		for (int i = 0; i < 5; i++)
		{
			objectData = mUserData.mOwnerClassReward[i + 8];
			if (objectData != null && objectData.mObjectType != 0u && 0u < objectData.mNum)
			{
				ObjectParam.ObjectInfo objectInfo2;
				if (!instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)objectData.mObjectType, out objectInfo2))
				{
					this.rewardText_[i].Text = "-";
				}
				else
				{
					tempStrBuilder.Length = 0;
					tempStrBuilder.AppendFormat("{0}x{1}", objectInfo2.mName, objectData.mNum);
					this.rewardText_[i].Text = tempStrBuilder.ToString();
				}
			}
			else
			{
				this.rewardText_[i].Text = "-";
			}
		}
	}
}
