/*
 * Runs the parent-selection step of breeding: two scroll lists of horse cards, one for sires and
 * one for dams. The setSirs/setDams coroutines build the lists, a toggle picks the sort order, and
 * the selectedMale_/selectedFemale_ indexes track the current choice. Each snap of a list updates
 * the stat and pedigree labels, the owning SeqBreeding's selection and that side's
 * visit/breeding-rights buttons. validateParents then re-judges the pair, writes a comment message
 * and shows or hides the next and evo-mixture buttons. Other buttons hand control to the parent
 * sequence, a stalking scene, a gatcha or shop dialog, or a coroutine that spends a breeding right
 * through a network task; sort choices are restored in Start and saved in OnDestroy.
 */
using UnityEngine;
using Quaternion = UnityEngine.Quaternion;
using DateTime = System.DateTime;
using TimeSpan = System.TimeSpan;
using StringBuilder = System.Text.StringBuilder;
using System.Collections.Generic;
using System.Collections;
using tormerex;

/// <summary>
/// Panel component whose public fields are wired to UI objects and prefabs; parent_ is the breeding
/// sequence that receives the chosen sire and dam and is hidden while gatcha or shop dialogs are
/// open.
/// </summary>
public class BreedingSelectParent : BreedingInfoManage {
	/// <summary>
	/// HidePos and ShowPos differ only in z; validateParents moves buttonNext_ to ShowPos and
	/// activates it when the pair is valid, otherwise moves it to HidePos and deactivates it.
	/// </summary>
	private static readonly Vector3 HidePos=new Vector3(158,-282,2);
	private static readonly Vector3 ShowPos=new Vector3(158,-282,-1);
	public static readonly Vector3 CardInitPos=new Vector3(0,0,10);
	
	/// <summary>
	/// Card-creation batch size for setSirs/setDams: count is incremented before the test, so a
	/// frame is yielded after every 21st card, e.g. with 50 cards after the 21st and the 42nd.
	/// </summary>
	const int UpdateCount=20;
	
	/// <summary>
	/// Called by setSirs/setDams once their list is fully built and the selection restored.
	/// </summary>
	public delegate void OnFinishCreateDelegate();
	
	/// <summary>
	/// setComment looks text up by each entry's name via ToString, so renaming an entry changes
	/// which CommonText key is read.
	/// </summary>
	private enum MessageID{
		WarnClose=0,
		BreedZeroM,
		BreedZeroF,
		BreedZeroBoth,
		BreedOK,
		WarnParent,
		WarnMaleParent,
		WarnFemaleParent,
		WarnStable,
		EvoComrade,
		EvoBreedLimitM,
		EvoBreedLimitF,
		EvoMismatch,
		EvoCompNotComrade,
		Num,
	}
	public UIScrollList		maleList_;
	public UIScrollList		femaleList_;
	public SESlider				maleSlider_;
	public SESlider				femaleSlider_;
	public UIButton				buttonNext_;
	public SpriteText			maleParamText_;
	public SpriteText			femaleParamText_;
	public SpriteText			sirName_;
	public SpriteText			damName_;
	public SpriteText			sirGrandSirName_;
	public SpriteText			sirGrandDamName_;
	public SpriteText			damGrandSirName_;
	public SpriteText			damGrandDamName_;
	public SpriteText			comment_;
	public GameObject			horseCardPrefab_;
	public GameObject			horseCardSRAPrefab_;
	public GameObject			farmGatchaPrefab_;
	public SpriteText			groundMale_;
	public SpriteText			groundFemale_;
	public SpriteText			typeMale_;
	public SpriteText			typeFemale_;
	public SeqBreeding			parent_;
	public UIButton				breedingHelpButton_;
	public UIButton				toStalkingMaleButton_;
	public UIButton				toStalkingFemaleButton_;
	public UIButton				useBreedRightsMaleButton_;
	public UIButton				useBreedRightsFemaleButton_;
	public UIButton				gatchaButton_;
	public UIButton				shopButton_;
	public UIButton				evoMixtureButton_;
	public UIStateToggleBtn		sortMaleButton_;
	public UIStateToggleBtn		sortFemaleButton_;
	public GameObject		maskPrefab_;
	public GameObject			farmShopPrefab_;
	public bool evoFlag;
	/// <summary>
	/// Cached by calcNumBreedRights; onClickToStalking refuses the confirmation dialog when this is
	/// zero.
	/// </summary>
	private uint numBreedRights_=0;
	/// <summary>
	/// Positions in sirs_/dams_ after sorting, which match the list item indexes because the lists
	/// are always filled in array order.
	/// </summary>
	private int selectedMale_;
	private int selectedFemale_;
	/// <summary>
	/// Three-slot scratch arrays (self, sire, dam IDs) that checkClose overwrites on every call;
	/// allocated in Awake.
	/// </summary>
	private ulong[] sirFamily_;
	private ulong[] damFamily_;
	/// <summary>
	/// Card arrays that back the two lists; sort reorders them in place and resetSirs/resetDams
	/// rebuild the lists to match.
	/// </summary>
	private Array<HorseCardBase> sirs_;
	private Array<HorseCardBase> dams_;
	/// <summary>
	/// Item horse IDs checked by checkEvoHorse; a parent whose mItemHorseID is in this list blocks
	/// the evo-mixture button with EvoCompNotComrade.
	/// </summary>
	private uint[] compEvoList = new uint[]{3823,3824,3825,3826};
	/// <summary>
	/// Clears every label and hides the next button before any list is built, so nothing stale
	/// shows until the first snap fills them in.
	/// </summary>
	void Awake(){
		this.maleParamText_.Text=string.Empty;
		this.femaleParamText_.Text=string.Empty;
		this.sirFamily_=new ulong[3];
		this.damFamily_=new ulong[3];
		this.sirName_.Text=string.Empty;
		this.damName_.Text=string.Empty;
		this.sirGrandSirName_.Text=
			this.sirGrandDamName_.Text=string.Empty;
		this.damGrandSirName_.Text=
			this.damGrandDamName_.Text=string.Empty;
		this.buttonNext_.gameObject.SetActive(false);
	}
	/// <summary>
	/// All four visit/breeding-rights buttons share onClickToStalking, which tells them apart by
	/// the sender.
	/// </summary>
	void Start(){
		this.buttonNext_.SetValueChangedDelegate(this.onClickNext);
		this.breedingHelpButton_.SetValueChangedDelegate(this.onClickBreedingHelp);
		this.toStalkingMaleButton_.SetValueChangedDelegate(this.onClickToStalking);
		this.toStalkingFemaleButton_.SetValueChangedDelegate(this.onClickToStalking);
		this.useBreedRightsMaleButton_.SetValueChangedDelegate(this.onClickToStalking);
		this.useBreedRightsFemaleButton_.SetValueChangedDelegate(this.onClickToStalking);
		this.gatchaButton_.SetValueChangedDelegate(this.onClickGatcha);
		this.evoMixtureButton_.SetValueChangedDelegate(OnClicEvomixture);
		this.maleList_.AddItemSnappedDelegate(this.MaleItemSnapped);
		this.femaleList_.AddItemSnappedDelegate(this.FemaleItemSnapped);

		// The breeding-rights buttons stay hidden until setButton shows one for an item horse.
		useBreedRightsMaleButton_.gameObject.SetActive(false);
		useBreedRightsFemaleButton_.gameObject.SetActive(false);
		// Saved sort states are clamped before use, so an out-of-range stored value still gives a
		// valid toggle state.
		int sortBreedMale=GameStatic.clampSortBreedType(
			GameStatic.getPrefInt(GameStatic.PrefKey.SortBreedMale,default(int)));
		int sortBreedFemale=GameStatic.clampSortBreedType(
			GameStatic.getPrefInt(GameStatic.PrefKey.SortBreedFemale,default(int)));
		this.sortMaleButton_.SetToggleState(sortBreedMale);
		this.sortFemaleButton_.SetToggleState(sortBreedFemale);
		// Reads the rights count and writes it into both breeding-rights button labels.
		this.calcNumBreedRights();
		var audioDB=GameContext.instance.mAudioDB;
		var audio=audioDB.@get(AudioDB.Category.System,(int)AudioDB.System.ok);
		this.buttonNext_.soundOnClick=audio;
		this.sortMaleButton_.soundToPlay=audio;
		this.sortFemaleButton_.soundToPlay=audio;
		this.toStalkingMaleButton_.soundOnClick=audio;
		this.toStalkingFemaleButton_.soundOnClick=audio;
		this.useBreedRightsMaleButton_.soundOnClick=audio;
		this.useBreedRightsFemaleButton_.soundOnClick=audio;
		this.gatchaButton_.soundOnClick=audio;

		//Tutorial
		if(!QuestMng.instance.isTutorailEnd()){
			gatchaButton_.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Saves the toggle states clamped, so the next Start restores the same sort order.
	/// </summary>
	void OnDestroy(){
		int sortBreedMale=GameStatic.clampSortBreedType(this.sortMaleButton_.StateNum);
		int sortBreedFemale=GameStatic.clampSortBreedType(this.sortFemaleButton_.StateNum);
		GameStatic.setPrefInt(
			GameStatic.PrefKey.SortBreedMale,sortBreedMale);
		GameStatic.setPrefInt(
			GameStatic.PrefKey.SortBreedFemale,sortBreedFemale);
	}

	/// <summary>
	/// The evo flag must be set on parent_ before SelectParentClick so the next step sees the
	/// current pair's value.
	/// </summary>
	void onClickNext(IUIObject obj){
		parent_.setEvoFlag(specialBreedCheck());
		parent_.SelectParentClick();
	}
	void onClickBreedingHelp(IUIObject obj){
		WebView.openWebView(GameContext.createBreedingHelpURL());
	}
	/// <summary>
	/// Picks the sire or dam card from the sender button and ignores unknown senders, empty sides
	/// and horses that are not user horses. A user horse with no item ID goes to the stalking
	/// scene: the panel is masked and closed, and the current sire and dam data are sent as
	/// StartCallback and CloseCallback, which setSirs/setDams later receive to restore the
	/// selection. An item horse instead checks CanUseBreedingRights and numBreedRights_ and shows
	/// the matching error dialog or a confirmation.
	/// </summary>
	void onClickToStalking(IUIObject obj){
		HorseCardBase sirCard=this.getSelectedMaleCard();
		HorseCardBase damCard=this.getSelectedFemaleCard();
		HorseCardBase visitingCard=null;
		UIButton button=obj as UIButton;
		if(button==this.toStalkingMaleButton_||button==this.useBreedRightsMaleButton_){
			visitingCard=sirCard;
		}else if(button==this.toStalkingFemaleButton_||button==this.useBreedRightsFemaleButton_){
			visitingCard=damCard;
		}else{
			return;
		}
		if(null==visitingCard
		   	||(visitingCard.HorseData.IsUserHorse()==false)){
		   return;
		}
		GameContext gameContext=GameContext.instance;
		if(visitingCard.HorseData.mItemHorseID==0){
			Scene_Gatcha.createSceneRootMask(this.maskPrefab_);
			this.parent_.OnClickClose(obj);
			gameContext.sendMessage(GameContext.MessageID.Param0,true);
			gameContext.sendMessage(
					GameContext.MessageID.VisitingData,visitingCard.HorseData);
			gameContext.sendMessage(
					GameContext.MessageID.StartCallback,sirCard!=null?sirCard.HorseData:null);
			gameContext.sendMessage(
					GameContext.MessageID.CloseCallback,damCard!=null?damCard.HorseData:null);
			this.parent_.sceneFarm_.startSeqStalking();
		}else{
			CommonDialog.CommonDialogDB dialogDB=gameContext.mCommonDialogDB;
			dialogDB.setString(
					CommonDialog.ParamID.HorseName,visitingCard.HorseData.mName);
			if(visitingCard.HorseData.CanUseBreedingRights()==false){
				dialogDB.createDialog(
					CommonDialog.ID.ErrorMaxBreedCharm,CommonDialog.onClickDefault);
			}else if(this.numBreedRights_<=0){
				dialogDB.createDialog(
					CommonDialog.ID.ErrorNumBreedRights,CommonDialog.onClickDefault);
			}else{
				// The card itself is stored under VisitingData so onClickUseBreedRights can take
				// it back after the dialog closes.
				gameContext.sendMessage(
						GameContext.MessageID.VisitingData,visitingCard);
				dialogDB.createDialog(CommonDialog.ID.ConfirmUseBreedRight,
						this.onClickUseBreedRights);
			}
		}
	}
	/// <summary>
	/// A negative buttonNo leaves the dialog open; any other value closes it, and only button 1
	/// goes on to spend a breeding right. The card is read back from the VisitingData message and
	/// must be a HorseCardBase, otherwise nothing happens.
	/// </summary>
	void onClickUseBreedRights(GameObject dialog,int buttonNo){
		if(0<=buttonNo){
			Destroy(dialog);
			if(buttonNo != 1){
				return;
			}
			GameContext gameContext=GameContext.instance;
			object selected=null;
			if(gameContext.receiveMessage(GameContext.MessageID.VisitingData,ref selected)==false){
				return;
			}
			if((selected is HorseCardBase) ==false){
				return;
			}
			HorseCardBase visitingCard=selected as HorseCardBase;
			// Stops any coroutine this component is running before starting the request.
			this.StopAllCoroutines();
			base.StartCoroutine(this.userBreedRights(visitingCard));
		}
	}
	/// <summary>
	/// Does nothing until parent_ reports its parents are created; otherwise opens the gatcha
	/// dialog and hides the parent sequence until onFinishGatcha shows it again.
	/// </summary>
	void onClickGatcha(IUIObject obj){
		//Tutorial
		if(!parent_.createParentsDone()){
			return;
		}
		var shopObj=GameObject.Instantiate(farmGatchaPrefab_) as GameObject;
		var gatchaDialog=shopObj.GetComponent<FarmGatchaDialog>();
		gatchaDialog.setOnFinishDelegate(onFinishGatcha);
		gatchaDialog.setOnSuccessGatcha(onSuccessGatcha);

		parent_.gameObject.SetActive(false);
	}
	
	void onFinishGatcha(){
		parent_.gameObject.SetActive(true);
	}
	/// <summary>
	/// Same as the next button, but first sets the evo-mixture flag on parent_.
	/// </summary>
	void OnClicEvomixture(IUIObject obj){
		parent_.setEvoMixtureFlag(true);
		parent_.setEvoFlag(specialBreedCheck());
		parent_.SelectParentClick();
	}

	

	
	/// <summary>
	/// Opens the medal shop dialog and hides the parent sequence until OnFinishShop shows it again.
	/// </summary>
	void OnClickShop(IUIObject obj){
		var shopObj=GameObject.Instantiate(farmShopPrefab_) as GameObject;
		var gatchaDialog=shopObj.GetComponent<MedalShopDialog>();
		gatchaDialog.setOnFinishDelegate(OnFinishShop);

		parent_.gameObject.SetActive(false);
	}
	void OnFinishShop(){
		parent_.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Writes the count as "x" followed by the number, e.g. 3 rights give "x3", onto both
	/// breeding-rights buttons.
	/// </summary>
	void calcNumBreedRights(){
		this.numBreedRights_=GameContext.instance.getNumBreedingRights();

		StringBuilder sb=GameStatic.getTempStrBuilder();
		sb.AppendFormat("x{0}",this.numBreedRights_);
		string label=sb.ToString();
		this.useBreedRightsMaleButton_.Text=label;
		this.useBreedRightsFemaleButton_.Text=label;
	}

	/// <summary>
	/// Appends a new card to the array only; the scroll list is not touched here.
	/// </summary>
	void add(_NetTask.HorseData horse,Array<HorseCardBase> cards){
		var card=createHorseCard(horse);
		cards.pushBack(card);
	}
	/// <summary>
	/// Adds gatcha result horses to the farm, to parent_ and to sirs_/dams_, so it relies on
	/// setSirs/setDams having created those arrays. Entries are skipped when null, when either ID
	/// is zero, when the item ID is unknown to ItemHorseDataParam, or when the source horse has
	/// mRetired equal to zero. male and female are only ever set to true, so across several calls
	/// they report whether any horse of that sex was added.
	/// </summary>
	void pushHorseData(_NetTask.ItemHorseData[] itemHorses,ref bool male,ref bool female){
		var itemHorseDataParam=GameContext.instance.mItemHorseDataParam;
		foreach(_NetTask.ItemHorseData item in itemHorses){
			if(item==null
			   	||item.mItemHorseID==0
				||item.mUniqueID==0){
				continue;
			}
			_NetTask.HorseData srcHorse;
			if(itemHorseDataParam.TryGetItemHorseData(item.mItemHorseID,out srcHorse)==false){
				continue;
			}
			if(srcHorse.mRetired==0){
				continue;
			}
			// Each added horse is a clone carrying the item's unique ID, and its level is replaced
			// by the rarity, which HorseCmpRankDescend then sorts on.
			var horse=srcHorse.cloneWithID(item.mUniqueID);
			horse.mHorseLevel = (byte)DOCMParam.GetHorseRarity(srcHorse);

			parent_.sceneFarm_.addItemHorse(horse);
			if(srcHorse.mSexType==1){
				male=true;
				this.add(horse,sirs_);
				parent_.addSir(horse);
			}else{
				female=true;
				this.add(horse,dams_);
				parent_.addDam(horse);
			}
		}
	}
	/// <summary>
	/// Both result arrays pass through pushHorseData with the same flags. The farm's item horses
	/// are re-sorted only if something was added, and each side that gained a horse is re-sorted
	/// and rebuilt through its sort handler, which keeps the selected card.
	/// </summary>
	void onSuccessGatcha(_NetTask.DrawGatchaRepPacket result){
		bool male=false;
		bool female=false;
		ItemHorseDataParam itemHorseDataParam=GameContext.instance.mItemHorseDataParam;
		// 通常ガチャ
		pushHorseData(result.mItemHorse,ref male,ref female);
		// おまけ
		pushHorseData(result.mOmakeHorse,ref male,ref female);
		if(male||female){
			parent_.sceneFarm_.sortItemHorses();
		}
		if(male){
			this.onClickSortMaleButton(null);
		}
		if(female){
			this.onClickSortFemaleButton(null);
		}
	}
	
	/// <summary>
	/// The clicked object's parent holds the list container; the list scrolls to it over 0.3
	/// seconds before the info popup opens.
	/// </summary>
	public void onClickMaleItem(IUIObject obj){
		this.maleList_.ScrollToItem(obj.transform.parent.GetComponent<UIListItemContainer>(),0.3f);
		createInfoPopUp(obj);
	}
	public void onClickFemaleItem(IUIObject obj){
		this.femaleList_.ScrollToItem(obj.transform.parent.GetComponent<UIListItemContainer>(),0.3f);
		createInfoPopUp(obj);
	}
	/// <summary>
	/// Coroutine that builds the sire list: it clears the list, creates numSirs cards in batches,
	/// sorts them with the toggle's state and adds them in sorted order. The previous choice comes
	/// from the StartCallback message sent before stalking, or from parent_.getSelectedSire, and is
	/// found by reference to its HorseData, so a copy with equal values does not match. With a null
	/// array the list stays empty, index 0 is selected and MaleItemSnapped gets whatever
	/// SelectedItem the empty list returns.
	/// </summary>
	public IEnumerator setSirs(int numSirs,
									_NetTask.HorseData[] sirs,
									OnFinishCreateDelegate onFinishCreate){
		this.maleList_.ClearList(false);
		this.sirs_=new Array<HorseCardBase>(numSirs,numSirs);
		CustomSlider slider=this.maleList_.GetComponent<CustomSlider>();
		int count=0;
		this.selectedMale_=0;
		if(sirs!=null){
			object selectedObj=null;
			GameContext.instance.receiveMessage(GameContext.MessageID.StartCallback,ref selectedObj);
			_NetTask.HorseData selected=selectedObj!=null?selectedObj as _NetTask.HorseData:parent_.getSelectedSire();
			for(int i=0;i<numSirs;i++){
				this.sirs_[i]=this.createHorseCard(sirs[i]);
				if(++count>UpdateCount){
					count=0;
					yield return 0;
				}
			}
			// Any toggle state other than 0 gives rank order.
			this.sort(this.sortMaleButton_.StateNum,true);
			for(int i=0;i<numSirs;i++){
				this.maleList_.AddItem(this.sirs_[i].gameObject);
				if(selected==this.sirs_[i].HorseData){
					this.selectedMale_=i;
				}
			}
			slider.setSliderSize();
		}
		// Scrolling with time 0 jumps straight to the restored item; the explicit MaleItemSnapped
		// call fills the labels, since a programmatic selection may not raise the snap event.
		this.maleList_.ScrollToItem(this.selectedMale_,0);
		this.maleList_.SetSelectedItem(this.selectedMale_);
		this.maleSlider_.setTick(this.maleList_.Count);
		this.MaleItemSnapped(this.maleList_.SelectedItem);
		// The sort toggle gets its handler only after sirs_ is complete.
		this.sortMaleButton_.SetValueChangedDelegate(this.onClickSortMaleButton);

		if(onFinishCreate!=null){
			onFinishCreate();
		}
	}
	/// <summary>
	/// Mirror of setSirs for dams, restoring the choice from the CloseCallback message or
	/// parent_.getSelectedDam.
	/// </summary>
	public IEnumerator setDams(int numDams,
									_NetTask.HorseData[] dams,
									OnFinishCreateDelegate onFinishCreate){
		this.femaleList_.ClearList(false);
		this.dams_=new Array<HorseCardBase>(numDams,numDams);
		CustomSlider slider=this.femaleList_.GetComponent<CustomSlider>();
		int count=0;
		this.selectedFemale_=0;
		if(dams!=null){
			object selectedObj=null;
			GameContext.instance.receiveMessage(GameContext.MessageID.CloseCallback,ref selectedObj);
			_NetTask.HorseData selected=selectedObj!=null?selectedObj as _NetTask.HorseData:parent_.getSelectedDam();
			for(int i=0;i<numDams;i++){
				this.dams_[i]=this.createHorseCard(dams[i]);
				if(++count>UpdateCount){
					count=0;
					yield return 0;
				}
			}
			this.sort(this.sortFemaleButton_.StateNum,false);
			for(int i=0;i<numDams;i++){
				this.femaleList_.AddItem(this.dams_[i].gameObject);
				if(selected==this.dams_[i].HorseData){
					this.selectedFemale_=i;
				}
			}
			slider.setSliderSize();
		}
		this.femaleList_.ScrollToItem(this.selectedFemale_,0);
		this.femaleList_.SetSelectedItem(this.selectedFemale_);
		this.femaleSlider_.setTick(this.femaleList_.Count);
		this.FemaleItemSnapped(this.femaleList_.SelectedItem);
		this.sortFemaleButton_.SetValueChangedDelegate(this.onClickSortFemaleButton);
		if(onFinishCreate!=null){
			onFinishCreate();
		}
	}
	
	/// <summary>
	/// These four getters return null when the array is missing or the stored index is past its
	/// end.
	/// </summary>
	public _NetTask.HorseData getSelectedMale(){
		return((this.sirs_==null
			||this.sirs_.Size<=this.selectedMale_)
			?null:this.sirs_[this.selectedMale_].HorseData);
	}
	public _NetTask.HorseData getSelectedFemale(){
		return((this.dams_==null
			||this.dams_.Size<=this.selectedFemale_)
			?null:this.dams_[this.selectedFemale_].HorseData);
	}
	public HorseCardBase getSelectedMaleCard(){
		return((this.sirs_==null
			||this.sirs_.Size<=this.selectedMale_)
			?null:this.sirs_[this.selectedMale_]);
	}
	public HorseCardBase getSelectedFemaleCard(){
		return((this.dams_==null
			||this.dams_.Size<=this.selectedFemale_)
			?null:this.dams_[this.selectedFemale_]);
	}
	
	/// <summary>
	/// User horses use horseCardPrefab_ and BreedingHorseCard, all others the SRA prefab and
	/// BreedingSRACard; sex type 1 wires the male click handler, any other value the female one.
	/// Cards are returned inactive.
	/// </summary>
	HorseCardBase createHorseCard(_NetTask.HorseData horse){
		HorseCardBase card=null;
		if(horse.IsUserHorse()){
			GameObject obj=Instantiate(this.horseCardPrefab_) as GameObject;
			BreedingHorseCard horseCard=obj.GetComponent<BreedingHorseCard>();
			if(horse.mSexType==1){
				horseCard.set(horse,this.onClickMaleItem);
			}else{
				horseCard.set(horse,this.onClickFemaleItem);
			}
			card=horseCard;
		}else{
			GameObject obj=Instantiate(this.horseCardSRAPrefab_) as GameObject;
			BreedingSRACard sraCard=obj.GetComponent<BreedingSRACard>();
			if(horse.mSexType==1){
				sraCard.set(horse,this.onClickMaleItem);
			}else{
				sraCard.set(horse,this.onClickFemaleItem);
			}
			card=sraCard;
		}
		card.gameObject.SetActive(false);
		return card;
	}
	
	/// <summary>
	/// A user horse with no item ID shows the visit button, an item horse shows the breeding-rights
	/// button, and any other horse shows a disabled visit button. For user horses with mEvoFuncFlag
	/// set, the visit button is enabled only while mEvoBreedingLimit exceeds floor(mBreedPoint /
	/// 100). For example, 250 points give 2, so a limit of 3 enables it and a limit of 2 disables
	/// it. A limit of 0 always enables it.
	/// </summary>
	void setButton(
			UIButton toStalkButton,UIButton useDeedItemButton,
			_NetTask.HorseData horse){
		if(horse.IsUserHorse()){
			if(horse.mItemHorseID==0){
				toStalkButton.gameObject.SetActive(true);
				useDeedItemButton.gameObject.SetActive(false);
				float numetoFloat = horse.mBreedPoint / 100;
				float equalcalcall = Mathf.Floor(numetoFloat);
				//Evo breeding horse limit activate
				if (horse.mEvoFuncFlag > 0) {
					if (horse.mEvoBreedingLimit > (ushort)equalcalcall) {
						ObjectUtil.enableButton(true,toStalkButton);
					} else {
						ObjectUtil.enableButton(false,toStalkButton);
					}
					//Checking if value is 0 but still evo mode
					if (horse.mEvoBreedingLimit == 0) {
						ObjectUtil.enableButton(true,toStalkButton);
					}
				} else {
					ObjectUtil.enableButton(true,toStalkButton);
				}
			}else{
				toStalkButton.gameObject.SetActive(false);
				useDeedItemButton.gameObject.SetActive(true);
				if(numBreedRights_<=0 || (!horse.CanUseBreedingRights())){			
					ObjectUtil.enableButton(true,useDeedItemButton);
				}else{
					ObjectUtil.enableButton(true,useDeedItemButton);
				}
				float numetoFloat = horse.mBreedPoint / 100;
				float equalcalcall = Mathf.Floor(numetoFloat);
				//Evo breeding horse limit activate
				if (horse.mEvoFuncFlag > 0) {
					if (horse.mEvoBreedingLimit > (ushort)equalcalcall) {
						ObjectUtil.enableButton(true,toStalkButton);
					} else {
						ObjectUtil.enableButton(false,toStalkButton);
					}
					//Checking if value is 0 but still evo mode
					if (horse.mEvoBreedingLimit == 0) {
						ObjectUtil.enableButton(true,toStalkButton);
					}
				} else {
					ObjectUtil.enableButton(true,toStalkButton);
				}
			}
		}else{
			toStalkButton.gameObject.SetActive(true);
			useDeedItemButton.gameObject.SetActive(false);
			ObjectUtil.enableButton(false,toStalkButton);
		}
	}
	
	/// <summary>
	/// A null item only disables the visit button and keeps the old index. The shared
	/// StatusStringSetter has its target labels reassigned before set, because the female side
	/// points it at other labels.
	/// </summary>
	void MaleItemSnapped(IUIListObject item){
		if(item==null){
			ObjectUtil.enableButton(false,toStalkingMaleButton_);
			return;
		}
		if(this.sirs_!=null){
			this.selectedMale_=item.Index;
			_NetTask.HorseData info=this.sirs_[this.selectedMale_].HorseData;
			StatusStringSetter setter=GameStatic.instance.statusStringSetter_;
			setter[StatusStringSetter.Type.GrowPattern]=this.maleParamText_;
			setter[StatusStringSetter.Type.GroundType]=this.groundMale_;
			setter[StatusStringSetter.Type.RetireLegType]=this.typeMale_;
			setter.set(info);
			this.validateParents();
			this.setNames(info,this.sirName_,this.sirGrandSirName_,this.sirGrandDamName_);
			this.parent_.setSelectedMaleID(info);
			this.setButton(this.toStalkingMaleButton_,this.useBreedRightsMaleButton_,info);
		}
	}
	void FemaleItemSnapped(IUIListObject item){
		if(item==null){
			ObjectUtil.enableButton(false,toStalkingFemaleButton_);
			return;
		}
		if(this.dams_!=null){
			this.selectedFemale_=item.Index;
			_NetTask.HorseData info=this.dams_[this.selectedFemale_].HorseData;
			StatusStringSetter setter=GameStatic.instance.statusStringSetter_;
			setter[StatusStringSetter.Type.GrowPattern]=this.femaleParamText_;
			setter[StatusStringSetter.Type.GroundType]=this.groundFemale_;
			setter[StatusStringSetter.Type.RetireLegType]=this.typeFemale_;
			setter.set(info);
			this.validateParents();
			this.setNames(info,this.damName_,this.damGrandSirName_,this.damGrandDamName_);
			this.parent_.setSelectedFemaleID(info);
			this.setButton(this.toStalkingFemaleButton_,this.useBreedRightsFemaleButton_,info);
		}
	}
	/// <summary>
	/// Each side's identity is its unique ID for a user horse (rarity 0) or its breeding item ID
	/// otherwise, plus its sire and dam IDs; any of the nine pairs being equal returns false. For
	/// example, a sire and dam with the same mSireID are judged close.
	/// </summary>
	private bool checkClose(_NetTask.HorseData sir,_NetTask.HorseData dam){
		this.sirFamily_[0]=sir.mItemRarity==0?sir.mUniqueID:sir.mBreedingItemID;
		this.sirFamily_[1]=sir.mSireID;
		this.sirFamily_[2]=sir.mDamID;
		this.damFamily_[0]=dam.mItemRarity==0?dam.mUniqueID:dam.mBreedingItemID;
		this.damFamily_[1]=dam.mSireID;
		this.damFamily_[2]=dam.mDamID;
		foreach(ulong s in this.sirFamily_){
			foreach(ulong d in this.damFamily_){
				if(s==d){
					return false;
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Checks run in order and the first failure sets the comment: no parents, no sire, no dam,
	/// stalls full (stalls_ at or below activeHorses_), close relation. Later code reads sir and
	/// dam only while flg is true, which guarantees both exist. Breed-count checks apply only to
	/// rarity-0 horses and leave sirOK/damOK true when flg is already false.
	/// </summary>
	public void validateParents(){
		bool flg=true;
		_NetTask.HorseData sir
			=(this.sirs_!=null&&0<this.sirs_.Size)?this.sirs_[this.selectedMale_].HorseData:null;
		_NetTask.HorseData dam
			=(this.dams_!=null&&0<this.dams_.Size)?this.dams_[this.selectedFemale_].HorseData:null;
		
		if(flg&&(sir==null)
		   	&&(dam==null)){
			this.setComment(MessageID.WarnParent,Color.red);
			flg=false;
		}
		if(flg&&(sir==null)){
			this.setComment(MessageID.WarnMaleParent,Color.red);
			flg=false;
		}
		if(flg&&(dam==null)){
			this.setComment(MessageID.WarnFemaleParent,Color.red);
			flg=false;
		}
		if(flg&&(this.parent_.sceneFarm_.stalls_<=this.parent_.sceneFarm_.activeHorses_)){
			this.setComment(MessageID.WarnStable,Color.red);
			flg=false;
		}
		if(flg&&(!this.checkClose(sir,dam))){
			this.setComment(MessageID.WarnClose,Color.red);
			flg=false;
		}
		//例外
		bool sirOK=true;
		bool damOK=true;
		if(flg&&(sir.mItemRarity==0)){
			if(sir.mItemHorseID==0){
				int optimized;
				int maxNumBreeds;
				BreedingParam.GetBreedingMax(out maxNumBreeds,out optimized,sir.mBreedPoint);
				if(maxNumBreeds<=sir.mBreedCount){
					sirOK=false;
				}
			}else{
				sirOK=sir.CanBreeding();
			}
		}
		if(flg&&(dam.mItemRarity==0)){
			if(dam.mItemHorseID==0){
				int optimized;
				int maxNumBreeds;
				BreedingParam.GetBreedingMax(out maxNumBreeds,out optimized,dam.mBreedPoint);
				if(maxNumBreeds<=dam.mBreedCount){
					damOK=false;
				}
			}else{
				damOK=dam.CanBreeding();
			}
		}
		// The evo block runs even after an earlier failure, so its messages overwrite the earlier
		// comment. The breed-count messages are reached only when evoCheck returns BreedOK.
		bool evoMixtureAble=false;
		//Evomix
		{

			MessageID evoMessage=this.evoCheck();
			if(evoMessage==MessageID.EvoBreedLimitF){
				this.setComment(evoMessage,Color.red);
				flg=false;
			} else if(evoMessage==MessageID.EvoBreedLimitM)
			{
				this.setComment(evoMessage,Color.red);
				flg=false;
			}
			else if (evoMessage==MessageID.EvoComrade)
			{

				// A comrade pair never shows the next button; it can only use evo mixture, which
				// needs an unrelated pair with neither horse in compEvoList.
				this.setComment(evoMessage,Color.white);
				flg=false;
				
				if(!this.checkClose(sir,dam)){
					this.setComment(MessageID.WarnClose,Color.red);
					evoMixtureAble=false;
				}else{
					evoMixtureAble=true;
				}
				//Check to blocked comrades
				if(checkEvoHorse(dam)|| checkEvoHorse(sir)){
					this.setComment(MessageID.EvoCompNotComrade,Color.red);
					evoMixtureAble=false;
				}
				
			}
			else if (evoMessage == MessageID.EvoMismatch)
			{
				this.setComment(evoMessage, Color.red);
				flg=false;
				evoMixtureAble=false;
			}else if((!sirOK)
				&&(!damOK)){
				this.setComment(MessageID.BreedZeroBoth,Color.white);
				flg=false;
			}else if(!sirOK){
				this.setComment(MessageID.BreedZeroM,Color.white);
				flg=false;
			}else if(!damOK){
				this.setComment(MessageID.BreedZeroF,Color.white);
				flg=false;
			}
		}
		if(flg){
			this.setComment(MessageID.BreedOK,Color.white);
			this.buttonNext_.transform.localPosition=ShowPos;
			this.buttonNext_.gameObject.SetActive(true);
		}else{
			this.buttonNext_.transform.localPosition=HidePos;
			this.buttonNext_.gameObject.SetActive(false);
		}
		if(evoMixtureAble){
			this.evoMixtureButton_.gameObject.SetActive(true);
		}else{
			this.evoMixtureButton_.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Linear search of compEvoList for the horse's item ID.
	/// </summary>
	bool checkEvoHorse(_NetTask.HorseData horse){
		bool isFound=false;
		for(int i=0;i<this.compEvoList.Length;i++){
			if(horse.mItemHorseID==this.compEvoList[i]){
				isFound=true;
				break;
			}
		}
		return isFound;
	}
	/// <summary>
	/// Later checks override earlier ones: a dam at her evo limit replaces a sire at his, and when
	/// both horses have mEvoFuncFlag set the result is EvoComrade, or EvoMismatch if either carries
	/// the heredity flag, whatever the limits. A limit of 0 counts as no limit; for example, a sire
	/// with limit 3 and 3 breeds gives EvoBreedLimitM.
	/// </summary>
	private MessageID evoCheck(){
		MessageID flg=MessageID.BreedOK;
		_NetTask.HorseData sir
			=(this.sirs_!=null&&0<this.sirs_.Size)?this.sirs_[this.selectedMale_].HorseData:null;
		_NetTask.HorseData dam
			=(this.dams_!=null&&0<this.dams_.Size)?this.dams_[this.selectedFemale_].HorseData:null;
		//sir breedlimit
		if(sir!=null&&sir.mEvoBreedingLimit!=0&&sir.mEvoFuncFlag!=0 && sir.mEvoBreedingLimit<=sir.mBreedCount){

			flg=MessageID.EvoBreedLimitM;
		}
		//dam breedlimit
		if(dam!=null&&dam.mEvoBreedingLimit!=0&&dam.mEvoFuncFlag!=0&&dam.mEvoBreedingLimit<=dam.mBreedCount){

			flg=MessageID.EvoBreedLimitF;
		}
		//comrade check
		if(sir!=null&&dam!=null&&sir.mEvoFuncFlag!=0&&dam.mEvoFuncFlag!=0){

			flg=MessageID.EvoComrade;
			//heredity flag
			if(sir.mEvoHeredityFlag!=0 || dam.mEvoHeredityFlag!=0){
				flg=MessageID.EvoMismatch;
			}

			
		}

		

		return flg;
	}
	/// <summary>
	/// Reads both parents without a null check; its callers are the next and evo-mixture buttons,
	/// which validateParents shows only when both a sire and a dam are selected. True when either
	/// parent has an evo breeding limit above zero.
	/// </summary>
	private bool specialBreedCheck(){
		bool specialBreed=false;
		_NetTask.HorseData sir
			=(this.sirs_!=null&&0<this.sirs_.Size)?this.sirs_[this.selectedMale_].HorseData:null;
		_NetTask.HorseData dam
			=(this.dams_!=null&&0<this.dams_.Size)?this.dams_[this.selectedFemale_].HorseData:null;
		if(sir.mEvoBreedingLimit>0 || dam.mEvoBreedingLimit>0)
		{
			specialBreed = true;
		}
		Debug.Log("specialBreed=="+specialBreed);
		return specialBreed;
	}
	/// <summary>
	/// The enum name is the CommonText key, e.g. BreedOK reads the "BreedOK" entry.
	/// </summary>
	private void setComment(MessageID msgID,Color color){
		string text=GameStatic.instance.getTable(GameStatic.TableID.CommonText).get(msgID.ToString());
		this.comment_.Text=text;
		this.comment_.SetColor(color);
	}
	/// <summary>
	/// The heading formats the horse's own name into the template; the two grandparent labels take
	/// its sire and dam names.
	/// </summary>
	private void setNames(_NetTask.HorseData data,SpriteText name,SpriteText sir,SpriteText dam){
		StringBuilder sb=GameStatic.getTempStrBuilder();
		sb.AppendFormat("{0}の親馬",data.mName);
		name.Text=sb.ToString();
		sir.Text=data.mSireName;
		dam.Text=data.mDamName;
	}
	
	/// <summary>
	/// The selected card is held by reference before sorting, because sorting moves cards and the
	/// old index would point at a different horse; resetSirs finds it again.
	/// </summary>
	void onClickSortMaleButton(IUIObject obj){
		if((this.sirs_==null)||(this.sirs_.Size<=0)){
			return;
		}
		HorseCardBase selected=this.sirs_[this.selectedMale_];
		int type=GameStatic.clampSortBreedType(this.sortMaleButton_.StateNum);
		this.sort(type,true);
		this.resetSirs(selected);
	}
	void onClickSortFemaleButton(IUIObject obj){
		if((this.dams_==null)||(this.dams_.Size<=0)){
			return;
		}
		HorseCardBase selected=this.dams_[this.selectedFemale_];
		int type=GameStatic.clampSortBreedType(this.sortFemaleButton_.StateNum);
		this.sort(type,false);
		this.resetDams(selected);
	}
	
	/// <summary>
	/// Returns true when card0 should come first. Rarity-0 (user) horses come before all others.
	/// Users sort by later retire time first, then by larger unique ID, so two with equal times and
	/// IDs 9 and 5 put 9 first. Non-user horses sort by larger unique ID.
	/// </summary>
	public static bool HorseCmpRetireDescend(HorseCardBase card0,HorseCardBase card1){
		_NetTask.HorseData horse0=card0.HorseData;
		_NetTask.HorseData horse1=card1.HorseData;
		bool horse0IsUser=(horse0.mItemRarity==0);
		bool horse1IsUser=(horse1.mItemRarity==0);
		if(horse0IsUser&&horse1IsUser){
			if(horse0.mRetireDateTime==horse1.mRetireDateTime){
				return horse1.mUniqueID<horse0.mUniqueID;
			}
			return(horse1.mRetireDateTime<horse0.mRetireDateTime);
		}
		if(horse0IsUser){
			return(true);
		}
		if(horse1IsUser){
			return(false);
		}
		return(horse1.mUniqueID<horse0.mUniqueID);
	}
	/// <summary>
	/// User horses come first, ordered by higher level and then larger unique ID; other horses
	/// follow, ordered by higher item rarity and then larger unique ID.
	/// </summary>
	public static bool HorseCmpRankDescend(HorseCardBase card0,HorseCardBase card1){
		_NetTask.HorseData horse0=card0.HorseData;
		_NetTask.HorseData horse1=card1.HorseData;
		bool horse0IsUser=(horse0.mItemRarity==0);
		bool horse1IsUser=(horse1.mItemRarity==0);
		if(horse0IsUser&&horse1IsUser){
			if(horse0.mHorseLevel==horse1.mHorseLevel){
				return horse1.mUniqueID<horse0.mUniqueID;
			}
			return(horse1.mHorseLevel<horse0.mHorseLevel);
		}else if(horse0IsUser){
			return(true);
		}else if(horse1IsUser){
			return(false);
		}
		if(horse0.mItemRarity==horse1.mItemRarity){
			return horse1.mUniqueID<horse0.mUniqueID;
		}
		return(horse1.mItemRarity<horse0.mItemRarity);
	}
	/// <summary>
	/// Sorts the chosen side's array in place; only type 0 uses retire order.
	/// </summary>
	private void sort(int type,bool male){
		Array<HorseCardBase> horses=male?this.sirs_:this.dams_;
		switch(type){
		case 0: horses.sort(HorseCmpRetireDescend); break;
		default: horses.sort(HorseCmpRankDescend); break;
		}
	}
	
	/// <summary>
	/// The snap delegate is detached while the list is cleared and refilled, so it never fires
	/// against a half-built list. MaleItemSnapped is then called once directly and the delegate is
	/// re-attached. If the remembered card is not found, index 0 is selected.
	/// </summary>
	public void resetSirs(HorseCardBase selected){
		this.maleList_.RemoveItemSnappedDelegate(this.MaleItemSnapped);
		this.maleList_.ClearList(false);
		CustomSlider slider=this.maleList_.GetComponent<CustomSlider>();
		this.selectedMale_=0;
		for(int i=0;i<this.sirs_.Size;i++){
			this.maleList_.AddItem(this.sirs_[i].gameObject);
			if(selected==this.sirs_[i]){
				this.selectedMale_=i;
			}
		}
		slider.setSliderSize();
		this.maleSlider_.setTick(this.maleList_.Count);
		this.maleList_.ScrollToItem(this.selectedMale_,0);
		this.maleList_.SetSelectedItem(this.selectedMale_);
		this.MaleItemSnapped(this.maleList_.SelectedItem);
		this.maleList_.AddItemSnappedDelegate(this.MaleItemSnapped);
	}
	/// <summary>
	/// Mirror of resetSirs for the dam list.
	/// </summary>
	public void resetDams(HorseCardBase selected){
		this.femaleList_.RemoveItemSnappedDelegate(this.FemaleItemSnapped);
		this.femaleList_.ClearList(false);
		CustomSlider slider=this.femaleList_.GetComponent<CustomSlider>();
		this.selectedFemale_=0;
		for(int i=0;i<this.dams_.Size;i++){
			this.femaleList_.AddItem(this.dams_[i].gameObject);
			if(selected==this.dams_[i]){
				this.selectedFemale_=i;
			}
		}
		slider.setSliderSize();
		this.femaleSlider_.setTick(this.femaleList_.Count);
		this.femaleList_.ScrollToItem(this.selectedFemale_,0);
		this.femaleList_.SetSelectedItem(this.selectedFemale_);
		this.FemaleItemSnapped(this.femaleList_.SelectedItem);
		this.femaleList_.AddItemSnappedDelegate(this.FemaleItemSnapped);
	}
	
	/// <summary>
	/// Blocks input while a one-unit request for object type 2470 is sent for the horse, polling
	/// the task once per frame until it reports done. On an OK reply, user data is synced, the new
	/// breed points are copied onto the card, and that side's buttons, the rights count and the
	/// pair check are refreshed before the success dialog opens. Any other reply changes nothing.
	/// </summary>
	IEnumerator userBreedRights(HorseCardBase horseCard){
		UIManager.instance.LockInput();
		GameContext gameContext=GameContext.instance;
		_NetTask.BreedingBoostReqPacket request=new _NetTask.BreedingBoostReqPacket();
		request.mUserID=gameContext.mUserData.mUserID;
		request.mBreedHorseID=horseCard.HorseData.mUniqueID;
		request.mObject.mNum=1;
		request.mObject.mObjectType=2470;
		_NetTask.TaskBase task=new _NetTask.TaskBase(request);
		while(task!=null){
			task.Proc();
			yield return 0;
			_NetTask.TaskBase.TASK_STAT stat=task.GetStat();
			if(stat!=_NetTask.TaskBase.TASK_STAT.STAT_DONE){
				continue;
			}
			_NetTask.BreedingBoostRepPacket result=task.GetResult() as _NetTask.BreedingBoostRepPacket;
			if(result.mServerResult.reply_code==_NetTask.SERVER_RESULT.SERVER_RESULT_OK){
				//UserData
				_NetTask.DataSyncHelper helper=new _NetTask.DataSyncHelper(gameContext.mUserData);
				helper.Update(request,result);
				//horse data
				horseCard.HorseData.mBreedPoint=result.mBreedHorse.mBreedPoint;
				BreedingHorseCard breedingCard=horseCard as BreedingHorseCard;
				if(null!=breedingCard){
					breedingCard.setBreedCount();
				}
				if(horseCard.HorseData.mSexType==1){
					this.setButton(this.toStalkingMaleButton_,this.useBreedRightsMaleButton_,horseCard.HorseData);
				}else{
					this.setButton(this.toStalkingFemaleButton_,this.useBreedRightsFemaleButton_,horseCard.HorseData);
				}
				this.calcNumBreedRights();
				this.validateParents();
				CommonDialog.CommonDialogDB dialogDB=gameContext.mCommonDialogDB;
				dialogDB.setString(
					CommonDialog.ParamID.HorseName,horseCard.HorseData.mName);
				dialogDB.createDialog(CommonDialog.ID.StalkSuccess,CommonDialog.onClickDefault);
			}
			// The loop ends only when task becomes null, which depends on destroyTask clearing the
			// reference it is given.
			ObjectUtil.destroyTask(ref task);
		}
		UIManager.instance.UnlockInput();
		GameContext.GC();
	}
}
