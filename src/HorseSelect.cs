// 競走馬選択UI

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages a panel that slides up and down and holds a scrolling list of horse cards for a match
/// deck. Each card has up to five coloured ramps that show which races the horse is entered in. The
/// panel switches between two fixed positions when the knob is clicked or dragged vertically, and
/// the update coroutine performs the movement. setHorseList must run first: it clones one card per
/// valid horse, stores deckID_ and _parent, and builds TemporaryRegistration through LightRamp.
/// Later HorseRamp calls add entries to that working list or remove them from it, and the Get*
/// counters read the deck, the list and the per-horse ramp limit left by the last LightRamp call.
/// </summary>
public class HorseSelect : MonoBehaviour {
	public const int State_Close = 0;
	public const int State_Open = 1;
	/// <summary>
	/// Both positions share x and z and differ only in y, so update() only has to move along y.
	/// </summary>
	public static readonly Vector3 PositionClose = new Vector3(-3.428932f, -414.3038f, -1.2f);
	public static readonly Vector3 PositionOpen = new Vector3(-3.428932f, -293.8542f, -1.2f);
	static readonly float Threshold = 10.0f;	// スワイプ判定距離しきい値[cm]

	public SpriteText VsDateText_ = null;

	public GameObject horseInfoPrefab_ = null;
	public UIButton buttonKnob_ = null;
	public UIScrollList horseList_ = null;

	/// <summary>
	/// Hidden template cloned once from horseInfoPrefab_ with ManualEntryFlag set. It is reused by
	/// every later setHorseList call, and each list card is a clone of it.
	/// </summary>
	private GameObject horseInstancePrefab = null;
	/// <summary>
	/// Holds every server-side match entry plus entries added by HorseRamp. setHorseList resets it
	/// to null so the next LightRamp call with initFlag rebuilds it from vsDataParam.MMatchEntry.
	/// </summary>
	private List<_NetTask.DMatchEntry> TemporaryRegistration = null;  //暫定登録データ for resetButton

	public Texture NotEntryRamp = null;

	/// <summary>
	/// The snapped handler currently registered on horseList_, kept so that it can be removed
	/// before a different one is added and handlers never stack.
	/// </summary>
	private UIScrollList.ItemSnappedDelegate itemSnappedDelegate_ = null;
	/// <summary>
	/// Created once from the first ramp's material and then kept for the life of the component.
	/// </summary>
	private Material tempMaterial_ = null;
	/// <summary>
	/// Overwritten for each horse in setHorseList, so later ramp and counter calls use the deck of
	/// the last horse processed.
	/// </summary>
	private int deckID_;

	private int state_ = State_Close;
	/// <summary>
	/// The ramp count per horse from the most recent LightRamp call with a non-zero rampNum.
	/// </summary>
	private int nowBlockTypeRampMaxNum = 0;
	/// <summary>
	/// Scratch slots for the five ramp children and their materials on whichever card LightRamp
	/// last handled, indexed by ramp position.
	/// </summary>
	private Transform[] tempRamp = new Transform[5];
	private Material[] tempMat = new Material[5];

	public Texture EntryRamp_b = null;
	public Texture EntryRamp_y = null;
	public Texture EntryRamp_p = null;
	public Texture EntryRamp_r = null;
	private const int SEMIFINAL = 3;

    private const int RAMP_NUM_MAX = 5;

	private const int SUCCESS = 1;
	private const int ERROR_MAX = 3;
	private const int ERROR_SOMETHING_PROBLEM = 100;

	private const int NONE_TYPE = -1;
	private const int MORNING_TYPE = 0;
	private const int AFTERNOON_TYPE = 1;
	private const int NIGHT_TYPE = 2;

	private float pressX_ = 0.0f;
	private float pressY_ = 0.0f;

	private bool pressed_ = false;

	/// <summary>
	/// Kept from setHorseList so LightRamp can turn a race's event time into a morning, afternoon
	/// or night slot.
	/// </summary>
	private Scene_RaseSelectVsData.VS_TIme_Data vs_TIme_Data;
	private Scene_RaseSelectVsData _parent;

	#region サブクラス
	/// <summary>
	/// 馬プレハブと馬IDの組
	/// </summary>
	[System.Serializable]
	public class PrefabList{
		public GameObject prefab;
		public ulong mHorseID;

		public PrefabList(GameObject prefab, ulong mHorseID){
			this.prefab = prefab;
			this.mHorseID = mHorseID;
		}
	}

	/// <summary>
	/// Created in setHorseList, so horseList_check must not be called before that.
	/// </summary>
	private List<PrefabList> List__prefab;


	#endregion


	public void disableKnob() {
		buttonKnob_.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start() {
		var gameContext = GameContext.instance;
		var audioDB = gameContext.mAudioDB;
		var soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		buttonKnob_.soundOnClick = soundOnClick;
		buttonKnob_.SetValueChangedDelegate(onClickButton);
		buttonKnob_.AddInputDelegate(knobInputDelegate);
	}

	/// <summary>
	/// Jumps straight to the target position with no slide, unlike changeState. Closed plays the
	/// panel's Animation and open stops it.
	/// </summary>
	public void setState(int state) {
		state_ = state;

		switch (state_) {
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

	/// <summary>
	/// StopAllCoroutines runs before update starts so two slides never fight over the position.
	/// </summary>
	private void changeState() {
		// 状態反転
		state_ = (state_ == State_Close) ? State_Open : State_Close;

		// アニメ設定
		if (state_ == State_Close) {
			GetComponent<Animation>().Play();
		}
		else {
			GetComponent<Animation>().Stop();
		}

		// 開閉動作開始
		StopAllCoroutines();
		StartCoroutine(update());
	}

	/// <summary>
	/// Example: closed to open starts at y -414.30 with target -293.85, so d is +120.45 and the
	/// panel rises 1500 units per second. At 60 fps that is 25 per frame, about five frames.
	/// </summary>
	IEnumerator update() {
		// 目標位置を求める
		Vector3 position = (state_ == State_Close) ? PositionClose : PositionOpen;

		// ↑向きなら上昇、↓向きなら下降
		Vector3 p = transform.localPosition;
		float d = position.y - p.y;

		// The first move happens a frame after the yield, and the loop ends once the panel passes
		// the target.
		if (d < 0.0f) {
			do {
				yield return null;
				p.y += (-1500.0f) * Time.deltaTime;
				d = position.y - p.y;
				transform.localPosition = p;
			}
			while (d < 0.0f);
		}
		else {
			do {
				yield return null;
				p.y += (1500.0f) * Time.deltaTime;
				d = position.y - p.y;
				transform.localPosition = p;
			}
			while (d > 0.0f);
		}
		// Snaps exactly onto the target to remove any overshoot from the last frame's step.
		transform.localPosition = position;
	}

	// ノブボタン押下
	private void onClickButton(IUIObject obj) {
		changeState();
	}
	// 馬が選択された
	private void onClickHorse(IUIObject obj) {
		// The clicked control sits under a list item container, so the parent is used to scroll
		// that card into place over 0.1 seconds.
		UIListItemContainer container = obj.transform.parent.GetComponent<UIListItemContainer>();

		if (null != container) {
			horseList_.ScrollToItem(container,0.1f);
		}
	}

	// 適切な位置にスナップしたときイベント
	private void onItemSnappedDelegate(IUIListObject item) {
		// This is the default snapped handler. It makes the snapped card's horse the current horse
		// in GameContext, and cards without horse data are ignored.
		MatchHorseInfo horseInfo = item.gameObject.GetComponent<MatchHorseInfo>();

		if((null != horseInfo) && (null != horseInfo.horseData_)) {
			GameContext context = GameContext.instance;
			if (context.mCurrHorseData != horseInfo.horseData_) {
				context.mCurrHorseData = horseInfo.horseData_;
			}
		}
	}

	// 競走馬リストを設定する
	public int setHorseList(UIScrollList.ItemSnappedDelegate itemSnappedDelegate, bool rightLimit, bool femaleLimit, _NetTask.HorseData[] tmp,int count,List<Scene_RaseSelectVsData.VSHorce_data> vs_entry_HorseList,Scene_RaseSelectVsData.VS_TIme_Data vs_TIme_Data,Scene_RaseSelectVsData scene_RaseSelectVsData) {
		//save for resetButton//
		this.vs_TIme_Data = vs_TIme_Data;
		_parent = scene_RaseSelectVsData;

		GameContext context = GameContext.instance;
		AudioSource soundDecide = context.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		int defaultIndex = -1;
		// The template is built on the first call only.
		if (horseInstancePrefab == null) {
			horseInstancePrefab = Instantiate(horseInfoPrefab_) as GameObject;
			horseInstancePrefab.SetActive(false);
			horseInstancePrefab.GetComponent<MatchHorseInfo>().ManualEntryFlag = true;
		}
		// Dropping the list forces the first LightRamp below into its rebuild branch.
		if (TemporaryRegistration != null) {
			TemporaryRegistration.Clear ();
			TemporaryRegistration = null;
		}

		horseList_.ClearList(true);
		// The incoming count argument is discarded, and the method returns the number of cards
		// actually added.
		count = 0;

		this.List__prefab = new List<PrefabList>();

		// tmp and vs_entry_HorseList are read at the same index i, so the two arrays must line up.
		// Any NullReferenceException skips that horse, even if its clone was already made.
		for (int i = 0; i < tmp.Length; ++i) {
			try {
				if (tmp[i].mUniqueID > 0) {
					GameObject tempHorce = Instantiate(horseInstancePrefab) as GameObject;
					tempHorce.name = tempHorce.name + "_" + i;
					tempHorce.SetActive(true);
					// Each valid horse resets deckID_, along with the deck name shown in
					// VsDateText_.
					deckID_ = (int)vs_entry_HorseList[i].mDMatchDeckID;

					if(VsDateText_){
						VsDateText_.Text = GameStatic.instance.vsDataParam.MDeck[deckID_].mMatchDeck.mDeckName;
					}

					//***** Ramp Select Data *****///
					int entryNum = 0;
					int nowRamp = 0;
					// Takes mEntryPerHorse from the first block whose type matches the deck's
					// block type. If none matches, entryNum stays 0 and LightRamp returns at once
					// without touching the ramps.
					foreach (var now in GameStatic.instance.vsDataParam.MBlock) {
						if(now.mBlockType != GameStatic.instance.vsDataParam.MDeck [deckID_].mMatchDeck.mBlockType){
							continue;
						}
						entryNum = now.mEntryPerHorse;
						break;
					}

					// Only the first call in a loop rebuilds TemporaryRegistration. Later horses
					// take LightRamp's other branch with race_id 0, which just paints their
					// existing entries.
					LightRamp(tempHorce, vs_entry_HorseList[i].mHorseID, entryNum, nowRamp,true);
					//*********************************************//

					tempHorce.GetComponent<MatchHorseInfo>().set(tmp[i], soundDecide, onClickHorse);
					tempHorce.GetComponent<MatchHorseInfo>().init_vsData();
					horseList_.AddItem(tempHorce);

					this.List__prefab.Add(new PrefabList(tempHorce,vs_entry_HorseList[i].mHorseID));

					++count;
				}
				else {
					// Nullだった場合はスルー
				}
			}
			catch (System.NullReferenceException) { }
		}

		// A null argument falls back to onItemSnappedDelegate.
		if (itemSnappedDelegate == null) {
			itemSnappedDelegate = onItemSnappedDelegate;
		}
		if (itemSnappedDelegate_ != itemSnappedDelegate) {
			if (itemSnappedDelegate_ != null) {
				horseList_.RemoveItemSnappedDelegate(itemSnappedDelegate_);
			}
			horseList_.AddItemSnappedDelegate(itemSnappedDelegate);
			itemSnappedDelegate_ = itemSnappedDelegate;
		}
		// defaultIndex is never changed above, so the list scrolls to the first card.
		if (0 <= defaultIndex) {
			horseList_.ScrollToItem(defaultIndex, 0.0f);
		}
		else {
			horseList_.ScrollToItem(0, 0.0f);
		}

		GameContext.GC();

		return count;
	}

	// ドラッグ操作
	private void knobInputDelegate(ref POINTER_INFO ptr) {
		switch (ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.PRESS:		// 押した
			pressX_ = ptr.ray.origin.x;
			pressY_ = ptr.ray.origin.y;
			pressed_ = true;
			break;

		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			// A release, slide-off or release-off only counts as a swipe if a press was recorded
			// first, and pressed_ is cleared on every such exit.
			if (pressed_) {
				float dx = ptr.ray.origin.x - pressX_;
				float dy = ptr.ray.origin.y - pressY_;

				// Example: pressing at y 0 and releasing at y 12 gives dy 12, which is above 10,
				// so a closed panel opens. Releasing at y -12 closes an open panel, and a move of
				// 10 or less does nothing.
				if (Threshold < Mathf.Abs(dy)) {
					// ↑方向ドラッグ
					if (0.0f <= dy) {
						if (state_ == State_Close) {
							changeState();
						}
					}
					// ↓方向ドラッグ
					else {
						if (state_ == State_Open) {
							changeState();
						}
					}
				}
			}
			pressed_ = false;
			break;

		case POINTER_INFO.INPUT_EVENT.TAP:		// 押して離した
			pressed_ = false;
			break;
		}
	}

	// レースが始まったら呼ばれることになるであろうメソッド
	public void disableDrag() {
		// Any slide in progress stops where it is before the list is cleared.
		StopAllCoroutines();
		horseList_.ClearList(true);
	}

	// デッキ切り替え
	public bool DeckSwitch(byte Deck){
		return true;
	}



	/// <summary>
	/// Calls LightRamp without initFlag. This removes the horse's working entry for race_id if one
	/// exists; otherwise it adds one with the rampType colour when a ramp slot is free, and returns
	/// ERROR_MAX when none is.
	/// </summary>
	public int HorseRamp(GameObject selectHorseObj,ulong _horse,uint race_id,int rampNum,int rampType){
		return LightRamp (selectHorseObj,_horse,rampNum,rampType,false,race_id);
	}

	/// <summary>
	/// Counts the non-zero horse IDs among the five fixed slots of the current deck.
	/// </summary>
	private int GetNowDeckHorseNum(){
		int horseNum = 0;

		for (int i = 0; i < RAMP_NUM_MAX; i++) {
			switch (i) {
			case 0:
				if (GameStatic.instance.vsDataParam.MDeck [deckID_].mMatchDeck.mHorseID0 != 0) {
					horseNum++;
				}
				break;
			case 1:
				if (GameStatic.instance.vsDataParam.MDeck [deckID_].mMatchDeck.mHorseID1 != 0) {
					horseNum++;
				}
				break;
			case 2:
				if (GameStatic.instance.vsDataParam.MDeck [deckID_].mMatchDeck.mHorseID2 != 0) {
					horseNum++;
				}
				break;
			case 3:
				if (GameStatic.instance.vsDataParam.MDeck [deckID_].mMatchDeck.mHorseID3 != 0) {
					horseNum++;
				}
				break;
			case 4:
				if (GameStatic.instance.vsDataParam.MDeck [deckID_].mMatchDeck.mHorseID4 != 0) {
					horseNum++;
				}
				break;
			}
		}

		return horseNum;
	}

	/// <summary>
	/// Example: three horses in the deck with two ramps each gives 6. An empty deck returns 0.
	/// </summary>
	public int GetNowBlockTypeMaxRamp(){
		int horseNum = GetNowDeckHorseNum ();
		if (horseNum == 0) {
			return 0;
		}
		horseNum *= nowBlockTypeRampMaxNum;

		return horseNum;
	}

	/*
	 * 今のデッキで登録している馬の総ランプ数
	 */
	public int GetNowBlockTypeHorsesRamp(){
		// Counts working entries of any horse that belong to the current deck. It returns 0 before
		// setHorseList has built the list.
		int now_count = 0;

		if (TemporaryRegistration == null) {
			return now_count;
		}

		for (int j = 0; j < TemporaryRegistration.Count; j++) {
			if (TemporaryRegistration [j].mDMatchDeckID == GameStatic.instance.vsDataParam.MDeck [deckID_].mMatchDeck.mDMatchDeckID) {
				now_count++;
			}
		}

		return now_count;
	}

	/** @ラインの点灯処理メソッド
	 * @param 		prefab 		 	: 点灯させるラインが紐づいている馬プレハブ
	 * @param 		horseID		 	: 点灯ラインを探すための馬のID
	 * @param 		rampNum 	 	: 表示するランプの数
	 * @param 		rampType 	 	: 表示するランプの色種別
     * @param 		initFlag 	 	: UI初期化の際はtrue
	 * @param 		race_id 	 	: 仮登録するレースのID
	 * @return 		SUCCESS			: 正常
	 * @return 		ERROR_MAX		: ランプ数上限
	 * @return 		ERROR_SOMETHING_PROBLEM : 予期せぬエラー
	 */
	private int LightRamp(GameObject prefab, ulong horseID, int rampNum,int rampType,bool initFlag,uint race_id = 0){
		// A rampNum of 0 returns before any ramp object or entry is touched.
		if (rampNum == 0) {
			return ERROR_SOMETHING_PROBLEM;
		}


		Texture _ramp = NotEntryRamp;	// なーんも登録がない時はNotEntryRamp
		VsDataParam vsData = GameStatic.instance.vsDataParam;
		bool pass = false;
		int RampCount = rampNum;
		// This value is what GetNowBlockTypeMaxRamp multiplies by.
		nowBlockTypeRampMaxNum = rampNum;
		int nowCount = 0;

		// 掃除＆参照設定タイム
		for (int i = 0; i < RAMP_NUM_MAX; i++) {
			// 取得
			tempRamp[i] = prefab.transform.FindChild("DataRaceRamp_" + i);
			// The card must contain children named DataRaceRamp_0 to DataRaceRamp_4.
			tempMat [i] = tempRamp[i].GetComponent<MeshRenderer> ().material;


			//預かってきたランプの数分ライン表示
			if (0 < RampCount) {
				tempRamp[i].gameObject.SetActive(true);

				// ここでマテリアルを1つ作る
				if (tempMaterial_ == null && i == 0) {
					tempMaterial_ = Instantiate(tempMat [i]) as Material;
				}
				
				// In init mode the shared copy gets NotEntryRamp. tempMat[i] is then read back
				// from the renderer, so later texture writes go to that ramp's own material.
				if(tempMaterial_ != null && initFlag){
					tempMat [i] = tempMaterial_;
					tempMat [i].mainTexture = _ramp;
				}else if(tempMaterial_ == null){
					tempRamp [i].gameObject.SetActive(false);
					return ERROR_SOMETHING_PROBLEM;
				}
			
				tempMat [i] = tempRamp [i].GetComponent<MeshRenderer> ().material;

				RampCount--;

			}
			//表示するライン以外は非表示にする
			else {
				tempRamp [i].gameObject.SetActive(false);
			}


		} 	// ここまで掃除＆参照設定

		// Reset so it counts free slots for this card while entries are painted below.
		RampCount = rampNum; 	//初期化

		// トーナメント決勝データだったら
		if (vsData.MDeck [deckID_].mMatchDeck.mBlockType >= SEMIFINAL) {
			//赤固定
			_ramp =	EntryRamp_r;
		}
		//それ以外（シナリオ決勝、サブシナリオ or プリオープン）だったら
		else {
			// Blocks below SEMIFINAL use the caller's rampType colour; block type SEMIFINAL and
			// above always use red.
			_ramp = RampType(rampType);
		}

		// Rebuild path: copies every entry, but paints only those for this horse whose deck passes
		// the parent's check, in list order from slot 0.
		if (TemporaryRegistration == null && initFlag) {

			TemporaryRegistration = new List<_NetTask.DMatchEntry> ();

			// 全部展開
			for (int entryIndex = 0; entryIndex < vsData.MMatchEntry.Count; entryIndex++) {
				TemporaryRegistration.Add (vsData.MMatchEntry [entryIndex]);

				if (horseID != vsData.MMatchEntry [entryIndex].mHorseID) {
					continue;
				}


				//引いてきたデッキがレース登録の時のデッキかどうか
				if (!_parent.set_DeckCheck (vsData.MMatchEntry [entryIndex].mDMatchDeckID)) {
					continue;
				}

				//トーナメント系以外の場合は開催時間帯で色を決める
				if (_ramp != EntryRamp_r){
					// Non-red colours come from the program's event time, turned into a time slot
					// by vs_TIme_Data.
					ulong event_time = _parent.set_race_time_select (vsData.MMatchEntry [entryIndex].mDMatchProgramID);
					int race_time = vs_TIme_Data.nowEventtime (event_time);
					_ramp = RampType (race_time);
				}
					
				if (vsData.MDeck [deckID_].mMatchDeck.mBlockType >= SEMIFINAL) {
					_ramp = EntryRamp_r;
				}
				tempMat [nowCount].mainTexture = _ramp;  //初期化（&上書き）

				nowCount++;
				RampCount--;
			}
		} else {

			// Update path: walks this horse's entries until its ramp slots run out. Each matched
			// entry uses up one slot, even when it is the one being removed.
			for (int i = 0; i < TemporaryRegistration.Count && 0 < RampCount ; i++) {
				//渡された馬のID判別手順
				if (horseID != TemporaryRegistration [i].mHorseID) {
					continue;	// 合致しない馬はスルー
				}
				//引いてきたデッキがレース登録の時のデッキかどうか
				if (!_parent.set_DeckCheck (TemporaryRegistration[i].mDMatchDeckID)) {
					continue;
				}

				// With race_id 0, every entry is painted. Otherwise each other race is painted
				// until a removal has happened, with slot 3 (red) forced for tournament blocks.
				if (race_id == 0 || race_id != TemporaryRegistration [i].mDMatchProgramID && !pass) {
					//引いてきたデータが登録済みであれば（race_id == 0）　||　渡されたレースIDが、引いてきたレース登録本体のレースIDと異なれば
					ulong event_time = _parent.set_race_time_select (TemporaryRegistration [i].mDMatchProgramID);
					int race_time = vs_TIme_Data.nowEventtime (event_time);
					if (vsData.MDeck [deckID_].mMatchDeck.mBlockType >= SEMIFINAL) {
						race_time = 3;
					}

					tempMat [nowCount].mainTexture = RampType (race_time);

					nowCount++;	}
				else if (race_id == TemporaryRegistration [i].mDMatchProgramID) {

					// The entry for race_id is being cancelled. Later coloured ramps shift one
					// slot left, with the freed slot set to NotEntryRamp, or the current slot is
					// just blanked.
					int nextIndex = nowCount + 1;
					if(tempMat.Length > nextIndex && tempMat [nextIndex].mainTexture != NotEntryRamp){  //描画要素の配列数（＝定数RAMP_NUM_MAX）範囲内

						for(int io = nowCount; io < tempMat.Length; io++){
							if(tempMat.Length > nextIndex && tempMat[nextIndex].mainTexture != NotEntryRamp){
								tempMat [io].mainTexture = tempMat [nextIndex].mainTexture;
								tempMat [nextIndex].mainTexture = NotEntryRamp;
								nextIndex ++;
							}else{
								break;
							}
						}

						nowCount ++;
					}else{
						tempMat [nowCount].mainTexture = NotEntryRamp;
					}

					//ReMove
					TemporaryRegistration.RemoveAt (i);
					pass = true;
				}

				RampCount--;
			}
		}

		// With no free slots left and nothing removed, the card background is switched on.
		changeHorseCardMaskActive (prefab, RampCount,pass);

				
		// Init calls and removals end here, so only a non-init call that removed nothing can add a
		// new entry.
		if (initFlag || pass) {
			//初期化フラグ＆レース削除検出（Remove処理あり）では次のフローに飛ばさない
			return SUCCESS;
		}

		if (race_id != 0 && RampCount <= 0) {
			//起動時には検出させない
			return ERROR_MAX;
		}

		//出力部分
		//仮登録１行記入
		tempMat [nowCount].mainTexture = _ramp;
		// Adds a working entry for the current deck, race_id and horse, painted in the colour
		// chosen above, and then updates the card background again.
		_NetTask.DMatchEntry _entry = new _NetTask.DMatchEntry ();
		_entry.mDMatchDeckID = vsData.MDeck [deckID_].mMatchDeck.mDMatchDeckID;
		_entry.mDMatchProgramID = race_id;
		_entry.mHorseID = horseID;
		TemporaryRegistration.Add (_entry);

		RampCount--;

		changeHorseCardMaskActive (prefab, RampCount,pass);

		return SUCCESS;
	}

	/// <summary>
	/// Values 0, 1, 2 and 3 map to blue, yellow, purple and red, and any other value, including
	/// NONE_TYPE, falls back to purple.
	/// </summary>
	private Texture RampType(int ramptype__){
		if (ramptype__ == MORNING_TYPE) {
			return EntryRamp_b;
		} else if (ramptype__ == AFTERNOON_TYPE) {
			return EntryRamp_y;
		} else if (ramptype__ == NIGHT_TYPE) {
			return EntryRamp_p;
		} else if (ramptype__ == 3) {
			return EntryRamp_r;
		}
		//ここが実行されることはあまりないはず
		return EntryRamp_p;
	}

	private void changeHorseCardMaskActive(GameObject prefab,int rampCount,bool cancelRampFlag){
		MatchHorseInfo tempMatch = prefab.GetComponent<MatchHorseInfo> ();

		if (tempMatch == null) {
			return;
		}

		// true only when every slot is used and nothing was cancelled; every other case gives
		// false.
		if (rampCount == 0 && cancelRampFlag == false) {
			tempMatch.changeBg (true);
		} else if(rampCount != 0 || cancelRampFlag){
			tempMatch.changeBg(false);
		}
	
	}

	/// <summary>
	/// 馬IDに対応する馬プレハブを返すメソッド
	/// </summary>
	public GameObject horseList_check(ulong horceID){
		// Returns the first card whose horse ID matches, or null if none does.
		for (int i = 0; i < List__prefab.Count; i++) {
			if (List__prefab [i].mHorseID == horceID) {
				return List__prefab [i].prefab;
			}
		}
		return null;
	}
		

}
