/*
 * A login-bonus stamp card built on the notice dialog: set picks one day's login data from a list,
 * lays out one stamp per reward in rows of four and marks the reached stamps. When a reward is
 * pending, Update advances mode_: MODE_STAMP waits TimeDelay and starts the stamp effect on the
 * current slot, OnStampFinish switches to MODE_GET, and MODE_GET waits GetDelay before showing the
 * reward card, get icon and texts, then re-enables the main button. Clicking the reward card opens
 * one info popup at a time, which is destroyed on close or with the dialog.
 */
using UnityEngine;

public class CampaignStamp : CampaignCommon
{
	public SpriteText date_ = null;
	public GameObject StampOnePrefab_ = null;
	public GameObject objectInfoPopupPrefab_ = null;
	public GameObject sraActiveInfoPrefab_ = null;
	public GameObject sraRetireInfoPrefab_ = null;
	public GameObject item_get_ = null;

	static readonly Vector2 OneSize = new Vector2(115.0f, 103.0f);
	static readonly Vector3 OnePos = new Vector3(-94.18689f, 48.85992f, -0.6f);
	static readonly Vector3 StampItemPos = new Vector3(-233.0f, -9.0f, -0.2f);
	/// <summary>
	/// Hides the base DialogPos; here it positions the item info popup.
	/// </summary>
	static readonly Vector3 DialogPos = new Vector3(0.0f, 0.0f, -22.0f);
	const float TimeDelay = 1.0f;
	const float GetDelay = 0.5f;
	GameObject[] stamps_ = null;

	enum MODE
	{
		MODE_INIT,
		MODE_STAMP,
		MODE_ANIM,
		MODE_GET,
	}
	Util.Mode<CampaignStamp, MODE> mode_ = null;

	_NetTask.DailyLoginData loginData_ = null;
	/// <summary>
	/// Replaced in full by set; loginCount indexes into it.
	/// </summary>
	public _NetTask.DailyLoginData[] loginBonusList_ = new _NetTask.DailyLoginData[3];
	float count_ = 0.0f;

	int loginCount;

	/// <summary>
	/// mode_ is created in Awake, before any call to set, which may switch it to MODE_STAMP.
	/// </summary>
	protected override void Awake()
	{
		mode_ = new Util.Mode<CampaignStamp, MODE>(this);
		mode_.Set(MODE.MODE_INIT);
	}

	/// <summary>
	/// Does not call the base Start, so the mask and right button are never wired; the main button
	/// is hooked in set or in MODE_GET_Proc.
	/// </summary>
	protected override void Start()
	{
		AudioSource se = GameContext.instance.mAudioDB.get(AudioDB.Category.System, (int)AudioDB.System.kokuchi);
		ObjectUtil.PlayOneShot(se);
	}

	void Update()
	{
		mode_.Proc();
	}

	void OnDestroy()
	{
		ObjectUtil.destroyGameObject(ref objectInfoPopup_);
	}

	GameObject objectInfoPopup_ = null;
	_NetTask.ObjectData reward_ = null;
	public void OnClickItem(_NetTask.ObjectData data)
	{
		// Any open popup is closed first, so at most one exists.
		ObjectUtil.destroyGameObject(ref objectInfoPopup_);

		// An object type of 0 means there is nothing to show.
		if(data.mObjectType == 0) {
			return ;
		}

		if(ObjectUtil.isItemHorse(data.mObjectType)) {
			_NetTask.HorseData horse = ObjectUtil.getHorseDataFromItemID(data.mObjectType);
			// Horses use the retired or active popup according to mRetired.
			if(horse.mRetired == 1) {
				objectInfoPopup_ = Instantiate(sraRetireInfoPrefab_) as GameObject;
				MainMenuSRARetirePopup popup = objectInfoPopup_.GetComponent<MainMenuSRARetirePopup>();
				popup.set(horse, this.OnClosePopup);
			}
			else {
				objectInfoPopup_ = Instantiate(sraActiveInfoPrefab_) as GameObject;
				MainMenuSRAActivePopup popup = objectInfoPopup_.GetComponent<MainMenuSRAActivePopup>();
				popup.set(horse, this.OnClosePopup);
			}
		}
		else {
			objectInfoPopup_ = Instantiate(objectInfoPopupPrefab_) as GameObject;
			MainMenuObjectPopup popup = objectInfoPopup_.GetComponent<MainMenuObjectPopup>();
			popup.set(data, OnClosePopup);
		}
		objectInfoPopup_.transform.localPosition = DialogPos;
		objectInfoPopup_.transform.parent = this.transform;
	}

	public void OnClosePopup()
	{
		ObjectUtil.destroyGameObject(ref objectInfoPopup_);
	}

	public void set(
		_NetTask.DailyLoginData[] dailyLoginData,
		OnClickDelegate clickDelegate,
		int count
		)
	{
		loginBonusList_ = dailyLoginData;
		loginCount = count;
		// count must be a valid index into dailyLoginData. The number of rewards for that day
		// decides how many stamps are created.
		loginData_ = loginBonusList_[loginCount];

		clickDelegate_ = clickDelegate;

		this.create(loginData_.mReward.Length);

        AudioDB audio = GameContext.instance.mAudioDB;
		button_.soundOnClick = audio.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		title_.text = loginData_.mTitle;
		comment_.Text = string.Empty;
		// A pending reward stamps only mContinuousNum slots, hides the button and starts the
		// animation; otherwise one more slot is stamped and the button is usable at once.
		if(loginData_.mReceiveReward != 0) {
			this.stamp(loginData_.mContinuousNum);
			button_.gameObject.SetActive(false);
			mode_.Set(MODE.MODE_STAMP);
		}
		else {
			this.stamp(loginData_.mContinuousNum + 1);
			button_.SetValueChangedDelegate(this.OnClick);
		}
	}

	private void create(int num)
	{
		stamps_ = new GameObject[num];
		Vector3 loc = OnePos;
		// Full rows of four come first, then the remainder on the next row. For example, 7 rewards
		// put stamps 0 to 3 at y≈48.86 and stamps 4 to 6 at y≈-54.14, with x values of about
		// -94.19, 20.81 and 135.81.
		int max = num / 4;
		for(int j=0; j<max; j++) {
			int i = j * 4;
			for(int k=0; k<4; k++) {
				stamps_[i] = Instantiate(StampOnePrefab_) as GameObject;
				stamps_[i].transform.parent = this.transform;
				stamps_[i].transform.localPosition = loc;
				i++;
				loc.x += OneSize.x;
			}
			loc.x = OnePos.x;
			loc.y -= OneSize.y;
		}

		max *= 4;
		for(int i=max; i<num; i++) {
			stamps_[i] = Instantiate(StampOnePrefab_) as GameObject;
			stamps_[i].transform.parent = this.transform;
			stamps_[i].transform.localPosition = loc;
			loc.x += OneSize.x;
		}
	}

	private void stamp(int num)
	{
		// The first num stamps are set as marked and the rest as unmarked, each with a 1-based
		// index.
		int i = 0;
		for(; i<num; i++) {
			stamps_[i].GetComponent<CampaignStampOne>().set(loginData_.mReward[i], i+1, true, this);
		}

		for(; i<stamps_.Length; i++) {
			stamps_[i].GetComponent<CampaignStampOne>().set(loginData_.mReward[i], i+1, false, this);
		}
	}
//--------------------

	void MODE_STAMP_Init()
	{
		count_ = 0.0f;
	}

	void MODE_STAMP_Proc()
	{
		count_ += Time.deltaTime;
		if(count_ > TimeDelay) {
			// The index is clamped to the last reward; for example, mContinuousNum 9 with 7
			// rewards animates slot 6.
			int id = Mathf.Clamp(loginData_.mContinuousNum, 0, loginData_.mReward.Length-1);
			stamps_[id].GetComponent<CampaignStampOne>().startStampEffect(this.OnStampFinish);
			mode_.Set(MODE.MODE_ANIM);
		}
	}

	void OnStampFinish()
	{
		mode_.Set(MODE.MODE_GET);
	}

	void MODE_GET_Init()
	{
		count_ = 0.0f;
	}

	void OnClickNextReward(IUIObject obj)
	{
		clickDelegate_(this.gameObject, 1);
		this.set(loginBonusList_, clickDelegate_, loginCount);
	}

	void MODE_GET_Proc()
	{
		count_ += Time.deltaTime;
		if(count_ > GetDelay) {
			// Switching to MODE_INIT first makes this block run only once.
			mode_.Set(MODE.MODE_INIT);
			this.createIcon(1);
			int id = Mathf.Clamp(loginData_.mContinuousNum, 0, loginData_.mReward.Length-1);
			GameObject go = this.setItemCard(loginData_.mReward[id], StampItemPos);
			reward_ = loginData_.mReward[id];
			go.GetComponent<UIButton>().SetValueChangedDelegate(this.OnClickItemCard);
			// Clearing the pending flag in the shared user data stops the stamp animation from
			// replaying the next time this day's data is shown.
			GameContext.instance.mUserData.mDailyLoginData[loginCount].mReceiveReward = 0;
			AudioSource se = item_get_.GetComponent<AudioSource>();
			ObjectUtil.PlayOneShot(se);
			button_.gameObject.SetActive(true);
			button_.SetValueChangedDelegate(this.OnClick);
			comment_.Text = "ボーナスは[プレゼントボックス]からお受け取りください！";

			if(ObjectUtil.isItemHorse(reward_.mObjectType))
			{
				_NetTask.HorseData horse = ObjectUtil.getHorseDataFromItemID(reward_.mObjectType);
				date_.Text = string.Format("「{0}x{1}」をＧＥＴ！", horse.mName, reward_.mNum);
			}
			else
			{
				ObjectParam.ObjectInfo info;
				if(GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)reward_.mObjectType, out info)) {
					date_.Text = string.Format("「{0}x{1}」をＧＥＴ！", info.mName, reward_.mNum);
				}
			}
		}
	}

	void MODE_GET_Term()
	{
	}

	/// <summary>
	/// reward_ is set only in MODE_GET, so clicking the card before then does nothing.
	/// </summary>
	void OnClickItemCard(IUIObject obj)
	{
		if(reward_ != null) {
			OnClickItem(reward_);
		}
	}
}
