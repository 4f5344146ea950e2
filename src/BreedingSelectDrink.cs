/*
 * Runs the breeding screen where the player picks up to 20 breeding items from the inventory. In
 * evolution-mixture mode it also picks up to two awakening abilities, or the single remedy choice,
 * before confirming. Start wires every button and disables ability buttons whose bonus is zero on
 * both parents. set runs a coroutine that builds item cards from the inventory a few per frame,
 * sorts them by object type and fills the scroll list; after the shop dialog closes,
 * updateItemCards refreshes counts and appends newly owned items. Chosen item types sit in
 * selectedItems_ counted by NumSelected, and each add, remove or reset is reported to parent_
 * through drinkSnapped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BreedingSelectDrink : BreedingInfoManage
{
	/// <summary>
	/// Index 0 is the remedy button and 1 to 5 are Bomb, AT, CP, Medal and Niboshi, matching the
	/// handlers wired in Start; Start reads buttons[0] to buttons[5], so at least six entries are
	/// needed.
	/// </summary>
	public ArousalAbility[] buttons;
	/// <summary>
	/// Two preview slots; Start caches the Renderer of entries 0 and 1, and OnClickArousal shows or
	/// hides them by the number of picks.
	/// </summary>
	public GameObject[] material_ArousalBtn;
	/// <summary>
	/// Holds 0, 1 or 2 for the number of ability picks, and 3 when the remedy button is chosen
	/// alone.
	/// </summary>
	public byte arousalCnt = 0;
	// Materials
	private Renderer texture_main00;	// メインで表示する
	private Renderer texture_main01;	// 2枠目で表示する
	/// <summary>
	/// Caps the selection count, sizes selectedItems_, and is the second argument of the counter
	/// text.
	/// </summary>
	private const int MaxDrinks = 20;
	/// <summary>
	/// Growth step used by resizeItemCards when addItem runs out of room.
	/// </summary>
	private const int ArrayIncSize = 16;
	/// <summary>
	/// Local scale given to each parent horse card placed under fatherPos_ or motherPos_.
	/// </summary>
	private static readonly UnityEngine.Vector3 ParentScale = new UnityEngine.Vector3(1.17f, 1.17f, 1f);
	
	public SpriteText labelMale_;
	public SpriteText labelFemale_;
	public UIButton resetButton_;
	public UIButton returnButton_;
	public UIButton startButton_;
	public UIButton shopButton_;
	public UIButton evoMixButton_;
	public SpriteText[] title_;
	public SpriteText numDrinks_;
	public SpriteText warn_;
	public UIScrollList drinkScroll_;
	public GameObject fatherPos_;
	public GameObject motherPos_;
	public GameObject breedingDrinkCardPrefab_;
	public GameObject horseCardPrefab_;
	public GameObject horseCardSRAPrefab_;
	public GameObject farmShopPrefab_;
	public SeqBreeding parent_;
	//覚醒ボタン進化補助
	public GameObject text_nomal;
	public GameObject text_evo;
	public GameObject text_evoMix;
	private bool evoFg = false;	// 親が進化伝を引き継ぐかどうか
	private bool evoMixture = false;	// 進化剤投与繁殖かどうか
	// 進化の御守設定のフラグを出す時用
	private uint[] evoList = new uint[]{ 3632u, 3633u, 3634u, 3635u, 3823u, 3824u, 3825u, 3826u };
	// お守りが表示数できてるかセットしておくフラグ
	private bool EvoAmuret_flag = false;

	/// <summary>
	/// Changed only through NumSelected so the counter label stays in step.
	/// </summary>
	private int numSelected_;
	private _NetTask.OBJECT_TYPE[] selectedItems_;
	private string strNumDrinks_;
	private int numItems_;
	/// <summary>
	/// Only the first numItems_ entries are live and the rest may be null; the array is null before
	/// the first load and after clearCards, which OnClickShop checks.
	/// </summary>
	private BreedingDrinkCard[] itemCards_;

	// 	進化剤配合ポップアップ
	public GameObject evoMixturePrefab;			// 各PFB
	public GameObject lastConfirmPrefab;		// 各PFB
	public UIButton nextButton;		// NewButton
	public UIButton backButton;		// NewButton
	public UIButton lNextButton;		// NewButton
	public UIButton lBackButton;		// NewButton
	public SpriteText text_SelectionStatus;
	public SpriteText text_LastConfirm;
	public SpriteText[] text_arousal;
	/// <summary>
	/// Holds the two picked ability indexes; 99 marks an unset choice and keeps Next disabled, and
	/// the array itself is handed to parent_.
	/// </summary>
	private byte[] selectedArousal = new byte[]{ 99, 99 };

	public BreedingSelectDrink()
	{
	}

	/// <summary>
	/// The setter reformats numDrinks_ with strNumDrinks_, so Awake must already have loaded that
	/// format; e.g. value 3 formats with arguments 3 and 20.
	/// </summary>
	int NumSelected 
	{
		get { return numSelected_; }
		set 
		{
			numSelected_=value;
			numDrinks_.Text = string.Format(strNumDrinks_,numSelected_,MaxDrinks);
		}
	}
	/// <summary>
	/// Grows by 16 slots and copies the first numItems_ cards, e.g. a full array of 16 becomes 32;
	/// from null it starts at 16.
	/// </summary>
	void resizeItemCards()
	{
		int newSize = itemCards_==null ? ArrayIncSize : itemCards_.Length + ArrayIncSize;
		BreedingDrinkCard[] newArray = new BreedingDrinkCard[newSize];
		for(int i=0; i<numItems_; ++i) {
			newArray[i] = itemCards_[i];
		}
		itemCards_ = newArray;
	}

	/// <summary>
	/// Destroys each live card's GameObject, then drops the array so the next load starts empty.
	/// </summary>
	void clearCards()
	{
		for(int i=0;i<numItems_;++i) {
			UnityEngine.Object.Destroy(itemCards_[i].gameObject);
		}
		itemCards_ = null;
		numItems_ = 0;
	}

	/// <summary>
	/// Fills all 20 slots with NONE and loads the counter format before Start first assigns
	/// NumSelected.
	/// </summary>
	void Awake()
	{
		selectedItems_ = new _NetTask.OBJECT_TYPE[MaxDrinks];
		for(int i=0;i<MaxDrinks;++i) {
			selectedItems_[i] = _NetTask.OBJECT_TYPE.NONE;
		}
		
		// text tables
		TextTable table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
		strNumDrinks_ = table.get("BreedDrinkNum");
	}

	// Use this for initialization
	void Start ()
	{
		_NetTask.HorseData sire 	= parent_.getSelectedSire();
		_NetTask.HorseData dame 	= parent_.getSelectedDam();
		// Both lists follow the order of buttons[1] to buttons[5]; e.g. if mEvoBonusCp is 0 on
		// sire and dam, buttons[3] is disabled.
		int[] sireList = {
			sire.mEvoBonusBomb,
			sire.mEvoBonusAt,
			sire.mEvoBonusCp,
			sire.mEvoBonusMedal,
			sire.mEvoBonusNiboshi
		};
		int[] dameList = {
			dame.mEvoBonusBomb,
			dame.mEvoBonusAt,
			dame.mEvoBonusCp,
			dame.mEvoBonusMedal,
			dame.mEvoBonusNiboshi,
		};
		for(int i = 0; i < 5; i++)
		{
			if(sireList[i] == 0 && dameList[i] == 0) {
				buttons[i + 1].arousalButton_.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
		}

		// マテリアルをバックアップしておいて、ボタンを再表示時にリセットする
		texture_main00 = material_ArousalBtn[0].gameObject.GetComponent<Renderer>();
		texture_main01 = material_ArousalBtn[1].gameObject.GetComponent<Renderer>();

		// Assigning 0 also writes the first counter text.
		NumSelected = 0;
		resetButton_.SetValueChangedDelegate(OnClickReset);
		returnButton_.SetValueChangedDelegate(OnClickReturn);
		evoMixButton_.SetValueChangedDelegate(OnClickStart_EvoMix);
		startButton_.SetValueChangedDelegate(OnClickStart);
		backButton.SetValueChangedDelegate(OnClickBack);
		nextButton.SetValueChangedDelegate(OnClickNext);
		lNextButton.SetValueChangedDelegate(OnClickLNext);
		lBackButton.SetValueChangedDelegate(OnClickLBack);
		shopButton_.SetValueChangedDelegate(OnClickShop);
		// Both Next buttons stay disabled until an ability choice enables them.
		nextButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		lNextButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		buttons[0].arousalButton_.SetValueChangedDelegate(OnClickRemedy);
		buttons[1].arousalButton_.SetValueChangedDelegate(OnClickBomb);
		buttons[2].arousalButton_.SetValueChangedDelegate(OnClickAT);
		buttons[3].arousalButton_.SetValueChangedDelegate(OnClickCP);
		buttons[4].arousalButton_.SetValueChangedDelegate(OnClickMedal);
		buttons[5].arousalButton_.SetValueChangedDelegate(OnClickNiboshi);
		// 御守りに対してのフラグ初期化
		EvoAmuret_flag = false;
		// SE_ボタン音
		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource sound_btn = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		resetButton_.soundOnClick = sound_btn;
		startButton_.soundOnClick = sound_btn;
		shopButton_.soundOnClick = sound_btn;
		evoMixButton_.soundOnClick = sound_btn;
		nextButton.soundOnClick = sound_btn;
		backButton.soundOnClick = sound_btn;
		lNextButton.soundOnClick = sound_btn;
		lBackButton.soundOnClick = sound_btn;
		for (int i = 0; i < 6; i++) {
			buttons[i].arousalButton_.soundOnClick = sound_btn;
		}

		AudioSource sound_return = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.cancel);
		returnButton_.soundOnClick = sound_return;
	}

	/**
	* 進化剤ボタンからの呼び出し時に切り替え設定を行う
	 */
	public void SetEvoMixture(bool fg)
	{
		// Switches between mixture mode, showing the mixture button and its title, and normal
		// mode, showing the start button.
		evoMixture = fg;

		if(evoMixture)
		{
			text_evoMix.SetActive(true);
			evoMixButton_.gameObject.SetActive(true);
			startButton_.gameObject.SetActive(false);
			title_[0].Text = " ";
			title_[1].Text = "覚醒配合";
		} else {
			text_evoMix.SetActive(false);
			evoMixButton_.gameObject.SetActive(false);
			startButton_.gameObject.SetActive(true);
			title_[0].Text = "～御守設定～";
			title_[1].Text = " ";
		}
	}

	/// <summary>
	/// 進化するかどうかチェック
	/// </summary>
	public void evoCheck(bool fg)
	{
		// Store the flag before set() is called, because createItemCards reads evoFg to decide
		// whether EVOLUTION_FOOD cards are listed.
		evoFg = fg;
		if(evoFg){
			text_nomal.SetActive(false);
			text_evo.SetActive(true);
		} else	{
			text_evo.SetActive(false);
			text_nomal.SetActive(true);
		}

	}
	static bool CompObjectData(BreedingDrinkCard v0,BreedingDrinkCard v1)
	{
		// Strict less-than on mObjectType, so the sort orders cards by ascending type.
		return v0.Data.mObjectType < v1.Data.mObjectType;
	}

	/// <summary>
	/// The array is sized to the inventory length, so numItems_ can never run past it. Entries are
	/// skipped when null, of type 0, with count 0, without ObjectParam info or outside the
	/// breeding-item category. Amulets are skipped unless the amulet flag is set, and evolution
	/// food unless evoFg is set.
	/// </summary>
	private IEnumerator createItemCards()
	{
		clearCards();
		_NetTask.ObjectData[] inventories = GameContext.instance.mUserData.mInventories;
		BreedingDrinkCard[] itemCards = new BreedingDrinkCard[inventories.Length];
		// アイテムを設定
		ObjectParam objectParam = GameContext.instance.mObjectParam;
		int count = 0;
		numItems_ = 0;
		foreach(_NetTask.ObjectData obj in inventories) {
			if(obj==null||obj.mObjectType==0||obj.mNum==0) continue;
			ObjectParam.ObjectInfo oinfo;
			if (!objectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)obj.mObjectType, out oinfo)) continue;
			if(oinfo.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_BREEDING_ITEM) continue;

			// 進化のお守りが持てるか
			if(obj.mObjectType==(int)_NetTask.OBJECT_TYPE.EVOLUTION_AMULET)
			{
				_NetTask.HorseData sire 	= parent_.getSelectedSire();
				_NetTask.HorseData dame 	= parent_.getSelectedDam();
				bool sireflag				= checkEvoHorse(sire);
				bool damflag				= checkEvoHorse(dame);
				
				// Exactly one parent must match; e.g. a listed sire with an unlisted dam sets the
				// flag, while two listed parents leave it as setHorse had set it.
				if((sireflag && !damflag) || (!sireflag && damflag)) {
					EvoAmuret_flag = true;
				}
				if(!EvoAmuret_flag) {
					// 一致してないので処理を抜ける
					continue;
				}
			}
			
			if(obj.mObjectType==(int)_NetTask.OBJECT_TYPE.EVOLUTION_FOOD && !evoFg) {
				continue;
			}

			GameObject drink = (GameObject)UnityEngine.Object.Instantiate(breedingDrinkCardPrefab_);
			itemCards[numItems_] = drink.GetComponent<BreedingDrinkCard>();
			itemCards[numItems_].set(obj, this);
			// Cards stay inactive until setScrollList adds them to the list.
			drink.SetActive(false);
			numItems_++;
			// Yields after every tenth card, spreading instantiation over frames.
			if(10 <= ++count) {
				count = 0;
				yield return 0;
			}
		}
		// Sorts only the first numItems_ entries; the trailing nulls are left alone.
		Sort.introsort(itemCards, numItems_, CompObjectData);
		itemCards_ = itemCards;
		GameContext.GC();
		yield break;
	}

	/// <summary>
	/// Steps createItemCards by hand, yielding one frame per step; the list is filled and the
	/// counter reset to 0 only after all cards exist.
	/// </summary>
	private IEnumerator updateLoad()
	{
		drinkScroll_.ClearList(false);
		IEnumerator iter = createItemCards();
		while(iter.MoveNext()) {
			yield return 0;
		}
		setScrollList();
		NumSelected = 0;
		yield break;
	}
	/// <summary>
	/// Default selection: with 10 or more items it is index 4, otherwise Count/2, e.g. 7 items
	/// select index 3; an empty list shows the warning text instead.
	/// </summary>
	private void setScrollList()
	{
		CustomSlider customSlider = drinkScroll_.GetComponent<CustomSlider>();
		for(int i=0; i<numItems_; ++i) {
			drinkScroll_.AddItem(itemCards_[i].gameObject);
		}
		customSlider.setSliderSize();
		if(0 < drinkScroll_.Count)
		{
			int defIdx = 0;
			if(drinkScroll_.Count >= 10)	{
				defIdx = 4;
			} else {
				defIdx = drinkScroll_.Count/2;
			}
			drinkScroll_.SetSelectedItem(defIdx);
			drinkScroll_.ScrollToItem(defIdx,0.0f);
			warn_.gameObject.SetActive(false);
		} else {
			TextTable table = GameStatic.instance.getTable(GameStatic.TableID.CommonText);
			warn_.Text = table.get("WarnCharm");
			warn_.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Needs itemCards_ to be non-null, since its Length is read; the array grows before the write
	/// when full.
	/// </summary>
	private void addItem(_NetTask.ObjectData obj)
	{
		GameObject drink = (GameObject)UnityEngine.Object.Instantiate(breedingDrinkCardPrefab_);
		if(itemCards_.Length <= numItems_) {
			resizeItemCards();
		}
		itemCards_[numItems_] = drink.GetComponent<BreedingDrinkCard>();
		itemCards_[numItems_].set(obj, this);
		drink.SetActive(false);
		numItems_++;
	}
	/// <summary>
	/// Refreshes the counts on existing cards, then adds any type not yet listed. The same filters
	/// as createItemCards apply, but the amulet rule only reads the existing flag. A type already
	/// shown is found by a linear scan on mObjectType, and the whole list is then re-sorted and
	/// refilled.
	/// </summary>
	private void updateItemCards()
	{
		// リストを一度クリアする
		drinkScroll_.ClearList(false);
		// テキストの更新
		_NetTask.ObjectData[] items = GameContext.instance.mUserData.mInventories;
		for(int i=0; i<numItems_; ++i) {
			itemCards_[i].setNumText();
		}
		// アイテムを設定
		ObjectParam objectParam = GameContext.instance.mObjectParam;
		ObjectParam.ObjectInfo oinfo;
		foreach(_NetTask.ObjectData obj in items) {
			// 未定なら次へ
			if(obj==null||obj.mObjectType==0||obj.mNum==0) continue;
			// ObjectParamの情報がなければ次へ
			if (!objectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)obj.mObjectType, out oinfo)) continue;
			// 飲み物じゃなければ次へ
			if(oinfo.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_BREEDING_ITEM) continue;
			// 御守りであり、かつtrueの条件を満たしていない場合は処理しない
			if(obj.mObjectType == (int)_NetTask.OBJECT_TYPE.EVOLUTION_AMULET
				&& !EvoAmuret_flag) {
				continue;
			}
			// 自然交配で進化フードを使用しない場合は処理はなし
			if(obj.mObjectType == (int)_NetTask.OBJECT_TYPE.EVOLUTION_FOOD
				&& !evoFg) {
				continue;
			}


			// すでに表示しているかをチェック
			bool exists = false;
			for(int j=0; j<numItems_; ++j) {
				if(obj.mObjectType==itemCards_[j].Data.mObjectType) {
					exists = true;
					break;
				}
			}
			if(exists==false) addItem(obj);
		}
		Sort.introsort(itemCards_, numItems_, CompObjectData);
		setScrollList();
	}
	public void set()
	{
		// The loading runs as a coroutine, so the list fills over several frames.
		StartCoroutine(updateLoad());
	}
	public void setParents(_NetTask.HorseData sir, _NetTask.HorseData dam)
	{
		setHorse(sir,fatherPos_);
		setHorse(dam,motherPos_);
	}

	// 御守りセットしていインジケータを出すかどうかの判定その2
	private bool checkEvoHorse(_NetTask.HorseData horse)
	{
		// True when mItemHorseID equals any entry of evoList.
		bool found = false;
		for(int i = 0; i < evoList.Length; i++) {
			if(horse.mItemHorseID == evoList[i]) {
				found = true;
				break;
			}
		}
		return found;
	}

	private void setHorse(_NetTask.HorseData horseData, GameObject posObj)
	{
		// Latches the amulet flag from each parent in turn, then builds a user-horse or SRA card,
		// both opening the info popup through onClickItem.
		GameObject horse = null;
		// 御守りをしているかどうか
		if(!EvoAmuret_flag) {
			EvoAmuret_flag = checkEvoHorse(horseData);
		}

		if(horseData.IsUserHorse()) {
			horse = (GameObject)UnityEngine.Object.Instantiate(horseCardPrefab_);
			horse.GetComponent<BreedingHorseCard>().set(horseData, new EZValueChangedDelegate(onClickItem));
		} else {
			horse = (GameObject)UnityEngine.Object.Instantiate(horseCardSRAPrefab_);
			horse.GetComponent<BreedingSRACard>().set(horseData, new EZValueChangedDelegate(onClickItem));
		}
		// Parent first, then scale and zero position, so the card sits exactly on the anchor.
		horse.transform.parent = posObj.transform;
		horse.transform.localScale = BreedingSelectDrink.ParentScale;
		horse.transform.localPosition = UnityEngine.Vector3.zero;
	}

	private void OnClickReset(IUIObject obj)
	{
		// Resets each card shown in the scroll list, clears the used selection slots, then reports
		// an empty selection to parent_ with a null list.
		for(int i=0;i<drinkScroll_.Count;++i) {
			IUIListObject item = drinkScroll_.GetItem(i);
			BreedingDrinkCard card = item.gameObject.GetComponent<BreedingDrinkCard>();
			card.reset();
		}
		for(int i=0;i<NumSelected;++i) {
			selectedItems_[i] = _NetTask.OBJECT_TYPE.NONE;
		}
		NumSelected = 0;
		parent_.drinkSnapped(null, NumSelected);
	}

	private void OnClickReturn(IUIObject obj) 
	{
		// Both parent flags are cleared before returning, whatever mode was active.
		parent_.setEvoFlag(false);	// 進化フラグを常にOFF
		parent_.setEvoMixtureFlag(false);	// 進化剤使用状態のフラグも常にOFF
		parent_.DrinkReturnClick();
	}

	private void OnClickStart(IUIObject obj)
	{
		parent_.DrinkStartClick();
	}
	private void OnClickStart_EvoMix(IUIObject obj)
	{
		// Opens the ability popup; the choice is finished through OnClickNext and OnClickLNext.
		evoMixturePrefab.SetActive(true);
	}

	// 覚醒遺伝能力の抽選確認を表示
	private void OnClickArousal(byte buttonIndex)
	{
		// Ability buttons 1 to 5 toggle while fewer than two are picked, with two only deselecting
		// is possible, and while the remedy is chosen (count 3) they do nothing. Remedy clears
		// every ability pick and sets count 3 with both slots 0; pressing it again returns to
		// count 0. E.g. Bomb then CP gives selectedArousal {1,3} and count 2.
		if(buttonIndex > 0 && arousalCnt < 2){	// 選択数0か1なら行う
			if(!buttons[buttonIndex].checkArousalBtn){	// 能力ボタンが押されていない
				// 赤わくを表示
				buttons[buttonIndex].finger_.gameObject.SetActive(true);
				buttons[buttonIndex].checkArousalBtn = true;
				// 抽選する遺伝能力に追加する
				selectedArousal[arousalCnt] = buttonIndex;
				if(arousalCnt == 0){
					texture_main00.material.mainTexture = buttons[buttonIndex].texture_ArousalBtn;
				} else if(arousalCnt == 1)	{
					texture_main01.material.mainTexture = buttons[buttonIndex].texture_ArousalBtn;
				}
				arousalCnt = (byte)(arousalCnt + 1);
			} else {	// 能力ボタンが押されている || 未選択
				// 赤わくを消す
				buttons[buttonIndex].finger_.gameObject.SetActive(false);
				buttons[buttonIndex].checkArousalBtn = false;
				// 選択数を-1
				arousalCnt = (byte)(arousalCnt - 1);
				for(int i=0; i < 2; i++)
				{
					if(selectedArousal[i] == buttonIndex) {
						if(i == 0) {
							selectedArousal[0] = selectedArousal[1];
						}
						selectedArousal[1] = 0;
					}
				}
				selectedArousal[arousalCnt] = 1;
			}
		} else if (buttonIndex > 0 && arousalCnt == 2) {	// 選択数が2以上
			if(buttons[buttonIndex].checkArousalBtn){	// 能力ボタンが押されている
				buttons[buttonIndex].finger_.gameObject.SetActive(false);
				buttons[buttonIndex].checkArousalBtn = false;
				for(int i = 0; i < 2; i++) {
					if(selectedArousal[i] == buttonIndex) {
						if(i == 0) {
							selectedArousal[0] = selectedArousal[1];
							texture_main00.material.mainTexture = texture_main01.material.mainTexture;
						}
						selectedArousal[1] = 1;
					}
				}
				arousalCnt = (byte)(arousalCnt - 1);
			}
		} else if (buttonIndex == 0) {	// 治癒ボタンが選択された時
			if(!buttons[buttonIndex].checkArousalBtn){	// 治癒ボタンが押されていない
				for(int i = 1; i < 6; i++)	{
					buttons[i].finger_.gameObject.SetActive(false);
					buttons[i].checkArousalBtn = false;
				}
				// 赤わくを表示。その他の能力ボタンの赤わくを削除
				buttons[buttonIndex].checkArousalBtn = true;
				buttons[buttonIndex].finger_.gameObject.SetActive(true);
				// arousalCounterを強制的に3にし、抽選能力を"治癒"に変更
				arousalCnt = 3;
				selectedArousal[0] = 0;
				selectedArousal[1] = 0;
				texture_main00.material.mainTexture = buttons[buttonIndex].texture_ArousalBtn;
			} else if(arousalCnt == 3 && buttons[buttonIndex].checkArousalBtn){	// 治癒ボタンが押されている
				buttons[buttonIndex].checkArousalBtn = false;
				buttons[buttonIndex].finger_.gameObject.SetActive(false);
				arousalCnt = 0;
				selectedArousal[0] = 99;
				selectedArousal[1] = 99;
			}
		}
		// 抽選遺伝能力のテキスト表示切り替え
		if(arousalCnt == 3) // 治癒１つのみ選択("治癒"ボタン以外のボタンが押されていない時)
		{
			nextButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			text_SelectionStatus.Text = "覚醒能力の再抽選をおこないます。";
			text_LastConfirm.Text = "能力爆発1つ、もしくは\n能力爆発以外から2つ抽選されます。\n※父馬、母馬は放牧されます";
			material_ArousalBtn[0].gameObject.SetActive(true);
			material_ArousalBtn[1].gameObject.SetActive(false);
		} else if(arousalCnt == 2)	// 選択数が2
		{
			nextButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			text_SelectionStatus.Text = "これ以上は選択できません。";
			text_LastConfirm.Text = "下記の覚醒能力を引き継ぎますが\nよろしいでしょうか\n※父馬、母馬は放牧されます";
			material_ArousalBtn[0].gameObject.SetActive(true);
			material_ArousalBtn[1].gameObject.SetActive(true);
		} else if(arousalCnt == 1)	// 選択数が1
		{
			selectedArousal[1] = 0;
			nextButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			text_SelectionStatus.Text = "もう1つ選択できます。";
			text_LastConfirm.Text = "1つしか覚醒遺伝しませんが、\nよろしいでしょうか\n※父馬、母馬は放牧されます";
			material_ArousalBtn[0].gameObject.SetActive(true);
			material_ArousalBtn[1].gameObject.SetActive(false);
		} else {
			selectedArousal[0] = 99;
			selectedArousal[1] = 99;
			nextButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			text_SelectionStatus.Text = "1つ以上、覚醒能力を選択してください";
			material_ArousalBtn[0].gameObject.SetActive(false);
			material_ArousalBtn[1].gameObject.SetActive(false);
		}
		// Any slot still at 99 means no valid choice, so Next is forced off and the count is
		// cleared.
		if(selectedArousal[0] == 99 || selectedArousal[1] == 99) {
			nextButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			arousalCnt = 0;
		}
		// Logs the two chosen indexes and the count.
		UnityEngine.Debug.Log("選択されている能力は" + selectedArousal[0] + "と" + selectedArousal[1]);
		UnityEngine.Debug.Log(arousalCnt);
	}
	private void OnClickRemedy(IUIObject obj)
	{
		// Each button handler forwards its fixed index, matching the order of buttons.
		OnClickArousal(0);
	}
	private void OnClickBomb(IUIObject obj)
	{
		OnClickArousal(1);
	}
	private void OnClickAT(IUIObject obj)
	{
		OnClickArousal(2);
	}
	private void OnClickCP(IUIObject obj)
	{
		OnClickArousal(3);
	}
	private void OnClickMedal(IUIObject obj)
	{
		OnClickArousal(4);
	}
	private void OnClickNiboshi(IUIObject obj)
	{
		OnClickArousal(5);
	}

	private void OnClickBack(IUIObject obj)	// 進化済母馬のいる配合パターン選択画面へ
	{
		// Closes the popup and clears every ability button and the count so the next opening
		// starts empty.
		evoMixturePrefab.SetActive(false);
		for(int i=0; i < 6; i++){
			buttons[i].finger_.gameObject.SetActive(false);
			buttons[i].checkArousalBtn = false;
		}
		selectedArousal[0] = selectedArousal[1] = 1;
		arousalCnt = 0;
		text_SelectionStatus.Text = "覚醒能力を2つまで選択してください。";
		nextButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		material_ArousalBtn[0].gameObject.SetActive(false);
		material_ArousalBtn[1].gameObject.SetActive(false);
	}

	private void OnClickNext(IUIObject obj)	// 選択した抽選遺伝能力の詳細を表示する
	{
		// Enables the final Next and swaps the ability popup for the last confirm popup.
		lNextButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		evoMixturePrefab.SetActive(false);
		lastConfirmPrefab.gameObject.SetActive(true);
	}

	private void OnClickLBack(IUIObject obj)	// 選択した抽選遺伝能力の詳細ポップアップから、1つ前の進化済母の選択画面に戻る
	{
		// Reopens the ability popup and passes 0 with the current choices; OnClickLNext passes 1
		// instead.
		evoMixturePrefab.SetActive(true);
		lNextButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		parent_.OnClickDrinkEvoMixture(lastConfirmPrefab,0,evoMixture,selectedArousal);
	}

	private void OnClickLNext(IUIObject obj)	// 進化剤と進化済母を用いて配合を行う
	{
		parent_.OnClickDrinkEvoMixture(lastConfirmPrefab,1,evoMixture,selectedArousal);
	}

	private void OnClickShop(IUIObject obj)
	{
		// Ignored until the cards have been loaded; the breeding screen is hidden while the shop
		// dialog is open.
		if(itemCards_==null) return;
		GameObject shopPopup = (GameObject)UnityEngine.Object.Instantiate(farmShopPrefab_);
		shopPopup.GetComponent<FarmShopDialog>().setOnFinishDelegate(OnFinishShop);
		parent_.gameObject.SetActive(false);
	}
	private void OnFinishShop()
	{
		// Shows the screen again and merges in any items bought in the shop.
		parent_.gameObject.SetActive(true);
		updateItemCards();
	}
	public void getSelected(ushort[] items)
	{
		// Copies the selected types in order, then writes 0 to every remaining slot; e.g. 2
		// selected and 20 slots leaves 18 zeros. items needs at least NumSelected entries.
		int i = 0;
		for(i=0;i<NumSelected;++i) {
			items[i] = (ushort)selectedItems_[i];
		}
		for(;i<items.Length;++i) {
			items[i] = 0;
		}
	}
	public int getNumSelected()
	{
		return NumSelected;
	}
	public bool canSelectOneMore()
	{
		// True while fewer than 20 items are selected.
		return (NumSelected < MaxDrinks);
	}
	public void addSelected(ushort type)
	{
		// Appends in selection order without a duplicate check, so a type may appear more than
		// once; when full, the call is ignored.
		if(NumSelected < MaxDrinks) {
			selectedItems_[NumSelected] = (_NetTask.OBJECT_TYPE)type;
			NumSelected++;
			parent_.drinkSnapped(selectedItems_, NumSelected);
		}
	}
	public void removeSelected(ushort type)
	{
		// Removes only the first matching entry and shifts later ones left to keep their order,
		// e.g. [A,B,A] minus A gives [B,A] with count 2.
		for(int i=0;i<NumSelected;++i) {
			if(type==(ushort)selectedItems_[i]) {
				for(int j=i;j<NumSelected-1;++j) {
					selectedItems_[j] = selectedItems_[j+1];
				}
				NumSelected--;
				parent_.drinkSnapped(selectedItems_, NumSelected);
				break;
			}
		}
	}
	private void onClickItem(IUIObject obj) 
	{
		// Click handler given to the parent horse cards in setHorse.
		createInfoPopUp(obj);
	}
}
