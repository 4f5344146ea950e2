/**
 * @file  SeqShopping.cs
 * @brief ショッピングシーケンス
 */

using UnityEngine;
using _NetTask;

/// <summary>
/// Runs a single shop purchase as a state sequence: it checks the player's limits and balance, asks
/// for confirmation, sends the buy request and shows the rewards or an error, then reports to
/// onFinishShopping_.
/// </summary>
public class SeqShopping : MonoBehaviour
{
	// --------------------------------------------------
	// type define

	public delegate void OnFinishShopping(ShoppingMenu menu);
	/// <summary>
	/// Called from Check_OnClickCP when the player presses button 1 on the not-enough-CP dialog,
	/// just before the sequence ends.
	/// </summary>
	public delegate void ScrollToDelegate();

	private enum State
	{
		Check,
		Confirm,
		Connect,
		Result,
		Error
	}

	// --------------------------------------------------
	// public variable

	public GameObject shopGetMultiPrefab_ = null;
	/// <summary>
	/// Required: Start ends the sequence at once when this or shoppingMenu_ is missing, and endSeq
	/// does nothing without it.
	/// </summary>
	public OnFinishShopping onFinishShopping_ = null;
	public ScrollToDelegate scrollTo_ = null;
	public ShoppingMenu shoppingMenu_ = null;
	public ShoppingMenu[] shoppingMenuSet_ = null;	// 同時に複数購入するとき(指定月まとめ払い等用)
	public string shoppingMenuSetName_ = null;
	public Scene_Shop parent_ = null;

	// --------------------------------------------------
	// private variable

	private SERVER_RESULT 	result_;
	/// <summary>
	/// The one dialog shown at a time; the click handlers and OnDestroy destroy it through
	/// destroyGameObject, and Result_Init ends the sequence at once when it is still null.
	/// </summary>
	private GameObject		dialog_;
	/// <summary>
	/// Purchase request in flight: created in Connect_Init, stepped by Connect_Proc, and terminated
	/// and cleared by Result_Init, the sold-out error cases or OnDestroy.
	/// </summary>
	private TaskBase		connectTask_;

	/// <summary>
	/// Update calls Proc on this every frame, and Set switches the sequence between the State
	/// values.
	/// </summary>
	private Util.Mode<SeqShopping, State> mode_;

	// --------------------------------------------------
	// MonoBehaviour methods

	// Use this for initialization
	void Start ()
	{
		// modeの初期化
		mode_ = new Util.Mode<SeqShopping, State>(this);
		// Set before any check, so every early return below leaves the sequence in Check with only
		// the failure dialog to wait for.
		mode_.Set(State.Check);

		// 複数購入対応
		if (shoppingMenuSet_ != null)
			shoppingMenu_ = shoppingMenuSet_[0];

		// データが設定されていないので、バグ
		if (shoppingMenu_ == null || onFinishShopping_ == null)
		{
			// Missing data: report straight to the callback with whatever shoppingMenu_ holds, and
			// stay in Check.
			endSeq();
			return;
		}

		GameContext	gameContext	= GameContext.instance;
		UserData	userData	= gameContext.mUserData;

		bool		pushed		= true;

		// 新規所持上限チェック
		CommonDialog.CommonDialogDB db = gameContext.mCommonDialogDB;
		// Each failed check below clears shoppingMenu_ before it opens its dialog, so the endSeq
		// reached from the click handler passes null to onFinishShopping_. The AT cap is 999: with
		// 990 held and 10 bought, the total of 1000 exceeds it and the FullAT dialog opens.
		if (shoppingMenu_.mBuy.mObjectType == (int)OBJECT_TYPE.ANIC_POINT)
		{
			uint total_at = userData.mGamePoint.mExAP + shoppingMenu_.mBuy.mNum;
			if (total_at > 999u)
			{
				shoppingMenu_ = null;
				dialog_ = db.createDialog(CommonDialog.ID.FullAT, Check_OnClick);
				return;
			}
		}
		// Horse items are checked only when a parent scene is set. Gacha race horses are checked
		// against the stable limit using the current horse count plus the amount bought, and other
		// item horses against the parent's SRA count.
		if (parent_ != null && ObjectUtil.isItemHorse(shoppingMenu_.mBuy.mObjectType))
		{
			HorseData horseData = ObjectUtil.getHorseDataFromItemID(shoppingMenu_.mBuy.mObjectType);
			if (horseData.IsGatchaRaceHorse())
			{
				int total   = (int) userData.mHorseDataLen + (int) shoppingMenu_.mBuy.mNum;
				int maximum = gameContext.getMaxActiveHorses();
				if (total > maximum)
				{
					shoppingMenu_ = null;
					dialog_ = db.createDialog (CommonDialog.ID.ErrorMaxStables2, Check_OnClick);
					return;
				}
			}
			else
			{
				int total   = parent_.NumSRAHorses + (int) shoppingMenu_.mBuy.mNum;
				int maximum = gameContext.getMaxItemHorses ();
				if (total > maximum)
				{
					shoppingMenu_ = null;
					dialog_ = db.createDialog (CommonDialog.ID.ErrorMaxSRA, Check_OnClick);
					return;
				}
			}
		}

		// 支払い項目の検査
		switch (shoppingMenu_.mPay.mObjectType)
		{
		// Each payment case compares the price mPay.mNum with the balance for that pay type, and a
		// shortage sets pushed to false so Confirm is skipped. Only the CP shortage uses
		// Check_OnClickCP, which can call scrollTo_.
		case (int)OBJECT_TYPE.CP:
			if (userData.mGamePoint.mCP < shoppingMenu_.mPay.mNum)
			{
				pushed = false;
				shoppingMenu_ = null;
				dialog_ = db.createDialog(CommonDialog.ID.NotEnoughCP, Check_OnClickCP);
			}
			break;

		case (int)OBJECT_TYPE.DP:
			if (userData.mGamePoint.mDP < shoppingMenu_.mPay.mNum)
			{
				pushed = false;
				shoppingMenu_ = null;
				dialog_ = db.createDialog(CommonDialog.ID.NotEnoughDP, Check_OnClick);
			}
			break;

		// MOON_DP prices are checked against the same DP balance as DP prices.
		case (int)OBJECT_TYPE.MOON_DP:
			if (userData.mGamePoint.mDP < shoppingMenu_.mPay.mNum)
			{
				pushed = false;
				shoppingMenu_ = null;
				dialog_ = db.createDialog(CommonDialog.ID.NotEnoughDP, Check_OnClick);
			}
			break;

		default:
			ObjectData hitObjectData = null;
			// Only the first inventory entry of the matching type is examined: the loop breaks
			// there, and hitObjectData is set only if that entry holds at least the price.
			foreach (ObjectData objectData in userData.mInventories)
			{
				if (objectData.mObjectType == shoppingMenu_.mPay.mObjectType)
				{
					if (shoppingMenu_.mPay.mNum <= objectData.mNum)
					{
						hitObjectData = objectData;
					}

					break;
				}
			}

			if (hitObjectData == null)
			{
				pushed = false;

				ObjectParam.ObjectInfo objectInfo;
				// The item name goes into the dialog parameters only when the object table knows
				// the type; otherwise the dialog opens without it.
				if (gameContext.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)shoppingMenu_.mPay.mObjectType, out objectInfo))
				{
					db.setString(CommonDialog.ParamID.OwnerName, objectInfo.mName);
				}

				dialog_ = db.createDialog(CommonDialog.ID.NotEnoughItem, Check_OnClick);
				shoppingMenu_ = null;
			}
			break;
		}

		// pushed stays true only when every payment check passed; the limit checks above return
		// early instead.
		if(pushed == true)
		{
			mode_.Set(State.Confirm);
		}
	}

	// Update is called once per frame
	void Update()
	{
		mode_.Proc();
	}

	/// <summary>
	/// Negative button numbers are ignored and leave the dialog open. Button 1 also calls scrollTo_
	/// before the sequence ends.
	/// </summary>
	public void Check_OnClickCP(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);

			if (1 == buttonNo && scrollTo_ != null)
				scrollTo_();

			endSeq();
		}
	}

	/// <summary>
	/// Closes the check-failure dialog and ends the sequence; the failing check already cleared
	/// shoppingMenu_, so the callback receives null.
	/// </summary>
	public void Check_OnClick(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			endSeq();
		}
	}

	private void Confirm_Init()
	{
		CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;

		// Fills the dialog parameters from the menu. The set name is written to CategoryName
		// first, and for AT purchases the object name is written after it, so the object name is
		// shown when both apply.
		db.setParam(shoppingMenu_);

		if (!string.IsNullOrEmpty(shoppingMenuSetName_))
		{
			db.setString(CommonDialog.ParamID.CategoryName, shoppingMenuSetName_);
		}

		ObjectParam.ObjectInfo objectInfo;
		if (shoppingMenu_.mBuy.mObjectType == (int)OBJECT_TYPE.ANIC_POINT && GameContext.instance.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)shoppingMenu_.mBuy.mObjectType, out objectInfo))
		{
			db.setString(CommonDialog.ParamID.CategoryName, objectInfo.mName);
		}

		dialog_ = db.createDialog(CommonDialog.ID.TestConfirmBuy, Confirm_OnClick, true, -22.0f, true, false);
	}

	/// <summary>
	/// Any non-negative button closes the dialog. Button 1 moves on to Connect, and any other
	/// button ends the sequence with shoppingMenu_ still set. Negative values change nothing.
	/// </summary>
	public void Confirm_OnClick(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
		}

		if (1 == buttonNo)
		{
			mode_.Set(State.Connect);
		}
		else if (0 <= buttonNo)
		{
			endSeq();
		}
	}

	/// <summary>
	/// Input stays locked until Connect_Term runs, so the screen cannot be operated while the
	/// request is outstanding.
	/// </summary>
	private void Connect_Init()
	{
		// コネクト中に画面操作されると困る
		UIManager.instance.LockInput();

		ShoppingBuyReqPacket reqPacket = new ShoppingBuyReqPacket();
		// The request carries only the user ID and the menu ID.
		reqPacket.mUserID = GameContext.instance.mUserData.mUserID;
		reqPacket.mShoppingMenuID = shoppingMenu_.mShoppingMenuID;

		connectTask_ = new TaskBase(reqPacket);

		if (reqPacket == null || connectTask_ == null)
		{
			mode_.Set(State.Error);
			return;
		}
	}

	/// <summary>
	/// Steps the task once per frame and returns until it reports STAT_DONE. Only then is the reply
	/// read: OK leads to Result and any other code to Error.
	/// </summary>
	private void Connect_Proc()
	{
		if (connectTask_ == null)
		{
			return;
		}

		connectTask_.Proc();
		TaskBase.TASK_STAT stat = connectTask_.GetStat();

		if (stat != TaskBase.TASK_STAT.STAT_DONE)
		{
			return;
		}

		ShoppingBuyRepPacket repPacket = connectTask_.GetResult() as ShoppingBuyRepPacket;
		result_ = repPacket.mServerResult.reply_code;

		if (result_ == SERVER_RESULT.SERVER_RESULT_OK)
		{
			mode_.Set(State.Result);
		}
		else
		{
			mode_.Set(State.Error);
		}
	}

	/// <summary>
	/// Pairs with the LockInput call in Connect_Init.
	/// </summary>
	private void Connect_Term()
	{
		UIManager.instance.UnlockInput();
	}

	private void Result_Init()
	{
		if (connectTask_ != null)
		{
			ShoppingBuyReqPacket reqPacket = connectTask_.GetRequest() as ShoppingBuyReqPacket;
			ShoppingBuyRepPacket repPacket = connectTask_.GetResult() as ShoppingBuyRepPacket;

			// Updates the user data in GameContext from the request and reply before the reward
			// dialogs are built.
			DataSyncHelper helper = new DataSyncHelper(GameContext.instance.mUserData);
			helper.Update(reqPacket, repPacket);

			// Rewards are counted by skipping NONE objects and horse IDs of zero. For example, two
			// items and one horse give a total of 3 and use the multi-get prefab; one item alone
			// uses ItemGetDialog; one horse alone is looked up in the item-horse table.
			int num_item = 0;
			foreach (ObjectData objectData in repPacket.mAddObject)
			{
				if (objectData.mObjectType != (int)OBJECT_TYPE.NONE)
					num_item++;
			}

			int num_horse = 0;
			foreach (ItemHorseData horse in repPacket.mItemHorse)
			{
				if (horse.mItemHorseID != 0u)
					num_horse++;
			}

			if (0 < num_horse && parent_)
			{
				parent_.calcSRAHorses ();
			}

			int total = num_item + num_horse;

			if (1 < total)
			{
				dialog_ = GameObject.Instantiate(shopGetMultiPrefab_) as GameObject;
				dialog_.GetComponent<ShopGetMulti>().set (repPacket.mAddObject, repPacket.mItemHorse, total, Result_OnClick);
				ObjectUtil.setLocalPosZ(dialog_, -15.0f);
			}
			else if (0 < num_item)
			{
				ObjectData objectData = null;
				foreach (ObjectData item in repPacket.mAddObject)
				{
					if (item.mObjectType != (int)OBJECT_TYPE.NONE)
					{
						objectData = item;
						break;
					}
				}

				dialog_ = ItemGetDialog.createInstance(objectData, Result_OnClick, true, true, -22.0f, ItemGetDialog.BackType.Normal);
			}
			else if (0 < num_horse)
			{
				ItemHorseData itemHorseData = null;
				foreach (ItemHorseData item in repPacket.mItemHorse)
				{
					if (item.mItemHorseID != 0u)
					{
						itemHorseData = item;
						break;
					}
				}

				HorseData horseData = null;
				// If the lookup fails, no dialog is made, and the null check below ends the
				// sequence at once.
				if (GameContext.instance.mItemHorseDataParam.TryGetItemHorseData (itemHorseData.mItemHorseID, out horseData))
				{
					dialog_ = ItemGetDialog.createInstance(horseData, Result_OnClick, true, true, -22.0f, ItemGetDialog.BackType.Normal);
				}
			}

			// When the price was paid in medals, the parent's medal count is refreshed.
			if (shoppingMenu_.mPay.mObjectType == (int)OBJECT_TYPE.MEDAL && null != parent_)
			{
				parent_.updateNumMedals ();
			}

			// The task is finished here, so a later OnDestroy has nothing left to terminate.
			connectTask_.Term();
			connectTask_ = null;

			if (null == dialog_)
			{
				endSeq();
			}
		}
		else
		{
			// Without a task, result_ still holds the value Connect_Proc saved; if that is OK,
			// Error_Init takes its default branch and ends the sequence with null.
			mode_.Set(State.Error);
		}
	}

	public void Result_OnClick(GameObject dialog, int resultCode)
	{
		if (0 <= resultCode)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			endSeq();
		}
	}

	public void Error_Init()
	{
		CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;

		// The shortage and full codes clear shoppingMenu_ and show the matching dialog. The two
		// sold-out codes keep shoppingMenu_, so endSeq later passes the menu rather than null.
		switch (result_)
		{
		case SERVER_RESULT.SERVER_RESULT_NG_DP_NOT_ENOUGH:
			shoppingMenu_ = null;
			dialog_ = db.createDialog(CommonDialog.ID.NotEnoughDP, Error_OnClick);
			break;

		case SERVER_RESULT.SERVER_RESULT_NG_CP_NOT_ENOUGH:
			shoppingMenu_ = null;
			dialog_ = db.createDialog(CommonDialog.ID.NotEnoughCP, Error_OnClick);
			break;

		case SERVER_RESULT.SERVER_RESULT_NG_INVENTORY_FULL:
			shoppingMenu_ = null;
			dialog_ = db.createDialog(CommonDialog.ID.FullInventry, Error_OnClick);
			break;

		case SERVER_RESULT.SERVER_RESULT_NG_EX_AP_FULL:
			shoppingMenu_ = null;
			dialog_ = db.createDialog(CommonDialog.ID.FullAT, Error_OnClick);
			break;

		case SERVER_RESULT.SERVER_RESULT_NG_INVENTORY_NOT_ENOUGH:
			ObjectParam.ObjectInfo objectInfo;
			if (GameContext.instance.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)shoppingMenu_.mPay.mObjectType, out objectInfo))
			{
				db.setString(CommonDialog.ParamID.OwnerName, objectInfo.mName);
			}

			dialog_ = db.createDialog(CommonDialog.ID.NotEnoughItem, Error_OnClick);
			shoppingMenu_ = null;
			break;

		case SERVER_RESULT.SERVER_RESULT_NG_TOTAL_SOLD_OUT:
			{
				// Sold-out replies still carry data, which is applied to the user data before the
				// task is terminated and a fixed sold-out message is shown.
				ShoppingBuyReqPacket reqPacket = connectTask_.GetRequest() as ShoppingBuyReqPacket;
				ShoppingBuyRepPacket repPacket = connectTask_.GetResult() as ShoppingBuyRepPacket;

				DataSyncHelper helper = new DataSyncHelper(GameContext.instance.mUserData);
				helper.Update(reqPacket, repPacket);

				if (connectTask_ != null)
				{
					connectTask_.Term();
					connectTask_ = null;
				}

				dialog_ = CommonDialog.createInstance(
					false,
					true,
					false,
					null,
					"申し訳ありませんが、売り切れました。",
					Error_OnClick,
					null,
					null,
					true,
					-22.0f,
					true);

				break;
			}

		case SERVER_RESULT.SERVER_RESULT_NG_USER_SOLD_OUT:
			{
				ShoppingBuyReqPacket reqPacket = connectTask_.GetRequest() as ShoppingBuyReqPacket;
				ShoppingBuyRepPacket repPacket = connectTask_.GetResult() as ShoppingBuyRepPacket;

				DataSyncHelper helper = new DataSyncHelper(GameContext.instance.mUserData);
				helper.Update(reqPacket, repPacket);

				if (connectTask_ != null)
				{
					connectTask_.Term();
					connectTask_ = null;
				}

				dialog_ = CommonDialog.createInstance(
					false,
					true,
					false,
					null,
					"この商品は購入済みです。",
					Error_OnClick,
					null,
					null,
					true,
					-22.0f,
					true);

				break;
			}

		// Any code not listed above ends the sequence at once, with no dialog.
		default:
			shoppingMenu_ = null;
			endSeq();
			break;
		}
	}

	public void Error_OnClick(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);

			endSeq();
		}
	}

	// ----------------------------------------------

	public void OnDestroy()
	{
		// Covers leaving mid-sequence: the open dialog is destroyed and a pending request is
		// terminated.
		ObjectUtil.destroyGameObject(ref dialog_);
		if (connectTask_ != null)
		{
			connectTask_.Term();
			connectTask_ = null;
		}
	}

	/// <summary>
	/// Only reports to the caller: this component is not destroyed here, and the call does nothing
	/// when no callback is set.
	/// </summary>
	private void endSeq()
	{
		if (onFinishShopping_ != null)
			onFinishShopping_(shoppingMenu_);
	}
}
