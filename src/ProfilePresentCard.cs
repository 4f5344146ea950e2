/*
 * Fills one invite reward card: set shows how many more invites are needed and the reward count,
 * then either horse details with rarity and SRA icons or a plain item icon and name, and finally
 * makes the card tappable to show the reward through the owning ProfilePresent.
 */
using UnityEngine;

public class ProfilePresentCard : MonoBehaviour
{
	public UIButton base_;

	public SpriteText title_;

	public SpriteText comment_;

	public SpriteText number_;

	public SpriteText horseTime_;

	public SimpleSprite iconBase_;

	public SimpleSprite iconMark_;

	private _NetTask.ObjectData reward_;

	private ProfilePresent parent_;

	private static readonly Vector3 RarityIconPos = new Vector3(-54f, 45f, -0.6f);

	private static readonly Vector3 RarityIconScale = new Vector3(0.8f, 0.8f, 1f);

	private static readonly Vector3 SRAIconPos = new Vector3(50f, -21f, -0.6f);

	private static readonly Vector3 SRAIconScale = new Vector3(0.7f, 0.7f, 1f);

	public void set(_NetTask.ObjectData reward, int numReward, int numInvited, ProfilePresent parent)
	{
		reward_ = reward;
		parent_ = parent;
		// Remaining invites, floored at 0: 5 required with 7 invited shows 0, with 3 invited shows
		// 2.
		numReward -= numInvited;
		if (numReward < 0)
		{
			numReward = 0;
		}
		title_.Text = string.Format("あと{0}人招待", numReward);
		number_.Text = DOCMStringUtil.getItemNumString(reward.mNum, true);
		// Horse rewards get time text, horse icons and the horse name; other items clear the time
		// text.
		if (ObjectUtil.isItemHorse(reward_.mObjectType))
		{
			_NetTask.HorseData horseData = ObjectUtil.getHorseDataFromItemID(reward.mObjectType);
			horseTime_.Text = DOCMStringUtil.getHorseTimeString(horseData);
			ObjectUtil.setHorseIcon(iconBase_, iconMark_, horseData);
			comment_.Text = horseData.mName;
			setRarityIcon(horseData);
			setSRAIcon(horseData);
		}
		else
		{
			horseTime_.Text = string.Empty;
			IconTextureLoader.setIconSizeLimited(iconBase_, reward);
			ObjectParam mObjectParam = GameContext.instance.mObjectParam;
			ObjectParam.ObjectInfo info;
			// If the type is not found, comment_ keeps whatever text it had.
			if (mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)(int)reward.mObjectType, out info))
			{
				comment_.Text = info.mName;
			}
		}
		base_.SetValueChangedDelegate(OnClickBase);
	}

	private void OnClickBase(IUIObject obj)
	{
		// reward_ is null until set has run.
		if (reward_ != null)
		{
			parent_.showInfo(reward_);
		}
	}

	private void setRarityIcon(_NetTask.HorseData horseData)
	{
		// Gacha race horses get a power icon, the SLE plus variant when checkLoadHorsePowerIcon
		// allows it; other horses get a rarity icon. All three go under this card at RarityIconPos
		// at 0.8 scale.
		if (horseData.IsGatchaRaceHorse())
		{
			if (IconTextureLoader.checkLoadHorsePowerIcon(horseData))
			{
				GameObject iconObject = IconTextureLoader.loadHorsePowerIconSLEPlus(horseData);
				iconObject.transform.parent = base.transform;
				iconObject.transform.localPosition = RarityIconPos;
				iconObject.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			}
			else
			{
				GameObject iconObject = IconTextureLoader.loadHorsePowerIcon(horseData);
				iconObject.transform.parent = base.transform;
				iconObject.transform.localPosition = RarityIconPos;
				iconObject.transform.localScale = RarityIconScale;
			}
		}
		else
		{
			GameObject iconObject = IconTextureLoader.loadHorseRarityIcon(horseData);
			iconObject.transform.parent = base.transform;
			iconObject.transform.localPosition = RarityIconPos;
			iconObject.transform.localScale = RarityIconScale;
		}
	}

	private void setSRAIcon(_NetTask.HorseData horseData)
	{
		// Placed as a child of this card at its own fixed position and 0.7 scale.
		GameObject iconObject = IconTextureLoader.loadHorseIconObject(horseData);
		iconObject.transform.parent = base.transform;
		iconObject.transform.localPosition = SRAIconPos;
		iconObject.transform.localScale = SRAIconScale;
	}
}
