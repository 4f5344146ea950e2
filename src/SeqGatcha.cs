/**
 * @file  SeqGatcha.cs
 * @brief ガチャシーケンス
 *
 * One action of a gacha screen (IScene_Gatcha) on one of its draws (IGatchaInfo), set right
 * after the object is made. List and Added show the draw's lineup, or its omake, in a
 * LotteryList and end with endSeqList. Gatcha checks the payment and the room for gacha horses,
 * asks, draws on the server (DrawGatcha; a kakuhen draw also fetches the kakuhen state again),
 * plays the horse effect when horses came out, shows all that came out in a get-multi dialog and
 * ends with endSeqGatcha, from where the player may go on to selling horses or to the medal
 * shop. A draw not made ends with endSeqGatcha(null, null).
 */

using System.Collections.Generic;
using UnityEngine;
using _NetTask;

/// <summary>
/// set has to be called before Start runs: Start destroys the object when no scene was given, and
/// ends at once when the chosen draw info is null.
/// </summary>
public class SeqGatcha : MonoBehaviour
{
	// --------------------------------------------------
	// type define

	public enum Mode
	{
		List,		// 抽選テーブル
		Added,		// おまけの抽選テーブル
		Gatcha,		// ガチャを引く
	}

	/// <summary>
	/// Only the Gatcha mode sets a state; List and Added leave mode_ without one and finish through
	/// the LotteryList close callback.
	/// </summary>
	private enum State
	{
		Check,
		Confirm,
		Connect,
		Effect,
		Result,
		Error
	}

	// --------------------------------------------------
	// public variable

	public GameObject lotteryListPrefab_ = null;
	public GameObject gachaEffectPrefab_ = null;		// BAP_GachaEffectManager
	public GameObject gatchaGetMultiPrefab_ = null;		// BAP_GatchaGetMulti

	// --------------------------------------------------
	// private variable

	private Mode				seqMode_;
	/// <summary>
	/// Supplies the payment object, and is what endSeq hands back to the scene after a draw.
	/// </summary>
	private IGatchaInfo			info_;
	/// <summary>
	/// Set from getGatchaAddInfo for Added, and from getGatchaInfo for List and Gatcha.
	/// </summary>
	private GatchaInfo			gatchaInfo_;
	private CategoryIconHolder	iconHolder_;
	private IScene_Gatcha		scene_;

	/// <summary>
	/// Reply code of the draw, kept for Error_Init to choose a dialog.
	/// </summary>
	private SERVER_RESULT		result_;
	private DrawGatchaRepPacket	repPacket_;		// 引けたときだけ
	private GameObject			dialog_;
	private GameObject			effect_;
	private TaskBase			connectTask_;
	/// <summary>
	/// Exists only after an OK draw whose reply has a non-zero kakuhen group ID; each task is
	/// terminated when it finishes or in OnDestroy.
	/// </summary>
	private TaskBase			kakuhenTask_;

	private Util.Mode<SeqGatcha, State> mode_;

	// --------------------------------------------------
	// public method

	public void set(Mode mode, IGatchaInfo info, CategoryIconHolder iconHolder, IScene_Gatcha scene)
	{
		seqMode_	= mode;
		info_		= info;
		iconHolder_	= iconHolder;
		scene_		= scene;
		gatchaInfo_	= (Mode.Added == mode) ? info.getGatchaAddInfo() : info.getGatchaInfo();
	}

	// 確変の抽選結果の表示名 (BAP_GatchaGetMulti の【】の中)
	public static string get_gachaStatus_string(byte drawInfo)
	{
		switch ((KAKUHEN_DRAW_INFO)drawInfo)
		{
		case KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_ENTER:		return "確変突入";
		case KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_KAKUHEN:	return "連チャン";
		case KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_EXIT:		return "確変終了";
		default:											return string.Empty;
		}
	}

	// --------------------------------------------------
	// MonoBehaviour methods

	void Start()
	{
		// Made before the checks so Update can call Proc in every mode, even when no state is set.
		mode_ = new Util.Mode<SeqGatcha, State>(this);

		// データが設定されていないので、バグ
		if (scene_ == null)
		{
			Destroy(gameObject);
			return;
		}
		if (gatchaInfo_ == null)
		{
			endSeq();
			return;
		}

		if (Mode.Gatcha == seqMode_)
		{
			mode_.Set(State.Check);
			return;
		}

		dialog_ = Instantiate(lotteryListPrefab_) as GameObject;
		// The last argument marks the omake table.
		dialog_.GetComponent<LotteryList>().set(gatchaInfo_, List_OnClose, iconHolder_, Mode.Added == seqMode_);
	}

	void Update()
	{
		mode_.Proc();
	}

	/// <summary>
	/// Removes a dialog or effect still showing and ends any request still in flight.
	/// </summary>
	public void OnDestroy()
	{
		ObjectUtil.destroyGameObject(ref dialog_);
		ObjectUtil.destroyGameObject(ref effect_);
		if (connectTask_ != null)
		{
			connectTask_.Term();
			connectTask_ = null;
		}
		if (kakuhenTask_ != null)
		{
			kakuhenTask_.Term();
			kakuhenTask_ = null;
		}
	}

	// --------------------------------------------------
	// List, Added

	private void List_OnClose()
	{
		ObjectUtil.destroyGameObject(ref dialog_);
		endSeq();
	}

	// --------------------------------------------------
	// Gatcha

	private void Check_Init()
	{
		// CP, DP and GP payments are checked against game points, and any other type against the
		// inventory count. Each shortage shows a dialog and stops here; only the CP dialog can
		// lead on to the point menu.
		GameContext	gameContext	= GameContext.instance;
		UserData	userData	= gameContext.mUserData;
		ObjectData	pay			= info_.getPayObject();

		CommonDialog.CommonDialogDB db = gameContext.mCommonDialogDB;

		// 支払い項目の検査
		switch (pay.mObjectType)
		{
		case (int)OBJECT_TYPE.CP:
			if (userData.mGamePoint.mCP < pay.mNum)
			{
				dialog_ = db.createDialog(CommonDialog.ID.NotEnoughCP, Check_OnClickCP);
				return;
			}
			break;

		case (int)OBJECT_TYPE.DP:
			if (userData.mGamePoint.mDP < pay.mNum)
			{
				dialog_ = db.createDialog(CommonDialog.ID.NotEnoughDP, Check_OnClick);
				return;
			}
			break;

		case (int)OBJECT_TYPE.GP:
			if (userData.mGamePoint.mGP < pay.mNum)
			{
				dialog_ = db.createDialog(CommonDialog.ID.NotEnoughSRAGatchaTicket, Check_OnClick);
				return;
			}
			break;

		default:
			// countInventory gives 0 when the item is not held, so any positive price fails then.
			if (countInventory(pay.mObjectType) < pay.mNum)
			{
				setPayName(db, pay);
				dialog_ = db.createDialog(CommonDialog.ID.NotEnoughItem, Check_OnClick);
				return;
			}
			break;
		}

		// ガチャ馬の所持上限
		if (DOCMParam.GatchaType.SRA == DOCMParam.getGatchaType(gatchaInfo_))
		{
			// A bulk count of 0 counts as 1; 48 held plus a bulk of 10 makes 58, which fails
			// against a cap of 50.
			int total = scene_.NumSRAHorses + (int)System.Math.Max(1u, gatchaInfo_.mBulkNum);
			if (total > gameContext.getMaxItemHorses())
			{
				dialog_ = db.createDialog(CommonDialog.ID.ErrorMaxSRA, Check_OnClick);
				return;
			}
		}

		mode_.Set(State.Confirm);
	}

	/// <summary>
	/// Negative button numbers are ignored and keep the dialog. Any other number closes it and ends
	/// with no draw, and button 1 then scrolls the scene to the point menu.
	/// </summary>
	public void Check_OnClickCP(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);

			IScene_Gatcha scene = scene_;
			endSeq();

			// 1ならCP購入へ
			if (1 == buttonNo)
			{
				scene.scrollToPointMenu();
			}
		}
	}

	/// <summary>
	/// Any non-negative button closes the dialog and ends with no draw, so the scene gets
	/// endSeqGatcha(null, null).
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

		db.setParam(gatchaInfo_);

		CommonDialog.ID id = (DOCMParam.GatchaType.SRA == DOCMParam.getGatchaType(gatchaInfo_)) ? CommonDialog.ID.ConfirmDrawSRAGatcha : CommonDialog.ID.DrawGatcha;
		dialog_ = db.createDialog(id, Confirm_OnClick, true, -22.0f, true, false);
	}

	public void Confirm_OnClick(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
		}

		// Button 1 draws, any other non-negative button ends with no draw, and a negative one
		// changes nothing.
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
	/// Connect_Term unlocks input, so it stays locked through the draw request and any kakuhen
	/// refresh that follows it.
	/// </summary>
	private void Connect_Init()
	{
		// コネクト中に画面操作されると困る
		UIManager.instance.LockInput();

		DrawGatchaReqPacket reqPacket = new DrawGatchaReqPacket();
		reqPacket.mUserID			= GameContext.instance.mUserData.mUserID;
		reqPacket.mGatchaCategory	= gatchaInfo_.mCategory;

		connectTask_ = new TaskBase(reqPacket);
	}

	private void Connect_Proc()
	{
		// Once the kakuhen request exists, connectTask_ is already null, so each frame advances
		// only one of the two requests.
		if (kakuhenTask_ != null)
		{
			kakuhenTask_.Proc();
			if (kakuhenTask_.GetStat() != TaskBase.TASK_STAT.STAT_DONE)
			{
				return;
			}

			Get_Kakuhen_InfoRepPacket kakuhen = kakuhenTask_.GetResult() as Get_Kakuhen_InfoRepPacket;
			// A non-OK kakuhen reply leaves the stored kakuhen info as it was, but the sequence
			// still goes on to Effect.
			if (kakuhen.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
			{
				GameContext.instance.setKakuhenGachaInfo(kakuhen.mGatchaKakuhenInfo, kakuhen.mKakuhenOmakeInfo, kakuhen.mUserKakuhenInfo);
			}
			kakuhenTask_.Term();
			kakuhenTask_ = null;

			mode_.Set(State.Effect);
			return;
		}

		if (connectTask_ == null)
		{
			return;
		}

		connectTask_.Proc();
		if (connectTask_.GetStat() != TaskBase.TASK_STAT.STAT_DONE)
		{
			return;
		}

		DrawGatchaReqPacket reqPacket = connectTask_.GetRequest() as DrawGatchaReqPacket;
		DrawGatchaRepPacket repPacket = connectTask_.GetResult() as DrawGatchaRepPacket;
		// Kept for Error_Init, which maps the NG codes to dialogs.
		result_ = repPacket.mServerResult.reply_code;

		connectTask_.Term();
		connectTask_ = null;

		if (result_ != SERVER_RESULT.SERVER_RESULT_OK)
		{
			mode_.Set(State.Error);
			return;
		}

		// User data is updated from the reply only for an OK draw.
		DataSyncHelper helper = new DataSyncHelper(GameContext.instance.mUserData);
		helper.Update(reqPacket, repPacket);
		// Once this is set, endSeq reports the draw with info_ instead of nulls.
		repPacket_ = repPacket;

		// 確変ガチャは確変の状態が変わるので取り直す
		if (0 != repPacket.mUserKakuhenInfo.mGroupID)
		{
			kakuhenTask_ = new TaskBase(new Get_Kakuhen_InfoReqPacket() { mUserID = reqPacket.mUserID });
			return;
		}

		mode_.Set(State.Effect);
	}

	private void Connect_Term()
	{
		UIManager.instance.UnlockInput();
	}

	private void Effect_Init()
	{
		// 引いた馬 (おまけは除く) と、その確変の抽選結果
		List<HorseData> horses = new List<HorseData>();
		List<KAKUHEN_DRAW_INFO> drawInfos = new List<KAKUHEN_DRAW_INFO>();
		HorseData best = null;

		ItemHorseDataParam param = GameContext.instance.mItemHorseDataParam;
		// Only drawn horses with a non-zero ID and known item-horse data are kept; drawInfos stays
		// aligned with horses by taking the kakuhen entry at the same index i.
		for (int i = 0; i < repPacket_.mItemHorse.Length; ++i)
		{
			HorseData horse;
			if (repPacket_.mItemHorse[i].mItemHorseID == 0 || !param.TryGetItemHorseData(repPacket_.mItemHorse[i].mItemHorseID, out horse))
			{
				continue;
			}
			horses.Add(horse);
			drawInfos.Add((KAKUHEN_DRAW_INFO)repPacket_.mKakuhenDrawInfo[i]);
			// Strict < keeps the first horse among those that share the top rarity.
			if (best == null || best.mItemRarity < horse.mItemRarity)
			{
				best = horse;
			}
		}

		// With no horse or no effect prefab, the result step comes straight away.
		if (0 == horses.Count || null == gachaEffectPrefab_)
		{
			mode_.Set(State.Result);
			return;
		}

		// 一番と二番のレア度
		Rarity[] high = { (Rarity)best.mItemRarity, Rarity.None };
		// The runner-up comes from horses that are not the same object as best, so three distinct
		// horses of rarity 3, 5, 5 give high {5, 5}; with one horse high[1] stays None.
		foreach (HorseData horse in horses)
		{
			if (horse != best && high[1] < (Rarity)horse.mItemRarity)
			{
				high[1] = (Rarity)horse.mItemRarity;
			}
		}

		effect_ = Instantiate(gachaEffectPrefab_) as GameObject;
		effect_.GetComponent<BAP_GachaEffectManager>().DoIt(horses, best, high, drawInfos.ToArray(), gatchaInfo_, null, Effect_OnClose);
	}

	/// <summary>
	/// Dropping the reference keeps OnDestroy from destroying the effect object a second time.
	/// </summary>
	private void Effect_OnClose(HorseData horse, KAKUHEN_DRAW_INFO finalDraw)
	{
		// 演出は自分で消える
		effect_ = null;
		mode_.Set(State.Result);
	}

	private void Result_Init()
	{
		// Items are entries whose object type is not NONE in the drawn and omake lists, and horses
		// are non-zero IDs in both horse lists; 2 items, 3 drawn horses and 1 omake horse give a
		// total of 6 with numHorses 4.
		int numItems = 0;
		foreach (GatchaObjMenu menu in repPacket_.mGatchaObj)
		{
			if (menu.mObjectData.mObjectType != (int)OBJECT_TYPE.NONE) numItems++;
		}
		foreach (GatchaObjMenu menu in repPacket_.mOmakeObj)
		{
			if (menu.mObjectData.mObjectType != (int)OBJECT_TYPE.NONE) numItems++;
		}

		int numHorses = 0;
		foreach (ItemHorseData horse in repPacket_.mItemHorse)
		{
			if (horse.mItemHorseID != 0) numHorses++;
		}
		foreach (ItemHorseData horse in repPacket_.mOmakeHorse)
		{
			if (horse.mItemHorseID != 0) numHorses++;
		}

		if (0 < numHorses)
		{
			// The scene's SRA horse count grows by every horse received, omake included, and the
			// next Check uses it for the cap.
			scene_.NumSRAHorses += numHorses;
		}
		scene_.updateGathaPoint();
		// Medals are refreshed only when the reply carries mileage.
		if (0 < repPacket_.mMileageNum)
		{
			scene_.updateNumMedals();
		}

		int total = numItems + numHorses;
		// When nothing was received or there is no dialog prefab, the sequence ends without a
		// result dialog.
		if (0 == total || null == gatchaGetMultiPrefab_)
		{
			endSeq();
			return;
		}

		// 確変に入った、または続いた
		KAKUHEN_DRAW_INFO[] drawInfos = new KAKUHEN_DRAW_INFO[repPacket_.mKakuhenDrawInfo.Length];
		bool isWin = false;
		for (int i = 0; i < drawInfos.Length; ++i)
		{
			drawInfos[i] = (KAKUHEN_DRAW_INFO)repPacket_.mKakuhenDrawInfo[i];
			// isWin is true when any draw entered or continued kakuhen; an exit alone leaves it
			// false.
			isWin |= (drawInfos[i] == KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_ENTER || drawInfos[i] == KAKUHEN_DRAW_INFO.KAKUHEN_DRAW_INFO_KAKUHEN);
		}

		dialog_ = Instantiate(gatchaGetMultiPrefab_) as GameObject;
		dialog_.GetComponent<BAP_GatchaGetMulti>().set(isWin, drawInfos, repPacket_.mGatchaObj, repPacket_.mOmakeObj, repPacket_.mItemHorse, repPacket_.mOmakeHorse,
			total, numItems, numHorses, DOCMParam.getGatchaType(gatchaInfo_), Result_OnClick);
		ObjectUtil.setLocalPosZ(dialog_, -15.0f);
	}

	public void Result_OnClick(GameObject dialog, int resultCode)
	{
		// Negative codes are ignored and keep the dialog.
		if (resultCode < 0)
		{
			return;
		}
		ObjectUtil.destroyGameObject(ref dialog_);

		IScene_Gatcha scene = scene_;
		endSeq();

		// The scene moves on only after endSeq; other codes just end the sequence.
		switch (resultCode)
		{
		case ItemGetMultiBase.ReturnCode_ToSellHose:
			scene.moveToSellHorse();
			break;
		case ItemGetMultiBase.ReturnCode_ToMedal:
			scene.moveToMedalShop();
			break;
		}
	}

	private void Error_Init()
	{
		CommonDialog.CommonDialogDB db = GameContext.instance.mCommonDialogDB;

		// Each NG code reuses a Check dialog and its handler. Any other code ends at once, and
		// since repPacket_ was never set, the scene gets endSeqGatcha(null, null).
		switch (result_)
		{
		case SERVER_RESULT.SERVER_RESULT_NG_CP_NOT_ENOUGH:
			dialog_ = db.createDialog(CommonDialog.ID.NotEnoughCP, Check_OnClickCP);
			break;

		case SERVER_RESULT.SERVER_RESULT_NG_DP_NOT_ENOUGH:
			dialog_ = db.createDialog(CommonDialog.ID.NotEnoughDP, Check_OnClick);
			break;

		case SERVER_RESULT.SERVER_RESULT_NG_INVENTORY_NOT_ENOUGH:
			setPayName(db, info_.getPayObject());
			dialog_ = db.createDialog(CommonDialog.ID.NotEnoughItem, Check_OnClick);
			break;

		case SERVER_RESULT.SERVER_RESULT_NG_INVENTORY_FULL:
			dialog_ = db.createDialog(CommonDialog.ID.FullInventry, Check_OnClick);
			break;

		default:
			endSeq();
			break;
		}
	}

	// ----------------------------------------------

	private static uint countInventory(ushort objectType)
	{
		// Returns the count of the first matching entry.
		foreach (ObjectData objectData in GameContext.instance.mUserData.mInventories)
		{
			if (objectData.mObjectType == objectType)
			{
				return objectData.mNum;
			}
		}
		return 0;
	}

	private static void setPayName(CommonDialog.CommonDialogDB db, ObjectData pay)
	{
		ObjectParam.ObjectInfo objectInfo;
		// When the object has no info, OwnerName is not set here.
		if (GameContext.instance.mObjectParam.TryGetObjectInfo((OBJECT_TYPE)pay.mObjectType, out objectInfo))
		{
			db.setString(CommonDialog.ParamID.OwnerName, objectInfo.mName);
		}
	}

	private void endSeq()
	{
		// A Gatcha run reports info_ with the reply only after a successful draw; List and Added
		// report through endSeqList.
		if (Mode.Gatcha == seqMode_)
		{
			scene_.endSeqGatcha((repPacket_ == null) ? null : info_, repPacket_);
		}
		else
		{
			scene_.endSeqList();
		}
	}
}
