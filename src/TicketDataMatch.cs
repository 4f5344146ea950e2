/*
 * Fills one match entry of a race list from a MatchInfo: race title and course line, opponent
 * owner and horse, EP and reward items, entry regulations, event period and race ticket cost.
 * setMatchInfo stores the info and runs set once. set decides locked_, which then controls the
 * select button, the lock mask over the rival info and, for period races, the twice-a-second
 * re-check in Update. The owner icon arrives through setIcon or is fetched on enable from the
 * Scene_DataMatch object at "/DataMatch". A click on the select button hands matchInfo_ back to
 * that scene.
 */
using UnityEngine;
using System.Text;

public class TicketDataMatch : MonoBehaviour
{
	public GameObject	  baseTurf_ = null;
	public GameObject	  baseDirt_ = null;
	public GameObject     lockMask_ = null;
	public SpriteText     lockText_ = null;
	public GameObject     pow21prefab_ = null;
	public GameObject     pow22prefab_ = null;
	public GameObject     text_pow=null;
	public UIButton		  buttonLockShow_ = null;
	public UIButton       buttonDetail_ = null;
	public UIButton		  selectButton_ = null;

	public SpriteText	  numRaceTicket_ = null;
	public SimpleSprite	  raceTicketIcon_ = null;

	public SpriteText	  textRaceName_ = null;
	public SpriteText	  textRaceSub_ = null;

	public SimpleSprite	  ownerIcon_ = null;
	public SpriteText	  nickName_ = null;
	public SpriteText	  ownerName_ = null;

	public SpriteText	  horseName_ = null;
	public SpriteText	  ownerRank_ = null;
	public SpriteText	  sexType_ = null;
	public SpriteText	  legType_ = null;
	public SpriteText	  horsePower_ = null;

	public GameObject	  iconEP_ = null;
	public SpriteText	  numEP_ = null;

	public GameObject	  prizeParticipation_ = null;
	public GameObject	  prizeWin_ = null;
	public GameObject	  prizeWinRival_ = null;

	public GameObject	  grade_ = null;
	public UIStateToggleBtn courseBG_ = null;

	public GameObject     rivalInfo_ = null;

	/// <summary>
	/// Null until setMatchInfo; Update, getID and OnEnable do nothing with the match while it is
	/// null.
	/// </summary>
	_NetTask.MatchInfo	matchInfo_ = null;
	/// <summary>
	/// True once a non-null owner icon is set, which stops OnEnable asking the scene again.
	/// </summary>
	bool				iconSet_ = false;
	bool                locked_ = false; // 条件により出れない
	private GameObject	powText;

	const string ParentName = "/DataMatch";

	/// <summary>
	/// Seconds accumulated toward the next half-second period check.
	/// </summary>
	float count_;
	/// <summary>
	/// Total regulations counted by set; more than two moves the text into the detail dialog.
	/// </summary>
	int   numRegulations_;

	/// <summary>
	/// Full regulation text shown by onClickDetail, filled only when there are more than two
	/// regulations.
	/// </summary>
	string		lockReasonText_ = string.Empty;

	public void setMatchInfo(_NetTask.MatchInfo matchInfo, uint[] raceTicketCount)
	{
		matchInfo_ = matchInfo;
		// A null info is still stored, so getID then reports zeros, but no UI is touched.
		if (matchInfo_ == null) return;

		set(raceTicketCount);
	}

	public void getID(out uint ownerID, out ulong horseID)
	{
		if (matchInfo_ == null)
		{
			ownerID = 0;
			horseID = 0;
		}
		else
		{
			ownerID = matchInfo_.mRaceUser.mUserID;
			horseID = matchInfo_.mHorseData.mUniqueID;
		}
	}

	void Update()
	{
		if (matchInfo_ == null) return;

		// 期間指定レース
		if (matchInfo_.mRaceInfo.mSpRaceID != 0)
		{
			// Subtracting 0.5 keeps the remainder: at count_ 0.53 the check runs and 0.03 carries
			// over.
			count_ += Time.deltaTime;
			if (0.5f < count_)
			{
				count_ -= 0.5f;
				System.DateTime openFrom = DOCMTimeUtil.fromUTC(matchInfo_.mOpenFrom);
				System.DateTime openTwrd = DOCMTimeUtil.fromUTC(matchInfo_.mOpenTwrd);
				updateTime(openFrom, openTwrd);
			}
		}

	}

	void set(uint[] raceTicketCount)
	{
		GameContext	gameContext = GameContext.instance;
		// The regulation checks below use the player's current horse, not the opponent horse in
		// matchInfo_.
		_NetTask.HorseData horseData = gameContext.mCurrHorseData;

		_NetTask.RaceInformation	raceInformation = matchInfo_.mRaceInfo;
		DOCMParam.RaceProgram	raceProgram;
		// Without a race program the method returns before any field is filled, leaving the
		// prefab's defaults.
		if (!gameContext.mRaceParam.TryGetRaceProgram((uint)raceInformation.mRaceID, out raceProgram))
			return;

		setRaceName(raceInformation, raceProgram);
		setOwner();
		setHorse();

		// EP賞金
		if (0 < raceInformation.mEP1st)
		{
			numEP_.Text = raceInformation.mEP1st.ToString();
		}
		else
		{
			// With no EP prize, both the number and its icon are hidden.
			numEP_.gameObject.SetActive(false);
			iconEP_.SetActive(false);
		}

		// 出走者賞品
		setRewardItem(raceInformation.mRunRewardItemID.mObjectType, (uint)raceInformation.mRunRewardItemID.mNum, ref prizeParticipation_);
		// 1着賞品
		setRewardItem(raceInformation.mWinItem.mObjectType, (uint)raceInformation.mWinItem.mNum, ref prizeWin_);
		// ライバル1着賞品
		setRewardItem(raceInformation.mRivalWinItemID.mObjectType, (uint)raceInformation.mRivalWinItemID.mNum, ref prizeWinRival_);

		// 出走条件
		numRegulations_ = 0;
		string resultText;
		// This first check sets numRegulations_ and the starting lock state; each later check only
		// adds to the count and can set locked_ but never clear it.
		locked_ = Scene_RaceSelect.checkRegulationHorseItemID(gameContext
			, out numRegulations_
			, out resultText
			, raceInformation
			);

		StringBuilder	strBuilder = GameStatic.getRaceRequlationStringBuilder();
		if (!string.IsNullOrEmpty(resultText))
			strBuilder.Append(resultText);

		for (int i = 0; i < raceInformation.mRaceRegID.Length; ++i)
		{
			// Zero IDs are empty slots and are neither checked nor counted.
			if (raceInformation.mRaceRegID[i] == 0)
				continue;
			bool result = Scene_RaceSelect.checkRegulation(gameContext
				, out resultText
				, raceProgram
				, (_NetTask.RaceRegulation)raceInformation.mRaceRegID[i]
				, raceInformation.mRegVal[i]
				);

			// A line break goes in only between non-empty pieces, so the text never starts with a
			// blank line.
			if (0 < strBuilder.Length && !string.IsNullOrEmpty(resultText))
				strBuilder.AppendLine();

			strBuilder.Append(resultText);

			locked_ |= result;
			++numRegulations_;
		}

		TextTable tableRaceSelect = GameStatic.instance.getTable(GameStatic.TableID.raceSelect);

		// A sex-limited race always adds one regulation and one line; when mSexType is 1 the entry
		// is locked, otherwise the line is prefixed with the clear marker.
		if (raceProgram.mSexLimit)
		{
			++numRegulations_;
			string tableText = tableRaceSelect.get("race_lock_female_only");

			if (0 < strBuilder.Length)
			{
				strBuilder.AppendLine();
			}
			if (1 == horseData.mSexType) // 牝馬しか出走できない
			{
				locked_ = true;
				strBuilder.Append(tableText);
			}
			else // 牡か騙馬設定
			{
				strBuilder.Append("【CLEAR】");
				strBuilder.Append(tableText);
			}
		}

		AudioDB		audioDB = GameContext.instance.mAudioDB;

		if (locked_)
		{
			ObjectUtil.enableButton(false, selectButton_);
		}

		else
		{
			lockMask_.SetActive(false);
			selectButton_.SetValueChangedDelegate(OnClick);
			selectButton_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		}

		// Example: three regulations put the reg_detail label on lockText_ and the joined text in
		// lockReasonText_ behind the detail button; one or two are shown directly and the detail
		// button is hidden.
		if (2 < numRegulations_)
		{
			lockText_.Text = tableRaceSelect.get("reg_detail");
			lockReasonText_ = strBuilder.ToString();
			buttonDetail_.SetValueChangedDelegate(onClickDetail);
			buttonDetail_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		}
		else
		{
			lockText_.Text = strBuilder.ToString();
			buttonDetail_.gameObject.SetActive(false);
		}

		// カレンダー
		bool isExpireOver = false;
		// Period races append their date range to the lock text, so lockText_ is never empty for
		// them.
		if (0 != matchInfo_.mRaceInfo.mSpRaceID)
		{
			System.DateTime openFrom = DOCMTimeUtil.fromUTC(matchInfo_.mOpenFrom);
			System.DateTime openTwrd = DOCMTimeUtil.fromUTC(matchInfo_.mOpenTwrd);


			if (!string.IsNullOrEmpty(lockText_.Text))
			{
				lockText_.Text += "\n";
			}

			lockText_.Text += "【開催期間】" + DOCMStringUtil.getRaceTimePeriod(openFrom, openTwrd);

			System.DateTime nowTime = DOCMTimeUtil.getLocalNow();
			// Both bounds are inclusive; inside the period the button follows locked_, outside it
			// stays disabled.
			if (openFrom <= nowTime && nowTime <= openTwrd)
			{
				// 期間内だったらクリア条件に従って開催の可能性
				if (!locked_)
				{
					ObjectUtil.enableButton(true, selectButton_);
				}
				else
				{
					ObjectUtil.enableButton(false, selectButton_);
				}
			}
			else // チケットで直挑戦に行くことは不可
			{
				isExpireOver = true;
				ObjectUtil.enableButton(false, selectButton_);
				// 出走条件はもう見れないよ
				if (openTwrd < nowTime)
				{
					// Once the period has ended the button that reveals the conditions is removed
					// too; a period not yet started keeps it.
					buttonLockShow_.gameObject.SetActive(false);
				}
			}
		}

		// Empty lock text means there are no conditions to show: rival info is visible and the
		// toggle button is removed.
		if (string.IsNullOrEmpty(lockText_.Text))
		{
			buttonLockShow_.gameObject.SetActive(false);
			rivalInfo_.SetActive(true);
			lockMask_.SetActive(false);
		}
		else
		{
			// 条件表示のボタンが効くようになる
			buttonLockShow_.SetValueChangedDelegate(onClickLockShow);
			buttonLockShow_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

			// ロック時はライバル情報が見えないようになる
			if (isExpireOver || locked_)
			{
				// Locked or expired entries start with the mask over the rival info, which
				// onClickLockShow can then flip.
				rivalInfo_.SetActive(false);
				lockMask_.SetActive(true);
			}
			else
			{
				rivalInfo_.SetActive(true);
				lockMask_.SetActive(false);
			}
		}

		// レースチケット
		if (3 == matchInfo_.mRaceInfo.mNeedObject.mObjectType)
		{
			// Object type 3 shows only the required amount on the button, with no ticket icon or
			// owned count.
			selectButton_.Text = matchInfo_.mRaceInfo.mNeedObject.mNum.ToString();
			numRaceTicket_.Text = string.Empty;
		}
		else
		{
			ObjectParam.ObjectInfo objectInfo;
			if(!gameContext.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)(int)matchInfo_.mRaceInfo.mNeedObject.mObjectType, out objectInfo))
			{
				selectButton_.Text = string.Empty;
				numRaceTicket_.Text = string.Empty;
				return;
			}

			// A required object that is not a race ticket leaves both texts empty and ends set
			// here.
			if (ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RACE_TICKET != objectInfo.mObjectCategory)
			{
				selectButton_.Text = string.Empty;
				numRaceTicket_.Text = string.Empty;
				return;
			}

			selectButton_.Text = matchInfo_.mRaceInfo.mNeedObject.mNum.ToString();
			
			Texture2D texture = IconTextureLoader.loadItem(objectInfo);

			ObjectUtil.setTextureToSprite(raceTicketIcon_, texture);

			// Clearing the shared builder is fine here because lockReasonText_ already holds its
			// own string from ToString.
			strBuilder.Length = 0;
			// raceTicketCount is indexed by the object type minus 2428, so the array must cover
			// every race ticket type that reaches this line.
			strBuilder.AppendFormat("x{0}", raceTicketCount[matchInfo_.mRaceInfo.mNeedObject.mObjectType - 2428]);
			numRaceTicket_.Text = strBuilder.ToString();
		}
	}

	void updateTime(System.DateTime timeFrom, System.DateTime timeTo)
	{
		// Same period rule as in set, re-run from Update so the button follows the clock without
		// rebuilding the entry.
		System.DateTime nowTime = DOCMTimeUtil.getLocalNow();
		if (timeFrom <= nowTime && nowTime <= timeTo)
		{
			// 期間内だったらクリア条件に従って開催の可能性
			if (!locked_)
			{
				ObjectUtil.enableButton(true, selectButton_);
			}
			else
			{
				ObjectUtil.enableButton(false, selectButton_);
			}
		}
		else // チケットで直挑戦に行くことは不可
		{
			ObjectUtil.enableButton(false, selectButton_);
		}
	}

	void setRewardItem(ushort itemID, uint numItems, ref GameObject item)
	{
		// 報酬が無い
		if (0 == itemID)
		{
			// An item ID of 0 means no reward, and the whole reward slot is hidden.
			item.SetActive(false);
			return;
		}

		// The reward object must have children named name, hour, num and icon; if one is missing
		// the lookup yields null and the GetComponent call on it throws.
		SpriteText		textName = item.transform.FindChild("name").GetComponent<SpriteText>();
		SpriteText		textHour = item.transform.FindChild("hour").GetComponent<SpriteText>();
		SpriteText		textNum = item.transform.FindChild("num").GetComponent<SpriteText>();
		SimpleSprite	iconItem = item.transform.FindChild("icon").GetComponent<SimpleSprite>();

		textNum.Text = DOCMStringUtil.getItemNumString(numItems, true);

		if(ObjectUtil.isItemHorse(itemID))
		{
			// Horse rewards get a duration text, the horse name, and SRA and rarity icons added as
			// new children of the slot.
			_NetTask.HorseData horseData = ObjectUtil.getHorseDataFromItemID(itemID);
			textHour.Text = DOCMStringUtil.getHorseTimeString(horseData);
			textName.Text = horseData.mName;
			setSRAIcon(item, horseData);
			setRarityIcon(item, horseData);
		}
		else
		{
			textHour.Text = string.Empty;
			ObjectParam.ObjectInfo itemInfo;
			// If the item is not found, the name and icon keep whatever the prefab had.
			if(GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)(int)itemID, out itemInfo))
			{
				textName.Text = itemInfo.mName.ToString();
				IconTextureLoader.setIconSizeLimited(iconItem, itemInfo, 0);
			}
		}
	}

	protected GameObject setSRAIcon(GameObject parent, _NetTask.HorseData horseData)
	{
		// The loaded icon is reparented under the given slot and placed with the static position
		// and scale held by ticket.
		GameObject obj = IconTextureLoader.loadHorseIconObject(horseData);

		obj.transform.parent = parent.transform;
		obj.transform.localPosition = ticket.SRAIconPos;
		obj.transform.localScale = ticket.SRAIconSize;

		return obj;
	}
	protected GameObject setRarityIcon(GameObject parent, _NetTask.HorseData horseData)
	{
		GameObject obj = IconTextureLoader.loadHorseRarityIcon(horseData);

		obj.transform.parent = parent.transform;
		obj.transform.localPosition = ticket.RarityIconPos;
		obj.transform.localScale = ticket.RarityIconScale;

		return obj;
	}

	void setRaceName(_NetTask.RaceInformation raceInformation, DOCMParam.RaceProgram raceProgram)
	{
		StringBuilder	strBuilder = GameStatic.getTempStrBuilder();
		// Only grades up to G3 in enum order get the short grade prefix in the title.
		if (raceProgram.mRaceGrade <= DOCMParam.GRADE.RACE_GRADE_G3)
		{
			strBuilder.Append(DOCMStringUtil.getGradeTypeStrShort(raceProgram.mRaceGrade, raceProgram.mJpnFlag));
			strBuilder.Append(" ");
		}
		strBuilder.Append(raceInformation.mRaceName);
		strBuilder.Append(' ');
		strBuilder.Append(raceProgram.mDistance);

		textRaceName_.Text = strBuilder.ToString();
		// The last argument is the size limit passed to the auto-scaling; the owner texts use 6
		// and 10.
		DOCMStringUtil.raceNameAutoScale(textRaceName_.Text, textRaceName_.gameObject, 17);

		StringBuilder strBuilder2 = GameStatic.getTempStrBuilder();
		strBuilder2.Append(DOCMStringUtil.getGradeTypeStrShort(raceProgram.mRaceGrade, raceProgram.mJpnFlag));
		grade_.GetComponent<SpriteText>().Text = strBuilder2.ToString();

		ticket.setCourceTexture(courseBG_, (DOCMParam.COURSE)raceProgram.mCourseID);

		string strmoney = DOCMStringUtil.getEarningStr(
			raceInformation.mPrize1st, true, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_LEFT
		);
		// The builder is cleared and reused for the sub line after the title has been copied out
		// with ToString.
		strBuilder.Length = 0;
		strBuilder.Append(raceProgram.mCourseName);
		strBuilder.Append(" ");
		// Dirt passes 0 to getGroundTypeStr while turf passes the course ID; each branch also
		// hides one of the two base objects.
		if (DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT == raceProgram.mGroundType)
		{
			baseDirt_.SetActive(false);
			strBuilder.Append(DOCMStringUtil.getGroundTypeStr(DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT, 0));
		}
		else
		{			
			baseTurf_.SetActive(false);
			strBuilder.Append(DOCMStringUtil.getGroundTypeStr(DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF, (int)raceProgram.mCourseID));
		}
		//内外チェック
		if (1 == raceProgram.mInOutType)
		{
			// Only mInOutType 1 adds the outer course marker.
			strBuilder.AppendFormat("{0} ", DOCMStringUtil.getInOutTypeStr(DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT));
		}
		strBuilder.Append(" 賞金 ");
		strBuilder.Append(strmoney);
		strBuilder.Append(" ガチャP ");
		strBuilder.Append(raceInformation.mGP1st.ToString());
		textRaceSub_.Text = strBuilder.ToString();
	}

	void setOwner()
	{
		_NetTask.RaceUserData raceUserData = matchInfo_.mRaceUser;

		ownerName_.Text = raceUserData.mUserName;
		DOCMStringUtil.raceNameAutoScale(ownerName_.Text, ownerName_.gameObject, 6);

		nickName_.Text = DOCMStringUtil.getOwnerNickName(raceUserData.mNickName);
		DOCMStringUtil.raceNameAutoScale(nickName_.Text, nickName_.gameObject, 10);

		// getOwnerClass gives an index into RankNameSmall, so its result must stay inside that
		// array.
		int rankTable = DOCMParam.getOwnerClass(raceUserData);

		ownerRank_.Text = GameStatic.RankNameSmall[rankTable];
	}

	void setHorse()
	{
		_NetTask.HorseData horseData = matchInfo_.mHorseData;
		horseName_.Text = horseData.mName;

		sexType_.Text = DOCMStringUtil.getSexTypeStr((DOCMParam.SEX_TYPE)horseData.mSexType);
		sexType_.Color = DOCMStringUtil.getSexTypeStrColor((DOCMParam.SEX_TYPE)horseData.mSexType);

		legType_.Text = DOCMStringUtil.getLegTypeShortStr((DOCMParam.LEG_TYPE)horseData.mLegType);
		legType_.Color = DOCMStringUtil.getLegTypeStrColor((DOCMParam.LEG_TYPE)horseData.mLegType);
		
		string power_flag = string.Empty;
	
		power_flag = DOCMParam.getHorseLevelGlyph(horseData);

		Debug.Log("power_flag "+power_flag);

		// pow21 and pow22 switch on their matching prefab and hide the text; pow23 enters the same
		// branch and turns on neither prefab. Any other glyph is written into horsePower_ as text.
		if (( power_flag == "pow21") || ( power_flag == "pow22") || ( power_flag == "pow23"))
		{
			pow22prefab_.SetActive (false);
			pow21prefab_.SetActive (false);

			if (power_flag == "pow22") {
				pow22prefab_.SetActive(true);
			}
			if (power_flag == "pow21") {
				pow21prefab_.SetActive(true);
			}

			text_pow.SetActive (false);
		}
		else
		{
			text_pow.SetActive (true);
			pow22prefab_.SetActive (false);
			pow21prefab_.SetActive (false);
			horsePower_.Text = power_flag;
		}
	}

	public void setIcon(Texture2D icon)
	{
		// A null icon clears iconSet_, so the next OnEnable tries to fetch the icon again.
		iconSet_ = (null != icon);
		ObjectUtil.setTextureToSprite(ownerIcon_, icon);
	}

	void OnClick(IUIObject obj)
	{
		// Looks the scene up by its root path on every click; if it is absent the click does
		// nothing.
		GameObject	parentObj = GameObject.Find(ParentName);
		if (parentObj != null)
		{
			Scene_DataMatch instance = parentObj.GetComponent<Scene_DataMatch>();
			instance.OnClickRaceSelect(matchInfo_);
		}
	}

	void OnEnable()
	{
		// Skips when an icon is already set or no match is loaded; if the scene has no icon yet,
		// nothing is set and the next enable retries.
		if (iconSet_)		return;
		if (matchInfo_ == null)	return;

		GameObject owner = GameObject.Find(ParentName);
		if (owner != null)
		{
			Scene_DataMatch	instance = owner.GetComponent<Scene_DataMatch>();
			Texture2D icon = instance.findIcon(matchInfo_);
			if (null != icon)
			{
				setIcon(icon);
			}
		}
	}

	private void onClickLockShow(IUIObject obj)
	{
		// 出走条件を表示
		if (lockMask_.activeSelf)
		{
			// The mask and rival info are kept in opposite states and flipped on each click.
			rivalInfo_.SetActive(true);
			lockMask_.SetActive(false);
		}
		else
		{
			rivalInfo_.SetActive(false);
			lockMask_.SetActive(true);
		}
	}

	private void onClickDetail(IUIObject obj)
	{
		GameObject dialog = CommonDialog.createInstance(false, true, true
			, "出走条件"
			, lockReasonText_ // Name は StringBuilder で作った内容
			, CommonDialog.onClickDefault
			, null // RightImage
			, string.Empty // Description
			, true
			,-22
			, false
			);

		SpriteText text = dialog.GetComponent<CommonDialog>().text_;
		// The text size is set on the dialog's text after the dialog is created.
		text.SetCharacterSize(18f);
	}

}
