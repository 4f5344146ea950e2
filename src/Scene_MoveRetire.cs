/*
 * Lets the player move retired horses between two farms shown side by side: the default farm 0 and
 * up to ten extra farms. Each side has a pull-down and a scroll list. load fetches one farm's
 * horses from the server, sorts them by that farm's saved order log and fills its list, while
 * dropTo moves or reorders entries and sets needSend_. Pending moves are sent by save before a
 * side switches farm, chained through sequence so the load waits for it, and again before the
 * scene closes. lock_ counts running load and save coroutines so input stays locked until the last
 * one finishes, and capacity is checked with checkOver before any switch or close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using _NetTask;

public class Scene_MoveRetire : MonoBehaviour
{
	public Camera mainCamera_;

	public UIButton closeButton_;	// 閉じるボタン
	/// <summary>
	/// Left list; an argument of 0 for from, to or scrollIndex always refers to it, and 1 refers to
	/// scroll1_.
	/// </summary>
	public UIScrollList	scroll0_;
	public UIScrollList	scroll1_;
	public UIButton dropHandler0_;	// ドロップハンドラ1
	public UIButton	dropHandler1_;	// ドロップハンドラ2
	public PullDownMenu	leftFarmPullDown_;	// 牧場選択プルダウン1
	public PullDownMenu	rightFarmPullDown_;	// 牧場選択プルダウン2
	public GameObject	bgmPrefab_;			// BGMプレファブ
	public GameObject	entryPrefab_;		// 引退牧場のエントリー

	public GameObject	retireHorseInfoPrefab_;	// 引退馬情報表示プレファブ
	public GameObject	activeHorseInfoPrefab_;	// 現役馬情報表示プレファブ

	/// <summary>
	/// Highlight attached to each entry placed by dropTo, through setEffect.
	/// </summary>
	public GameObject barEffectPrefab_;

	private AudioFadeEffect bgm_ = null;	// BGM
	/// <summary>
	/// Farm shown on the left: 0 for the default farm, 1 to numExtraFarms_ for extra farms. load
	/// changes it as soon as it starts.
	/// </summary>
	private int			leftId_				= 0;			// 左の牧場のID
	private int			rightId_			= 0;			// 右の牧場のID
	/// <summary>
	/// Nesting count: input is locked on the first lockUI and unlocked only when the count returns
	/// to zero.
	/// </summary>
	private int			lock_				= 0;			// ロック
	/// <summary>
	/// Capped at 10 in Start, which keeps every farm ID within the 11 slots of numHorses_.
	/// </summary>
	private int			numExtraFarms_		= 0;			// 拡張牧場数
	/// <summary>
	/// Capacity of farm 0; extra farms use a fixed 50 in getMaxHorses.
	/// </summary>
	private int			maxHorsesDefaultFarm_;				// 標準牧場の最大頭数
	/// <summary>
	/// Set by dropTo and cleared only after save succeeds or finds nothing to send.
	/// </summary>
	private bool		needSend_			= false;		// 引退馬のIDを送る必要がある

	// 牧場ごとの頭数です。要素の数と同梱されている牧場数とが一致することを期待しています
	private int[]		numHorses_			= new int[11];

	private GameContext gameContext = GameContext.instance;					// ゲームコンテキスト

	// 引退馬情報
	private GameObject				retireHorseInfo_	= null;

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void lockUI()
	{
		// Only the first of several overlapping holders locks input; later ones just raise the
		// count.
		if(lock_ == 0)
		{
			// ロックします
			UIManager.instance.LockInput();
		}
		++lock_;
	}
	
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void unlockUI()
	{
		// Unlocks only when the last holder releases.
		--lock_;
		if(lock_ == 0)
		{
			// アンロックします
			UIManager.instance.UnlockInput();
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	
	private bool isLocked()
	{
		return lock_ > 0;
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	// Use this for initialization.
	private void Start ()
	{
		// 場面を移す前に演出を挟んだほうが見栄えがいい
		LevelLoader.startWipeOut();

		// The BGM object is created only while bgm_ is null, so repeated calls do not stack
		// players.
		playBGM();
		
		GameContext gameContext = GameContext.instance;
		numExtraFarms_ = 0;
		foreach(ObjectData data in gameContext.mUserData.mInventories)
		{
			if(data.mObjectType == (ushort)OBJECT_TYPE.EXTRA_FARM)
			{
				// Takes the EXTRA_FARM inventory count, capped at 10.
				numExtraFarms_	= Mathf.Min(10, (int)data.mNum);
			}
		}
		// Left shows the last selected farm, clamped to the farms owned, and right the next farm,
		// or 0 past the end. Example: 2 extra farms and last farm 2 give left 2, right 3, then
		// right 0. With no extra farms, both sides show farm 0.
		leftId_		= Mathf.Min(GameStatic.getLastSelectedFarm(), numExtraFarms_);
		rightId_	= leftId_ + 1;
		if(numExtraFarms_ < rightId_)
		{
			rightId_	= 0;
		}

		// Both pull-downs list numExtraFarms_ + 1 farms and share the numHorses_ array, which load
		// and dropTo refresh before calling updateNumHorses.
		leftFarmPullDown_.initialize(numExtraFarms_ + 1,
									 numHorses_,
									onClickLeftPullDown);
		rightFarmPullDown_.initialize(numExtraFarms_ + 1,
									 numHorses_,
									onClickRightPullDown);
		leftFarmPullDown_.setSelect(leftId_);
		rightFarmPullDown_.setSelect(rightId_);

		// Read before the loads start, because they pass it to the pull-downs.
		maxHorsesDefaultFarm_ = gameContext.getMaxRetireHorses();

		closeButton_.SetValueChangedDelegate(onClickClose);

		// カメラ
		gameContext.setMainCamera(mainCamera_);

		// オーディオ
		AudioDB audio				= gameContext.mAudioDB;
		closeButton_.soundOnClick	= audio.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);

		// コルーチン起動
		StartCoroutine(load(0, leftId_));
		// Both sides load at the same time; each takes the lock, so input stays locked until both
		// are done.
		StartCoroutine(load(1, rightId_));
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void onClickClose(IUIObject obj)
	{
		// numHorses_[0] holds farm 0's count as last set by load or dropTo, and is written even if
		// the check below fails.
		gameContext.mUserData.mPlayData.mCurrentRetireCount = (uint)numHorses_[0];

		// チェックをします
		if(!checkOver())
		{
			// ダメー
			createErrorDialog();
			return;
		}
		if(needSend_)
		{
			StopAllCoroutines();
			// save(true) calls onClickClose again once it succeeds; needSend_ is then false, so
			// that call reaches the scene change.
			StartCoroutine(save(true));
			return;
		}

		closeInfo();

		// BGM is stopped before the scene change.
		stopBGM();
		GameContext.instance.ChangeScene(GameContext.Scene.Farm);
	}


	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void OnDestroy()
	{
		GameContext.unloadAssets();
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	// BGM再生
	private void playBGM()
	{
		// 再生するためにAddしてます
		if(null == bgm_)
		{
			GameObject obj = GameObject.Instantiate(bgmPrefab_) as GameObject;
			obj.transform.parent = this.transform;
			bgm_ = obj.GetComponent<AudioFadeEffect>();
			bgm_.play();
		}
	}
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// BGM停止
	private void stopBGM()
	{
		// 止めるのは遅延させて。
		if(bgm_ != null)
		{
			// bgm_ is cleared so a later stopBGM does nothing.
			bgm_.stopOverScene();
			bgm_ = null;
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private int getMaxHorses(int id)
	{
		// Example: with 30 as the farm 0 limit, farm 0 allows 30 horses and any extra farm allows
		// 50.
		return (id == 0) ? maxHorsesDefaultFarm_ : 50;
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// 頭数のオーバーチェックです
	private bool checkOver()
	{
		// Fails if either list is over its farm's capacity, for example 51 horses in an extra
		// farm's list.
		if(getMaxHorses(leftId_) < scroll0_.Count)
		{
			return false;
		}

		if(getMaxHorses(rightId_) < scroll1_.Count)
		{
			return false;
		}
		return true;
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	public UIScrollList getDropTargetScroll(int from)
	{
		if(from == 0)
		{
			return scroll1_;
		}
		return scroll0_;
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	public void setEffect(IUIListObject item)
	{
		GameObject effect = GameObject.Instantiate(barEffectPrefab_) as GameObject;
		effect.transform.parent			= item.transform;
		effect.transform.localPosition	= new Vector3(0, 0, -2);
		SimpleSprite s = effect.GetComponent<SimpleSprite>();

		Vector3 scale = Vector3.zero;
		// Scales the sprite to cover 423.36 by 116 units whatever its own size; a sprite 100 wide
		// gets an x scale of 4.23360.
		scale.x = 423.36002f / s.width;
		scale.y = 116f / s.height;

		effect.transform.localScale		= scale;
		
	}
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	// ドロップして入れ替える
	public void dropTo(int from, int fromIndex, int toIndex)
	{
		// A drop always goes to the opposite list.
		int to		= (from == 0) ? 1 : 0;

		UIScrollList	scrollFrom	= (from == 0)	? scroll0_ : scroll1_;
		UIScrollList	scrollTo	= (to == 0)		? scroll0_ : scroll1_;

		IUIListObject item	= scrollFrom.GetItem(fromIndex);
		scrollFrom.RemoveItem(fromIndex, false, false);

		// The target's scroll position is saved here and restored after the insert, so the list
		// does not jump.
		float scrollPosition = scrollTo.ScrollPosition;

		// When both sides show the same farm, a drop is a reorder, repeated in both lists so they
		// stay identical.
		if(leftId_ == rightId_)
		{
			// 前から後ろへドロップした時は減らす方向に補正する
			if(fromIndex < toIndex)
			{
				// Removing the item shifts later entries up, so a forward move lands one slot
				// earlier; dragging from 2 to 5 inserts at 4.
				toIndex	= Mathf.Max(0, toIndex - 1);
			}
			scrollFrom.InsertItem(item, toIndex, false);
			setEffect(item);

			// The other list is changed by the same indices, which works only because it holds the
			// same horses in the same order.
			item		= scrollTo.GetItem(fromIndex);
			scrollTo.RemoveItem(fromIndex, false, false);
			scrollTo.InsertItem(item, toIndex, false);
			setEffect(item);
		}
		else
		{
			InfoMoveRetireHorse info = item.gameObject.GetComponent<InfoMoveRetireHorse>();
			// The entry is told its new side so later drags start from the right list.
			info.setDrop(this, to);

			scrollTo.InsertItem(item, toIndex, false);
			setEffect(item);
		}

		scrollTo.ScrollListTo(scrollPosition);

		scrollFrom.GetComponent<CustomSlider>().setSliderSize();
		scrollTo.GetComponent<CustomSlider>().setSliderSize();

		// Counts are stored by farm ID; when both sides share a farm, the same slot is written
		// twice with equal counts.
		numHorses_[leftId_]		= scroll0_.Count;
		numHorses_[rightId_]	= scroll1_.Count;
		// 頭数を更新します
		leftFarmPullDown_.updateNumHorses(maxHorsesDefaultFarm_);
		rightFarmPullDown_.updateNumHorses(maxHorsesDefaultFarm_);

		needSend_	= true;
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private IEnumerator load(int scrollIndex, int farmId)
	{
		// ロックします
		lockUI();

		// The side's farm ID changes before the fetch, so checkOver and save already see the new
		// farm during the load.
		if(scrollIndex == 0)
		{
			leftId_		= farmId;
		}
		else
		{
			rightId_	= farmId;
		}

		GameContext gameContext = GameContext.instance;
		FetchBreedingHorseReqPacket req = new FetchBreedingHorseReqPacket();
		req.mUserID = gameContext.mUserData.mUserID;
		req.mFarmID	= farmId;

		// 通信
		TaskBase task = new TaskBase(req);
		HorseData[] horses = null;
		while(task != null)
		{
			task.Proc();
			TaskBase.TASK_STAT stat = task.GetStat();
			if(stat == TaskBase.TASK_STAT.STAT_DONE)
			{
				FetchBreedingHorseRepPacket reply = (task.GetResult() as FetchBreedingHorseRepPacket);
				if(reply.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
				{
					// The reply carries counts for all 11 farms, indices 0 to 10, matching the
					// size of numHorses_.
					for(int i = 0; i <= 10; i++)
					{
						numHorses_[i]		= (int)reply.mHorseNum[i];
					}
					if(farmId == 0)
					{
						leftFarmPullDown_.updateNumHorses(maxHorsesDefaultFarm_);
					}
					else
					{
						rightFarmPullDown_.updateNumHorses(maxHorsesDefaultFarm_);
					}

					horses	= reply.mHorseData;

					FetchBreedingHorseReqPacket packet = (task.GetRequest() as FetchBreedingHorseReqPacket);
					DataSyncHelper helper = new DataSyncHelper(GameContext.instance.mUserData);
					// The fetched data is merged into the user data only on an OK reply.
					helper.Update(packet, reply);

					// 止めます
					ObjectUtil.destroyTask(ref task);
				}
				else
				{
					// 止めます
					ObjectUtil.destroyTask(ref task);
				}
			}
			// One poll per frame until the task is destroyed.
			yield return 0;
		}

		// On a failed reply horses stays null, so the list is left unchanged and only the lock is
		// released.
		if(horses != null)
		{
			// 追加処理
			int tension		= 0;
			UIScrollList	scroll	= (scrollIndex == 0) ? scroll0_	: scroll1_;
			PullDownMenu	pullDown	= (scrollIndex == 0) ? leftFarmPullDown_	: rightFarmPullDown_;

			pullDown.setNumHorses(maxHorsesDefaultFarm_);

			OrderLog orderLog = new OrderLog();
			// Sorted by the order that setFarmId saved for this farm.
			orderLog.loadRetire(farmId);
			horses = orderLog.order(horses, horses.Length);
			CustomSlider	slider     = scroll.GetComponent<CustomSlider>();

			scroll.ClearList(true);

			foreach(HorseData horse in horses)
			{
				// Null slots and horses with ID 0 are skipped.
				if(horse == null || horse.mUniqueID == 0)
				{
					continue;
				}

				GameObject	obj	= GameObject.Instantiate(entryPrefab_) as GameObject;
				obj.GetComponent<InfoMoveRetireHorse>().init(this, scrollIndex, horse);
				scroll.AddItem(obj);

				// tension is raised before the test, so the coroutine yields after every 11th
				// entry: 11, 22, and so on.
				if(++tension > 10)
				{
					// 一定数を超えたら次のフレームまで待つ
					tension	= 0;
					slider.setSliderSize();
					yield return 0;
				}
			}
			slider.setSliderSize();

			// 多めに消化してみる
			GameContext.GC();
		}
		// ロック解除
		unlockUI();
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private SetHorseFarmIDReqPacket createPacket(UIScrollList scroll0, int id0, UIScrollList scroll1, int id1)
	{
		GameContext	gameContext	= GameContext.instance;

		// 再割り振りした情報を送信する
		SetHorseFarmIDReqPacket packet = new SetHorseFarmIDReqPacket();
		packet.mUserID			= gameContext.mUserData.mUserID;

		packet.mFarmID_0		= id0;
		int capacity0 = 0;
		for(int i = 0; i < scroll0.Count; i++)
		{
			HorseData data = (scroll0.GetItem(i).gameObject.GetComponent<InfoMoveRetireHorse>().Horse);
			// Only horses whose stored farm differs from this list's farm have moved and are sent.
			// For example, one horse from farm 2 now in farm 1's list gives capacity0 = 1.
			if(data.mFarmID != id0)
			{
				packet.mHorseID_0[capacity0++]	= data.mUniqueID;
			}
			// At most 50 moved horses are listed per side.
			if(50 <= capacity0)
			{
				// フルスコアー
				break;
			}
		}

		packet.mFarmID_1		= id1;
		int capacity1 = 0;
		for(int i = 0; i < scroll1.Count; i++)
		{
			HorseData data = (scroll1.GetItem(i).gameObject.GetComponent<InfoMoveRetireHorse>().Horse);
			if(data.mFarmID != id1)
			{
				packet.mHorseID_1[capacity1++]	= data.mUniqueID;
			}
			if(50 <= capacity1)
			{
				// フルスコアー
				break;
			}
		}
		// Returns null when neither side has a moved horse, so save skips the server call.
		if(capacity0 <= 0 && capacity1 <= 0)
		{
			// 変更なし
			return null;
		}
		return packet;
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void setFarmId(UIScrollList scroll, byte farmId)
	{
		OrderLog orderLog = null;
		// An empty list saves no order log.
		if(0 < scroll.Count)
		{
			orderLog = new OrderLog();

			orderLog.num_		= (uint)scroll.Count;
			orderLog.entries_	= new ulong[scroll.Count];
		}
		for(int i = 0; i < scroll.Count; i++)
		{
			HorseData data = (scroll.GetItem(i).gameObject.GetComponent<InfoMoveRetireHorse>().Horse);
			// Each horse is stamped with its list's farm, so the next createPacket sees only newer
			// moves.
			data.mFarmID = farmId;
			orderLog.entries_[i]	= data.mUniqueID;
		}
		if(0 < scroll.Count)
		{
			// The current list order is saved for this farm and read back by load through
			// loadRetire.
			orderLog.saveRetire(farmId);
		}
	}
	
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// 送信
	private IEnumerator save(bool closeOnExit)
	{
		// ロックします
		lockUI();

		// 送信
		{
			SetHorseFarmIDReqPacket packet = createPacket(scroll0_, leftId_, scroll1_, rightId_);

			if(packet != null)
			{
				GameContext gameContext = GameContext.instance;
	
				TaskBase	task	= new TaskBase(packet);
				while(task != null)
				{
					task.Proc();
					TaskBase.TASK_STAT stat = task.GetStat();
					if(stat == TaskBase.TASK_STAT.STAT_DONE)
					{
						SetHorseFarmIDRepPacket reply = (task.GetResult() as SetHorseFarmIDRepPacket);
						if(reply.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
						{
							SetHorseFarmIDReqPacket request	= (task.GetRequest() as SetHorseFarmIDReqPacket);
							DataSyncHelper helper = new DataSyncHelper(gameContext.mUserData);
							helper.Update(request, reply);
		
							// 止めます
							ObjectUtil.destroyTask(ref task);
						}
						else
						{
							// 止めます
							ObjectUtil.destroyTask(ref task);
							// ロック解除
							unlockUI();
							// On an error reply the coroutine stops before setFarmId, so needSend_
							// stays true and the moves remain pending.
							yield break;
						}
					}
					yield return 0;
				}
			}
		}

		// Reached after a successful send or when nothing needed sending.
		setFarmId(scroll0_, (byte)leftId_);
		setFarmId(scroll1_, (byte)rightId_);

		needSend_	= false;

		// ロック解除
		unlockUI();

		if(closeOnExit)
		{
			// When closing, onClickClose runs again and, with needSend_ now false, finishes the
			// close.
			onClickClose(null);
		}
		else
		{
			// 多めに消化してみる
			GameContext.GC();
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private IEnumerator sequence(IEnumerator seq0, IEnumerator seq1)
	{
		// Runs the first coroutine to its end before the second starts, so a load begins only
		// after the save finishes.
		while(seq0.MoveNext())
		{
			yield return seq0.Current;
		}
		while(seq1.MoveNext())
		{
			yield return seq1.Current;
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void onClickLeftPullDown(int selected)
	{
		// Changes are ignored while a load or save holds the lock.
		if(isLocked())
		{
			// 無視します
			return;
		}
		if(selected != leftId_)
		{
			// チェックをします
			if(!checkOver())
			{
				// Over capacity: the pull-down is reset to the farm still shown and the error
				// dialog explains why.
				leftFarmPullDown_.setSelect(leftId_);
				createErrorDialog();
				return;
			}
			// Running coroutines are stopped before the save and load start.
			StopAllCoroutines();
			if(needSend_)
			{
				StartCoroutine(sequence(save(false), load(0, selected)));
			}
			else
			{
				StartCoroutine(load(0, selected));
			}
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void onClickRightPullDown(int selected)
	{
		// Same steps as onClickLeftPullDown, for the right side.
		if(isLocked())
		{
			// 無視します
			return;
		}
		if(selected != rightId_)
		{
			// チェックをします
			if(!checkOver())
			{
				rightFarmPullDown_.setSelect(rightId_);
				createErrorDialog();
				return;
			}
			StopAllCoroutines();
			if(needSend_)
			{
				StartCoroutine(sequence(save(false), load(1, selected)));
			}
			else
			{
				StartCoroutine(load(1, selected));
			}
		}
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void createErrorDialog()
	{
		CommonDialog.CommonDialogDB dialogDB = GameContext.instance.mCommonDialogDB;
		// The left side is checked first; the farm name comes from the pull-down button text.
		if(getMaxHorses(leftId_) < scroll0_.Count)
		{
			dialogDB.setString(CommonDialog.ParamID.OwnerName, leftFarmPullDown_.button_.spriteText.Text);
		}
		else if(getMaxHorses(rightId_) < scroll1_.Count)
		{
			dialogDB.setString(CommonDialog.ParamID.OwnerName, rightFarmPullDown_.button_.spriteText.Text);
		}
		dialogDB.createDialog(CommonDialog.ID.ErrorMaxHorsesInFarm, CommonDialog.onClickDefault, true, -22f);
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	// 現役馬ボタンを押して引退馬を表示
	private void onChangeRetire(HorseData horseData)
	{
		// すでに情報を開いてあるので、開きなおします
		ObjectUtil.destroyGameObject(ref retireHorseInfo_);

		// 引退馬を開く
		createRetireInfoPopup(horseData);
	}
	
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	// 引退馬ボタンを押して現役馬を表示
	private void onChangeActive(HorseData horseData)
	{
		// すでに情報を開いてあるので、開きなおします
		ObjectUtil.destroyGameObject(ref retireHorseInfo_);

		// 現役馬を開く
		createActiveInfoPopup(horseData);
	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void createRetireInfoPopup(HorseData horse)
	{
		// An existing popup is reused, so callers destroy it first when the other prefab is
		// wanted.
		if(null == retireHorseInfo_)
		{
			retireHorseInfo_				= GameObject.Instantiate(retireHorseInfoPrefab_) as GameObject;
			retireHorseInfo_.transform.parent		= this.transform;

		}
		RetireInfoPopup retireInfoPopup	= retireHorseInfo_.GetComponent<RetireInfoPopup>();
		retireInfoPopup.set(horse, null, null, closeInfo, false);
		// The popup's change button switches it to the active-horse view of the same horse.
		retireInfoPopup.onChangeDelegate_	= onChangeActive;

	}

	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	private void createActiveInfoPopup(HorseData horse)
	{
		if(null == retireHorseInfo_)
		{
			retireHorseInfo_				= GameObject.Instantiate(activeHorseInfoPrefab_) as GameObject;
			retireHorseInfo_.transform.parent		= this.transform;

		}
		HorseInfoPopup horseInfoPopup	= retireHorseInfo_.GetComponent<HorseInfoPopup>();
		// The lock button is hidden in this popup.
		horseInfoPopup.buttonLock_.gameObject.SetActive(false);
		horseInfoPopup.set(horse, false, false, false);
		horseInfoPopup.closeDelegate_	= closeInfo;
		// The change button switches back to the retired view; both popups share retireHorseInfo_.
		horseInfoPopup.onChangeDelegate_	= onChangeRetire;

	}
	//--------------------------------------------------------------
	//--------------------------------------------------------------
	//--------------------------------------------------------------

	public void showInfo(_NetTask.HorseData data)
	{
		// すでに情報を開いてあるので、開きなおします
		ObjectUtil.destroyGameObject(ref retireHorseInfo_);
		
		// 引退馬を開く
		createRetireInfoPopup(data);
	}

	/// <summary>
	/// Passed as the close delegate to both popups; it destroys whichever one is open.
	/// </summary>
	public void closeInfo()
	{
		ObjectUtil.destroyGameObject(ref retireHorseInfo_);
	}
}
