/*
 * Base component for stable menus that show a horse's status. setHorseStatus stores the horse and
 * resets the heart gauge to its reliance, measured against the rank-based maximum. It fills the
 * text fields through the shared StatusStringSetter, then shows the leg type and horse power.
 * Update polls the stored horse's reliance and passes any change to the gauge, which then
 * animates. Start gives both buttons the cancel sound.
 */
using UnityEngine;
using _NetTask;
using System;

public class StableMenuBase : MonoBehaviour
{
	/// <summary>
	/// Leg-type symbols are hidden or shown by moving their local z between these two offsets; they
	/// are not deactivated.
	/// </summary>
	protected const float HideOffset = 2.0f;
	protected const float ShowOffset = -1.0f;
	protected const float ConfidenceIconWidth = 28.0f;

	public SpriteText name_;
	public SpriteText sex_;
	public SpriteText aptitude_;
	public SpriteText color_;
	public SpriteText career_;
	public SpriteText prize_;
	public SpriteText horsePower_;

	public UIAutoSprite level_;

	public UIButton nextButton_;

	public SpriteText comment_;

	public FeedHorseAbility abilityPanelSmall_;

	public GameObject[] legTypes_;

	public StatusHeartEffect confidences_;

	public UIButton returnButton_;
	private _NetTask.HorseData horseData_;
	private byte prevReliance_;

	protected virtual void Awake()
	{
		
	}
	
	protected virtual void Start()
	{
		AudioDB audioDB = GameContext.instance.mAudioDB;
		nextButton_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.cancel);
		returnButton_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.cancel);
	}

	void Update()
	{
		// horseData_ stays null until setHorseStatus runs, so the gauge is not touched before
		// that.
		if (horseData_!=null && prevReliance_ != horseData_.mReliance)
		{//変更があったらゲージを更新
			confidences_.setTgtParam(horseData_.mReliance);
			prevReliance_ = horseData_.mReliance;
		}
	}
	
	protected void setHorseStatus(_NetTask.HorseData horseData)
	{
		horseData_ = horseData;

		// Recording the reliance here keeps Update from calling setTgtParam on the very next frame
		// for a value that resetParam has already shown.
		prevReliance_ = horseData.mReliance;
		uint param = (uint)OwnerRankExpTable.GetRelianceMax(GameContext.instance.mUserData);
		confidences_.resetParam(horseData.mReliance, param);
		comment_.Text = String.Empty;

		StatusStringSetter setter = GameStatic.instance.statusStringSetter_;
		// The setter is shared, so its target labels must be assigned right before set(horseData)
		// fills them.
		setter[StatusStringSetter.Type.Name] = name_;
		setter[StatusStringSetter.Type.Sex] = sex_;
		setter[StatusStringSetter.Type.FurSimple] = color_;
		setter[StatusStringSetter.Type.Career] = career_;
		setter[StatusStringSetter.Type.Prize] = prize_;
		setter[StatusStringSetter.Type.GroundType] = aptitude_;
		setter.set(horseData);
		
		
		setLegType(horseData.mLegType);
		// Horse power is drawn at a fixed local position and scale relative to this menu.
		StatusStringSetter.setHorsePower( horsePower_, level_, horseData, transform, new Vector3(259f,-296f,-1), new Vector3(0.95f, 0.75f, 1));
	}

	public void setLegType(int type)
	{
		foreach (GameObject item in legTypes_)
		{
			Vector3 pos = item.transform.localPosition;
			pos.z = HideOffset;
			item.transform.localPosition = pos;
		}

		// A type past the end falls back to the last symbol; for example, with three symbols, type
		// 7 shows symbol 2.
		if (type >= legTypes_.Length)
		{
			type = legTypes_.Length - 1;
		}

		GameObject legType = legTypes_[type];
		Vector3 symbol = legType.transform.localPosition;
		symbol.z = ShowOffset;
		legType.transform.localPosition = symbol;
	}

	public void writeLine(string str)
	{
		comment_.Text = str;
	}

	public void showReturnButton(bool show)
	{
		returnButton_.gameObject.SetActive(show);
	}

	public void showOKButton(bool show)
	{
		nextButton_.gameObject.SetActive(show);
	}
}
