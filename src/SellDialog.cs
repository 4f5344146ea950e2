/*
 * Drives a two-wheel picker dialog used for three jobs: choosing how many of an item to sell,
 * picking a nickname from prefix and suffix lists, or entering a birth year and month. Each setup
 * method records its mode in selectType and fills builder0_ (ones, suffix or month) and builder1_
 * (tens, prefix or year). It also hooks snap callbacks that keep the comment line in step and
 * wires the buttons. OK and close both report through onFinishDelegate_ and then clear it, so each
 * setup yields at most one result.
 */
using System;
using System.Text;
using UnityEngine;




public class SellDialog : MonoBehaviour
{
	//--------------------------------------------------------------------------
	//	メンバ変数
	//--------------------------------------------------------------------------

	public delegate void OnFinishDelegate(uint num0, uint num1);

	// 選択タイプ.
	private enum SelectType
	{
		SellItem = 0,
		NickName,
		Birth,
	}

	// 生年月 選択列タイプ.
	public enum SelectBirthType
	{
		Year = 0,
		Month,
		MonthAtCurrentYear,
	}

	private SelectType selectType = SelectType.SellItem;
	private SelectBirthType selectBirthType = SelectBirthType.Year;
	private uint currentYear_ = 0;
	private uint currentMonth_ = 0;
	private bool isSelectedCurrentYear = false;

	// 不正数値.
	public const uint Invalid = 0xffffffff;

	// シーン呼出側参照. 説明文.
	public SpriteText comment_;		// 空シーンで入れられるように.

	// シーン呼出側参照. タイトル.
	public SpriteText title_;

	// シーン呼出側参照. 桁1.
	public ShopPriceMenuBuilder builder0_;

	// シーン呼出側参照. 桁2.
	public ShopPriceMenuBuilder builder1_;

	// シーン呼出側参照. CLOSE.
	public UIButton close_;

	// シーン呼出側参照. OKボタン.
	public UIButton ok_;

	// 売却アイテム番号.
	private _NetTask.ObjectData item_;

	// 終了デリゲート.
	OnFinishDelegate onFinishDelegate_;

	//--------------------------------------------------------------------------
	//	メンバ関数
	//--------------------------------------------------------------------------

	public void set(_NetTask.ObjectData item, OnFinishDelegate onFinishDelegate)
	{
		// Item sale mode stores the item, whose mNum bounds the count, together with the callback.
		// It returns before wiring any buttons if the object type is unknown.
		selectType = SelectType.SellItem;

		item_ = item;

		onFinishDelegate_ = onFinishDelegate;

		ObjectParam.ObjectInfo info;
		if (!GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)item.mObjectType, out info))
		{
			return;
		}

		comment_.Text = System.String.Format("{0}（{1}DP）を売却します。", info.mName, info.mSellDP);

		// Wheel start positions come from the held count: 37 gives tens 3 and ones 9, 7 gives tens
		// 0 and ones 7, and anything above 99 starts both wheels at 9.
		uint index1 = item.mNum / 10;
		uint index0 = item.mNum >= 10 ? 9 : item.mNum - (index1*10);
		if( index1 > 9 ) {
			index1 = 9;
			index0 = 9;
		}

		builder0_.init((int)index0);
		builder1_.init((int)index1);
		// Only the tens wheel gets a snap callback, and that callback re-limits the ones wheel.
		builder1_.addSnappedDelegate(OnTenthItemSnappedDelegate);

		close_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);	// 戻る.
		close_.SetValueChangedDelegate(OnClickClose);

		ok_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);		// OK.
		ok_.SetValueChangedDelegate(OnClickOK);
	}

	public void setRankNames(OnFinishDelegate onFinishDelegate)
	{
		selectType = SelectType.NickName;
		onFinishDelegate_ = onFinishDelegate;

		title_.Text = "称号を選択してください";
		comment_.Text = string.Empty;

		_NetTask.UserData userData = GameContext.instance.mUserData;


		ushort[] safixs_ = new ushort[]
		{
			128,
			384,
			768,
			2511,
		};

		ushort[] safix_names = new ushort[]
		{
			256,	// 壮馬.
			512,	// ホース.
			1024,	// 競馬ファン.
			3998,	// 風見☆横綱.
		};

		// builder0_ takes the suffix lists and the player's stored nickname[1], while builder1_
		// takes the prefix lists and nickname[0].
		builder0_.currentIndex_		= 0;
		builder0_.initNickName(safixs_, safix_names, userData.mPlayData.mNickName[1], false);
		builder0_.addSnappedDelegate(OnSafixSnappedDelegate);

		ushort[] prefixs_ = new ushort[]
		{
			0,

			256,
			512,
			1024,
		};

		ushort[] prefix_names = new ushort[]
		{
			128,	// 黒の生産者の.
			384,	// 希望に満ちた.
			768,	// サラブレッドの.
			2511,	// 笑わない.
		};

		builder1_.currentIndex_	= 0;
		builder1_.initNickName(prefixs_, prefix_names, userData.mPlayData.mNickName[0], true);
		builder1_.addSnappedDelegate(OnPrefixSnappedDelegate);


		close_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);	// 戻る.
		close_.SetValueChangedDelegate(OnClickClose);

		ok_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);		// OK.
		ok_.SetValueChangedDelegate(OnClickOK);

		setNameComment( userData.mPlayData.mNickName[0], userData.mPlayData.mNickName[1] );
	}

	public static string createName(ushort prefix, ushort safix)
	{
		// Both values go through getNickNameType, with true marking the prefix. The joined name is
		// wrapped in 【】 and copied out of the shared builder before it is returned.
		string name = DOCMStringUtil.getOwnerNickNameFromObjectType(ObjectUtil.getNickNameType(prefix, true), ObjectUtil.getNickNameType(safix, false));
		
		System.Text.StringBuilder sb = GameStatic.TempStrBuilder;
		sb.Length = 0;
		sb.AppendFormat("【{0}】", name);
		return sb.ToString();
	}

	private void setNameComment(ushort prefix, ushort safix)
	{
		comment_.Text = createName(prefix, safix);
	}

	public void setBirthYearMonth(OnFinishDelegate onFinishDelegate, uint currentYear, uint currentMonth)
	{
		selectType = SelectType.Birth;
		onFinishDelegate_ = onFinishDelegate;

		title_.Text = "お客様の生年月を入力してください。";
		comment_.Text = string.Empty;

		currentYear_ = currentYear;
		currentMonth_ = currentMonth;

		// startYear, 25 below currentYear, seeds the year wheel; the month wheel is seeded with 1
		// and is given the current month first.
		uint startYear = currentYear - 25;

		builder0_.currentIndex_		= 0;

		builder0_.setCurrentMonth(currentMonth_);
		
		builder0_.initBirth(1, SelectBirthType.Month);
		builder0_.addSnappedDelegate(OnMonthSnappedDelegate);

		builder1_.currentIndex_		= 0;

		builder1_.initYearList(currentYear);

		builder1_.initBirth(startYear, SelectBirthType.Year);
		builder1_.addSnappedDelegate(OnYearSnappedDelegate);

		// Close is hidden here, so this mode can end only through OK.
		close_.gameObject.SetActive(false);

		ok_.soundOnClick = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);		// OK.
		ok_.SetValueChangedDelegate(OnClickOK);
		
		// The comment starts from both wheels' first entries.
		setBirthYearMonthComment( 0, 0 );
	}


	/// <summary>
	/// yearIndex and monthIndex are wheel positions. Each builder turns its position into display
	/// text, and the two are joined year first.
	/// </summary>
	public string createBirth(ushort yearIndex, ushort monthIndex)
	{
		string year = builder1_.GetBirthDisplay(yearIndex, SelectBirthType.Year);
		string month = builder0_.GetBirthDisplay(monthIndex, SelectBirthType.Month);
		string date = year + month;
		
		System.Text.StringBuilder sb = GameStatic.TempStrBuilder;
		sb.Length = 0;
		sb.AppendFormat("【{0}】", date);

		return sb.ToString();
	}
	
	private void setBirthYearMonthComment(ushort yearIndex, ushort monthIndex)
	{
		comment_.Text = createBirth(yearIndex, monthIndex);
	}

	//--------------------------------------------------------------------------
	//	コールバック
	//--------------------------------------------------------------------------
	private void OnTenthItemSnappedDelegate(IUIListObject item)
	{
		// 選択された値より小さくなるように、推奨数をおしゃれに調整する.
		uint num = item_.mNum;
		// Caps the ones wheel so tens and ones stay within the held count. With 37 held, tens 3
		// leaves 7 and the ones wheel resets to 7, while tens 1 leaves 27 and it resets to 9.
		num -= (uint)item.Index*10;
		int index0=num >= 9 ? 9 : (int)num;

		builder0_.reset(index0);
	}

	// 漢字名[称号].
	private void OnPrefixSnappedDelegate(IUIListObject item)
	{
		// 名前を作って表示.
		setNameComment( builder1_.selectedItem(), builder0_.selectedItem() );
	}

	// ひらがな名[名前].
	private void OnSafixSnappedDelegate(IUIListObject item)
	{
		// 名前を作って表示.
		setNameComment( builder1_.selectedItem(), builder0_.selectedItem() );
	}

	// 年.
	private void OnYearSnappedDelegate(IUIListObject item)
	{
		// 現在年を選択した場合.
		if( builder1_.GetSelectedBirthNum(SelectBirthType.Year)==currentYear_ ) {
			// The flag records that the month list was rebuilt for the current year. The normal
			// list is then restored only when moving off that year, not on every year snap.
			isSelectedCurrentYear = true;
			
			// 月初期化(現在年の場合は非表示設定の場合があるので).
			builder0_.initBirthWithSetCurrentSelectedBirthNum(SelectBirthType.MonthAtCurrentYear);
		}
		// 現在年じゃない場合は月リスト設定.
		else if( true == isSelectedCurrentYear ) {
			isSelectedCurrentYear = false;
			builder0_.initBirthWithSetCurrentSelectedBirthNum(SelectBirthType.Month);
		}
		// 名前を作って表示.
		setBirthYearMonthComment( builder1_.selectedItem(), builder0_.selectedItem() );
	}

	// 月.
	private void OnMonthSnappedDelegate(IUIListObject item)
	{
		// 名前を作って表示.
		setBirthYearMonthComment( builder1_.selectedItem(), builder0_.selectedItem() );
	}

	// 閉じるボタンコールバック.
	void OnClickClose(IUIObject obj)
	{
		builder1_.removeSnappedDelegate(OnTenthItemSnappedDelegate);
		builder0_.removeSnappedDelegate(OnSafixSnappedDelegate);
		builder1_.removeSnappedDelegate(OnPrefixSnappedDelegate);

		if (null != onFinishDelegate_)
		{
			// Closing in sell or birth mode reports 0,0, while closing in nickname mode reports
			// Invalid (all bits set) for both values.
			uint n = 0;

			// タイプ別に変更する.
			switch( selectType ) {
				case SelectType.SellItem:	n = 0;			break;	// パークの売却アイテム.
				case SelectType.NickName:	n = Invalid;	break;	// 称号名の設定.
				case SelectType.Birth:		n = 0;			break;	// 生年月の選択.
			}

			onFinishDelegate_(n, n);
			onFinishDelegate_ = null;
		}
	}

	// OKボタンコールバック.
	void OnClickOK(IUIObject obj)
	{
		// タイプ別に変更する.
		switch( selectType ) {
			case SelectType.SellItem:
				// The count is ones plus ten times tens, capped at the held amount. Picking 3 and
				// 9 with 37 held gives 39, which is reported as 37, and the second value is always
				// 0.
				uint num = builder0_.selected();
				num += builder1_.selected()*10;
				if( num > item_.mNum) {
					num = item_.mNum;
				}

				builder1_.removeSnappedDelegate(OnTenthItemSnappedDelegate);
				if (null != onFinishDelegate_)
				{
					onFinishDelegate_(num, 0);
					onFinishDelegate_ = null;
				}
				break;

			case SelectType.NickName:
				// デリゲート登録解除.
				builder0_.removeSnappedDelegate(OnSafixSnappedDelegate);
				builder1_.removeSnappedDelegate(OnPrefixSnappedDelegate);

				if (null != onFinishDelegate_)
				{
					// The prefix wheel value is reported first and the suffix second, the same
					// order createName takes.
					onFinishDelegate_(builder1_.selectedItem(), builder0_.selectedItem());
					onFinishDelegate_ = null;
				}
				break;

			case SelectType.Birth:
				// デリゲート登録解除.
				builder0_.removeSnappedDelegate(OnMonthSnappedDelegate);
				builder1_.removeSnappedDelegate(OnYearSnappedDelegate);

				// Birth mode reports the selected year and month numbers rather than wheel
				// positions.
				if (null != onFinishDelegate_)
				{
					// 10進化して返す.
					onFinishDelegate_(builder1_.GetSelectedBirthNum(SelectBirthType.Year), builder0_.GetSelectedBirthNum(SelectBirthType.Month));
					onFinishDelegate_ = null;
				}
				break;
		}
	}
}
