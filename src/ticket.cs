/*
 * Drives one race entry in a race selection list: it fills the title, course background, rewards,
 * entry cost and schedule from a _NetTask.RaceInformation, and it locks or unlocks the entry's
 * play button. The parent must call setup or vs_setup, plus the regulation setters,
 * numRegulations_ and lockReasonText_ as needed, before Start runs, because Start reads all of
 * them. setLockTimeText is the central decision point. It combines the regulation bit flags,
 * per-category checks and the current local time into a Status, then calls setLock or setUnLock.
 * Update re-checks about once per second, re-running setLockTimeText when the start or end time is
 * crossed and refreshing the countdown and EP text. setLock, setUnLock and setVisibleRegulation
 * all decide whether the select button is enabled, coordinated through lockMask_ and the
 * RegulationVisible bit.
 */
using UnityEngine;

public class ticket : MonoBehaviour
{
	/// <summary>
	/// Seconds between Update's periodic checks. Update subtracts this from count_ instead of
	/// resetting it, so leftover time carries into the next tick.
	/// </summary>
	const float UpdateDuration = 1.0f;		// 更新間隔

	// 開催期間テキスト文字列定数
	public const string TimeLimitHead = "【開催期間】";

	/// <summary>
	/// Local position under this ticket for the recommend or rival-bonus icon, used by setRecommend
	/// and both setup methods.
	/// </summary>
	public static readonly Vector3 RecommendPosition = new Vector3( 35.0f, -55.0f, -0.4f );
	public static readonly Vector3 HorseIconSize     = new Vector3( 0.58f, 0.58f, 1.0f );
	/// <summary>
	/// Local placement and scale for the horse icon that setSRAIcon parents under a reward slot.
	/// </summary>
	public static readonly Vector3 SRAIconPos        = new Vector3( -79.48473f, 0.4999084f, -0.2f );
	public static readonly Vector3 SRAIconSize       = new Vector3( 0.96f, 0.96f, 1.0f );
	/// <summary>
	/// Placement and scale for setRarityIcon's icon. The SLE-plus power icon keeps this position
	/// but uses its own 0.8 scale.
	/// </summary>
	public static readonly Vector3 RarityIconPos     = new Vector3( -99.0f, 21.0f, -0.4f );
	public static readonly Vector3 RarityIconScale   = new Vector3( 0.65f, 0.65f, 1.0f );

	public GameObject recommendPrefab_;
	public GameObject rivalPrefab_;

	public UIButton	m_select_bt;		//！遊ぶボタンレース選択

	public SpriteText timeTitle_;
	public SpriteText time_;
	public SpriteText lockReason_;
	public SpriteText numRaceTicket_;

	public SpriteText textRaceName_;
	public SpriteText textRaceSub_;
	public SpriteText difficulity_;
	public SpriteText difficulity2_;
	public SpriteText horseLevel_;
	public SpriteText textEP_;
	public SpriteText numEP_;

	// 報酬品
	public GameObject prizeParticipation_;
	public GameObject prizeWin_;
	public GameObject prizeWinRival_;
	/// <summary>
	/// These trophy markers are destroyed by setup and vs_setup when the matching RacePlayFlag bit
	/// is clear in mWinFlag or the race is an owner-class match.
	/// </summary>
	public GameObject trophy_;
	public GameObject trophy_horse_;

	// 覚醒演出抑止
	public GameObject arousal_;
	public GameObject arousal01_;
	public GameObject arousal02_;

	// コース背景設定
	public UIStateToggleBtn courseBG_;

	// 距離
	public SpriteText distance_;

	// 条件達成していない場合に表示するボタン
	public UIButton buttonLockText_;
	// 出走条件を開くボタン
	public UIButton buttonLockDetail_;
	// ロックマスク
	public GameObject lockMask_;

	/// <summary>
	/// Receives the entry ticket's icon texture when the race costs a race-ticket item rather than
	/// money.
	/// </summary>
	public SimpleSprite raceTicketIcon_;

	// 券の種類(芝・ダート).
	public enum Type
	{
		TYPE_TURF = 0,
		TYPE_DIRT,
	}

	// 開催状態の列挙型.
	enum Status
	{
		/// <summary>
		/// Before is 0, so status_ reads as Before until it is assigned. Update has no case for
		/// None, so a None ticket is never refreshed.
		/// </summary>
		Before = 0,
		Normal,
		Expired,
		None,
	}

	// 前回の更新からの経過時間.
	float count_;

	// 終了時刻.
	System.DateTime timeTo_;

	// 開始時刻.
	System.DateTime timeFrom_;

	// 状態.
	Status status_;

	// 親.
	Scene_RaceSelect parent_;

	// vs親
	Scene_RaseSelectVsData vs_parent_;

	// レース情報.
	protected _NetTask.RaceInformation data_;

	// おすすめ
	GameObject recommend_;

	// 出走条件.
	private const int RegulationLock = 1 << 0;
	/// <summary>
	/// Bits of regulationFlag_. RegulationLock means entry conditions apply,
	/// RegulationLockAllCleared means they are all met, and RegulationVisible tracks whether the
	/// condition text is shown.
	/// </summary>
	private const int RegulationLockAllCleared = 1 << 1;
	private const int RegulationVisible = 1 << 2;
	private int regulationFlag_;
	/// <summary>
	/// Set from outside before Start. Above two, a generic summary replaces the reason text and the
	/// detail dialog button is wired up.
	/// </summary>
	public int numRegulations_;
	public string lockReasonText_;
	/// <summary>
	/// Compared against GameStatic.epAutoraceOnly to limit high-roller races and EP display to auto
	/// races, to normal races, or to neither.
	/// </summary>
	private const int EP_ALLRACE = 0;
	private const int EP_AUTORACE_ONLY = 1;
	private const int EP_NOMALRACE_ONLY = 2;

	// vs判定
	private int vs_Flag_;
	/// <summary>
	/// Sets or clears one bit and leaves the others. For example, clearing RegulationLockAllCleared
	/// (0b010) from 0b011 gives 0b001.
	/// </summary>
	void setRegulationFlag(int flag, bool value) {
		if (value == true) {
			regulationFlag_ |= flag;
		}
		else {
			regulationFlag_ &= ~flag;
		}
	}

	bool getRegulationFlag(int flag) {
		return (regulationFlag_ & flag) != 0;
	}
	// 覚醒抑止
	private bool isLocked_arousal;
	private int SpecaialgiftID;
	// 開始
	void Start()
	{
		// Everything below reads data_ and the regulation state, so setup or vs_setup must already
		// have run.
		count_ = 0.0f;

		// With no start time or with the NOT_IMPLEMENTED lock bit, the ticket gets Status.None and
		// blank time labels. timeFrom_ and timeTo_ then keep their default DateTime.MinValue.
		if( data_.mDateFrom == 0 || ( data_.mLocked & _NetTask.LockReason.LOCK_REASON_NOT_IMPLEMENTED ) != 0 ) {
			// 開始時刻が無い、もしくは解放条件で閉じている場合はなにも表示しない
			status_ = Status.None;
			timeTitle_.Text = string.Empty;
			time_.Text = string.Empty;
		} else {
			// Server times are converted from UTC so they compare directly with
			// DOCMTimeUtil.getLocalNow here and in Update.
			timeTo_ = DOCMTimeUtil.fromUTC( data_.mDateTwrd );
			timeFrom_ = DOCMTimeUtil.fromUTC( data_.mDateFrom );
			setLockTimeText();
		}

		AudioDB sndDB = GameContext.instance.mAudioDB;
		AudioSource ok = sndDB.get( AudioDB.Category.System, (int)AudioDB.System.ok );
		buttonLockText_.SetValueChangedDelegate(onClickLockText);
		buttonLockText_.soundOnClick = ok;
		// The detail dialog is offered only for more than two conditions, matching the summary
		// text setLockTimeText shows in that case.
		if (2 < numRegulations_) {
			buttonLockDetail_.SetValueChangedDelegate(onClickLockDetail);
			buttonLockDetail_.soundOnClick = ok;
		}
		else {
			buttonLockDetail_.gameObject.SetActive(false);
		}

		setRequlation();
		// 開催開始前のレースは、出走条件が設定されている場合も表示する
		if (data_.mDateFrom != 0)
		{
			System.DateTime now = DOCMTimeUtil.getLocalNow();
			// In the None case with a nonzero mDateFrom, timeFrom_ is still MinValue, so this test
			// is false and nothing is forced visible.
			if (now < timeFrom_)
			{
				// 出走条件を表示
				setVisibleRegulation(true);
				buttonLockText_.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// When conditions apply and are all met, the condition text is hidden. When none apply and
	/// there is no reason text, the lock text button is hidden. Locked-but-unmet tickets are left
	/// as they are.
	/// </summary>
	void setRequlation() {
		if (getRegulationFlag(RegulationLock) == true) {
			// すべての条件を満たしている
			if (getRegulationFlag(RegulationLockAllCleared) == true) {
				// 状態を隠す
				setVisibleRegulation(false);
			}
		}
		else {
			// 条件をすでに満たしている
			if (string.IsNullOrEmpty(lockReasonText_) == true) {
				// 出走条件が設定されていない場合は非表示にする
				buttonLockText_.gameObject.SetActive(false);
			}
		}
	}

	public void setRegulationLock(bool locked) {
		setRegulationFlag(RegulationLock, locked);
	}

	public void setRegulationAllCleared(bool cleared) {
		setRegulationFlag(RegulationLockAllCleared, cleared);
	}
	public void setisLocked_arousal(bool is_arousal){
		isLocked_arousal=is_arousal;
	}
	/// <summary>
	/// Moves one awakening marker to world z = -1 so it draws in front, keeping x and y. Flag 1
	/// selects arousal_, 2 selects arousal01_ and 3 selects arousal02_. Any other value changes
	/// nothing.
	/// </summary>
	public void setismEvoAppearanceFlag(uint flag){
		if(flag == 1){
			//!覚醒育成演出がfalseの場合、【覚醒】を最前面に表示
			Vector3 vArousal = arousal_.transform.position;
			arousal_.transform.position = new Vector3(vArousal.x, vArousal.y, -1.0f);
		}
		else if(flag == 2){
			//!覚醒育成演出がtrueの場合、【勾玉】を最前面に表示
			Vector3 vArousal = arousal01_.transform.position;
			arousal01_.transform.position = new Vector3(vArousal.x, vArousal.y, -1.0f);
		}
		else if(flag == 3){
			//!覚醒育成演出がtrueの場合、【勾玉＆青リボン】を最前面に表示
			Vector3 vArousal = arousal02_.transform.position;
			arousal02_.transform.position = new Vector3(vArousal.x, vArousal.y, -1.0f);
		}


	}
	/// <summary>
	/// Called from Start and again from Update whenever the start or end time is crossed, so it
	/// recomputes the labels and lock from the current flags and clock each time.
	/// </summary>
	public void setLockTimeText()
	{
		GameContext context = GameContext.instance;
		TextTable textTable = GameStatic.instance.getTable( GameStatic.TableID.raceSelect );
		bool bShowBeginner = false;

		// 出走条件を満たしているか.
		bool locked = getRegulationFlag(RegulationLock) && (getRegulationFlag(RegulationLockAllCleared) == false);

		// Special categories may replace lockReasonText_ with a table text and call setLock.
		// Passing checks leave both the reason and the lock untouched.
		if( RaceUtil.isSpecialRace( (_NetTask.RaceCategory)data_.mCategory ) ) {
			CommonDialog.CommonDialogDB commonDB = context.mCommonDialogDB;

			switch( (_NetTask.RaceCategory)data_.mCategory )
			{
			case _NetTask.RaceCategory.RACE_CATEGORY_FRIEND_MATCH:
				if( DOCMParam.isFriendRaceOK( context.mUserData )==false ){
					timeTitle_.Text = string.Empty;
					time_.Text = string.Empty;
					lockReasonText_ = commonDB.getText( textTable.get( "race_lock_friend001" ) );
					setLock();
					locked = true;
				}
				break;

			// Beginner-only races never lock here. bShowBeginner later swaps the time label for a
			// fixed name and skips the time-based status.
			case _NetTask.RaceCategory.RACE_CATEGORY_BEGINNER_ONLY:
				{
					timeTitle_.Text = string.Empty;
					time_.Text = string.Empty;
					bShowBeginner = true;
				}
				break;

			case _NetTask.RaceCategory.RACE_CATEGORY_CARNIVAL_MATCH:
				if( DOCMParam.isCarnivalRaceOK( context.mUserData )==false ){
					timeTitle_.Text = string.Empty;
					time_.Text = string.Empty;
					lockReasonText_ = commonDB.getText( textTable.get( "race_lock_carnival001" ) );
					setLock();
					locked = true;
				}
				break;

			case _NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH:
				// Owner-class matches lock in auto-race mode or when the vs data flag is off.
				// Otherwise they lock only if the user fails the owner-class check.
				if( context.isAutoRace || GameStatic.getvsDataFlag()==false )
				{
					timeTitle_.Text = string.Empty;
					time_.Text = string.Empty;
					lockReasonText_ = commonDB.getText( textTable.get( "通常レースのみ" ) );
					setLock();
					locked = true;
				}
				else
				{
					if( DOCMParam.isOwnerClassRaceOK( context.mUserData )==false ){
						timeTitle_.Text = string.Empty;
						time_.Text = string.Empty;
						lockReasonText_ = commonDB.getText( textTable.get( "race_lock_owner002" ) );
						setLock();
						locked = true;
					}
				}
				break;

			case _NetTask.RaceCategory.RACE_CATEGORY_HIGH_ROLLER:
				// サクサクレースのみの専用レース
				switch (GameStatic.epAutoraceOnly) {
				case EP_ALLRACE:
					// すべてのレース
					break;

				case EP_AUTORACE_ONLY:
					if (!context.isAutoRace) {
						timeTitle_.Text = string.Empty;
						time_.Text = string.Empty;
						lockReasonText_ = commonDB.getText( textTable.get( "サクサクレースのみ" ) );
						setLock();
						locked = true;
					}
					break;

				case EP_NOMALRACE_ONLY:
					if (context.isAutoRace) {
						timeTitle_.Text = string.Empty;
						time_.Text = string.Empty;
						lockReasonText_ = commonDB.getText( textTable.get( "通常レースのみ" ) );
						setLock();
						locked = true;
					}
					break;
				}
				break;
			}
		}

		// 表示文字列
		if (string.IsNullOrEmpty(lockReasonText_) == true) {
			// With no reason, only the holding period is shown, prefixed with TimeLimitHead.
			lockReason_.Text = string.Format("{0}{1}", TimeLimitHead, DOCMStringUtil.getRaceTimePeriod(this.timeFrom_, this.timeTo_));
		}
		else {
			// Owner-class matches with a reason keep whatever lockReason_ already holds. Other
			// races show either the reg_detail summary (more than two conditions) or the reason
			// itself, each followed by the period.
			if (data_.mCategory != (short)_NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH) {
				if (2 < numRegulations_) {
					lockReason_.Text = textTable.get("reg_detail") + "\n";
					lockReason_.Text += string.Format("{0}{1}", TimeLimitHead, DOCMStringUtil.getRaceTimePeriod(this.timeFrom_, this.timeTo_));
				}
				else {
					lockReason_.Text = lockReasonText_ + "\n";
					lockReason_.Text += string.Format("{0}{1}", TimeLimitHead, DOCMStringUtil.getRaceTimePeriod(this.timeFrom_, this.timeTo_));
				}
			}
		}

		// 残り時間文字列を更新.
		System.DateTime localTime = DOCMTimeUtil.getLocalNow();

		// status_ is not assigned on this branch, so it keeps its prior value. That is Before on
		// the first run, so Update re-runs this method every tick once the start time has passed.
		if (bShowBeginner) {
			timeTitle_.Text = string.Empty;
			time_.Text = GameStatic.B_RACE_NAME_ALT;
		} else if (localTime < this.timeFrom_) {
			// 開始前.
			status_ = Status.Before;
			timeTitle_.Text = string.Empty;
			time_.Text = string.Empty;
			// Before the start time the ticket always locks, whatever the regulation flags say.
			setLock();
		}
		else if (localTime < this.timeTo_) {
			// 開催中.
			status_ = Status.Normal;
			timeTitle_.Text = "終了まで";
			// Example: timeTo_ 18:00 and now 15:30 give a 2:30 span, which Update keeps refreshing
			// each tick.
			System.TimeSpan span = this.timeTo_ - localTime;
			time_.Text = DOCMStringUtil.getRaceLimitTimeString(span);

			// Unlocking also hides the condition text. A locked running race keeps its button
			// disabled and shows its conditions.
			if (locked == false ) {
				// 開催中ならロック解除
				setUnLock();
				// やっぱり追加.
				//「出走条件」の文字列が他のレースの文字列に吸い込まれたためここで出走条件をfalseにする
				setVisibleRegulation(false);
			}
			else {
				// 条件を満たさないから運命設定
				setVisibleRegulation(true);

			}
		}
		else {
			// 終了.
			status_ = Status.Expired;
			timeTitle_.Text = string.Empty;
			time_.Text = string.Empty;
			// setLock runs only when conditions did not already lock the ticket. Either way, the
			// condition text stays visible after the end.
			if (locked == false ) {
				setLock();
			}
			// 常に出走条件を表示するように変更
			setVisibleRegulation(true);
		}
	}

	// ロック.
	public void setLock()
	{
		// Dropping the delegate and sound and disabling the control stops taps from reaching
		// OnClick. The active lockMask_ is what setVisibleRegulation later checks before
		// re-enabling the button.
		m_select_bt.SetValueChangedDelegate( null );
		m_select_bt.soundOnClick = null;
		m_select_bt.controlIsEnabled = false;
		lockMask_.SetActive( true );

		setVisibleRegulation(true);
	}

	// アンロック.
	public void setUnLock()
	{
		AudioDB sndDB = GameContext.instance.mAudioDB;

		// lockMask_ is deactivated before setVisibleRegulation(false) runs, because that call
		// re-enables the button only when the mask is inactive.
		m_select_bt.SetValueChangedDelegate( OnClick );
		AudioSource ok = sndDB.get( AudioDB.Category.System, (int)AudioDB.System.ok );
		m_select_bt.soundOnClick = ok;
		m_select_bt.controlIsEnabled = true;
		lockMask_.SetActive( false );

		setVisibleRegulation(false);
	}

	/// <summary>
	/// Records visibility in RegulationVisible for onClickLockText. Showing the text always
	/// disables the select button. Hiding it re-enables the button only when lockMask_ is inactive,
	/// so hiding the text never unlocks a locked ticket.
	/// </summary>
	void setVisibleRegulation(bool visible) {
		if (true == visible) {
			// 可視
			setRegulationFlag(RegulationVisible, true);
			// 出走条件文字列非表示オブジェクト
			lockReason_.gameObject.SetActive(true);
			// ボタンを無効にする
			m_select_bt.controlIsEnabled = false;
		}
		else {
			// 非可視
			setRegulationFlag(RegulationVisible, false);
			// 出走条件文字列非表示オブジェクト
			lockReason_.gameObject.SetActive(false);
			// ボタンを有効にする
			m_select_bt.controlIsEnabled = !lockMask_.activeSelf;
		}
	}

	/// <summary>
	/// Same filling as setup, but for the vs screen. vs_Flag_ = 1 makes OnClick return at once, and
	/// parent_ stays null, so updateEPText adds no ratio suffix.
	/// </summary>
	public void vs_setup( _NetTask.RaceInformation info, DOCMParam.RaceProgram locprg, Scene_RaseSelectVsData parent )
	{
		vs_Flag_=1;

		data_ = info;
		vs_parent_ = parent;

		setUnLock();
		setRaceName( info, locprg ); // レースタイトル
		setPrize( info ); // 報酬品
		// A money cost shows the amount with no ticket count. Otherwise the cost must resolve to a
		// race-ticket item; if it doesn't, both labels are blanked and the method returns early,
		// skipping trophy removal and the rival icon.
		if( info.mNeedObject.mObjectType == (int)_NetTask.OBJECT_TYPE.MONEY ) {
			m_select_bt.Text = info.mNeedObject.mNum.ToString();
			numRaceTicket_.Text = string.Empty;
		}
		else {
			GameContext context = GameContext.instance;
			ObjectParam.ObjectInfo obj;
			if(! context.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)data_.mNeedObject.mObjectType,out obj)) {
				m_select_bt.Text = string.Empty;
				numRaceTicket_.Text = string.Empty;
				return;
			}
			if( obj.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RACE_TICKET ) {
				m_select_bt.Text = string.Empty;
				numRaceTicket_.Text = string.Empty;
				return;
			}

			m_select_bt.Text = info.mNeedObject.mNum.ToString();

			{
				Texture2D iconTex = IconTextureLoader.loadItem( obj );
				ObjectUtil.setTextureToSprite( raceTicketIcon_, iconTex );
			}
			System.Text.StringBuilder strBuilder = GameStatic.getTempStrBuilder();
			// Shows the player's held count for that ticket type, for example x3, using
			// GameStatic's shared StringBuilder.
			strBuilder.AppendFormat( "x{0}", parent.getRaceTicketCount( data_.mNeedObject.mObjectType ) );
			numRaceTicket_.Text = strBuilder.ToString();
		}

		// A zero mask result means the flag is clear. The trophy is detached from this ticket
		// first so it leaves the hierarchy immediately, and is then destroyed.
		if( ( info.mWinFlag & _NetTask.RacePlayFlag.RACE_PLAY_FLAG_HORSE_RUN_FLAG ) <= 0 ||
			info.mCategory == (short)_NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH ) { // トロフィ(馬)削除
			trophy_.transform.parent = null;
			ObjectUtil.destroyGameObject( ref trophy_ );
		}
		if( ( info.mWinFlag & _NetTask.RacePlayFlag.RACE_PLAY_FLAG_HORSE_WIN_FLAG ) <= 0 ||
			info.mCategory == (short)_NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH ) { // トロフィ(一着馬)削除
			trophy_horse_.transform.parent = null;
			ObjectUtil.destroyGameObject( ref trophy_horse_ );
		}

		// ライバルボーナス
		if (info.mRivalWinItemID.mObjectType != (byte)_NetTask.OBJECT_TYPE.NULL) {
			if (!recommend_) {
				recommend_ = Instantiate(rivalPrefab_);
				recommend_.transform.parent = transform;
				recommend_.transform.localPosition = RecommendPosition;
			}
		}
	}




	/// <summary>
	/// Fills the ticket starting from the unlocked state; Start later applies the schedule and
	/// conditions. parent_ is kept for the EP time-bonus ratio and the ticket count.
	/// </summary>
	public void setup(_NetTask.RaceInformation info, DOCMParam.RaceProgram locprg, Scene_RaceSelect parent)
	{
		data_ = info;
		parent_ = parent;

		setUnLock();
		setRaceName( info, locprg ); // レースタイトル
		setPrize( info ); // 報酬品

		SpecaialgiftID= DOCMParam.GetSpecaialgiftSetting(System.Convert.ToInt32(info.mNeedObject.mNum), (int)info.mCategory, 0);
		// Same cost handling as vs_setup. An unresolved or non-ticket cost returns early and skips
		// the trophy and rival steps below.
		if( info.mNeedObject.mObjectType == (int)_NetTask.OBJECT_TYPE.MONEY ) {
			m_select_bt.Text = info.mNeedObject.mNum.ToString();
			numRaceTicket_.Text = string.Empty;
			DOCMParam.GetSpecaialgiftSetting(0, 0, 0);
		}
		else {
			GameContext context = GameContext.instance;
			ObjectParam.ObjectInfo obj;
			if(! context.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)data_.mNeedObject.mObjectType,out obj)) {
				m_select_bt.Text = string.Empty;
				numRaceTicket_.Text = string.Empty;
				return;
			}
			if( obj.mObjectCategory != ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RACE_TICKET ) {

				m_select_bt.Text = string.Empty;
				numRaceTicket_.Text = string.Empty;
				return;
			}

			m_select_bt.Text = info.mNeedObject.mNum.ToString();
			{
				Texture2D iconTex = IconTextureLoader.loadItem( obj );
				ObjectUtil.setTextureToSprite( raceTicketIcon_, iconTex );
			}
			System.Text.StringBuilder strBuilder = GameStatic.getTempStrBuilder();
			strBuilder.AppendFormat( "x{0}", parent.getRaceTicketCount( data_.mNeedObject.mObjectType ) );
			numRaceTicket_.Text = strBuilder.ToString();
		}

		if( ( info.mWinFlag & _NetTask.RacePlayFlag.RACE_PLAY_FLAG_HORSE_RUN_FLAG ) <= 0 ||
			info.mCategory == (short)_NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH ) { // トロフィ(馬)削除
			trophy_.transform.parent = null;
			ObjectUtil.destroyGameObject( ref trophy_ );
		}
		if( ( info.mWinFlag & _NetTask.RacePlayFlag.RACE_PLAY_FLAG_HORSE_WIN_FLAG ) <= 0 ||
			info.mCategory == (short)_NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH ) { // トロフィ(一着馬)削除
			trophy_horse_.transform.parent = null;
			ObjectUtil.destroyGameObject( ref trophy_horse_ );
		}

		// ライバルボーナス
		if (info.mRivalWinItemID.mObjectType != (byte)_NetTask.OBJECT_TYPE.NULL) {
			if (!recommend_) {
				recommend_ = Instantiate(rivalPrefab_);
				recommend_.transform.parent = transform;
				recommend_.transform.localPosition = RecommendPosition;
			}
		}
	}

	// 報酬品共通設定
	private void setRewardItem(ushort itemID, uint numItems, ref GameObject item)
	{
		// 報酬無し
		if (itemID == 0) {
			// Item ID 0 means no reward: the slot is detached and destroyed through the ref, and
			// nothing else runs.
			item.transform.parent = null;
			ObjectUtil.destroyGameObject(ref item);
			return;
		}

		// 取得した要素
		SpriteText textName = item.transform.FindChild("name").GetComponent<SpriteText>();
		// Each slot must have children named name, hour, num and icon. FindChild returns null for
		// a missing one, and the chained GetComponent call then throws.
		SpriteText textHour = item.transform.FindChild("hour").GetComponent<SpriteText>();
		SpriteText textNum = item.transform.FindChild("num").GetComponent<SpriteText>();
		SimpleSprite spriteIcon = item.transform.FindChild("icon").GetComponent<SimpleSprite>();

		// 個数
		if (itemID == 2469) {
			// Item 2469 hides its count. Every other item shows numItems formatted by
			// getItemNumString.
			textNum.gameObject.SetActive(false);
		} else {
			textNum.Text = DOCMStringUtil.getItemNumString(numItems, true);
		}

		// 馬
		if (ObjectUtil.isItemHorse(itemID)) {
			// Horse rewards get a time string, a name, and two icons parented under the slot. Item
			// rewards leave the hour text blank.
			_NetTask.HorseData data = ObjectUtil.getHorseDataFromItemID(itemID);
			textHour.Text = DOCMStringUtil.getHorseTimeString(data);
			textName.Text = data.mName;
			setSRAIcon(item, data);
			setRarityIcon(item, data);
		}
		// アイテム
		else {
			// アイテムの場合は賞品表示で時間は使わない
			textHour.Text = string.Empty;

			ObjectParam.ObjectInfo objInfo;
			// If the item type is unknown, the name and icon keep the prefab's contents.
			if( GameContext.instance.mObjectParam.TryGetObjectInfo((_NetTask.OBJECT_TYPE)itemID, out objInfo) ) {
				textName.Text = objInfo.mName.ToString();
				IconTextureLoader.setIconSizeLimited(spriteIcon, objInfo, 0);
			}
		}
	}

	// 賞品まわり
	void setPrize(_NetTask.RaceInformation info)
	{
		// EP設定.
		GameContext context = GameContext.instance;
		// EP shows when first-place EP is positive, unless EP is restricted to auto races and this
		// is not one. Otherwise both EP labels are destroyed and nulled, which turns later
		// updateEPText calls into no-ops.
		if (info.mEP1st > 0) {
			if (GameStatic.epAutoraceOnly == EP_AUTORACE_ONLY && !context.isAutoRace) {
				// ３種EPレースのみの場合は、それ以外のレースではEPを非表示
				numEP_.transform.parent = null;
				GameObject.Destroy(numEP_.gameObject); numEP_ = null;
				textEP_.transform.parent = null;
				GameObject.Destroy(textEP_.gameObject); textEP_ = null;
			}
			else {
				// EPを表示
				updateEPText();
			}
		}
		else {
			numEP_.transform.parent = null;
			GameObject.Destroy(numEP_.gameObject); numEP_ = null;
			textEP_.transform.parent = null;
			GameObject.Destroy(textEP_.gameObject); textEP_ = null;
		}

		// 参加賞
		setRewardItem(info.mRunRewardItemID.mObjectType, info.mRunRewardItemID.mNum, ref prizeParticipation_);

		// 獲得賞
		setRewardItem(info.mWinItem.mObjectType, info.mWinItem.mNum, ref prizeWin_);

		// ライバルボーナス
		setRewardItem(info.mRivalWinItemID.mObjectType, info.mRivalWinItemID.mNum, ref prizeWinRival_);
	}

	protected GameObject setSRAIcon(GameObject parent, _NetTask.HorseData horseData)
	{
		// Parents the loaded icon under the slot at SRAIconPos and SRAIconSize. setRewardItem
		// ignores the returned object.
		GameObject iconObj = IconTextureLoader.loadHorseIconObject(horseData);
		iconObj.transform.parent = parent.transform;
		iconObj.transform.localPosition = SRAIconPos;
		iconObj.transform.localScale = SRAIconSize;

		return iconObj;
	}

	protected GameObject setRarityIcon(GameObject parent, _NetTask.HorseData horseData)
	{
		GameObject iconObj;

		// Gacha race horses get a power icon, using the SLE-plus variant at 0.8 scale when
		// checkLoadHorsePowerIcon allows it. Other horses get the rarity icon. All three share
		// RarityIconPos.
		if (horseData.IsGatchaRaceHorse())
		{
			// 新ブレーカー表示の特別対応バージョン確認
			if (IconTextureLoader.checkLoadHorsePowerIcon(horseData))
			{
				iconObj = IconTextureLoader.loadHorsePowerIconSLEPlus(horseData);
				iconObj.transform.parent = parent.transform;
				iconObj.transform.localPosition = RarityIconPos;
				iconObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			}
			else
			{
				iconObj = IconTextureLoader.loadHorsePowerIcon(horseData);
				iconObj.transform.parent = parent.transform;
				iconObj.transform.localPosition = RarityIconPos;
				iconObj.transform.localScale = RarityIconScale;
			}
		}
		else
		{
			iconObj = IconTextureLoader.loadHorseRarityIcon( horseData );
			iconObj.transform.parent = parent.transform;
			iconObj.transform.localPosition = RarityIconPos;
			iconObj.transform.localScale = RarityIconScale;
		}
		return iconObj;
	}

	/// <summary>
	/// コース背景切り替え
	/// </summary>
	public static void setCourceTexture( UIStateToggleBtn courseBG, DOCMParam.COURSE course )
	{
		// Maps each course to a toggle state of courseBG. Tokyo and Kawasaki are chosen by state
		// name rather than index, and unlisted courses leave the current state unchanged.
		switch( course )
		{
		case DOCMParam.COURSE.COURSE_SAPPORO:
			courseBG.SetState( 0 );
			break;

		case DOCMParam.COURSE.COURSE_HAKODATE:
			courseBG.SetState( 1 );
			break;

		case DOCMParam.COURSE.COURSE_NIGATA:
			courseBG.SetState( 4 );
			break;

		case DOCMParam.COURSE.COURSE_FUKUSHIMA:
			courseBG.SetState( 2 );
			break;

		case DOCMParam.COURSE.COURSE_NAKAYAMA:
			courseBG.SetState( 3 );
			break;

		case DOCMParam.COURSE.COURSE_CHUKYO:
			courseBG.SetState( 5 );
			break;

		case DOCMParam.COURSE.COURSE_KOKURA:
			courseBG.SetState( 9 );
			break;

		case DOCMParam.COURSE.COURSE_KYOTO:
			courseBG.SetState( 8 );
			break;

		case DOCMParam.COURSE.COURSE_HANSHIN:
			courseBG.SetState( 7 );
			break;

		case DOCMParam.COURSE.COURSE_TOKYO:
			courseBG.SetToggleState( "11" );
			break;

		case DOCMParam.COURSE.COURSE_KAWASAKI:
			courseBG.SetToggleState( "12" );
			break;

		case DOCMParam.COURSE.COURSE_MORIOKA:
			courseBG.SetState( 6 );
			break;

		default:
			break;
		}
	}

	// レース名など表示設定
	void setRaceName( _NetTask.RaceInformation info, DOCMParam.RaceProgram locprg )
	{
		// レース名整形
		System.Text.StringBuilder builder = GameStatic.TempStrBuilder;
		// GameStatic.TempStrBuilder is shared, so it is cleared here. The title is copied out with
		// ToString before the builder is cleared again for the subtitle.
		builder.Length = 0;
		// After a color tag, category 7 adds a fixed label and categories up to 3 add the short
		// grade. Any other category adds neither before the race name and distance.
		builder.Append( "[#F6ED29]" );
		if( info.mCategory == 7 ) {
			builder.Append( "昇格戦" );
		}
		else if( info.mCategory <= 3 ) {
			builder.Append( DOCMStringUtil.getGradeTypeStrShort( locprg.mRaceGrade, locprg.mJpnFlag ) );
		}
		builder.Append( " " );
		builder.Append( info.mRaceName );
		builder.Append( " " );
		builder.Append( locprg.mDistance );

		// 牝限追加.
		int advW = 0;
		if (locprg.mSexLimit) {
			builder.Append("[#FFB0EB]【牝限】");
			// The sex-limit suffix raises the limit passed to raceNameAutoScaleEx from 27 to 36 to
			// allow for the longer title.
			advW = 9;
		}

		// メインタイトル名.
		textRaceName_.Text = builder.ToString();
		DOCMStringUtil.raceNameAutoScaleEx( textRaceName_.Text, textRaceName_.gameObject, 27 + advW, 1f );

		setCourceTexture( courseBG_, (DOCMParam.COURSE)locprg.mCourseID );

		// サブ名生成.
		string earningStr = DOCMStringUtil.getEarningStr( info.mPrize1st, true, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_LEFT );
		// Subtitle order: course name, ground type, an out-course label only for INOUT_TYPE_OUT,
		// prize money, then first-place gacha points.
		builder.Length = 0;
		builder.Append( locprg.mCourseName );
		builder.Append( " " );
		builder.Append( DOCMStringUtil.getGroundTypeStr( locprg.mGroundType, (int)locprg.mCourseID ) );
		if( locprg.mInOutType == (uint)DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT ) {
			builder.AppendFormat( "{0} ", DOCMStringUtil.getInOutTypeStr( DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT ) );
		}
		builder.Append( " 賞金 " );
		builder.Append( earningStr );
		builder.Append( " ガチャP " );
		builder.Append( info.mGP1st.ToString() );

		// レース詳細文字列
		textRaceSub_.Text = builder.ToString();
	}

	// ボタンタップ
	public void OnClick (IUIObject obj)
	{
		
		Debug.Log( "select_btn OnClick start!!!" );

		// vs tickets ignore taps. Other tickets forward data_ to the Scene_RaceSelect on the root
		// object named RaceSelect, and do nothing if that object is absent.
		if( vs_Flag_ == 1 )
		{
			return;
		}

		GameObject obj_race_1 = GameObject.Find( "/RaceSelect" );
		if( obj_race_1 != null )
		{
			obj_race_1.GetComponent<Scene_RaceSelect>().OnClickRaceSelect( data_ );
		}
	}

	private void updateEPText()
	{
		// textEP_ and numEP_ are destroyed together in setPrize, so this one check covers both.
		if (null == textEP_) {
			return;
		}
		System.Text.StringBuilder builder = GameStatic.getTempStrBuilder();
		// First-place EP followed by the time-bonus ratio text, or the number alone when parent_
		// is null.
		builder.AppendFormat( "{0}{1}", data_.mEP1st, ( parent_ != null ) ? parent_.timeBonus_.getRatioString() : string.Empty );
		numEP_.Text = builder.ToString();
	}

	// 毎フレーム処理.
	void Update()
	{
		// Acts at most once per frame, after more than one second has accumulated. For example,
		// count_ 1.03 becomes 0.03, so the next tick comes slightly sooner.
		count_ += Time.deltaTime;
		if (count_ > UpdateDuration) {
			count_ -= UpdateDuration;

			// Before waits for the start time and Normal waits for the end time; each hands over
			// to setLockTimeText, which assigns the new status.
			switch( status_ ) {
			// 開始前.
			case Status.Before:
				{
					// 開始判定.
					if( DOCMTimeUtil.getLocalNow().CompareTo( timeFrom_ ) >= 0 ) {
						setLockTimeText();
					}
					// EP更新.
					updateEPText();
				}
				break;

			// 開催中.
			case Status.Normal:
				{
					// 終了判定.
					System.DateTime now = DOCMTimeUtil.getLocalNow();
					if( now.CompareTo( timeTo_ ) >= 0 ) {
						setLockTimeText();
					}
					else {
						System.TimeSpan span = timeTo_ - now;
						time_.Text = DOCMStringUtil.getRaceLimitTimeString( span );
					}
					// EP更新.
					updateEPText();
				}
				break;

			// 終了.
			case Status.Expired:
				{
					// EP更新.
					updateEPText();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Enabling creates the recommend icon only when recommend_ is empty (it may already hold the
	/// rival icon) and registers it with the list item container. Disabling unregisters, detaches
	/// and destroys whatever recommend_ holds.
	/// </summary>
	public void setRecommend(bool enable) {
		if (enable == true) {
			// おすすめアイコンを表示
			if ( !recommend_ ) {
				recommend_ = GameObject.Instantiate( recommendPrefab_ );
				recommend_.transform.parent = transform;
				recommend_.transform.localPosition = RecommendPosition;
				UIListItemContainer listItem = GetComponent<UIListItemContainer>();
				listItem.AddChild( recommend_ );
			}
		}
		else {
			// おすすめアイコンを削除
			if (recommend_) {
				UIListItemContainer listItem = GetComponent<UIListItemContainer>();
				listItem.RemoveChild(recommend_);
				recommend_.transform.parent = null;
				ObjectUtil.destroyGameObject(ref recommend_);
			}
		}
	}

	/// <summary>
	/// Toggles the condition text through setVisibleRegulation so the select button's state
	/// follows.
	/// </summary>
	private void onClickLockText(IUIObject obj) {
		setVisibleRegulation(!getRegulationFlag(RegulationVisible));
	}

	private void onClickLockDetail(IUIObject obj) {
		// Shows the full lockReasonText_ under a fixed title in a common dialog, then sets the
		// body text size to 18.
		GameObject commonDialog = CommonDialog.createInstance(
			false, true, true,
			"出走条件", lockReasonText_,
			CommonDialog.onClickDefault, null,
			string.Empty, true, -22f, false );
		CommonDialog dialog = commonDialog.GetComponent<CommonDialog>();
		dialog.text_.SetCharacterSize( 18 );
	}
}
