/*
 * Shows the pedigree panel for one horse. initialize sets the title, blanks every row, then either
 * loads the pedigree from Cache or starts a fetch task that Update polls. Once data arrives, set()
 * fills each row with name, level glyph, rarity and ground/leg type. Clicking a row tagged
 * "History" opens a detail popup: item horses are resolved locally, and other rows start a second
 * fetch (taskHorse_) whose reply Update passes to showHorseData. While open, the panel locks the
 * main menu camera and hides the map and unit group; closing undoes this, drops both tasks, calls
 * the finish delegate once and destroys the panel.
 */
using UnityEngine;
public class HorseHistory : MonoBehaviour
{
	/// <summary>
	/// World position given to the horse and retire popups in createHorseInfo; the item-horse popup
	/// is only parented, not moved here.
	/// </summary>
	private static readonly Vector3 InfoPosition = new Vector3(-10f,118f,-20f);
	/// <summary>
	/// Placeholder name that clear() writes into every row before data arrives, so rows with no
	/// horse keep it.
	/// </summary>
	private const string EmptyLine = "--------";

	public const string Name = "HorseHistory";

	/// <summary>
	/// Indexed by the ones digit of mHorseRarity after set() strips the tens digit; with eight
	/// entries, that digit must be 0–7.
	/// </summary>
	public static readonly string[] Rarity = new string[]{ "A","B","C","D","E","F","G","H" };

	#region SERIALIZE

	public SimpleSprite[] raritySLEPlus_;

	/// <summary>
	/// タイトル.
	/// </summary>
	public SpriteText title_;

	/// <summary>
	/// 名前.
	/// </summary>
	public SpriteText[] names_;

	/// <summary>
	/// レベル.
	/// </summary>
	public SpriteText[] levels_;

	/// <summary>
	/// レアリティ.
	/// </summary>
	public SpriteText[] rarities_;

	/// <summary>
	/// 地面/脚質タイプ.
	/// </summary>
	public SpriteText[] groundLegTypes_;

	/// <summary>
	/// 閉じるボタン.
	/// </summary>
	public UIButton buttonClose_;

	/// <summary>
	/// Detail popup carrying HorseInfoPopup, built when createHorseInfo gets active true.
	/// </summary>
	public UnityEngine.GameObject horseInfoPrefab_;

	/// <summary>
	/// Detail popup carrying RetireInfoPopup, built when createHorseInfo gets active false, which
	/// is the default path for non-item rows.
	/// </summary>
	public UnityEngine.GameObject retireInfoPrefab_;
	
	/// <summary>
	/// Detail popup carrying MainMenuSRARetirePopup, used for rows whose mIsItemHorse is non-zero.
	/// </summary>
	public UnityEngine.GameObject sraRetireInfoPrefab_;

	#endregion

	#region PRIVATE
	/// <summary>
	/// 終了時に呼ばれるデリゲート.
	/// </summary>
	private ObjectUtil.OnFinishDelegate	onFinishDelegate_ = null;

	/// <summary>
	/// 馬データ.
	/// </summary>
	private _NetTask.HorseData		horse_ = null;

	/// <summary>
	/// キャッシュ.
	/// </summary>
	private Cache					cache_ = null;

	/// <summary>
	/// タスク.
	/// </summary>
	private _NetTask.TaskBase		task_ = null;

	/// <summary>
	/// Fetch for a clicked ancestor's data; while it is non-null, showHorseInfo ignores clicks and
	/// Update skips row hit-testing.
	/// </summary>
	private _NetTask.TaskBase		taskHorse_ = null;

	/// <summary>
	/// Pedigree rows; mData and mIsAlive share the row index used by names_, levels_, rarities_ and
	/// groundLegTypes_.
	/// </summary>
	private _NetTask.PedigreeData	data_ = null;

	private GameObject				map_;

	private GameObject				units_;

	/// <summary>
	/// Row index of the popup currently built, or -1 when none; showHorseInfo uses it to toggle,
	/// reopen or reset.
	/// </summary>
	private int prevHorseInfo_ = -1;

	/// <summary>
	/// Name of the row being fetched, shown in the dialog when the server reports the data as old.
	/// </summary>
	private string selectHorseName = string.Empty;

	private GameObject horseInfo_ = null;
	#endregion

	#region METHOD
	/// <summary>
	/// クリア.
	/// </summary>
	private void clear()
	{
		// levels_, rarities_ and groundLegTypes_ are indexed with names_'s bounds, so they need at
		// least as many entries.
		for (int i = 0; i < names_.Length; ++i) {
			names_[i].Text = EmptyLine;
			levels_[i].GetComponent<Renderer>().enabled = false;
			rarities_[i].GetComponent<Renderer>().enabled = false;
			groundLegTypes_[i].Text = string.Empty;
		}
	}

	/// <summary>
	/// 設定.
	/// </summary>
	private void set(int index, _NetTask.PedigreeHorseData data)
	{
		int rarityIcon = 0;
		// mHorseRarity packs an icon digit in the tens and the rarity in the ones: 17 gives rarity
		// 7 and rarityIcon 1. The write-back below stores only the ones digit, so the icon digit
		// is lost after the first call for a row.
		int rarity = data.mHorseRarity % 10;
		rarityIcon = data.mHorseRarity / 10;
		data.mHorseRarity = System.Convert.ToByte(rarity);
		names_[index].Text = data.mHorseName + (data.mIsItemHorse == 0 ? string.Empty : "(実在)");
		// Non-item horses marked not alive get the " 放牧" suffix after their name.
		if (data.mIsItemHorse == 0 && data_.mIsAlive[index] == 0) {
			names_[index].Text += Color.black + " 放牧";
		}
		if (data.mIsItemHorse == 0) {
			levels_[index].GetComponent<Renderer>().enabled = true;
			// Only power above 1450 with rarity 6 or 7 takes the special level handling; every
			// other horse gets its glyph from getHorseLevelGlyph.
			if (1450 < data.mHorsePower) {
				switch (data.mHorseRarity) {
					case 6:
						{
							levels_[index].Text = "u";
						}
						break;
					case 7:
						// Rarity 7 with power 1451–1479 shows "u"; when rarityIcon is 1, a pow21
						// icon is overlaid instead and the text is cleared.
						if (data.mHorsePower > 1450 && data.mHorsePower < 1480)//15期S購入.
						{
							levels_[index].Text = "u";
							if (rarityIcon == 1) {
                                Debug.Log("爆発力");
								string addStr = "Rarity/pow21";//爆発力アイコン.
								GameObject add = Instantiate(Resources.Load(addStr)) as GameObject;
								add.transform.parent = levels_[index].transform.parent;
								add.transform.localPosition = levels_[index].transform.localPosition;
								add.transform.localScale = levels_[index].transform.localScale;
								// Rows 0 and 1 offset and shrink the icon relative to the level
								// text, while later rows put it at a fixed local position and
								// scale.
								if (index < 2) {
									add.transform.localPosition += new Vector3(-20.8232f, 17.8761f, 0f);
									add.transform.localScale += new Vector3(-2.529843f, -6.010881f, 0f);
								}
								else {
									add.transform.localPosition = new Vector3(17f, -7f, 0f);
									add.transform.localScale = new Vector3(0.625f, 0.55f, 1);
								}
                                levels_[index].Text = "";
							}
						}
						else
						{
							// Power of 1480 or more with rarity 7 always gets an icon instead of
							// text: pow22 when rarityIcon is 1, otherwise pow21.
							string addStr = "Rarity / pow21";
							if (rarityIcon == 1)
							{
								addStr = "Rarity/pow22";//SRS爆発力アイコン.
							}
							else
							{
								addStr = "Rarity/pow21";//SSS爆発力アイコン.
							}
							GameObject add = Instantiate(Resources.Load(addStr)) as GameObject;
							add.transform.parent = levels_[index].transform.parent;
							add.transform.localPosition = levels_[index].transform.localPosition;
							add.transform.localScale = levels_[index].transform.localScale;
							if (index < 2)
							{
								add.transform.localPosition += new Vector3(-20.8232f, 17.8761f, 0f);
								add.transform.localScale += new Vector3(-2.529843f, -6.010881f, 0f);
							}
							else
							{
								add.transform.localPosition = new Vector3(17f, -7f, 0f);
								add.transform.localScale = new Vector3(0.625f, 0.55f, 1);
							}
							levels_[index].Text = "";
						}
						break;
					default:
						// Rarities other than 6 and 7 fall back to the glyph, as low-power horses
						// do.
						levels_[index].Text = DOCMParam.getHorseLevelGlyph(data.mHorsePower, 0, System.Convert.ToByte(rarityIcon));
						break;
				}
			}
			else
			{
				levels_[index].Text = DOCMParam.getHorseLevelGlyph(data.mHorsePower, 0, System.Convert.ToByte( rarityIcon));
			}
		}
		else {
            levels_[index].GetComponent<Renderer>().enabled = false;
			levels_[index].Text = string.Empty;
		}

		rarities_[index].GetComponent<Renderer>().enabled = true;
        rarities_[index].Text =  Rarity[data.mHorseRarity];
        // Rarity 7 replaces its letter with a "Rarity/icon" instance. Rows 0 and 1 place it beside
        // the rarity text under the same parent.
        if (data.mHorseRarity == 7)
        {
			GameObject pow = (GameObject)Instantiate(Resources.Load("Rarity/icon"));
			string hpStr = string.Empty;
			if(index < 2){
				pow.transform.parent = rarities_[index].transform.parent;
				pow.transform.localPosition = rarities_[index].transform.localPosition;
				pow.transform.localPosition += new Vector3(-15f, -58f, 0f);
				pow.transform.localScale = rarities_[index].transform.localScale;
				pow.transform.localScale += new Vector3(0.7f, 1.6f, 0f);
			}
			else{
				// From row 2 on, the icon goes under the rarity text and copies a child named
				// "HorsePower" plus a two-digit index, so row 3 uses "HorsePower03". That child
				// must exist, or FindChild's null result throws.
				pow.transform.parent = rarities_[index].transform;
				if(index < 10){
	                hpStr = "0" + index.ToString();
				}
				else{
	                hpStr = index.ToString();
				}
                string d = "HorsePower" + hpStr;
                Debug.Log("hp:" + d);

                pow.transform.localPosition = rarities_[index].transform.FindChild(d).transform.localPosition;
                pow.transform.localScale = rarities_[index].transform.FindChild(d).transform.localScale;

				// All three branches apply the same offset; rows 2–5 shrink the icon by 0.5 and
				// all later rows by 0.7.
				if(2 <= index && index <= 5){
					pow.transform.localPosition += new Vector3(-36f, -2f, 0f);
					pow.transform.localScale += new Vector3(-0.5f, -0.5f, 0f);
				}
				else if(6 <= index && index <= 13){
					pow.transform.localPosition += new Vector3(-36f, -2f, 0f);
					pow.transform.localScale += new Vector3(-0.7f, -0.7f, 0f);
				}
				else{
					pow.transform.localPosition += new Vector3(-36f, -2f, 0f);
					pow.transform.localScale += new Vector3(-0.7f, -0.7f, 0f);
            	}
			}
			rarities_[index].Text = "";
        }
        
        Debug.Log("data.mUniqueID=" + data.mUniqueID );
        if(data.mUniqueID == 1798)
        {
            Debug.Log("data.rarity=" + data.mHorseRarity);
        }
        
		groundLegTypes_[index].SetColor(Color.white);
		groundLegTypes_[index].Text = string.Empty;
		// Ground type 0 takes the glass colour tag and any other value takes the dirt one, before
		// the ground name is appended.
		groundLegTypes_[index].Text += (data.mGroundType == 0 ? GameStatic.TextColorGlass : GameStatic.TextColorDirt);
		groundLegTypes_[index].Text += DOCMStringUtil.getGroundTypeStr((DOCMParam.GROUND_TYPE)data.mGroundType, 0);
		// Running type is capped at 2, so a value of 3 or more shows the same short string as 2.
		int legType = Mathf.Min(2, (int)data.mRunningType);
		groundLegTypes_[index].Text += " ";
		groundLegTypes_[index].Text += StatusStringSetter.getTypeColor(legType);
		groundLegTypes_[index].Text += StatusStringSetter.RetireLegTypeShortString[legType];
	}
	#endregion
	#region PUBLIC
	/// <summary>
	/// 初期化.
	/// </summary>
	public void initialize(_NetTask.HorseData horse
		, ObjectUtil.OnFinishDelegate onFinishDelegate)
	{
		onFinishDelegate_ = onFinishDelegate;
		horse_ = horse;
		MainMenuCamera.LockCamera(true);
		// クリアして.
		System.Text.StringBuilder builder = GameStatic.getTempStrBuilder();
		builder.AppendFormat("{0}", horse_.mName);
		title_.Text = builder.ToString();
		clear();
		GameContext context = GameContext.instance;
		this.cache_ = new Cache();
    	// On a cache hit, the rows are filled at once and no request is made. On a miss, a
    	// pedigree request for this horse is started and Update finishes it.
    	this.cache_.load(horse.mUniqueID, horse_.mRetired != 0, out data_);
		if (data_ != null) {
			this.set();
			return;
		}
		this.task_ = this.createHistoryPacket( context.mUserData.mUserID, horse.mUniqueID );
	}

	private _NetTask.TaskBase createHistoryPacket(uint userId, ulong horseId)
	{
		return new _NetTask.TaskBase(new _NetTask.FetchPedigreeDataReqPacket { mUserID = userId, mHorseID  = horseId });
	}

	/// <summary>
	/// 削除直前に呼ばれる関数です.
	/// </summary>
	private void OnDestroy()
	{
		// Both tasks are also dropped in onClickClose; destroyTask takes them by ref, so a second
		// call meets whatever that leaves behind.
		ObjectUtil.destroyTask(ref task_);
		ObjectUtil.destroyTask(ref taskHorse_);
	}

	/// <summary>
	/// 開始.
	/// </summary>
	private void Start()
	{
		buttonClose_.SetValueChangedDelegate(onClickClose);
		AudioDB audioDB	= GameContext.instance.mAudioDB;
		AudioSource popupOpenSound	= audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		AudioSource popupCloseSound	= audioDB.get(AudioDB.Category.System,  (int)AudioDB.System.window_close_a);
		buttonClose_.soundOnClick	= popupCloseSound;
		// The map and unit group are hidden only if found, and onClickClose shows them again with
		// the same checks.
		this.map_ = GameObject.Find( "/MainMenu/tra_ground_Prefab" );
		this.units_ = GameObject.Find( "/UnitGroup" );
		if(this.map_){
			this.map_.SetActive( false );
		}
		if(this.units_){
			this.units_.SetActive( false );
		}
	}

	/// <summary>
	/// 指定の馬データを取得する.
	/// </summary>
	private _NetTask.HorseData getHorseData(int index)
	{
		GameContext context = GameContext.instance;
		_NetTask.HorseData data;
		// Only item horses resolve locally; every other row returns null, which makes
		// showHorseInfo fetch the horse instead.
		if (data_.mData[index].mIsItemHorse != 0 && context.mItemHorseDataParam.TryGetItemHorseData((uint)data_.mData[index].mUniqueID, out data))
		{
			return data;
		}

		return null;
	}

	/// <summary>
	/// インフォ閉じる.
	/// </summary>
	private void closeInfo()
	{
		if(this.horseInfo_){
			this.horseInfo_.SetActive( false );
		}
	}

	/// <summary>
	/// 血統表のエントリーを押した場合、馬情報を表示する.
	/// </summary>
	private void onClickEntry(GameObject entry)
	{
		int index = 0;
		// The row index is read from the collider name from its seventh character on; a name
		// shorter than six characters throws in Substring, and a non-numeric tail is ignored.
		if(!int.TryParse(entry.name.Substring(6), out index)){
			return;
		}
		this.showHorseInfo( index );
	}

	private void showHorseInfo(int index)
	{
		// Clicking the row whose popup exists only reactivates it if closeInfo hid it.
		if(index == this.prevHorseInfo_ && this.horseInfo_ != null){
			if(!this.horseInfo_.activeSelf){
				this.horseInfo_.SetActive( true );
			}
			return;
		}
		if (this.data_ == null) {
			this.prevHorseInfo_ = -1;
			return;
		}
		if(this.taskHorse_ != null){
			return;
		}
		// When another row's popup was built, this click only resets prevHorseInfo_. Example: with
		// row 3 shown, the first click on row 5 sets it to -1, and a second click opens row 5.
		if(0 <= this.prevHorseInfo_){
			this.prevHorseInfo_ = -1;
			return;
		}
		_NetTask.HorseData horseData = this.getHorseData(index);
		// Non-item row: the old popup is removed. Dead or empty rows stop here; otherwise the
		// horse is fetched, and its name is kept for the old-data dialog.
		if(horseData == null){
			ObjectUtil.destroyGameObject(ref this.horseInfo_);
			if(this.data_.mIsAlive[ index ] == 0){
				return;
			}
			if(this.data_.mData[ index ].mUniqueID == 0){
				return;
			}
			this.prevHorseInfo_ = -1;
			this.selectHorseName = this.data_.mData[ index ].mHorseName;
			this.taskHorse_ = this.createHistoryPacket( GameContext.instance.mUserData.mUserID, this.data_.mData[ index ].mUniqueID );
			return;
		}
		// Item horse: the SRA popup is built with its mask disabled and parented to this panel.
		ObjectUtil.destroyGameObject(ref this.horseInfo_);
		prevHorseInfo_ = index;
		if(this.data_.mData[index].mIsItemHorse != 0){
	        this.horseInfo_ = (GameObject)Instantiate(this.sraRetireInfoPrefab_);
	        MainMenuSRARetirePopup popup = this.horseInfo_.GetComponent<MainMenuSRARetirePopup>();
	        popup.set(horseData, this.closeInfo);
            this.disableMask(this.horseInfo_);
			this.horseInfo_.transform.parent = this.transform;
		}
		else{
			this.createHorseInfo( horseData, false );
		}
	}

    /// <summary>
    /// SRA用個人鑑定書の場合は、マスクを除外する
    /// 絶景のレアSRA個人鑑定書購入場所の新着にて、会話イベントが再生されているが、
    /// そのとき、マスクが表示されず中途半端な状態になるため
    /// </summary>
    /// <param name="info"></param>
    private void disableMask(GameObject info)
    {
        Transform mask = info.transform.FindChild("MaskPrefab");
        if (mask)
        {
            mask.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Matches the fetched horse to its row by mUniqueID; if no row matches, nothing is shown and
	/// prevHorseInfo_ stays -1.
	/// </summary>
	private void showHorseData(_NetTask.HorseData horseData)
	{
		for (int index = 0; index < this.data_.mData.Length; ++index) {
			if(this.data_.mData[ index ].mUniqueID == horseData.mUniqueID){			
				this.prevHorseInfo_ = index;
				ObjectUtil.destroyGameObject(ref this.horseInfo_);					
				if(this.data_.mData[index].mIsItemHorse != 0){
			        this.horseInfo_ = (GameObject)Instantiate(this.sraRetireInfoPrefab_);
			        MainMenuSRARetirePopup popup = this.horseInfo_.GetComponent<MainMenuSRARetirePopup>();
			        popup.set(horseData, this.closeInfo);
                    this.disableMask(this.horseInfo_);
					this.horseInfo_.transform.parent = this.transform;
				}
				else{
					this.createHorseInfo( horseData, false );
				}
				break;
			}
		}
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		// The ancestor fetch runs first and returns on every frame until it is done, so row clicks
		// and the main fetch wait behind it.
		if(this.taskHorse_!= null){
			this.taskHorse_.Proc();
			_NetTask.TaskBase.TASK_STAT taskStat = this.taskHorse_.GetStat();
			if(taskStat != _NetTask.TaskBase.TASK_STAT.STAT_DONE){
				return;
			}
			_NetTask.FetchPedigreeDataRepPacket response = this.taskHorse_.GetResult() as _NetTask.FetchPedigreeDataRepPacket;
			// Reply codes other than OK and old-data are dropped silently when the task is
			// destroyed below.
			switch(response.mServerResult.reply_code){
				case _NetTask.SERVER_RESULT.SERVER_RESULT_OK:
					if(this.data_ != null){
						this.showHorseData( response.mHorseData );
					}
					break;
				case _NetTask.SERVER_RESULT.SERVER_RESULT_NG_HORSE_DATA_IS_OLD:
					{
						CommonDialog.CommonDialogDB db	= GameContext.instance.mCommonDialogDB;
						db.setString(CommonDialog.ParamID.HorseName, this.selectHorseName);
						db.createDialog( CommonDialog.ID.HorseDataIsOld, onClickOK );
					}
					break;
			}
			ObjectUtil.destroyTask( ref this.taskHorse_ );
			return;
		}
		RaycastHit hit;
		bool flag;
		// Row hits are tested only once pedigree data exists, so clicks before loading do nothing.
		if (this.data_ != null && MainMenuPopupUtil.HitGUI(out hit, out flag))
		{
			GameObject go = hit.collider.gameObject;
			if (go.tag == "History")
			{
				onClickEntry(go);
			}
		}

		if (task_ == null) {
			return;
		}
		task_.Proc();
		_NetTask.TaskBase.TASK_STAT taskStat2 = task_.GetStat();
		if (taskStat2 != _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
			return;
		}
		_NetTask.FetchPedigreeDataRepPacket fetchPedigreeDataRepPacket = task_.GetResult() as _NetTask.FetchPedigreeDataRepPacket;
		if (fetchPedigreeDataRepPacket != null) {
            // On OK, the pedigree is cached under the horse id and retired flag, then the rows are
            // filled. On any other reply, the task is dropped and the rows stay blank.
            if (fetchPedigreeDataRepPacket.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
				data_ = fetchPedigreeDataRepPacket.mPedigreeData;
				cache_.save(horse_.mUniqueID, horse_.mRetired != 0, data_);
                ObjectUtil.destroyTask(ref task_);
                this.set();
            }
			else {
                ObjectUtil.destroyTask(ref task_);
			}
			return;
		}
	}

	private void set()
	{
		// Rows are handled in pairs: for an even row with a horse, if the next row has the same
		// tens digit and an id below the threshold, that row's tens digit is stripped. So 17 and
		// 17 make the odd row 7, and its icon variant is lost. The odd row must exist, so mData
		// needs an even length.
		for (int i = 0; i < data_.mData.Length; i++) {
			if (data_.mData[i].mUniqueID == 0)
			{
				continue;
			}
			int rarity = 0;
			int nextRarity = 0;
			if (i % 2 == 0)
			{
				rarity = data_.mData[i].mHorseRarity / 10;
				nextRarity = data_.mData[i + 1].mHorseRarity / 10;
				if (rarity == nextRarity && data_.mData[i + 1].mUniqueID < 370044376uL)
				{
					data_.mData[i + 1].mHorseRarity = System.Convert.ToByte(data_.mData[i + 1].mHorseRarity % 10);
				}
			}
			this.set(i, data_.mData[i]);
		}
	}

	/// <summary>
	/// Closes the old-data dialog; no other handling follows.
	/// </summary>
	private void onClickOK(GameObject dialog, int buttonNo)
	{
		Destroy(dialog);
	}

	/// <summary>
	/// 閉じるボタンを押した場合、終了する.
	/// </summary>
	private void onClickClose(IUIObject obj)
	{
		// Unlocks the camera before the finish delegate runs; the delegate is cleared so it fires
		// only once.
		MainMenuCamera.LockCamera(false);
		ObjectUtil.destroyTask(ref task_);
		ObjectUtil.destroyTask(ref taskHorse_);
		if (onFinishDelegate_ != null) {
			onFinishDelegate_();
			onFinishDelegate_ = null;
		}
		if (this.map_) {
			this.map_.SetActive( true );
		}
		if ( this.units_) {
			this.units_.SetActive( true );
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// A true active builds the HorseInfoPopup variant and false builds the RetireInfoPopup one;
	/// both get closeInfo as their close handler and are placed at InfoPosition.
	/// </summary>
	private void createHorseInfo(_NetTask.HorseData horseData, bool active)
	{
		if (active)
		{
			this.horseInfo_ = (GameObject)Instantiate(this.horseInfoPrefab_);
			HorseInfoPopup popup = this.horseInfo_.GetComponent<HorseInfoPopup>();
			popup.set(horseData, true, false, false);
			popup.closeDelegate_ = closeInfo;
		}
		else
		{
            this.horseInfo_ = (GameObject)Instantiate(this.retireInfoPrefab_);
			RetireInfoPopup popup = this.horseInfo_.GetComponent<RetireInfoPopup>();
			popup.set(horseData, null, null, true, false);
			popup.onCloseDelegate_ = closeInfo;
		}
		this.horseInfo_.transform.parent = this.transform;
		this.horseInfo_.transform.position = InfoPosition;
	}
	
	/// <summary>
	/// 表示中の引退馬またはSRプレゼンターのウインドウを切り替える.
	/// </summary>
	public void changeHorseInfoActiveRetire(bool active)
	{
		// Swaps the shown popup between the two kinds while keeping its Data: true reads a
		// HorseInfoPopup and rebuilds it as a retire popup, false does the reverse. The current
		// popup must carry the component being read.
		if(this.prevHorseInfo_ < 0){
			return;
		}
		if(active){
	        HorseInfoPopup popup = this.horseInfo_.GetComponent<HorseInfoPopup>();
	        _NetTask.HorseData data = popup.Data;
	        ObjectUtil.destroyGameObject(ref this.horseInfo_);
			this.createHorseInfo(data, false);
		}
		else{
	        RetireInfoPopup popup = this.horseInfo_.GetComponent<RetireInfoPopup>();
	        _NetTask.HorseData data = popup.Data;
			ObjectUtil.destroyGameObject(ref this.horseInfo_);
			this.createHorseInfo(data, true);
		}
	}
	#endregion
}
