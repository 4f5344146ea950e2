/*
 * Runs the club-versus-club matching screen. It reads what the previous scene passed on, shows the
 * next race, the own and national records and a countdown, and lets the player pick a horse and
 * toggle rocket start. It then steps a network state machine toward the race scene. mode_ advances
 * from Init through FetchParam, JoinClub, WaitLeague, EntryLeague, JoinLeague, FetchRaceData and
 * SyncLeague to End, and each _Init method starts a base-class network call whose result callback
 * sets the next state. Photon callbacks log events, set flags such as playerStatusChanged_ that
 * the waiting state consumes, and switch to Error, whose dialog sends the player back to the scene
 * that opened this one.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using _NetTask;
using ExitGames.Client.Photon;

/// <summary>
/// nextRaceParam_, nextRaceInformation_, matchError_, prevRoomName_, connectionFailed_ and the
/// network calls used below are not declared here and are inherited through DOCMNetClient.
/// </summary>
public class Scene_CvCMatch
	: DOCMNetClient
{
	/// <summary>
	/// Writes the sex label and its colour into the given text instead of returning anything;
	/// getLegType and getGroundType follow the same pattern.
	/// </summary>
	public static void getSex(SpriteText text, DOCMParam.SEX_TYPE sex)
	{
		text.Text = DOCMStringUtil.getSexTypeStr(sex);
		text.SetColor(DOCMStringUtil.getSexTypeStrColor(sex));
	}
	
	public static void getLegType(SpriteText text, DOCMParam.LEG_TYPE leg)
	{
		text.Text = DOCMStringUtil.getLegTypeShortStr(leg);
		text.SetColor(DOCMStringUtil.getLegTypeStrColor(leg));
	}
	
	/// <summary>
	/// Sets no whole-text colour. Each part is preceded by its own inline colour tag, so two
	/// colours can appear in one text, e.g. "[#FF0000]" + sex label + "[#0000FF]" + leg label.
	/// </summary>
	public static void getSexLegType(SpriteText text, DOCMParam.SEX_TYPE sex, DOCMParam.LEG_TYPE leg)
	{
		text.Text = string.Empty;
		text.Text += colorTag(DOCMStringUtil.getSexTypeStrColor(sex));
		text.Text += DOCMStringUtil.getSexTypeStr(sex);
		text.Text += colorTag(DOCMStringUtil.getLegTypeStrColor(leg));
		text.Text += DOCMStringUtil.getLegTypeShortStr(leg);
	}
	
	/// <summary>
	/// Converting to Color32 turns each channel into a byte, printed as two hex digits; alpha is
	/// dropped. Color.cyan gives "[#00FFFF]".
	/// </summary>
	private static string colorTag(Color color)
	{
		Color32 c = color;
		return string.Format("[#{0:X2}{1:X2}{2:X2}]", c.r, c.g, c.b);
	}
	
	public static void getGroundType(SpriteText text, DOCMParam.GROUND_TYPE ground)
	{
		text.Text = DOCMStringUtil.getGroundTypeShortStr(ground, 0);
		text.SetColor(DOCMStringUtil.getGroundTypeStrColor(ground));
	}
	
	public GameObject connectingEffectPrefab_;

	public Camera mainCamera_;
	public UIButton buttonClose_;
	
	public SimpleSprite clubIcon_;
	public SpriteText textClubName_;
	public SpriteText textTimeMin_;
	public SpriteText textMin_;
	public SpriteText textTimeSec_;
	public SpriteText textSec_;
	public SpriteText textRaceName_;
	
	public GameObject textYou_;

	public SpriteText textOwnRecord_;
	public SpriteText textOwnHorseName_;
	public SpriteText textOwnName_;
	public SpriteText textNationalRecord_;
	public SpriteText textNationalHorseName_;
	public SpriteText textNationalName_;
	
	public ClubHorseSelect clubHorseSelect_;
	
	public SpriteText textNumRockets_;
	public UIStateToggleBtn toggleRocketStart_;
	
	public Scene_ClubRaceSelect.RaceControl raceControl_;

	public GameObject raceBGMManagerPrefab_;
	public RaceBGMAudioManager raceBGMManager_;
	
	public GameObject map_;
	public GameObject loadingCircle_;
	
	/// <summary>
	/// One participant slot on screen. Only obj_ is set from the inspector; initialize finds
	/// everything else under it by child name and must run before setEnable or set, which use
	/// back_, circle_ and the text fields it assigns.
	/// </summary>
	[System.Serializable]
	public class Member 
	{
		public GameObject obj_;
		UIAutoSprite back_;
		SimpleSprite icon_;
		SpriteText textName_;
		SpriteText textHorseName_;
		SpriteText textNickName_;
		SpriteText textPow_;
		SpriteText textSex_;
		SpriteText textLeg_;
		SpriteText textGround_;
		
		uint userID_;
		string name_;
		GameObject circle_;
		/// <summary>
		/// Local position of the shared "You" label inside whichever slot holds the local user.
		/// </summary>
		readonly static Vector3 TextYouPos = new Vector3(-84.4f, 14.5f, -0.6f);
		
		ulong horseID_;
		string horseName_;
		int horseLevel_;
		/// <summary>
		/// The 32-bit nickname value split into its low and high 16-bit halves, the form passed to
		/// getOwnerNickName.
		/// </summary>
		ushort[] nickName_ = new ushort[2];

		public uint getUserID(){
			//ゲット
			return userID_;
		}

		/// <summary>
		/// A zero ID marks the slot as empty; updateMembers also skips players whose ID is 0, so
		/// such a slot matches no player.
		/// </summary>
		public void resetUserID(){
			userID_ = 0;
		}

		public bool isActive(){
			// is active?
			return obj_.activeSelf;
		}

		/// <summary>
		/// Optional lookup: if the child is missing, the field keeps its previous value (null after
		/// construction). The Icon, Name and Nickname lookups in initialize do not use this check.
		/// </summary>
		void set(ref SpriteText spriteText, string name, Transform trans)
		{
			Transform trans2 = trans.FindChild(name);
			if( trans2 )
			{
				spriteText = trans2.GetComponent<SpriteText>();
			}
		}
		
		public void initialize(GameObject loadingCircle)
		{
			// The background sits on the parent of obj_, so it stays visible and can show the
			// empty-slot tint while obj_ is hidden.
			back_ = obj_.transform.parent.GetComponent<UIAutoSprite>();
			
			Transform trans = obj_.transform;
			icon_ = trans.FindChild("Icon").GetComponent<SimpleSprite>();
			textName_ = trans.FindChild("Name").GetComponent<SpriteText>();
			textNickName_ = trans.FindChild("Nickname").GetComponent<SpriteText>();
			set(ref textHorseName_, "Horse", trans);
			set(ref textPow_, "Pow", trans);
			set(ref textSex_, "Sex", trans);
			set(ref textLeg_, "LegType", trans);
			set(ref textGround_, "Type", trans);
			// Each slot gets its own loading-circle copy at the parent's origin, shown while the
			// slot has no player.
			circle_ = Object.Instantiate(loadingCircle);
			circle_.transform.parent = obj_.transform.parent;
			circle_.transform.localPosition = Vector3.zero;
			circle_.transform.localScale = Vector3.one;
			// Slots start empty until updateMembers fills them.
			setEnable(false);
		}
		
		/// <summary>
		/// Filled means a white background, content shown and circle hidden; empty means a cyan
		/// background, content hidden and circle shown.
		/// </summary>
		public void setEnable(bool enable)
		{
			if( enable )
			{
				back_.Color = Color.white;
				obj_.SetActive(true);
				circle_.SetActive(false);
			}
			else
			{
				back_.Color = Color.cyan;
				obj_.SetActive(false);
				circle_.SetActive(true);
			}
		}
		
		/// <summary>
		/// Fills the slot from a player's room properties; the shorter overload below does the same
		/// without horse data. When no downloaded icon exists yet, ownerIcon is shown;
		/// onIconDownloaded later replaces it through setIcon.
		/// </summary>
		public void set(uint userID, string name, uint nickName, ulong horseID, string horseName, int horseLevel, 
		                byte leg, byte sex, byte ground, Texture2D icon, Texture2D ownerIcon, GameObject textYou, string title)
		{
			setEnable(true);
			
			userID_ = userID;
			name_ = name;
			// Example: nickName 0x00020001 gives nickName_[0] = 1 and nickName_[1] = 2.
			nickName_[0] = (ushort)(65535u & nickName);
			nickName_[1] = (ushort)(65535u & (nickName >> 16));
			
			horseID_ = horseID;
			horseName_ = horseName;
			horseLevel_ = horseLevel;

			if( null == icon )
			{
				ObjectUtil.setTextureToSprite(icon_, ownerIcon);
			}
			else
			{
				ObjectUtil.setTextureToSprite(icon_, icon);
			}
			textName_.Text = name_;
			textNickName_.Text = DOCMStringUtil.getOwnerNickName(nickName_);
			textHorseName_.Text = horseName;
			
			Transform trans = obj_.transform;

			// The glyph is either plain text for textPow_ or, when it contains "pow", the name of
			// a prefab under Resources/Rarity.
			string str = DOCMParam.getHorseLevelGlyph(horseLevel_);
			GameObject horseRank;

			// Removes a rank prefab spawned by an earlier call before another is spawned. Per
			// call, only the first clone found among these three names is destroyed, and the
			// object found at the scene path given as title is destroyed as well.
			Transform ex = trans.FindChild("pow21(Clone)");
			Transform ex2 = trans.FindChild("pow22(Clone)");
			Transform ex3 = trans.FindChild("pow23(Clone)");
			if(ex != null){
				Object.Destroy (ex.gameObject);
			} else if(ex2 != null){
				Object.Destroy (ex2.gameObject);
			} else if(ex3 != null){
				Object.Destroy (ex3.gameObject);
			}

			if(GameObject.Find (title)){
				Object.Destroy (GameObject.Find (title));
			}
			if (str.Contains ("pow")) {
				string path = "Rarity/" + str;
				// The prefab is placed under textPow_'s parent with a fixed offset and scale, and
				// textPow_ is emptied so the text and the prefab do not show together.
				horseRank = Object.Instantiate (Resources.Load (path)) as GameObject;
				horseRank.transform.parent = trans;
				horseRank.transform.parent = textPow_.transform.parent;
				horseRank.transform.localPosition = new Vector3 (-3.5f, -24.0f, -0.4f);
				horseRank.transform.localScale = new Vector3 (0.7f, 0.5f, 1.0f);
				textPow_.Text = string.Empty;
			} else {
				// The text is written only when the optional Pow child was found in initialize.
				if (textPow_) {
					textPow_.Text = str;
				}
			}
			Scene_CvCMatch.getSex(textSex_, (DOCMParam.SEX_TYPE)sex);
			Scene_CvCMatch.getLegType(textLeg_, (DOCMParam.LEG_TYPE)leg);
			Scene_CvCMatch.getGroundType(textGround_, (DOCMParam.GROUND_TYPE)ground);
			
			// There is only one textYou_ object, so moving it into this slot takes it out of any
			// slot that held it before. updateMembers passes null for every other player.
			if( null != textYou )
			{
				textYou.transform.parent = obj_.transform;
				textYou.transform.localPosition = TextYouPos;
				textYou.SetActive(true);
			}
		}

		public void set(uint userID, string name, uint nickName, Texture2D icon, Texture2D ownerIcon, GameObject textYou)
		{
			setEnable(true);
			
			userID_ = userID;
			name_ = name;
			nickName_[0] = (ushort)(65535u & nickName);
			nickName_[1] = (ushort)(65535u & (nickName >> 16));

			if( null == icon )
			{
				ObjectUtil.setTextureToSprite(icon_, ownerIcon);
			}
			else
			{
				ObjectUtil.setTextureToSprite(icon_, icon);
			}
			textName_.Text = name_;
			textNickName_.Text = DOCMStringUtil.getOwnerNickName(nickName_);
			
			if( null != textYou )
			{
				textYou.transform.parent = obj_.transform;
				textYou.transform.localPosition = TextYouPos;
				textYou.SetActive(true);
			}
		}
		
		/// <summary>
		/// A null icon leaves the current texture in place.
		/// </summary>
		public void setIcon(Texture2D icon)
		{
			if( null != icon )
			{
				ObjectUtil.setTextureToSprite(icon_, icon);
			}
		}
	};

	/// <summary>
	/// True when the HorseID message held the int 1. It decides whether closing or an error exit
	/// goes to MatchRaceSelect or to Main.
	/// </summary>
	bool callFromRaceSelect_;

	/// <summary>
	/// The Screen.sleepTimeout value from before Start disabled sleep; OnDestroy restores it.
	/// </summary>
	int sleepSetting_;
	/// <summary>
	/// Created at most once while non-null, when the entry time arrives.
	/// </summary>
	GameObject connectingEffect_;
	
	/// <summary>
	/// updateMembers fills these in room player order; slots beyond the player count are shown
	/// empty.
	/// </summary>
	public Member[] members_;
	
	public Texture2D ownerIcon_;

	/// <summary>
	/// Declaration order matters. OnConnectedToPhoton checks for states before EntryLeague and
	/// OnDisconnectedFromPhoton for states before End using &lt;, so reordering or inserting values
	/// changes which states those checks cover.
	/// </summary>
	enum State {
		None = 0,
		Init,
		FetchParam,
		JoinClub,
		WaitLeague,
		EntryLeague,
		JoinLeague,
		FetchRaceData,
		SyncLeague,
		End,
		Return,
		Error,
	};
	/// <summary>
	/// Holds the current State; the methods named after a State value with _Init, _Term or _Proc
	/// act as that state's handlers.
	/// </summary>
	Util.Mode<Scene_CvCMatch, State> mode_;
	/// <summary>
	/// Starts true so the first WaitLeague callback fills the member slots; the player connect,
	/// disconnect and property callbacks set it again.
	/// </summary>
	bool playerStatusChanged_ = true;
	/// <summary>
	/// Set when the player snaps to a different horse; the WaitLeague callback then republishes own
	/// properties.
	/// </summary>
	bool playerHorseChanged_;
	/// <summary>
	/// The create-room and join-room failure handlers both increment this during JoinLeague.
	/// Failures one to nine retry and the tenth, counted across both, goes to Error.
	/// </summary>
	int retryCount_;

	/// <summary>
	/// Registers this scene's camera with the game context, destroys map facilities and unloads
	/// assets before Start runs.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		gameContext_.setMainCamera(mainCamera_);
		MapManagerScript.destroyFacilitys();
		GameContext.unloadAssets();
	}
	
	void Start ()
	{
		DebugLog.resetPhotonEventLog();
		
		//自動スリープ無効化
		sleepSetting_ = Screen.sleepTimeout;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// The race retry state is reset on each entry to this scene.
		gameContext_.resetRaceRetry();
		
		// 状態の生成
		mode_ = new Util.Mode<Scene_CvCMatch, State>(this);
		// 初期状態
		mode_.Init(State.None);

		AudioDB audDB = gameContext_.mAudioDB;
		AudioSource decideSound			= audDB.get(AudioDB.Category.System, (int)AudioDB.System.kettei);
		buttonClose_.soundOnClick	= audDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		buttonClose_.SetValueChangedDelegate(onClickClose);

		// Rocket start is off on each entry; the toggle below is set to state 0 to match.
		gameContext_.m_is_club_match_rocketstart = false;

		// Three items show as "x3". With none, the toggle is disabled and the flag stays false.
		uint objectCount = gameContext_.getNumObjects( _NetTask.OBJECT_TYPE.ROCKET_START_V2 );
		StringBuilder builder = GameStatic.getTempStrBuilder();
		builder.AppendFormat("x{0}", objectCount);
		textNumRockets_.Text = builder.ToString();

		if( 0 < objectCount )
		{
			toggleRocketStart_.soundToPlay = decideSound;
			toggleRocketStart_.SetValueChangedDelegate(onClickRocketStart);
			toggleRocketStart_.SetToggleState(0);
		}
		else
		{
			ObjectUtil.enableButton(false, toggleRocketStart_);
		}
		
		object obj = null;
		
		callFromRaceSelect_ = false;
		// The HorseID message serves as a flag here: an int 1 means the scene was opened from race
		// selection.
		if(gameContext_.receiveMessage(GameContext.MessageID.HorseID, ref obj) && obj is int)
		{
			callFromRaceSelect_ = ((int)obj) == 1;
		}
		
		// Race parameters passed on by the previous scene; onResultFetchParam later reads the
		// records and the race list from nextRaceParam_.
		if(gameContext_.receiveMessage(GameContext.MessageID.Param0, ref obj) && obj is FetchNetRaceParamRepPacket)
		{
			nextRaceParam_ = obj as FetchNetRaceParamRepPacket;
		}
		
		bool transitNextState = false;
		
		// The scene goes to Error unless the passed CvCInfo matches the current one by mCvCCount.
		// A missing Param1 message, a null on either side, or a different count all set
		// transitNextState; a Param1 value of another type leaves it false.
		if(gameContext_.receiveMessage(GameContext.MessageID.Param1, ref obj))
		{
			if(obj is CvCInfo)
			{
				CvCInfo cvcInfo = obj as CvCInfo;
				CvCInfo currentInfo = ClubMain.getCurrentCvCInfo(gameContext_.mUserData.mCvCInfo);
				if( null == cvcInfo || null == currentInfo )
				{
					transitNextState = true;
				}
				else
				{
					transitNextState = currentInfo.mCvCCount != cvcInfo.mCvCCount;
				}
			}
		}
		else
		{
			transitNextState = true;
		}
		
		// UI
		textYou_.SetActive(false);

		// Every slot must be initialized before updateMembers or setEnable uses it.
		foreach(Member member in members_)
		{
			member.initialize(loadingCircle_);
		}
		LevelLoader.startWipeOut();
		clearUI();
		
		raceControl_.initialize();
		
		clubHorseSelect_.setState(ClubHorseSelect.State_Close);
		
		// A null mCurrHorseData also leads to Error instead of Init.
		State next = State.Init;
		if(transitNextState) {
			next = State.Error;
		} else if(null == gameContext_.mCurrHorseData) {
			next = State.Error;
		}
		mode_.Set(next);

		{
			// BGM starts whichever state was chosen; the close and error exits destroy it.
			raceBGMManager_ = RaceBGMAudioManager.create( raceBGMManagerPrefab_ );
			raceBGMManager_.play( RaceBGMAudioManager.BGM.RacingG1 );
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		mode_.Proc();
	}
	
	/// <summary>
	/// Restores the sleep timeout saved in Start and stores the race control setting.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		PlayerPrefs.SetInt ("RaceControl", gameContext_.m_race_control);
		Screen.sleepTimeout = sleepSetting_;
	}
	
	/// <summary>
	/// Setting Return first puts the mode past End, so a later OnDisconnectedFromPhoton, which only
	/// acts below End, does not switch to Error.
	/// </summary>
	void onClickClose(IUIObject obj)
	{
		mode_.Set(State.Return);

		if(raceBGMManager_) {
			raceBGMManager_.destroy();
			raceBGMManager_ = null;
		}

		DebugLog.sendPhotonEventLog();
		
		clean();
		
		if(callFromRaceSelect_)
		{
			gameContext_.ChangeScene(GameContext.Scene.MatchRaceSelect);
		}
		else
		{
			gameContext_.ChangeScene(GameContext.Scene.Main);
		}
	}

	void onClickRocketStart( IUIObject obj )
	{
		// StateNum 0 means off; any other state turns rocket start on.
		if( toggleRocketStart_.StateNum == 0 )
		{
			gameContext_.m_is_club_match_rocketstart = false;
		}
		else
		{
			gameContext_.m_is_club_match_rocketstart = true;
		}
	}

	/// <summary>
	/// Hides all countdown parts and resets the race name and both record rows to placeholders
	/// until FetchParam fills them.
	/// </summary>
	void clearUI()
	{
		ClubInfo clubInfo = gameContext_.mUserData.mClubInfo;
		
		textTimeMin_.gameObject.SetActive(false);
		textMin_.gameObject.SetActive(false);
		textTimeSec_.gameObject.SetActive(false);
		textSec_.gameObject.SetActive(false);
		
		textRaceName_.Text = string.Empty;
		clearRecord(textOwnRecord_, textOwnHorseName_, textOwnName_);
		clearRecord(textNationalRecord_, textNationalHorseName_, textNationalName_);
	}
	
	/// <summary>
	/// Looks up the race program by ID. When found, it shows the race name, loads the course and
	/// track textures onto the map and returns the program; otherwise it blanks the name and
	/// returns null.
	/// </summary>
	DOCMParam.RaceProgram setRaceInformation(RaceInformation raceInfo)
	{
		DOCMParam.RaceProgram raceParam;
		if(gameContext_.mRaceParam.TryGetRaceProgram((uint)raceInfo.mRaceID, out raceParam))
		{
			textRaceName_.Text = ClubMain.getRaceString(raceParam);
			map_.GetComponent<ClubChangeTexture>().LoadEx(raceParam.mCourseID, raceParam.mTrackID);
			return raceParam;
		}
		else
		{
			textRaceName_.Text = string.Empty;
			return null;
		}
	}
	
	public static void clearRecord(SpriteText record, SpriteText horseName, SpriteText name)
	{
		record.Text = "------";
		horseName.Text = "------";
		name.Text = "------";
	}
	
	/// <summary>
	/// A time of 0 means no record, so the placeholders from clearRecord stay. The name shown is
	/// always the local user's.
	/// </summary>
	public static void setOwnRecord(int time, string hName, SpriteText record, SpriteText horseName, SpriteText name)
	{
		if(time != 0)
		{
			record.Text = RaceUtil.getTimeString(time);
			horseName.Text = hName;
			name.Text = GameContext.instance.mUserData.mUserName;
		}
	}
	
	public static void setNationalRecord(RaceRecord nationalRecord, SpriteText record, SpriteText horseName, SpriteText name)
	{
		if(nationalRecord.mTime != 0)
		{
			record.Text = RaceUtil.getTimeString((int)nationalRecord.mTime);
			horseName.Text = nationalRecord.mHorseName;
			name.Text = nationalRecord.mUserName;
		}
	}
	
	public static void setTime(System.TimeSpan timeSpan, 
	                           SpriteText textMin, SpriteText textTimeMin, SpriteText textSec, SpriteText textTimeSec)
	{
		// Whole seconds are floored and then split. Example: 125.7 s gives totalSec 125, min 2 and
		// sec 5, and both parts are shown; 45 s gives min 0, so only the seconds part, 45, is
		// shown.
		int totalSec = Mathf.FloorToInt((float)(timeSpan.TotalSeconds));
		int min = totalSec / 60;
		int sec = totalSec - min * 60;
		
		StringBuilder builder = GameStatic.getTempStrBuilder();
		
		if(0 < min)
		{
			textMin.gameObject.SetActive(true);
			textTimeMin.gameObject.SetActive(true);
			textSec.gameObject.SetActive(true);
			textTimeSec.gameObject.SetActive(true);
			textTimeMin.Text = min.ToString();
			textTimeSec.Text = sec.ToString();
		}
		else
		{
			textMin.gameObject.SetActive(false);
			textTimeMin.gameObject.SetActive(false);
			textSec.gameObject.SetActive(true);
			textTimeSec.gameObject.SetActive(true);
			textTimeSec.Text = sec.ToString();
		}
	}
	
	/// <summary>
	/// Maps Photon players to slots in playerList order. Players whose user ID property is 0 use no
	/// slot, the local user's slot receives textYou_, and the title string is the scene path of a
	/// rank clone under that slot.
	/// </summary>
	void updateMembers()
	{
		int userCounter = 0;
		
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
			uint userID;
			string userName;
			uint userNickName;
			ulong horseID;
			string horseName;
			int horseLevel;
			byte leg;
			byte sex;
			byte ground;
			
			getProperty(out userID, player.customProperties, DOCMNetClient.KeyUserID);
			getProperty(out userName, player.customProperties, DOCMNetClient.KeyUserName);
			getProperty(out userNickName, player.customProperties, DOCMNetClient.KeyUserNickName);
			getProperty(out horseID, player.customProperties, DOCMNetClient.KeyHorseID);
			getProperty(out horseName, player.customProperties, DOCMNetClient.KeyHorseName);
			getProperty(out horseLevel, player.customProperties, DOCMNetClient.KeyHorseLevel);
			getProperty(out leg, out sex, out ground, player.customProperties, DOCMNetClient.KeyHorseSexLeg);
			
			if(0 == userID)
			{
				continue;
			}

			members_[userCounter].set(userID, userName, userNickName,
			                          horseID, horseName, horseLevel, 
			                          leg, sex, ground,
			                          matchIconDownloader_.findIcon(userID), 
			                          ownerIcon_,
			                          (gameContext_.mUserData.mUserID == userID) ? textYou_ : null,
			                          "SceneCvCMatch/bg/member" + userCounter + "/member" + userCounter + "/pow21(Clone)");
			
			userCounter++;
		}
		
		// The remaining slots are set to ID 0 and shown empty, so departed players disappear.
		for(; userCounter < members_.Length; ++userCounter)
		{
			members_[userCounter].resetUserID();
			members_[userCounter].setEnable(false);
		}
	}
	
	void onItemSnappedDelegate(IUIListObject item)
	{
		// Runs when the horse list snaps to an item; only a change to a different horse sets
		// playerHorseChanged_.
		MatchHorseInfo horseInfo = item.gameObject.GetComponent<MatchHorseInfo>();
		
		if(null != horseInfo && null != horseInfo.horseData_)
		{
			GameContext context = GameContext.instance;

			if(context.mCurrHorseData != horseInfo.horseData_)
			{
				context.mCurrHorseData = horseInfo.horseData_;

				playerHorseChanged_ = true;

				GameStatic.debugLog(context.mCurrHorseData.mName);
			}
		}
	}
	
	public static GameObject createConnectingEffect(Transform parent, GameObject prefab)
	{
		// Instantiates the prefab under parent and sets its local z to -16.
		GameObject work = GameObject.Instantiate(prefab);
		work.transform.parent = parent;
		ObjectUtil.setLocalPosZ(work, -16.0f);
		return work;
	}
	
	void setConnectingEffect()
	{
		// The null check means repeated WaitLeague callbacks after the entry time create only one
		// effect; the BBS view is closed at the same moment.
		if(null == connectingEffect_)
		{
			connectingEffect_ = createConnectingEffect(transform, connectingEffectPrefab_);
			
			ClubBBSView.close();
		}
	}
	
	void Init_Init()
	{
		// Each network state locks input in _Init and unlocks it in _Term.
		UIManager.instance.LockInput();
		
		initConnect(gameContext_.mUserData.mUserID, onResultInit);
	}
	
	void Init_Term()
	{
		UIManager.instance.UnlockInput();
	}
	
	void onResultInit(int result)
	{
		// Only Result_OK advances; other results leave the state unchanged here.
		if(result == Result_OK)
		{
			mode_.Set(State.FetchParam);
		}
	}
	
	void FetchParam_Init()
	{
		UIManager.instance.LockInput();
		
		fetchParam(onResultFetchParam);
	}
	
	void FetchParam_Term()
	{
		UIManager.instance.UnlockInput();
	}
	
	void onResultFetchParam(int result)
	{
		// On failure, nothing on screen changes and the state stays FetchParam.
		if(result != Result_OK)
		{
			return;
		}
		
		setOwnRecord((int)nextRaceParam_.mCvcMyRecord,
		             nextRaceParam_.mCvcMyRecordHorseName,
		             textOwnRecord_,
		             textOwnHorseName_,
		             textOwnName_);
		
		setNationalRecord(nextRaceParam_.mCvcNationalRecord,
		                  textNationalRecord_,
		                  textNationalHorseName_,
		                  textNationalName_);
		
		// Picks the first race in mCvCRace whose start, converted from UTC, is now or later, so
		// the list order decides which race is used.
		nextRaceInformation_ = null;
		
		System.DateTime localTime = DOCMTimeUtil.getLocalNow();
		foreach(RaceInformation work in nextRaceParam_.mCvCRace)
		{
			System.DateTime dateTime = DOCMTimeUtil.fromUTC(work.mDateTwrd);
			if(localTime <= dateTime)
			{
				nextRaceInformation_ = work;
				break;
			}
		}
		
		DOCMParam.RaceProgram raceParam = null;
		if(null != nextRaceInformation_)
		{
			raceParam = setRaceInformation(nextRaceInformation_);
		}
		else
		{
			mode_.Set(State.Error);
			return;
		}
		
		// The match is allowed only within 10 minutes of the start. A race 12 minutes ahead goes
		// to Error; one 8 minutes ahead continues.
		var diffTime = DOCMTimeUtil.fromUTC(nextRaceInformation_.mDateTwrd) - localTime;
		if(System.TimeSpan.FromMinutes(10) < diffTime)
		{
			mode_.Set(State.Error);
			return;
		}
		
		// Without a race program, the horse list is built with the sex limit off.
		if( null != raceParam )
		{
			clubHorseSelect_.setHorseList(onItemSnappedDelegate, true, raceParam.mSexLimit, nextRaceInformation_);
		}
		else
		{
			clubHorseSelect_.setHorseList(onItemSnappedDelegate, true, false, nextRaceInformation_);
		}
		
		mode_.Set(State.JoinClub);
	}
	
	void JoinClub_Init()
	{
		UIManager.instance.LockInput();

		// Own properties are set before the join call, and updateMembers then fills the slots from
		// the player list as it stands.
		setOwnProperties();
		
		clearPing();
		
		joinLeagueTeam(onResultJoinClub);
		
		updateMembers();
	}
	
	void JoinClub_Term()
	{
		UIManager.instance.UnlockInput();
	}
	
	void onResultJoinClub(int result)
	{
		if(result != Result_OK)
		{
			return;
		}
		
		// Starts icon downloads; each result arrives at onIconDownloaded.
		downloadAll(onIconDownloaded);
		mode_.Set(State.WaitLeague);
	}
	
	void WaitLeague_Init()
	{
		// waitEntry is given onResultWaitLeague, which receives the current time and the entry
		// time.
		waitEntry(onResultWaitLeague);
	}

	bool onResultWaitLeague(System.DateTime now, System.DateTime nextTime)
	{
		// Once the entry time is reached, the connecting effect appears and horse dragging is
		// disabled before the last member and horse refresh.
		if(nextTime <= now)
		{
			setConnectingEffect();

			clubHorseSelect_.disableDrag();
		}
		
		if(playerStatusChanged_)
		{
			playerStatusChanged_ = false;
			updateMembers();
		}
		
		if(playerHorseChanged_)
		{
			playerHorseChanged_ = false;
			setOwnProperties();
		}
		
		var diffTime = nextTime - now;
		
		// Returns true only on the call that moves to EntryLeague; before that, it shows the
		// remaining time and returns false.
		if(nextTime <= now)
		{
			mode_.Set(State.EntryLeague);
			return true;
		}
		
		// まだ wait
		setTime(diffTime, textMin_, textTimeMin_, textSec_, textTimeSec_);

		return false;
	}
	
	void EntryLeague_Init()
	{
		UIManager.instance.LockInput();
		entryLeagueTeam(onResultEntryLeague);
		// Leaves the chat view once entry starts; OnConnectedToPhoton likewise creates the view
		// only before EntryLeague.
		chatViewLeave();
	}
	
	void EntryLeague_Term()
	{
		UIManager.instance.UnlockInput();
	}
	
	void onResultEntryLeague(int result)
	{
		if(result == Result_OK)
		{
			mode_.Set(State.JoinLeague);
		}
		else
		{
			mode_.Set(State.Error);
		}
	}
	
	void JoinLeague_Init()
	{
		UIManager.instance.LockInput();
		joinLeagueTeamLobby(onResultJoinLeague);
	}
	
	void JoinLeague_Term()
	{
		UIManager.instance.UnlockInput();
	}
	
	void onResultJoinLeague(int result)
	{
		// The join result is not checked here; waitJoin reports the outcome, and room failures
		// during JoinLeague are retried by the Photon failure callbacks.
		waitJoin(onResultWaitJoin);
	}
	
	void onResultWaitJoin(int result)
	{
		if(result == Result_OK)
		{
			mode_.Set(State.FetchRaceData);
		}
	}
	
	void FetchRaceData_Init()
	{
		UIManager.instance.LockInput();
		
		fetchRaceDataLeagueTeam(onFetchRaceData);
	}
	
	void FetchRaceData_Term()
	{
		UIManager.instance.UnlockInput();
	}

	void onFetchRaceData(int result)
	{
		if(result == Result_OK)
		{
			mode_.Set(State.SyncLeague);
		}
	}

	void SyncLeague_Init()
	{
		UIManager.instance.LockInput();
		
		syncPlayers(onResultSyncLeague);
	}
	
	void SyncLeague_Term()
	{
		UIManager.instance.UnlockInput();
	}
	
	void onResultSyncLeague(int result)
	{
		if(result == Result_OK)
		{
			mode_.Set(State.End);
		}
	}
	
	void End_Init()
	{
		// Adds the icon cache to the message passed on and changes to RaceMain; End_Proc does
		// nothing while the change happens.
		addIconCacheToMessage();

		gameContext_.ChangeScene(GameContext.Scene.RaceMain);
	}
	
	void End_Proc()
	{
		// 遷移を待つ
	}
	
	void Error_Init()
	{
		gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorMatching, onClickErrorMatching );
	}
	
	void onClickErrorMatching(GameObject dialog, int buttonNo)
	{
		// A negative buttonNo is ignored. Otherwise the exit matches onClickClose, and it also
		// destroys the dialog, saves race control and clears race information.
		if(0 <= buttonNo)
		{
			GameObject.Destroy(dialog);
			
			PlayerPrefs.SetInt ("RaceControl", gameContext_.m_race_control);
			DebugLog.sendPhotonEventLog();
			clean();
			gameContext_.clearRaceInformation();

			if(raceBGMManager_) {
				raceBGMManager_.destroy();
				raceBGMManager_ = null;
			}
			
			if(callFromRaceSelect_)
			{
				gameContext_.ChangeScene(GameContext.Scene.MatchRaceSelect);
			}
			else
			{
				gameContext_.ChangeScene(GameContext.Scene.Main);
			}
		}
	}
	
	void onIconDownloaded(uint userID, Texture2D icon)
	{
		// A null download is ignored, so the existing icon stays; every slot with a matching user
		// ID gets the icon.
		if(null == icon)
		{
			return;
		}
		
		foreach(Member member in members_)
		{
			if(userID == member.getUserID())
			{
				member.setIcon(icon);
			}
		}
	}
	
	void onResultReEnterRoom(int result)
	{
		// Failing to re-enter the room after a resume goes to Error.
		if(result != Result_OK)
		{
			mode_.Set(State.Error);
		}
		else
		{
		}
	}
	
	//
	// photon callback
	//
	
	void OnMasterClientSwitched (PhotonPlayer newMasterClient)
	{
		// "???" is logged when the player has no user ID property.
		string uidStr = "???";
		if(newMasterClient.customProperties.ContainsKey(DOCMNetClient.KeyUserID))
		{
			uidStr = newMasterClient.customProperties[DOCMNetClient.KeyUserID].ToString();
		}
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnMasterClientSwitched, "uid=" + uidStr);
	}
	void OnPhotonCustomRoomPropertiesChanged (ExitGames.Client.Photon.Hashtable propertiesThatChanged) 
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonCustomRoomPropertiesChanged);
	}
	void OnConnectedToPhoton () 
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnConnectedToPhoton);

		// The chat view is created on connection only before EntryLeague.
		if (mode_.Get() < State.EntryLeague)
		{
			chatViewCreate (true);
		}
	}
	void OnJoinedLobby () 
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnJoinedLobby);
	}
	void OnDisconnectedFromPhoton () 
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnDisconnectedFromPhoton);
		
		// A non-empty prevRoomName_ means OnApplicationPause caused this disconnect and a re-entry
		// is planned, so no error is raised.
		if(!string.IsNullOrEmpty(prevRoomName_))
		{
			return;
		}
		
		chatViewOnDisconnected ();

		// A disconnect before End counts as a match error; in End, Return or Error the state is
		// kept.
		if(mode_.Get() < State.End)
		{
			matchError_ = MatchError.ERROR_UNKNOWN;
			mode_.Set(State.Error);
		}
	}
	void OnConnectionFail (DisconnectCause cause) 
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnConnectionFail, "cause:"+cause.ToString());
		connectionFailed_ = true;
		errorCode_ = (int)cause;

		// Only DisconnectByServerUserLimit gets its own match error. Unlike
		// OnFailedToConnectToPhoton, this handler also switches to Error.
		switch(cause) {
		case DisconnectCause.DisconnectByServerUserLimit:
			matchError_ = MatchError.MAX_USER_NUM;
			break;
		default:
			matchError_ = MatchError.ERROR_UNKNOWN;
			break;
		}

		mode_.Set(State.Error);
	}
	void OnFailedToConnectToPhoton (DisconnectCause cause) 
	{
		connectionFailed_ = true;
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnFailedToConnectToPhoton, "cause:"+cause.ToString());
		errorCode_ = (int)cause;

		switch(cause) {
		case DisconnectCause.DisconnectByServerUserLimit:
			matchError_ = MatchError.MAX_USER_NUM;
			break;
		default:
			matchError_ = MatchError.ERROR_UNKNOWN;
			break;
		}
	}
	void OnPhotonMaxCccuReached () 
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonMaxCcuReached);
		connectionFailed_ = true;
	}
	void OnCustomAuthenticationFailed (string error) 
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnCustomAuthenticationFailed, "error:"+error);
	}
	void OnPhotonCreateRoomFailed (object[] codeAndMsg)
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonCreateRoomFailed, "code="+codeAndMsg[0]+", msg="+codeAndMsg[1]); 
		
		// Only JoinClub and JoinLeague react; in any other state the failure is only logged.
		switch(mode_.Get())
		{
		case State.JoinClub: 
			mode_.Set(State.Error); 
			break;
		case State.JoinLeague: 
			if(10 > ++retryCount_)
			{
				Debug.Log("retry joinLeagueTeamLobby");
				joinLeagueTeamLobby(onResultJoinLeague);
			}
			else
			{
				Debug.Log("retry limit reached. goto Error State.");
				mode_.Set(State.Error);
			}
			break;
		}
	}
	void OnJoinedRoom () 
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnJoinedRoom); 
	}
	void OnLeftRoom () 
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnLeftRoom); 
	}
	void OnPhotonPlayerConnected (PhotonPlayer player) 
	{
		string uidStr = "???";
		if(player.customProperties.ContainsKey(DOCMNetClient.KeyUserID))
		{
			uidStr = player.customProperties[DOCMNetClient.KeyUserID].ToString();
		}
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonPlayerConnected, "uid=" + uidStr);
		
		// onResultWaitLeague consumes the flag and refreshes the slots.
		playerStatusChanged_ = true;
		downloadIconCache(player, onIconDownloaded);
	}
	void OnPhotonPlayerDisconnected (PhotonPlayer player) 
	{
		string uidStr = "???";
		if(player.customProperties.ContainsKey(DOCMNetClient.KeyUserID))
		{
			uidStr = player.customProperties[DOCMNetClient.KeyUserID].ToString();
		}
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonPlayerDisconnected, "uid=" + uidStr);
		
		removeIconCache(player);
		
		playerStatusChanged_ = true;
	}
	void OnPhotonPlayerPropertiesChanged (object playerAndUpdatedProps) 
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonPlayerPropertiesChanged);
		playerStatusChanged_ = true;
	}
	void OnPhotonJoinRoomFailed () 
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonJoinRoomFailed);
		
		joinRoomFailed_ = true;
		
		// In JoinClub the failure is final. In JoinLeague it retries with the shared counter, so
		// after three create-room failures only six join retries remain.
		switch(mode_.Get())
		{
		case State.JoinClub: 
			matchError_ = MatchError.ENTRY_FAIL;
			mode_.Set(State.Error); 
			break;
		case State.JoinLeague: 
			if(10 > ++retryCount_)
			{
				Debug.Log("retry joinLeagueTeamLobby");
				joinLeagueTeamLobby(onResultJoinLeague);
			}
			else
			{
				Debug.Log("retry limit reached. goto Error.");
				matchError_ = MatchError.ENTRY_FAIL;
				mode_.Set(State.Error);
			}
			break;
		}
	}
	void OnPhotonRandomJoinFailed () 
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnPhotonRandomJoinFailed); 
	}
	
	/// <summary>
	/// An RPC that remote players call; the text and its sender info go to the chat view.
	/// </summary>
	[PunRPC]
	public void Chat(string text, PhotonMessageInfo msgInfo)
	{
		chatViewPush(text, msgInfo);
	}
	
	void OnApplicationPause(bool pause)
	{
		DebugLog.addPhotonEventLog(DebugLog.PhotonEvent.OnApplicationPause,"pause="+pause);
		
		Debug.Log("photon event: OnApplicationPause(" + pause + ")");
		
		// On pause, the client leaves the room and keeps its name for re-entry. On resume, a kept
		// name triggers reEnterRoom, and OnDisconnectedFromPhoton skips its error while the name
		// is set.
		if(pause)
		{
			prevRoomName_ = string.Empty;

			if(PhotonNetwork.inRoom)
			{
				prevRoomName_ = PhotonNetwork.room.name;
				
				// 退出したのが最後のひとりだったらもう一度入れない
				if(PhotonNetwork.isMasterClient && (PhotonNetwork.room.playerCount == 1))
				{
					prevRoomName_ = string.Empty;
				}
				
				Debug.Log("photon call: Disconnect");
				PhotonNetwork.Disconnect();
				
				Debug.Log("photon call: SendOutgoingCommands");
				PhotonNetwork.networkingPeer.SendOutgoingCommands();	// send outgoing events
			}
		}
		else
		{
			if(!string.IsNullOrEmpty(prevRoomName_))
			{
				GameStatic.debugLog("trying to re-enter previous room...");
				reEnterRoom(onResultReEnterRoom);
				return;
			}
		}
	}
}
