/*
 * Shows one passport's card on screen: its reward items, its price, how much use is left, and a
 * button to buy it. setPassport copies the item list, schedule, passport info and user passport
 * entry for one ID out of GameStatic.instance.passportStatic. ItemCard_set then spawns the item
 * cards and sets four visibility flags. Next, DisplayOnOFF turns those flags, datatype and the
 * clock into a six-slot bool array, and setActive applies it. Update repeats DisplayOnOFF every
 * frame. Buying runs OnClickPassportCP, then the confirmation dialog, then the Purchase coroutine
 * on Passportpaket, and ends in PurchaseFinishedCoroutine_list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class Passportlist : MonoBehaviour
{
	// ================================================================
	// 定数定義
	// ================================================================
	private const ulong ENDTIME = 4102412400UL;	// 2100/1/1 00:00:00 JST
	/// <summary>
	/// 14400 seconds, added to the start of the Unix day after the last receive to get the reset
	/// time of a count-based passport.
	/// </summary>
	private const ulong TIME4 = (60 * 60 * 4);			// 4時間

	/// <summary>
	/// Compared with mPassportType in ItemCard_set and DisplayOnOFF; any other value matches
	/// neither the day-based nor the count-based branch.
	/// </summary>
	private const byte MPASSPORTTYPE_data = 1;		// 日数制
	private const byte MPASSPORTTYPE_count = 2;		// 回数制

	/// <summary>
	/// Compared with the schedule's mPayObj.mObjectType to pick both the price label and which
	/// balance OnClickPassportCP checks.
	/// </summary>
	private const ushort CPTOLL = 19;				// 有料CP
	private const ushort CPFREE = 13;				// 無料CP
	/// <summary>
	/// Label prefixes; CPFREESTRING is also the default label when the pay type matches neither
	/// code.
	/// </summary>
	private const string CPTOLLSTRING = "有料CP";
	private const string CPFREESTRING = "CP";

	/// <summary>
	/// Stays empty when no PassportInfo exists for the ID, and is then shown empty in the purchase
	/// confirmation message.
	/// </summary>
	private string mPassportName = string.Empty;
	/// <summary>
	/// Created anew on each setPassport, so setPassport must run before a purchase is started.
	/// </summary>
	private Passportpaket passportpaket;
	/// <summary>
	/// Looked up by scene path on each click and again after a successful purchase; it supplies the
	/// CP balances.
	/// </summary>
	private GameObject passportPurchase;

	// ================================================================
	// メンバ変数定義
	// ================================================================
	/// <summary>
	/// 現在の時間を取得
	/// </summary>
	private DateTime now = DOCMTimeUtil.getLocalNow();
	/// <summary>
	/// 現在の時間をulong型に変換
	/// </summary>
	private ulong now_uni = DOCMTimeUtil.FromDateTime(DOCMTimeUtil.getLocalNow());

	/// <summary>
	/// パスポートで取得できるアイテム詳細
	/// </summary>
	private List<_NetTask.PassportItem> myItem = new List<_NetTask.PassportItem>();

	/// <summary>
	/// パスポートのスケジュールを
	/// </summary>
	private _NetTask.PassportSchedule mySchedule = new _NetTask.PassportSchedule();

	/// <summary>
	/// パスポート情報を格納
	/// </summary>
	private _NetTask.PassportInfo myPass = new _NetTask.PassportInfo();

	/// <summary>
	/// ユーザーのパスポート情報を格納
	/// </summary>
	private _NetTask.UserPassportInfo myUSERPass = new _NetTask.UserPassportInfo();

	/// <summary>
	/// パスポートの購入状況を取得
	/// </summary>
	private bool is_passportPurchase = true;

	/// <summary>
	/// パスポートの種類を取得
	/// </summary>
	private int datatype;

	/// <summary>
	/// Price label written by setPassport and rewritten by OnClickPassportCP.
	/// </summary>
	public SpriteText text;

	/// <summary>
	/// Remaining-uses or countdown text, recomputed every frame by DisplayOnOFF.
	/// </summary>
	public SpriteText passportRemainingtext;

	/// <summary>
	/// Parent of every spawned item card; ItemCard_set moves it to a fixed world position.
	/// </summary>
	public GameObject PassportDisplay;
	/// <summary>
	/// The four panels below are driven by slots 0 to 3 of the array that setActive receives.
	/// </summary>
	public GameObject PassportBuy;
	public GameObject PassportTodayNext;
	public GameObject PassportToday;
	public GameObject PassportTomorrow;
	/// <summary>
	/// Only ever hidden, in setPassport.
	/// </summary>
	public GameObject passport_extend;
	public GameObject buttonPassportExample_obj;
	public GameObject buttonPassporDaysleft_obj;
	/// <summary>
	/// Driven by slot 4, the buy button.
	/// </summary>
	public GameObject buttonPassportCp_obj;
	/// <summary>
	/// Driven by slot 5, the remaining-state button.
	/// </summary>
	public GameObject buttonPassportRemaining_obj;

	// パスポート概要ボタン
	public UIButton buttonPassportExample;
	// 現在日数除くボタン
	public UIButton buttonPassporDaysleft;
	// 当日プレボタン
	public UIButton buttonPassportCp;
	// パスポート購入後ボタン
	public UIButton buttonPassportRemaining;
	/// <summary>
	/// パスポートidが格納されている
	/// </summary>
	private uint mPassportID ;

	/// <summary>
	/// Passed to the overview web view; Convert.ToInt32 throws OverflowException for an ID above
	/// int.MaxValue.
	/// </summary>
	private int id;

	public GameObject passpor_today1;
	public GameObject passpor_today2;
	public GameObject passpor_today3;
	public GameObject passport_buy1;
	public GameObject passport_buy2;
	public GameObject passport_buy3;
	public GameObject passportToday;
	public GameObject passportBuy;

	/// <summary>
	/// Instantiates each item-card prefab under PassportDisplay.
	/// </summary>
	public CardSet cardSet_;

	// ================================================================
	// メソッド
	// ================================================================
	//パスポートの表示個数::RENEW
	private int count = 1;


	//表示時間切り替え用
	private bool nowobjectflag;

	//次が現在の時間から表示されてる時の用
	private bool nownextobjectflag;

	//本日表示されているか通知処理
	private bool todayobjectflag;
	//明日・明後日表示されているか通知処理
	private bool nextobjectflag;

	/// <summary>
	/// When true, DisplayOnOFF hides slots 2 to 5 no matter what the other flags say.
	/// </summary>
	private bool	purchaseIntertvalflag;



	/// <summary>
	/// パスポートの現在日数情報で使用
	/// </summary>
	private ulong mDateFrom;

	/// <summary>
	/// パスポートの有効期限で使用
	/// </summary>
	private ulong mDateTwrd;

	/// <summary>
	/// パスポートの回数制限
	/// </summary>
	private ulong mMaxReceiveCount;

	/// <summary>
	/// 最終更新日
	/// </summary>
	private ulong mNextPurchaseDate;

	/// <summary>
	/// パスポートの受け取った上限数
	/// </summary>
	private uint mLastReceivedDay;

	/// <summary>
	/// パスポートの受け取った上限数（時間）
	/// </summary>
	private ulong mLastReceivedDatetime;

	/// <summary>
	/// パスポートのCP状態
	/// </summary>
	private ushort mPayObjmObjectType;

	/// <summary>
	/// パスポートのCPの値段
	/// </summary>
	private uint mPayObjmNum;

	/// <summary>
	/// パスポートの種類
	/// </summary>
	private byte mPassportType;

	/// <summary>
	/// パスポートの目的地
	/// </summary>
	private ulong mySchedule_mDateTwrd;


	/// <summary>
	/// All four buttons share one click sound. The overview button opens a web view, the CP button
	/// starts a purchase, and the other two go to an empty handler.
	/// </summary>
	void Start()
	{
		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.kettei);

		buttonPassportExample.soundOnClick = soundOnClick;
		buttonPassporDaysleft.soundOnClick = soundOnClick;
		buttonPassportCp.soundOnClick = soundOnClick;
		buttonPassportRemaining.soundOnClick = soundOnClick;

		buttonPassportExample.SetValueChangedDelegate(OnClickPassportExample);
		buttonPassporDaysleft.SetValueChangedDelegate(OnClickPassportExampleright);
		buttonPassportCp.SetValueChangedDelegate(OnClickPassportCP);
		buttonPassportRemaining.SetValueChangedDelegate(OnClickPassportExampleright);

	}


	/// <summary>
	/// datatype picks the display mode used by DisplayOnOFF (1 for buyable, 2 or 3 for owned, 0 or
	/// 4 for all off).
	/// </summary>
	public void setPassport( int datatype,uint mPassportID)
	{		
		now = DOCMTimeUtil.getLocalNow();
		now_uni = DOCMTimeUtil.FromDateTime(now);

		// Same ID as an int for the web view URL builder.
		id = Convert.ToInt32 (mPassportID);

		passportpaket = new Passportpaket();
		passportpaket.initialize();

		this.mPassportID = mPassportID;
		this.datatype = datatype;

		//パスポートで取得できるアイテムリスト
		this.myItem = GameStatic.instance.passportStatic.PassportItemList
			.Where(x => x.Key == mPassportID)
			.FirstOrDefault().Value;

		//次回の購入日情報を格納
		this.mySchedule = GameStatic.instance.passportStatic.ScheduleList
			.Where(x => x.Key == mPassportID)
			.FirstOrDefault().Value;
		
		//パスポートの情報を格納
		this.myPass = GameStatic.instance.passportStatic.PassportInfoList
			.Where(x => x.Key == mPassportID)
			.FirstOrDefault().Value;
	
		//ユーザーのパスポート情報を格納
		this.myUSERPass = GameStatic.instance.passportStatic.UserPassportInfoList
			.Where(x => x.Key == mPassportID)
			.FirstOrDefault().Value;
		//初期オブジェクトの表示設定
		passport_extend.SetActive (false);

		// Hidden up front; DisplayOnOFF sets it again later through slot 3.
		PassportTodayNext.SetActive (false);

		buttonPassportExample_obj.SetActive (false);
		buttonPassporDaysleft_obj.SetActive (false);

		
		//パスポート情報
		if (myPass != null) {
			//パスポートの種類を取得
			this.mPassportType = myPass.mPassportType;	
			this.mPassportName = myPass.mPassportName;
		}

		//次回購入日
		if (mySchedule != null) {
			
			// Price type and amount are cached here so the purchase check can use them without
			// touching mySchedule.
			mPayObjmObjectType = mySchedule.mPayObj.mObjectType;
			mPayObjmNum = mySchedule.mPayObj.mNum;
			mySchedule_mDateTwrd = mySchedule.mDateTwrd;

			// With type 19 and mNum 300 the label reads "有料CP300"; any other type shows just
			// "300". Concatenating string.Empty turns the uint into text.
			if (mPayObjmObjectType == CPTOLL) {
				text.Text = CPTOLLSTRING + mySchedule.mPayObj.mNum + string.Empty;//有料CP
			} else {
				text.Text = mySchedule.mPayObj.mNum + string.Empty;//CP
			}
		}
		
		//ユーザーのパスポート情報
		if (myUSERPass != null) {
			//次回の購入日
			this.mNextPurchaseDate = myUSERPass.mNextPurchaseDate;
			//最終更新日
			this.mLastReceivedDay = myUSERPass.mLastReceivedDay;
			// The timestamps copied here are Unix seconds, compared directly with now_uni.
			this.mLastReceivedDatetime = myUSERPass.mLastReceivedDatetime;
			//回数制限
			this.mMaxReceiveCount = myUSERPass.mMaxReceiveCount;
			//現在日数
			this.mDateFrom = myUSERPass.mDateFrom;
			this.mDateTwrd = myUSERPass.mDateTwrd;
		}
		
		// Must run before DisplayOnOFF, because DisplayOnOFF copies the flags that ItemCard_set
		// sets.
		ItemCard_set();
		DisplayOnOFF ();

	}


	// ************************************************************
	//	Onの表示タイプ取りに行く
	// ************************************************************
	private void DisplayOnOFF(){
		// The clock is re-read on every call, because Update calls this once per frame.
		now = DOCMTimeUtil.getLocalNow ();
		now_uni = DOCMTimeUtil.FromDateTime (now);

		// Slots: 0 PassportBuy, 1 PassportToday, 2 PassportTomorrow, 3 PassportTodayNext, 4 the
		// buy-CP button object, 5 the remaining button object.
		bool[] passport_gameobject_activechecck = Enumerable.Repeat(false, 6).ToArray();

		passport_gameobject_activechecck[0] = false;

		//表示タイプ0 エラー
		if (datatype == 1) {
			// Not yet owned, so only the buy button shows.
			passport_gameobject_activechecck[4] =  true;
			passport_gameobject_activechecck [5] = false;
		
			//表示タイプ2 購入のしてんもしくは購入ずみ		
		} else if (datatype == 4 || datatype == 0) {
			// Everything off. PurchaseFinishedCoroutine_list moves to 4 after a successful
			// purchase.
			passport_gameobject_activechecck[0] = false;
			passport_gameobject_activechecck[1] = false;
			passport_gameobject_activechecck[2] = false;
			passport_gameobject_activechecck[3] = false;
			passport_gameobject_activechecck[4] = false;
			passport_gameobject_activechecck[5] = false;
			
			//表示タイプ1 購入済み
		} else if (datatype == 2 || datatype == 3) {
			// Owned, so by default the remaining button shows instead of the buy button.
			passport_gameobject_activechecck[4] =  false;
			passport_gameobject_activechecck [5] = true;

			//場合次回の値段を変更するとき			
			if (DOCMTimeUtil.FromUnixTime((System.UInt64)Convert.ToUInt32 (mNextPurchaseDate)) < now) {
				passport_gameobject_activechecck[3] = true;
				passport_gameobject_activechecck[4] = true;
				passport_gameobject_activechecck[5] = false;
			}

			// Time left until expiry and until the next purchase date; either one is negative once
			// that moment has passed.
			TimeSpan passport_day = DOCMTimeUtil.FromUnixTime((System.UInt64)Convert.ToUInt32 (mDateTwrd))-now;
			TimeSpan passport_count = DOCMTimeUtil.FromUnixTime((System.UInt64)Convert.ToUInt32 (mNextPurchaseDate))-now;

			// Count-based passports show the uses left first: max 7 with 3 received gives "後 4 回".
			// Day-based ones show time until expiry, then the countdown to the next purchase date,
			// then "終了" if there is no schedule. If no branch matches, the text keeps the value it
			// had.
			if (mMaxReceiveCount > mLastReceivedDay && mPassportType == MPASSPORTTYPE_count) {
				passportRemainingtext.Text = "後 " + (mMaxReceiveCount - mLastReceivedDay) + " 回";
			
			} else if (mPassportType == MPASSPORTTYPE_data && mDateTwrd > now_uni) {
				passportRemainingtext.Text = DOCMStringUtil.getRaceTimestring_data_passport_count (passport_day,"後 ");
			} else if (mNextPurchaseDate > now_uni) {
				passportRemainingtext.Text = DOCMStringUtil.getRaceTimestring_data_passport (passport_count,"まで後");
			} else if (mySchedule == null) {
				
				passport_gameobject_activechecck[2] = false;
				passport_gameobject_activechecck[3] = false;
				passportRemainingtext.Text = "終了";
			}
		}
		// The item flags from ItemCard_set overwrite slots 0 to 3 whatever datatype chose.
		passport_gameobject_activechecck[0] = nowobjectflag;
		passport_gameobject_activechecck[1] = todayobjectflag;
		passport_gameobject_activechecck[2] = nextobjectflag;
		passport_gameobject_activechecck[3] = nownextobjectflag;
		if(purchaseIntertvalflag){
			passport_gameobject_activechecck[2] = false;
			passport_gameobject_activechecck[3] = false;
			
			passport_gameobject_activechecck[4] = false;
			passport_gameobject_activechecck[5] = false;
		}

		// Runs last, so a missing schedule always shows the remaining button and hides the buy
		// button.
		if (mySchedule == null) {
			passport_gameobject_activechecck[4] = false;
			passport_gameobject_activechecck[5] = true;
		}


		setActive (passport_gameobject_activechecck);
	}
	
	// ************************************************************
	//	判定
	// ************************************************************
	private void setActive(bool[] passport_gameobject_activechecck)
	{
		// Maps the array onto the six objects in the slot order listed in DisplayOnOFF.
		PassportBuy.SetActive (passport_gameobject_activechecck[0]);
		PassportToday.SetActive (passport_gameobject_activechecck[1]);
		PassportTomorrow.SetActive (passport_gameobject_activechecck[2]);
		PassportTodayNext.SetActive (passport_gameobject_activechecck[3]);

		buttonPassportCp_obj.SetActive (passport_gameobject_activechecck[4]);
		buttonPassportRemaining_obj.SetActive (passport_gameobject_activechecck[5]);

	}

	// ************************************************************
	//	アイテムを何種類あるかカウント
	// ************************************************************
	private int checkObjectNum(_NetTask.ObjectData[] mObj){
		// Counts the slots with a nonzero mObjectType, the value this class skips as empty
		// everywhere; types {5, 0, 7} give 2.
		int count = 0;
		for (int i = 0; i < mObj.Length; i++) {
			if(mObj[i].mObjectType != 0){
				count++;
			}
		}
		return count;
	}

	// ************************************************************
	//	引数番目のパスポートを持ってくる指定さえられていないのであればエラーでのふんき
	// ************************************************************
	private _NetTask.ObjectData[] getPassportItem(int mPassportID,List<_NetTask.PassportItem> myItem){
		// If no entry matches, a three-element array of default entries is returned and a log line
		// is written. isExist stays true only in that case. Only the first match is used.
		_NetTask.ObjectData[] obj = new _NetTask.ObjectData[3];
		bool isExist = true;
		for (int i = 0; i < myItem.Count; i++) {
			//指定したパスポートと一緒ならば戻り値に入れる
			if(mPassportID == myItem[i].mPassportID){
				obj = myItem[i].mObj;
				isExist = false;
				break;
			}
		}

		//未指定
		if (isExist == true) {
			Debug.Log("getPassportItem error mPassportID=" + mPassportID.ToString());
		}
		return obj;
	}

	/// <summary>
	/// Spawns "next" cards from the user's mNextItem and "now" cards from the day entry it picks,
	/// and sets the matching flags. A user with no passport gets day 0's items as "now". count
	/// starts at 1 and rises per non-empty item, so count != 1 means at least one card was made.
	/// </summary>
	private void ItemCard_set () {
		if (myUSERPass != null) {
			count = 1;
			//次の表示アイテムをを取得
			if (myItem.Count != 0) {
				foreach(var obj in myUSERPass.mNextItem.mObj){
					if (obj.mObjectType != 0) {
						createItem (obj.mObjectType, obj.mNum, count,"next");
						count++;
					}
				}
			}

			if(count != 1){
				//いちにみびわたすものがあったら
				nextobjectflag = true;
			}

			//現在受取り可能項目数を取得
			//day1が表示されない時用
			if (myItem.Count != 0) {

				//明日表示されている時
				if (myUSERPass.mNextItem.mDay != 0) {
					 count = 1;
					// Picks the day entry from mNextItem.mDay minus 2, clamped at 0: mDay 3 uses
					// index 1, and mDay 1 uses index 0.
					int x = myUSERPass.mNextItem.mDay - 2 < 0 ? 0 : myUSERPass.mNextItem.mDay - 2;

					//本日
					if (myItem.Count != 0) {
						foreach(var obj in myItem[x].mObj){
							if (obj.mObjectType != 0) {
								createItem (obj.mObjectType, obj.mNum, count,"now");
								count++;
							}
						}
					}

					if (count != 1) {
						todayobjectflag = true;
					}

				}
				//基本
				else {
					count = 1;
					var i = 0;

					//現在の時間から４時を超えている
					if( (myUSERPass.mDateTwrd > now_uni && myPass.mPassportType == MPASSPORTTYPE_data) ||
					    (((myUSERPass.mLastReceivedDatetime - myUSERPass.mLastReceivedDatetime % 86400 + 86400 + TIME4) > now_uni) 
					 && mMaxReceiveCount == mLastReceivedDay && myPass.mPassportType ==MPASSPORTTYPE_count))
					{
						i = myUSERPass.mLastReceivedDay-1;
					}

					if (myItem.Count != 0) {
						foreach(var obj in myItem[i].mObj){
							if (obj.mObjectType != 0) {
								createItem (obj.mObjectType, obj.mNum, count,"now");
								count++;
							}
						}
					}

					// Expired or past reset: the items count as buyable ("now" panel). Otherwise
					// they count as today's owned items.
					if (myUSERPass.mDateTwrd < now_uni && myPass.mPassportType == MPASSPORTTYPE_data ||
						(((myUSERPass.mLastReceivedDatetime - myUSERPass.mLastReceivedDatetime % 86400 + 86400 + TIME4) < now_uni )
							 && mMaxReceiveCount == mLastReceivedDay && myPass.mPassportType ==MPASSPORTTYPE_count))
						{

						//cp買わない場合はこっちが実行される
						if (count != 1) {
							nowobjectflag = true;
						}
					}
					//cp買ったら即時購入できるアイテム数を変更する
					else {
						if (count != 1) {
							todayobjectflag = true;
						}
					}
					//本日表示されているのか、次回表示日も同時に購入された場合
					if( todayobjectflag && (myUSERPass.mDateTwrd + 86400  > now_uni) && myPass.mPassportType ==MPASSPORTTYPE_data && mNextPurchaseDate < now_uni	||
						todayobjectflag && (myUSERPass.mLastReceivedDatetime - myUSERPass.mLastReceivedDatetime % 86400 + 86400 + TIME4 > now_uni) && myPass.mPassportType ==MPASSPORTTYPE_count && mNextPurchaseDate < now_uni)//パスポート残
					{
						count = 1;
						if (myItem.Count != 0) {
							foreach(var obj in myItem[0].mObj){
								if (obj.mObjectType != 0) {
									createItem (obj.mObjectType, obj.mNum, count,"next");
									count++;
								}
							}
						}

						if (count != 1) {
							nownextobjectflag = true;
						}

					}
				}
			}
		} else {
			//アイテム表示

			count = 1;
			if (myItem.Count != 0) {
				foreach(var obj in myItem[0].mObj){
						if (obj.mObjectType != 0) {
							createItem (obj.mObjectType, obj.mNum, count,"now");
							count++;
						}
					}
			}
			if(count != 1){
				//いちにみびわたすものがあったら
				nowobjectflag = true;
			}
			
		}

		//	表示位置
		PassportDisplay.transform.position = new Vector3 (169f, 61f, 1);

	}

	// ************************************************************
	//	表示アイテムを生成
	// ************************************************************
	private void createItem(ushort mObjectType, uint mNum, int count, string type)
	{
		// "now" cards step left by 60 units and "next" cards step right by 60, shifted 30 left.
		// The index is count, so count must be 1 to 3.
		float pasport_pla = -60f;
		float px2 = 0;//当日と次日を分けるときに使う
		
		// Multipliers by count: 1→2, 2→1, 3→3. So "now" x offsets are −120, −60, −180, and "next"
		// offsets are 90, 30, 150.
		float[] passport_camera = new float[4]{ 0,2,1,3};

		if ("next" == type) {
			pasport_pla = 60f;
			px2 = -30f;
		}

		_NetTask.ObjectData objdata = new _NetTask.ObjectData ();
		objdata.mObjectType = mObjectType;
		objdata.mNum = mNum;

		GameObject _cardlist = cardSet_.setScrollPrefab (objdata, PassportDisplay.transform);

		Vector3 cardlist = _cardlist.transform.position;

		cardlist.x += pasport_pla * passport_camera[count] + px2;
		_cardlist.transform.position = cardlist;
		// Scales the card down to 85% on every axis.
		_cardlist.transform.localScale = new Vector3(_cardlist.transform.localScale.x * 0.85f,_cardlist.transform.localScale.y * 0.85f,_cardlist.transform.localScale.z * 0.85f);
	}




	// ************************************************************
	//	毎フレーム処理
	// ************************************************************
	private void	Update(){
		// Recomputes all six slots and the remaining text each frame. Visibility set directly
		// elsewhere lasts only until the next frame.
		DisplayOnOFF();
	}

	// ************************************************************
	//	ボタン
	// ************************************************************
	/// <summary>
	/// 概要ボタン
	/// </summary>
	/// <param name="obj">Object.</param>
	private void OnClickPassportExample(IUIObject obj)
	{
		// Opens a web view whose URL GameContext builds from id.
		WebView.openWebView(GameContext.createClickPassportExample (id,"id"), false, false, null, null);
	}

	/// <summary>
	/// Both the days-left and remaining buttons are bound here, so clicking them does nothing.
	/// </summary>
	private void OnClickPassportExampleright(IUIObject obj)
	{

	}

	/// <summary>
	/// 購入したいボタンを押した際の記述です。
	/// </summary>
	/// <param name="obj">Object.</param>
	private void OnClickPassportCP(IUIObject obj)
	{
		// If the PassPort object is not found, the balance stays 0 and the check below reports not
		// enough CP.
		passportPurchase = GameObject.Find ("CommonMenu/ScreenPlacementTop/PassPort");

		uint CPTOLL_CP = 0;
		string cptoll = CPFREESTRING;
		if (passportPurchase != null) {
			// Toll pricing checks the toll balance and free pricing the free balance; any other
			// pay type leaves the balance at 0.
			if (mPayObjmObjectType == CPTOLL) {
				CPTOLL_CP = passportPurchase.GetComponent<PassPort> ().OnPassportCPCHECKTALL ();
				cptoll = CPTOLLSTRING;
			} 
			if (mPayObjmObjectType == CPFREE) {
				cptoll = CPFREESTRING;
				CPTOLL_CP = passportPurchase.GetComponent<PassPort> ().OnPassportCPCHECKFREE ();
			}

		}
		// Rejects locally, without a server call: a balance of 250 against a price of 300 shows
		// the not-enough dialog. A zero balance is rejected even for a zero price.
		if (CPTOLL_CP < mPayObjmNum || CPTOLL_CP == 0) {
			PurchaseFinishedCoroutine_list (_NetTask.SERVER_RESULT.SERVER_RESULT_NG_CP_NOT_ENOUGH);
			return;
		}


		string s =  cptoll +  "を" + mPayObjmNum + "CP利用して\n『" + mPassportName + "』を購入します。\n\n よろしいでしょうか。 ";
		// Yes/no confirmation; PurchaseIntention gets the chosen button.
		CommonDialog.createInstance(activeButton0:true,activeButton1:true,activeClose:false,
		                                      title:"受付",
		                                      msg:s,
		                                      btDelegate:PurchaseIntention,
		                                      iconTexture:null,
		                                      iconText:null,
		                                      showMask:true,
		                                      z:-28f,
		                                      centering:true);


		// Rewrites the price label the same way setPassport does.
		text.Text =  ((mPayObjmObjectType == CPTOLL) ? (CPTOLLSTRING + mySchedule.mPayObj.mNum + string.Empty) : (mySchedule.mPayObj.mNum + string.Empty));


		
	}

	private void PurchaseIntention(GameObject dialog,int buttonNo) {
		//いえすぼたんのかず

		if (1 <= buttonNo) {
			if (is_passportPurchase == true) {
				is_passportPurchase = false;
				StartCoroutine(passportpaket.Purchase(PurchaseFinishedCoroutine_list,this.mPassportID));
			}
		}
		// The dialog is destroyed whichever button was pressed.
		Destroy(dialog.gameObject);
		
	}


	/// <summary>
	/// Handles server replies and the local not-enough check. Each failure shows its own message
	/// and restores the buy button; success shows a thank-you dialog and tells PassPort to reset.
	/// </summary>
	public void PurchaseFinishedCoroutine_list (_NetTask.SERVER_RESULT sever_result) {
		if (sever_result == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
			buttonPassportCp_obj.SetActive (false);
			buttonPassportRemaining_obj.SetActive (true);
			// From now on the per-frame DisplayOnOFF uses the all-off mode, so the buttons set
			// just above last only until the next frame.
			datatype = 4;
			DisplayOnOFF ();
			CommonDialog.createInstance(title: "受付",
			                            msg: "\n\n購入して頂きありがとうございます。本日分プレゼントボックスにお送りいたしました。\n ",
			                            btDelegate:OnClickSimpleDialogEnd,
			                            z: -26f, x: 0f, y: CommonDialog.DefaultPosY,
			                            width: 500f,
			                            height: 378f,is_button:true);

			passportPurchase = GameObject.Find ("CommonMenu/ScreenPlacementTop/PassPort");
			if (passportPurchase != null) {
				// Called only when the PassPort object exists in the scene.
				passportPurchase.GetComponent<PassPort> ().OnPassportReset ();
			}

		} else if (sever_result == _NetTask.SERVER_RESULT.SERVER_RESULT_NOT_SELLING) {
			buttonPassportCp_obj.SetActive (true);
			buttonPassportRemaining_obj.SetActive (false);
			CommonDialog.createInstance(title: "受付",
			                            msg: "\n\n販売期間外です。\n ",
			                            btDelegate:OnClickSimpleDialogEnd,
			                            z: -26f, x: 0f, y: CommonDialog.DefaultPosY,
			                            width: 500f,
			                            height: 378f,is_button:true);
		} else if (sever_result == _NetTask.SERVER_RESULT.SERVER_RESULT_DUE_TO_PURCHASE_INTERVAL) {
			buttonPassportCp_obj.SetActive (true);
			buttonPassportRemaining_obj.SetActive (false);
			CommonDialog.createInstance(title: "受付",
			                            msg: "\n\n購入インターバル期間です。期間が終了するまでお待ちください。\n ",
			                            btDelegate:OnClickSimpleDialogEnd,
			                            z: -26f, x: 0f, y: CommonDialog.DefaultPosY,
			                            width: 500f,
			                            height: 378f,is_button:true);
		} else if (sever_result == _NetTask.SERVER_RESULT.SERVER_RESULT_PASSPORT_DUPLICATE) {
			buttonPassportCp_obj.SetActive (true);
			buttonPassportRemaining_obj.SetActive (false);
			CommonDialog.createInstance(title: "受付",
			                            msg: "\n\n有効なパスポートが残っています。\n ",
			                            btDelegate:OnClickSimpleDialogEnd,
			                            z: -26f, x: 0f, y: CommonDialog.DefaultPosY,
			                            width: 500f,
			                            height: 378f,is_button:true);
		} else if (sever_result == _NetTask.SERVER_RESULT.SERVER_RESULT_REPURCHASE_DISABLED) {
			buttonPassportCp_obj.SetActive (true);
			buttonPassportRemaining_obj.SetActive (false);
			CommonDialog.createInstance(title: "受付",
			                            msg: "\n\n再購入できません。\n ",
			                            btDelegate:OnClickSimpleDialogEnd,
			                            z: -26f, x: 0f, y: CommonDialog.DefaultPosY,
			                            width: 500f,
			                            height: 378f,is_button:true);
		
		} else if (sever_result == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_CP_NOT_ENOUGH) {
			buttonPassportCp_obj.SetActive (true);
			buttonPassportRemaining_obj.SetActive (false);
			CommonDialog.createInstance(title: "受付",
			                            msg: "\n\n購入の為のアイテムが足りません。\n ",
			                            btDelegate:OnClickSimpleDialogEnd,
			                            z: -26f, x: 0f, y: CommonDialog.DefaultPosY,
			                            width: 500f,
			                            height: 378f,is_button:true);

		} else {
			// Fallback for any result code not listed above.
			buttonPassportCp_obj.SetActive (true);
			buttonPassportRemaining_obj.SetActive (false);
			CommonDialog.createInstance(title: "受付",
			                            msg: "\n\n購入に失敗しました\n再度購入してください。\n ",
			                            btDelegate:OnClickSimpleDialogEnd,
			                            z: -26f, x: 0f, y: CommonDialog.DefaultPosY,
			                            width: 500f,
			                            height: 378f,is_button:true);
		}
		// Every branch re-enables purchasing, including the local not-enough path.
		is_passportPurchase = true;
	}

	// ************************************************************
	//	シンプルダイアログのやつ
	// ************************************************************
	public void OnClickSimpleDialogEnd(GameObject dialog,int buttonNo) {
		// Shared close handler for every result dialog.
		Destroy(dialog.gameObject);
	}



}
