/*
 * Runs the speed-training screen as a state machine. Start wires the buttons, enables one facility
 * button per owned facility, fills the status text and then sets Load, which builds the food
 * scroll list in a coroutine before moving on to SelectFac. After the player picks a facility,
 * then a food, and confirms the ticket dialog, Send posts a growth request. On success it keeps
 * the reply in result_ and a pre-training copy of the horse in prevHorse_. The Result states then
 * play the stat gains, an optional running-style dialog, a timed trip animation, a power increase
 * and a grade message; ResultEnd rebuilds the list and returns to facility selection. Each state's
 * work sits in handlers named after it with _Init, _Proc and _Term suffixes, and dialog_ holds at
 * most one open dialog at a time.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Update only forwards to mode_.Proc, so all per-frame work happens inside the handlers of the
/// current state.
/// </summary>
public class Scene_SpeedTrain : MonoBehaviour {
	public enum State {
		Init = 0, Load, InitFac, ResultToFac, Check, SelectFac, InitFood, SelectFood, 
		Send, ResultParam, ResultDialog, ResultLegType, ResultPreRace, ResultWait, ResultWaitRace, ResultRace, 
		ResultPower, ResultRaceGrade, ResultEnd, RecreateScroll, Error
	};
	
    /// <summary>
    /// Slot indexes into facilityButtons_; objectTypeToIndex maps each facility type to one of
    /// these, so facilityButtons_ needs at least nine entries laid out in this order.
    /// </summary>
    private const int TurfSingle = 0, TurfDouble = 1;
    private const int WoodSingle = 2, WoodDouble = 3;
    private const int DirtSingle = 4, DirtDouble = 5;
    private const int SlopeSingle = 6, SlopeDouble = 7;
    private const int Pool = 8;
	
	/// <summary>
	/// Local position given to the shop and gacha dialogs when they are created.
	/// </summary>
	private static readonly UnityEngine.Vector3 ShopPos = new UnityEngine.Vector3(0f, 0f, -10f);
	
	public UIButton closeButton_;
    public UIButton nextButton_;
    public UIButton returnButton_;
    public UIButton shopButton_;
    public UIButton gatchaButton_;
    public UIButton helpButton_;
    public Camera   mainCamera_;
    public GameObject trainingCenter_;
    public UIButton[] facilityButtons_;
    public UIScrollList foodScrollList_;
    /// <summary>
    /// Indexed by ability 0 to 5 in setUpIcons and setUpIconsWithFood, matching the ability bars of
    /// trainResultPanel_; upFoodIcons_ is looped with upIcons_.Length, so both arrays must be at
    /// least as long as each other's loops.
    /// </summary>
    public TrainingIcon[] upIcons_;
    public TrainingIcon[] upFoodIcons_;
    public TrainingResultPanel trainResultPanel_;
	
    public SpriteText tickets_;
    public SpriteText name_;
    public SpriteText sex_;
    public SpriteText aptitude_;
    public SpriteText color_;
	public SpriteText career_;
	public SpriteText prize_;
    public SpriteText taste_;
    public SpriteText reliance_;
	
	public GameObject facilityPerfect_;
    public GameObject relianceObject_;
	
    public SpriteText horsePower_;
    public GameObject[] speedShoes_;
    public GameObject[] staminaShoes_;
    public GameObject[] sharpShoes_;
    public GameObject[] gutShoes_;
    public UIAutoSprite level_;
	
    public UIStateToggleBtn buttonSort_;
    public StatusHeartEffect confidences_;
	
    public GameObject trainCursor_;
    public GameObject foodCursor_;
    public GameObject speedTrainDialog_;
    public UIButton tapButton_;
    public GameObject bgmPrefab_;
    public GameObject barEffectPrefab_;
    
	public GameObject speedTrainEntryPrefab_;
	
	public GameObject shopPrefab_;
	public GameObject gatchaPrefab_;
	public GameObject statusPrefab_;
    public GameObject horseTotalPrefab_;
	
	private GameContext context_;
    private _NetTask.HorseData horse_;
    private AudioFadeEffect bgm_;
    private _NetTask.FacilityData selectedFacility_;
    private _NetTask.ObjectData selectedFood_;
    /// <summary>
    /// Set by Send_Proc when the chosen food's last unit was spent; SelectFood_Init then shows the
    /// SelectedFoodZero dialog once and clears the flag.
    /// </summary>
    private bool hasSelectedFoodZero_;
	
    /// <summary>
    /// State machine for the screen: Set switches state, Get reads it, and Update calls Proc every
    /// frame.
    /// </summary>
    private Util.Mode<Scene_SpeedTrain, Scene_SpeedTrain.State> mode_;
    /// <summary>
    /// Number of valid entries in foods_; recreateFoodScroll fills both, and onClickSort and
    /// SelectFood_Init look only at the first numFoods_ entries.
    /// </summary>
    private int numFoods_;
    private SpeedTrainEntry[] foods_;
    /// <summary>
    /// Copy of the horse taken just before the server reply is applied, so ResultParam_Init can
    /// subtract old stats from new ones.
    /// </summary>
    private _NetTask.HorseData prevHorse_ = new _NetTask.HorseData();
	
    /// <summary>
    /// Loaded once in Start; when it is null, ResultWait skips the trip animation and only closes
    /// the message dialog.
    /// </summary>
    private GameObject busPrefab_;
    /// <summary>
    /// Network task that lives from Send_Init to Send_Term; OnDestroy also releases it if the scene
    /// ends while a request is pending.
    /// </summary>
    private _NetTask.TaskBase task_;
    /// <summary>
    /// Single slot for whichever dialog or animation object is open; code that opens a new one
    /// either destroys the old one first or returns early while the slot is taken.
    /// </summary>
    private GameObject dialog_;
	
    /// <summary>
    /// Stack size of the first ticket entry found by countTickets, or zero when no entry has the
    /// ticket type.
    /// </summary>
    private uint numTickets_;
	
    /// <summary>
    /// Seconds elapsed in the timed result states; each of those states resets it on entry.
    /// </summary>
    private float count_;
	
    private GameStatic.SortFoodType sortType_;
	
    /// <summary>
    /// Seconds the slide between the facility and food panels takes in scrollComponents.
    /// </summary>
    private const float MoveTime = 0.1f;

    /// <summary>
    /// X positions of the two panels. In facility selection the training center sits at 0 and the
    /// food list at 1000; in food selection both are shifted left by 1000.
    /// </summary>
    private const float TrainCenterLeftPos = -1000f;
    private const float TrainCenterRightPos = 0f;
    private const float FoodScrollLeftPos = 0f;
    private const float FoodScrollRightPos = 1000f;
	
	/// <summary>
	/// Successful reply from Send. mFeedHorseData supplies the stat gains and running style shown
	/// first, and mRaceHorseData supplies the reliance, power and grade shown after the trip.
	/// </summary>
	private _NetTask.HastenGrowthRepPacket result_;
	
	/// <summary>
	/// Maps a facility's object type to its slot in facilityButtons_ and returns -1 for any other
	/// type; Start and SelectFac_Init skip a negative result.
	/// </summary>
	private static int objectTypeToIndex(_NetTask.OBJECT_TYPE type)
    {
		int ret = -1;
		
		switch (type)
        {
		case _NetTask.OBJECT_TYPE.UPDOWN_SUFTURF: ret = TurfDouble; break;
		case _NetTask.OBJECT_TYPE.UPDOWN_TURF: ret = TurfSingle; break;
		case _NetTask.OBJECT_TYPE.UPDOWN_DIRT: ret = DirtSingle; break;
		case _NetTask.OBJECT_TYPE.UPDOWN_SAND: ret = WoodSingle; break;
		case _NetTask.OBJECT_TYPE.UPDOWN_UPHiLL: ret = SlopeSingle; break;
		case _NetTask.OBJECT_TYPE.UPDOWN_DIRTSTURF: ret = DirtDouble; break;
		case _NetTask.OBJECT_TYPE.UPDOWN_UPHiLL2: ret = SlopeDouble; break;
		case _NetTask.OBJECT_TYPE.UPDOWN_SAND2: ret = WoodDouble; break;
		case _NetTask.OBJECT_TYPE.UPDOWN_POOL: ret = Pool; break;
		};
		
		return ret;
	}
	
	/// <summary>
	/// Runs as a coroutine. With no current horse it goes back to the main scene; otherwise it sets
	/// everything up and yields one frame before resetting the reliance hearts and entering Load.
	/// </summary>
	private IEnumerator Start()
    {
		context_ = GameContext.instance;
        horse_ = context_.mCurrHorseData;
		
        if (horse_ == null)
        {
			context_.ChangeScene(GameContext.Scene.Main);
            yield break;
        }
		
		// mode_ must exist before any state is set; the flow starts with Set(State.Load) at the
		// end of this method.
		this.mode_ = new Util.Mode<Scene_SpeedTrain, State>(this);
		this.mode_.Init(State.Init);
		this.playBGM();
		
		LevelLoader.startWipeOut();
		
        this.busPrefab_ = AssetBundleManager.ResourcesLoad("Unit/GoToRacePrefab") as GameObject;
		
		context_.setMainCamera(this.mainCamera_);
	
		AudioDB audioDB = context_.mAudioDB;
		// Most buttons share one confirm sound from the System category, while the close button
		// gets a different entry.
		AudioSource ok = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		this.nextButton_.soundOnClick = ok;
		this.returnButton_.soundOnClick = ok;
		this.shopButton_.soundOnClick = ok;
		this.gatchaButton_.soundOnClick = ok;
		this.tapButton_.soundOnClick = ok;
		this.closeButton_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		
        this.closeButton_.SetValueChangedDelegate(this.onClickClose);
        this.nextButton_.SetValueChangedDelegate(this.onClickNext);
        this.returnButton_.SetValueChangedDelegate(this.onClickReturn);
        this.shopButton_.SetValueChangedDelegate(this.onClickShop);
        this.gatchaButton_.SetValueChangedDelegate(this.onClickGatcha);
        this.helpButton_.SetValueChangedDelegate(this.onClickHelp);
		this.tapButton_.SetValueChangedDelegate(this.onClickTap);
		
		this.trainCursor_.SetActive(false);
		this.foodCursor_.SetActive(false);
		this.facilityPerfect_.SetActive(false);
		this.relianceObject_.SetActive(false);
		this.tapButton_.gameObject.SetActive(false);
		
		this.sortType_ = GameStatic.SortFoodType.IDAscend;
		this.buttonSort_.SetValueChangedDelegate(this.onClickSort);
		buttonSort_.gameObject.SetActive(false);
		buttonSort_.soundToPlay = ok;
		
		this.hasSelectedFoodZero_ = false;
		
		this.countTickets();
		
		// Every facility button starts disabled. Only buttons matching an owned facility with a
		// non-zero mFacID are enabled and given that FacilityData as Data, which onClickFacility
		// reads back.
		foreach (UIButton p in facilityButtons_)
        {
			ObjectUtil.enableButton(false, p);
		}
		
		_NetTask.FacilityData[] facilities = GameContext.instance.mUserData.mFacilities;
		foreach (_NetTask.FacilityData p in facilities) {
			if (p.mFacID == 0) continue;
			_NetTask.OBJECT_TYPE type = (_NetTask.OBJECT_TYPE) p.mType;
			int index = objectTypeToIndex(type);
			// Facility types without a slot give -1 and get no button.
			if (0 <= index) {
				ObjectUtil.enableButton(true, this.facilityButtons_[index]);
				this.facilityButtons_[index].soundOnClick = ok;
				this.facilityButtons_[index].Data = p;
				this.facilityButtons_[index].SetValueChangedDelegate(this.onClickFacility);
			}
		}
		
		this.resetUpIcons();
		
		// The shared setter is first bound to this screen's text fields, then fills them all from
		// the horse in one set call.
		StatusStringSetter statusStrSetter = GameStatic.instance.statusStringSetter_;
		statusStrSetter[StatusStringSetter.Type.Name] = this.name_;
		statusStrSetter[StatusStringSetter.Type.Sex] = this.sex_;
		statusStrSetter[StatusStringSetter.Type.FurSimple] = this.color_;
		statusStrSetter[StatusStringSetter.Type.GroundType] = this.aptitude_;
		statusStrSetter[StatusStringSetter.Type.Taste] = this.taste_;
		statusStrSetter.set(this.horse_);
		
        UnityEngine.Transform powTrans = this.transform.FindChild("Info");
        // Draws the power value inside the Info child at a fixed offset and scale; ResultEnd_Init
        // later redraws it under the root transform with other values.
        StatusStringSetter.setHorsePower(this.horsePower_, this.level_, this.horse_, powTrans, new Vector3(17.99158f, -127.7579f, -6.0f), new Vector3(1.05f, 0.85f, 1f));
		
		this.trainResultPanel_.set(this.horse_);
		this.setHorseParam();

		// Yields one frame before reading the reliance cap and handing control to Load.
		yield return 0;

		// The hearts display is scaled against the owner's reliance cap.
		uint relmax = (uint) OwnerRankExpTable.GetRelianceMax(context_.mUserData);
		this.confidences_.resetParam(this.horse_.mReliance, relmax);
		
		this.mode_.Set(State.Load);
	}
	
	/// <summary>
	/// Takes the count from the first inventory entry of the ticket type, skipping null slots, and
	/// shows it as "x" plus the number, for example x3. With no matching entry the count stays
	/// zero.
	/// </summary>
	private void countTickets() {
		_NetTask.ObjectData[] data = context_.mUserData.mInventories;
		this.numTickets_ = 0;
		foreach (_NetTask.ObjectData p in data)
        {
			if (p == null) continue;
			if ((int) _NetTask.OBJECT_TYPE.SPTRAINING_TICKET == p.mObjectType) {
				this.numTickets_ = p.mNum;
				break;
			}
		}
		
		this.tickets_.Text = ("x" + this.numTickets_);
	}
	
	/// <summary>
	/// Refreshes the career and prize text, then the shoe icons for the four potentials, each given
	/// its digit, boost flag and raw value. The shoe part is skipped when speedShoes_ is unset or
	/// empty, and the other three shoe arrays are expected to be set whenever it is.
	/// </summary>
	private void setHorseParam() {
		
		StatusStringSetter statusStrSetter = GameStatic.instance.statusStringSetter_;
		statusStrSetter[StatusStringSetter.Type.Career] = this.career_;
		statusStrSetter[StatusStringSetter.Type.Prize] = this.prize_;
		statusStrSetter.set(this.horse_);

		// 靴
        if (this.speedShoes_ != null && 0 < this.speedShoes_.Length) {
            bool speedBoosted = DOCMParam.IsPotentialBoosted(this.horse_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SPEED);
            bool staminaBoosted = DOCMParam.IsPotentialBoosted(this.horse_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_STAMINA);
            bool agilityBoosted = DOCMParam.IsPotentialBoosted(this.horse_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_SHARPNESS);
            bool powerBoosted = DOCMParam.IsPotentialBoosted(this.horse_, DOCMParam.POTENTIAL_BOOST.POTENTIAL_BOOST_GUTS);

			HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(this.horse_, 0), this.speedShoes_, speedBoosted, DOCMParam.GetPotentialval(this.horse_, 0));
			HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(this.horse_, 1), this.staminaShoes_, staminaBoosted, DOCMParam.GetPotentialval(this.horse_, 1));
			HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(this.horse_, 2), this.sharpShoes_, agilityBoosted, DOCMParam.GetPotentialval(this.horse_, 2));
			HorseInfoPopup.setPotential(DOCMParam.GetPotentialDigital(this.horse_, 3), this.gutShoes_, powerBoosted, DOCMParam.GetPotentialval(this.horse_, 3));
		}
	}
	
	private void Update() {
		this.mode_.Proc();
	}
	
	/// <summary>
	/// Releases shared assets, any pending task and any open dialog when the scene object goes
	/// away.
	/// </summary>
	private void OnDestroy()
    {
        GameContext.unloadAssets();
        ObjectUtil.destroyTask(ref this.task_);
        ObjectUtil.destroyGameObject(ref this.dialog_);
	}
	
	/// <summary>
	/// Creates the music object once, parented to this scene object; a second call while bgm_ is
	/// set does nothing.
	/// </summary>
	private void playBGM()
    {
		if (null == this.bgm_)
        {
			GameObject obj = Instantiate(this.bgmPrefab_) as GameObject;
			obj.transform.parent = this.transform;
			this.bgm_ = obj.GetComponent<AudioFadeEffect>();
			this.bgm_.play();
		}
	}
	
	/// <summary>
	/// Hands playback to stopOverScene and drops the reference, so a later playBGM creates a new
	/// player.
	/// </summary>
	private void stopBGM()
    {
		if (null != this.bgm_)
        {
			this.bgm_.stopOverScene();
			this.bgm_ = null;
		}
	}
	
	private void reset() {
		this.selectedFacility_ = null;
	}
	
	/// <summary>
	/// Hides every icon and records its current local position as the base for its animation; it
	/// runs in Start, before any icon has moved.
	/// </summary>
	private void resetUpIcons() {
		for (int i = 0; i < this.upIcons_.Length; i++) {
			this.upIcons_[i].gameObject.SetActive(false);
			this.upIcons_[i].setInitPos(this.upIcons_[i].transform.localPosition);
			this.upFoodIcons_[i].gameObject.SetActive(false);
			this.upFoodIcons_[i].setInitPos(this.upFoodIcons_[i].transform.localPosition);
		}
	}
	
	private void disableUpIcons(){
		this.disableFacilityUpIcons();
		this.disableFoodUpIcons();
	}
	
	private void disableFacilityUpIcons()
    {
		for (int i = 0; i < this.upIcons_.Length; i++)
			this.upIcons_[i].gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Also clears the yellow reliance preview that onClickFood shows on the hearts.
	/// </summary>
	private void disableFoodUpIcons()
    {
		for (int i = 0; i < this.upIcons_.Length; i++)
			this.upFoodIcons_[i].gameObject.SetActive(false);
		
        this.confidences_.clearYellow();
	}
	
	/// <summary>
	/// For each of the six abilities the facility raises, shows an up icon and a bar effect,
	/// switching to the Max state when trainAddParam gives zero or less. Abilities with no add, or
	/// a facility type with no add-param entry, get hidden icons.
	/// </summary>
	private void setUpIcons(_NetTask.FacilityData facility) {
		AddParams.AddParamInfo addParamInfo;
        var addParams = this.context_.mAddParams;
        if (addParams.TryGetAddParamInfo((_NetTask.OBJECT_TYPE) facility.mType, out addParamInfo)) {
			// The horse's total is computed once and passed to every trainAddParam call in the
			// loop.
			int total = GameStatic.getHorseParamTotal(horse_);
			for (int i = 0; i < 6; i++) {
				if (0 < addParamInfo.mAddParam[i]) {
					int after = GameStatic.trainAddParam(horse_, total, addParamInfo, i);
					this.upIcons_[i].gameObject.SetActive(true);
					this.upIcons_[i].length_ = 28;
					// カンストを超える場合、カンスト状態の表示になる
					if (after <= 0) {
                        this.upIcons_[i].setState(2);
					} else {
                        this.upIcons_[i].setState(0);
					}
					this.upIcons_[i].reset();
					this.createAbilityUpEffect(i);
				} else {
					this.upIcons_[i].gameObject.SetActive(false);
				}
			}
		} else {
			this.disableFacilityUpIcons();			
		}
	}
	
	/// <summary>
	/// Scales the food icon's travel by the size of the gain: 1 to 4 gives 0.25, 5 to 8 gives 0.5,
	/// 9 to 16 gives 1, and anything larger gives 1.5. A gain of 10 therefore sets length_ to 28 ×
	/// 1 = 28.
	/// </summary>
	private float getUpIconMoveLength(int add) {
        if (add <= 4) return 0.25f;
		if (add <= 8) return 0.50f;
		if (add <= 16) return 1.00f;
		return 1.50f;
	}
	
	/// <summary>
	/// Works like setUpIcons but uses the food's add values, which can be negative. A zero hides
	/// the icon. A positive add on an ability already at 127 or more shows Max. Other positive adds
	/// show Up with a length scaled by getUpIconMoveLength, and a negative add shows Down with the
	/// full length of 28.
	/// </summary>
	private void setUpIconsWithFood(_NetTask.ObjectData food)
    {
		AddParams.AddParamInfo addParamInfo;
        var addParams = this.context_.mAddParams;
        if (addParams.TryGetAddParamInfo((_NetTask.OBJECT_TYPE) food.mObjectType, out addParamInfo))
        {
			for (int i = 0; i < 6; i++)
            {
				int add = addParamInfo.mAddParam[i];
				if (add == 0)
                {
					this.upFoodIcons_[i].gameObject.SetActive(false);
				}
                else
                {
					this.upFoodIcons_[i].gameObject.SetActive(true);
					
					// カンストを超える場合、カンスト状態の表示になる
                    if (0 < add && 127 <= DOCMParam.getHorseAbility(i, this.horse_))
                    {
                        this.upFoodIcons_[i].setState(2);
						this.createAbilityUpEffect(i);
					}
                    else
                    {
						if (0 < add)
                        {
							this.upFoodIcons_[i].length_ = 28 * getUpIconMoveLength(add);
                            this.upFoodIcons_[i].setState(0);
							this.createAbilityUpEffect(i);
						}
                        else if (add < 0)
                        {
							this.upFoodIcons_[i].length_ = 28;
                            this.upFoodIcons_[i].setState(1);
						}
                        else
                        {
							this.upFoodIcons_[i].gameObject.SetActive(false);
							continue;
						}
						
						// Only Up and Down icons restart their animation here; the Max branch
						// skips reset.
						this.upFoodIcons_[i].reset();
					}
					
				}
			}
		} else {
			this.disableFoodUpIcons();			
		}
	}
	
	/// <summary>
	/// Puts a bar effect on the ability bar with the same index, centered and offset by -0.1 on z;
	/// index must be a valid position in abilityBars_, and the effect is not tracked once created.
	/// </summary>
	private void createAbilityUpEffect(int index) {
        GameObject effectObj = Instantiate(this.barEffectPrefab_) as GameObject;
		effectObj.transform.parent = this.trainResultPanel_.abilityBars_[index].transform;
		effectObj.transform.localScale = TrainingSelect.EffectSize;
		Vector3 vec = Vector3.zero;
		vec.z -= 0.1f;
		effectObj.transform.localPosition = vec;
	}
	
	private void setLocalPositionX(Transform trans, float x)
    {
		Vector3 pos = trans.localPosition;
		pos.x = x;
		trans.localPosition = pos;
	}
	
	/// <summary>
	/// Slides the training center and the food list together along x on ease-in-out curves, with
	/// input locked for the whole move. The positions are snapped to the exact end values after the
	/// loop, because the last frame's time rarely lands exactly on time.
	/// </summary>
	private IEnumerator scrollComponents(float start0, float start1, float end0, float end1, float time) {
		UIManager.instance.LockInput();
		
		float t = 0.0f;
		this.setLocalPositionX(this.trainingCenter_.transform, start0);
		this.setLocalPositionX(this.foodScrollList_.transform, start1);
		AnimationCurve curve0 = AnimationCurve.EaseInOut(0.0f, start0, time, end0);
		AnimationCurve curve1 = AnimationCurve.EaseInOut(0.0f, start1, time, end1);
		
		while (t < time) {
			yield return 0;

			t += Time.deltaTime;

			var _d0 = curve0.Evaluate(t);
			setLocalPositionX(this.trainingCenter_.transform, _d0);

			var _d1 = curve1.Evaluate(t);
			setLocalPositionX(this.foodScrollList_.transform, _d1);
		}
		
		this.setLocalPositionX(this.trainingCenter_.transform, end0);
		this.setLocalPositionX(this.foodScrollList_.transform, end1);

		UIManager.instance.UnlockInput();
	}
	
	/// <summary>
	/// Finish callback of the shop and gacha dialogs. It stops running coroutines, recounts tickets
	/// and rebuilds the food list, then returns to whatever state was current, so the count and
	/// list match the inventory as it now stands.
	/// </summary>
	private void closeShopDialog()
    {
		this.StopAllCoroutines();
		this.countTickets();
		this.StartCoroutine(this.recreateFoodScroll(this.mode_.Get()));
	}
	
	/// <summary>
	/// Any non-negative button number closes the dialog; negative numbers leave it open.
	/// </summary>
	private void onClickDialog(GameObject dialog, int buttonNo)
    {
		if (0 <= buttonNo)
        {
			ObjectUtil.destroyGameObject(ref this.dialog_);
		}
	}
	
    /// <summary>
    /// Stops the music so it can fade across the scene change, collects garbage and returns to the
    /// main scene.
    /// </summary>
    private void onClickClose(IUIObject obj)
    {
		this.stopBGM();
		GameContext.GC();
		context_.ChangeScene(GameContext.Scene.Main);
	}
	
	/// <summary>
	/// Records the facility from the button's Data, updates the up icons and cursor, and enables
	/// Next only in SelectFac. SelectFac_Init also calls it directly to restore an earlier choice.
	/// </summary>
	private void onClickFacility(IUIObject obj)
    {
		if (obj.Data == null) return;
		_NetTask.FacilityData facility = obj.Data as _NetTask.FacilityData;
		if (facility == null)
        {
			ObjectUtil.enableButton(false, this.nextButton_);
			return;
		}

		this.selectedFacility_ = facility;
		this.setUpIcons(this.selectedFacility_);
		this.setSelectFacilityCursor();
		
		if (this.mode_.Get() == State.SelectFac)
        {
			ObjectUtil.enableButton(true, this.nextButton_);
		}
	}
	
	/// <summary>
	/// Records the food, previews its effect and moves the cursor onto the clicked row. It shows
	/// the reliance gain text and yellow hearts from the object table; a food type missing from the
	/// table shows a gain of zero and turns the preview off.
	/// </summary>
	private void onClickFood(IUIObject obj)
    {
		if (obj.Data == null) return;
		_NetTask.ObjectData food = obj.Data as _NetTask.ObjectData;
		if (food == null)
        {
			ObjectUtil.enableButton(false, this.nextButton_);
            this.reliance_.Text = string.Empty;
            this.confidences_.disableFeedAdd();
			return;
		}

		this.selectedFood_ = food;
		this.setUpIconsWithFood(this.selectedFood_);
		if (this.mode_.Get() == State.SelectFood)
        {
			ObjectUtil.enableButton(true, this.nextButton_);
		}
		
		// The button sits inside a list item, so its parent holds the UIListItemContainer the
		// cursor attaches to.
		UIListItemContainer contaniner = obj.transform.parent.GetComponent<UIListItemContainer>();
		this.setSelectFoodCursor(contaniner);

		ObjectParam.ObjectInfo info;
        var objParam = this.context_.mObjectParam;
        if (objParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE) food.mObjectType, out info))
        {
            this.reliance_.Text = ObjectUtil.getItemRelianceAdd(info.mRelianceValue);

			// The yellow preview uses a per-horse value from GameContext for this food type, not
			// the table's mRelianceValue.
			int foodCountBonus = context_.GetFoodRelianceValue(info.mObjectType, horse_.mUniqueID);
            this.confidences_.setYellow((uint) foodCountBonus);
		}
        else
        {
            this.reliance_.Text = ObjectUtil.getItemRelianceAdd(0);
            this.confidences_.disableFeedAdd();
		}
	}
	
	/// <summary>
	/// Parents the cursor to the selected facility's button at its center with z -0.4, or hides it
	/// when nothing is selected.
	/// </summary>
	private void setSelectFacilityCursor()
    {
		if (this.selectedFacility_ == null)
        {
			this.trainCursor_.SetActive(false);
			return;
		}
		
		int index = objectTypeToIndex((_NetTask.OBJECT_TYPE) this.selectedFacility_.mType);
		this.trainCursor_.transform.parent = this.facilityButtons_[index].transform;
		Vector3 vec = Vector3.zero;
		vec.z = -0.4f;
		this.trainCursor_.transform.localPosition = vec;
		this.trainCursor_.SetActive(true);
	}
	
	/// <summary>
	/// Detaches the cursor from its list item and reparents it to the scene root;
	/// recreateFoodScroll calls this before clearing the list so the cursor is not left inside a
	/// cleared row. An inactive container is switched on just for the RemoveChild call and then
	/// switched off again.
	/// </summary>
	private void removeFoodCursorFromScroll()
    {
		if (null != this.foodCursor_.transform.parent)
        {
			GameObject p = this.foodCursor_.transform.parent.gameObject;
			bool wasActive = p.activeSelf;
			if (!wasActive) p.SetActive(true);
			UIListItemContainer container = p.GetComponent<UIListItemContainer>();
			if (null != container) container.RemoveChild(this.foodCursor_);
			this.foodCursor_.transform.parent = this.transform;
			if (!wasActive) p.SetActive(false);
		}
	}
	
	/// <summary>
	/// A null container hides the cursor. Otherwise the cursor moves from any old row into this
	/// one, is registered with AddChild, centered at z -0.4 and clipped to the list's visible rect.
	/// </summary>
	private void setSelectFoodCursor(UIListItemContainer container)
    {
		if (null == container)
        {
			this.foodCursor_.SetActive(false);
			return;
		}

		this.removeFoodCursorFromScroll();	

		this.foodCursor_.SetActive(true);
		this.foodCursor_.transform.parent = container.transform;
		container.AddChild(this.foodCursor_);
		
		Vector3 vec = Vector3.zero;
		vec.z = -0.4f;
		this.foodCursor_.transform.localPosition = vec;
		this.foodCursor_.GetComponent<UIAutoSprite>().ClippingRect = this.foodScrollList_.ClientClippingRect;
	}
	
	/// <summary>
	/// Spawns the power-up animation at z -15 and passes it the level sprite's object. When done,
	/// the HorseTotal component calls onFinishDelegate with its object.
	/// </summary>
	private void startHorseTotalUp(float prev, float next, float prevHorsePower, _NetTask.HorseData horse, HorseTotal.OnFinishDelegate onFinishDelegate)
    {
        GameObject orgPower = Instantiate(this.horseTotalPrefab_) as GameObject;
        orgPower.transform.localPosition = new Vector3(0, 0, -15);
		GameObject _levelObj = level_.gameObject;
        orgPower.GetComponent<HorseTotal>().start(prev, next, prevHorsePower, _levelObj, horse, onFinishDelegate);
	}
	
	/// <summary>
	/// Clamps the toggle's state number into 0 to 2, so a state of 5 becomes 2.
	/// </summary>
	private GameStatic.SortFoodType intToSortFoodType(int type)
    {
		return (GameStatic.SortFoodType) Mathf.Clamp(type, 0, 2);
	}

	/// <summary>
	/// Sorts foods_ in place in the chosen order, empties the list without destroying the rows and
	/// re-adds them in the new order. If the selected food is still present, the list scrolls to it
	/// at once.
	/// </summary>
	private void onClickSort(IUIObject obj)
    {
		this.sortType_ = intToSortFoodType(this.buttonSort_.StateNum);
        this.sort(this.numFoods_, this.foods_);

		this.foodScrollList_.ClearList(false);
		
		UIScrollList scroll = this.foodScrollList_;
		CustomSlider slider = scroll.gameObject.GetComponent<CustomSlider>();
		
		int index = -1;
		for (int i = 0; i < this.numFoods_; i++)
        {
			var entry = this.foods_[i];
            scroll.AddItem(entry.gameObject);
            if (this.selectedFood_ != null && this.selectedFood_.mObjectType == (ushort)entry.info_.mObjectType)
            {
				index = i;
			}
		}
		
		slider.setSliderSize();
		
		if (0 <= index)
        {
			scroll.ScrollToItem(index, 0f);
		}
	}
	
	/// <summary>
	/// In SelectFac it moves to InitFood once a facility is chosen. In SelectFood with a food
	/// chosen, it shows a warning naming the ticket item when no tickets are left; otherwise it
	/// opens the confirmation dialog unless one is already open. That dialog's confirm button leads
	/// to Send.
	/// </summary>
	private void onClickNext(IUIObject obj)
    {
		if (this.mode_.Get() == State.SelectFac)
        {
			if (this.selectedFacility_ == null)
            {
				return;
			}
            this.mode_.Set(State.InitFood);
		}
        else if(this.mode_.Get() == State.SelectFood)
        {
			if (this.selectedFood_ == null)
            {
				return;
			}
			if (this.numTickets_ < 1)
            {
				// The warning replaces any open dialog; if the ticket item has no table entry, no
				// dialog is shown.
				ObjectUtil.destroyGameObject(ref this.dialog_);
				ObjectParam.ObjectInfo info;
                var objParam = this.context_.mObjectParam;
                if (!objParam.TryGetObjectInfo(_NetTask.OBJECT_TYPE.SPTRAINING_TICKET, out info))
                {
					return;
				}
                var dialogDB = this.context_.mCommonDialogDB;
                dialogDB.setString(CommonDialog.ParamID.ItemName, info.mName);
                this.dialog_ = dialogDB.createDialog(CommonDialog.ID.WarnSpeedTickets, this.onClickCheckTickets, true, -22f);
				this.dialog_.transform.FindChild("Button0").GetComponent<UIButton>().soundOnClick = context_.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
			}
            else
            {
				if (null == this.dialog_)
                {
					this.dialog_ = Object.Instantiate(this.speedTrainDialog_) as GameObject;
                    UIButton yesButton = this.dialog_.transform.FindChild("ButtonCP").GetComponent<UIButton>();
                    yesButton.soundOnClick = context_.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
                    yesButton.SetValueChangedDelegate(this.onClickConfirm);

                    UIButton noButton = this.dialog_.transform.FindChild("Close").GetComponent<UIButton>();
                    noButton.soundOnClick = context_.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.cancel);
                    noButton.SetValueChangedDelegate(this.onClickConfirmClose);
				}
			}
		}
	}
	
	/// <summary>
	/// Closes the ticket warning on any button. Button 1 then opens the shop, which only works
	/// because dialog_ was just cleared.
	/// </summary>
	private void onClickCheckTickets(GameObject dialog, int buttonNo)
    {
		if (0 <= buttonNo)
        {
			ObjectUtil.destroyGameObject(ref this.dialog_);
			if (buttonNo == 1)
            {
				this.onClickShop(null);
			}
		}
	}
	
	/// <summary>
	/// Only SelectFood reacts, going back through InitFac.
	/// </summary>
	private void onClickReturn(IUIObject obj)
    {
		if (this.mode_.Get() == State.SelectFac)
        {
		}
        else if (this.mode_.Get() == State.SelectFood)
        {
			this.mode_.Set(State.InitFac);
		}
	}
	
	/// <summary>
	/// Adds a status display to the given dialog at the shop scene's status position.
	/// </summary>
	private void createStatus(Transform parent)
    {
		GameObject go = Instantiate(this.statusPrefab_) as GameObject;
		go.transform.parent = parent;
		go.transform.localPosition = Scene_Shop.StatusPosition;
	}
	
    /// <summary>
    /// Does nothing while another dialog holds dialog_; the shop reports back through
    /// closeShopDialog.
    /// </summary>
    private void onClickShop(IUIObject obj)
    {
		if (null != this.dialog_) return;
		this.dialog_ = Object.Instantiate(this.shopPrefab_) as GameObject;
		this.dialog_.transform.localPosition = ShopPos;
		this.dialog_.GetComponent<SpeedTrainShop>().setOnFinishDelegate(this.closeShopDialog);
		this.createStatus(this.dialog_.transform);
	}
	
    private void onClickGatcha(IUIObject obj)
    {
		if (null != this.dialog_) return;
		this.dialog_ = Object.Instantiate(this.gatchaPrefab_) as GameObject;
		this.dialog_.transform.localPosition = ShopPos;
		this.dialog_.GetComponent<FeedGatchaDialog>().setOnFinishDelegate(this.closeShopDialog);
		this.createStatus(this.dialog_.transform);
	}
	
    private void onClickHelp(IUIObject obj)
    {
        WebView.openWebView(GameContext.createSpeedTrainHelpURL(), false, false);
	}
	
	/// <summary>
	/// The tap button shown in ResultPreRace refreshes the panel from the horse and starts the trip
	/// wait.
	/// </summary>
	private void onClickTap(IUIObject obj)
    {
		this.trainResultPanel_.set(this.horse_);
		this.mode_.Set(State.ResultWait);
	}
	
	/// <summary>
	/// Disables the action buttons and builds the food list; the coroutine ends by setting
	/// SelectFac, and Load_Term re-enables shop and gacha on the way out.
	/// </summary>
	private void Load_Init() {
		ObjectUtil.enableButton(false, this.nextButton_);
		ObjectUtil.enableButton(false, this.returnButton_);
        ObjectUtil.enableButton(false, this.shopButton_);
        ObjectUtil.enableButton(false, this.gatchaButton_);
		
		this.StartCoroutine(this.recreateFoodScroll(Scene_SpeedTrain.State.SelectFac));
	}
	
	private void Load_Term() {
        ObjectUtil.enableButton(true, this.shopButton_);
        ObjectUtil.enableButton(true, this.gatchaButton_);
	}
	
	/// <summary>
	/// Less-than comparer on object type id.
	/// </summary>
	private static bool CompIDAscend(SpeedTrainEntry v0, SpeedTrainEntry v1) {
        return ((int) v0.info_.mObjectType) < ((int) v1.info_.mObjectType);
	}
	
	/// <summary>
	/// Orders by rarity from low to high. Within a rarity the higher reliance value comes first,
	/// and on a reliance tie the higher object type comes first. With rarity 2 for both and
	/// reliance 5 against 3, the entry with 5 sorts first.
	/// </summary>
	private static bool CompRarityAscend(SpeedTrainEntry v0, SpeedTrainEntry v1) {
        if (v0.info_.mRarity == v1.info_.mRarity) {
            return (v0.info_.mRelianceValue == v1.info_.mRelianceValue) ? (v1.info_.mObjectType < v0.info_.mObjectType) : (v1.info_.mRelianceValue < v0.info_.mRelianceValue);
		}
        return (v0.info_.mRarity < v1.info_.mRarity);
	}
	
	/// <summary>
	/// Uses the same tie-breaks as CompRarityAscend, but orders rarity from high to low.
	/// </summary>
	private static bool CompRarityDescend(SpeedTrainEntry v0, SpeedTrainEntry v1) {
        if (v0.info_.mRarity == v1.info_.mRarity) {
            return (v0.info_.mRelianceValue == v1.info_.mRelianceValue) ? (v1.info_.mObjectType < v0.info_.mObjectType) : (v1.info_.mRelianceValue < v0.info_.mRelianceValue);
		}
        return (v1.info_.mRarity < v0.info_.mRarity);
	}
	
	/// <summary>
	/// Comparer delegates are created once for the class and shared by every sort call.
	/// </summary>
	private static Sort.CmpFunc<SpeedTrainEntry> idAscendCmp = (Sort.CmpFunc<SpeedTrainEntry>) CompIDAscend;
	private static Sort.CmpFunc<SpeedTrainEntry> rarityAscendCmp = (Sort.CmpFunc<SpeedTrainEntry>) CompRarityAscend;
	private static Sort.CmpFunc<SpeedTrainEntry> rarityDescendCmp = (Sort.CmpFunc<SpeedTrainEntry>) CompRarityDescend;
	
	/// <summary>
	/// Picks the comparer from sortType_, falling back to id order, and sorts the first num entries
	/// in place.
	/// </summary>
	private void sort(int num, SpeedTrainEntry[] foods) {
		Sort.CmpFunc<SpeedTrainEntry> func;
		switch (this.sortType_) {
		case GameStatic.SortFoodType.RarityDescend: func = Scene_SpeedTrain.rarityDescendCmp; break;
		case GameStatic.SortFoodType.RarityAscend: func = Scene_SpeedTrain.rarityAscendCmp; break;
		default: func = Scene_SpeedTrain.idAscendCmp; break;
		}
		Sort.introsort(foods, num, func);
	}
	
	/// <summary>
	/// Counts inventory entries that are non-null, have a non-zero type and count, are found in the
	/// object table and belong to the training food category. recreateFoodScroll applies the same
	/// test, so the array it sizes from this count is filled exactly.
	/// </summary>
	private int countFood() {
		int numFoods = 0;
		
		_NetTask.ObjectData[] inventories = context_.mUserData.mInventories;
		ObjectParam objParam = context_.mObjectParam;
		ObjectParam.ObjectInfo info;
		
	    foreach (_NetTask.ObjectData data in inventories)
        {
			if (data == null || data.mObjectType == 0 || data.mNum == 0) continue;
            if (!objParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE) data.mObjectType, out info)) continue;
            if (info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD) {
				numFoods++;
			}
		}
		
		return numFoods;
	}
	
	/// <summary>
	/// Rebuilds the food list with input locked. It detaches the cursor, clears the old rows and
	/// sizes foods_ from countFood. It then creates one inactive row per food, yielding every 20
	/// rows to spread the work over frames, and finally sorts, adds the rows and resizes the
	/// slider. After unlocking, it reruns SelectFood_Init when already in SelectFood, so the
	/// selection is restored on the new rows, and then sets nextState.
	/// </summary>
	private IEnumerator recreateFoodScroll(State nextState)
    {
        UIManager.instance.LockInput();

		this.removeFoodCursorFromScroll();
		this.foodCursor_.SetActive(false);	
		
		UIScrollList scroll = this.foodScrollList_;
		scroll.ClearList(true);
		// Reset here because numFoods_ is read by onClickSort and SelectFood_Init while the
		// rebuild is still yielding.
		this.numFoods_ = 0;
		
		_NetTask.ObjectData[] inventories = context_.mUserData.mInventories;
		ObjectParam objParam = context_.mObjectParam;
		numFoods_ = countFood();
		
		yield return 0;
		
		AudioDB audioDB = context_.mAudioDB;
		AudioSource ok = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		
		this.foods_ = new SpeedTrainEntry[numFoods_];
		int count = 0;
		
		this.numFoods_ = 0;
        foreach (_NetTask.ObjectData data in inventories)
        {
		    if (data == null || data.mObjectType == 0 || data.mNum == 0) continue;
            ObjectParam.ObjectInfo info;
            if (!objParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)data.mObjectType, out info)) continue;
            if (info.mObjectCategory == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD)
            {
				GameObject obj = Object.Instantiate(this.speedTrainEntryPrefab_) as GameObject;
                this.foods_[this.numFoods_] = obj.GetComponent<SpeedTrainEntry>();
				this.foods_[this.numFoods_].set(data, ok, info, this.onClickFood);

				obj.SetActive(false);
                this.numFoods_++;
				
				// The counter is pre-incremented, so the 20th, 40th and later rows each trigger a
				// one-frame pause.
				if (20 <= ++count) {
					count = 0;
					yield return 0;
				}
		    }
		}
		
		yield return 0;
		
		this.sort(this.numFoods_, this.foods_);
        foreach (SpeedTrainEntry entry in this.foods_)
        {
            scroll.AddItem(entry.gameObject);
		}
		
        CustomSlider slider = scroll.gameObject.GetComponent<CustomSlider>();
		slider.setSliderSize();
		
		yield return 0;
		
		UIManager.instance.UnlockInput();

		if (this.mode_.Get() == State.SelectFood)
        {
			this.SelectFood_Init();
		}
		
		this.mode_.Set(nextState);
	}
	
	/// <summary>
	/// Clears every input lock before stopping coroutines, because a slide or rebuild stopped
	/// midway cannot reach its own UnlockInput. It then slides back to the facilities, hides the
	/// food previews and goes through Check.
	/// </summary>
	private void InitFac_Init() {
		this.unlockInput();
		this.StopAllCoroutines();
        this.StartCoroutine(this.scrollComponents(TrainCenterLeftPos, FoodScrollLeftPos, TrainCenterRightPos, FoodScrollRightPos, MoveTime));
		this.disableFoodUpIcons();
		ObjectUtil.enableButton(false, this.returnButton_);
		
		this.trainCursor_.SetActive(false);
		
		this.mode_.Set(State.Check);
	}
	
	/// <summary>
	/// Reached from recreateFoodScroll after a result; ResultEnd_Init has already moved the panels,
	/// so this only resets the Return button and cursor before Check.
	/// </summary>
	private void ResultToFac_Init() {
		ObjectUtil.enableButton(false, this.returnButton_);
		this.trainCursor_.SetActive(false);
		this.mode_.Set(State.Check);
	}
	
	/// <summary>
	/// A horse with mRaceCount of 29 or less goes on to facility selection. At 30 or more, a
	/// warning dialog with a texture loaded from Resources is shown instead, and any button on it
	/// leaves the scene.
	/// </summary>
	private void Check_Init() {
		if (this.horse_.mRaceCount <= 29) {
			this.mode_.Set(State.SelectFac);
		}
        else
        {
			ObjectUtil.destroyGameObject(ref this.dialog_);
            var dialogDB = this.context_.mCommonDialogDB;
            Texture2D texture = AssetBundleManager.ResourcesLoad("umao_012") as Texture2D;
            if (texture)
            {
                dialogDB.setTexture(texture, new UnityEngine.Rect(0, 0, 1f, 1f), texture.width, texture.height, null);
            }
            this.dialog_ = dialogDB.createDialog(CommonDialog.ID.WarnGrowLimitCount, this.onClickCheck, true, -22f);
		}
	}
	
	private void onClickCheck(GameObject dialog_, int buttonNo) {
		if (0 <= buttonNo) {
			ObjectUtil.destroyGameObject(ref this.dialog_);
			this.onClickClose(null);
		}
	}
	
	/// <summary>
	/// Re-applies a facility chosen earlier by simulating a click on its button, which also enables
	/// Next.
	/// </summary>
	private void SelectFac_Init()
    {
		this.facilityPerfect_.SetActive(true);
		
        if (this.selectedFacility_ != null)
        {
            int index = Scene_SpeedTrain.objectTypeToIndex((_NetTask.OBJECT_TYPE)this.selectedFacility_.mType);
			if (0 <= index)
            {
				this.onClickFacility(this.facilityButtons_[index]);
			}
		}
	}
	
	/// <summary>
	/// Clears stale locks and coroutines, slides to the food list and enables Return. Next stays
	/// disabled until SelectFood_Init or a food click enables it.
	/// </summary>
	private void InitFood_Init()
    {
		this.unlockInput();
		this.StopAllCoroutines();
        this.StartCoroutine(this.scrollComponents(TrainCenterRightPos, FoodScrollRightPos, TrainCenterLeftPos, FoodScrollLeftPos, MoveTime));

		ObjectUtil.enableButton(true, this.returnButton_);
		ObjectUtil.enableButton(false, this.nextButton_);
		this.foodCursor_.SetActive(false);
		
		this.mode_.Set(Scene_SpeedTrain.State.SelectFood);
	}
	
	/// <summary>
	/// Shows the reliance area and sort button, and opens the food-ran-out dialog once if the last
	/// send used up the selected food. It then reselects a previously chosen food by clicking its
	/// row.
	/// </summary>
	private void SelectFood_Init()
    {
		this.facilityPerfect_.SetActive(false);
		this.relianceObject_.SetActive(true);
        this.reliance_.Text = string.Empty;
	    this.buttonSort_.gameObject.SetActive(true);
		
		if (this.hasSelectedFoodZero_)
        {
			this.hasSelectedFoodZero_ = false;
			var dialogDB = this.context_.mCommonDialogDB;
            this.dialog_ = dialogDB.createDialog(CommonDialog.ID.SelectedFoodZero, this.onClickDialog, true, -22f);
		}
		
		if (this.selectedFood_ != null)
        {
			for (int i = 0; i < this.numFoods_; i++)
            {
				if ((ushort)this.foods_[i].info_.mObjectType == this.selectedFood_.mObjectType)
                {
					ObjectUtil.enableButton(true, this.nextButton_);

					// Rows are created inactive; the row is switched on for the simulated click so
					// the button and container lookups succeed, then restored to its former state.
					bool active = this.foods_[i].gameObject.activeSelf;
					this.foods_[i].gameObject.SetActive(true);
					this.onClickFood(this.foods_[i].GetComponentInChildren<UIButton>());
					this.foods_[i].gameObject.SetActive(active);
					
					// Scrolls to the row instantly and clears the clipping on the cursor that
					// setSelectFoodCursor applied.
					this.foodScrollList_.ScrollToItem(i, 0.0f);
					UIAutoSprite autoSprite = this.foodCursor_.GetComponent<UIAutoSprite>();
					if (null != autoSprite)
                    {
						autoSprite.Unclip();
					}
					
					break;
				}
			}
		}
	}
	
	private void SelectFood_Term()
    {
        this.buttonSort_.gameObject.SetActive(false);
	}
	
	private void onClickConfirm(IUIObject obj)
    {
		ObjectUtil.destroyGameObject(ref this.dialog_);
		this.mode_.Set(Scene_SpeedTrain.State.Send);
	}
	
	private void onClickConfirmClose(IUIObject obj)
    {
		ObjectUtil.destroyGameObject(ref this.dialog_);
	}
	
	/// <summary>
	/// Hides the selection UI, disables every button and slides both panels off to the left. It
	/// then builds the growth request with the horse, facility, feed and one ticket as the consumed
	/// object, and starts the task with input locked until Send_Term.
	/// </summary>
	private void Send_Init()
    {
		this.facilityPerfect_.SetActive(false);
        this.relianceObject_.SetActive(false);

        ObjectUtil.enableButton(false, this.nextButton_);
		ObjectUtil.enableButton(false, this.returnButton_);
        ObjectUtil.enableButton(false, this.shopButton_);
        ObjectUtil.enableButton(false, this.gatchaButton_);
        ObjectUtil.enableButton(false, this.closeButton_);
        ObjectUtil.enableButton(false, this.helpButton_);
		this.disableUpIcons();
			
        // Stale locks are cleared before coroutines are stopped, for the same reason as in
        // InitFac_Init.
        this.unlockInput();
		this.StopAllCoroutines();
		this.StartCoroutine(this.scrollComponents(TrainCenterLeftPos,
                                                  FoodScrollLeftPos,
                                                  -2000.0f,
                                                  TrainCenterLeftPos,
                                                  MoveTime));

		_NetTask.HastenGrowthReqPacket p = new _NetTask.HastenGrowthReqPacket();
		p.mUserID = context_.mUserData.mUserID;
		p.mHorseID = this.horse_.mUniqueID;
		p.mFacilityID = this.selectedFacility_.mFacID;
		p.mFeedID = this.selectedFood_.mObjectType;

		// Slot 0 of mNeedObj carries the cost of one ticket.
		p.mNeedObj[0].mObjectType = (ushort)_NetTask.OBJECT_TYPE.SPTRAINING_TICKET;
		p.mNeedObj[0].mNum = 1;

		this.task_ = new _NetTask.TaskBase(p);
		UIManager.instance.LockInput();
	}
	
	/// <summary>
	/// Polls the task every frame until it reaches FINISH. On OK it stores the reply, snapshots the
	/// horse into prevHorse_ and applies the reply to the user data through DataSyncHelper. On any
	/// other reply code it returns to SelectFood and re-enables the selection buttons.
	/// </summary>
	private void Send_Proc() {
		this.task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = this.task_.GetStat();
		if (stat != _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
		} else {
			_NetTask.HastenGrowthRepPacket packet = this.task_.GetResult() as _NetTask.HastenGrowthRepPacket;
			if (packet.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
				this.result_ = packet;
				
				_NetTask.HastenGrowthReqPacket req = this.task_.GetRequest() as _NetTask.HastenGrowthReqPacket;
				
				// The snapshot is taken before the update below, so the pre-training values
				// survive for the result display.
				this.prevHorse_.FromArray(this.horse_.ToArray());
				
				// mNum is the count before this send, so a value of 1 means the last unit was just
				// used and the selection is dropped.
				if (this.selectedFood_.mNum <= 1) {
					this.selectedFood_ = null;
					this.hasSelectedFoodZero_ = true;
				} else {
					this.hasSelectedFoodZero_ = false;
				}
				
				_NetTask.DataSyncHelper updater = new _NetTask.DataSyncHelper(context_.mUserData);
				updater.Update(req, packet);

				this.mode_.Set(Scene_SpeedTrain.State.ResultParam);
				
			} else {
				this.StartCoroutine(this.scrollComponents(-2000.0f, TrainCenterLeftPos, TrainCenterLeftPos, FoodScrollLeftPos, MoveTime));
				this.mode_.Set(Scene_SpeedTrain.State.SelectFood);
				ObjectUtil.enableButton(true, this.helpButton_);
				ObjectUtil.enableButton(true, this.nextButton_);
				ObjectUtil.enableButton(true, this.returnButton_);
                ObjectUtil.enableButton(true, this.shopButton_);
                ObjectUtil.enableButton(true, this.gatchaButton_);
				ObjectUtil.enableButton(true, this.closeButton_);
			}
		}
	}
	
	/// <summary>
	/// Ends the input lock taken in Send_Init and releases the task, on both success and failure.
	/// </summary>
	private void Send_Term() {
        UIManager.instance.UnlockInput();
        ObjectUtil.destroyTask(ref this.task_);
	}
	
	/// <summary>
	/// Builds each gain as new value minus old value; for example, a start stat going from 40 to 43
	/// gives 3. It passes the new running style to the panel, starts the panel and sends the
	/// reliance hearts toward the fed value.
	/// </summary>
	private void ResultParam_Init() {
		TrainingResult.Result res = new TrainingResult.Result();
		res.prevStart_ = this.prevHorse_.mStart;
		res.prevCorner_ = this.prevHorse_.mCorner;
		res.prevBox_ = this.prevHorse_.mBox;
		res.prevCompe_ = this.prevHorse_.mCompe;
		res.prevTenac_ = this.prevHorse_.mTenac;
		res.prevAgility_ = this.prevHorse_.mAgility;
		res.prevLegType_ = this.prevHorse_.mLegType;
		res.start_ = this.result_.mFeedHorseData.mStart - res.prevStart_;
		res.corner_ = this.result_.mFeedHorseData.mCorner - res.prevCorner_;
		res.box_ = this.result_.mFeedHorseData.mBox - res.prevBox_;
		res.compe_ = this.result_.mFeedHorseData.mCompe - res.prevCompe_;
		res.tenac_ = this.result_.mFeedHorseData.mTenac - res.prevTenac_;
		res.agility_ = this.result_.mFeedHorseData.mAgility - res.prevAgility_;
		res.legType_ = this.result_.mFeedHorseData.mLegType;

		this.trainResultPanel_.set(ref res);
		this.trainResultPanel_.start();

		// パネルの演出とシンクロさせる場合
		this.confidences_.setTgtParam(this.result_.mFeedHorseData.mReliance);
    }
	
	/// <summary>
	/// Once the panel finishes, an unchanged running style goes straight to ResultPreRace. A
	/// changed one opens the LegType dialog with the old horse data; the dialog_ check keeps it
	/// from being created twice, and the screen waits in ResultDialog until a button moves it to
	/// ResultLegType.
	/// </summary>
	private void ResultParam_Proc() {
		if (this.trainResultPanel_.isFinish() == true) {
			if (this.prevHorse_.mLegType == this.result_.mFeedHorseData.mLegType) {
				this.mode_.Set(State.ResultPreRace);
			} else {
                if (null == this.dialog_)
                {
                    var dialogDB = this.context_.mCommonDialogDB;
                    dialogDB.setParam(this.prevHorse_);
                    this.dialog_ = dialogDB.createDialog(CommonDialog.ID.LegType, this.onClickLegTypeChange, true, -22f);
					this.mode_.Set(State.ResultDialog);
				}
			}
		}
	}
	
	private void ResultParam_Term() {
	}
	
	private void onClickLegTypeChange(GameObject dialog, int buttonNo) {
		if (0 <= buttonNo) {
			ObjectUtil.destroyGameObject(ref this.dialog_);
			this.mode_.Set(State.ResultLegType);
		}
	}
	
	private void ResultLegType_Init() {
		this.trainResultPanel_.startLegType();
	}
	
	private void ResultLegType_Proc() {
		this.trainResultPanel_.updateLegType();
		if (this.trainResultPanel_.isLegTypeFinish() == true) {
			this.mode_.Set(State.ResultPreRace);
		}
	}
	
	private void ResultPreRace_Init() {
		this.tapButton_.gameObject.SetActive(true);
	}
	
    /// <summary>
    /// Builds a message-only common dialog with its collision mask hidden, raised to y 80.
    /// </summary>
    private static GameObject createSmallDialog(string msg)
    {
        GameObject dialog = CommonDialog.createInstance(null, msg, -22f);

        dialog.GetComponent<CommonDialog>().collisionMask_.GetComponent<Renderer>().enabled = false;
        Vector3 pos = dialog.transform.localPosition;
		pos.y = 80;
		dialog.transform.localPosition = pos;

		return dialog;
	}
	
	/// <summary>
	/// Locks input for the whole trip sequence, which ResultRace_Proc unlocks, and replaces any
	/// dialog with the departure message.
	/// </summary>
	private void ResultWait_Init()
    {
		this.tapButton_.gameObject.SetActive(false);
		
        UIManager.instance.LockInput();

        this.count_ = 0f;
        ObjectUtil.destroyGameObject(ref this.dialog_);
        this.dialog_ = createSmallDialog("レースに出発します！");
	}
	
	/// <summary>
	/// After 1.3 seconds it swaps the message for the trip animation at the same position and plays
	/// a sound; the animation stays in dialog_ until ResultRace ends.
	/// </summary>
	private void ResultWait_Proc() {
		this.count_ += Time.deltaTime;
		if (1.3f <= this.count_)
        {
			if (null != this.busPrefab_)
            {
				GameObject go = Object.Instantiate(this.busPrefab_) as GameObject;
				go.transform.localPosition = this.dialog_.transform.localPosition;
				AudioSource source = context_.mAudioDB.get(AudioDB.Category.Train, 0);
                ObjectUtil.PlayOneShot(source);

                ObjectUtil.destroyGameObject(ref this.dialog_);
				this.dialog_ = go;
			}
            else
            {
                ObjectUtil.destroyGameObject(ref this.dialog_);
            }
			this.mode_.Set(State.ResultWaitRace);
		}
	}
	
	private void ResultWaitRace_Init()
    {
		this.count_ = 0;
	}
	
	/// <summary>
	/// Waits 1.5 seconds while the trip animation plays.
	/// </summary>
	private void ResultWaitRace_Proc() {
		this.count_ += Time.deltaTime;
		if (1.5f <= this.count_) {
			this.mode_.Set(State.ResultRace);
		}
	}
	
	/// <summary>
	/// Sends the hearts toward the post-race reliance and reverses the trip animation if dialog_
	/// holds one.
	/// </summary>
	private void ResultRace_Init() {
		this.confidences_.setTgtParam(this.result_.mRaceHorseData.mReliance);
		if (null != this.dialog_) {
			GotoRaceScript gotoRace = this.dialog_.GetComponent<GotoRaceScript>();
			if (null != gotoRace) {
				gotoRace.setReverse();
                AudioSource source = context_.mAudioDB.get(AudioDB.Category.Train, 0);
                ObjectUtil.PlayOneShot(source);
			}
		}
		
		this.count_ = 0;
	}
	
	/// <summary>
	/// After 2 seconds it removes the animation, ends the input lock and moves on to ResultPower.
	/// </summary>
	private void ResultRace_Proc() {
		this.count_ += Time.deltaTime;
		if (2.0f <= this.count_) {
            ObjectUtil.destroyGameObject(ref this.dialog_);
            UIManager.instance.UnlockInput();
			this.mode_.Set(State.ResultPower);
		}
	}

    /// <summary>
    /// Compares the power values from the two horse snapshots. The power-up animation plays only
    /// when the race count is under 28 and the difference is at least 6; otherwise, or once the
    /// animation finishes, checkRaceGrade picks the next state.
    /// </summary>
    private void ResultPower_Init()
    {
        float prevHorsePower = DOCMParam.GetHorsePower(result_.mRaceHorseData);
        float horsePower = DOCMParam.GetHorsePower(result_.mFeedHorseData);
        float diff = prevHorsePower - horsePower;
        if (result_.mRaceHorseData.mRaceCount < 28 && 6 <= diff)
        {
            float prevHorsePower01 = DOCMParam.GetHorsePower01((uint)horsePower);
            float horsePower01 = DOCMParam.GetHorsePower01((uint)prevHorsePower);
            startHorseTotalUp(prevHorsePower01, horsePower01, horsePower, result_.mRaceHorseData, onFinishHorseTotal);
        }
        else
        {
            checkRaceGrade();
        }
    }
    /// <summary>
    /// Destroys the finished animation object and continues the result flow.
    /// </summary>
    private void onFinishHorseTotal(GameObject bar)
    {
        Object.Destroy(bar);
        checkRaceGrade();
    }

    /// <summary>
    /// A grade that differs between the two snapshots leads to ResultRaceGrade; otherwise the flow
    /// goes straight to ResultEnd.
    /// </summary>
    private void checkRaceGrade()
    {
		if (result_.mFeedHorseData.mRaceGrade != result_.mRaceHorseData.mRaceGrade) {
			this.mode_.Set(State.ResultRaceGrade);
		} else {
			this.mode_.Set(State.ResultEnd);
		}
	}
	
	/// <summary>
	/// Builds the message from the new grade, using fixed text for OP and the grade's name
	/// otherwise, and shows it with input locked.
	/// </summary>
	private void ResultRaceGrade_Init() {
		UIManager.instance.LockInput();
		this.count_ = 0.0f;
        System.Text.StringBuilder msg = GameStatic.getTempStrBuilder();
		if (result_.mRaceHorseData.mRaceGrade == (byte) DOCMParam.GRADE.RACE_GRADE_OPEN) {
            msg.AppendFormat("平場戦に\n出走可能になりました！");
		} else {
			string gradeStr = DOCMStringUtil.getGradeTypeStr((DOCMParam.GRADE) result_.mRaceHorseData.mRaceGrade, false);
			msg.AppendFormat("{0}に\n出走可能になりました！", gradeStr);
		}
		
        ObjectUtil.destroyGameObject(ref this.dialog_);
        this.dialog_ = createSmallDialog(msg.ToString());
	}
	
	/// <summary>
	/// After 1.8 seconds it unlocks input, closes the message and ends the result.
	/// </summary>
	private void ResultRaceGrade_Proc() {
		this.count_ += Time.deltaTime;
		if (1.8f <= this.count_) {
            UIManager.instance.UnlockInput();
            ObjectUtil.destroyGameObject(ref this.dialog_);
			this.mode_.Set(State.ResultEnd);
		}
	}

	/// <summary>
	/// Redraws power, stats and tickets, then starts two coroutines together: the list rebuild,
	/// which ends in ResultToFac, and a 0.2-second slide that brings the training center from 1000
	/// back to 0 and moves the food list from 0 to -1000.
	/// </summary>
	private void ResultEnd_Init() {
        StatusStringSetter.setHorsePower(this.horsePower_, this.level_, this.horse_, this.transform, new Vector3(-289f, -35.0f, -1f), new Vector3(1f, 1f, 1f));
		this.setHorseParam();
		this.countTickets();
		
        this.unlockInput();
		this.StopAllCoroutines();
        this.StartCoroutine(this.recreateFoodScroll(Scene_SpeedTrain.State.ResultToFac));
        this.StartCoroutine(this.scrollComponents(FoodScrollRightPos, 0f, 0f, TrainCenterLeftPos, 0.2f));

		ObjectUtil.enableButton(true, this.closeButton_);
        ObjectUtil.enableButton(true, this.shopButton_);
        ObjectUtil.enableButton(true, this.gatchaButton_);
        ObjectUtil.enableButton(true, this.helpButton_);
	}
	
	/// <summary>
	/// Calls UnlockInput until blockInput clears, so every lock left by stopped coroutines is
	/// released at once.
	/// </summary>
	private void unlockInput() {
		UIManager uim = UIManager.instance;
		while (uim.blockInput) {
			uim.UnlockInput();
		}
	}
}
