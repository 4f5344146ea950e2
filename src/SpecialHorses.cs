/*
 * Decides whether the current horse qualifies for an event bonus in the selected race and shows
 * the matching panel text. initialize reads the event schedule, clears race data on GameContext
 * and runs the check. Callers set the race with setRace_id, run SpecialHorses_EventHorses_Check,
 * and call Epratioget to compute boosted EP. setRaceNeedData then copies the results to
 * GameContext, and getRaceNeedData later shows them from there. Results are cached across checks
 * in spcheck, mCategory and the *_after fields.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// イベント当たり馬の表示
/// </summary>
public class SpecialHorses : MonoBehaviour
{
	/// <summary>
	/// イベント当たり馬オブジェクト
	/// </summary>
	public GameObject SpecialHorses_obj;

	public SpriteText textSpecialHorsesEPtext_;
	public SpriteText textSpecialReward_;

	private class EPRaceData
	{

		private uint		 mRegVal;
		private uint       	 mRegid;
		private ushort		 mCategory;
		private uint         mPointRatio;
		private ulong		 mTimeFrom;
		private ulong		 mTimeTwrd;
	}
	private ItemHorseDataParam itemHorseDataParam;


	private ulong horseDatamUniqueID;

	private List<uint>              mRegVal                		= new List<uint>();
	private List<uint>              mRegid         				= new List<uint>();

	private ushort                  mCategory 					;
	/// <summary>
	/// Starting values that mCategory_after and mRaceID_after keep until a config lookup has run.
	/// </summary>
	private ushort                  mCategory_after 			= 999;
	private ushort                  mRaceID_after 				= 999;
	private bool               		is_SpecialHorses               ;
	private ushort                  mRaceID 					;

	private List<ulong>             mTimeFrom 					= new List<ulong>();
	private List<ulong>             mTimeTwrd 					= new List<ulong>();
	private List<_NetTask.ObjectData> mReward 					= new List<_NetTask.ObjectData>();
	private List<uint>              mPointRatio 				= new List<uint>();
	private uint    				mPointRatio_display;

	private string					sp_item_text = string.Empty;
	private const string SPHORSE3 = "特攻馬";
	private const string SPHORSE26 = "競争馬";
	private string 					sp_example_text = string.Empty;
	private string                  lockText;
	/// <summary>
	/// Prefix marking a regulation line that the current horse satisfies.
	/// </summary>
	public const string				TextCleared = "【CLEAR】";

	private uint epsp;
	private uint ep;

	private GameContext gameContext_;

	private _NetTask.EventSchedule eventSchedule;


	/// <summary>
	/// Reference point for converting times to Unix seconds in FromDateTime.
	/// </summary>
	private static readonly System.DateTime UNIX_EPOCH = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);


	// Use this for initialization
	void Start()
	{
	
	}

	public void initialize()
	{
		gameContext_ = GameContext.instance;
		eventSchedule = gameContext_.mUserData.mEventSchedule;

		// A failed event check hides the panel, but the calls below still run.
		if (!SpecialHorses_EventCheck())
		{
			Debug.Log("　Initalize");			
			SpecialHorses_false();
		}

		setRaceNeedDataClear();
		SpecialHorses_Event_data_mng ();
		SpecialHorses_EventHorses_Check(gameContext_.mCurrHorseData); 
	}

	private bool spcheck;

	/// <summary>
	/// Resets every race-bonus field on GameContext, with a point ratio of 1 and empty texts.
	/// </summary>
	public void setRaceNeedDataClear()
	{
		gameContext_.mRegVal = 0u;
		gameContext_.mRegid = 0u;
		gameContext_.mCategory = 0;
		gameContext_.mCategory_after = 999;
		gameContext_.mTimeFrom = 0UL;
		gameContext_.mTimeTwrd = 0UL;
		gameContext_.mReward = null;
		gameContext_.mPointRatio = 1u;
		gameContext_.mPointRatio_display = 0u;
		gameContext_.sp_item_text = string.Empty;
		gameContext_.sp_example_text = string.Empty;
		gameContext_.epsp = 0u;
		gameContext_.ep = 0u;

	}
	/// <summary>
	/// Copies the category, display ratio, texts and EP values computed here; the regulation, time,
	/// reward and ratio fields are zeroed.
	/// </summary>
	public void setRaceNeedData()
	{
		gameContext_.mRegVal 		= 0u;
		gameContext_.mRegid = 0u;
		gameContext_.mCategory      = mCategory;
		gameContext_.mCategory_after 		= mCategory_after;
		gameContext_.mTimeFrom = 0UL;
		gameContext_.mTimeTwrd 		= 0UL; 
		gameContext_.mReward 		= null;
		gameContext_.mPointRatio 		= 0u;
		gameContext_.mPointRatio_display = mPointRatio_display;
		gameContext_.sp_item_text = sp_item_text;
		gameContext_.sp_example_text = sp_example_text;
		gameContext_.epsp = epsp;
		gameContext_.ep = ep;

	}
	/// <summary>
	/// Shows boosted EP only when it differs from the base EP and the base is nonzero; for example,
	/// ep 150 and epsp 180 shows "EP 180".
	/// </summary>
	public void getRaceNeedData()
	{
		if (GameContext.instance.epsp == GameContext.instance.ep || GameContext.instance.ep == 0)
		{
			SpecialHorses_obj.SetActive (false);
		}
		else
		{
			SpecialHorses_obj.SetActive (true);
			textSpecialHorsesEPtext_.Text = "EP " + GameContext.instance.epsp;
		}


	}



	public void SpecialHorses_false()
	{
		textSpecialHorsesEPtext_.Text = string.Empty;
		SpecialHorses_obj.SetActive (false);
	}

	public void SpecialHorses_true()
	{
		textSpecialHorsesEPtext_.Text = string.Empty;
		SpecialHorses_obj.SetActive (true);
	}


	/// <summary>
	/// An mEventID of 0 still goes through the time window and config checks below, which set the
	/// result. Both bounds are exclusive, in Unix seconds.
	/// </summary>
	public bool SpecialHorses_EventCheck()
	{
		if (0 == eventSchedule.mEventID)
		{
			is_SpecialHorses = false;
		}


		if	(	eventSchedule.mPlayEnd > System.Convert.ToUInt64(FromDateTime(DOCMTimeUtil.getLocalNow()))
			&&	System.Convert.ToUInt64(FromDateTime(DOCMTimeUtil.getLocalNow())) > eventSchedule.mPlayStart) 
			{
			is_SpecialHorses = true;
			} 
		else
		{
			is_SpecialHorses = false;
		}

		Debug.Log(eventSchedule.mEventID);

		if (is_SpecialHorses)
		{
			Debug.Log("true");
		}
		else
		{
			Debug.Log("false");
		}

		is_SpecialHorses = is_SpecialHorses && DOCMParam.checkEventBonusConfig_mEventID (eventSchedule.mEventID);
		if (is_SpecialHorses)
		{
			Debug.Log("SPevent true");
		}
		else
		{
			Debug.Log("SPevent false");
		}

		return is_SpecialHorses;
	}

	/// <summary>
	/// Must be set before SpecialHorses_EventHorses_Check, which compares it with the cached
	/// category.
	/// </summary>
	public void setRace_id(ushort mRaceID)
	{
		this.mRaceID = mRaceID;
	}

	public void SpecialHorses_Event_data_mng()
	{
		SpecialHorses_obj.SetActive (true);
		// Caches the item horse table used by the case 3 lookup.
		itemHorseDataParam = GameContext.instance.mItemHorseDataParam;

		bool a = DOCMParam.checkEventBonusConfig_mEventID (eventSchedule.mEventID);

	}


	/// <summary>
	/// EP 当たり馬切り替え
	/// </summary>
	public bool SpecialHorses_EventHorses_Check(_NetTask.HorseData horseData)
	{
		sp_example_text = string.Empty;
		sp_item_text = string.Empty;
		//イベント開催要チェック　EP　競馬場切り替え
		if (!is_SpecialHorses)
		{
			Debug.Log(" イベント開催無し");
			SpecialHorses_false();
			return false;
		}

		Debug.Log("イベント開催あり ");

		//レースのカテゴリ
		if (!spcheck && mRaceID_after == mRaceID)
		{
			SpecialHorses_false();
			return spcheck;
		}

		if (mRaceID == 0)
		{
			SpecialHorses_false();
			return spcheck;
		}

		// The lookup fills mRegVal, mRegid, mCategory, mReward and mPointRatio by ref. If
		// mCategory already equals mRaceID, the cached lists are reused.
		if (mRaceID != mCategory)
		{
			spcheck = DOCMParam.checkEventBonusConfig_RaceID (eventSchedule.mEventID, mRaceID, ref mRegVal, ref mRegid, ref mCategory, ref mReward, ref mPointRatio);
			mCategory_after = mCategory;
			mRaceID_after = mRaceID;
			horseDatamUniqueID = horseData.mUniqueID;
		}
		else
		{
			spcheck = true;
		}

		Debug.Log(mRegVal);
		Debug.Log(mRegid);

		bool check = true;
		lockText = string.Empty;

		// Entries are walked in order, and the first one that leaves check true shows the panel
		// and takes its point ratio. An id matching neither case leaves check as it was, so with
		// check starting true the loop stops there.
		for (int i = 0; i < mRegid.Count; i++)
		{

			//参加賞出たわ
			if (mRegid [i] != 0)
			{
				// mReward is indexed in step with mRegid, and each call replaces sp_item_text
				// rather than appending.
				setRewardItem (mReward [i].mObjectType, mReward [i].mNum, ref sp_item_text);
			}
			Debug.Log(sp_item_text);





	
			switch (mRegid [i])
			{
			// Passes when the current horse's sire or dam is the horse given by mRegVal[i]. The
			// lock line uses the sire text for sex type 1, and a failed lookup leaves check
			// unchanged.
			case 3:
				sp_example_text = SPHORSE3;
				TextTable raceSelectTable = GameStatic.instance.getTable(GameStatic.TableID.raceSelect);
				CommonDialog.CommonDialogDB commonDialogDB = GameContext.instance.mCommonDialogDB;


				_NetTask.HorseData	parentHorseData;
				if (itemHorseDataParam.TryGetItemHorseData(mRegVal[i], out parentHorseData))
				{
					commonDialogDB.setString(CommonDialog.ParamID.OwnerName, parentHorseData.mName);
					lockText += parentHorseData.mSexType
						== 1 ? commonDialogDB.getText(raceSelectTable.get("reg_parent_id_sir"))
						: commonDialogDB.getText(raceSelectTable.get("reg_parent_id_dam"));

					if (horseData.mSireID == mRegVal [i] || horseData.mDamID == mRegVal [i])
					{
						Debug.Log("失敗");
						check = true;

					}

					//特攻馬かどうか
					else
					{
						check = false;
					}
				}

				break;

			// Passes when the current horse is a gacha race horse with the same name as the listed
			// horse; a passing line gets the TextCleared prefix.
			case 26:

				sp_example_text = SPHORSE26;
				commonDialogDB = GameContext.instance.mCommonDialogDB;
				raceSelectTable = GameStatic.instance.getTable(GameStatic.TableID.raceSelect);

				_NetTask.HorseData horse;
				if (gameContext_.mItemHorseDataParam.TryGetItemHorseData(mRegVal[i], out horse))
				{
					commonDialogDB.setString(CommonDialog.ParamID.OwnerName, horse.mName);
					lockText += commonDialogDB.getText(raceSelectTable.get("reg_horse"));

					if (horseData.IsGatchaRaceHorse()	&& horse.mName == horseData.mName)
					{
						check = true;
						lockText = TextCleared + lockText;
					}
					else
					{
						check = false;
					}

					Debug.Log(lockText);
				}

				break;

			default:
				sp_example_text = string.Empty;
				break;
			}

			if (check)
			{
				SpecialHorses_true();
				if(sp_item_text == null || sp_item_text == string.Empty)
				{
					textSpecialReward_.Text = string.Empty;
					textSpecialHorsesEPtext_.Text = "イベント開催中";

				}
				else
				{
					textSpecialReward_.Text = "参加賞";
					textSpecialHorsesEPtext_.Text = string.Empty + sp_item_text;
				}

				// mPointRatio is indexed in step with mRegid.
				mPointRatio_display = mPointRatio[i];

				break;
			}


		}

		// A category mismatch or a failed lookup hides the panel and zeroes the bonus. A failing
		// regulation below then reshows the panel, and its text wins.
		if (mRaceID != mCategory || !spcheck)
		{
			SpecialHorses_false();
			textSpecialHorsesEPtext_.Text = "イベント休止中";
			mPointRatio_display = 0;
		}
		if (!check)
		{
			SpecialHorses_true();
			textSpecialReward_.Text = string.Empty;
			textSpecialHorsesEPtext_.Text = "イベント開催中";
			mPointRatio_display = 0;
		}


		// With no regulation entries, check stays true.
		return check;
		
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void _update()
	{


	}

	/// <summary>
	/// Stores the base EP and the EP raised by mPointRatio_display percent, with integer division.
	/// For example, 150 with ratio 20 gives 150 × 120 / 100 = 180.
	/// </summary>
	public uint Epratioget(ushort ep_)
	{
		int A = ep_;
		ep = System.Convert.ToUInt32(A);
		epsp = System.Convert.ToUInt32(A) * (100+ mPointRatio_display) / 100;
		return System.Convert.ToUInt32(A) * (100+ mPointRatio_display) / 100;
	}


	/// <summary>
	/// Returns false and leaves item_name untouched for item 0. One fixed id gets "???", horse
	/// items get the horse name, and other objects get "name x count". A failed object lookup keeps
	/// the old name but still returns true.
	/// </summary>
	public bool setRewardItem(ushort itemID, uint numItems, ref string item_name)
	{
		bool ret = false;
		if (itemID == 0)
		{
			return ret;
		}

		ret = true;

	
		if (itemID == 2469)
		{
			item_name = "???";
		}
		else if (ObjectUtil.isItemHorse(itemID))
		{
			// 馬ID
			_NetTask.HorseData horseData = ObjectUtil.getHorseDataFromItemID(itemID);
			item_name = horseData.mName;
		}
		else
		{
			ObjectParam.ObjectInfo objectInfo;
			if (GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)itemID, out objectInfo))
			{
				var str_builder = GameStatic.getTempStrBuilder();
				str_builder.AppendFormat("{0}x{1}", objectInfo.mName, numItems);

				item_name = str_builder.ToString();
			}
		}

		return ret;
	}

	/// <summary>
	/// Counts only entries with id 26 whose value resolves to an item horse, adding one lock line
	/// for each. A line is prefixed with TextCleared when it equals the current horse's
	/// mBreedingItemID. Returns true only when at least one such entry exists and none is cleared.
	/// </summary>
	public static bool checkRegulationHorseItemID(GameContext gameContext, out int numRegulations, out string lockText, _NetTask.RaceInformation raceInfo)
	{
		lockText = string.Empty;	// 施錠テキスト

		CommonDialog.CommonDialogDB	commonDialogDB = gameContext.mCommonDialogDB;
		TextTable raceSelectTable = GameStatic.instance.getTable(GameStatic.TableID.raceSelect);
		System.Text.StringBuilder stringBuilder = GameStatic.getRaceRequlationStringBuilder();
		numRegulations = 0;	// 出走条件の数.
		int cntClear = 0;	// クリアした出走条件の数.

		_NetTask.HorseData	horseData = gameContext.mCurrHorseData;

		for (int i = 0; i < raceInfo.mRaceRegID.Length; ++i)
		{
			if (raceInfo.mRaceRegID[i] != 26u)
			{
				continue;
			}

			_NetTask.HorseData	horse;
			if (gameContext.mItemHorseDataParam.TryGetItemHorseData(raceInfo.mRegVal[i], out horse))
			{
				++numRegulations;

				commonDialogDB.setString(CommonDialog.ParamID.OwnerName, horse.mName);
				string	str = commonDialogDB.getText(raceSelectTable.get("reg_horse"));

				// A newline goes before each line after the first one in the builder.
				if (0 < stringBuilder.Length)
				{
					stringBuilder.AppendLine();
				}

				if (raceInfo.mRegVal[i] != horseData.mBreedingItemID)
				{
					stringBuilder.Append(str);
				}
				else
				{
					++cntClear;
					stringBuilder.Append(TextCleared);
					stringBuilder.Append(str);
				}
			}
		}

		lockText = stringBuilder.ToString();

		return (0 < numRegulations) && !(0 < cntClear);
	}


	private ulong FromDateTime(System.DateTime dateTime)
	{
		// Converting to UTC before subtracting the UTC epoch gives Unix seconds, and the cast
		// truncates the fraction.
		double dtToConvert = (dateTime.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;

		return (ulong)dtToConvert;

	}

	private System.DateTime FromUnixTime(ulong unixTime)
	{

		// Adds the seconds to a local-kind 1970 base, with no UTC conversion.
		return new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Local).AddSeconds(unixTime);

	}


}
