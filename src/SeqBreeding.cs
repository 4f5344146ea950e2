/*
 * Runs the horse-breeding sequence as a state machine: Update calls mode_.Proc every frame, and
 * the methods named after each State with an _Init, _Proc or _Term suffix hold that state's work.
 * Owned horses are split into sire and dam arrays, and a selector is built asynchronously. Once a
 * pair is picked, the drink screen and forecast are shown, and a confirmation sends a create-horse
 * request. On success the parents are updated and two timed cutscenes play, then a screenshot
 * feeds name entry and a result dialog; any failure leads to an error dialog. The static
 * previous-parent IDs outlive the component and are used to preselect the last pair.
 */
using UnityEngine;
using System.Collections;

public class SeqBreeding : MonoBehaviour 
{
	/// <summary>
	/// Rough order of the flow; Create and Select can be re-entered from Drink through
	/// DrinkReturnClick.
	/// </summary>
	private enum State
	{
		Init,
		GetParents,
		Create,
		Select,
		Drink,
		Connect,
		PairScene,
		BreedScene,
		Name,
		NameConnect,
		Result,
		Error,
	}

	/// <summary>
	/// Zero means no previous pick. setSelectedMaleID and setSelectedFemaleID store zero for item
	/// horses.
	/// </summary>
	static private ulong prevSelectedMaleID_ = 0;
	static private ulong prevSelectedFemaleID_ = 0;

	/// <summary>
	/// Seconds the pair cutscene runs before the fade-out starts; compared against count_.
	/// </summary>
	public const float PairSceneTime = 13.33333333333333F;
	public const float BreedSceneTime = 5.0f;
	/// <summary>
	/// Taps are ignored for this many seconds at the start of the pair scene, and after a skip the
	/// fade runs this long before BreedScene.
	/// </summary>
	public const float SkipTime = 1.0f;

	public SpriteText text_Title;
	public GameObject evoBg;
	/// <summary>
	/// When evoMixtureFlag is true, setEvoFlag calls are ignored.
	/// </summary>
	bool evoFlag = false;
	bool evoMixtureFlag = false;


	Util.Mode<SeqBreeding, State> mode_;

	bool doneSirs_ = false;
	bool doneDams_ = false;

	/// <summary>
	/// Two bonus choices sent with an evo-mixture request; 99 means not chosen. Replaced by a fresh
	/// zeroed array after a successful request.
	/// </summary>
	byte[] mEvoBonusSelected = new byte[ 2 ];
	/// <summary>
	/// 1 when the evo-mixture dialog was confirmed with its flag set. It changes the request
	/// fields, how parents are updated, and what close does.
	/// </summary>
	int evoMixture = 0;
	GameObject dialog2 = null;

	CustomInput customInput_;

	bool skip_ = false;



	void OnDestroy()
	{
		// task_ can still be alive if the object is destroyed during Connect.
		ObjectUtil.destroyTask(ref task_);
	}

	void Start()
	{
		// The close button stays disabled until Select_Init, so it cannot fire while the parent
		// lists are still being built.
		closeButton_.SetValueChangedDelegate(OnClickClose);
		closeButton_.controlIsEnabled = false;
		AudioDB audioDB = GameContext.instance.mAudioDB;
		closeButton_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);

		mode_ = new Util.Mode<SeqBreeding, State>(this);
		mode_.Set( State.Init );

		Scene_Gatcha.clearSceneRootMask() ;
	}

	public void setEvoMixtureFlag(bool fg)
	{
		this.evoMixtureFlag = fg;
		this.evoBg.SetActive(fg);
		this.text_Title.gameObject.SetActive(!fg);
	}

	/// <summary>
	/// While evoMixtureFlag is true the call is ignored, so evoFlag keeps its old value and evoBg
	/// stays as setEvoMixtureFlag left it.
	/// </summary>
	public void setEvoFlag(bool fg)
	{
		//混血進化が適用されていれば、進化フラグは保持しておいて、存在しないようにみせる。

		if (false == this.evoMixtureFlag)
		{
			this.evoFlag = fg;
			this.evoBg.SetActive(fg);
		}
	}

	void Update()
	{
		// Drives the current state's handler once per frame; mode_ is created in Start, so Update
		// depends on Start having run.
		mode_.Proc();
	}
	


	void Init_Proc()
	{
		// Stays in Init until sceneFarm_ has been assigned from outside.
		if( sceneFarm_ != null )
		{
			mode_.Set( State.GetParents );
		}
	}



	void GetParents_Init()
	{
		sceneFarm_.setNumHorsesText(textFarmName_, textNumHorses_);
		createParents(sceneFarm_.breedHorses_, sceneFarm_.itemHorses_);
	}	
	
	/// <summary>
	/// Two passes over the lists. The first counts sires (mSexType 1) and dams (any other value) to
	/// size the arrays, and the second fills them with breed horses first and item horses after.
	/// Example: 3 breed males and 1 item male give a sirs_ of length 4 with the item male at index
	/// 3.
	/// </summary>
	void createParents( tormerex.Array<_NetTask.HorseData> breedHorses, tormerex.Array<_NetTask.HorseData> itemHorses )
	{
		//BreedingSelecterオブジェクト作成
		breedingSelectParent_ = Instantiate(breedingSelectParentPrefab_) as GameObject;
		breedingSelectParent_.transform.parent = transform;
		
		numSirs_ = 0;
		numDams_ = 0;
		for (int i=0;i<breedHorses.Size;i++)
		{
			//父親
			if (breedHorses[i].mSexType == 1)
			{
				numSirs_++;
			}
			else
			{
				numDams_++;
			}
		}
		for (int i=0;i<itemHorses.Size;i++)
		{
			//父親
			if (itemHorses[i].mSexType == 1)
			{
				numSirs_++;
			}
			else
			{
				numDams_++;
			}
		}
		// Defaults are deliberately one past the end; getSelectedSire and getSelectedDam return
		// null for them unless a previous ID matches below.
		selectedSir_ = numSirs_;
		selectedDam_ = numDams_;
		
		sirs_ = new _NetTask.HorseData[ numSirs_ ];
		dams_ = new _NetTask.HorseData[ numDams_ ];

		// The counters are reused as fill cursors and end equal to the array lengths again.
		numSirs_ = 0;
		numDams_ = 0;
		for (int i=0;i<breedHorses.Size;i++)
		{
			//父親
			if (breedHorses[i].mSexType == 1)
			{
				sirs_[numSirs_] = breedHorses[i];
				// Only breed horses are checked against the remembered IDs; item horses are never
				// preselected here.
				if (prevSelectedMaleID_ == breedHorses[i].mUniqueID)
				{
					selectedSir_ = numSirs_;
				}
				numSirs_++;
			}
			else
			{
				dams_[numDams_] = breedHorses[i];
				if (prevSelectedFemaleID_ == breedHorses[i].mUniqueID)
				{
					selectedDam_ = numDams_;
				}
				numDams_++;
			}
		}
		//アイテム馬
		for (int i=0;i<itemHorses.Size;i++)
		{
			//父親
			if (itemHorses[i].mSexType == 1)
			{
				sirs_[numSirs_] = itemHorses[i];
				numSirs_++;
			}
			else
			{
				dams_[numDams_] = itemHorses[i];
				numDams_++;
			}
		}
		
		//作成処理は時間がかかるので、state制御。
		mode_.Set(State.Create);
	}

	/// <summary>
	/// Appends at index count and grows the array in steps of 16, so Length can exceed count.
	/// Example: Length 4, count 4 resizes to 20 and stores at index 4, giving count 5. A null array
	/// starts at 16 slots with count forced to 1.
	/// </summary>
	void add( ref _NetTask.HorseData[] horses, _NetTask.HorseData horse, ref int count )
	{
		if (horses == null)
		{
			horses = new _NetTask.HorseData[16];
			horses[0] = horse;
			count = 1;
		}
		else
		{
			if (horses.Length <= count)
			{
				System.Array.Resize(ref horses, horses.Length + 16);
			}
			horses[count] = horse;
			count++;
		}
	}

	public void addDam( _NetTask.HorseData horse )
	{
		add( ref dams_, horse, ref numDams_);
	}

	public void addSir( _NetTask.HorseData horse )
	{
		add (ref sirs_, horse, ref numSirs_);
	}
	
	/// <summary>
	/// Any non-negative button closes the dialog and the whole sequence, after restarting the farm
	/// BGM.
	/// </summary>
	void OnClickCheckError(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			sceneFarm_.playBGM();
			close();
		}
	}

	/// <summary>
	/// Entered from createParents and again from DrinkReturnClick. It destroys the drink screen's
	/// forecast and recreates the selector if SelectParentClick destroyed it. Sires and dams are
	/// built by two coroutines whose callbacks can arrive in either order.
	/// </summary>
	void Create_Init()
	{
		ObjectUtil.destroyGameObject( ref breedingForecast_ );
		
		if( breedingSelectParent_ == null )
		{
			breedingSelectParent_ = Instantiate( breedingSelectParentPrefab_ ) as GameObject;
			breedingSelectParent_.transform.parent = transform;
		}
		
		BreedingSelectParent p = breedingSelectParent_.GetComponent<BreedingSelectParent>();
		p.parent_ = this;
		doneSirs_ = false;
		doneDams_ = false;
		
		closeButton_.controlIsEnabled = false;
		
		// Both coroutines read the counts and arrays filled by createParents or by addSir and
		// addDam.
		StartCoroutine(p.setSirs(numSirs_, sirs_, OnFinishCreateSirs));
		StartCoroutine(p.setDams(numDams_, dams_, OnFinishCreateDams));
	}

	void OnFinishCreateSirs()
	{
		doneSirs_ = true;
		createToNext();
	}

	void OnFinishCreateDams()
	{
		doneDams_ = true;
		createToNext();
	}

	public bool createParentsDone()
	{
		return doneSirs_ && doneDams_;
	}

	/// <summary>
	/// Runs after each callback and advances only on the second, so Select is entered once both
	/// lists exist.
	/// </summary>
	void createToNext()
	{
		if (createParentsDone())
		{
			breedingSelectParent_.GetComponent<BreedingSelectParent>().validateParents();
			mode_.Set( State.Select );
		}
	}
	
	//起動ディレイで入力禁止にしてた
	void Select_Init()
	{
		closeButton_.controlIsEnabled = true;
	}

	/// <summary>
	/// Ignored outside the Select state. Finds the selector's chosen horses by comparing with each
	/// array entry and records their indices. If either side is not found, it stays on Select.
	/// </summary>
	public void SelectParentClick()
	{
		if( mode_.Get() != State.Select )
		{
			return;
		}

		BreedingSelectParent obj = breedingSelectParent_.GetComponent<BreedingSelectParent>(); 
		_NetTask.HorseData male = obj.getSelectedMale();
		_NetTask.HorseData female = obj.getSelectedFemale();

		_NetTask.HorseData maleData = null;
		for (int i=0;i<numSirs_;i ++)
		{
			if (male == sirs_[i])
			{
				selectedSir_ = i;
				maleData = sirs_[i];
				break;
			}
		}

		_NetTask.HorseData femaleData = null;
		for (int i=0;i<numDams_;i ++)
		{
			if (female == dams_[i])
			{
				selectedDam_ = i;
				femaleData = dams_[i];
				break;
			}
		}

		if ((maleData == null) || (femaleData == null))
		{
			return;
		}

		// The selector is destroyed before Drink; Create_Init builds a new one if the user
		// returns.
		ObjectUtil.destroyGameObject( ref breedingSelectParent_ );
		
		mode_.Set( State.Drink );
	}

	public _NetTask.HorseData getSelectedSire()
	{
		return getSelectedSire(selectedSir_);
	}

	public _NetTask.HorseData getSelectedDam()
	{
		return getSelectedDam(selectedDam_);
	}

	/// <summary>
	/// Returns null when the index is at or past the count, as with the one-past-the-end default
	/// from createParents.
	/// </summary>
	public _NetTask.HorseData getSelectedSire(int selected)
	{
		if (numSirs_ <= selected)
		{
			return null;
		}
		return sirs_[selected];
	}

	public _NetTask.HorseData getSelectedDam(int selected)
	{
		if (numDams_ <= selected)
		{
			return null;
		}
		return dams_[selected];
	}

	/// <summary>
	/// Item horses (non-zero mItemRarity) store 0, which matches no unique ID on the next
	/// createParents.
	/// </summary>
	public void setSelectedMaleID(_NetTask.HorseData sir)
	{
		if (sir.mItemRarity == 0)
			prevSelectedMaleID_ = sir.mUniqueID;
		else
			prevSelectedMaleID_ = 0;
	}

	public void setSelectedFemaleID(_NetTask.HorseData dam)
	{
		if (dam.mItemRarity == 0)
			prevSelectedFemaleID_ = dam.mUniqueID;
		else
			prevSelectedFemaleID_ = 0;
	}

	public ulong getPrevSelectedMaleID()
	{
		return prevSelectedMaleID_;
	}

	public ulong getPrevSelectedFemaleID()
	{
		return prevSelectedFemaleID_;
	}

	//オカアサンガドレヲノミタイ
	void Drink_Init()
	{
		//BreedingForecast breedingForecast_  は一応出す(forecastするかどうか)
		breedingForecast_ = Instantiate( breedingForecastPrefab_ ) as GameObject;
		// The forecast is shown with the parents first and updated later by drinkSnapped with the
		// chosen items.
		breedingForecast_.transform.parent = transform;
		
		breedingSelectDrink_ = Instantiate( breedingSelectDrinkPrefab_ ) as GameObject;
		breedingSelectDrink_.transform.parent = transform;
		
		BreedingSelectDrink breedSelectDrink = breedingSelectDrink_.GetComponent<BreedingSelectDrink> ();
		// evoCheck is called before SetEvoMixture, and parent_ is set before the parents are
		// passed in.
		breedSelectDrink.evoCheck(this.evoFlag);
		breedSelectDrink.SetEvoMixture(this.evoMixtureFlag);
		breedSelectDrink.parent_ = this;
		
		_NetTask.HorseData sir = getSelectedSire();
		_NetTask.HorseData dam = getSelectedDam();
		
		breedingForecast_.GetComponent<BreedingForecast>().set(sir, dam);
		
		breedSelectDrink.setParents(sir, dam);
		breedSelectDrink.set();
	}

	/// <summary>
	/// Goes back to Create, which rebuilds the parent selector from the existing arrays and keeps
	/// the current selection indices.
	/// </summary>
	public void DrinkReturnClick(){
		
		if( breedingSelectDrink_ != null )
		{
			ObjectUtil.destroyGameObject(ref breedingSelectDrink_);
			mode_.Set( State.Create );
		}

	}
	/// <summary>
	/// lockBreeding_ stops a second confirm dialog and blocks OnClickClose. It is cleared on
	/// cancel, in Result_Init or in Error_Init.
	/// </summary>
	public void DrinkStartClick()
	{
		if (false == lockBreeding_)
		{
			lockBreeding_ = true;
			CommonDialog.CommonDialogDB dialogDB = GameContext.instance.mCommonDialogDB;
			dialogDB.createDialog(CommonDialog.ID.ConfirmBreeding, OnClickDrinkDialog, true, -22.0f);
		}
	}

	/// <summary>
	/// Called with the items chosen so far; forwards them to the forecast, which must still exist.
	/// </summary>
	public void drinkSnapped(_NetTask.OBJECT_TYPE[] items, int numSelected)
	{
		breedingForecast_.GetComponent<BreedingForecast>().set(items, numSelected);
	}

	//混血進化合成ダイアログのオンクリックコール
	public void OnClickDrinkEvoMixture(GameObject dialog, int buttonNo, bool evoMixtureFg, byte[] mEvoBonusSelected)
	{
		// Button 0 only hides the dialog and leaves lockBreeding_ as it was. Any other button
		// records the evo-mixture choice and bonuses, then starts the request.
		if (0 == buttonNo)
		{
			dialog.gameObject.SetActive(false);
		}
		else
		{
			// Kept so Connect_Init can hide the dialog once the request is built.
			this.dialog2 = dialog;
			if( true == evoMixtureFg)
			{
				this.evoMixture = 1;
			}
			else
			{
				this.evoMixture = 0;
			}
			
			if( mEvoBonusSelected.Length == 2)
			{
				for( int i=0;i<mEvoBonusSelected.Length;i++)
				{
					Debug.Log ("mEvoBonusSelected[" + i.ToString() + "]=" + mEvoBonusSelected[i].ToString());
				}

				// Arrays are references, so this shares the caller's array, and the 99 rewrites in
				// Connect_Init change it too.
				this.mEvoBonusSelected = mEvoBonusSelected;
			}
			else
			{
				// Any length other than 2 falls back to the bonus pair {1,1}.
				this.mEvoBonusSelected[0] = 1;
				this.mEvoBonusSelected[1] = 1;
				Debug.Log ("mEvoBonusSelected.Length ERROR!!BonusSelected{1,1}");
			}
			
			mode_.Set( State.Connect );
		}
	}

	/// <summary>
	/// Negative button numbers are ignored. Button 1 confirms and goes to Connect; any other button
	/// closes the dialog and unlocks breeding.
	/// </summary>
	public void OnClickDrinkDialog(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			Destroy(dialog);

			if (1 == buttonNo)
			{
				mode_.Set( State.Connect );
			}
			else
			{
				lockBreeding_ = false;
			}
		}
	}

	/// <summary>
	/// Builds the create-horse request from the selected pair, the user ID and the chosen items. In
	/// evo-mixture mode it also fills the bonus fields and sets mEvoMixture. The request is sent
	/// through task_, which Connect_Proc polls.
	/// </summary>
	public void Connect_Init()
	{
		Debug.Log ("START_CONNECT_INIT");
		
		_NetTask.CreateHorseReqPacket req = new _NetTask.CreateHorseReqPacket();		
		
		//生産メニューから混血進化を起動した場合
		if( this.evoMixture >= 1)
		{
			Debug.Log ("evoMixture =" + this.evoMixture.ToString());
			
			//ボーナスが選ばれていない場合にはエラー
			if( this.mEvoBonusSelected[0] == 99 && this.mEvoBonusSelected[1] == 99 )
			{
				// Example bonus rewrites: {99,99} becomes {1,1}, {99,3} becomes {0,3}, and {2,99}
				// becomes {2,0}.
				this.mEvoBonusSelected[0] = 1;
				this.mEvoBonusSelected[1] = 1;
				Debug.Log ("ERROR!! BonusSelected{1,1}");
			}
			//片方のボーナスが選ばれていない場合、デフォルト値を代入
			else if( this.mEvoBonusSelected[0] == 99 )
			{
				this.mEvoBonusSelected[0] = 0 ;
			}
			else if( this.mEvoBonusSelected[1] == 99 )
			{
				this.mEvoBonusSelected[1] = 0 ;
			}

			req.mEvoBonusSelected[0] = this.mEvoBonusSelected[0];
			req.mEvoBonusSelected[1] = this.mEvoBonusSelected[1];
			req.mEvoMixture = 1;
		}
		
		_NetTask.HorseData sir = getSelectedSire();
		_NetTask.HorseData dam = getSelectedDam();
		req.mSireID = sir.mUniqueID;
		req.mDamID = dam.mUniqueID;
		// Assumes both selections are valid; SelectParentClick only reaches Drink when both were
		// found.
		req.mUserID = GameContext.instance.mUserData.mUserID;
		
		//どれ飲んだか
		breedingSelectDrink_.GetComponent<BreedingSelectDrink>().getSelected(req.mItems);
		
		if( dialog2 != null )
		{
			dialog2.gameObject.SetActive(false) ;
		}
		
		// Input stays locked until Connect_Proc sees STAT_DONE.
		task_ = new _NetTask.TaskBase(req);
		UIManager.instance.LockInput();
	}

	/// <summary>
	/// In evo-mixture mode both parents are removed from the item horses. Otherwise a user horse's
	/// breed count rises by one and is capped at 16 (16 stays 16), and any other horse is removed
	/// as an item horse.
	/// </summary>
	private void updateParentData(_NetTask.HorseData horseData)
	{
		if (evoMixture >= 1)
		{
			sceneFarm_.removeItemHorse(horseData);
		}
		else
		{
			if (horseData.IsUserHorse())
			{
				horseData.mBreedCount++;
				if (horseData.mBreedCount > 16)
				{
					horseData.mBreedCount = 16;
				}
			}
			else
			{
				sceneFarm_.removeItemHorse(horseData);
			}
		}
	}

	/// <summary>
	/// Polls the task every frame and acts only on STAT_DONE; any other status keeps Connect
	/// running.
	/// </summary>
	public void Connect_Proc()
	{
		task_.Proc();
		_NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
		if( stat == _NetTask.TaskBase.TASK_STAT.STAT_DONE )
		{
			_NetTask.CreateHorseRepPacket rep = task_.GetResult() as _NetTask.CreateHorseRepPacket;
			
			// Success leads to PairScene. Breed-count limit and full stable get fixed messages,
			// and any other code is shown as its value.
			State nextState = State.PairScene;
			if( rep.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK )
			{
				foalHorse_ = rep.mHorseData;
				_NetTask.CreateHorseReqPacket req = task_.GetRequest() as _NetTask.CreateHorseReqPacket;
				
				//add to userData
				_NetTask.DataSyncHelper help = new _NetTask.DataSyncHelper(GameContext.instance.mUserData);
				help.Update(req, rep);

				_NetTask.HorseData sir = getSelectedSire();
				_NetTask.HorseData dam = getSelectedDam();

				updateParentData(sir);
				updateParentData(dam);

				Debug.Log ("evoMixture=" + evoMixture.ToString());
				// Resets the bonus choices, so a later request starts from zeros instead of the 99
				// markers.
				mEvoBonusSelected = new byte[2];
			}
			else if( rep.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_BREEDCOUNT_LIMIT )
			{
				nextState = State.Error;
				errorMsg_ = "\n特殊生産回数を越えているため\n生産が失敗しました。";
			}
			else if( rep.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_STABLE_NUM_NOT_ENOUGH )
			{
				nextState = State.Error;
				errorMsg_ = "\n厩舎が一杯のため\n失敗しました。\n最低1頭分の空きが必要となります。";
			}
			else
			{
				nextState = State.Error;
				errorMsg_ = "Breed Error:" + rep.mServerResult.reply_code.ToString();
			}
			// Every completed reply ends the task, frees it and unlocks input before the state
			// change.
			task_.Term();
			task_ = null;
			UIManager.instance.UnlockInput();
			mode_.Set( nextState );
		}
	}

	////////////////////////////////////////////////////////////
	// pair scene
	////////////////////////////////////////////////////////////

	public void PairScene_Init()
	{
		// Clears the drink UI, hides the background and GUI camera, spawns the pair cutscene with
		// its own BGM, and colours the two horse models from the selected parents.
		ObjectUtil.destroyGameObject( ref breedingSelectDrink_ );
		ObjectUtil.destroyGameObject( ref breedingForecast_ );

		background_.SetActive(false);
		GameContext.instance.mGUICamera.gameObject.SetActive(false);
		scene_ = Instantiate( pairScenePrefab_ ) as GameObject;
		
		sceneFarm_.stopBGM();
		bgm_ = Instantiate( bgmPairScenePrefab_ ) as GameObject;
		bgm_.transform.parent = transform;
		bgm_.GetComponent<AudioFadeEffect>().play();
		
		// count_ is the seconds timer for this scene and is advanced in PairScene_Proc.
		count_ = 0;

		Transform pairSire = scene_.transform.Find("BreedingHorse_male");
		_NetTask.HorseData sir = getSelectedSire ();
		if (null != pairSire && null != sir)
		{
			HiHorseTexAcce hiHorseTex = pairSire.gameObject.GetComponentInChildren<HiHorseTexAcce>();
			hiHorseTex.setHorseColor(sir.mFurColor, sir.mFaceMarking, sir.mFrontHair);
		}
		Transform pairDam = scene_.transform.Find("BreedingHorse_female");
		_NetTask.HorseData dam = getSelectedDam ();
		if (null != pairDam && null != dam)
		{
			HiHorseTexAcce hiHorseTex = pairDam.gameObject.GetComponentInChildren<HiHorseTexAcce>();
			hiHorseTex.setHorseColor(dam.mFurColor, dam.mFaceMarking, dam.mFrontHair);
		}

		// Mouse input in the editor and the Windows player, touch input elsewhere.
		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			customInput_ = new CustomInputMouse();
		}
		else
		{
			customInput_ = new CustomInput();
		}

		skip_ = false;
	}

	public void PairScene_Proc()
	{
		customInput_.update();

		// A tap skips only once, only after SkipTime seconds, and only if no fade is running.
		// Skipping stops the BGM, clears bgm_ and starts the fade.
		if (false == skip_ && SkipTime <= count_ && null == fade_ && 0 < customInput_.getTapCount(0))
		{
			skip_ = true;
			count_ = 0;
			bgm_.GetComponent<AudioFadeEffect>().stop(true);
			bgm_ = null;
			GameContext.instance.mGUICamera.gameObject.SetActive(true);
			fade_ = Instantiate( fadePrefab_ ) as GameObject;
			fade_.transform.parent = transform;
		}

		// After a skip, count_ restarts from 0 and BreedScene begins once it passes SkipTime (1
		// second).
		if (skip_)
		{
			if( SkipTime < count_ )
			{
				mode_.Set( State.BreedScene );
			}
			else
			{
				count_ += Time.deltaTime;
			}
		}
		else
		{
			// Without a skip, after 13.33 seconds a fade is created once while the BGM still
			// plays, and BreedScene begins when the BGM has finished.
			if( PairSceneTime <= count_ )
			{
				if (bgm_.GetComponent<AudioFadeEffect>().isPlaying())
				{
					if (null == fade_)
					{
						GameContext.instance.mGUICamera.gameObject.SetActive(true);
						fade_ = Instantiate( fadePrefab_ ) as GameObject;
						fade_.transform.parent = transform;
					}
				}
				else
				{
					mode_.Set( State.BreedScene );
				}
			}
			else
			{
				count_ += Time.deltaTime;
			}
		}
	}

	void PairScene_Term()
	{
		customInput_ = null;
	}

	////////////////////////////////////////////////////////////
	// breed scene
	////////////////////////////////////////////////////////////

	public void BreedScene_Init()
	{
		// Replaces the pair cutscene with the breed cutscene, stops any fade, and colours the dam
		// and foal models; the foal uses the server's reply data.
		ObjectUtil.destroyGameObject( ref scene_ );
		GameContext.instance.mGUICamera.gameObject.SetActive(false);
		scene_ = Instantiate( breedScenePrefab_ ) as GameObject;
		GameContext.instance.mGUICamera.gameObject.SetActive(true);

		if (null != fade_)
		{
			fade_.GetComponent<CommonFade>().stop();
			fade_ = null;
		}

		HiHorseTexAcce hiHorseTex = scene_.GetComponentInChildren<HiHorseTexAcce>();
		_NetTask.HorseData dam = getSelectedDam();
		if (null != hiHorseTex && null != dam)
		{
			hiHorseTex.setHorseColor(dam.mFurColor, dam.mFaceMarking, dam.mFrontHair);
		}

		FoalTexAcce foalTex = scene_.GetComponentInChildren<FoalTexAcce>();
		if (null != foalTex)
		{
			foalTex.m_skinIndex = foalHorse_.mFurColor;
			foalTex.m_facemarkIndex = foalHorse_.mFaceMarking;
		}

		count_ = 0.0f;
	}

	public void BreedScene_Proc()
	{
		count_ += Time.deltaTime;
		// Example: at count_ 5.01 the timer becomes float.MinValue, and adding deltaTime keeps it
		// far below 5, so takeSS starts only once.
		if( BreedSceneTime <= count_ )
		{
			//フレーム終わりに取るので、もっかい該当のフレームだったら抜けるって感じで。
			count_ = float.MinValue;
			StartCoroutine( takeSS() );
		}
	}

	IEnumerator takeSS()
	{
		// Waits until the frame has rendered so the screenshot contains the finished image.
		yield return new WaitForEndOfFrame();
		
		foalTexture_ = BreedingNameEntry.takeSS();

		// One more frame passes before Name, so the capture completes before the cutscene is
		// destroyed in Name_Init.
		yield return 0;
		
		mode_.Set( State.Name );
	}

	////////////////////////////////////////////////////////////
	// name
	////////////////////////////////////////////////////////////

	public void Name_Init()
	{
		// Opens the name-entry dialog with the foal, its parents and the screenshot, then moves
		// straight on to NameConnect.
		ObjectUtil.destroyGameObject( ref scene_ );

		GameObject obj = Instantiate(nameDialogPrefab_) as GameObject;
		BreedingNameEntry nameEntry = obj.GetComponent<BreedingNameEntry>();
		nameEntry.set(foalHorse_);
		nameEntry.setParent(getSelectedSire(), getSelectedDam());
		nameEntry.clickDelegate_ = Name_Click;
		nameEntry.setImage(foalTexture_);
		nameEntry.playBGM();
		obj.transform.parent = transform;

		// NameConnect does nothing; the sequence waits there until Name_Click moves to Result.
		mode_.Set( State.NameConnect );
	}
	
	/// <summary>
	/// Clearing the delegate stops a second click from moving to Result again.
	/// </summary>
	public void Name_Click(BreedingNameEntry nameEntry)
	{
		nameEntry.clickDelegate_ = null;

		mode_.Set( State.Result );
	}




	/// <summary>
	/// Empty handler for the waiting state between name entry and its click.
	/// </summary>
	public void NameConnect_Init()
	{
	}



	////////////////////////////////////////////////////////////
	// result
	////////////////////////////////////////////////////////////

	public void Result_Init()
	{
		// Shows the new-horse dialog; the foal is passed through setParam before createDialog.
		lockBreeding_ = false;
		CommonDialog.CommonDialogDB dialogDB = GameContext.instance.mCommonDialogDB;
		dialogDB.setParam(foalHorse_);
		dialog_ = dialogDB.createDialog(CommonDialog.ID.NewboneToCenter, Result_Click, true, DialogZOffset);
	}

	/// <summary>
	/// Negative results are ignored; otherwise the farm BGM restarts and the sequence closes.
	/// </summary>
	public void Result_Click(GameObject dialog, int result)
	{
		if (0 <= result)
		{
			sceneFarm_.playBGM();
			ObjectUtil.destroyGameObject( ref scene_ );
			close();
		}
	}

	////////////////////////////////////////////////////////////
	// error
	////////////////////////////////////////////////////////////

	public void Error_Init()
	{
		// Unlocks breeding and shows errorMsg_ from Connect_Proc in a dialog.
		lockBreeding_ = false;
		dialog_ = CommonDialog.createInstance( false, true, false, null, errorMsg_, OnClickError, null, null, true, DialogZOffset, true);
	}

	public void OnClickError(GameObject dialog, int buttonNo)
	{
		if (0 <= buttonNo)
		{
			ObjectUtil.destroyGameObject(ref dialog_);
			sceneFarm_.playBGM();
			close();
		}
	}

	/// <summary>
	/// Ignored while a breed is confirmed or in flight.
	/// </summary>
	public void OnClickClose(IUIObject obj)
	{
		if (false == lockBreeding_)
		{
			close();
		}
	}

	/// <summary>
	/// Tears down the sequence and hands control back to the farm scene.
	/// </summary>
	void close()
	{
		// In evo-mixture mode it resets the flag and changes to the main scene, skipping the
		// teardown below.
		if (evoMixture >= 1)
		{
			evoMixture = 0;
			GameContext.instance.ChangeScene(GameContext.Scene.Main);
			return;
		}

		sceneFarm_.endSeqBleeding();
		ObjectUtil.destroyTask(ref task_);
		ObjectUtil.destroyGameObject( ref dialog_ );
		ObjectUtil.destroyGameObject( ref breedingForecast_ );
		ObjectUtil.destroyGameObject( ref breedingSelectParent_ );
		ObjectUtil.destroyGameObject( ref breedingSelectDrink_ );
		ObjectUtil.destroyGameObject( ref scene_ );
		// The texture comes from takeSS and is destroyed here.
		if (foalTexture_ != null)
		{
			Destroy(foalTexture_);
			foalTexture_ = null;
		}
		GameContext.instance.mGUICamera.gameObject.SetActive(true);
		GameContext.unloadAssets();
	}



	/// <summary>
	/// Holds the result dialog or the error dialog, whichever is open.
	/// </summary>
	UnityEngine.GameObject dialog_;
	UnityEngine.GameObject breedingForecast_;			//フォアキャスト

	/// <summary>
	/// Z offset passed when creating the result and error dialogs.
	/// </summary>
	private const float DialogZOffset = -10.0f;

	public Scene_Farm sceneFarm_;
	public SpriteText textFarmName_;
	public SpriteText textNumHorses_;
	
	public UnityEngine.GameObject background_;
	public UnityEngine.GameObject breedingForecastPrefab_;
	public UnityEngine.GameObject breedingSelectParentPrefab_;
	public UnityEngine.GameObject breedingSelectDrinkPrefab_;
	public UnityEngine.GameObject nameDialogPrefab_;
	
	public UnityEngine.GameObject pairScenePrefab_;
	public UnityEngine.GameObject breedScenePrefab_;
	
	public UnityEngine.GameObject bgmPairScenePrefab_;

	public UnityEngine.GameObject fadePrefab_;
	
	public UIButton closeButton_;


	
	UnityEngine.GameObject breedingSelectParent_;
	UnityEngine.GameObject breedingSelectDrink_;

	/// <summary>
	/// The counts can be smaller than the array lengths after addSir or addDam, so code must loop
	/// to the counts, not to Length.
	/// </summary>
	int numSirs_ = 0;
	_NetTask.HorseData[] sirs_ = null;
	int numDams_ = 0;
	_NetTask.HorseData[] dams_ = null;

	/// <summary>
	/// Indices into sirs_ and dams_; values at or past the count mean no selection.
	/// </summary>
	public int selectedSir_ = 0;
	public int selectedDam_ = 0;

	UnityEngine.GameObject scene_;
	_NetTask.TaskBase task_;
	_NetTask.HorseData foalHorse_;
	/// <summary>
	/// Seconds timer shared by the pair and breed scenes; BreedScene_Proc parks it at
	/// float.MinValue.
	/// </summary>
	float count_;
	
	UnityEngine.GameObject bgm_;
	UnityEngine.GameObject fade_;
	UnityEngine.Texture2D foalTexture_;
	
	string errorMsg_;
	/// <summary>
	/// Set by DrinkStartClick and cleared on cancel, result or error.
	/// </summary>
	bool lockBreeding_ = false;
}
