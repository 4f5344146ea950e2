/*
 * Runs the screen where a farm breed horse is paired with an item horse to raise its breeding
 * points, as a state machine that mode_ advances once per frame from Update. Start consumes the
 * scene messages and restores the saved sort. Pre_Proc sizes the card arrays and shows the
 * explanation or error dialog, and init then starts the updateLoad coroutine that fills both
 * scroll lists. Pressing start moves through Select (checks), Connect (server request), Effect
 * (heart animation), PreResult and Result (new count icons) to Confirm, which removes the used
 * item horse and returns to Init. The selected indexes, connect_ and the values that Connect_Proc
 * computes are shared by the later states.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using tormerex;
using Util;
using _SceneNetTask = _NetTask;

/// <summary>
/// A MonoBehaviour whose per-state handlers are named after the State values, with Init and Proc
/// suffixes.
/// </summary>
public class SeqStalking : BreedingInfoManage
{
	/// <summary>
	/// Listed in the order a successful run visits them. Error and Confirm both lead back to Init.
	/// </summary>
	private enum State
	{
		Pre = 0,
		Init = 1,
		Select = 2,
		Connect = 3,
		Effect = 4,
		PreResult = 5,
		Result = 6,
		Confirm = 7,
		Error = 8,
	}

	/// <summary>
	/// Scales a point value in the range 0 to 100 down to 0 to 1. Effect_Init also uses it as the
	/// smallest animation speed.
	/// </summary>
	private const float InvBreedMaxPoint = 0.01f;
	/// <summary>
	/// Seconds Result_Proc waits after the count icons start before it moves to Confirm.
	/// </summary>
	private const float WaitTime = 1.3f;
	/// <summary>
	/// Position of the first of the 16 count icons. The others step right and down by
	/// BreedIconOffset.
	/// </summary>
	private static readonly Vector3 BreedIconLeftTopPos = new Vector3(-244f, -167f, -4f);
	private static readonly Vector2 BreedIconOffset = new Vector2(33.3f, 33f);

	private Mode<SeqStalking, State> mode_;
	private GameContext gameContext_;

	public SpriteText title_;
	public SpriteText labelAffinity_;
	public SpriteText percentAffinity_;
	public SpriteText labelHorse_;
	public SpriteText labelSRA_;
	public SpriteText groundSRA_;
	public SpriteText typeSRA_;
	public SpriteText paramSRA_;
	public SpriteText currentPercent_;
	public SpriteText textFarmName_;
	public SpriteText textNumHorses_;
	public UIButton startButton_;
	public UIScrollList horseList_;
	public UIScrollList sraList_;
	public SESlider horseSlider_;
	public SESlider sraSlider_;
	public UIButton closeButton_;
	public SimpleSprite heartSprite_;
	public GameObject horseCardPrefab_;
	public GameObject sraHorseCardPrefab_;
	public GameObject breedIconPrefab_;
	public GameObject breedCheckPrefab_;
	public GameObject maskPrefab_;
	public GameObject farmGatchaPrefab_;
	public FarmStalkBreedArrow arrowEffect_;
	public UIStateToggleBtn sortHorseButton_;
	public UIButton gatchaButton_;
	public GameObject se_heart_mater_;
	public GameObject se_yajirushi_;
	public GameObject[] upArrows_ = new GameObject[0];
	public GameObject xpget_03_;

	public Scene_Farm parent_;

	private bool hasCheckError_;
	/// <summary>
	/// True from the start click until Init_Init. While it is set, start and close clicks are
	/// ignored.
	/// </summary>
	private bool connect_;
	/// <summary>
	/// Indexes into horseList_ and sraList_. They are also used to index horseCards_, because the
	/// horse list is always built in horseCards_ order.
	/// </summary>
	private int selectedHorse_;
	private int selectedSRA_;
	private _SceneNetTask.HorseData result_;
	/// <summary>
	/// Points the server added in this run. Effect_Proc counts it down to zero to time the heart
	/// animation.
	/// </summary>
	private float totalUpPoint_;
	/// <summary>
	/// Heart fill level during the animation. It starts at the horse's lastUpPoint and wraps at
	/// 100.
	/// </summary>
	private float currentPoint_;
	private int upCount_;
	/// <summary>
	/// Count from before the request. Result_Init starts the icon effects from this index.
	/// </summary>
	private int currentCount_;
	private float step_;
	/// <summary>
	/// Full height and position of the heart, captured in Pre_Proc before any resize. setHeartSize
	/// always scales from these values.
	/// </summary>
	private float heartHeight_;
	private float breedStep_;
	private Vector3 heartPosition_;
	private GameObject[] breedIcons_;
	private GameObject[] checkIcons_;
	private float count_;
	private GameObject dialog_;
	private _SceneNetTask.TaskBase task_;
	private AudioFadeEffect iconSE_;

	private Array<HorseCardBase> horseCards_;
	private Array<HorseCardBase> sraCards_;
	private _SceneNetTask.HorseData fromBreedingHorse_;
	private bool fromBreeding_;

	/// <summary>
	/// Saves the sort toggle clamped to a valid sort type, so the next Start restores the same
	/// order.
	/// </summary>
	private void OnDestroy()
	{
		ObjectUtil.destroyTask(ref task_);
		int v = GameStatic.clampSortBreedType(this.sortHorseButton_.StateNum);
		GameStatic.setPrefInt(GameStatic.PrefKey.SortStalkHorse, v);
	}

	/// <summary>
	/// Closes the explanation dialog opened by Pre_Proc. init is deferred to here on that path, and
	/// only runs if checkError finds cards.
	/// </summary>
	private void OnClickOK(GameObject dialog, int buttonNo)
	{
		if(buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			checkError();
			if(!hasCheckError_)
				init();
		}
	}

	/// <summary>
	/// With no breed horses to show, this leaves the screen by hiding the GUI camera and closing.
	/// </summary>
	private void OnClickCheckError(GameObject dialog, int buttonNo)
	{
		if(buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			gameContext_.mGUICamera.gameObject.SetActive(false);
			close();
		}
	}

	public void OnClickHorseItem(IUIObject obj)
	{
		this.horseList_.ScrollToItem(obj.transform.parent.GetComponent<UIListItemContainer>(), 0.3f);
		createInfoPopUp(obj);
	}
	public void OnClickSRAItem(IUIObject obj)
	{
		this.sraList_.ScrollToItem(obj.transform.parent.GetComponent<UIListItemContainer>(), 0.3f);
		createInfoPopUp(obj);
	}

	/// <summary>
	/// The messages are read and then cleared, so the source flag and the visiting horse are
	/// consumed once per opening. A VisitingData object of another type leaves fromBreedingHorse_
	/// null.
	/// </summary>
	private void Start()
	{
		this.gameContext_ = GameContext.instance;
		this.startButton_.gameObject.SetActive(false);
		this.mode_ = new Mode<SeqStalking, State>(this);
		this.mode_.Set(State.Pre);
		this.arrowEffect_.se_yajirushi_ = this.se_yajirushi_;

		this.fromBreeding_ = false;
		this.gameContext_.receiveMessageAsBool(GameContext.MessageID.Param0, ref this.fromBreeding_);
		object obj = null;
		this.gameContext_.receiveMessage(GameContext.MessageID.VisitingData, ref obj);
		this.fromBreedingHorse_ = (obj != null) ? (obj as _SceneNetTask.HorseData) : null;
		this.gameContext_.clearMessages();
		int v = GameStatic.clampSortBreedType(GameStatic.getPrefInt(GameStatic.PrefKey.SortStalkHorse, 0));
		this.sortHorseButton_.SetToggleState(v);
		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource s = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		this.sortHorseButton_.soundToPlay = s;
		this.gatchaButton_.soundOnClick = s;
		resetSRAParamText();
		Scene_Gatcha.clearSceneRootMask();
		// The gacha entry stays hidden until the tutorial is finished.
		if (!QuestMng.instance.isTutorailEnd())
		{
			this.gatchaButton_.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		this.mode_.Proc();
	}

	/// <summary>
	/// Does nothing until parent_ is assigned, so this state is retried every frame until then.
	/// </summary>
	private void Pre_Proc()
	{
		if(null != parent_)
		{
			countHorses();
			this.parent_.setNumHorsesText(this.textFarmName_, this.textNumHorses_);
			this.hasCheckError_ = false;
			uint exp;
			int i, i_1;
			OwnerRankExpTable.GetRankNextExp(out exp, out i, out i_1, this.gameContext_.mUserData.mGamePoint.mEXP);
			bool b = GameStatic.getPrefBool(GameStatic.PrefKey.FirstStalk);
			// If the FirstStalk pref is unset or exp is at most 15, the explanation dialog is
			// shown and init waits for OnClickOK. Otherwise the error check runs right away.
			if (!b || exp <= 15)
			{
				GameStatic.setPrefBool(GameStatic.PrefKey.FirstStalk, true);
				CommonDialog.CommonDialogDB d = this.gameContext_.mCommonDialogDB;
				this.dialog_ = d.createDialog(CommonDialog.ID.StalkExplain, new CommonDialog.OnClickButton(this.OnClickOK), true, -22f);
			}
			else
			{
				checkError();
			}

			result_ = new _SceneNetTask.HorseData();
			totalUpPoint_ = 0f;
			heartHeight_ = this.heartSprite_.height;
			heartPosition_ = this.heartSprite_.transform.localPosition;
			connect_ = false;
			// These are nulled before init below. That way createBreedingCountIcon, called from
			// the coroutine, always builds a fresh set.
			breedIcons_ = null;
			checkIcons_ = null;
			// This is the negation of the dialog test plus the error check, so init runs here only
			// on the path without a dialog.
			if(b && !hasCheckError_ && exp > 15)
				init();
			mode_.Set(State.Init);
		}
	}

	private void init()
	{
		this.closeButton_.SetValueChangedDelegate(OnClickClose);
		this.startButton_.SetValueChangedDelegate(OnClickStart);
		AudioDB audioDB = this.gameContext_.mAudioDB;
		this.closeButton_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		this.startButton_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		StartCoroutine(this.updateLoad());
	}

	/// <summary>
	/// Reserves one slot per parent horse, or a single slot when the screen was opened from
	/// breeding with a horse. updateLoad later trims horseCards_ to the cards it actually makes.
	/// </summary>
	private void countHorses()
	{
		int breedHorseCount = this.parent_.breedHorses_.Size;
		int itemHorseCount = this.parent_.itemHorses_.Size;
		if (this.fromBreeding_ && this.fromBreedingHorse_ != null)
		{
			breedHorseCount = 1;
		}
		this.horseCards_ = new Array<HorseCardBase>(breedHorseCount, breedHorseCount);
		this.sraCards_ = new Array<HorseCardBase>(itemHorseCount, itemHorseCount);
	}

	/// <summary>
	/// Runs before updateLoad, so it tests the size that countHorses set.
	/// </summary>
	private void checkError()
	{
		CommonDialog.CommonDialogDB db = this.gameContext_.mCommonDialogDB;
		if(this.horseCards_.Size <= 0)
		{
			this.hasCheckError_ = true;
			this.dialog_ = db.createDialog(CommonDialog.ID.StalkWarnRetire, new CommonDialog.OnClickButton(this.OnClickCheckError), true, -22f);
		}
	}

	/// <summary>
	/// Type 0 sorts by retire order, descending. Any other value sorts by rank, descending.
	/// </summary>
	private void sort(int type)
	{
		switch(type)
		{
		case 0:
			this.horseCards_.sort(BreedingSelectParent.HorseCmpRetireDescend);
			break;

		default:
			this.horseCards_.sort(BreedingSelectParent.HorseCmpRankDescend);
			break;
		}
	}

	/// <summary>
	/// A strict less-than test: lower rarity first, and ties go to the lower item horse ID.
	/// </summary>
	private static bool SRAHorseCmpFunc(HorseCardBase v0, HorseCardBase v1)
	{
		if(v0.HorseData.mItemRarity == v1.HorseData.mItemRarity)
			return v0.HorseData.mItemHorseID < v1.HorseData.mItemHorseID;

		return v0.HorseData.mItemRarity < v1.HorseData.mItemRarity;
	}

	/// <summary>
	/// Builds the cards inactive and yields one frame after every 21 cards, with count carried over
	/// between both loops. Callbacks and selection are set only after both lists are filled. The
	/// horse list is sorted only when it holds all farm horses.
	/// </summary>
	private IEnumerator updateLoad()
	{
		int count = 0;
		int horseCount = 0;
		CustomSlider slider = this.horseList_.GetComponent<CustomSlider>();
		GameObject horseObj;
		BreedingHorseCard card;
		if (this.fromBreeding_ && this.fromBreedingHorse_ != null)
		{
			horseObj = GameObject.Instantiate(this.horseCardPrefab_) as GameObject;
			card = horseObj.GetComponent<BreedingHorseCard>();
			card.set(this.fromBreedingHorse_, OnClickHorseItem);
			horseObj.SetActive(false);

			this.horseCards_[0] = card;
			horseCount = 1;
		}
		else
		{
			GameContext gameContext = GameContext.instance;

			for(int i=0; i<this.parent_.breedHorses_.Size; ++i)
			{
				_SceneNetTask.HorseData horse = this.parent_.breedHorses_[i];
				// Gacha race horses get no card, so horseCount can end below the reserved size.
				if(horse.IsGatchaRaceHorse())
					continue;
				horseObj = GameObject.Instantiate(this.horseCardPrefab_) as GameObject;
				BreedingHorseCard card2 = horseObj.GetComponent<BreedingHorseCard>();
				card2.set(horse, OnClickHorseItem);
				horseObj.SetActive(false);

				this.horseCards_[horseCount] = card2;
				++horseCount;
				if((++count) > 20)
				{
					count = 0;
					yield return 0;
				}
			}
			// Trims the array to the cards made, so that later sorting and indexing skip the
			// unused slots.
			this.horseCards_.resize(horseCount);
			sort(this.sortHorseButton_.StateNum);
		}

		for(int i=0; i<horseCount; ++i)
		{
			this.horseList_.AddItem(this.horseCards_.get(i).gameObject);
		}
		slider.setSliderSize();
		this.sortHorseButton_.SetValueChangedDelegate(OnClickSortButton);

		// SRA
		horseCount = 0;
		slider = this.sraList_.GetComponent<CustomSlider>();
		{
			GameContext gameContext = GameContext.instance;

			for(int i=0; i<this.parent_.itemHorses_.Size; ++i)
			{
				_SceneNetTask.HorseData horse = this.parent_.itemHorses_[i];
				horseObj = GameObject.Instantiate(this.sraHorseCardPrefab_) as GameObject;
				BreedingSRACard card2 = horseObj.GetComponent<BreedingSRACard>();
				card2.set(horse, OnClickSRAItem);
				horseObj.SetActive(false);

				this.sraCards_[horseCount] = card2;
				++horseCount;
				if((++count) > 20)
				{
					count = 0;
					yield return 0;
				}
			}

			this.sraCards_.sort(SRAHorseCmpFunc);
			for(int i=0; i<horseCount; ++i)
			{
				this.sraList_.AddItem(this.sraCards_.get(i).gameObject);
			}
		}
		slider.setSliderSize();
		createBreedingCountIcon();
		this.horseList_.AddItemSnappedDelegate(OnHorseSnapped);
		this.sraList_.AddItemSnappedDelegate(OnSRASnapped);

		// With three or more items the second one is selected, otherwise the first. Each list
		// keeps this choice independently.
		if(horseList_.Count > 0)
		{
			this.selectedHorse_ = horseList_.Count >= 3 ? 1 : 0;
			horseList_.SetSelectedItem(selectedHorse_);
			horseList_.ScrollToItem(selectedHorse_, 0f);
		}
		if(sraList_.Count > 0)
		{
			this.selectedSRA_ = sraList_.Count >= 3 ? 1 : 0;
			sraList_.SetSelectedItem(selectedSRA_);
			sraList_.ScrollToItem(selectedSRA_, 0f);
		}

		this.horseSlider_.setTick(horseList_.Count);
		this.sraSlider_.setTick(sraList_.Count);
		this.startButton_.gameObject.SetActive(true);

		// Sets the start button's enabled state for the horse snapped after loading.
		IUIListObject item = this.horseList_.SnappedItem;
		if(null != item)
		{
			BreedingHorseCard choiceCard = item.gameObject.GetComponent<BreedingHorseCard>();
			evoCheck(choiceCard.HorseData);
		}
		this.gatchaButton_.SetValueChangedDelegate(onClickGatcha);
	}
	
	void aevoCheck()
	{
	}
	
	/// <summary>
	/// Hides this screen while the gacha dialog is open. onFinishGatcha shows it again.
	/// </summary>
	private void onClickGatcha(IUIObject obj)
	{
		GameObject dialogObj = (GameObject)Instantiate(farmGatchaPrefab_);
		FarmGatchaDialog dialog = dialogObj.GetComponent<FarmGatchaDialog>();
		dialog.setOnFinishDelegate(this.onFinishGatcha);
		dialog.setOnSuccessGatcha(this.onSuccessGatcha);
		gameObject.SetActive(false);
	}
	
	private void onFinishGatcha()
	{
		gameObject.SetActive(true);
	}

	private void addSRA(_SceneNetTask.HorseData horse)
	{
		GameObject cardObj = GameObject.Instantiate(this.sraHorseCardPrefab_) as GameObject;
		BreedingSRACard card = cardObj.GetComponent<BreedingSRACard>();
		card.set(horse, OnClickSRAItem);
		cardObj.SetActive(false);

		this.sraCards_.pushBack(card);
	}

	/// <summary>
	/// Adds a card for each usable drawn item horse. Entries are skipped if they are null, have a
	/// zero ID or unique ID, are unknown to the item horse table, or have mRetired equal to 0. add
	/// is only ever set to true, so two calls together report whether either one added anything.
	/// </summary>
	private void pushHorseData(_SceneNetTask.ItemHorseData[] itemHorses, ref bool add)
	{
		ItemHorseDataParam param = GameContext.instance.mItemHorseDataParam;
		foreach(var i in  itemHorses)
		{
			if (i == null || i.mItemHorseID == 0 ||  i.mUniqueID == 0)
				continue;

			_SceneNetTask.HorseData itemHorse;
			if (!param.TryGetItemHorseData(i.mItemHorseID, out itemHorse))
				continue;
			if (itemHorse.mRetired == 0)
				continue;

			// Each drawn horse becomes its own copy carrying the drawn unique ID, with mHorseLevel
			// holding its rarity.
			_SceneNetTask.HorseData copyHorse = itemHorse.cloneWithID(i.mUniqueID);
			copyHorse.mHorseLevel = (byte) DOCMParam.GetHorseRarity(itemHorse);

			parent_.addItemHorse(copyHorse);
			addSRA(copyHorse);
			add = true;
		}
	}

	/// <summary>
	/// The selected card is remembered by reference before the list is rebuilt. After the re-sort
	/// it is found again by identity; if it is not found, the first item is selected.
	/// </summary>
	private void onSuccessGatcha(_SceneNetTask.DrawGatchaRepPacket result)
	{
		HorseCardBase selectedSRACard = 0 <= selectedSRA_ && selectedSRA_ < sraCards_.Size ? sraCards_.get(selectedSRA_) : null;
		bool add = false;

		pushHorseData(result.mItemHorse, ref add);
		pushHorseData(result.mOmakeHorse, ref add);

		// 増えていないら終了
		if (!add)
			return;

		parent_.sortItemHorses();
		sraCards_.sort(SRAHorseCmpFunc);

		int selectedItemHorseIdx = 0;

		this.sraList_.ClearList(false);
		for(int i=0; i<sraCards_.Size; ++i)
		{
			if(selectedSRACard == sraCards_[i])
				selectedItemHorseIdx = i;

			this.sraList_.AddItem(this.sraCards_.get(i).gameObject);
		}

		this.sraList_.GetComponent<CustomSlider>().setSliderSize();
		this.sraSlider_.setTick(this.sraList_.Count);

		this.sraList_.SetSelectedItem(selectedItemHorseIdx);
		this.sraList_.ScrollToItem(selectedItemHorseIdx, 0f);
	}

	/// <summary>
	/// Matches by object identity, not by ID. The data's IDs are zeroed before removal. When the
	/// last item was removed, the list scrolls to the new last item.
	/// </summary>
	private void removeItemHorse(_SceneNetTask.HorseData itemHorse)
	{
		for(int i=0; i<this.sraList_.Count; ++i)
		{
			IUIListObject obj = this.sraList_.GetItem(i);
			BreedingSRACard card = obj.gameObject.GetComponent<BreedingSRACard>();
			if(null != card)
			{
				if(card.HorseData == itemHorse)
				{
					itemHorse.mUniqueID = itemHorse.mItemHorseID = 0;
					this.sraList_.RemoveItem(i, true, false);
					this.sraList_.GetComponent<CustomSlider>().setSliderSize();
					this.sraSlider_.setTick(this.sraList_.Count);
					if(i == this.sraList_.Count && this.sraList_.Count > 0)
						sraList_.ScrollToItem(this.sraList_.Count-1, 0f);

					this.sraCards_.remove(card);
					break;
				}
			}
		}
	}

	/// <summary>
	/// OnHorseSnapped is detached while the list is cleared and refilled, and attached again at the
	/// end. The previously selected card's new index becomes selectedHorse_; if it is not found,
	/// index 0 is used.
	/// </summary>
	private void resetHorses(HorseCardBase selected)
	{
		this.horseList_.RemoveItemSnappedDelegate(OnHorseSnapped);
		this.horseList_.ClearList(false);
		CustomSlider slider = this.horseList_.GetComponent<CustomSlider>();
		selectedHorse_ = 0;
		for(int i=0; i<horseCards_.Size; ++i)
		{
			horseList_.AddItem(horseCards_.get(i).gameObject);
			if(selected == horseCards_.get(i))
				selectedHorse_ = i;
		}
		slider.setSliderSize();
		horseSlider_.setTick(horseList_.Count);
		horseList_.ScrollToItem(selectedHorse_, 0f);
		setBreedingCount();
		setAffinity();
		this.horseList_.AddItemSnappedDelegate(OnHorseSnapped);
	}

	private void OnClickSortButton(IUIObject obj)
	{
		if(horseCards_ == null || horseCards_.Size <= 0)
			return;
		// The card is read before sorting, so resetHorses can find its new position afterwards.
		HorseCardBase selected = horseCards_.get(selectedHorse_);
		int type = GameStatic.clampSortBreedType(this.sortHorseButton_.StateNum);

		sort(type);
		resetHorses(selected);
	}

	/// <summary>
	/// Ends the sequence on the parent, stops any running request and dialog, and unloads assets.
	/// When opened from breeding, it puts up the mask and starts the parent's breeding sequence
	/// again.
	/// </summary>
	private void close()
	{
		parent_.endSeqStalking();
		if(null != task_)
		{
			task_.Term();
			task_ = null;
		}
		ObjectUtil.destroyGameObject(ref dialog_);
		GameContext.unloadAssets();
		if(fromBreeding_)
		{
			Scene_Gatcha.createSceneRootMask(this.maskPrefab_);
			parent_.startSeqBleeding();
		}
	}

	public void OnClickClose(IUIObject obj)
	{
		if(!connect_)
		{
			this.gameContext_.mGUICamera.gameObject.SetActive(false);
			close();
		}
	}

	public void OnClickStart(IUIObject obj)
	{
		if(!connect_)
		{
			connect_ = true;
			mode_.Set(State.Select);
		}
	}

	private void OnHorseSnapped(IUIListObject item)
	{
		this.selectedHorse_ = item.Index;
		setBreedingCount();
		setAffinity();
	}

	private void OnSRASnapped(IUIListObject item)
	{
		this.selectedSRA_ = item.Index;
		setAffinity();
		setSRAParamText();
	}

	/// <summary>
	/// Refreshes the start button through evoCheck, the affinity percent for the selected pair
	/// ("0%" if either side is missing), and every item card's affinity against the selected horse.
	/// A null horse is passed on to the cards.
	/// </summary>
	private void setAffinity()
	{
		_SceneNetTask.HorseData selectHorse = getBreedHorse();
		_SceneNetTask.HorseData selectSRA = getItemHorse();
		if(null != selectHorse)
			evoCheck(selectHorse);
		if(null != selectHorse && null != selectSRA )
		{
			int affinity = BreedingParam.GetAffinity(
					selectHorse.mUniqueID,
					selectSRA.mItemHorseID,
					selectSRA.mBreedCharm
					);
			this.percentAffinity_.Text = string.Format("{0}%", affinity);
		}
		else
		{
			this.percentAffinity_.Text = "0%";
		}

		for(int i=0; i<this.sraList_.Count; ++i)
		{
			IUIListObject sra = this.sraList_.GetItem(i);
			BreedingSRACard card = sra.gameObject.GetComponent<BreedingSRACard>();
			card.setAffinity(selectHorse);
		}
	}

	private void resetSRAParamText()
	{
		this.paramSRA_.Text = string.Empty;
		this.groundSRA_.Text = string.Empty;
		this.typeSRA_.Text = string.Empty;
	}

	private void setSRAParamText()
	{
		_SceneNetTask.HorseData selectSRA = getItemHorse();
		if(null == selectSRA)
			return;
		// The setter is a shared instance, so its three target fields are set again right before
		// every call.
		StatusStringSetter setter = GameStatic.instance.statusStringSetter_;
		setter[StatusStringSetter.Type.GrowPattern] = paramSRA_;
		setter[StatusStringSetter.Type.GroundType] = groundSRA_;
		setter[StatusStringSetter.Type.RetireLegType] = typeSRA_;
		setter.set(selectSRA);
	}

	/// <summary>
	/// Makes 16 inactive count icons in two rows of 8, each with a check icon 0.2 in front. Icon 7
	/// sits at x = -244 + 7 × 33.3 = -10.9, and icon 8 starts the next row at (-244, -200).
	/// </summary>
	private void createBreedingCountIcon()
	{
		if(null == breedIcons_)
		{
			Vector3 pos = BreedIconLeftTopPos;
			this.breedIcons_ = new GameObject[16];
			this.checkIcons_ = new GameObject[16];
			for(int i=0; i<16; ++i)
			{
				this.breedIcons_[i] = GameObject.Instantiate(this.breedIconPrefab_) as GameObject;
				this.breedIcons_[i].transform.parent = this.transform;
				this.breedIcons_[i].transform.localPosition = pos;
				this.checkIcons_[i] = GameObject.Instantiate(this.breedCheckPrefab_) as GameObject;
				this.checkIcons_[i].transform.parent = this.transform;
				this.checkIcons_[i].transform.localPosition = pos + new Vector3(0f, 0f, -0.2f);
				pos.x += BreedIconOffset.x;
				if(i == 7)
				{
					pos.x = BreedIconLeftTopPos.x;
					pos.y -= BreedIconOffset.y;
				}
				this.breedIcons_[i].SetActive(false);
				this.checkIcons_[i].SetActive(false);
			}
		}
	}
	/// <summary>
	/// Shows the first count icons and hides the rest. count must not exceed 16, the array length.
	/// </summary>
	private void setBreedingCountIcon(int count)
	{
		for(int i=0; i<count; ++i)
		{
			this.breedIcons_[i].SetActive(true);
		}
		for(int i=count; i<16; ++i)
		{
			this.breedIcons_[i].SetActive(false);
		}
	}
	private void setBreedingCheckIcon(int count)
	{
		for(int i=0; i<count; ++i)
		{
			this.checkIcons_[i].SetActive(true);
		}
		for(int i=count; i<16; ++i)
		{
			this.checkIcons_[i].SetActive(false);
		}
	}

	/// <summary>
	/// Heart, icons and percent all come from GetBreedingMax on mBreedPoint. Checks are capped at
	/// the icon count. The percent is lastUpPoint rounded up, so a value of 37 reads as 37%.
	/// </summary>
	private void setBreedingCount()
	{
		_SceneNetTask.HorseData selectHorse = getBreedHorse();
		if(null == selectHorse)
		{
			setHeartSize(0);
			setBreedingCountIcon(0);
			setBreedingCheckIcon(0);
			this.currentPercent_.Text = "0%";
			return;
		}
		int count;
		int lastUpPoint;
		BreedingParam.GetBreedingMax(out count, out lastUpPoint, selectHorse.mBreedPoint);
		this.setHeartSize(lastUpPoint);
		this.setBreedingCountIcon(count);
		this.setBreedingCheckIcon(Math.Min((int)selectHorse.mBreedCount, count));
		int percent = Mathf.CeilToInt(InvBreedMaxPoint * lastUpPoint * 100);
		this.currentPercent_.Text = string.Format("{0}%", percent);
	}
	
	/// <summary>
	/// The fill factor runs from 0.04 at 0 points to 0.97 at 100 points; 50 points gives 0.505.
	/// Lerp clamps, so values above 100 stay at 0.97. The sprite is moved down by half the height
	/// it lost, so it shrinks toward its lower edge.
	/// </summary>
	private void setHeartSize(int restPoint)
	{
		float t = Mathf.Lerp(0.04f, 0.97f, InvBreedMaxPoint * restPoint);
		float height = this.heartHeight_ * t;
		this.heartSprite_.SetPixelDimensions((int)this.heartSprite_.width, (int)height);
		this.heartSprite_.UpdateUVs();
		this.heartSprite_.CalcSize();

		Vector3 pos = this.heartPosition_;
		pos.y += 0.5f * (height - heartHeight_);
		this.heartSprite_.transform.localPosition = pos;

		Vector3 scale = this.heartSprite_.transform.localScale;
		scale.y = t;
		this.heartSprite_.transform.localScale = scale;
	}

	/// <summary>
	/// Returns null when the index is outside the list. Otherwise it reads the card of the selected
	/// list item.
	/// </summary>
	private _SceneNetTask.HorseData getBreedHorse()
	{
		if(selectedHorse_ < 0 || horseList_.Count <= selectedHorse_)
			return null;

		return (horseList_.GetItem(selectedHorse_).gameObject.GetComponent<BreedingHorseCard>()).HorseData;
	}
	
	private _SceneNetTask.HorseData getItemHorse()
	{
		if(selectedSRA_ < 0 || sraList_.Count <= selectedSRA_)
			return null;

		return (sraList_.GetItem(selectedSRA_).gameObject.GetComponent<BreedingSRACard>()).HorseData;
	}

	/// <summary>
	/// Every path back to Init clears connect_ here, which unblocks the start and close buttons.
	/// </summary>
	public void Init_Init()
	{
		connect_ = false;
	}

	/// <summary>
	/// Sends the user back to Init when there is no horse or no item. A count of 16 or more opens a
	/// warning dialog instead, and connect_ stays set until that dialog leads back to Init.
	/// </summary>
	public void Select_Init()
	{
		_SceneNetTask.HorseData selectHorse = getBreedHorse();
		if(null == selectHorse)
		{
			this.mode_.Set(State.Init);
			return;
		}

		int count;
		int v;
		BreedingParam.GetBreedingMax(out count, out v, selectHorse.mBreedPoint);

		// 配合回数最大なら警告
		if (selectHorse != null && count >= 16)
		{
			CommonDialog.CommonDialogDB commonDialog = GameContext.instance.mCommonDialogDB;
			commonDialog.setParam(selectHorse);
			this.dialog_ = commonDialog.createDialog(
					CommonDialog.ID.WarnStalkMax,
					new CommonDialog.OnClickButton(this.OnDialogSelect),
					true,
					-22f
					);
			return;
		}

		if(this.selectedHorse_ < 0 || this.horseList_.Count <= this.selectedHorse_)
		{
			this.mode_.Set(State.Init);
			return;
		}

		if(this.selectedSRA_ < 0 || this.sraList_.Count <= this.selectedSRA_)
		{
			this.mode_.Set(State.Init);
			return;
		}
		this.mode_.Set(State.Connect);
	}

	public void OnDialogSelect(GameObject dialog, int buttonNo)
	{
		if(buttonNo >= 0)
		{
			this.mode_.Set(State.Init);
			ObjectUtil.destroyGameObject(ref this.dialog_);
		}
	}

	/// <summary>
	/// Input stays locked from here until Connect_Proc finishes. The current count and fill level
	/// are stored so the result can be measured against them.
	/// </summary>
	public void Connect_Init()
	{
		_SceneNetTask.HorseData itemHorse = getItemHorse();
		_SceneNetTask.HorseData breedHorse = getBreedHorse();
		if(null == itemHorse || null == breedHorse)
		{
			mode_.Set(State.Error);
			return;
		}
		UIManager.instance.LockInput();

		{
			int count;
			int lastUpPoint;
			BreedingParam.GetBreedingMax(out count, out lastUpPoint, breedHorse.mBreedPoint);
			currentPoint_ = lastUpPoint;
			currentCount_ = count;
			count_ = 0f;
		}
		var request = new _SceneNetTask.BreedingBoostReqPacket();
		request.mUserID = gameContext_.mUserData.mUserID;
		request.mItemHorseID = itemHorse.mUniqueID;
		request.mBreedHorseID = breedHorse.mUniqueID;
		this.task_ = new _SceneNetTask.TaskBase(request);
	}

	/// <summary>
	/// Only STAT_DONE is acted on. For any other status the task is polled again next frame.
	/// </summary>
	public void Connect_Proc()
	{
		this.task_.Proc();
		_SceneNetTask.TaskBase.TASK_STAT stat = this.task_.GetStat();
		switch(stat)
		{
		case _SceneNetTask.TaskBase.TASK_STAT.STAT_DONE:
		{
			State next = State.Effect;
			var reply = this.task_.GetResult() as _SceneNetTask.BreedingBoostRepPacket;
			if(reply.mServerResult.reply_code == _SceneNetTask.SERVER_RESULT.SERVER_RESULT_OK)
			{
				this.result_ = reply.mBreedHorse;
				// Caps the returned points at 1600 before any count is derived from them.
				this.result_.mBreedPoint = (1600 < this.result_.mBreedPoint) ? (ushort)1600 : this.result_.mBreedPoint;
				var card = horseList_.GetItem(selectedHorse_).gameObject.GetComponent<BreedingHorseCard>();
				var horse = card.HorseData;
				int nextCount;
				int lastUpPoint;
				BreedingParam.GetBreedingMax(out nextCount, out lastUpPoint, this.result_.mBreedPoint);
				this.upCount_ = nextCount - this.currentCount_;
				// The card's horse still holds the old points here. This must run before the horse
				// is updated below, or the difference would be zero.
				this.totalUpPoint_ = this.result_.mBreedPoint - horse.mBreedPoint;

				var request = this.task_.GetRequest() as _SceneNetTask.BreedingBoostReqPacket;

				new _SceneNetTask.DataSyncHelper(GameContext.instance.mUserData)
					.Update(request, reply);

				// クエ通達
				QuestMng.instance.SetQuestClearFlag(_SceneNetTask.QUEST_ID.QUEST_TUTORIAL_18);
				
				this.evoCheck(reply.mBreedHorse);

				horse.mBreedPoint = this.result_.mBreedPoint;
				card.setBreedCount();
				this.arrowEffect_.startEffect();
			}
			else
			{
				next = State.Error;
			}
			this.task_.Term();
			this.task_ = null;
			UIManager.instance.UnlockInput();
			mode_.Set(next);
		}
		break;
		}
	}
	
	/// <summary>
	/// With mEvoFuncFlag set, start is enabled only when mEvoBreedingLimit is above the whole
	/// hundreds of mBreedPoint, or when the limit is 0. For example, 350 points with limit 3
	/// disables it and limit 4 enables it. Without the flag, start is always enabled.
	/// </summary>
	private void evoCheck(_SceneNetTask.HorseData horse)
	{
		if (horse.mEvoFuncFlag > 0)
		{
			float f1 = horse.mBreedPoint / 100;
			float f2 = Mathf.Floor(f1);
			if (horse.mEvoBreedingLimit > f2)
			{
				ObjectUtil.enableButton(true, this.startButton_);
			}
			else
			{
				ObjectUtil.enableButton(false, this.startButton_);
			}
			if (horse.mEvoBreedingLimit == 0)
			{
				ObjectUtil.enableButton(true, this.startButton_);
			}
		}
		else
		{
			ObjectUtil.enableButton(true, this.startButton_);
		}
	}

	/// <summary>
	/// Half the gain per second makes the animation last about two seconds. A gain of 0.01 or less
	/// uses 0.01 as the speed.
	/// </summary>
	public void Effect_Init()
	{
		UIManager.instance.LockInput();
		this.breedStep_ = this.totalUpPoint_ * 0.5f;
		if(breedStep_ <= InvBreedMaxPoint)
			this.breedStep_ = InvBreedMaxPoint;
		this.se_heart_mater_.GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Each frame, the same amount is removed from the remaining gain and added to the fill. When
	/// the fill passes 100 it drops back by 100, so the heart empties and refills again. At the end
	/// the heart is set to the server's final value.
	/// </summary>
	public void Effect_Proc()
	{
		float diff = this.breedStep_ * Time.deltaTime;
		if(this.totalUpPoint_ > 0f)
			this.totalUpPoint_ -= diff;

		if(this.totalUpPoint_ <= 0f)
		{
			int count;
			int lastUpPoint;
			BreedingParam.GetBreedingMax(out count, out lastUpPoint, this.result_.mBreedPoint);
			this.setHeartSize(lastUpPoint);
			this.arrowEffect_.endEffect();
			this.se_heart_mater_.GetComponent<AudioSource>().Stop();
			UIManager.instance.UnlockInput();
			mode_.Set(State.PreResult);
		}
		else
		{
			this.currentPoint_ += diff;
			if(this.currentPoint_ > 100f)
				this.currentPoint_ -= 100f;
			this.setHeartSize((int)currentPoint_);
		}
	}

	public void PreResult_Init()
	{
		UIManager.instance.LockInput();
		count_ = 0f;
	}

	/// <summary>
	/// A 0.2 second pause with input locked between the heart animation and the icon results.
	/// </summary>
	public void PreResult_Proc()
	{
		count_ += Time.deltaTime;
		if(count_ > (float)0.2)
		{
			UIManager.instance.UnlockInput();
			mode_.Set(State.Result);
		}
	}

	/// <summary>
	/// With no new count this skips straight to Confirm. Otherwise it starts the effect on icons
	/// currentCount_ through currentCount_ + upCount_ - 1 (count 3 with a gain of 2 lights icons 3
	/// and 4) and plays the sound.
	/// </summary>
	public void Result_Init()
	{
		if(upCount_ <= 0)
		{
			mode_.Set(State.Confirm);
			return;
		}
		UIManager.instance.LockInput();
		count_ = 0f;
		for(int i=0; i<upCount_; ++i)
		{
			this.breedIcons_[currentCount_+i].GetComponent<FarmStalkBreedIcon>().startEffect();
		}
		var go = GameObject.Instantiate(xpget_03_) as GameObject;
		go.transform.parent = this.transform;
		this.iconSE_ = go.AddComponent<AudioFadeEffect>();
		this.iconSE_.play(false);
	}

	public void Result_Proc()
	{
		count_ += Time.deltaTime;
		if(count_ > WaitTime)
		{
			horseList_.SetSelectedItem(selectedHorse_);
			setBreedingCount();
			this.iconSE_.setFadeOutTime(0.2f);
			this.iconSE_.stopOverScene();
			UIManager.instance.UnlockInput();
			mode_.Set(State.Confirm);
		}
	}
	/// <summary>
	/// The item horse used in this run is removed first, and affinity is refreshed for the
	/// remaining items. The success dialog is shown only when the count went up. Every other case
	/// returns to Init directly.
	/// </summary>
	public void Confirm_Init()
	{
		_SceneNetTask.HorseData item = getItemHorse();
		this.removeItemHorse(item);

		setAffinity();
		_SceneNetTask.HorseData selectHorse = getBreedHorse();
		if(null == selectHorse)
		{
			mode_.Set(State.Init);
			return;
		}
		setBreedingCount();
		if(upCount_ <= 0)
		{
			mode_.Set(State.Init);
			return;
		}
		CommonDialog.CommonDialogDB commonDialog = GameContext.instance.mCommonDialogDB;
		commonDialog.setParam(selectHorse);
		commonDialog.setString(CommonDialog.ParamID.UpBreedingCount, upCount_.ToString());
		this.dialog_ = commonDialog.createDialog(CommonDialog.ID.StalkSuccess, new CommonDialog.OnClickButton(this.OnClickSuccess), true, -22f);
	}

	private void OnClickSuccess(GameObject dialog, int buttonNo)
	{
		if(buttonNo >= 0)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			mode_.Set(State.Init);
		}
	}
	
	/// <summary>
	/// Stops the arrow started in Connect_Proc and returns to Init, which clears connect_.
	/// </summary>
	public void Error_Init()
	{
		this.arrowEffect_.endEffect();
		mode_.Set(State.Init);
	}
}
