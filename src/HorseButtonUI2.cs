/*
 * Drives one horse card in a menu list. setup stores the horse and looks up a matching auto-grow
 * record in the user data. It then applies the card art, marks, confidence, abilities and a status
 * text derived from the horse's counters. Update pulses the confidence animation and refreshes the
 * grow countdown. A click either hands the horse to the parent menu or, for a horse in auto-grow,
 * opens dialogs whose callbacks start horseFinishGrow. That coroutine sends a complete or cancel
 * request through task_ and advances finishGrowState_ as the user taps through the result screens.
 * setup or setupEmpty must run before the other members, since they read mHorseData, parent_ and
 * growHorseData_.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static CommonDialog;
using _NetTask;

public class HorseButtonUI2 : MonoBehaviour {
	/// <summary>
	/// Result of canDrop; None is kept apart from False and is returned for the data-center
	/// category.
	/// </summary>
	public enum Drop{
		True, False, None,
	}

	/// <summary>
	/// Alpha of the pulsing confidence animation. Update lowers it by elapsed time and adds 1 when
	/// it drops below 0, so it ramps from 1 to 0 about once per second.
	/// </summary>
	private float confidenceAnimTime_;

	/// <summary>
	/// Horse shown on this card. It stays null after setupEmpty, and OnEnable skips the mode
	/// refresh while it is null.
	/// </summary>
	public _NetTask.HorseData mHorseData;
	/// <summary>
	/// Optional owner menu. When it is null, reset wires no click handler, setReceiveTexture(true)
	/// and setRecieve(true) change nothing, and setGrowTime shows fixed text instead of a
	/// countdown.
	/// </summary>
	private Scene_CommonMenu parent_;

	public SimpleSprite spriteBase_;
	private Texture2D texBase_;
    public SimpleSprite spriteMark_;
	public SimpleSprite spriteConfidence_;

	public SpriteText horsePower_ = null;
	
	public UIAutoSprite rankBar_ = null;
	
	public SpriteText nameText_;
	public SpriteText statusText_;
	public SpriteText confText_;
	public SpriteText groundText_;
	public SpriteText legTypeText_;
	public SpriteText careerText_;

	public UIAutoSprite[] abilityBars_;
	
    public GameObject status_;
	public Texture2D texConfidence0_;
	public Texture2D texConfidence2_;
	public GameObject paramAddLimit_;
	public GameObject lockIcon_;

    //ブランドカードデザイン用カード背景
    public UIAutoSpriteAnim back_;

	//信頼度演出
	private SimpleSprite confidenceAnim_ = null;
	public GameObject confidenceAnimPrefab_;

    //牝系列線
    public GameObject femaleLinePrefab_;
    private GameObject femaleLine_ = null;
    /// <summary>
    /// Local position given to the instantiated female-line object under back_.
    /// </summary>
    public static readonly Vector3 FemaleLinePos = new Vector3( 0.0f, 64.0f, -0.2f );

    //特別馬カード用のカードと差し替え
    public GameObject specialCardHorse_;
    public GameObject nomalCardHorse_;

    public GameObject hallOfFameCardHorse_;

    public GameObject arousal_;
    public SpriteText arousalText_;
    public GameObject arousalmark1;
    public GameObject arousalmark2;
    public GameObject arousalmarkBomb;
    public Texture2D arousal_lv0;
    public Texture2D arousal_lv1;
    public Texture2D arousal_lv2;
    public Texture2D arousal_lv3;

    /// <summary>
    /// Textures chosen by mLimitLv as the index. reset fills the list from the four level fields
    /// when it is null or empty.
    /// </summary>
    public List<Texture2D> arousal_textures;
        

	/// <summary>
	/// Status text shown once the grow completion time has passed.
	/// </summary>
	private const string RecieveText = "受取まち";
	private const string RecieveIconName = "rcv";

	private Texture2D texMark_;

	/// <summary>
	/// Grow record whose unique ID matches the horse. While it is non-null, the horse icons are
	/// hidden, the mode is OnAutoTrain, and clicks go to the grow dialogs.
	/// </summary>
	private GrowHorseData growHorseData_;
	/// <summary>
	/// Countdown to the next setGrowTime refresh. It starts at 0, so the first Update after setup
	/// refreshes at once and then waits GrowUpdateTime seconds.
	/// </summary>
	private float growUpdateTime_;
	private const float GrowUpdateTime = 60.0f;

	/// <summary>
	/// Network task for a grow complete or cancel request. While it is non-null, OnClick skips the
	/// grow branch. It is terminated at the end of horseFinishGrow or in OnDestroy.
	/// </summary>
	private TaskBase task_;

	/// <summary>
	/// Written by the dialog and close-button callbacks, and polled by horseFinishGrow to move to
	/// its next stage.
	/// </summary>
	private FinishGrowState finishGrowState_;
	private enum FinishGrowState{
		Init,
		Confirm,
		LegType,
		End,
	}

	/// <summary>
	/// Sprites are shown or hidden by moving them along local Z: negative values show, and
	/// HorseIconHideZ hides.
	/// </summary>
	private const float HorseIconShowZ = -0.2f;	//馬アイコン表示Z
	private const float MarkIconShowZ = -0.4f;	//マークアイコン表示Z
	private const float HorseIconHideZ = 0.4f;	//アイコン非表示Z

	/// <summary>
	/// Square size restored on the mark sprite when the receive icon is switched off.
	/// </summary>
	private const float MarkIconSize = 89.6f;	//マークアイコンサイズ
	/// <summary>
	/// X position of the mark while not in receive state; receive state moves it to 0.
	/// </summary>
	private const float MarkIconX = 13.0f;

	/// <summary>
	/// Coarse horse state computed by getStatus from its counters and used as input to canDrop.
	/// </summary>
	public enum Status{
		Train,
		Feed,
		Race,
		Review,
	}

	/// <summary>
	/// Selects the status text in setMode. Out and Empty clear it, and OnAutoTrain hands off to
	/// setGrowTime.
	/// </summary>
	public enum Mode{
		In,
		Out,
		OnTraining,
		Ready,
		Feed,
		Review,
		OnAutoTrain,

		Empty,
	}

	/// <summary>
	/// Ends any request task still running when the card is destroyed.
	/// </summary>
	private void OnDestroy ()
	{
		if(task_ != null){
			task_.Term();
			task_ = null;
		}
	}

	/// <summary>
	/// Swaps the mark sprite between the parent's receive icon, sized to that texture, and this
	/// card's own mark texture at MarkIconSize square.
	/// </summary>
	private void setReceiveTexture(bool enable)
	{
		if(enable){
            if (parent_)
            {
                spriteMark_.SetSize(parent_.growRecieveIcon_.width, parent_.growRecieveIcon_.height);
                ObjectUtil.setTextureToSprite(spriteMark_, parent_.growRecieveIcon_);
            }
		}else{
			spriteMark_.SetSize(MarkIconSize, MarkIconSize);
			ObjectUtil.setTextureToSprite(spriteMark_, texMark_);
		}
	}

	/// <summary>
	/// Moves the mark sprite: receive state puts it at x 0 in front at MarkIconShowZ (only with a
	/// parent), otherwise back to MarkIconX at the hide depth.
	/// </summary>
	public void setRecieve(bool enable)
	{
		if(enable){
            if (parent_)
            {
                Vector3 pos = spriteMark_.transform.localPosition;
                pos.x = 0.0f;
                pos.z = MarkIconShowZ;
                spriteMark_.transform.localPosition = pos;
            }
		}else{
			Vector3 pos = spriteMark_.transform.localPosition;
			pos.x = MarkIconX;
			pos.z = HorseIconHideZ;
			spriteMark_.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Compares the completion time, converted from UTC to local, with local now. ts.Hours is only
	/// the hour part, so 25 h 5 min remaining shows as 01:05.
	/// </summary>
	public void setGrowTime()
	{
		System.DateTime completeDate = DOCMTimeUtil.fromUTC(growHorseData_.mCompleteDate);
		System.DateTime nowLocal = DOCMTimeUtil.getLocalNow();
		// Equality counts as complete, matching isCompleteHorseGrow and OnClick.
		if(completeDate <= nowLocal){
			statusText_.Text = RecieveText;
			setRecieve(true);
		}else{
			setRecieve(false);
            if (null == parent_)
            {
                statusText_.Text = "育成中";
            }
            else
            {
                TimeSpan ts = completeDate - nowLocal;
                statusText_.Text = string.Format("あと{0:D2}:{1:D2}", ts.Hours, ts.Minutes);
            }
		}
	}

	void Update ()
	{
		if(null != confidenceAnim_){
			confidenceAnim_.SetColor(new Color(1,1,1, confidenceAnimTime_));
			confidenceAnimTime_ -= Time.deltaTime;
			if(confidenceAnimTime_ < 0){
				confidenceAnimTime_ += 1;
			}
		}

		// Refreshes the grow countdown only once every GrowUpdateTime seconds rather than every
		// frame.
		if(null != growHorseData_){
			growUpdateTime_ -= Time.deltaTime;
			if(growUpdateTime_ < 0){
				growUpdateTime_ += GrowUpdateTime;
				setGrowTime();
			}
		}
	}

	/// <summary>
	/// mHorseData and parent_ are set before reset because reset reads both. confidenceAnim_ is
	/// cleared first so that setConfidence creates a new pulsing object for a maxed horse.
	/// </summary>
	public void setup(_NetTask.HorseData horse, Scene_CommonMenu parent, Texture2D texBase, Texture2D texMark)
	{
		mHorseData = horse;

		parent_ = parent;
		confidenceAnim_ = null;

		reset();

		growHorseData_ = null;
		GrowHorseData[] growHorseDatas = GameContext.instance.mUserData.mGrowHorseData;
		// Null entries and entries with unique ID 0 are skipped as empty slots; the first match
		// wins.
		foreach(GrowHorseData growHD in growHorseDatas){
			if(null == growHD || growHD.mUniqueID == 0){
				continue;
			}
			if(growHD.mUniqueID == mHorseData.mUniqueID){
				growHorseData_ = growHD;
				break;
			}
		}

		// Textures go on first so that the receive icon below can replace the mark for a grow
		// horse.
		setTextures( texBase, texMark );

		if(null != growHorseData_){
			setReceiveTexture(true);
		}

		// Runs last because the mode depends on growHorseData_ found above.
		setModeFromHorseStatus();
	}

	/// <summary>
	/// Recomputes the status text each time the card is re-enabled, since counters may have changed
	/// meanwhile.
	/// </summary>
	void OnEnable()
	{
		if(null != mHorseData){
			setModeFromHorseStatus();
		}
	}

	/// <summary>
	/// Rebuilds every per-horse visual from mHorseData. With no horse, only the confidence pulse is
	/// restarted.
	/// </summary>
	public void reset()
	{
		if(mHorseData != null)
		{
            // The old line is destroyed before a new one is made, so repeated resets never stack
            // copies.
            if (femaleLine_ != null)
            {
                UnityEngine.Object.Destroy(femaleLine_);
                femaleLine_ = null;
            }
            //牝系の場合は系統線を差し込む
            if (mHorseData.mSexType != 1)
            {
                GameObject lineobj = UnityEngine.Object.Instantiate(femaleLinePrefab_) as GameObject;
                lineobj.transform.parent = back_.transform;
                lineobj.transform.localPosition = FemaleLinePos;
                femaleLine_ = lineobj;
            }

            //カードアニメーションは一旦リセットしておく
            nomalCardHorse_.SetActive(true);
            if (specialCardHorse_)
            {
                specialCardHorse_.SetActive(false);
            }
            if (hallOfFameCardHorse_)
            {
                hallOfFameCardHorse_.SetActive(false); 
            }

            //カードアニメーション再生
            if (mHorseData.IsGatchaRaceHorse())
            {
                back_.gameObject.GetComponent<UIAutoSpriteAnim>().PlayAnim(1);

                if (mHorseData.mEvoFuncFlag > 0 && mHorseData.mEvoHeredityFlag == 1 && mHorseData.mEvoBreedingLimit == 1)
                {
                    if (hallOfFameCardHorse_)
                    {
                        hallOfFameCardHorse_.SetActive(true);
                    }
                    nomalCardHorse_.SetActive(false);
                }
            }
            if (arousal_textures == null || arousal_textures.Count == 0)
            {
                arousal_textures = new List<Texture2D> { arousal_lv0, arousal_lv1, arousal_lv2, arousal_lv3 };
            }
            // Each bonus field is converted to an int and summed. For example, At 1, Cp 1 and the
            // rest 0 give 2, which shows both marks.
            int bonusCount = Convert.ToInt32(mHorseData.mEvoBonusAt)
                + Convert.ToInt32(mHorseData.mEvoBonusCp)
                + Convert.ToInt32(mHorseData.mEvoBonusMedal)
                + Convert.ToInt32(mHorseData.mEvoBonusNiboshi);
                
            // Precedence: the bomb flag wins regardless of count, then more than one bonus shows
            // two marks, exactly one shows one mark, and zero hides all marks and arousal_.
            if (mHorseData.mEvoBonusBomb == 1)
            {
                if (arousalmarkBomb != null)
                {
                    arousalmarkBomb.SetActive(true);
                }
                if (arousalmark1 != null)
                {
                    arousalmark1.SetActive(false);
                }
                if (arousalmark2 != null)
                {
                    arousalmark2.SetActive(false);
                }
                if (arousal_ != null)
                {
                    arousal_.SetActive(true);
                    // The arousal panel texture is picked from arousal_textures using mLimitLv as
                    // the index.
                    arousal_.GetComponent<Renderer>().material.mainTexture = arousal_textures[(int)mHorseData.mLimitLv];
                }
            }
            else if (bonusCount > 1)
            {
                if (arousalmarkBomb != null)
                {
                    arousalmarkBomb.SetActive(false);
                }
                if (arousalmark1 != null)
                {
                    arousalmark1.SetActive(true);
                }
                if (arousalmark2 != null)
                {
                    arousalmark2.SetActive(true);
                }
                if (arousal_ != null)
                {
                    arousal_.SetActive(true);
                    arousal_.GetComponent<Renderer>().material.mainTexture = arousal_textures[(int)mHorseData.mLimitLv];
                }
            }
            else if (bonusCount > 0)
            {
                if (arousalmarkBomb != null)
                {
                    arousalmarkBomb.SetActive(false);
                }
                if (arousalmark1 != null)
                {
                    arousalmark1.SetActive(true);
                }
                if (arousalmark2 != null)
                {
                    arousalmark2.SetActive(false);
                }
                if (arousal_ != null)
                {
                    arousal_.SetActive(true);
                    arousal_.GetComponent<Renderer>().material.mainTexture = arousal_textures[(int)mHorseData.mLimitLv];
                }
            }
            else
            {
                if (arousalmarkBomb != null)
                {
                    arousalmarkBomb.SetActive(false);
                }
                if (arousalmark1 != null)
                {
                    arousalmark1.SetActive(false);
                }
                if (arousalmark2 != null)
                {
                    arousalmark2.SetActive(false);
                }
                if (arousal_ != null)
                {
                    arousal_.SetActive(false);
                }
            }
            //特別馬だったらカードアニメーションも特別馬カードにする
            if (DOCMParam.checkSpecialHorse(mHorseData.mItemHorseID))
            {
                if (specialCardHorse_)
                {
                    specialCardHorse_.SetActive(true);
                    nomalCardHorse_.SetActive(false);
                }
            }
            else
            {
                if (specialCardHorse_)
                {
                    specialCardHorse_.SetActive(false);
                }
            }

            if (null != parent_){
				// Expects a child named "Button" carrying a UIButton.
				UIButton button = transform.FindChild("Button").GetComponent<UIButton>();
				button.SetValueChangedDelegate(OnClick);
				AudioSource audioSource = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)GameContext.SystemAudio.ListSelect);
				button.soundOnClick = audioSource;
			}

			//情報を設定(feed 中とかになる)
			StatusStringSetter sSetter = GameStatic.instance.statusStringSetter_;
            sSetter[StatusStringSetter.Type.Name] = nameText_;
            sSetter[StatusStringSetter.Type.GroundTypeShort] = groundText_;
            sSetter[StatusStringSetter.Type.LegTypeShort] = legTypeText_;
			sSetter.set(mHorseData);

			setCondition();

			setConfidence();
			
			// Shows the training add-limit marker when GameStatic.isTrainAddLimit reports true for
			// this horse.
			paramAddLimit_.SetActive(GameStatic.isTrainAddLimit(mHorseData));
        }

		// Restarts the confidence pulse at full opacity, even when no horse is set.
		confidenceAnimTime_ = 1;
	}

	/// <summary>
	/// Refreshes the rank display, race-count text and ability bars; endGrowHorse calls it again
	/// after a server sync.
	/// </summary>
	private void setCondition()
	{
		//成績ランクを設定
		StatusStringSetter sSetter = GameStatic.instance.statusStringSetter_;
		// Places the rank display at a fixed local position and scale relative to this card.
		StatusStringSetter.setHorsePower(horsePower_, rankBar_, mHorseData, transform, new Vector3(-48.77003f, -57.0f, -1.00f), new Vector3(0.600f, 0.63f, 1.0f));

		sSetter[StatusStringSetter.Type.RaceCount] = careerText_;
		sSetter.set(mHorseData);

		setAbilityBars();
	}

	public void resetConfidence()
	{
		setConfidence();
		confidenceAnimTime_ = 1;
	}

	/// <summary>
	/// Prepares a slot with no horse. mHorseData is left untouched, and Mode.Empty clears the
	/// status text.
	/// </summary>
	public void setupEmpty(Scene_CommonMenu parent)
	{
		confidenceAnim_ = null;
		parent_ = parent;
		nameText_.Text = string.Empty;
		confidenceAnimTime_ = 1;

		setMode(Mode.Empty);
	}

	private void setTextures(Texture2D texBase, Texture2D texMark)
	{
		texBase_ = texBase;
		texMark_ = texMark;

		ObjectUtil.setTextureToSprite(spriteBase_, texBase_);
		ObjectUtil.setTextureToSprite(spriteMark_, texMark_);
	}

	/// <summary>
	/// mReliance stores half steps: the upper bits give the level and the low bit adds .5. For
	/// example, 7 gives level 3, step 5, shown as "3.5".
	/// </summary>
	private void setConfidence()
	{
		//現在の信頼度
		int lvp = mHorseData.mReliance >> 1;
		int step = (mHorseData.mReliance & 1)*5;

		// The cap is halved the same way. For example, a raw max of 10 gives 5, so reliance 11
		// shows "5.0".
		int reliancemax = OwnerRankExpTable.GetRelianceMax( GameContext.instance.mUserData ) >> 1;
		if( lvp >= reliancemax ){
			lvp = reliancemax;
			step = 0;
		}

		GameStatic.TempStrBuilder.Length = 0;
		GameStatic.TempStrBuilder.AppendFormat("{0}.{1}", lvp, step);
		confText_.Text = GameStatic.TempStrBuilder.ToString();

		// At the cap, the maxed texture is shown and the pulsing object is created once and added
		// to this item's UIListItemContainer. Below the cap, it is removed from the container and
		// destroyed.
		if( lvp >= reliancemax )
		{
			ObjectUtil.setTextureWidthSpriteSize(spriteConfidence_, texConfidence2_);

			if( confidenceAnim_ == null )
			{
				GameObject anim = UnityEngine.Object.Instantiate(confidenceAnimPrefab_) as GameObject;
				anim.transform.parent = transform;
				Vector3 pos = spriteConfidence_.transform.localPosition;
				pos.z -= 0.1f;
				anim.transform.localPosition = pos;
				confidenceAnim_ = anim.GetComponent<SimpleSprite>();

				UIListItemContainer container = GetComponent<UIListItemContainer>();
				container.AddChild(anim);
			}
		}
		else
		{
			if( confidenceAnim_ != null )
			{
				UIListItemContainer container = GetComponent<UIListItemContainer>();
				container.RemoveChild(confidenceAnim_.gameObject);
				
				//リストのコンテナから除去して破棄
				GameObject.Destroy(confidenceAnim_.gameObject);
				confidenceAnim_ = null;
			}

			// Any level above 0 uses the same texture as the cap; level 0 uses texConfidence0_.
			if(lvp > 0 ){
				ObjectUtil.setTextureWidthSpriteSize(spriteConfidence_, texConfidence2_);
			}else{
				ObjectUtil.setTextureWidthSpriteSize(spriteConfidence_, texConfidence0_);
			}

		}
	}

	/// <summary>
	/// Needs at least six bars in this fixed order. Each bar is truncated to the ability times
	/// InvMaxAbility; with no horse, all bars are truncated to 0.
	/// </summary>
	private void setAbilityBars()
	{
		if(mHorseData != null){
			abilityBars_[0].TruncateRight( (DOCMParam.InvMaxAbility * mHorseData.mStart ));
			abilityBars_[1].TruncateRight( (DOCMParam.InvMaxAbility * mHorseData.mCorner ));
			abilityBars_[2].TruncateRight( (DOCMParam.InvMaxAbility * mHorseData.mBox ));
			abilityBars_[3].TruncateRight( (DOCMParam.InvMaxAbility * mHorseData.mCompe ));
			abilityBars_[4].TruncateRight( (DOCMParam.InvMaxAbility * mHorseData.mTenac ));
			abilityBars_[5].TruncateRight( (DOCMParam.InvMaxAbility * mHorseData.mAgility ));
		}else{
			abilityBars_[0].TruncateRight( 0);
			abilityBars_[1].TruncateRight( 0);
			abilityBars_[2].TruncateRight( 0);
			abilityBars_[3].TruncateRight( 0);
			abilityBars_[4].TruncateRight( 0);
			abilityBars_[5].TruncateRight( 0);
		}
	}

	public void setMode(Mode mode)
	{
		switch(mode){
		case Mode.In: statusText_.Text = "調教まち"; break;
		case Mode.Out: statusText_.Text = string.Empty; break;
		case Mode.OnTraining: statusText_.Text = "調教中"; break;
		case Mode.Ready: statusText_.Text = "出走まち"; break;
		case Mode.Feed: statusText_.Text = "エサまち"; break;
		case Mode.Review: statusText_.Text = "反省まち"; break;

		// Needs growHorseData_ to be non-null, because setGrowTime reads its completion date.
		case Mode.OnAutoTrain: setGrowTime(); break;
		default:
			statusText_.Text = string.Empty;
			break;
		}
	}

	/// <summary>
	/// Order matters: the mark texture and position are restored, the grow record is dropped, and
	/// the counter-based mode is recomputed. Rank, abilities and confidence are then refreshed from
	/// the synced data.
	/// </summary>
	public void endGrowHorse()
	{
		setReceiveTexture(false);
		setRecieve( false );
		growHorseData_ = null;
		setModeFromHorseStatus();

		setCondition();
		setConfidence();
	}

	/// <summary>
	/// A nonzero mGrowLock brings the lock icon forward to z -1; otherwise it is sent to the hide
	/// depth.
	/// </summary>
	public void resetGrowLock()
	{
		if(mHorseData.mGrowLock != 0 ){
			ObjectUtil.setLocalPosZ(lockIcon_, -1);
		}else{
			ObjectUtil.setLocalPosZ(lockIcon_, HorseIconHideZ);
		}
	}

	/// <summary>
	/// Checks run in priority order. For example, training 3, feed 3, race 2 skips Feed and yields
	/// Ready, because race is below feed.
	/// </summary>
	public void setModeFromHorseStatus()
	{
		resetGrowLock();

		if(null != growHorseData_){
			setHorseVisible( false );
			setMode(Mode.OnAutoTrain);
		}else{
			setHorseVisible( true );

			if(mHorseData.mFeedCount < mHorseData.mTrainingCount){
				setMode(Mode.Feed);
			}else if(mHorseData.mRaceCount < mHorseData.mFeedCount){
				setMode(Mode.Ready);
			}else if(mHorseData.mRaceReviewCount < mHorseData.mRaceCount){
				setMode(Mode.Review);
			}else{
				setMode (Mode.In);
			}
		}
	}

	/// <summary>
	/// Uses the same comparisons as setModeFromHorseStatus but ignores grow state, mapping Ready to
	/// Race and In to Train. The two must be kept in step.
	/// </summary>
	public static Status getStatus( _NetTask.HorseData horse )
	{
		if(horse.mFeedCount < horse.mTrainingCount){
			return Status.Feed;
		}else if(horse.mRaceCount < horse.mFeedCount){
			return Status.Race;
		}else if(horse.mRaceReviewCount < horse.mRaceCount){
			return Status.Review;
		}else{
			return Status.Train;
		}
	}

	private bool isCompleteHorseGrow()
	{
		System.DateTime completeDate = DOCMTimeUtil.fromUTC(growHorseData_.mCompleteDate);
		System.DateTime nowLocal = DOCMTimeUtil.getLocalNow();
		return completeDate <= nowLocal;
	}

	/// <summary>
	/// Switches the card to receive state and opens the confirm dialog with the camera locked.
	/// OnClickFinishGrowDialog unlocks the camera.
	/// </summary>
	private void createCompleteHorseGrowDialog()
	{
		GameContext context = GameContext.instance;
		CommonDialogDB dialogDB = context.mCommonDialogDB;
		statusText_.Text = RecieveText;
		setRecieve(true);
		dialogDB.createDialog(CommonDialog.ID.ConfirmCompleteGrow, new CommonDialog.OnClickButton(OnClickFinishGrowDialog), true, -22);
		MainMenuCamera.LockCamera(true);
	}

	/// <summary>
	/// A grow horse with no request in flight gets the completion dialog or the auto-train panel.
	/// Otherwise a card with a parent sets the current horse and starts the parent's action at this
	/// card's world position.
	/// </summary>
	private void OnClick(IUIObject obj)
	{
		if(null != growHorseData_ && (null == task_)){
			System.DateTime completeDate = DOCMTimeUtil.fromUTC(growHorseData_.mCompleteDate);
			System.DateTime nowLocal = DOCMTimeUtil.getLocalNow();
			if(completeDate <= nowLocal){
				createCompleteHorseGrowDialog();
			}else{
				GameContext context = GameContext.instance;
				_NetTask.UserData mUserData = GameContext.instance.mUserData;
				CommonDialogDB dialogDB = context.mCommonDialogDB;

				// おまかせ調教中
				GameObject trainingDialog = (GameObject)GameObject.Instantiate(Scene_CommonMenu.findInstance().autoTrainDialogPrefab_);
				trainingDialog.transform.parent = Scene_CommonMenu.findInstance().transform;

				UIButton cancelBtn = trainingDialog.transform.FindChild("Button"  ).gameObject.GetComponent<UIButton>();
				UIButton cpBtn     = trainingDialog.transform.FindChild("ButtonCP").gameObject.GetComponent<UIButton>();
				UIButton closeBtn  = trainingDialog.transform.FindChild("Close"   ).gameObject.GetComponent<UIButton>();



				SpriteText canncelText  = cancelBtn.transform.FindChild("text").gameObject.GetComponent<SpriteText>();
				SpriteText cpPriceText  = cpBtn.    transform.FindChild("text").gameObject.GetComponent<SpriteText>();
				// This is the cancel button's time label, which is cleared below.
				SpriteText cpPriceUnit  = cancelBtn.transform.FindChild("text_time").gameObject.GetComponent<SpriteText>();
				SpriteText cpPriceUnit2 = cpBtn.    transform.FindChild("text_time").gameObject.GetComponent<SpriteText>();

				AudioDB audioDB = context.mAudioDB;
				AudioSource buttonSound = audioDB.get(AudioDB.Category.System, (int)GameContext.SystemAudio.ListSelect);
				cancelBtn.soundOnClick = buttonSound;
				cpBtn    .soundOnClick = buttonSound;
				closeBtn.soundOnClick = audioDB.get(AudioDB.Category.System, (int)GameContext.SystemAudio.Cancel);

				// おまかせ調教中止テキスト
				canncelText.Text = 	"おまかせ育成を\nキャンセル";
				
				// 完了価格
				cpPriceText.Text = mUserData.mGrowParam.mFinishCostCP.ToString();
				
				// ゲーム内時間
				cpPriceUnit.Text = string.Empty;
				cpPriceUnit2.Text = "（すぐに完了）";

				// 完了日時
				TimeSpan ts = completeDate - DOCMTimeUtil.getLocalNow();
				System.Text.StringBuilder sb = GameStatic.getTempStrBuilder();
				sb.AppendFormat("{0}時間{1:D2}分{2:D2}秒",ts.Hours,ts.Minutes,ts.Seconds);



				string completeDateString = sb.ToString();
				// 「」内の時間を挿入
				sb.Length = 0;
				sb.AppendFormat(GameStatic.instance.getTable(GameStatic.TableID.CommonText).get("WarnGrow2"), completeDateString);

				SpriteText warnGrow = trainingDialog.transform.FindChild("text").gameObject.GetComponent<SpriteText> ();
				warnGrow.Text = sb.ToString();

				// Each handler removes the panel through obj.transform.parent, so the buttons must
				// be direct children of the panel root.
				cancelBtn.SetValueChangedDelegate(OnClickCancelAutoButton);
				cpBtn    .SetValueChangedDelegate(OnClickAutoCompleteCPButton);
				closeBtn .SetValueChangedDelegate(OnClickAutoClose);

				// The camera stays locked until a later dialog callback or OnClickAutoClose
				// unlocks it.
				MainMenuCamera.LockCamera(true);
			}
		}else if(null != parent_){
			GameContext.instance.CurrentHorse = mHorseData;
			parent_.startHorseAction(transform.position);
		}
	}

	/// <summary>
	/// A negative button number leaves the dialog open. Button 1 starts a normal completion (type
	/// 0).
	/// </summary>
	private void OnClickFinishGrowDialog(GameObject dialog, int buttonNo)
	{
		if(buttonNo >= 0){
			UnityEngine.GameObject.Destroy (dialog);
			MainMenuCamera.LockCamera(false);
			if(buttonNo == 1){
				StartCoroutine(horseFinishGrow(0));
			}
		}
	}

	/// <summary>
	/// The texture is loaded by name and passed to the dialog only if loading succeeds; the dialog
	/// is created either way.
	/// </summary>
	private void createAutoTrainDialog(CommonDialog.ID id, CommonDialog.OnClickButton onClick, string textureName)
	{
		CommonDialogDB dialogDB = GameContext.instance.mCommonDialogDB;

		// 馬画像
		Texture2D horseCardTexture = AssetBundleManager.ResourcesLoad(textureName) as Texture2D;
		if(horseCardTexture){
			dialogDB.setTexture(horseCardTexture, new Rect(0, 0, 1.0f, 1.0f), 
			                    horseCardTexture.width, horseCardTexture.height, null);
		}

		dialogDB.createDialog(id, onClick, true, -22);
	}


	/// <summary>
	/// Completion is checked again because time passes while the panel is open. A finished horse
	/// gets the receive dialog instead of the cancel confirmation.
	/// </summary>
	private void OnClickCancelAutoButton(IUIObject obj)
	{
		GameObject.Destroy( obj.transform.parent.gameObject );			//ダイアログをけす

		bool comp = isCompleteHorseGrow();
		if(comp){
			createCompleteHorseGrowDialog();
		}else{
			createAutoTrainDialog(CommonDialog.ID.ConfirmCancelGrow, new CommonDialog.OnClickButton(OnConfirmTrain), "umao_012");
		}
	}

	/// <summary>
	/// Like the cancel path, this re-checks completion first. It then shows the CP cost and routes
	/// confirmation to OnConfirmTrainCP.
	/// </summary>
	private void OnClickAutoCompleteCPButton(IUIObject obj)
	{
		GameObject.Destroy( obj.transform.parent.gameObject );			//ダイアログをけす

		bool comp = isCompleteHorseGrow();
		if(comp){
			createCompleteHorseGrowDialog();
		}else{
			GameContext context = GameContext.instance;
			CommonDialogDB dialogDB = GameContext.instance.mCommonDialogDB;

			// 馬画像
			Texture2D horseCardTexture = AssetBundleManager.ResourcesLoad("umao_004") as Texture2D;
			if(horseCardTexture){
				dialogDB.setTexture(horseCardTexture, new Rect(0, 0, 1.0f, 1.0f), 
				                    horseCardTexture.width, horseCardTexture.height, null);
			}

			dialogDB.setString(CommonDialog.ParamID.ItemNum, context.mUserData.mGrowParam.mFinishCostCP);
			dialogDB.createDialog(CommonDialog.ID.ConfirmCompleteGrowCP, new CommonDialog.OnClickButton(OnConfirmTrainCP), true, -22);
		}
	}

	private void OnClickAutoClose(IUIObject obj)
	{
		GameObject.Destroy(obj.transform.parent.gameObject);			//ダイアログをけす
		MainMenuCamera.LockCamera(false);
	}

	/// <summary>
	/// Button 1 sends Param0 with value 3 and loads the Shop scene additively.
	/// </summary>
	private void OnCheckClickCP(GameObject dialog, int buttonNo)
	{
		//右ボタン(戻る)
		if(buttonNo >= 0){
			UnityEngine.GameObject.Destroy (dialog);			//ダイアログをけす
			MainMenuCamera.LockCamera(false);
			if(buttonNo == 1){	//1のときはCPショップ
				GameContext.instance.sendMessage(GameContext.MessageID.Param0, 3);
				GameContext.loadSceneAdditive(GameContext.Scene.Shop);
			}
		}
	}

	/// <summary>
	/// Button 1 starts the cancel request (type 2).
	/// </summary>
	private void OnConfirmTrain(GameObject dialog, int buttonNo)
	{
		//右ボタンで戻る
		if(buttonNo >= 0){
			UnityEngine.GameObject.Destroy (dialog);			//ダイアログをけす
			MainMenuCamera.LockCamera(false);
			if(buttonNo == 1){
				StartCoroutine(horseFinishGrow(2));
			}
		}
	}

	/// <summary>
	/// CP is checked on the client before sending. A balance equal to the cost is accepted and
	/// starts type 1; a lower balance opens the NotEnoughCP dialog.
	/// </summary>
	private void OnConfirmTrainCP(GameObject dialog, int buttonNo)
	{
		//右ボタンで戻る
		if(buttonNo >= 0){
			UnityEngine.GameObject.Destroy (dialog);			//ダイアログをけす
			MainMenuCamera.LockCamera(false);
			if(buttonNo == 1){
				GameContext context = GameContext.instance;
				CommonDialogDB dialogDB = GameContext.instance.mCommonDialogDB;
				if( context.mUserData.mGamePoint.mCP < context.mUserData.mGrowParam.mFinishCostCP){
					//cp不足
					dialogDB.createDialog(CommonDialog.ID.NotEnoughCP, new CommonDialog.OnClickButton(OnCheckClickCP), true, -22);
				}else{
					StartCoroutine(horseFinishGrow(1));
				}
			}
		}
	}

	/// <summary>
	/// type 0 completes normally, type 1 completes immediately (mFinishNow 1), and type 2 cancels.
	/// A mask and camera lock cover the whole run. Every path, including a non-OK reply, reaches
	/// the tail that unlocks, terminates task_ and destroys the mask.
	/// </summary>
	private IEnumerator horseFinishGrow(int type)
	{
		//マスク
		UnityEngine.GameObject mask_ = (GameObject)GameObject.Instantiate(Scene_CommonMenu.findInstance().maskPrefab_);
		mask_.transform.parent = transform;
		mask_.transform.position = new Vector3(0, 0, -15);
		
		MainMenuCamera.LockCamera(true);

		GameContext context = GameContext.instance;


		if(type != 2){
			HorseGrowCompleteReqPacket packet = new HorseGrowCompleteReqPacket();
			packet.mUserID = context.mUserData.mUserID;
			packet.mHorseID = growHorseData_.mUniqueID;
			packet.mFinishNow = (uint)(type == 1 ? 1 : 0);
			task_ = new TaskBase(packet);
		}else{
			HorseGrowCancelReqPacket packet = new HorseGrowCancelReqPacket();
			packet.mUserID = context.mUserData.mUserID;
			packet.mHorseID = growHorseData_.mUniqueID;
			task_ = new TaskBase(packet);
		}

		// Waits one frame, then advances the task, until it reports End.
		while(!task_.End()){
			yield return null;		//1フレームはらう
			task_.Proc();
		}


		if(type == 2){	//訓練キャンセル
			HorseGrowCancelReqPacket request = (HorseGrowCancelReqPacket)task_.GetRequest();
			HorseGrowCancelRepPacket result = (HorseGrowCancelRepPacket)task_.GetResult();
			if(result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK){
				// ユーザーデータに反映
				DataSyncHelper helper = new DataSyncHelper( context.mUserData );
				helper.Update( request, result );
				// 確認のためのダイアログを出す
				createAutoTrainDialog(CommonDialog.ID.FinishCancelGrow, new CommonDialog.OnClickButton(OnClickDialog), "umao_013");
				// 育成中表示を消す
				endGrowHorse();
			}
		}else{
			HorseGrowCompleteReqPacket request = (HorseGrowCompleteReqPacket)task_.GetRequest();
			HorseGrowCompleteRepPacket result = (HorseGrowCompleteRepPacket)task_.GetResult();
			if(result.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK){
				// Stats are captured before the sync. Deltas are then taken by reading mHorseData
				// again, so start 40 before and 46 after gives start_ 6.
				TrainingResult.Result trainingResult = new TrainingResult.Result();
				trainingResult.prevStart_ = mHorseData.mStart;
				trainingResult.prevCorner_ = mHorseData.mCorner;
				trainingResult.prevBox_ = mHorseData.mBox;
				trainingResult.prevCompe_ = mHorseData.mCompe;
				trainingResult.prevTenac_ = mHorseData.mTenac;
				trainingResult.prevAgility_ = mHorseData.mAgility;
				trainingResult.prevLegType_ = mHorseData.mLegType;
				
				// ユーザーデータに反映
				
				DataSyncHelper helper = new DataSyncHelper( context.mUserData );
				helper.Update(request, result);
				
				trainingResult.start_ = mHorseData.mStart - trainingResult.prevStart_;
				trainingResult.corner_ = mHorseData.mCorner - trainingResult.prevCorner_;
				trainingResult.box_ = mHorseData.mBox - trainingResult.prevBox_;
				trainingResult.compe_ = mHorseData.mCompe - trainingResult.prevCompe_;
				trainingResult.tenac_ = mHorseData.mTenac - trainingResult.prevTenac_;
				trainingResult.agility_ = mHorseData.mAgility - trainingResult.prevAgility_;
				trainingResult.legType_ = mHorseData.mLegType;				


				// タップするまで待つ
				finishGrowState_ = FinishGrowState.Init;
				// The mask renderer is hidden while the finish dialog is up and shown again for
				// the result panel.
				mask_.GetComponent<Renderer>().enabled = false;

				createAutoTrainDialog(CommonDialog.ID.FinishGrow, new CommonDialog.OnClickButton(OnClickAutoComplete), "umao_010");
				while(finishGrowState_ != FinishGrowState.Confirm){
					yield return 0;
				}

				mask_.GetComponent<Renderer>().enabled = true;

				// 育成の結果画面を出す
				GameObject resultPanel = (GameObject)GameObject.Instantiate(Scene_CommonMenu.findInstance().trainingResultPanelPrefab_);
				SceneRoot.addChild(resultPanel);
				resultPanel.transform.localPosition = new Vector3(-80, 60, -20);

				TrainingResultPanel trainingResultPanel = resultPanel.GetComponent<TrainingResultPanel>();
				trainingResultPanel.set(ref trainingResult);
				trainingResultPanel.start();
			
				while(!trainingResultPanel.isFinish()){
					yield return 0;
				}

				
				//脚質変更イベント。
				yield return new WaitForSeconds(0.5f);
				// Only when the leg type changed: shows the dialog, waits for its tap, then drives
				// updateLegType every frame until the panel reports it finished.
				if(trainingResult.isLegTypeChanged())
				{				
					GameContext mContext = GameContext.instance;
					CommonDialogDB dialogDB = mContext.mCommonDialogDB;
					
					dialogDB.setParam(mHorseData);
					
					dialogDB.createDialog(CommonDialog.ID.LegType, new CommonDialog.OnClickButton(OnClickLegTypeChange), true, -22);
					
					while(finishGrowState_ != FinishGrowState.LegType){
						yield return 0;
					}

					trainingResultPanel.startLegType();

					while(!trainingResultPanel.isLegTypeFinish()){
						trainingResultPanel.updateLegType();
						yield return 0;
					}


				}
				

				// The close button is added only after all animations finish, so End cannot be
				// reached early.
				GameObject close = (GameObject)GameObject.Instantiate(Scene_CommonMenu.findInstance().closeButtonPrefab_);
				close.transform.parent = resultPanel.transform;
				close.transform.localPosition = new Vector3(500, 214, HorseIconShowZ);
				close.GetComponent<UIButton>().SetValueChangedDelegate(OnClickClose);
				
				while(finishGrowState_ != FinishGrowState.End){
					yield return 0;
				}
				
				// The panel is destroyed before the card returns to its normal state.
				GameObject.Destroy(resultPanel);
				// 育成完了表示を消す
				endGrowHorse();
			}
		}

		MainMenuCamera.LockCamera(false);
		task_.Term();
		GameObject.Destroy(mask_);
		task_ = null;
		GameContext.GC();
	}

	/// <summary>
	/// A negative button number leaves the state unchanged, so the coroutine keeps waiting.
	/// </summary>
	private void OnClickAutoComplete(GameObject dialog, int buttonNo)
	{
		if(buttonNo >= 0){
			ObjectUtil.destroyGameObject(ref dialog);
			finishGrowState_  = FinishGrowState.Confirm;
		}
	}

	private void OnClickLegTypeChange(GameObject dialog, int buttonNo)
	{
		if(buttonNo >= 0){
			ObjectUtil.destroyGameObject(ref dialog);
			finishGrowState_  = FinishGrowState.LegType;
		}
	}



	private void OnClickClose(IUIObject obj)
	{
		finishGrowState_ = FinishGrowState.End;
	}
	
	private void OnClickDialog(GameObject dialog, int buttoNo)
	{
		if(buttoNo >= 0){
			ObjectUtil.destroyGameObject(ref dialog);
		}
	}

	/// <summary>
	/// Base and mark sprites move together; hiding puts both at HorseIconHideZ.
	/// </summary>
	private void setHorseVisible(bool visible)
	{
		if(visible){
			ObjectUtil.setLocalPosZ(spriteBase_.gameObject, HorseIconShowZ);
			ObjectUtil.setLocalPosZ(spriteMark_.gameObject, MarkIconShowZ);
		}else{
			ObjectUtil.setLocalPosZ(spriteBase_.gameObject, HorseIconHideZ);
			ObjectUtil.setLocalPosZ(spriteMark_.gameObject, HorseIconHideZ);
		}
	}

	/// <summary>
	/// Adds y to the current local Y, leaving X and Z as they are.
	/// </summary>
	public void setLocalPositionOffsetY(Transform trans, float y)
	{
		Vector3 pos = trans.localPosition;
		pos.y += y;
		trans.localPosition = pos;
	}
	
	public void setLocalPositionY(Transform trans, float y)
	{
		Vector3 pos = trans.localPosition;
		pos.y = y;
		trans.localPosition = pos;
	}

	/// <summary>
	/// Sets a uniform scale on all three axes.
	/// </summary>
	public void setLocalScale(Transform trans, float s)
	{
		Vector3 scale = trans.localScale;
		scale.x = scale.y = scale.z = s;
		trans.localScale = scale;
	}






	/// <summary>
	/// A horse with 40 or more races is refused before any category check: data center gives None,
	/// everything else gives False. For example, a Race-status horse on parking gets True with 39
	/// races and False with 40.
	/// </summary>
	public static Drop canDrop( Status status, _NetTask.OBJECT_TYPE type, ObjectParam.OBJECT_CATEGORY category, _NetTask.HorseData horseData )
	{
		//引退が近すぎる
		if (40 <= horseData.mRaceCount)
		{
			if (category == ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DATACENTER)
			{
				return Drop.None;	//NGでもNOと表示
			}
			else
			{
				return Drop.False;	//NGでもNOと表示
			}
		}

		switch(category){
		default: break;
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY:
			switch(status){
			default: return Drop.False;
			case Status.Train: return Drop.True;
			}
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_GROW_CENTER:
			switch(status){
			default: return Drop.False;
			case Status.Train: return Drop.True;
			}
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_OTHER_FACILITY:
			// The VS cup course also needs GameStatic.getvsDataFlag() to be true besides Race
			// status.
			if(type == _NetTask.OBJECT_TYPE.VS_CUP_RACE_COURSE){
				return GameStatic.getvsDataFlag() && status == Status.Race ? Drop.True : Drop.False;	
			}else{
				switch(status){
				default: return Drop.False;
				case Status.Race: return Drop.True;
				}
			}
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_PARKING: 
			switch(status){
			default: return Drop.False;
			case Status.Race: return Drop.True;
			}
		// Communication accepts any status; the data center always returns None.
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_COMMUNICATION:
			return Drop.True;
		case ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DATACENTER:
			return Drop.None;
		}



		// Categories not listed in the switch fall through to here.
		return Drop.False;
	}
}
