/*
 * Runs the sell flow as a state machine. Update calls mode_.Proc each frame, and the methods named
 * after each State hold that state's entry or per-frame work. A single depot item goes through a
 * SellDialog count picker and then a confirm dialog, while an array of horses is totalled and
 * confirmed directly. A confirmed sale sends one sell request, polls the network task until it is
 * done, updates user data on success and shows a result dialog. Outcomes go back to the
 * SellItemInterface parent, and a cancel or failure ends in Error.
 */
using UnityEngine;



//==============================================================================
// class SeqSell
/**
 * 売却フロー制御
 */
//==============================================================================
public class SeqSell : MonoBehaviour
{
	public GameObject sellDialogPrefab_;
	public const int ResultCode_OK = 0;
	/// <summary>
	/// ResultCode_MoveToMedal is passed to the parent when mileage was earned and button 1 of the
	/// result dialog was pressed.
	/// </summary>
	public const int ResultCode_MoveToMedal = 1;

	public delegate void OnFinishDelegate(DepotItem item);

	private enum State
	{
		Init = 0,
		
		Confirm,
		Connect,
		Result,
		
		Error
	}

	private Util.Mode<SeqSell, State> mode_;
	private DepotItem item_;			// アイテム売却時
	private DepotItem[] horses_;		// オブジェクト売却時
	private _NetTask.TaskBase task_;
	private GameObject dialog_;

	private SellItemInterface parent_;

	private uint sellNum_;
	private long sellDP_;
	private long sellMedal_;

	/// <summary>
	/// Each overload sets only one of item_ and horses_, and later states check item_ first, then
	/// horses_.
	/// </summary>
	public void set(DepotItem item, SellItemInterface parent)
	{
		item_	= item;
		parent_	= parent;

		mode_	= new Util.Mode<SeqSell, State>(this);

		mode_.Set(State.Init);
	}

	public void set(DepotItem[] items, SellItemInterface parent)
	{
		horses_ = items;
		parent_ = parent;
		
		mode_	= new Util.Mode<SeqSell, State>(this);
		
		mode_.Set(State.Init);
	}

	void OnDestroy()
	{
		if (null != task_)
		{
			task_.Term();
			task_ = null;
		}
	}

	/// <summary>
	/// Input stays locked until Init_Init unlocks it.
	/// </summary>
	private void Start()
	{
		// タッチ禁止
		UIManager.instance.LockInput();
	}

	private void Update()
	{
		mode_.Proc();
	}

	private void Init_Init()
	{
		UIManager.instance.UnlockInput();

		if (null != item_ && null != item_.Data)
		{

			dialog_ = Instantiate(sellDialogPrefab_);

			dialog_.GetComponent<SellDialog>().set(item_.Data, OnFinishSelectNum);
		}
		else if (null != horses_)
		{
			bool check = false;

			sellDP_ = 0;
			sellMedal_ = 0;
			sellNum_ = 0;

			ObjectParam tableParam = GameContext.instance.mObjectParam;

			// Totals stop at the first null entry, so the array may be padded after its last
			// horse; two horses worth 100 and 50 DP give sellDP_ 150 and sellNum_ 2.
			foreach (var horse in horses_)
			{
				if (null == horse)
				{
					break;
				}

				ObjectParam.ObjectInfo info;
				tableParam.TryGetObjectInfo(ObjectUtil.itemHorseIDToItemID(horse.HorseData.mItemHorseID), out info);
				sellDP_ += info.mSellDP;
				sellMedal_ += info.mSellMile;

				++sellNum_;

				// Any retired horse switches the confirm dialog to the variant that also shows
				// mileage.
				if (horse.HorseData.mRetired == (byte)1) {
					check = true;
				}
			}

			CommonDialog.CommonDialogDB dialogDB_ = GameContext.instance.mCommonDialogDB;
			dialogDB_.setString(CommonDialog.ParamID.HorseName, string.Empty);
			dialogDB_.setString(CommonDialog.ParamID.SellDP, sellDP_.ToString());

			if( check ) {
				dialogDB_.setString(CommonDialog.ParamID.UpBreedingCount, sellMedal_.ToString());
				dialogDB_.createDialog(CommonDialog.ID.ConfirmSellHorseMileage, OnClickConfirm, true, -22f);
			}
			else {
				dialogDB_.createDialog(CommonDialog.ID.ConfirmSellHorse, OnClickConfirm, true, -22f);
			}

		}
		else
		{
			mode_.Set(State.Error);
			return;
		}

		// Confirm does nothing itself; the flow waits there until OnFinishSelectNum or
		// OnClickConfirm picks the next state.
		mode_.Set(State.Confirm);
	}

	private void Confirm_Init()
	{
	}

	private void OnFinishSelectNum(uint num0, uint num1)
	{
		ObjectUtil.destroyGameObject(ref dialog_);

		// A count of 0, which SellDialog reports on close, ends the flow in Error. Otherwise DP is
		// the count times the unit price, so 4 at 150 gives 600.
		if (num0 > 0)
		{
			sellNum_ = num0;

			ObjectParam.ObjectInfo info;
			if (GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)item_.Data.mObjectType, out info))
			{
				sellDP_ = sellNum_ * info.mSellDP;

				CommonDialog.CommonDialogDB dialogDB_ = GameContext.instance.mCommonDialogDB;
				dialogDB_.setString(CommonDialog.ParamID.ItemName, info.mName);
				dialogDB_.setString(CommonDialog.ParamID.ItemNum, sellNum_);
				dialogDB_.setString(CommonDialog.ParamID.SellDP, sellDP_.ToString());
				dialogDB_.createDialog(CommonDialog.ID.ConfirmSellItem, OnClickConfirm, true, -22f);
			}
		}
		else
		{
			mode_.Set(State.Error);
		}
	}

	private void OnClickConfirm(GameObject dialog, int buttonNo)
	{
		// Negative button numbers are ignored. Button 1 confirms, and any other button closes the
		// dialog and fails the flow.
		if( buttonNo >= 0 )
		{
			ObjectUtil.destroyGameObject(ref dialog);
			if (1 == buttonNo)
			{
				mode_.Set(State.Connect);
			}
			else
			{
				mode_.Set(State.Error);
			}
		}
	}

	private void Connect_Init()
	{
		// タッチ禁止
		UIManager.instance.LockInput();

		var request = new _NetTask.SellItemReqPacket();

		request.mUserID = GameContext.instance.mUserData.mUserID;

		if (null != item_ && null != item_.Data)
		{
			request.mSellObject[0] = new _NetTask.ObjectData();

			request.mSellObject[0].mObjectType	= item_.Data.mObjectType;
			request.mSellObject[0].mNum			= sellNum_;
		}
		else if (null != horses_)
		{
			// sellNum_ is reused as the write index into mItemHorse, again stopping at the first
			// null horse.
			sellNum_ = 0;
			foreach (var horse in horses_)
			{
				if (null == horse)
				{
					break;
				}

				request.mItemHorse[sellNum_].mUniqueID = horse.horseUniqueID_;
				request.mItemHorse[sellNum_].mItemHorseID = horse.HorseData.mItemHorseID;

				++sellNum_;
			}
		}
		else
		{
			mode_.Set(State.Error);
			return;
		}

		_NetTask.PacketBase packet = (_NetTask.PacketBase)request;

		// The task is created here and advanced in Connect_Proc, and OnDestroy terminates it if
		// the object goes away first.
		task_ = new _NetTask.TaskBase(packet);
	}

	private void Connect_Proc()
	{
		task_.Proc();

		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if (stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE)
		{
			var reply = task_.GetResult() as _NetTask.SellItemRepPacket;
			_NetTask.SERVER_RESULT result = reply.mServerResult.reply_code;

			if (result == _NetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{
				// データ更新.
				_NetTask.SellItemReqPacket request = task_.GetRequest() as _NetTask.SellItemReqPacket;

				// On success, the request and reply are both given to DataSyncHelper to update the
				// local user data before the result is shown.
				_NetTask.DataSyncHelper datasyncer = new _NetTask.DataSyncHelper(GameContext.instance.mUserData);
				datasyncer.Update(request, reply);

				mode_.Set(State.Result);
			}
			else
			{
				mode_.Set(State.Error);
			}

			// The task is released once it has finished, whatever the outcome.
			task_.Term();
			task_ = null;
		}
	}


	private void Result_Init()
	{
		// タッチ許可
		UIManager.instance.UnlockInput();

		CommonDialog.CommonDialogDB dialogDB_ = GameContext.instance.mCommonDialogDB;

		if (null != item_ && null != item_.Data)
		{
			dialogDB_.setString(CommonDialog.ParamID.SellDP, sellDP_.ToString());
			dialogDB_.createDialog(CommonDialog.ID.ResultSellItem, OnClickResultItem, true, -22f);
		}
		else if (null != horses_)
		{
			dialogDB_.setString(CommonDialog.ParamID.SellDP, sellDP_.ToString());

			// A positive sellMedal_ selects the mileage result dialog and its extra button choice.
			if( 0<sellMedal_ ) {
				dialogDB_.setString(CommonDialog.ParamID.UpBreedingCount, sellMedal_.ToString());
				dialogDB_.createDialog(CommonDialog.ID.ResultSellMileage, OnClickResult, true, -22f);
			}
			else {
				dialogDB_.createDialog(CommonDialog.ID.ResultSell, OnClickResult, true, -22f);
			}
		}
		else
		{
			mode_.Set(State.Error);
			return;
		}
	}

	private void OnClickResult(GameObject dialog, int buttonNo)
	{
		if( buttonNo >= 0 )
		{
			Destroy(dialog);
			
			if (null != parent_)
			{
				if (0 < sellMedal_)
				{
					if (1 == buttonNo)
					{
						// Both results hand back the same horses_ array and differ only in the
						// code.
						parent_.onFinishSellHorses(horses_, ResultCode_MoveToMedal);
					}
					else
					{
						parent_.onFinishSellHorses(horses_, ResultCode_OK);
					}
				}
				else
				{
					parent_.onFinishSellHorses(horses_, ResultCode_OK);
				}
			}
		}
	}

	private void OnClickResultItem(GameObject dialog, int buttonNo)
	{
		if( buttonNo >= 0 )
		{
			Destroy(dialog);

			if (null != parent_)
			{
				parent_.onFinishSell(item_);
			}
		}
	}

	/// <summary>
	/// Error reports through onFinishSell with null in both the item flow and the horse flow.
	/// </summary>
	private void Error_Init()
	{
		// タッチ許可
		UIManager.instance.UnlockInput();

		// 売却失敗
		parent_.onFinishSell(null);
	}
}
