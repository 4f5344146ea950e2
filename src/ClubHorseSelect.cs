/*
 * Drives a slide-up panel holding a scrolling list of the player's horses that may enter a race,
 * and decides which horses a race's rules allow. setHorseList filters the user's horses through
 * ClubMain's checks, a sex limit and checkmRaceRegID. It then reorders them with the active
 * OrderLog, builds one MatchHorseInfo item per horse and scrolls to the currently selected horse.
 * Snapping the list writes the snapped horse into GameContext.mCurrHorseData, which is the state
 * shared with the rest of the screen. The knob opens and closes the panel by click or vertical
 * drag, and each toggle animates the position in a coroutine. checkmRaceRegID can also be called
 * alone to show a refusal dialog or to collect rule text.
 */
using UnityEngine;
using System.Collections;
using System;



/// <summary>
/// クラブのつながり画面の中央のスクロールリスト
/// </summary>
public class ClubHorseSelect : MonoBehaviour
{
	// public 変数
	public GameObject horseInfoPrefab_;
	/// <summary>
	/// Values for state_. setState moves the panel only for these two; any other value is stored
	/// but moves nothing.
	/// </summary>
	public const int State_Close = 0;
	public const int State_Open = 1;

	public UIButton buttonKnob_;
	public UIScrollList horseList_;

	/// <summary>
	/// Panel positions in the parent's local space. Only y differs: open sits about 120.45 units
	/// higher than closed, and update slides between them.
	/// </summary>
	public static readonly Vector3 PositionClose = new Vector3(-3.428932f, -414.3038f, -1.2f);
	public static readonly Vector3 PositionOpen = new Vector3(-3.428932f, -293.8542f, -1.2f);

	// メンバ変数

	private int state_ = 0;
	/// <summary>
	/// The snap delegate currently registered on horseList_. setHorseList keeps it so it can remove
	/// it before adding a different one, and disableDrag removes it.
	/// </summary>
	private UIScrollList.ItemSnappedDelegate itemSnappedDelegate_ = null;
	/// <summary>
	/// Minimum vertical distance, in ray-origin units, between press and release on the knob before
	/// the gesture counts as a slide.
	/// </summary>
	private static readonly float Threshold = 10.0f;
	/// <summary>
	/// Counts calls to setHorseList and is only incremented there.
	/// </summary>
	private int setHorseListCount_ = 0;

	/// <summary>
	/// Pointer position at PRESS. knobInputDelegate compares the release y against pressY_.
	/// </summary>
	private float pressX_ = 0.0f;
	private float pressY_ = 0.0f;
	/// <summary>
	/// True while a press on the knob is pending; it is cleared on every release, drag-off or tap.
	/// </summary>
	private bool pressed_ = false;

	/// <summary>
	/// When nonzero, checkmRaceRegID evaluates this ID and regulationVal_ONGUI in place of every
	/// entry of the race's regulation list, and each loop pass counts it as one more condition.
	/// </summary>
	private uint regulationID_ONGUI = 0;
	private uint regulationVal_ONGUI = 0;

	// メンバ関数

	public void disableKnob()
	{
		// Hides the knob object, so neither a click nor a drag on it can toggle the panel
		// afterwards.
		buttonKnob_.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start()
	{
		// コンテキスト取得
		GameContext context = GameContext.instance;
		AudioDB adb = context.mAudioDB;
		AudioSource soundButton = adb.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		// Clicks toggle the panel through onClickButton, while the raw input delegate detects
		// drags; both paths end in changeState.
		buttonKnob_.soundOnClick = soundButton;
		buttonKnob_.SetValueChangedDelegate(onClickButton);
		buttonKnob_.AddInputDelegate(knobInputDelegate);
	}

	/// <summary>
	/// Jumps the panel straight to the state's position without the slide coroutine. A closed panel
	/// plays its Animation and an open one stops it.
	/// </summary>
	public void setState(int state)
	{
		state_ = state;
		switch (state_)
		{
			case State_Close:
				transform.localPosition = PositionClose;
				GetComponent<Animation>().Play();
				break;
			case State_Open:
				transform.localPosition = PositionOpen;
				GetComponent<Animation>().Stop();
				break;
		}
	}

	void changeState()
	{
		state_ = (state_ == State_Close) ? State_Open : State_Close; // トグル動作する
		if (state_ == State_Close)
		{
			GetComponent<Animation>().Play();
		}
		else
		{
			GetComponent<Animation>().Stop();
		}

		// The state is flipped before this point so that update reads the new target. Stopping
		// running coroutines keeps an earlier slide from fighting the new one.
		StopAllCoroutines();
		StartCoroutine(update());

	}

	// ボックス移動
	private IEnumerator update()
	{
		// Moves the panel 1500 units per second toward the target y, one step per frame. Example:
		// going from closed -414.30 to open -293.85 gives d = 120.45, so the upward loop runs
		// about 0.08 s; its last step overshoots and the final assignment snaps to the exact
		// target.
		Vector3 position = (state_ == State_Close) ? PositionClose : PositionOpen;	// 目標位置
		Vector3 p = transform.localPosition;						// 現在位置
		float d = position.y - p.y;	// 縦位置の差

		// A negative difference means the target is lower, so this loop steps downward until it
		// reaches or passes it.
		if (d < 0.0f)
		{
			do
			{
				// Yielding before each step makes the first move happen on the next frame, and
				// each move is scaled by that frame's Time.deltaTime.
				yield return null;
				p.y += -1500.0f * Time.deltaTime;

				d = position.y - p.y;
				transform.localPosition = p;

			} while (d < 0.0f); // y値は大きい方が上にあるから
		}
		else
		{
			do
			{
				yield return null;
				p.y += 1500.0f * Time.deltaTime;

				d = position.y - p.y;
				transform.localPosition = p;
			} while (0.0f < d); // y値は大きい方が上にあるから
		}
		transform.localPosition = position;//位置補正
	}

	void onClickButton(IUIObject obj)
	{
		changeState();
	}

	/// <summary>
	/// Handler given to each MatchHorseInfo item. It scrolls the tapped horse into place over 0.1 s
	/// instead of setting the current horse itself; the current horse is changed only by the snap
	/// delegate registered in setHorseList.
	/// </summary>
	void onClickHorse(IUIObject obj)
	{
		// オブジェクトから親に逆引きして、リスト上の位置を探す。
		UIListItemContainer item = obj.transform.parent.GetComponent<UIListItemContainer>();

		// Nothing happens when the tapped object's parent has no UIListItemContainer.
		if (null != item)
		{
			horseList_.ScrollToItem(item, 0.1f);
		}
	}

	/// <summary>
	/// Default snap delegate: it makes the snapped item's horse the game-wide current horse. Items
	/// without MatchHorseInfo or without horse data are ignored.
	/// </summary>
	void onItemSnappedDelegate(IUIListObject item)
	{
		MatchHorseInfo info = item.gameObject.GetComponent<MatchHorseInfo>();
		if (null != info && null != info.horseData_)
		{
			// コンテキスト取得
			GameContext context = GameContext.instance;

			if (context.mCurrHorseData != info.horseData_)
			{
				context.mCurrHorseData = info.horseData_;
			}
		
		}
	}

	/// <summary>
	/// Rebuilds the list and returns how many horses were added. rightLimit selects the stricter
	/// ClubMain check, femaleLimit drops horses whose mSexType is 1, and a non-null mInfoRace
	/// applies the race rules. context.mCurrHorseData must be set beforehand, because its mUniqueID
	/// is read before the list is built.
	/// </summary>
	public int setHorseList(UIScrollList.ItemSnappedDelegate itemSnappedDelegate, bool rightLimit, bool femaleLimit, _NetTask.RaceInformation mInfoRace = null)
	{
		setHorseListCount_++;
		// コンテキスト取得
		GameContext context = GameContext.instance;

		Debug.Log("OKOKOKOKOK");

		string mark = "【CLEAR】";
		_NetTask.HorseData hdata = context.mCurrHorseData;
		Debug.Log(hdata.mUniqueID);



		AudioDB adb = context.mAudioDB;
		AudioSource soundButton = adb.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		// 既に上位からポインタ済みの前提
		int select = -1; // 非選択

		// Every call starts from an empty list, so repeated calls do not accumulate items.
		horseList_.ClearList(true);



		_NetTask.HorseData[] temphorseData = context.mUserData.mHorseData;
		// Sized for all of the user's horses. Only the first h slots get filled, and h is passed
		// on to the ordering and to the loop below.
		_NetTask.HorseData[] horseData = new _NetTask.HorseData[context.mUserData.mHorseData.Length];
		var h = 0;
		for (int i = 0; i < temphorseData.Length; i++)
		{
			if (!ClubMain.checkMatchRaceHorse(temphorseData[i])) continue;

			bool good;

			// 上限
			good = rightLimit ? ClubMain.checkMatchRaceHorseRightLimit(temphorseData[i]) : ClubMain.checkMatchRaceHorse(temphorseData[i]);
			if (!good) continue;

			// 牡馬レースのみ
			good = femaleLimit ? (temphorseData[i].mSexType != 1) : true;
			if (!good) continue;

			if (mInfoRace != null)
			{
				bool ng = false;

				if (temphorseData[i].mUniqueID == 375798700)
				{
					Debug.Log("GO サクラスピ");

				}

				int w = 0;
				string event_text = string.Empty;
				// With dialog and is_text left at false, checkmRaceRegID stops at the first
				// failing rule and returns true, which skips the horse. event_text is not read
				// here.
				ng = checkmRaceRegID(temphorseData[i], mInfoRace, out event_text);
				if (ng) {continue;}
				if (!ng) {Debug.Log("nasi");}
				else {Debug.Log("ari");}
			}
			horseData[h] = temphorseData[i];
			h++;
		}


		OrderLog orderLog = GameContext.instance.mActiveOrderLog;
		// The ordered array is used from here on, and only its first h entries are read.
		horseData = orderLog.order(horseData, h);
		for (int i = 0; i < h; ++i)
		{
			if (horseData[i] == context.mCurrHorseData)
			{
				// Count is read before AddItem, so it equals the index the matching horse is about
				// to get.
				select = horseList_.Count; // 未選択馬の数を含めないようにここで計算する
			}
			//オーダー入コレクト馬
			GameObject item = Instantiate(horseInfoPrefab_) as GameObject;
			item.GetComponent<MatchHorseInfo>().set(horseData[i], soundButton, onClickHorse);
			horseList_.AddItem(item);
		}

		// A null argument falls back to onItemSnappedDelegate.
		if (itemSnappedDelegate == null)
		{
			itemSnappedDelegate = onItemSnappedDelegate;
		}


		// The delegate is swapped only when it changes, so repeated calls never register the same
		// handler twice; the previous handler is removed first.
		if (this.itemSnappedDelegate_ != itemSnappedDelegate)
		{
			if (itemSnappedDelegate_ != null)
			{
				horseList_.RemoveItemSnappedDelegate(itemSnappedDelegate_);
			}
			horseList_.AddItemSnappedDelegate(itemSnappedDelegate);
			itemSnappedDelegate_ = itemSnappedDelegate;
		}

		// The 0.0 duration makes the list jump at once. If the current horse was filtered out,
		// select stays -1 and the list keeps its position.
		if (select >= 0)
		{
			horseList_.ScrollToItem(select, 0.0f); // 現在の選択馬の位置へ移動
		}

		GameContext.GC();
		return h;
	}
	/// <summary>
	/// 参加するレースの条件情報から選出可能な競走馬なのかを判断する。(外部呼び出し可能)
	/// 選べない馬ならば True を返す。
	/// </summary>
	internal bool checkmRaceRegID(_NetTask.HorseData mCurrHorseData, _NetTask.RaceInformation raceInfo, out string event_text, bool dialog = false, bool is_text = false)
	{
		event_text = string.Empty; ///NGToggle

		// result becomes true once any rule passes, and the method returns its negation, so true
		// means refused. When dialog is set, a failing rule shows a dialog and returns at once.
		// Otherwise, unless is_text is set, a failing rule also returns at once. With is_text the
		// loop goes on and joins every rule's text in event_text.
		bool result = false;
		string strRaceRegulationCategoryName = string.Empty;

		GameContext context = GameContext.instance;

		///NGToggle
		int iBreedConditionNumber = 0;
		int result_search_item_horse_number = 0;


		//条件情報のすべてを調べる
		for (int i = 0; i < raceInfo.mRaceRegID.Length; i++)
		{
			Debug.Log(raceInfo.mRaceRegID[i] + "::" + raceInfo.mRegVal[i]);
			uint mRegulationID = raceInfo.mRaceRegID[i];
			uint mRegulationVal = raceInfo.mRegVal[i];

			// Entries with regulation ID 0 are not counted. A nonzero ID with no case below still
			// counts as a condition but can never set result.
			if (mRegulationID != 0)//レース説明分を除いて条件数をカウント///NGToggle
			{
				iBreedConditionNumber++;
			}
			// When the override is set, it replaces the entry of every pass, and each pass counts
			// one more condition.
			if (regulationID_ONGUI != 0)
			{
				iBreedConditionNumber++;
				mRegulationID = regulationID_ONGUI;
				mRegulationVal = regulationVal_ONGUI;
			}

			CommonDialog.CommonDialogDB cddb = context.mCommonDialogDB;
			TextTable raceSelectTable = GameStatic.instance.getTable(GameStatic.TableID.raceSelect);
			_NetTask.UserData ud = context.mUserData;
			string tempStr = string.Empty;
			// A newline goes in only before a nonzero rule and only once some text already exists.
			if (event_text != string.Empty && mRegulationID > 0)
			{
				event_text += "\n";
			}
			switch ((_NetTask.RaceRegulation)mRegulationID)
			{
				//父母指定
				case _NetTask.RaceRegulation.RACE_REG_PARENT_ID_EQUAL:
					_NetTask.HorseData hdata = null;
					// The regulation value is an item horse ID. If it is found, the text uses the
					// sire or dam template chosen by that horse's mSexType, and the candidate
					// passes when its sire or dam ID equals the value. A failed lookup adds no
					// text and leaves result unchanged.
					bool isSearch = context.mItemHorseDataParam.TryGetItemHorseData(mRegulationVal, out hdata);
					//アイテムからID検索に成功したら	
					if (isSearch)
					{
						cddb.setString(CommonDialog.ParamID.OwnerName, hdata.mName);
						tempStr = hdata.mSexType == 1 ? cddb.getText(raceSelectTable.get(@"reg_parent_id_sir")) : cddb.getText(raceSelectTable.get(@"reg_parent_id_dam"));
						tempStr = strRaceRegulationCategoryName + tempStr;
						event_text += tempStr; ///NGToggle

						if (mCurrHorseData.mSireID == mRegulationVal || mCurrHorseData.mDamID == mRegulationVal)
						{
							result = true;
						}
						else
						{
							if (dialog)
							{
								cddb.setString(CommonDialog.ParamID.HorseName, tempStr);
								context.mCommonDialogDB.createDialog(CommonDialog.ID.Limited_lamppost, CommonDialog.onClickDefault);
								return true;
							}
							if (!is_text)
							{
								return true;
							}
						}
						Debug.Log(tempStr);
					}
					Debug.Log("lockText###################");
					break;
				//脚質指定
				case _NetTask.RaceRegulation.RACE_REG_LEG_TYPE_EQUAL:
					// The value is cast to a leg type for the text, and the candidate passes when
					// its mLegType equals the value.
					cddb.setString(CommonDialog.ParamID.OwnerName, DOCMStringUtil.getLegTypeStr((DOCMParam.LEG_TYPE)(byte)mRegulationVal));
					tempStr = cddb.getText(raceSelectTable.get(@"reg_leg"));
					event_text += tempStr; //NGToggle
					if (mCurrHorseData.mLegType == mRegulationVal)
					{
						result = true;
					}
					else
					{
						tempStr = strRaceRegulationCategoryName + tempStr;

						if (dialog)
						{
							cddb.setString(CommonDialog.ParamID.HorseName, tempStr);
							context.mCommonDialogDB.createDialog(CommonDialog.ID.Limited_lamppost, CommonDialog.onClickDefault);
							return true;
						}
						if (!is_text)
						{
							return true;
						}
					}

					Debug.Log(tempStr);
					Debug.Log("lockText###################2");
					Debug.Log(tempStr);
					break;
				//性別
				case _NetTask.RaceRegulation.RACE_REG_SEX_TYPE:
					cddb.setString(CommonDialog.ParamID.OwnerName, DOCMStringUtil.getSexTypeStr((DOCMParam.SEX_TYPE)(byte)mRegulationVal));
					tempStr = cddb.getText(raceSelectTable.get(@"reg_sex"));
					event_text += tempStr; ///NGToggle
					Debug.Log(tempStr);
					if (mCurrHorseData.mSexType == mRegulationVal)
					{
						result = true;
					}
					else
					{
						tempStr = strRaceRegulationCategoryName + tempStr;

						if (dialog)
						{
							cddb.setString(CommonDialog.ParamID.HorseName, tempStr);
							// A refused horse under value 1 gets the Stallion_limit dialog; under
							// any other value it gets ClubErrorSexLimit.
							if (mRegulationVal == 1)
							{
								context.mCommonDialogDB.createDialog(CommonDialog.ID.Stallion_limit, CommonDialog.onClickDefault);
							}
							else
							{
								context.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorSexLimit, CommonDialog.onClickDefault);
							}
							return true;
						}
						if (!is_text)
						{
							return true;
						}
					}

					Debug.Log(tempStr);
					break;
				//ガチャ(ガチャ出身馬一覧)
				case _NetTask.RaceRegulation.RACE_REG_GATCHA_ID: 
					// The text comes from the first gacha whose mCategory equals the value.
					// event_text is assigned below rather than appended to, so afterwards it holds
					// only this rule's text.
					tempStr = string.Empty;
					foreach (_NetTask.GatchaInfo info in context.mUserData.mGatchaInfo)
					{
						if (info.mCategory == mRegulationVal)
						{
							cddb.setString(CommonDialog.ParamID.OwnerName, MsgParser.getString(info.mComment, @"NAME"));
							tempStr = cddb.getText(raceSelectTable.get(@"reg_gatcha_id"));

							Debug.Log(tempStr);
							break;
						}
					}

					event_text = tempStr; ///NGToggle
					// Passes when the candidate's sire or dam is an item horse listed under this
					// category in mGatchaHorseMenu. A failing gacha rule never returns early, so
					// the loop goes on to the next rule.
					foreach (_NetTask.GatchaHorseMenu info in context.mUserData.mGatchaHorseMenu)
					{
						///特定ガチャ馬か一度調べる
						if (info.mCategory == mRegulationVal)
						{
							if (mCurrHorseData.mSireID == info.mItemHorseID || mCurrHorseData.mDamID == info.mItemHorseID)
							{
								result = true;
								break;
							}
						}
					}

					if (!result)
					{
						tempStr = strRaceRegulationCategoryName + tempStr;
					}
					Debug.Log(tempStr);


					break;

				//トレセン所属馬のみ指定
				case _NetTask.RaceRegulation.RACE_REG_HORSE_BREEDING_ITEM_ID:
					_NetTask.HorseData hdata2 = null;
					// Applies only when the value names a known item horse. The candidate passes
					// when its mBreedingItemID equals the value.
					bool isSearch2 = context.mItemHorseDataParam.TryGetItemHorseData(mRegulationVal, out hdata2);
					//アイテムからID検索に成功したら	
					if (isSearch2)
					{ 
						//トレセン馬カウント変数に加算
						++result_search_item_horse_number;
						//調教馬の名前を事前に作成しておく
						cddb.setString(CommonDialog.ParamID.OwnerName, hdata2.mName);
						string horseStr = cddb.getText(raceSelectTable.get(@"reg_horse"));
						event_text += horseStr; ///NGToggle

						//トレセン馬ではない場合のみ
						if (mRegulationVal != mCurrHorseData.mBreedingItemID)
						{
							//NG表示の場合のみ
							if (dialog)
							{
								cddb.setString(CommonDialog.ParamID.HorseName, horseStr);
								context.mCommonDialogDB.createDialog(CommonDialog.ID.Limited_real_racehorse, CommonDialog.onClickDefault);
								return true;
							}
							if (!is_text)
							{
								return true;
							}
						}
						else
						{
							result = true; //必ずtrue
						}
					}
					Debug.Log(tempStr);
					break;

				case _NetTask.RaceRegulation.RACE_REG_HORSE_EVO:
					// Values 1 to 5 each test the awakening fields. 1 needs mEvoFuncFlag above 0
					// with mEvoHeredityFlag 1; 2 and 3 need mEvoFuncFlag above 0 with heredity 0;
					// 4 needs all three fields at 0; 5 needs mEvoFuncFlag above 0 with heredity 0
					// or 1. Any other value adds no text and changes nothing.
					if (mRegulationVal == (uint)1)
					{
						tempStr = "殿堂現役馬専用";
						event_text += tempStr;

						if (mCurrHorseData.mEvoFuncFlag > 0 && mCurrHorseData.mEvoHeredityFlag == 1)
						{
							result = true;
						}
						else
						{
							if (dialog)
							{
								cddb.setString(CommonDialog.ParamID.HorseName, tempStr);
								context.mCommonDialogDB.createDialog(CommonDialog.ID.Limited_lamppost, CommonDialog.onClickDefault);
								return true;
							}
							if (!is_text)
							{
								return true;
							}
						}
					}
					else if (mRegulationVal == (uint)2)
					{
						tempStr = "覚醒仔馬孫馬専用";
						event_text += tempStr;

						if (mCurrHorseData.mEvoFuncFlag > 0 && mCurrHorseData.mEvoHeredityFlag == 0)
						{
							result = true;
						}
						else
						{
							if (dialog)
							{
								cddb.setString(CommonDialog.ParamID.HorseName, tempStr);
								context.mCommonDialogDB.createDialog(CommonDialog.ID.Limited_lamppost, CommonDialog.onClickDefault);
								return true;
							}
							if (!is_text)
							{
								return true;
							}
						}
					}
					else if (mRegulationVal == (uint)3)
					{
						tempStr = "覚醒孫馬専用";
						event_text += tempStr;

						if (mCurrHorseData.mEvoFuncFlag > 0 && mCurrHorseData.mEvoHeredityFlag == 0)
						{
							result = true;
						}
						else
						{
							if (dialog)
							{
								cddb.setString(CommonDialog.ParamID.HorseName, tempStr);
								context.mCommonDialogDB.createDialog(CommonDialog.ID.Limited_lamppost, CommonDialog.onClickDefault);
								return true;
							}
							if (!is_text)
							{
								return true;
							}
						}
					}
					else if (mRegulationVal == (uint)4)
					{
						tempStr = "覚醒能力無専用";
						event_text += tempStr;
						if (mCurrHorseData.mEvoFuncFlag == 0 && mCurrHorseData.mEvoHeredityFlag == 0 && mCurrHorseData.mEvoBreedingLimit == 0)
						{
							result = true;
						}
						else
						{
							if (dialog)
							{
								cddb.setString(CommonDialog.ParamID.HorseName, tempStr);
								context.mCommonDialogDB.createDialog(CommonDialog.ID.Limited_lamppost, CommonDialog.onClickDefault);
								return true;
							}
							if (!is_text)
							{
								return true;
							}
						}
					}
					else if (mRegulationVal == (uint)5)
					{
						tempStr = "覚醒能力有専用";
						event_text += tempStr;
						if (mCurrHorseData.mEvoFuncFlag > 0 && mCurrHorseData.mEvoHeredityFlag == 0 || mCurrHorseData.mEvoFuncFlag > 0 && mCurrHorseData.mEvoHeredityFlag == 1)
						{
							Debug.Log("OK");
							result = true;
						}
						else
						{
							if (dialog)
							{
								cddb.setString(CommonDialog.ParamID.HorseName, tempStr);
								context.mCommonDialogDB.createDialog(CommonDialog.ID.Limited_lamppost, CommonDialog.onClickDefault);
								return true;
							}
							if (!is_text)
							{
								return true;
							}
						}
					}
					Debug.Log(tempStr);
					break;

				case _NetTask.RaceRegulation.RACE_REG_HORSE_AROUSAL_TYPE01:
					tempStr = "覚醒能力を持った競争馬専用";
					event_text += tempStr;
					// Refuses horses whose mEvoFuncFlag is above 0 and passes those at 0.
					if (mCurrHorseData.mEvoFuncFlag > 0)
					{
						if (dialog)
						{
							cddb.setString(CommonDialog.ParamID.HorseName, tempStr);
							context.mCommonDialogDB.createDialog(CommonDialog.ID.Limited_real_racehorse, CommonDialog.onClickDefault);
							return true;
						}
						if (!is_text)
						{
							return true;
						}
					}
					else
					{
						tempStr = "覚醒能力を持った競争馬専用";
						result = true;
					}
					Debug.Log(tempStr);
					break;

				case _NetTask.RaceRegulation.RACE_REG_ADAROUSAL:

					tempStr = "殿堂現役馬を除く覚醒能力を持った競争馬専用";
					event_text += tempStr;

					// Passes only horses with mEvoFuncFlag above 0 and mEvoHeredityFlag 0.
					if (mCurrHorseData.mEvoFuncFlag > 0 && mCurrHorseData.mEvoHeredityFlag == 0)
					{
						result = true;
					}

					else
					{
						if (dialog)
						{
							cddb.setString(CommonDialog.ParamID.HorseName, tempStr);
							context.mCommonDialogDB.createDialog(CommonDialog.ID.Limited_real_racehorse, CommonDialog.onClickDefault);
							return true;
						}
						if (!is_text)
						{
							return true;
						}
					}
					Debug.Log(tempStr);
					break;

				case _NetTask.RaceRegulation.RACE_REG_TURF_DIRT:
					// Text is set only for values 1 and 0, but any value passes when it equals
					// mGroundType.
					if (mRegulationVal == (uint)1)
					{
						tempStr = "ダート馬競争馬専用";
						event_text += tempStr;
					}
					else if (mRegulationVal == (uint)0)
					{
						tempStr = "芝馬競争馬専用";
						event_text += tempStr;
					}
					if (mRegulationVal == mCurrHorseData.mGroundType)
					{
						result = true;
					}
					else
					{
						if (dialog)
						{
							cddb.setString(CommonDialog.ParamID.HorseName, tempStr);
							context.mCommonDialogDB.createDialog(CommonDialog.ID.Limited_real_racehorse, CommonDialog.onClickDefault);
							return true;
						}
						if (!is_text)
						{
							return true;
						}
					}
					Debug.Log(tempStr);
					break;
			}
		}
		if (!result)
		{
			Debug.Log("nasi");
		}
		else
		{
			Debug.Log("ari");
		}
		if (iBreedConditionNumber == 0)///条件がないならば必ず無条件でOk
		{
			Debug.Log("0desu");
			result = true;
		}
	
		// Example: rules [SEX, 0] for a horse of matching sex. The first pass sets result, the 0
		// entry is not counted, so the count is 1 and false (allowed) is returned. A list made
		// only of zeros counts 0 and is always allowed.
		return !result;
		
	}

	/// <summary>
	/// Turns a vertical drag on the knob into a slide. PRESS stores the ray origin, and a release
	/// or drag-off more than Threshold away in y toggles the panel. Example: a press at y 100 and a
	/// release at 115 give +15, which is above 10 and upward, so a closed panel opens; a move of 8
	/// does nothing.
	/// </summary>
	void knobInputDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
				pressX_ = ptr.ray.origin.x;
				pressY_ = ptr.ray.origin.y;
				pressed_ = true;
				break;

			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
				if (pressed_)
				{
					float endY = ptr.ray.origin.y;

					float distanceY = endY - pressY_;

					//ドラッグが一定以上の距離ならスライド動作にする
					if (Threshold < Mathf.Abs(distanceY))
					{
						// Upward only opens and downward only closes, so a drag in the direction
						// of the current state changes nothing.
						if (0.0f <= distanceY)
						{
							//上方向へスライドされた
							if (state_ == State_Close)
							{
								changeState();
							}
						}
						else
						{
							//下方向へスライドされた
							if (state_ == State_Open)
							{
								changeState();
							}
						}
					}
				}
				pressed_ = false;
				break;

			case POINTER_INFO.INPUT_EVENT.TAP:
				// A tap clears the pending press, so no slide is taken from it.
				pressed_ = false;
				break;
		}
	}

	/// <summary>
	/// Freezes the selection. After the snap delegate is removed, scrolling no longer changes
	/// mCurrHorseData. When a horse is current, every item's button gets an empty handler and the
	/// list scrolls to that horse; otherwise the items are left as they are.
	/// </summary>
	public void disableDrag()
	{
		// 競争馬選択リストのスナップ処理を止める
		horseList_.RemoveItemSnappedDelegate(itemSnappedDelegate_);

		if (GameContext.instance.mCurrHorseData != null)
		{
			// 現在選択している競争馬を中心に持ってくる
			for (int i = 0; i < horseList_.Count; i++)
			{
				IUIListObject item = horseList_.GetItem(i);
				MatchHorseInfo matchHorseInfo = item.gameObject.GetComponent<MatchHorseInfo>();

				// ボタンの無効化
				matchHorseInfo.button_.SetValueChangedDelegate((IUIObject obj) => { });

				// 中央に持ってくる
				if (matchHorseInfo != null && GameContext.instance.mCurrHorseData == matchHorseInfo.horseData_)
				{
					horseList_.ScrollToItem(item, 0.1f);
				}
			}
		}
	}
}
