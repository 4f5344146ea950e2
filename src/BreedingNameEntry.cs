/*
 * Drives the foal naming screen. set and setParent supply the foal and its parents. Start then
 * loads the auto-name database, wires the buttons and, for a foal with a nonzero mHeredityType,
 * shows a birth dialog whose message and icon depend on sex, inherited side and parent similarity.
 * A Util.Mode state machine advanced from Update gates input. OnClick validates the name and moves
 * from Init to Connect, which sends a naming request; on OK it syncs user data, calls
 * clickDelegate_ and moves to Success. A bad-word reply shows a dialog whose button returns to
 * Init, and other replies move to Error. Start reads foalHorse_, so set must be called before
 * Start runs.
 */
using UnityEngine;
using _NetTask;

public class BreedingNameEntry : MonoBehaviour {
    public const int NumComments = 20;

    /// <summary>
    /// Input handlers act only in Init, so taps are ignored while a request is pending.
    /// </summary>
    enum State {
        Init,
        Connect,
        Success,
        Error,
    }

    public UIButton button_;
    public CustomTextField textField_;
    public SpriteText color_; // 毛色
    public SpriteText sex_; // 性別
    public SpriteText father_; // 父の名前
    public SpriteText mother_; // 母の名前

    public SimpleSprite image_; // 画像

    public UIButton autoName_; // 自動命名
    public UIButton info_; // 情報

    public delegate void OnClickDelegate(BreedingNameEntry nameEntry);
    public OnClickDelegate clickDelegate_;

    public GameObject bgmNameEntryPrefab_; // BGM
    private GameObject bgm_; // BGM

    public GameObject horseInfoPrefab_;

	public Texture2D [] icons_;
	public Texture2D umako019_;

    private _NetTask.TaskBase task_;
    /// <summary>
    /// Created in Awake and put in Init; Update calls Proc on it every frame.
    /// </summary>
    private Util.Mode<BreedingNameEntry, State> mode_;
    private _NetTask.HorseData foalHorse_;
	private _NetTask.HorseData sir_;
	private _NetTask.HorseData dam_;
    private GameObject horseInfo_;
    private HorseNameDB horseNameDB_;

	private TextTable textTable_;

	/// <summary>
	/// Base ids in the breed_comment table for each foal-sex and inherited-parent pair, each
	/// followed by four variants chosen by idx. A foal unlike the parent it inherits from gets one
	/// fixed message instead: textOtherBase_ for a male inheriting from the sire, and 17, 18 and 19
	/// for the other three cases.
	/// </summary>
	private const int textMaleParentMaleBase_ = 0;
	private const int textMaleParentFemaleBase_ = 4;
	private const int textFemaleParentMaleBase_ = 8;
	private const int textFemaleParentFemaleBase_ = 12;
	private const int textOtherBase_ = 16;

    void Awake() {
        mode_ = new Util.Mode<BreedingNameEntry, State>(this);
        mode_.Set(State.Init);
    }

	/// <summary>
	/// XORs the dam, sire and foal ids and keeps the low 32 bits, so the same foal always picks the
	/// same variant. Start takes this modulo 4 to index both the messages and icons_, so icons_
	/// needs at least four entries. For example, a value of 10 gives idx 2.
	/// </summary>
	private uint random(_NetTask.HorseData horse){
		ulong value = horse.mDamID ^ horse.mSireID ^ horse.mUniqueID;
		return (uint)(value & 0xFFFFFFFF);
	}

    void Start() {
		horseNameDB_ = new HorseNameDB ();
		// The name database is loaded from the raw bytes of the horse_name text asset before the
		// auto-name button can draw from it.
		UnityEngine.Object textAsset = AssetBundleManager.ResourcesLoad ("horse_name", typeof(TextAsset));
		TextAsset ta = textAsset as TextAsset;
		textField_.textField_.SetCommitDelegate (OnCommitDelegate);
		button_.SetValueChangedDelegate (OnClick);
		horseNameDB_.load(ta.bytes);
        button_.SetValueChangedDelegate(OnClick);

        autoName_.SetValueChangedDelegate(OnClickAuto);
        info_.SetValueChangedDelegate(onClickInfo);

		GameContext context = GameContext.instance;
		AudioSource se = context.mAudioDB.get (AudioDB.Category.System, (int)AudioDB.System.kettei_huka); // SEがなかったので、仮で指定 
		button_.soundOnClick = se;
		autoName_.soundOnClick = se;
		info_.soundOnClick = se;
		
		// Only a foal with a nonzero heredity type gets the birth dialog. foalHorse_ must already
		// be set here, or this line throws NullReferenceException.
		if (foalHorse_.mHeredityType != 0) {
			textTable_ = new TextTable ();
			textTable_.load("breed_comment", 0);
			uint idx = random (foalHorse_) % 4;
			string message = string.Empty;
			Texture2D icon;
			if (foalHorse_.mSexType == (int)DOCMParam.SEX_TYPE.SEX_TYPE_MALE) {
				if (foalHorse_.mHeredityType == (byte)UmaData.HEREDITY_TYPE.SIRE) {
					// A known sire that isSimilarImp reports as dissimilar gets the single fixed
					// message and umako019_. A null sire falls through to the indexed variant and
					// icon.
					if (sir_ != null && !DOCMParam.isSimilarImp (foalHorse_, sir_)) {
						message = textTable_.get (textOtherBase_.ToString ());
						icon = umako019_;
					} else {
						message = textTable_.get ((idx).ToString ());
						icon = icons_ [idx];
					}
				} else {
					if (dam_ != null && !DOCMParam.isSimilarImp (foalHorse_, dam_)) {
						message = textTable_.get ((17).ToString ());
						icon = umako019_;
					} else {
						message = textTable_.get ((textMaleParentFemaleBase_ + idx).ToString ());
						icon = icons_ [idx];
					}
				}
			} else {
				if (foalHorse_.mHeredityType == (byte)UmaData.HEREDITY_TYPE.SIRE) {
					if (sir_ != null && !DOCMParam.isSimilarImp (foalHorse_, sir_)) {
						message = textTable_.get ((18).ToString ());
						icon = umako019_;
					} else {
						message = textTable_.get ((textFemaleParentMaleBase_ + idx).ToString ());
						icon = icons_ [idx];
					}
				} else {
					if (dam_ != null && !DOCMParam.isSimilarImp (foalHorse_, dam_)) {
						message = textTable_.get ((19).ToString ());
						icon = umako019_;
					} else {
						message = textTable_.get ((textFemaleParentFemaleBase_ + idx).ToString ());
						icon = icons_ [idx];
					}
				}
			}

			CommonDialog.createInstance(false, true, false, "仔馬誕生！！", message, CommonDialog.onClickDefault, icon, null, true, -22f, false);
		}
    }

    void Update() {
        mode_.Proc();
    }

    /// <summary>
    /// Stops the BGM object through its AudioFadeEffect and terminates any request still in
    /// progress when the screen is destroyed.
    /// </summary>
    void OnDestroy() {
        if (null != bgm_) {
            bgm_.GetComponent<AudioFadeEffect>().stop(true);
            bgm_ = null;
        }
        if (null != task_) {
            task_.Term();
            task_ = null;
        }
    }

    /// <summary>
    /// On commit, the typed name is run through StringCheck.convertHorseNameString. It is written
    /// back only when the conversion reports success; otherwise the text stays as typed.
    /// </summary>
    void OnCommitDelegate(IKeyFocusable control) {
        string n = getName ();
        string na;
        if (StringCheck.convertHorseNameString (n, out na)) {
            setName (na);
        }
    }

    /**
     * BGMを再生 する
     */
    public void playBGM() {
        // Each call makes a new BGM instance and replaces bgm_ with it.
        bgm_ = Instantiate(bgmNameEntryPrefab_) as GameObject;
        bgm_.transform.parent = transform;

        AudioFadeEffect bgm = bgm_.GetComponent<AudioFadeEffect>();
        bgm.play();
    }
	
	/**
	 * 仔馬の Info の 設定を 
	 *
	 * @param  HorseData type 仔馬のデータ
	 */
	public void set (_NetTask.HorseData horse) {
		foalHorse_ = horse;
		
		StatusStringSetter s = GameStatic.instance.statusStringSetter_;
		s [StatusStringSetter.Type.Sex] = sex_;
		s [StatusStringSetter.Type.FurFullWithLabel] = color_;
		s [StatusStringSetter.Type.Father] = father_;
		s [StatusStringSetter.Type.Mother] = mother_;
		s.set(foalHorse_);
	}

	public void setParent (_NetTask.HorseData sir, _NetTask.HorseData dam) {
		sir_ = sir;
		dam_ = dam;
	}

    public string getName() {
        return textField_.Text;
    }

	public void setName(string name) {
		textField_.Text = name;
	}

    /// <summary>
    /// Does nothing outside Init. A name that fails validate keeps the state in Init, and validate
    /// shows the error dialog.
    /// </summary>
    public void OnClick(IUIObject obj) {
        if (State.Init != mode_.Get ()) {
            return;
        }
        if (!validate(getName())) {
            return;
        }
        
    	mode_.Set(State.Connect);
    }

    /**
     * 画像を設定する
     */
    public void setImage(Texture2D tex) {
        // A null texture destroys the sprite object and clears image_; a non-null one is applied
        // to the existing sprite.
        if (null == tex) {
            Destroy(image_.gameObject);
            image_ = null;
        } else {
            ObjectUtil.setTextureToSprite(image_, tex);
        }
    }

    /**
     * 画像の撮影
     *
     * @return Texture2D スクリーンショット
     */
    static public Texture2D takeSS() {
        // Captures a virtual-screen-sized region centred on the real screen. For example, a screen
        // 1136 wide with a virtual width of 960 starts at x = 88. ReadPixels reads from the active
        // render target.
        int width = GameStatic.VirtualScreenWidth;
        int height = GameStatic.VirtualScreenHeight;
        Texture2D ss = new Texture2D(width, height, TextureFormat.RGB24, false);
        if (null != ss) {
            int x = (Screen.width - GameStatic.VirtualScreenWidth) >> 1;
            int y = (Screen.height - GameStatic.VirtualScreenHeight) >> 1;
            ss.ReadPixels(new Rect(x, y, width, height), 0, 0);
            ss.Apply();
        }

        return ss;
    }

    /**
     * 検証を行う
     */
    bool validate(string name) {
        // Checks run in order: empty name first, then length, forbidden characters and bad first
        // character. Each failure shows its own dialog and returns false.
        CommonDialog.CommonDialogDB cdb = GameContext.instance.mCommonDialogDB;

        if (string.IsNullOrEmpty(name)) {
			cdb.createDialog(CommonDialog.ID.ErrorEmptyName, OnClickError, true, -22f);
            return false;
        }

		StringCheck.Result res = StringCheck.checkHorseNameString (name);
		if (res == StringCheck.Result.BadLength) {
			cdb.createDialog(CommonDialog.ID.ErrorHorseName, OnClickError, true, -22f);
			return false;
		} else if (res == StringCheck.Result.BadChar) {
			cdb.createDialog(CommonDialog.ID.ErrorProhibitChar, OnClickError, true, -22f);
			return false;
		} else if (res == StringCheck.Result.BadStartWith) {
			cdb.createDialog(CommonDialog.ID.ErrorBadCharStartWith, OnClickError, true, -22f);
			return false;
		}

        return true;
    }

    /// <summary>
    /// Any non-negative button index closes the dialog.
    /// </summary>
    void OnClickError(GameObject dialog, int buttonNo) {
        if (0 <= buttonNo) {
            Destroy(dialog);
        }
    }

    /***********************************************************************/
    /* Connect															   */
    /***********************************************************************/
    void Connect_Init() {
        // The name is written to the local foal record before the request is built, so the record
        // holds it even if the server later rejects it.
        foalHorse_.mName = getName();

        _NetTask.NameHorseReqPacket req = new _NetTask.NameHorseReqPacket();
        req.mHorseID = foalHorse_.mUniqueID;
        req.mHorseName = foalHorse_.mName;
        req.mUserID = GameContext.instance.mUserData.mUserID;

        task_ = new _NetTask.TaskBase(req);
    }

    /// <summary>
    /// Polled every frame while in Connect. Until the task reports STAT_DONE, it only advances the
    /// task.
    /// </summary>
    void Connect_Proc() {
        task_.Proc();
        _NetTask.TaskBase.TASK_STAT stat = task_.GetStat();
        if (_NetTask.TaskBase.TASK_STAT.STAT_DONE != stat) {
            return;
        }

        _NetTask.NameHorseRepPacket rep = task_.GetResult() as _NetTask.NameHorseRepPacket;
        switch(rep.mServerResult.reply_code) {
            case _NetTask.SERVER_RESULT.SERVER_RESULT_OK: {
                // 情報 データー加工
                _NetTask.NameHorseReqPacket req = task_.GetRequest() as _NetTask.NameHorseReqPacket;
                GameContext context = GameContext.instance;
                _NetTask.DataSyncHelper dsh = new _NetTask.DataSyncHelper(context.mUserData);
                // The request and reply are merged into the user data before clickDelegate_ runs,
                // so the callback sees the synced data.
                dsh.Update(req, rep);

                task_.Term();
                task_ = null;

                if (null != clickDelegate_) {
                    clickDelegate_(this);
                }

                mode_.Set(State.Success);
                break;
            }
		// A bad-word reply shows an error dialog; its button handler returns the mode to Init so
		// the player can try another name.
		case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_BADWORD: {
				CommonError.createDialog(CommonError.Error.InvalidChar,OnClickNameConnect);
            task_.Term();
            task_ = null;
            mode_.Set(State.Error);
				
				break;
			}
            // Any other reply code terminates the task and moves to Error without a dialog.
            default: {
                task_.Term();
                task_ = null;
                
                mode_.Set(State.Error);
                break;
            }
        }
    }
    
    void OnClickNameConnect(GameObject dialog, int buttonNo) {
        if (0 <= buttonNo) {
            Destroy(dialog);
            mode_.Set(State.Init);
        }
    }

    /**
     * 自動命名ボタンを押された場合の処理
     */
    void OnClickAuto(IUIObject obj) {
        // Auto naming is accepted only in Init and only once a foal has been set; it replaces the
        // field text with a name from the database.
        if (State.Init != mode_.Get ()) {
            return;
        }

        if (null == foalHorse_) {
            return;
        }
        string autoName = horseNameDB_.getName ();
        setName (autoName);
    }

    /**
     * @brief 馬の情報ボタンが押された場合の処理
     * @param
     *   - IUIObject obj
     * @return
     *   - void
     */
    void onClickInfo(IUIObject obj) {
        // The info button toggles. The first press builds the popup; a press while the popup shows
        // this foal destroys it; a press while it shows another record rebinds it to the foal.
        if (null == horseInfo_) {
            // 生成される
            horseInfo_ = Instantiate(horseInfoPrefab_) as GameObject;
            horseInfo_.transform.localPosition = Scene_InfoHorse.InfoPos;
            horseInfo_.transform.parent = transform;
            HorseInfoPopup hip = horseInfo_.GetComponent<HorseInfoPopup>();
            hip.set(foalHorse_, false, false, false);
            hip.closeDelegate_ = closeInfo;
        } else {
            HorseInfoPopup hip = horseInfo_.GetComponent<HorseInfoPopup>();
            // 情報
            if (foalHorse_ == hip.Data) {
                ObjectUtil.destroyGameObject(ref horseInfo_);
            } else {
                hip.set(foalHorse_, false, false, false);
                hip.closeDelegate_ = closeInfo;
            }
        }
    }

    /**
     * @brief 馬の情報のクローズボタンを押された場合の処理
     * @param
     * @return
     *   - void
     */
    void closeInfo() {
        ObjectUtil.destroyGameObject(ref horseInfo_);
    }
}
