/*
 * Fills a retired horse's information panel: status texts, breeding marks, race record, rarity
 * icon, the 3D horse model and its camera viewport, plus history and change-to-active buttons. set
 * is the entry point and can be called again for another horse. Breeding icons from earlier calls
 * are reused or destroyed, so repeated calls don't pile them up. Subclasses choose icon positions
 * through the virtual Get*IconPos methods. Awake must run before set because it allocates the
 * breeding icon arrays. Horses for which IsGatchaRaceHorse is true get deed handling instead of
 * breeding marks, and their history button is hidden.
 */
using UnityEngine;

public class RetireInfoBase : MonoBehaviour {

	public delegate void OnChange(_NetTask.HorseData horeData);

	// 種付け可能数最大.
	public const int BreedMax = 16;

	public SpriteText name_;
	public SpriteText sex_;
	public SpriteText color_;
	public SpriteText aptitude_;
	public SpriteText style_;
	public SpriteText character_;
	public SpriteText fatherName_;
	public SpriteText motherName_;
	public SpriteText career_;
	public SpriteText prize_;
	public SpriteText turfWin_;
	public SpriteText dirtWin_;
	public SpriteText shotWin_;
	public SpriteText middleWin_;
	public SpriteText longWin_;
	public SpriteText paramText_;
	public SpriteText potentialText_;
	public SpriteText textDeed_;
	public GameObject frame_;
	public UIButton[] abilityHelps_;
	public UIButton[] potentialHelps_;
	public GameObject abilityPanel_;
	public MainMenuRaceList raceListPanel_;
	public GameObject breedPrefab_;
	public GameObject breedGrayPrefab_;
	public UIButton buttonOK_;
	public GameObject historyPrefab_;
	public GameObject horse_;
	public GameObject camera_;
	public UIButton buttonHorse_;
	public UIButton buttonHistory_;
	public UIButton buttonChangeToActive_;

	public OnChange onChangeDelegate_;

	/// <summary>
	/// There are two layouts: RetireInfoPopup uses the unsuffixed positions and this base class
	/// uses the ones ending in 2. The check position differs from the breeding position only in z.
	/// </summary>
	public static readonly Vector3 RarityIconPos = new Vector3(-323.0f, 122.0f, -0.2f);
	public static readonly Vector3 BreedIconPos  = new Vector3(-234.0f, -136.0f, -0.2f);
	public static readonly Vector3 CheckIconPos  = new Vector3(-234.0f, -136.0f, -0.4f);
	public static readonly Vector3 RarityIconPos2= new Vector3(-323.0f, 202.0f, -0.2f);
	public static readonly Vector3 BreedIconPos2 = new Vector3(-234.0f, -34.0f, -0.2f);


	/// <summary>
	/// Horizontal step between neighbouring breeding icons; with 16 icons starting at x -234, the
	/// last sits at -234 + 15*34 = 276.
	/// </summary>
	protected const float BreedWidth = 34.0f;

	protected _NetTask.HorseData horseData_;
	/// <summary>
	/// One slot per possible breeding; entry i is null when no icon is shown at position i.
	/// </summary>
	protected GameObject[] breedIcons_;
	protected GameObject[] breedChecks_;
	protected GameObject rarityIcon_;

	public _NetTask.HorseData Data { get { return horseData_; }}

	virtual protected Vector3 GetRarityIconPos(){ return RarityIconPos2; }
	virtual protected Vector3 GetBreedIconPos(){ return BreedIconPos2; }
	/// <summary>
	/// Takes x and y from the subclass's breeding position, so each check mark lines up with its
	/// breeding icon and only its depth changes.
	/// </summary>
	virtual protected Vector3 GetCheckIconPos(){ Vector3 pos = GetBreedIconPos(); pos.z = CheckIconPos.z; return pos; }

	virtual protected void Awake()
	{
		breedIcons_ = new GameObject[BreedMax];
		breedChecks_ = new GameObject[BreedMax];
	}
	/// <summary>
	/// Help dialogs hide the 3D horse while open and show it again when they finish; dragging on
	/// buttonHorse_ rotates the horse.
	/// </summary>
	virtual protected void Start()
	{
		HorseAbilityHelp horseAbilityHelp = GetComponentInChildren<HorseAbilityHelp>();
		if (null != horseAbilityHelp)
		{
			horseAbilityHelp.setup(abilityHelps_, potentialHelps_, onStartHelpDialog, onFinishHelpDialog);
		}

		if( buttonHorse_){
			buttonHorse_.AddInputDelegate(inputDelegate);
		}

		AudioDB audioDB = GameContext.instance.mAudioDB;
		AudioSource clickSound = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		if (null != buttonHistory_)
		{
			buttonHistory_.SetValueChangedDelegate(onClickHistory);
			buttonHistory_.soundOnClick = clickSound;
		}
		if (null != buttonChangeToActive_)
		{
			buttonChangeToActive_.SetValueChangedDelegate(onClickChangeToActive);
			buttonChangeToActive_.soundOnClick = clickSound;
		}
	}

	/// <summary>
	/// horse may be null; then the stored data becomes null and only the isHistory check at the end
	/// runs. parent is not read here.
	/// </summary>
	public void set(_NetTask.HorseData horse, Scene_InfoRetire parent, EZValueChangedDelegate onOKDelegate, bool isHistory,bool callFromShop)
	{
		horseData_ = horse;

		if (null != horse)
		{
			StatusStringSetter setter = GameStatic.instance.statusStringSetter_;
			setter[StatusStringSetter.Type.Name] = name_;
			setter[StatusStringSetter.Type.Sex] = sex_;
			setter[StatusStringSetter.Type.FurFull] = color_;
			setter[StatusStringSetter.Type.Father] = fatherName_;
			setter[StatusStringSetter.Type.Mother] = motherName_;
			setter[StatusStringSetter.Type.Career] = career_;
			setter[StatusStringSetter.Type.Prize] = prize_;
			setter[StatusStringSetter.Type.GroundType] = aptitude_;
			setter[StatusStringSetter.Type.RetireLegType] = style_;
			setter[StatusStringSetter.Type.GrowPattern] = paramText_;
			setter[StatusStringSetter.Type.PotentialPattern] = potentialText_;
			setter[StatusStringSetter.Type.Character] = character_;
			setter[StatusStringSetter.Type.TurfWin] = turfWin_;
			setter[StatusStringSetter.Type.DirtWin] = dirtWin_;
			setter[StatusStringSetter.Type.ShortWin] = shotWin_;
			setter[StatusStringSetter.Type.MiddleWin] = middleWin_;
			setter[StatusStringSetter.Type.LongWin] = longWin_;

			setter.set(horse);

			bool isCallFromRaceSetup = false;

			// For these horses, an unretired one (mRetired 0) hides the deed and masks the
			// potential lines with question marks. A retired one hides frame_ and shows the deed
			// text in the color the helper returns. callFromShop hides the character text and puts
			// the race list into its race-setup mode.
			if(horseData_.IsGatchaRaceHorse()){

				if(textDeed_){
					//プランド
					if(horseData_.mRetired==0)
					{
						textDeed_.gameObject.SetActive(false);
						potentialText_.Text = "?\n?\n?\n?";
					}
					else
					{
						frame_.SetActive(false);

						Color color;
						textDeed_.Text = DOCMStringUtil.getRealHorseDeedString(horseData_,out color);
						textDeed_.SetColor(color);
					}
				}

				//レース開催表で呼ばれている時
				if(callFromShop)
				{
					isCallFromRaceSetup = true;
					character_.gameObject.SetActive(false);
				}

				buttonHistory_.gameObject.SetActive(false);
			}
			else{
				if(textDeed_){
					textDeed_.gameObject.SetActive(false);
				}

				//種付け
				int breedMax, breedCount;
				// breedMax, derived from the breed points, sets how many breeding icons appear,
				// and mBreedCount sets how many of them get a check mark.
				BreedingParam.GetBreedingMax(out breedMax, out breedCount, horseData_.mBreedPoint);
				int breed = horseData_.mBreedCount;

				setBreedCount(breed, breedMax);
			}

			// レース成績
			raceListPanel_.set(horseData_,isCallFromRaceSetup);

			// レア度アイコン
			ObjectUtil.destroyGameObject(ref rarityIcon_);
			// Each call loads a new rarity icon and parents it here at the subclass's position.
			rarityIcon_ = IconTextureLoader.loadHorseRarityIcon(horseData_);
			rarityIcon_.transform.parent = transform;
			rarityIcon_.transform.localPosition = GetRarityIconPos();

			// テクスチャ変更
			if(horse_ != null)
			{
				HorseTextureChange2 textureChange = horse_.GetComponent<HorseTextureChange2>();
				textureChange.m_skinIndex = horseData_.mFurColor;
				
				HorseAccessary2 horseAccessary = horse_.GetComponent<HorseAccessary2>();
				horseAccessary.set(horseData_);
				
			
			
				// The skin index and accessories are set before the callStart calls so those calls
				// use this horse's fur color.
				textureChange.callStart();
				horseAccessary.callStart(horseData_.mFurColor);
			}


			if(null!=camera_){

				Camera _camera = camera_.GetComponent<Camera>();

				float aspect = (float)Screen.width/(float)Screen.height;
				float scrWidth = Screen.width;
				float scrHeight = Screen.height;
				float virWidth = GameStatic.VirtualScreenWidth;
				float virHeight = GameStatic.VirtualScreenHeight;

				// Only screens wider than 3:2 move the viewport. For example, 16:9 gives aspect
				// 1.778 and x = 0.278*0.108 + 0.05 ≈ 0.080. Narrower screens keep the camera's
				// existing rect.
				if(aspect - 1.5 > 0)
				{
					_camera.rect = new Rect((aspect - 1.5f)* 0.108f +0.05f,0.37f,0.5f,0.5f);
				}

			}

			// OKコールバック
			if( onOKDelegate != null && null != buttonOK_ )
			{
				buttonOK_.SetValueChangedDelegate(onOKDelegate);
			}
		}

		// 履歴から来たら出現ボタンは非表示
		if (isHistory && null != buttonHistory_)
		{
			// Applies even when horse is null.
			buttonHistory_.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Makes sure icons 0 to numMax-1 exist, creating missing ones BreedWidth apart, and destroys
	/// the rest up to BreedMax; check marks are handled the same way for min(numCount, numMax)
	/// slots. Existing icons are kept where they are, not moved. For example, numMax 4 with
	/// numCount 6 gives four icons and four checks. numMax must not exceed BreedMax.
	/// </summary>
	private void setBreedCount(int numCount, int numMax)
	{
		Vector3 iconPos = GetBreedIconPos();
		int i = 0;
		if(breedPrefab_ != null)
		{
			for(; i < numMax; ++i)
			{
				if(null == breedIcons_[i])
				{
					breedIcons_[i] = Instantiate(breedPrefab_) as GameObject;
					breedIcons_[i].transform.parent = transform;
					breedIcons_[i].transform.localPosition = iconPos;
				}
				
				iconPos.x += BreedWidth;
			}
		}
		// If breedPrefab_ is null, i is still 0 here and every breeding icon is removed.
		for(; i < BreedMax; ++i)
		{
			if(null != breedIcons_[i])
			{
				GameObject.Destroy(breedIcons_[i]);
				breedIcons_[i] = null;
			}
		}
		
		iconPos = GetCheckIconPos();
		int checkCount = System.Math.Min(numCount, numMax);
		for(i = 0; i < checkCount; ++i)
		{
			if(null == breedChecks_[i])
			{
				breedChecks_[i] = Instantiate(breedGrayPrefab_) as GameObject;
				breedChecks_[i].transform.parent = transform;
				breedChecks_[i].transform.localPosition = iconPos;
			}
			
			iconPos.x += BreedWidth;
		}
		for(; i < BreedMax; ++i)
		{
			if(null != breedChecks_[i])
			{
				GameObject.Destroy(breedChecks_[i]);
				breedChecks_[i] = null;
			}
		}
	}

	private void onStartHelpDialog()
	{
		if (null != horse_)
		{
			horse_.SetActive(false);
		}
	}

	private void onFinishHelpDialog()
	{
		if (null != horse_)
		{
			horse_.SetActive(true);
		}
	}

	private void inputDelegate( ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG && null != horse_)
		{
			HorseInfoPopup.rotateHorse(ref ptr, horse_);
		}
	}

	/// <summary>
	/// A child named HorseHistory under the scene root means a history view is already open, so a
	/// second press does nothing. This panel hides itself while history is shown, and
	/// onFinishHistory reactivates it.
	/// </summary>
	private void onClickHistory(IUIObject obj)
	{
		Transform historyTrans = SceneRoot.getInstance().transform.FindChild("HorseHistory");
		if (null != historyTrans)
		{
			return;
		}

		GameObject history = Instantiate(historyPrefab_) as GameObject;
		history.name = "HorseHistory";
		SceneRoot.addChild(history);
		history.transform.localPosition = new Vector3(0.0f, -320.0f, -15.0f); // center
		
		HorseHistory hh = history.GetComponent<HorseHistory>();
		hh.initialize(horseData_, onFinishHistory);

		gameObject.SetActive(false);
	}

	private void onFinishHistory()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Without a delegate, the request goes to an open HorseHistory if there is one, and is
	/// otherwise ignored.
	/// </summary>
	private void onClickChangeToActive(IUIObject obj)
	{
		if (null != onChangeDelegate_)
		{
			onChangeDelegate_(horseData_);
		}
		else
		{
			Transform historyTrans = SceneRoot.getInstance().transform.FindChild("HorseHistory");
			if (null == historyTrans)
			{
				return;
			}

			historyTrans.GetComponent<HorseHistory>().changeHorseInfoActiveRetire(false);
		}
	}
}
