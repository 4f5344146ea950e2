/*
 * Runs the farm screen: Start counts the extra farms, selects the current farm, wires the menu
 * buttons unless a tutorial is running, and starts fetching that farm's breeding horses.
 * getHorseData polls a TaskBase once per frame, fills breedHorses_ sorted by ID, refreshes the UI
 * and may raise a relief quest through noHorseNoLife and checkBreedingHorses. Menu buttons load
 * the breeding or stalking scene additively, open the retire list or change scene; the matching
 * end methods restore farmMain_ and the camera. loading_, task_, segObject_ and
 * getBreedingHorseData_ together decide which menu actions can start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using _NetTask;

// 牧場のメイン シーン
public class Scene_Farm : MonoBehaviour
{
    /// <summary>
    /// Each value is used as an index into SceneName, so the order must match: Breeding loads
    /// "Scene_Breed" and Stalking loads "Scene_Stalk".
    /// </summary>
    private enum FarmScene
    {
        Breeding,
        Stalking,
    }

    private static readonly string[] SceneName = new string[]
    {
        "Scene_Breed",
        "Scene_Stalk",
    };

    public GameObject mCommonDialog;
    /// <summary>
    /// Set in Start from QuestMng; when false, every menu button is disabled and no horse fetch is
    /// started.
    /// </summary>
    public bool isNotTutoria_ = true;

	public UnityEngine.Camera mainCamera_;
	public GameObject farmMain_;
	/// <summary>
	/// False until a fetch succeeds; OnClickMenuButton allows breeding, stalking, the retire list,
	/// farm change and rename only while it is true.
	/// </summary>
	public bool getBreedingHorseData_ = false;
	public GameObject nameEntryPrefab_;
	// button objects.
	public UIButton buttonBleeding_;
	public UIButton buttonStalking_;
	public UIButton buttonRetireList_;
	public UIButton buttonRename_;
	public UIButton buttonMoveRetire_;
	public UIButton buttonChangeFarm_;
	public UIButton buttonReturnToTraining_;
	// text objects.
	public SpriteText textFarmName_;
	public SpriteText textNumHorses_;
	public FarmChangePanel farmChangePanel_;

	public GameObject retireHorseListPrefab_;
	public GameObject farmGatchaDialogPrefab_;

	/// <summary>
	/// breedHorses_ holds the current farm's user horses from the last fetch, in ascending
	/// mUniqueID order; itemHorses_ holds the user's retired item horses, highest mItemRarity
	/// first.
	/// </summary>
	public tormerex.Array<HorseData> breedHorses_ = new tormerex.Array<HorseData>();
	public tormerex.Array<HorseData> itemHorses_ = new tormerex.Array<HorseData>();

	/// <summary>
	/// Root object of the additively loaded breeding or stalking scene; while it is set, no other
	/// sub-scene can start.
	/// </summary>
	private GameObject segObject_;

	// 各所で必要なので
	public int stalls_;
	/// <summary>
	/// updateActiveStatus counts into activeHorses_, and updateStallStatus counts extra facilities
	/// into stalls_.
	/// </summary>
	public int activeHorses_;

	public GameObject farmPrefab_;
	public GameObject farmHorsePrefab_;
	public GameObject bgmPrefab_;

	/// <summary>
	/// 0 is the default farm and 1 to numExtraFarms_ are the extra farms; Start caps the saved
	/// choice with Mathf.Min, e.g. saved farm 3 with 2 extra farms gives 2.
	/// </summary>
	public int currentFarmId_;
	/// <summary>
	/// Count of owned extra farms, capped at 10; at 0 the rename, move-retire and change-farm
	/// buttons are hidden.
	/// </summary>
	private int numExtraFarms_ = 0;
	private int numMaxHorsesInDefault_;
	/// <summary>
	/// Per-farm horse counts from the last successful fetch, handed to farmChangePanel_.
	/// </summary>
	private uint[] numHorsesInFarm_;

	private AudioFadeEffect bgm_;

	// UserData
	TaskBase task_;
	/// <summary>
	/// Camera Euler angles captured at Start; Update then adds gyro rotation to the yaw each frame.
	/// </summary>
	Vector3 initCameraRotation_;
	AsyncOperation asyncOp_ = null;
	/// <summary>
	/// True from startSeqBleeding or startSeqStalking until loadScene finishes.
	/// </summary>
	bool loading_ = false;

	/// <summary>
	/// Pads the one-based number to two characters, then adds a dot and the stored name: id 0 with
	/// name N gives " 1. N".
	/// </summary>
	public static string getFarmNameWithPrefix(int id)
	{
		var strBuilder = GameStatic.getTempStrBuilder();

		strBuilder.AppendFormat("{0,2}. {1}", id + 1, GameStatic.getPrefFarmName(id));

		return strBuilder.ToString();
	}

	/// <summary>
	/// Creates the BGM object only when none is held, so repeated calls do nothing; stopBGM clears
	/// bgm_ so that the next call creates a new instance.
	/// </summary>
	public void playBGM() 
	{
		if(bgm_ == null)
		{
			GameObject gmb = GameObject.Instantiate(bgmPrefab_) as GameObject;
			gmb.transform.parent = this.transform;
			bgm_ = gmb.GetComponent<AudioFadeEffect>();
			bgm_.play();
		}
	}
	
	public void stopBGM()
	{
		if(bgm_ != null)
		{
			bgm_.stopOverScene();
			bgm_ = null;
		}
	}

	// Use this for initialization
	void Awake () 
	{
		// トレーニング後 帰ってきた時はここでアンロード
		GameContext.unloadAssets();
	}
	
	/// <summary>
	/// Runs across two frames: the first sets up the camera, farm count and buttons and may start
	/// getHorseData; after a yield it looks for an unnamed horse and then starts updateLoad.
	/// </summary>
	IEnumerator Start () 
	{
		LogObject.addEnterLog(LogObject.LogPrefKey.LogFarm);

		// ジャイロを有効にしときます。
		if (SystemInfo.supportsGyroscope && ! Input.gyro.enabled)
			Input.gyro.enabled = true;

		// 初期位置保存しとく
		initCameraRotation_ = mainCamera_.transform.localRotation.eulerAngles;

		GameContext gameContext = GameContext.instance;
		gameContext.setMainCamera(mainCamera_);
		
		// Capacity shown for farm 0 in setNumHorsesText and passed to the farm change panel.
		numMaxHorsesInDefault_ = GameContext.instance.getMaxRetireHorses();
		numExtraFarms_ = 0;
		var inventories = gameContext.mUserData.mInventories;
		// If more than one EXTRA_FARM entry exists, the last one wins; an mNum of 12 gives 10.
		foreach(var obj in inventories)
		{
			if((uint)OBJECT_TYPE.EXTRA_FARM == obj.mObjectType)
				numExtraFarms_ = Mathf.Min(10, (int)obj.mNum);
		}

		// 追加牧場がないなら 牧場名変更 他牧場ボタンは隠す
		if(numExtraFarms_ <= 0) 
		{
			buttonRename_.gameObject.SetActive(false);
			buttonMoveRetire_.gameObject.SetActive(false);
			buttonChangeFarm_.gameObject.SetActive(false);
		}

		// 選択牧場IDを読み込む
		currentFarmId_ = Mathf.Min(GameStatic.getLastSelectedFarm(), numExtraFarms_);
		// ロードできなかったら0になる
		gameContext.mRetireOrderLog.loadRetire(currentFarmId_);
		setRenameButton();

		//経過に合わせて、ここが実行されるか変更する。
		this.isNotTutoria_ = !QuestMng.instance.isInvokeTutorial();
		// Outside a tutorial the handlers, click sounds, counters and horse fetch are set up; in a
		// tutorial the buttons are only disabled.
		if(this.isNotTutoria_)
		{
			//ボタンを抑止中のハンドラー変更する。
			buttonBleeding_.SetValueChangedDelegate(OnClickMenuButton);
			buttonStalking_.SetValueChangedDelegate(OnClickMenuButton);
			buttonRetireList_.SetValueChangedDelegate(OnClickMenuButton);
			buttonMoveRetire_.SetValueChangedDelegate(OnClickMenuButton);
			buttonReturnToTraining_.SetValueChangedDelegate(OnClickMenuButton);
			buttonChangeFarm_.SetValueChangedDelegate(OnClickMenuButton);
			AudioDB audioDB = GameContext.instance.mAudioDB;
			AudioSource asTopMenu = audioDB.get( AudioDB.Category.System, (int)AudioDB.System.window_open_a );
			AudioSource asMenu = audioDB.get( AudioDB.Category.System, (int)AudioDB.System.ok );
			buttonBleeding_.soundOnClick = asMenu;
			buttonStalking_.soundOnClick = asMenu;
			buttonRetireList_.soundOnClick = asMenu;
			buttonMoveRetire_.soundOnClick = asMenu;
			buttonChangeFarm_.soundOnClick = asMenu;
			buttonReturnToTraining_.soundOnClick = asTopMenu;

			// Hidden here and shown again after the yield, unless an unnamed horse exists and a
			// quest or the horse-making tutorial is active.
			buttonReturnToTraining_.gameObject.SetActive(false);

			updateStallStatus();
			updateActiveStatus();
			StartCoroutine(getHorseData());
		}
		else
		{
			//ボタンを抑止する。
			this.buttonBleeding_.controlIsEnabled = false;
			this.buttonStalking_.controlIsEnabled = false;
			this.buttonRetireList_.controlIsEnabled = false;
			this.buttonMoveRetire_.controlIsEnabled = false;
			this.buttonChangeFarm_.controlIsEnabled = false;
			this.buttonReturnToTraining_.controlIsEnabled = false;
		}

		// One frame later, a horse named "-" counts as unnamed; if there are several, the last one
		// in mHorseData is used.
		yield return 0;
		{
			bool bTemp = false;
			HorseData tempHorse = null;
			for(int i=0; i < gameContext.mUserData.mHorseData.Length; i++)
			{
				if(gameContext.mUserData.mHorseData[i].mName == "-")
				{
					bTemp = true;
					tempHorse = GameContext.instance.mUserData.mHorseData[i];
				}
			}
			if(bTemp == true)
			{
				QuestMng qMng = QuestMng.instance;
				bool bQuest = false;
				for(uint i = 0; i < gameContext.mUserData.mQuestDataLen; i++)
				{
					// If QUEST_NORMAL_106 is in the quest list, that quest is invoked and the name
					// entry dialog is not opened.
					if(gameContext.mUserData.mQuestData[i].mQuestID == QUEST_ID.QUEST_NORMAL_106)
					{
						qMng.UpdateQuestData(gameContext.mUserData.mQuestData);
						QUEST_ID id = gameContext.mUserData.mQuestData[i].mQuestID;
						qMng.InvokeQuest(id);
						bQuest = true;
						break;
					}
				}
				gameContext.mQuestMng.InvokeTutorial();
				// A horse-making tutorial or any active quest started by InvokeTutorial also
				// suppresses the name entry dialog.
				if( qMng.isInvokeHorseMakeTutorial() || qMng.isInvokeQuest() )
				{
					bQuest = true;
				}
				if(bQuest == false)// クエストがない
				{
			    	// Name entry dialog for the unnamed horse; OnFinishNameEntry destroys it when
			    	// its delegate fires.
			    	GameObject gob = GameObject.Instantiate(nameEntryPrefab_) as GameObject;
			    	gob.GetComponent< BreedingNameEntry >().set(tempHorse);
					gob.GetComponent< BreedingNameEntry >().setImage(null);
					gob.GetComponent< BreedingNameEntry >().clickDelegate_ = OnFinishNameEntry;

					buttonReturnToTraining_.gameObject.SetActive(true);
				}
			}
			else
			{
				buttonReturnToTraining_.gameObject.SetActive(true);
			}
		}

		StartCoroutine(updateLoad());
	}
	
	/// <summary>
	/// Turns the gyro rate into camera yaw each frame and keeps yaw within -180 to 180, e.g. 185
	/// becomes -175 and -190 becomes 170.
	/// </summary>
	void Update ()
	{
		if ( Input.gyro.enabled )
		{
			// Frames whose rate vector is longer than 30 are skipped, since the check compares the
			// squared length with 900; the Y rate is doubled and its sign flips in LandscapeLeft.
			Vector3 rotationSpeed = Input.gyro.rotationRate;

			//早すぎる動きは無視
			if ( rotationSpeed.sqrMagnitude > 900 )
				return;
			
			// Y 軸の補正
			rotationSpeed.y *= 2;
			
			// 左横持ちならプラスマイナス反転
			if (Screen.orientation == ScreenOrientation.LandscapeLeft)
				initCameraRotation_.y -= rotationSpeed.y;
			else
				initCameraRotation_.y += rotationSpeed.y;
			
			// 180度を超えたら逆に回す
			if ( initCameraRotation_.y > 180 )
				initCameraRotation_.y -= 360;
			// -180度を超えたら逆に回す
			else if ( initCameraRotation_.y < - 180 )
				initCameraRotation_.y += 360;			
			
			//本体座標の回転で動かす
			mainCamera_.transform.localRotation = Quaternion.Euler( initCameraRotation_ );
		}
	}

	/// <summary>
	/// Waits one frame, starts the BGM, places the farm grounds and the display horse under
	/// farmMain_, and only then opens the wipe.
	/// </summary>
	IEnumerator updateLoad()
	{
		yield return 0;
		playBGM();

		// 敷地
		GameObject gob = GameObject.Instantiate(farmPrefab_) as GameObject;
		gob.transform.parent = farmMain_.transform;

		// 馬装飾情報を取得
		gob = GameObject.Instantiate(farmHorsePrefab_) as GameObject;
		gob.transform.parent = farmMain_.transform;

		HiHorseTexAcce horseTexAcce = gob.GetComponentInChildren< HiHorseTexAcce >();
		if(null != horseTexAcce)
		{
			// Integer Random.Range excludes the upper bound, so colorID is 0 to 12.
			int colorID = UnityEngine.Random.Range(0, 13);
			horseTexAcce.setHorseColor( colorID, 0, 0 );
		}
		// カーテンを空ける
		LevelLoader.startWipeOut();
	}
			
	private void OnFinishNameEntry(BreedingNameEntry nameEntry)
	{
		GameObject.Destroy(nameEntry.gameObject);
	}

	/// <summary>
	/// Clears getBreedingHorseData_ first so actions that need horse data stay blocked, then polls
	/// the task once per frame until it is destroyed; on a failed reply the task is still destroyed
	/// and the flag stays false.
	/// </summary>
	IEnumerator getHorseData ()
	{
		getBreedingHorseData_ = false;
		yield return 0;
		GameContext gameContext = GameContext.instance;
		FetchBreedingHorseReqPacket packet = new FetchBreedingHorseReqPacket();
		packet.mUserID = gameContext.mUserData.mUserID;
		packet.mFarmID = currentFarmId_;
		// While task_ is set, OnClickMenuButton ignores every button, and OnDestroy destroys the
		// task.
		task_ = new TaskBase(packet);
		while (task_ != null)
		{
			task_.Proc();
			
			switch(task_.GetStat())
			{
			case TaskBase.TASK_STAT.STAT_DONE:
				FetchBreedingHorseRepPacket ret = task_.GetResult() as FetchBreedingHorseRepPacket;
				if (ret.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK)
				{
					breedHorses_.clear();
					breedHorses_.reserve((int) ret.mHorseDataLen);
					for (uint iii = 0; iii < ret.mHorseDataLen; iii++)
					{
						// Empty slots, horses that are not the user's and ID 0 are skipped, so
						// breedHorses_ can end up shorter than mHorseDataLen.
						if(ret.mHorseData[iii] == null || ret.mHorseData[iii].IsUserHorse() == false || ret.mHorseData[iii].mUniqueID == 0)
							continue;
						breedHorses_.pushBack(ret.mHorseData[iii]);
					}
					// HorseCmpFunc is a less-than test on mUniqueID, which gives ascending ID
					// order.
					breedHorses_.sort(HorseCmpFunc);
					getBreedingHorseData_ = true;
					FetchBreedingHorseReqPacket request = task_.GetRequest() as FetchBreedingHorseReqPacket;
					new DataSyncHelper(GameContext.instance.mUserData).Update(request, ret);
					numHorsesInFarm_ = ret.mHorseNum;

					// Order matters here: levels and the count text read breedHorses_, and
					// noHorseNoLife reads itemHorses_, which resetItemHorses has just rebuilt.
					setHorseLevels();
					setNumHorsesText();
					resetItemHorses();

					noHorseNoLife();
				}
				ObjectUtil.destroyTask(ref task_);
				break;
				
			default:
				break;
			}
			
			yield return 0;
		}
	}

	/// <summary>
	/// Counts only non-null facilities of type BUILD_EXTRA_FAC.
	/// </summary>
	void updateStallStatus()
	{
		stalls_ = 0;
		foreach (var fac in GameContext.instance.mUserData.mFacilities)
		{
			if (fac == null)
				continue;
			if (fac.mType != (uint)OBJECT_TYPE.BUILD_EXTRA_FAC)
				continue;

			++stalls_;
		}
	}
	
	/// <summary>
	/// Counts owned horses that are not item horses (mItemRarity 0), have a nonzero ID and have
	/// mRetired 0; it runs at Start and again after breeding ends.
	/// </summary>
	void updateActiveStatus()
	{
		activeHorses_ = 0;
		foreach (HorseData horse in GameContext.instance.mUserData.mHorseData)
		{
			if (horse.mItemRarity != 0 || horse.mUniqueID == 0 || horse.mRetired != 0)
				continue;

			++activeHorses_;
		}
	}

	/// <summary>
	/// Turns the gyro off, drops any pending fetch and unloads assets, since the next scene is
	/// about to load.
	/// </summary>
	void OnDestroy ()
	{
		// ジャイロ有効にしてたら戻しておく。
		if (SystemInfo.supportsGyroscope)
			Input.gyro.enabled = false;
		
		ObjectUtil.destroyTask(ref task_);

		// Messages are cleared only when GameContext still exists at teardown.
		if (GameContext.Exists())
		{
			GameContext gameContext = GameContext.instance;
			gameContext.clearMessages();
		}

		// 別のシーンへ行くのでアンロード
		GameContext.unloadAssets();
	}

	private static bool HorseCmpFunc(HorseData v0, HorseData v1)
	{
		return v0.mUniqueID < v1.mUniqueID;
	}

	/// <summary>
	/// Overwrites each horse's mHorseLevel with its rarity from DOCMParam, cast to a byte.
	/// </summary>
	public void setHorseLevels() 
	{
		for(int i=0;i<breedHorses_.Size;i++) {
			breedHorses_[i].mHorseLevel = ( byte )DOCMParam.GetHorseRarity( breedHorses_[i] );
		}
	}

    public void setNumHorsesText()
    {
        setNumHorsesText(textFarmName_, textNumHorses_);
    }

    public void setNumHorsesText(SpriteText name, SpriteText num)
    {
        // Farm 0 uses numMaxHorsesInDefault_ and any extra farm uses 50, e.g. 7 horses on farm 0
        // with capacity 20 shows " 7/20"; the numbered prefix appears only when extra farms exist.
        int maxHorses = currentFarmId_ <= 0 ? numMaxHorsesInDefault_ : 50;  // 50か20だからいいだろう

        num.Text = string.Format("{0,2}/{1,2}", breedHorses_.Size, maxHorses);

        var strBuilder = GameStatic.getTempStrBuilder();
        if (0 < numExtraFarms_)
            strBuilder.AppendFormat("{0,2}. {1}", currentFarmId_ + 1, GameStatic.getPrefFarmName(currentFarmId_));
        else
            strBuilder.AppendFormat("{0}", GameStatic.getPrefFarmName(currentFarmId_));

        name.Text = strBuilder.ToString();
    }

	/// <summary>
	/// Flags that are already true stay true, so results build up across calls and farms; returns
	/// true once both sexes have been seen.
	/// </summary>
	private bool checkHorses(ref bool male, ref bool female, HorseData[] horses)
	{
		for (int i = 0; i < horses.Length; ++i)
		{
			HorseData user = horses[i];
			if (user == null || !user.IsUserHorse() || user.mUniqueID == 0)
				continue;

			int min, max;
			BreedingParam.GetBreedingMax(out min, out max, user.mBreedPoint);
			// Remaining breedings equal the min from GetBreedingMax minus mBreedCount; e.g. min 5
			// and 5 breedings gives 0, and that horse is skipped.
			int resMax = min - user.mBreedCount;
			if (resMax <= 0)
				continue;

			if (user.mSexType == (byte)DOCMParam.SEX_TYPE.SEX_TYPE_MALE)
				male = true;
			if (user.mSexType == (byte)DOCMParam.SEX_TYPE.SEX_TYPE_FEMALE)
				female = true;
		}
		return male && female;
	}

	// (option) アイテム馬 or クイックライフラインで２頭のオス or メスを用意できない
	// (廃用リストから) そのような馬がいるかどうかチェックし
	// オス・メス１頭ずつそろっていたらこっそり戻す
	// そろっていなかったら所定のクエストを発動する。
	IEnumerator checkBreedingHorses(bool itemMale, bool itemFemale)
	{
		// Input stays locked while each farm is fetched, one at a time; it is unlocked on the
		// early exit and after the loop.
		UIManager.instance.LockInput();

		GameContext gameContext = GameContext.instance;
		bool male = itemMale;
		bool female = itemFemale;
		// Uses <= so that farm 0 and every extra farm are checked, starting from the item-horse
		// flags.
		for (int i = 0; i <= numExtraFarms_; ++i)
		{
			TaskBase task = new TaskBase(new FetchBreedingHorseReqPacket() {
					mUserID = gameContext.mUserData.mUserID,
					mFarmID = i,
				});
			while (task != null)
			{
				task.Proc();
				
				switch(task.GetStat())
				{
				case TaskBase.TASK_STAT.STAT_DONE:
					FetchBreedingHorseRepPacket ret = task.GetResult() as FetchBreedingHorseRepPacket;
					// checkHorses runs only on an OK reply because && short-circuits; a failed
					// farm adds nothing and the search moves on to the next farm.
					if (ret.mServerResult.reply_code == SERVER_RESULT.SERVER_RESULT_OK && checkHorses(ref male, ref female, ret.mHorseData))
					{
						ret = null;
						ObjectUtil.destroyTask(ref task);
						GameContext.GC();
                        UIManager.instance.UnlockInput();
                        yield break;
					}
					ObjectUtil.destroyTask(ref task);
					break;
					
				default:
					break;
				}
				
				yield return 0;
			}
		}

		GameContext.GC();
        UIManager.instance.UnlockInput();

        if (!male || !female)
		{
			ObjectData isObject = new ObjectData();
			isObject.mObjectType = (ushort)OBJECT_TYPE.HORSE;
			isObject.mNum = 0;
			
			QuestData qData = new QuestData();
			qData.mQuestID = QUEST_ID.QUEST_NO_HORSE_RELIEFE;
			qData.mObject[0] = isObject;
			for(int i=0; i<qData.mValue.Length; i++)
			{
				qData.mValue[i] = 0;
			}
			qData.mStartDateTime = 0;
			qData.mCompleted = 0;
			
			
			// Grows mQuestData by one and keeps mQuestDataLen equal to the new length, e.g. 4
			// quests become 5 with the relief quest at index 4.
			int numQuest = gameContext.mUserData.mQuestData.Length;
			System.Array.Resize(ref gameContext.mUserData.mQuestData, numQuest + 1);
			gameContext.mUserData.mQuestData[numQuest] = qData;
			gameContext.mUserData.mQuestDataLen = (uint) numQuest + 1;
			QuestMng.instance.InvokeQuest(qData.mQuestID);
		}
	}

	/// <summary>
	/// Returns early during a tutorial or quest, or when the user owns any non-item horse with a
	/// nonzero ID; otherwise it checks item horses for both sexes before searching the farms.
	/// </summary>
	void noHorseNoLife()
	{
		//チュートリアル中の場合には、実行しない。
		if(QuestMng.instance.isInvokeTutorial())
		{
			return;
		}
		//クエスト中の場合には、実行しない。
		if(QuestMng.instance.isInvokeQuest())
		{
			return;
		}

		GameContext gameContext = GameContext.instance;
		for (int i = 0; i < gameContext.mUserData.mHorseData.Length; ++i)
		{
			var horse = gameContext.mUserData.mHorseData[i];
			if (horse.mItemRarity != 0 || horse.mUniqueID == 0)
				continue;

			// 持ち馬に一頭でも繁殖が可能な馬がいれば調べない
			return;
		}

		bool getMale = false;
		bool getFemale = false;
		for (int i = 0; i < itemHorses_.Size; ++i)
		{
			HorseData horse = itemHorses_[i];
			// Any sex other than male is counted as female here.
			if (horse.mSexType == (byte)DOCMParam.SEX_TYPE.SEX_TYPE_MALE)
				getMale = true;
			else
				getFemale = true;
		}

		if (getMale && getFemale)
			return;

		StartCoroutine(checkBreedingHorses(getMale, getFemale));
	}

	/// <summary>
	/// Polls once per frame until the sub-scene root (/Breed or /Stalk) appears, links it back to
	/// this object, parents it here and hides the farm view; it then clears loading_ and releases
	/// the input lock taken in startSeqBleeding or startSeqStalking.
	/// </summary>
	IEnumerator loadScene(FarmScene scene)
	{
		SceneManager.LoadScene(SceneName[(int)scene], LoadSceneMode.Additive);
		switch (scene)
		{
		case FarmScene.Breeding:
			do
			{
				yield return 0;
				segObject_ = GameObject.Find("/Breed");
			} while (segObject_ == null);

			segObject_.GetComponent<SeqBreeding>().sceneFarm_ = this;
			segObject_.transform.parent = this.transform;

            farmMain_.SetActive(false);
			enableCamera(false);
			break;
		case FarmScene.Stalking:
			do
			{
				yield return 0;
				segObject_ = GameObject.Find("/Stalk");
			} while (segObject_ == null);

			segObject_.GetComponent<SeqStalking>().parent_ = this;
			segObject_.transform.parent = this.transform;

			farmMain_.SetActive(false);
			enableCamera(false);
			break;
		default:
			break;
		}
		loading_ = false;
		UIManager.instance.UnlockInput();
	}

	/// <summary>
	/// Clicks are ignored during a wipe, a scene load or a pending fetch; move-retire and
	/// return-to-training work even before the horse data arrives.
	/// </summary>
	void OnClickMenuButton(IUIObject button)
	{
		// ワイプアウト中は通さないようにしときます
		if(LevelLoader.exist())
			return;
		
		if (loading_ || task_ != null)
			return;

		UIButton btn = (UIButton)button;

		if (getBreedingHorseData_)
		{
			if (btn == buttonBleeding_)
			{
				startSeqBleeding();
                return;
			}
			else if (btn == buttonStalking_)
			{
				startSeqStalking();
                return;
			}
			else if (btn == buttonRetireList_)
			{
				// Hides the farm and culls the camera while the retire list is open; endRetireList
				// undoes this.
				GameObject gob = GameObject.Instantiate(retireHorseListPrefab_) as GameObject;
				gob.GetComponent<Scene_InfoRetire>().parent_ = this;
				gob.transform.parent = this.transform;
				
				farmMain_.SetActive(false);
				
				enableCamera(false);
                return;
            }
            else if (btn == buttonChangeFarm_)
            {
                // 牧場移動
                farmChangePanel_.initialize(currentFarmId_, numMaxHorsesInDefault_, numExtraFarms_, numHorsesInFarm_,
                    onFarmChangeResultDelegate);
            }
            else if (btn == buttonRename_)
            {
                NullTextField ntf = gameObject.AddComponent<NullTextField>();
                ntf.initialize(textFarmName_, string.Format("{0,2}. ", currentFarmId_ + 1),
                    GameStatic.getPrefFarmName(currentFarmId_), 10,
                    onRenameResult);
            }
        }

        if (btn == buttonMoveRetire_)
        {
            stopBGM();
            // Unhooks the handler before changing scene, so a second tap cannot start another
            // scene change.
            buttonMoveRetire_.RemoveValueChangedDelegate(OnClickMenuButton);
            GameContext.instance.ChangeScene(GameContext.Scene.MoveRetire);
            return;
        } else if (btn == buttonReturnToTraining_) {
            stopBGM();
            buttonReturnToTraining_.RemoveValueChangedDelegate(OnClickMenuButton);
            GameContext.instance.ChangeScene(GameContext.Scene.Main);
            return;
        }
    }

	void OnFinishFarmGatcha()
	{
		farmMain_.SetActive(true);
		this.mainCamera_.gameObject.SetActive(true);
	}

	/// <summary>
	/// Unlike enableCamera, this deactivates the camera object itself; OnFinishFarmGatcha turns it
	/// back on when the dialog finishes.
	/// </summary>
	void OnClickFarmGatcha(IUIObject obj)
	{
		farmMain_.SetActive(false);
		this.mainCamera_.gameObject.SetActive(false);
		GameObject gob = GameObject.Instantiate(farmGatchaDialogPrefab_) as GameObject;
		gob.GetComponent< FarmGatchaDialog >().setOnFinishDelegate(OnFinishFarmGatcha);
	}

	/// <summary>
	/// Starts only when no load is running and no sub-scene is open; loading_ and the input lock
	/// are released at the end of loadScene.
	/// </summary>
	public void startSeqBleeding()
	{
		if (!loading_ && null == segObject_)
		{
			loading_ = true;
			UIManager.instance.LockInput();
			StartCoroutine(loadScene(FarmScene.Breeding));
		}
	}

    /// <summary>
    /// Destroying segObject_ lets a new sub-scene start; the active horses are recounted and item
    /// horses whose ID was zeroed are dropped.
    /// </summary>
    public void endSeqBleeding()
    {
        GameContext.instance.mGUICamera.gameObject.SetActive(true);
        farmMain_.SetActive(true);

        enableCamera(true);
        ObjectUtil.destroyGameObject(ref segObject_);

        updateActiveStatus();
        removeDeletedItemHorse();
    }

	public void startSeqStalking()
	{
		if(!loading_ && null == segObject_)
		{
			loading_ = true;
			UIManager.instance.LockInput();
			StartCoroutine(loadScene(FarmScene.Stalking));
		}
	}

    /// <summary>
    /// Same restore as endSeqBleeding, but the active horse count is not recounted.
    /// </summary>
    public void endSeqStalking()
    {
		farmMain_.SetActive(true);

        enableCamera(true);
        ObjectUtil.destroyGameObject(ref segObject_);
		GameContext.instance.mGUICamera.gameObject.SetActive(true);

        removeDeletedItemHorse();
    }

    /// <summary>
    /// Rebuilds the levels and count text from breedHorses_, which the retire list can change
    /// through removeHorse, then runs noHorseNoLife again.
    /// </summary>
    public void endRetireList()
    {
        farmMain_.SetActive(true);

        enableCamera(true);

        setHorseLevels();
        setNumHorsesText();

        noHorseNoLife();
    }

    /// <summary>
    /// Rebuilds itemHorses_: each owned item horse is looked up by mItemHorseID, clones are stamped
    /// with the owned unique ID and a level from the template, and the list is sorted by rarity; a
    /// null mItemHorse leaves it empty.
    /// </summary>
    public void resetItemHorses()
    {
        var context = GameContext.instance;

        itemHorses_.clear();

        if (context.mUserData.mItemHorse == null)
            return;

        itemHorses_.reserve(context.mUserData.mItemHorse.Length);

        HorseData target;
        foreach (var itemHorse in context.mUserData.mItemHorse)
        {
            if (context.mItemHorseDataParam.TryGetItemHorseData(itemHorse.mItemHorseID, out target) )
            {
                // Templates with mRetired 0 are skipped, so only retired item horses are listed.
                if (target.mRetired == 0)
                    continue;

                // 活動中の馬を除く

                var resultHorse = target.cloneWithID(itemHorse.mUniqueID);
                resultHorse.mHorseLevel = (byte)DOCMParam.GetHorseRarity(target);
                
                itemHorses_.pushBack(resultHorse);
            }
        }
        itemHorses_.sort(ItemHorseCmpFunc);
    }

    /// <summary>
    /// Appends without sorting; call sortItemHorses to restore rarity order.
    /// </summary>
    public void addItemHorse(HorseData itemHorse)
    {
        itemHorses_.pushBack(itemHorse);
    }

    /// <summary>
    /// Removes only the first entry with the same mUniqueID; nothing happens if none matches.
    /// </summary>
    public void removeItemHorse(HorseData target)
    {
        for (int i = 0; i < itemHorses_.Size; ++i)
        {
            if (itemHorses_[i].mUniqueID == target.mUniqueID)
            {
                itemHorses_.removeAt(i);
                break;
            }
        }
    }

	// resetItemHorseされるまでに削除しないといけない
	void removeDeletedItemHorse()
	{
		GameContext context = GameContext.instance;
		int count = 0;
		// Drops entries whose mUniqueID is 0; the index moves on only when nothing is removed, so
		// the entry that shifts into place is checked too, e.g. IDs [0, 0, 5] become [5].
		while(count < itemHorses_.Size)
		{
			if(itemHorses_[count].mUniqueID == 0)
			{
				itemHorses_.removeAt(count);
			}
			else
			{
				count++;
			}
		}
	}

	/// <summary>
	/// Removes the first horse in breedHorses_ with a matching mUniqueID.
	/// </summary>
	public void removeHorse(HorseData target)
	{
		for (int i = 0; i < breedHorses_.Size; ++i)
		{
			if (breedHorses_[i].mUniqueID == target.mUniqueID)
			{
				breedHorses_.removeAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Operands are reversed, so higher mItemRarity sorts first.
	/// </summary>
	private static bool ItemHorseCmpFunc(HorseData v0, HorseData v1)
	{
		return v1.mItemRarity < v0.mItemRarity;
	}

	void enableCamera(bool enable)
	{
        // A mask of 0 renders no layers; true restores the fixed mask.
        mainCamera_.cullingMask = enable ? 0x2f : 0;
	}

    public void sortItemHorses()
    {
        itemHorses_.sort(ItemHorseCmpFunc);
    }

    /// <summary>
    /// Acts only on a different farm: it clamps the ID to 0 to numExtraFarms_ (0 when there are
    /// none), saves it, loads that farm's retire log and fetches again; e.g. farmId 7 with 3 extra
    /// farms selects 3.
    /// </summary>
    private void onFarmChangeResultDelegate(int farmId)
    {
        if (currentFarmId_ != farmId)
        {
            // 外から来るのでだめだろう＞＝
            // farmId : 追加牧場しか送ってこないハズ
            currentFarmId_ = 0 < numExtraFarms_ ? Mathf.Clamp(farmId, 0, numExtraFarms_) : 0;
            GameStatic.setLastSelectedFarm(currentFarmId_);

            GameContext.instance.mRetireOrderLog.loadRetire(currentFarmId_);
            setRenameButton();

            StartCoroutine(getHorseData());
        }
    }

    private void setRenameButton()
    {

        // The label is set to black only when a "label" child is found.
        var nameTex = buttonRename_.transform.FindChild("label");
        ObjectUtil.enableButton(false, buttonRename_);
        if (nameTex)
            nameTex.GetComponent<SpriteText>().SetColor(Color.black);
    }

    /// <summary>
    /// The name is saved only when the input differs, but the label is always rewritten from the
    /// stored name with its numbered prefix.
    /// </summary>
    private void onRenameResult(string original, string input)
    {
        if (original != input)
        {
            GameStatic.setPrefFarmName(currentFarmId_, input);
        }

        textFarmName_.Text = getFarmNameWithPrefix(currentFarmId_);
    }
}
