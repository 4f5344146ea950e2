/*
 * A row showing one horse's training boost: name, effect text, remaining time and a rarity icon.
 * The first set overload counts down to the boost's UTC limit and turns the time red when six
 * hours or fewer remain. The second overload shows the horse's own effect duration in the default
 * colour. The rarity icon is rebuilt only when the clamped rarity changes, and reset clears both
 * the icon and the cached rarity.
 */
using UnityEngine;
using System;

public class InfoTrainEntry : MonoBehaviour
{
	private const double LimitHour = 6.0;
	private static readonly Vector3 RarityIconPos = new Vector3(
		-388.0f,
		0.0f,
		-0.2f);

	public SpriteText name_;
	public SpriteText effect_;
	public SpriteText time_;

	GameObject rarityIcon_ = null;
	int rarity_ = -1;
	Color timeColor_;

	void Awake()
	{
		// Captured before any set call recolours time_, so each set can restore the default first.
		this.timeColor_ = this.time_.color;
	}

	public void set(_NetTask.TrainingBoostData data, _NetTask.HorseData horseData, GameObject[] rariyIconPrefabs)
	{
		DateTime limitTime = DOCMTimeUtil.fromUTC(data.mLimitTime);
		TimeSpan span = DOCMTimeUtil.SpanFromNow(limitTime);
		
		StatusStringSetter setter = GameStatic.instance.statusStringSetter_;
		setter[StatusStringSetter.Type.Name] = this.name_;
		setter[StatusStringSetter.Type.TrainEffect] = this.effect_;

		setter.set(horseData);
		this.time_.Text = DOCMStringUtil.getTrainTimeSpanString(span);
		this.time_.SetColor(this.timeColor_);

		// Fewer than or exactly 6 hours turns the time red; for example, 5.5 hours left is red and
		// 7 hours is not. An already passed limit gives a negative span, which also counts as red.
		if (span.TotalHours <= InfoTrainEntry.LimitHour)
		{
			this.time_.SetColor(Color.red);
		}

		this.setRarityIcon(horseData.mItemRarity, rariyIconPrefabs);
	}
	
	public void set(_NetTask.HorseData horseData, GameObject[] rariyIconPrefabs)
	{
		StatusStringSetter setter = GameStatic.instance.statusStringSetter_;
		setter[StatusStringSetter.Type.Name] = this.name_;
		setter[StatusStringSetter.Type.TrainEffect] = this.effect_;
		
		setter.set(horseData);


		TimeSpan span = TimeSpan.FromSeconds(horseData.mTrainingEffTime);
		this.time_.Text = DOCMStringUtil.getTrainTimeSpanString(span);
		this.time_.SetColor(this.timeColor_);

		
		this.setRarityIcon(horseData.mItemRarity, rariyIconPrefabs);
	}

	private void setRarityIcon(byte itemRarity, GameObject[] rariyIconPrefabs)
	{
		// The clamped rarity is used directly as an index into rariyIconPrefabs, so the array must
		// cover every value ClampRarity can return.
		int rarity = Scene_InfoTrain2.ClampRarity(itemRarity);

		if (rarity != this.rarity_)
		{
			this.rarity_ = rarity;

			ObjectUtil.destroyGameObject(ref this.rarityIcon_);
			this.rarityIcon_ = GameObject.Instantiate(rariyIconPrefabs[rarity]) as GameObject;
			this.rarityIcon_.transform.parent = this.transform;
			this.rarityIcon_.transform.localPosition = InfoTrainEntry.RarityIconPos;
		}
	}

	public void reset()
	{
		// Cleared along with the icon, so the cached rarity never refers to a destroyed icon.
		this.rarity_ = -1;

		ObjectUtil.destroyGameObject(ref this.rarityIcon_);
		
		this.name_.Text = string.Empty;
		this.effect_.Text = string.Empty;
		this.time_.Text = string.Empty;
	}
}
