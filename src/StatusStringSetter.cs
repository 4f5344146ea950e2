/*
 * Fills UI text labels with formatted status text for one horse. Callers register labels per
 * `Type` slot through the indexer and then call `set(horse)`. `set` stores the horse, refreshes
 * the `StatusString` helper, runs the formatter bound to each registered slot, then clears every
 * registration. The private formatters share one `StringBuilder` for digit conversion and pattern
 * lists. Separate static `setHorsePower` helpers show a horse's power level either as text or as a
 * rarity prefab loaded from `Resources`, optionally driving a progress bar.
 */
using UnityEngine;
using System;
using System.Text;

public class StatusStringSetter
{
	/// <summary>
	/// Each value indexes both `strs_` and `delegates_`, and `Num` sizes those arrays. A new entry
	/// must go before `Num` and get a delegate in the constructor, or registering that slot makes
	/// `set` invoke a null delegate.
	/// </summary>
	public enum Type
	{
		Name = 0,			//名前
		Sex,				//性別
		Fur,				//毛色
		FurSimple,			//毛色簡易版
		FurFull,			//毛色完全版
		FurFullWithLabel,	//毛色フルラベル付き
		Father,				//父
		Mother,				//母
		Confidence,			//自信度
		Career,				//経歴
		Prize,				//賞金
		GroundType,			//地面の種類
		LegType,			//脚質
		TurfWin,			//芝レース勝利数
		DirtWin,			//ダートレース勝利数
		ShortWin,			//短距離レース勝利数
		MiddleWin,			//中距離レース勝利数
		LongWin,			//長距離レース勝利数
		BreedCount,			//種付け数
		BreedMax,			//種付け上限
		TrainEffect,		//調教効果
		TrainTime,			//調教時間
		GrowPattern,		//成長型パターンリスト
		PotentialPattern,	//潜在能力型パターンリスト
		RetireLegType,		//抜け後脚質
		RetireLegTypeShort,	//抜け後脚質（短縮版）
		RaceCount,			//出走数
		LegTypeShort,		//脚質短縮版
		GroundTypeShort,	//地面の種類短縮版
		Character,			//性格
		Taste,				//味
		Heredity,			//遺伝タイプ
		LabelLegType,		//脚質ラベル
		LabelRetireLegType,	//抜け後脚質ラベル
		Num,				//番兵
	}

	/// <summary>
	/// Full-width digits indexed by ASCII digit value, e.g. '7' maps to entry 7, '７'.
	/// </summary>
	static readonly char[] ToCapitalTable = { '０', '１', '２', '３', '４', '５', '６', '７', '８', '９' };

	/// <summary>
	/// Allocates the slot arrays and binds each slot to its formatter, so slot order here must
	/// match the enum.
	/// </summary>
	public StatusStringSetter()
	{
		strs_ = new SpriteText[(int)Type.Num];
		delegates_ = new SetStringDelegate[(int)Type.Num];
		statusString_ = new StatusString();
		builder_ = new StringBuilder(64);
		delegates_[(int)Type.Name] = setName;
		delegates_[(int)Type.Sex] = setSex;
		delegates_[(int)Type.Fur] = setFur;
		delegates_[(int)Type.FurSimple] = setFurSimple;
		delegates_[(int)Type.FurFull] = setFurFull;
		delegates_[(int)Type.FurFullWithLabel] = setFullWithLabel;
		delegates_[(int)Type.Father] = setFather;
		delegates_[(int)Type.Mother] = setMother;
		delegates_[(int)Type.Confidence] = setConfidence;
		delegates_[(int)Type.Career] = setCareer;
		delegates_[(int)Type.Prize] = setPrize;
		delegates_[(int)Type.GroundType] = setGroundType;
		delegates_[(int)Type.LegType] = setLegType;
		delegates_[(int)Type.TurfWin] = setTurfWin;
		delegates_[(int)Type.DirtWin] = setDirtWin;
		delegates_[(int)Type.ShortWin] = setShortWin;
		delegates_[(int)Type.MiddleWin] = setMiddleWin;
		delegates_[(int)Type.LongWin] = setLongWin;
		delegates_[(int)Type.BreedCount] = setBreedCount;
		delegates_[(int)Type.BreedMax] = setBreedMax;
		delegates_[(int)Type.TrainEffect] = setTrainEffect;
		delegates_[(int)Type.TrainTime] = setTrainTime;
		delegates_[(int)Type.GrowPattern] = setGrowPattern;
		delegates_[(int)Type.PotentialPattern] = setPotentialPattern;
		delegates_[(int)Type.RetireLegType] = setRetireLegType;
		delegates_[(int)Type.RetireLegTypeShort] = setRetireLegTypeShort;
		delegates_[(int)Type.RaceCount] = setRaceCount;
		delegates_[(int)Type.LegTypeShort] = setLegTypeShort;
		delegates_[(int)Type.GroundTypeShort] = setGroundTypeShort;
		delegates_[(int)Type.Character] = setCharacter;
		delegates_[(int)Type.Taste] = setTaste;
		delegates_[(int)Type.Heredity] = getHeredityType;
		delegates_[(int)Type.LabelLegType] = setLabelLegType;
		delegates_[(int)Type.LabelRetireLegType] = setLabelRetireLegType;
		reset();
	}

	/// <summary>
	/// Write-only registration that lasts for one `set` call, because `set` clears all slots
	/// afterwards; assigning a slot again replaces the earlier label.
	/// </summary>
	public SpriteText this[Type type]
	{
		set{ strs_[(int)type] = value; }
	}

	/// <summary>
	/// Rewrites `builder_` in place, replacing digit characters with full-width ones and leaving
	/// others alone, so -12 becomes "-１２". The returned string is a new object, so later reuse of
	/// `builder_` does not change it.
	/// </summary>
	string toCapital()
	{
		int digit;
		for (int i = 0; i < builder_.Length; ++i)
		{
			if (char.IsDigit(builder_[i]))
			{
				digit = builder_[i] - '0';
				builder_[i] = ToCapitalTable[digit];
			}
		}

		return builder_.ToString();
	}
	/// <summary>
	/// Each overload clears the shared builder before appending, so any earlier builder content is
	/// discarded.
	/// </summary>
	public string toCapital(int num)
	{
		builder_.Length = 0;
		builder_.Append(num);
		return toCapital();
	}
	
	public string toCapital(uint num)
	{
		builder_.Length = 0;
		builder_.Append(num);
		return toCapital();
	}
	
	public string toCapital(byte num)
	{
		builder_.Length = 0;
		builder_.Append(num);
		return toCapital();
	}

	public string toCapital(string str)
	{
		builder_.Length = 0;
		builder_.Append(str);
		return toCapital();
	}

	/// <summary>
	/// `formatStr` takes minutes as {0} and seconds as {1}. Digits written by the format text
	/// itself are converted too, e.g. "{0}:{1:00}" with 3 and 5 gives "3:05" and then "３:０５".
	/// </summary>
	public string toCapitalTimeFormat(string formatStr, int min, int sec)
	{
		builder_.Length = 0;
		builder_.AppendFormat(formatStr, min, sec);
		return toCapital();
	}

	/// <summary>
	/// Only forgets registered labels; their current text and colour stay as they are.
	/// </summary>
	public void reset()
	{
		for (int i = 0; i < (int)Type.Num; ++i)
		{
			strs_[i] = null;
		}
	}

	/// <summary>
	/// `horse_` and `statusString_` must be updated before the loop, because the formatters read
	/// `horse_` and `setCareer` reads `statusString_`. Unregistered slots are skipped, and the
	/// final reset means each later call needs fresh registrations.
	/// </summary>
	public void set(_NetTask.HorseData horse)
	{
		horse_ = horse;
		statusString_.update(horse);

		for (int i = 0; i < (int)Type.Num; ++i)
		{
			if (strs_[i] != null)
			{
				delegates_[i](strs_[i]);
			}
		}
		reset();
	}

	//--------------------------------------------------------------//

	public static void setHorsePower(SpriteText power, UIProgressBar bar, _NetTask.HorseData horse, Transform trans, Vector3 pos, Vector3 scl)
	{
		// `GetHorsePower01` yields a bar fraction and a glyph. A glyph containing "pow" is used as
		// a prefab name under "Rarity/", instantiated under `trans` with the given local position
		// and scale, and the label is blanked. Any other glyph is shown as text.
		float level;
		string levelGlyph;
		DOCMParam.GetHorsePower01(out level, out levelGlyph, horse);
		Debug.Log("levelGlyph:" + levelGlyph);
		if (levelGlyph.Contains("pow"))
		{
			string buf = "Rarity/" + levelGlyph;
			GameObject res = GameObject.Instantiate(Resources.Load(buf)) as GameObject;
			res.transform.parent = trans;
			res.transform.localPosition = pos;
			res.transform.localScale = scl;
			// Unity's bool conversion skips a missing or destroyed label.
			if (power)
			{
				power.Text = string.Empty;
			}
		}
		
		else if(power)
		{
			power.Text = levelGlyph;
		}
		
		// The bar is updated in both branches.
		bar.Value = level;
	}

	//レアリティ
	
	public static void setHorsePower(SpriteText power, _NetTask.HorseData horse, Transform trans, Vector3 pos, Vector3 scl)
	{
		// Same as the bar overload without a bar. In the prefab branch `power` is written without
		// a check, so callers must pass a label there.
		float level;
		string levelGlyph;
		DOCMParam.GetHorsePower01(out level, out levelGlyph, horse);
		Debug.Log("levelGlyph:" + levelGlyph);
		if (levelGlyph.Contains("pow"))
		{
			string buf = "Rarity/" + levelGlyph;
			GameObject res = GameObject.Instantiate(Resources.Load(buf)) as GameObject;
			res.transform.parent = trans;
			res.transform.localPosition = pos;
			res.transform.localScale = scl;
			power.Text = string.Empty;
		}
		
		else if(power)
		{
			power.Text = levelGlyph;
		}
	}

	public static void setHorsePower(SpriteText power, UIAutoSprite bar, _NetTask.HorseData horse, Transform trans, Vector3 pos, Vector3 scl)
	{
		// The sprite is truncated to the level fraction before the glyph branch. Each
		// prefab-branch call adds another instance under `trans`; earlier ones are not removed
		// here.
		float level;
		string levelGlyph;
		DOCMParam.GetHorsePower01(out level, out levelGlyph, horse);
		bar.TruncateRight(level);

		if (levelGlyph.Contains("pow"))
		{
			string buf = "Rarity/" + levelGlyph;
			GameObject res = GameObject.Instantiate(Resources.Load(buf)) as GameObject;
			res.transform.parent = trans;
			res.transform.localPosition = pos;
			res.transform.localScale = scl;
			power.Text = string.Empty;
		}

		else if(power)
		{
			power.Text = levelGlyph;
		}
	}

	//vsゲーム結果用
	public static void setHorsePowerVsData(SpriteText power, UIAutoSprite bar, _NetTask.HorseData horse, Transform trans, Vector3 pos, Vector3 scl)
	{
		// Built for repeated result screens: existing level clones are removed before a new one is
		// added. Unity names instantiated copies with a "(Clone)" suffix, and the loop builds
		// "pow21" to "pow23".
		float level;
		string levelGlyph;
		DOCMParam.GetHorsePower01(out level, out levelGlyph, horse);
		bar.TruncateRight(level);
		if (levelGlyph.Contains("pow"))
		{
			for (int i = 1; i <= 3; ++i)
			{
				Transform old = trans.FindChild("pow2" + i + "(Clone)");
				if (old != null)
				{
					// `Destroy` is deferred to the end of the frame, so the old child still exists
					// during this call.
					GameObject.Destroy(old.gameObject);
				}
			}
			string buf = "Rarity/" + levelGlyph;
			GameObject res = GameObject.Instantiate(Resources.Load(buf)) as GameObject;
			res.transform.parent = trans;
			res.transform.localPosition = pos;
			res.transform.localScale = scl;
			power.Text = string.Empty;
		}
		
		else
		{
			//vsgame
			Transform transLv1 = trans.FindChild("pow21(Clone)");
			Transform transLv2 = trans.FindChild("pow22(Clone)");
			Transform transLv3 = trans.FindChild("pow23(Clone)");
			
			// The else-if chain removes at most one clone, the first found in the order pow21,
			// pow22, pow23.
			if(transLv1 != null)
			{
				GameObject.Destroy(transLv1.gameObject);
			}
			else if(transLv2 != null)
			{
				GameObject.Destroy(transLv2.gameObject);
			}
			else if(transLv3 != null)
			{
				GameObject.Destroy(transLv3.gameObject);
			}

			if(power)
			{
				power.Text = levelGlyph;
			}
		}
	}


	//--------------------------------------------------------------//

	void setName(SpriteText str)
	{
		str.Text = horse_.mName;
	}

	void setSex(SpriteText str)
	{
		// 1 and 3 use the male colour and 2 the female colour. Any other value is shown exactly as
		// 2.
		byte sexType = horse_.mSexType;
		switch (sexType)
		{
		case 1:
			str.SetColor(GameStatic.TextColorMale);
			str.Text = ("牡馬");
			break;
		case 2:
			str.SetColor(GameStatic.TextColorFemale);
			str.Text = "牝馬";
			break;
		case 3:
			str.SetColor(GameStatic.TextColorMale);
			str.Text = "せん馬";
			break;
		default:
			str.SetColor(GameStatic.TextColorFemale);
			str.Text = "牝馬";
			break;
		}
	}

	void setFur(SpriteText str)
	{
		str.Text = DOCMStringUtil.getFurColorStr((DOCMParam.FURCOLOR_TYPE)horse_.mFurColor);
	}

	void setFurSimple(SpriteText str)
	{
		str.Text = DOCMStringUtil.getFurColorTypeStr((DOCMParam.FURCOLOR_TYPE)horse_.mFurColor);
	}

	/// <summary>
	/// The type string is always shown; colour values above 13 also append the detailed colour name
	/// after a space.
	/// </summary>
	void setFurFull(SpriteText str)
	{
		str.Text = DOCMStringUtil.getFurColorTypeStr((DOCMParam.FURCOLOR_TYPE)horse_.mFurColor);
		if (horse_.mFurColor > 13) {
			str.Text += " " + DOCMStringUtil.getFurColorStr((DOCMParam.FURCOLOR_TYPE)horse_.mFurColor);
		}
	}

	/// <summary>
	/// Same rule as `setFurFull`, with a label prefix.
	/// </summary>
	void setFullWithLabel(SpriteText str)
	{
		str.Text = "毛色 " + DOCMStringUtil.getFurColorTypeStr((DOCMParam.FURCOLOR_TYPE)horse_.mFurColor);
		if (horse_.mFurColor > 13) {
			str.Text += " " + DOCMStringUtil.getFurColorStr((DOCMParam.FURCOLOR_TYPE)horse_.mFurColor);
		}
	}

	void setFather(SpriteText str)
	{
		str.Text = horse_.mSireName;
	}

	void setMother(SpriteText str)
	{
		str.Text = horse_.mDamName;
	}

	/// <summary>
	/// Reliance is stored in half steps: r is the value halved and l is 5 if odd, so 7 shows "3.5".
	/// The cap is 32 during a replay (nonzero replay ID), otherwise the owner-rank value, then
	/// halved. Once r reaches the cap it shows the cap with ".0", e.g. cap 32 and reliance 33 give
	/// "16.0".
	/// </summary>
	void setConfidence(SpriteText str)
	{
		int r = horse_.mReliance >> 1;
		int l = (horse_.mReliance & 0x1) * 5;
		
		GameContext ctx = GameContext.instance;
		int relianceMax = ((ctx.mRaceReplayDataID != 0) ? 32 : OwnerRankExpTable.GetRelianceMax(ctx.mUserData)) >> 1;
		if (r >= relianceMax)
		{
			r = relianceMax;
			l = 0;
		}

		string buf = r + "." + l;
		str.Text = buf;
	}

	void setCareer(SpriteText str)
	{
		str.Text = statusString_.Format();
	}

	void setPrize(SpriteText str)
	{
		str.Text = DOCMStringUtil.getEarningStr(horse_.mEarnings, true, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE);
	}

	/// <summary>
	/// Colour is changed only for dirt and turf. Wood and unlisted values keep the label's previous
	/// colour, while the text is set in every case.
	/// </summary>
	void setGroundType(SpriteText str)
	{
		switch (horse_.mGroundType)
		{
		case (byte)DOCMParam.GROUND_TYPE.GROUND_TYPE_WOOD:
			break;
			
		case (byte)DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT:
			str.SetColor(GameStatic.TextColorDirt);
			break;

		case (byte)DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF:
			str.SetColor(GameStatic.TextColorGlass);
			break;
		}

		str.Text = DOCMStringUtil.getGroundTypeStr((DOCMParam.GROUND_TYPE)horse_.mGroundType, 0);
	}

	void setLegType(SpriteText str)
	{
		str.Text = DOCMStringUtil.getLegTypeStr((DOCMParam.LEG_TYPE)horse_.mLegType);
		str.SetColor(getLegTypeColor((DOCMParam.LEG_TYPE)horse_.mLegType));
	}

	void setTurfWin(SpriteText str)
	{
		// Win counts use full-width digits, unlike `setBreedCount`, which uses plain `ToString`.
		str.Text = toCapital(horse_.mTurfWinCount);
	}

	void setDirtWin(SpriteText str)
	{
		str.Text = toCapital(horse_.mDirtWinCount);
	}

	void setShortWin(SpriteText str)
	{
		str.Text = toCapital(horse_.mShortWinCount);
	}

	void setMiddleWin(SpriteText str)
	{
		str.Text = toCapital(horse_.mMiddleWinCount);
	}

	void setLongWin(SpriteText str)
	{
		str.Text = toCapital(horse_.mLongWinCount);
	}
	
	void setBreedCount(SpriteText str)
	{
		str.Text = horse_.mBreedCount.ToString();
	}

	void setBreedMax(SpriteText str)
	{
		int breedingMax;
		int frac;
		// Only the integer maximum is shown; `frac` is ignored.
		BreedingParam.GetBreedingMax(out breedingMax, out frac, horse_.mBreedPoint);
		str.Text = breedingMax.ToString();
	}

	void setTrainEffect(SpriteText str)
	{
		// `mItemRarity` is 1-based. The clamp maps 0 or less to the first string and values past
		// the end to the last.
		int index = Mathf.Clamp(horse_.mItemRarity - 1, 0, InfoTrainItemHorse.EffectString.Length - 1);
		str.Text = InfoTrainItemHorse.EffectString[index];
	}

	void setTrainTime(SpriteText str)
	{
		// `mTrainingEffTime` is taken as a number of seconds.
		TimeSpan span = TimeSpan.FromSeconds((double)(horse_.mTrainingEffTime));
		str.Text = DOCMStringUtil.getTrainTimeSpanString(span);
	}

	void setGrowPattern(SpriteText str)
	{
		builder_.Length = 0;
		// i runs 0 to 5, giving six lines. `AppendLine` ends each with a newline, including the
		// last.
		for (int i = 0; i <= 5; ++i)
		{
			DOCMParam.PATTERN_TYPE pattern = DOCMParam.GetHorseGrowPatternMark(horse_, i);
			builder_.AppendLine(GrowPatternMark[(int)pattern]);
		}
		str.Text = builder_.ToString();
	}

	void setPotentialPattern(SpriteText str)
	{
		builder_.Length = 0;
		// Four lines, each ending in a newline.
		for (int i = 0; i < 4; ++i)
		{
			DOCMParam.PATTERN_TYPE pattern = DOCMParam.GetPotentialPatternMark(horse_, i);
			builder_.AppendLine(PotentialPatternMark[(int)pattern]);
		}
		str.Text = builder_.ToString();
	}

	/// <summary>
	/// Indexed by the `PATTERN_TYPE` value, so `GetHorseGrowPatternMark` must return below 12, e.g.
	/// 10 gives "A". The potential table holds 8 marks, so its value 2 gives "3".
	/// </summary>
	static readonly string[] GrowPatternMark = {
		"0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "A", "B"
	};
	static readonly string[] PotentialPatternMark = {
		"0", "1", "3", "4", "6", "7", "9", "A"
	};

	/// <summary>
	/// Indexed by `getType`: 0 balance, 1 stamina, 2 speed.
	/// </summary>
	static readonly string[] RetireLegTypeString = {
		"バランス",
		"スタミナ",
		"スピード",
	};
	public static readonly string[] RetireLegTypeShortString = {
		"バラ",
		"スタ",
		"スピ"
	};

	public static int getType(_NetTask.HorseData horse)
	{
		//スピードとスタミナがx%違うか否か
		int type = 0;
		// Compares the speed-stamina gap with 10% of their sum. Speed 600 and stamina 500 give gap
		// 100 against 110, so 0. Speed 700 and stamina 500 give 200 against 120, so 2. A gap equal
		// to the limit still counts as balance.
		float dis = (horse.mSpeed > horse.mStamina ? (horse.mSpeed - horse.mStamina) : (horse.mStamina - horse.mSpeed));
		float fDest = (horse.mSpeed + horse.mStamina) * 0.1f;
		if (dis > fDest)
		{
			if (horse.mSpeed > horse.mStamina)
			{
				type = 2;
			}
			else
			{
				type = 1;
			}
		}
		return type;
	}

	public static Color getTypeColor(int type)
	{
		// Any type other than 0 or 1 gets the speed colour.
		switch (type)
		{
		case 0:
			return GameStatic.TextColorTypeBalance;
		case 1:
			return GameStatic.TextColorTypeStamina;
		default:
			return GameStatic.TextColorTypeSpeed;
		}
	}


	public void setRetireLegType(SpriteText str)
	{
		int type = getType(horse_);
		str.Text = RetireLegTypeString[type];
		str.SetColor(getTypeColor(type));
	}
	
	void setRetireLegTypeShort(SpriteText str)
	{
		int type = getType(horse_);
		str.Text = RetireLegTypeShortString[type];
		str.SetColor(getTypeColor(type));
	}
	
	static Color getRaceCountColor(_NetTask.HorseData horse)
	{
		int raceCount = horse.mRaceCount;
		// 0 to 19 races uses the young colour, 20 to 30 the middle colour, and over 30 the elder
		// colour.
		if (raceCount <= 19)
		{
			return GameStatic.TextColorYoung;
		}
		else if (raceCount <= 30)
		{
			return GameStatic.TextColorMiddle;
		}
		else
		{
			return GameStatic.TextColorElder;
		}
	}
	
	void setRaceCount(SpriteText str)
	{
		StringBuilder sb = GameStatic.getTempStrBuilder();
		// The text is the race count followed by a counter suffix, e.g. 12 gives "12戦".
		sb.AppendFormat("{0}戦", horse_.mRaceCount);
		str.Text = sb.ToString();
		str.SetColor(getRaceCountColor(horse_));
	}
	
	public static Color getLegTypeColor(DOCMParam.LEG_TYPE type)
	{
		// Unlisted leg types fall back to the almighty colour.
		switch (type)
		{
		case DOCMParam.LEG_TYPE.LEG_TYPE_FRONT_RUNNER:
			return GameStatic.TextColorLegTypeFrontRunner;
		case DOCMParam.LEG_TYPE.LEG_TYPE_START_DASH:
			return GameStatic.TextColorLegTypeStartDash;
		case DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT:
			return GameStatic.TextColorLegTypeLastSpurt;
		case DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER:
			return GameStatic.TextColorLegTypeStretchRunner;
		case DOCMParam.LEG_TYPE.LEG_TYPE_ALMIGHTY:
			return GameStatic.TextColorLegTypeAlmighty;
		}
		return GameStatic.TextColorLegTypeAlmighty;
	}

	void setLegTypeShort(SpriteText str)
	{
		str.Text = DOCMStringUtil.getLegTypeShortStr((DOCMParam.LEG_TYPE)horse_.mLegType);
		str.SetColor(getLegTypeColor((DOCMParam.LEG_TYPE)horse_.mLegType));
	}

	void setGroundTypeShort(SpriteText str)
	{
		// Same colour rules as `setGroundType`, with the short ground string.
		switch (horse_.mGroundType)
		{
		case (byte)DOCMParam.GROUND_TYPE.GROUND_TYPE_WOOD:
			break;
			
		case (byte)DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT:
			str.SetColor(GameStatic.TextColorDirt);
			break;

		case (byte)DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF:
			str.SetColor(GameStatic.TextColorGlass);
			break;
		}

		str.Text = DOCMStringUtil.getGroundTypeShortStr((DOCMParam.GROUND_TYPE)horse_.mGroundType, 0);
	}

	void setCharacter(SpriteText str)
	{
		str.Text = DOCMStringUtil.getCharacter(horse_.mCharacter);
	}

	void setTaste(SpriteText str)
	{
		// Taste is derived from `mUniqueID`, not from a taste field.
		str.Text = DOCMStringUtil.getTaste(horse_.mUniqueID);
	}

	void getHeredityType(SpriteText str)
	{
		str.Text = DOCMStringUtil.getHeredityType(horse_.mHeredityType);
	}

	void setLabelLegType(SpriteText str)
	{
		// Fixed caption, independent of the horse.
		str.Text = "脚質";
	}

	void setLabelRetireLegType(SpriteText str)
	{
		str.Text = "タイプ";
	}

	//--------------------------------------//
	delegate void SetStringDelegate(SpriteText str);
	/// <summary>
	/// Label per slot for the next `set` call only; null means the slot is skipped.
	/// </summary>
	SpriteText[] strs_;
	/// <summary>
	/// Formatter per slot, parallel to `strs_`.
	/// </summary>
	SetStringDelegate[] delegates_;
	/// <summary>
	/// Current horse; the instance formatters read it, and it is valid only after `set`.
	/// </summary>
	_NetTask.HorseData horse_ = null;
	/// <summary>
	/// Career formatter, refreshed by `set` before the formatters run.
	/// </summary>
	StatusString statusString_;
	/// <summary>
	/// Shared scratch buffer for `toCapital` and the pattern lists. Each user clears it first and
	/// copies it out with `ToString`.
	/// </summary>
	StringBuilder builder_;
}
