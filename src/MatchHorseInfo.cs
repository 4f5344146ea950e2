/*
 * Fills one horse card in a match selection list from a HorseData: coat and face textures, name
 * and status texts, horse power, six ability bars, confidence, potential shoes, card variant and
 * bonus marks. The owner calls set to supply the data, click sound and handler, and may set
 * entry_flag, locked_flag, Regulation_flag and ManualEntryFlag first. Start then builds the card
 * from that state, so set must run before Start. init_vsData rebuilds the same card for vs data,
 * working out the lock and regulation flags itself. Update fades the confidence animation that
 * setConfidence creates at maximum reliance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using _NetTask;

public class MatchHorseInfo : MonoBehaviour
{
	public HorseData horseData_;
	public SimpleSprite spriteBase_;
	public SimpleSprite spriteMark_;
	public SimpleSprite spriteConfidence_;
	public SpriteText horsePower_;
	public UIAutoSprite rankBar_;
	public SpriteText nameText_;
	public SpriteText confText_;
	public SpriteText groundText_;
	public SpriteText legTypeText_;
	public SpriteText careerText_;
	public SpriteText matchRunText_;
	public UIAutoSprite[] abilityBars_;
	public GameObject[] speedShoes_;
	public GameObject[] staminaShoes_;
	public GameObject[] sharpShoes_;
	public GameObject[] gutShoes_;
	public Texture2D texConfidence0_;
	public Texture2D texConfidence2_;
	public UIAutoSpriteAnim back_;
	public UIButton button_;
	public GameObject confidenceAnimPrefab_;
	public GameObject femaleLinePrefab_;
	/// <summary>
	/// When true, Start and init_vsData leave back2 alone, and setConfidence uses the VS
	/// sprite-size call.
	/// </summary>
	public bool ManualEntryFlag;
	/// <summary>
	/// Shown through back2 by Start and init_vsData when ManualEntryFlag is false.
	/// </summary>
	public bool entry_flag;
	public bool entry_setflag;
	/// <summary>
	/// Drives lockHorseObj; init_vsData sets it to true when the horse is in the vs data locked
	/// list.
	/// </summary>
	public bool locked_flag;
	/// <summary>
	/// Drives RegulationBack and PowLowerLimit; init_vsData derives it from the horse level and the
	/// vs data lower limit.
	/// </summary>
	public bool Regulation_flag;
	public GameObject back2;
	public GameObject lockHorseObj;
	public GameObject RegulationBack;
	public GameObject PowLowerLimit;
	public GameObject specialCardHorse_;
	public GameObject nomalCardHorse_;
	public GameObject hallOfFameCardHorse_;
	public GameObject arousal_;
	public SpriteText arousalText_;
	public GameObject arousalmark1;
	public GameObject arousalmark2;
	public GameObject arousalmarkBomb;
	/// <summary>
	/// Exists only while reliance is at its cap: setConfidence creates it there and destroys it
	/// below the cap, and Update fades it while it exists.
	/// </summary>
	private SimpleSprite confidenceAnim_;
	/// <summary>
	/// Alpha for confidenceAnim_, counted down from 1 by Update and wrapped back up each second.
	/// </summary>
	private float confidenceAnimTime_;
	public Texture2D arousal_lv0;
	public Texture2D arousal_lv1;
	public Texture2D arousal_lv2;
	public Texture2D arousal_lv3;
	/// <summary>
	/// Indexed by mLimitLv; if empty when the card is built, it is filled with the four arousal_lv
	/// textures as indices 0 to 3.
	/// </summary>
	public List<Texture2D> arousal_textures;
	
	/// <summary>
	/// Stores the horse and wires the button; nothing is drawn until Start or init_vsData runs.
	/// </summary>
	public void set(HorseData horseData, AudioSource ok, EZValueChangedDelegate onClick)
	{
		this.horseData_ = horseData;
		this.button_.soundOnClick = ok;
		this.button_.SetValueChangedDelegate(onClick);
	}
	
	private void Start()
	{
		Texture2D baseTexture = IconTextureLoader.loadHorseBase(this.horseData_.mFurColor);
		Texture2D markTexture = IconTextureLoader.loadHorseMark(this.horseData_.mFaceMarking);
		ObjectUtil.setTextureToSprite(this.spriteBase_, baseTexture);
		ObjectUtil.setTextureToSprite(this.spriteMark_, markTexture);
		// back2 follows entry_flag only when the selection is not manual; with ManualEntryFlag
		// set, the caller controls it, for example through changeBg.
		if (this.back2 != null)
		{
			if (!this.ManualEntryFlag)
			{
				this.back2.SetActive(this.entry_flag);
			}
		}
		if (this.lockHorseObj != null)
		{
			this.lockHorseObj.SetActive(this.locked_flag);
		}
		if (this.RegulationBack != null)
		{
			this.RegulationBack.SetActive(this.Regulation_flag);
		}
		if (this.PowLowerLimit != null)
		{
			this.PowLowerLimit.SetActive(this.Regulation_flag);
		}
		// Any sex type other than 1 gets the female line overlay, parented under back_ at
		// HorseButtonUI2.FemaleLinePos.
		if (this.horseData_.mSexType != 1)
		{
			GameObject femaleLine = UnityEngine.Object.Instantiate<GameObject>(this.femaleLinePrefab_);
			femaleLine.transform.parent = this.back_.transform;
			femaleLine.transform.localPosition = HorseButtonUI2.FemaleLinePos;
		}
		// The normal card is the default; the special card replaces it when checkSpecialHorse
		// accepts mItemHorseID.
		this.nomalCardHorse_.SetActive(true);
		if (this.horseData_.IsGatchaRaceHorse())
		{
			this.back_.GetComponent<UIAutoSpriteAnim>().PlayAnim(1);
		}
		if (DOCMParam.checkSpecialHorse(this.horseData_.mItemHorseID))
		{
			if (this.specialCardHorse_ != null)
			{
				this.specialCardHorse_.SetActive(true);
			}
			this.nomalCardHorse_.SetActive(false);
		}
		else if (this.specialCardHorse_ != null)
		{
			this.specialCardHorse_.SetActive(false);
		}
		// The texture list must be ready before the bonus marks below index it.
		if (this.arousal_textures == null || this.arousal_textures.Count == 0)
		{
			this.arousal_textures = new List<Texture2D>
			{
				this.arousal_lv0,
				this.arousal_lv1,
				this.arousal_lv2,
				this.arousal_lv3
			};
		}
		// The card variant is settled from a known state: normal on, special and hall of fame off.
		// Each variant that applies then hides the normal card.
		this.nomalCardHorse_.SetActive(true);
		if (this.specialCardHorse_ != null)
		{
			this.specialCardHorse_.SetActive(false);
		}
		if (this.hallOfFameCardHorse_ != null)
		{
			this.hallOfFameCardHorse_.SetActive(false);
		}
		if (DOCMParam.checkSpecialHorse(this.horseData_.mItemHorseID))
		{
			if (this.specialCardHorse_ != null)
			{
				this.specialCardHorse_.SetActive(true);
				this.nomalCardHorse_.SetActive(false);
			}
		}
		else if (this.specialCardHorse_ != null)
		{
			this.specialCardHorse_.SetActive(false);
		}
		// Hall of fame needs all four conditions. For example, a gacha race horse with
		// mEvoFuncFlag 2, mEvoHeredityFlag 1 and mEvoBreedingLimit 1 qualifies, while
		// mEvoBreedingLimit 0 keeps the normal or special card.
		if (this.horseData_.IsGatchaRaceHorse() && this.horseData_.mEvoFuncFlag > 0 && this.horseData_.mEvoHeredityFlag == 1 && this.horseData_.mEvoBreedingLimit == 1)
		{
			if (this.hallOfFameCardHorse_ != null)
			{
				this.hallOfFameCardHorse_.SetActive(true);
			}
			this.nomalCardHorse_.SetActive(false);
		}
		else if (this.hallOfFameCardHorse_ != null)
		{
			this.hallOfFameCardHorse_.SetActive(false);
		}
		// Counts how many of the four evo bonuses are set; for example, At and Medal set give 2.
		int evoBonusCount = Convert.ToInt32(this.horseData_.mEvoBonusAt) + Convert.ToInt32(this.horseData_.mEvoBonusCp) + Convert.ToInt32(this.horseData_.mEvoBonusMedal) + Convert.ToInt32(this.horseData_.mEvoBonusNiboshi);
		// Bomb takes precedence over the count and shows only the bomb mark. Otherwise a count of
		// 2 or more shows both marks, 1 shows arousalmark1 only, and 0 hides the marks and
		// arousal_.
		if (this.horseData_.mEvoBonusBomb == 1)
		{
			if (this.arousalmarkBomb != null)
			{
				this.arousalmarkBomb.SetActive(true);
			}
			if (this.arousalmark1 != null)
			{
				this.arousalmark1.SetActive(false);
			}
			if (this.arousalmark2 != null)
			{
				this.arousalmark2.SetActive(false);
			}
			if (this.arousal_ != null)
			{
				this.arousal_.SetActive(true);
				// mLimitLv must be a valid index into arousal_textures, which is 0 to 3 with the
				// default list.
				this.arousal_.GetComponent<Renderer>().material.mainTexture = this.arousal_textures[(int)this.horseData_.mLimitLv];
			}
		}
		else if (evoBonusCount > 1)
		{
			if (this.arousalmarkBomb != null)
			{
				this.arousalmarkBomb.SetActive(false);
			}
			if (this.arousalmark1 != null)
			{
				this.arousalmark1.SetActive(true);
			}
			if (this.arousalmark2 != null)
			{
				this.arousalmark2.SetActive(true);
			}
			if (this.arousal_ != null)
			{
				this.arousal_.SetActive(true);
				this.arousal_.GetComponent<Renderer>().material.mainTexture = this.arousal_textures[(int)this.horseData_.mLimitLv];
			}
		}
		else if (evoBonusCount > 0)
		{
			if (this.arousalmarkBomb != null)
			{
				this.arousalmarkBomb.SetActive(false);
			}
			if (this.arousalmark1 != null)
			{
				this.arousalmark1.SetActive(true);
			}
			if (this.arousalmark2 != null)
			{
				this.arousalmark2.SetActive(false);
			}
			if (this.arousal_ != null)
			{
				this.arousal_.SetActive(true);
				this.arousal_.GetComponent<Renderer>().material.mainTexture = this.arousal_textures[(int)this.horseData_.mLimitLv];
			}
		}
		else
		{
			if (this.arousalmarkBomb != null)
			{
				this.arousalmarkBomb.SetActive(false);
			}
			if (this.arousalmark1 != null)
			{
				this.arousalmark1.SetActive(false);
			}
			if (this.arousalmark2 != null)
			{
				this.arousalmark2.SetActive(false);
			}
			if (this.arousal_ != null)
			{
				this.arousal_.SetActive(false);
			}
		}
		// The shared StatusStringSetter is pointed at this card's text fields before set writes
		// the horse's strings into them, so these assignments must come before set.
		StatusStringSetter statusStringSetter_ = GameStatic.instance.statusStringSetter_;
		statusStringSetter_[StatusStringSetter.Type.Name] = this.nameText_;
		statusStringSetter_[StatusStringSetter.Type.GroundTypeShort] = this.groundText_;
		statusStringSetter_[StatusStringSetter.Type.LegTypeShort] = this.legTypeText_;
		statusStringSetter_[StatusStringSetter.Type.RaceCount] = this.careerText_;
		statusStringSetter_.set(this.horseData_);
		if (this.matchRunText_ != null)
		{
			// For example, mSpRaceCount 3 shows 17; a count above 20 shows a negative number.
			this.matchRunText_.Text = (20 - (int)this.horseData_.mSpRaceCount).ToString();
		}
		StatusStringSetter.setHorsePower(this.horsePower_, this.rankBar_, this.horseData_, base.transform, new Vector3(-48.77003f, -56.63879f, -0.7f), new Vector3(0.6f, 0.6f, 1f));
		// Each bar gets its stat multiplied by DOCMParam.InvMaxAbility. abilityBars_ needs at
		// least six entries, in the order start, corner, box, compe, tenac, agility.
		this.abilityBars_[0].TruncateRight(DOCMParam.InvMaxAbility * (float)this.horseData_.mStart);
		this.abilityBars_[1].TruncateRight(DOCMParam.InvMaxAbility * (float)this.horseData_.mCorner);
		this.abilityBars_[2].TruncateRight(DOCMParam.InvMaxAbility * (float)this.horseData_.mBox);
		this.abilityBars_[3].TruncateRight(DOCMParam.InvMaxAbility * (float)this.horseData_.mCompe);
		this.abilityBars_[4].TruncateRight(DOCMParam.InvMaxAbility * (float)this.horseData_.mTenac);
		this.abilityBars_[5].TruncateRight(DOCMParam.InvMaxAbility * (float)this.horseData_.mAgility);
		// Restarting the fade at 1 makes a freshly created confidence animation begin fully
		// opaque.
		this.setConfidence();
		this.confidenceAnimTime_ = 1f;
		// Potential indices 0 to 3 match the speed, stamina, sharpness and guts shoe sets and
		// boost kinds.
		bool isSpeedBoosted = DOCMParam.IsPotentialBoosted(this.horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SPEED);
		bool isStaminaBoosted = DOCMParam.IsPotentialBoosted(this.horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_STAMINA);
		bool isSharpnessBoosted = DOCMParam.IsPotentialBoosted(this.horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SHARPNESS);
		bool isGutsBoosted = DOCMParam.IsPotentialBoosted(this.horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_GUTS);
		HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(this.horseData_, 0), this.speedShoes_, isSpeedBoosted, DOCMParam.GetPotentialval(this.horseData_, 0));
		HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(this.horseData_, 1), this.staminaShoes_, isStaminaBoosted, DOCMParam.GetPotentialval(this.horseData_, 1));
		HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(this.horseData_, 2), this.sharpShoes_, isSharpnessBoosted, DOCMParam.GetPotentialval(this.horseData_, 2));
		HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(this.horseData_, 3), this.gutShoes_, isGutsBoosted, DOCMParam.GetPotentialval(this.horseData_, 3));
	}
	
	/// <summary>
	/// Rebuilds the card for vs data and can run again on a card already shown. It therefore hides
	/// matchRunText_, plays back animation 0 or 1 explicitly and adds or removes the female line as
	/// needed.
	/// </summary>
	public void init_vsData()
	{
		Texture2D baseTexture = IconTextureLoader.loadHorseBase(this.horseData_.mFurColor);
		Texture2D markTexture = IconTextureLoader.loadHorseMark(this.horseData_.mFaceMarking);
		if (this.matchRunText_ != null)
		{
			if (this.matchRunText_.gameObject.activeSelf)
			{
				this.matchRunText_.gameObject.SetActive(false);
			}
		}
		ObjectUtil.setTextureToSprite(this.spriteBase_, baseTexture);
		ObjectUtil.setTextureToSprite(this.spriteMark_, markTexture);
		// locked_flag becomes true when mUniqueID matches any mHorseID in the locked list; with no
		// match it keeps its current value.
		if (GameStatic.instance.vsDataParam.MLockedHorseIDList.Count != 0)
		{
			for (int i = 0; i < GameStatic.instance.vsDataParam.MLockedHorseIDList.Count; i++)
			{
				if (this.horseData_.mUniqueID == GameStatic.instance.vsDataParam.MLockedHorseIDList[i].mHorseID)
				{
					this.locked_flag = true;
				}
			}
		}
		if (this.RegulationBack != null)
		{
			// For example, level 3 against a lower limit of 5 flags the horse, shows
			// RegulationBack and points the button's delegate at onclickRockHorse. Level 5 or more
			// clears the flag.
			int horseLevel = DOCMParam.getHorseLevel(this.horseData_);
			if (horseLevel < (int)GameStatic.instance.vsDataParam.mDatamatchSetting.mHorsePowLowerLimit)
			{
				this.Regulation_flag = true;
				this.RegulationBack.SetActive(this.Regulation_flag);
				if (this.Regulation_flag)
				{
					this.button_.SetValueChangedDelegate(new EZValueChangedDelegate(this.onclickRockHorse));
				}
			}
			else
			{
				this.Regulation_flag = false;
			}
		}
		if (this.arousal_textures == null || this.arousal_textures.Count == 0)
		{
			this.arousal_textures = new List<Texture2D>
			{
				this.arousal_lv0,
				this.arousal_lv1,
				this.arousal_lv2,
				this.arousal_lv3
			};
		}
		if (this.back2 != null)
		{
			if (!this.ManualEntryFlag)
			{
				this.back2.SetActive(this.entry_flag);
			}
		}
		// PowLowerLimit shows the texture stored in NumTexture under the limit value converted to
		// double; with no textures loaded it is hidden.
		if (this.RegulationBack != null)
		{
			if (this.Regulation_flag)
			{
				if (GameStatic.instance.vsDataParam.NumTexture.Count != 0)
				{
					this.PowLowerLimit.SetActive(true);
					this.PowLowerLimit.GetComponent<Renderer>().material.mainTexture = GameStatic.instance.vsDataParam.NumTexture[(double)GameStatic.instance.vsDataParam.mDatamatchSetting.mHorsePowLowerLimit];
				}
				else
				{
					this.PowLowerLimit.SetActive(false);
				}
			}
		}
		// A locked horse also has its button delegate pointed at onclickRockHorse, replacing the
		// handler given to set.
		if (this.lockHorseObj != null)
		{
			this.lockHorseObj.SetActive(this.locked_flag);
			if (this.locked_flag)
			{
				this.button_.SetValueChangedDelegate(new EZValueChangedDelegate(this.onclickRockHorse));
			}
		}
		if (this.horseData_.mSexType != 1)
		{
			// The name search relies on Unity naming an instance after its prefab plus "(Clone)".
			// This keeps a rebuilt card from getting a second overlay.
			if (this.back_.transform.FindChild("HorseFemaleLinePrefab(Clone)") == null)
			{
				GameObject femaleLine = UnityEngine.Object.Instantiate<GameObject>(this.femaleLinePrefab_);
				femaleLine.transform.parent = this.back_.transform;
				femaleLine.transform.localPosition = HorseButtonUI2.FemaleLinePos;
			}
		}
		else
		{
			// Destroy takes effect at the end of the frame, so removing the overlay while
			// iterating back_'s children does not disturb the loop.
			foreach (object obj in this.back_.transform)
			{
				Transform child = (Transform)obj;
				if (child.gameObject.name == "HorseFemaleLinePrefab(Clone)")
				{
					UnityEngine.Object.Destroy(this.back_.transform.FindChild("HorseFemaleLinePrefab(Clone)").gameObject);
				}
			}
		}
		// A non-gacha horse explicitly gets animation 0, so a card rebuilt from a gacha horse does
		// not keep animation 1.
		if (this.horseData_.IsGatchaRaceHorse())
		{
			this.back_.GetComponent<UIAutoSpriteAnim>().PlayAnim(1);
		}
		else
		{
			this.back_.GetComponent<UIAutoSpriteAnim>().PlayAnim(0);
		}
		// The normal card is on by default, and hall of fame applies only to gacha race horses.
		// The special check runs last, so a special horse always ends with the normal card hidden.
		this.nomalCardHorse_.SetActive(true);
		if (this.horseData_.IsGatchaRaceHorse())
		{
			this.back_.GetComponent<UIAutoSpriteAnim>().PlayAnim(1);
			if (this.horseData_.mEvoFuncFlag > 0 && this.horseData_.mEvoHeredityFlag == 1 && this.horseData_.mEvoBreedingLimit == 1)
			{
				if (this.hallOfFameCardHorse_ != null)
				{
					this.hallOfFameCardHorse_.SetActive(true);
				}
				this.nomalCardHorse_.SetActive(false);
			}
			else if (this.hallOfFameCardHorse_ != null)
			{
				this.hallOfFameCardHorse_.SetActive(false);
			}
		}
		if (DOCMParam.checkSpecialHorse(this.horseData_.mItemHorseID))
		{
			if (this.specialCardHorse_ != null)
			{
				this.specialCardHorse_.SetActive(true);
			}
			this.nomalCardHorse_.SetActive(false);
		}
		else if (this.specialCardHorse_ != null)
		{
			this.specialCardHorse_.SetActive(false);
		}
		StatusStringSetter statusStringSetter_ = GameStatic.instance.statusStringSetter_;
		statusStringSetter_[StatusStringSetter.Type.Name] = this.nameText_;
		statusStringSetter_[StatusStringSetter.Type.GroundTypeShort] = this.groundText_;
		statusStringSetter_[StatusStringSetter.Type.LegTypeShort] = this.legTypeText_;
		statusStringSetter_[StatusStringSetter.Type.RaceCount] = this.careerText_;
		statusStringSetter_.set(this.horseData_);
		if (this.matchRunText_ != null)
		{
			this.matchRunText_.Text = (20 - (int)this.horseData_.mSpRaceCount).ToString();
		}
		// Vs data uses setHorsePowerVsData with the same position and scale that Start passes to
		// setHorsePower.
		StatusStringSetter.setHorsePowerVsData(this.horsePower_, this.rankBar_, this.horseData_, base.transform, new Vector3(-48.77003f, -56.63879f, -0.7f), new Vector3(0.6f, 0.6f, 1f));
		this.abilityBars_[0].TruncateRight(DOCMParam.InvMaxAbility * (float)this.horseData_.mStart);
		this.abilityBars_[1].TruncateRight(DOCMParam.InvMaxAbility * (float)this.horseData_.mCorner);
		this.abilityBars_[2].TruncateRight(DOCMParam.InvMaxAbility * (float)this.horseData_.mBox);
		this.abilityBars_[3].TruncateRight(DOCMParam.InvMaxAbility * (float)this.horseData_.mCompe);
		this.abilityBars_[4].TruncateRight(DOCMParam.InvMaxAbility * (float)this.horseData_.mTenac);
		this.abilityBars_[5].TruncateRight(DOCMParam.InvMaxAbility * (float)this.horseData_.mAgility);
		this.setConfidence();
		this.confidenceAnimTime_ = 1f;
		bool isSpeedBoosted = DOCMParam.IsPotentialBoosted(this.horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SPEED);
		bool isStaminaBoosted = DOCMParam.IsPotentialBoosted(this.horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_STAMINA);
		bool isSharpnessBoosted = DOCMParam.IsPotentialBoosted(this.horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SHARPNESS);
		bool isGutsBoosted = DOCMParam.IsPotentialBoosted(this.horseData_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_GUTS);
		HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(this.horseData_, 0), this.speedShoes_, isSpeedBoosted, DOCMParam.GetPotentialval(this.horseData_, 0));
		HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(this.horseData_, 1), this.staminaShoes_, isStaminaBoosted, DOCMParam.GetPotentialval(this.horseData_, 1));
		HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(this.horseData_, 2), this.sharpShoes_, isSharpnessBoosted, DOCMParam.GetPotentialval(this.horseData_, 2));
		HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(this.horseData_, 3), this.gutShoes_, isGutsBoosted, DOCMParam.GetPotentialval(this.horseData_, 3));
	}
	
	private void onclickRockHorse(IUIObject obj)
	{
	}
	
	/// <summary>
	/// Shows mReliance in half steps as a one-decimal number, capped at the owner's maximum, and
	/// picks the confidence texture. At the cap it also creates the fading animation; below the cap
	/// it removes any existing one.
	/// </summary>
	private void setConfidence()
	{
		// The low bit stands for a half; for example, mReliance 7 gives whole 3 and tenths 5,
		// shown as "3.5".
		int relianceWhole = (int)this.horseData_.mReliance >> 1;
		int relianceTenths = ((int)this.horseData_.mReliance & 1) * 5;
		int relianceMax = OwnerRankExpTable.GetRelianceMax(GameContext.instance.mUserData);
		int relianceMaxWhole = relianceMax >> 1;
		// With a relianceMax of 10 the cap is 5, so mReliance 11 (whole 5) shows "5.0". An odd
		// maximum loses its half: with relianceMax 9, mReliance 8 or 9 shows "4.0".
		if (relianceWhole >= relianceMaxWhole)
		{
			relianceWhole = relianceMaxWhole;
			relianceTenths = 0;
		}
		// TempStrBuilder is shared, so it is cleared before use.
		GameStatic.TempStrBuilder.Length = 0;
		GameStatic.TempStrBuilder.AppendFormat("{0}.{1}", relianceWhole, relianceTenths);
		this.confText_.Text = GameStatic.TempStrBuilder.ToString();
		if (relianceWhole >= relianceMaxWhole)
		{
			ObjectUtil.setTextureWidthSpriteSize(this.spriteConfidence_, this.texConfidence2_);
			if (this.confidenceAnim_ == null)
			{
				// The animation is created once and placed 0.1 lower on z than the confidence
				// sprite. Registering it needs a UIListItemContainer on this object.
				GameObject confidenceAnimObj = UnityEngine.Object.Instantiate<GameObject>(this.confidenceAnimPrefab_);
				confidenceAnimObj.transform.parent = base.transform;
				Vector3 localPosition = this.spriteConfidence_.transform.localPosition;
				localPosition.z -= 0.1f;
				confidenceAnimObj.transform.localPosition = localPosition;
				this.confidenceAnim_ = confidenceAnimObj.GetComponent<SimpleSprite>();
				base.GetComponent<UIListItemContainer>().AddChild(confidenceAnimObj);
			}
			return;
		}
		// Below the cap, any existing animation is removed from the container before it is
		// destroyed.
		if (this.confidenceAnim_ != null)
		{
			base.GetComponent<UIListItemContainer>().RemoveChild(this.confidenceAnim_.gameObject);
			UnityEngine.Object.Destroy(this.confidenceAnim_.gameObject);
			this.confidenceAnim_ = null;
		}
		// A whole part above zero uses texConfidence2_ and zero uses texConfidence0_;
		// ManualEntryFlag selects the VS sizing call.
		if (relianceWhole > 0)
		{
			if (this.ManualEntryFlag)
			{
				ObjectUtil.setTextureWidthSpriteSizeVS(this.spriteConfidence_, this.texConfidence2_);
			}
			else
			{
				ObjectUtil.setTextureWidthSpriteSize(this.spriteConfidence_, this.texConfidence2_);
			}
		}
		else if (this.ManualEntryFlag)
		{
			ObjectUtil.setTextureWidthSpriteSizeVS(this.spriteConfidence_, this.texConfidence0_);
		}
		else
		{
			ObjectUtil.setTextureWidthSpriteSize(this.spriteConfidence_, this.texConfidence0_);
		}
	}
	
	/// <summary>
	/// Sets back2 directly, whatever entry_flag is; Start and init_vsData overwrite it from
	/// entry_flag unless ManualEntryFlag is set.
	/// </summary>
	public void changeBg(bool change)
	{
		if (this.back2 != null)
		{
			this.back2.SetActive(change);
		}
	}
	
	/// <summary>
	/// Sawtooth fade: alpha drops by the elapsed time and wraps up by 1 below zero. For example,
	/// 0.02 minus a 0.05 s frame gives -0.03, which becomes 0.97.
	/// </summary>
	private void Update()
	{
		if (null != this.confidenceAnim_)
		{
			this.confidenceAnim_.SetColor(new Color(1f, 1f, 1f, this.confidenceAnimTime_));
			this.confidenceAnimTime_ -= Time.deltaTime;
			if (this.confidenceAnimTime_ < 0f)
			{
				this.confidenceAnimTime_ += 1f;
			}
		}
	}
}
