/*
 * Runs a sliding bulletin-board panel that exists as one persistent object at the scene root,
 * found by name, with a club board tab, a global-thread tab and an optional live chat tab. Static
 * helpers create, reset, hide or close that one instance; Start wires the buttons, and tab changes
 * lead to fetches in procFetchBBS and posts in procSend, two coroutines that share task_ and
 * refuse to start a request while it is set. Board messages are held in DateStringCacher objects,
 * one for the club and one for the selected global thread, and setScroll rebuilds a scroll list
 * from them using pooled entry objects. Chat text goes out as a Photon RPC and is shown through
 * push. Update counts frames to throttle requests and refreshes the club board on a timer.
 */
using System.Collections;
using System.Text;
using UnityEngine;

// ClubBBS「掲示板」
public class ClubBBSView : MonoBehaviour
{
	/// <summary>
	/// Local x positions of the panel; the update coroutine moves x from one to the other, and
	/// setState jumps straight to either.
	/// </summary>
	public static readonly Vector3 PositionClose = new Vector3( 675f, 0f, -19f );
	public static readonly Vector3 PositionOpen = new Vector3( 190f, 0f, -19f );

	/// <summary>
	/// Board IDs of the global threads; getGlobalThreadClubID adds selectedThread_ to BBSGlobal_00,
	/// so thread 3 asks for board 903.
	/// </summary>
	public const int BBSGlobal_00 = 900;
	public const int BBSGlobal_01 = 901;
	public const int BBSGlobal_02 = 902;
	public const int BBSGlobal_03 = 903;
	public const int BBSGlobal_04 = 904;
	public const int BBSGlobal_05 = 905;
	public const int BBSGlobal_06 = 906;
	/// <summary>
	/// Upper bound for selectThread's clamp; ThreadTitle has one entry for each index 0 to 6 and is
	/// indexed by selectedThread_.
	/// </summary>
	public const int BBSGlobal_Num = 7;
	public static readonly string[] ThreadTitle = {
		"クラブメンバー募集！",
		"クラブ勧誘待ち！",
		"フレンド募集！",
		"プライベート対戦しよう！",
		"質問コミュ",
		"攻略コミュ",
		"雑談コミュ",
	};

	/// <summary>
	/// Cache file of the club board; global threads use "bbs{id}.byte" instead, built in
	/// createGlobalThreadCache.
	/// </summary>
	public const string ClubFileName = "bbsclub.byte";
	public const string PrefabName = "ClubBBSViewPrefab";

	/// <summary>
	/// Seconds between automatic club refreshes in Update.
	/// </summary>
	const float UpdateTime = 600.0f;
	/// <summary>
	/// Frame cool-down: updateCount_ must reach this before checkEdit or a fetch lets a request
	/// start.
	/// </summary>
	const int MaxUpdateCount = 90;	// 3秒くらい

	/// <summary>
	/// When the chat list holds this many items, push recycles the oldest one instead of adding
	/// another.
	/// </summary>
	public const int MaxChatEntries = 20;

	const int State_Close = 0;
	const int State_Open = 1;

	public GameObject clubThreadSelectPrefab_;
	public GameObject entryPrefab_;
	public UIButton buttonKnob_;
	public UIButton[] tabs_;
	public GameObject[] panels_;
	public UIButton buttonSend_;
	public UIButton buttonUpdate_;
	public UIButton buttonThreadList_;
	public SpriteText textCountUnread0_;
	public SpriteText textCountUnread1_;
	public GameObject exCountUnread0_;
	public GameObject exCountUnread1_;
	public SpriteText textThreadTitle_;
	public GameObject chatBtnenable_;
	public GameObject textClub_;

	// フィード
	public UITextField clubEdit_;
	public UITextField globalEdit_;
	public UITextField chatEdit_;
	public UIScrollList clubScroll_;
	public UIScrollList globalScroll_;
	public UIScrollList chatScroll_;

	/// <summary>
	/// One of State_Close or State_Open; changeState flips it before the slide animation starts.
	/// </summary>
	int state_;
	/// <summary>
	/// 0 is the club tab, 1 the global tab, 2 the chat tab; onClickSend and onClickUpdate branch on
	/// it.
	/// </summary>
	int selectedTab_;
	int selectedThread_;

	/// <summary>
	/// Null while the player is in no club; setClub creates or drops it.
	/// </summary>
	DateStringCacher clubDateStringCacher_;
	DateStringCacher globalDateStringCacher_;
	GameContext gameContext_ = null;
	ObjectUtil.GameObjectCache bbsGameObjectCache_;
	ObjectUtil.GameObjectCache chatGameObjectCache_;
	/// <summary>
	/// Non-null while a fetch or post is in flight; every request path checks it first.
	/// </summary>
	_NetTask.TaskBase task_ = null;
	/// <summary>
	/// Frames since the last request frame, capped at MaxUpdateCount; the network coroutines zero
	/// it on every frame they run.
	/// </summary>
	int updateCount_;
	float updateTime_;
	PhotonView photonView_ = null;

	GameObject clubThreadSelect_;

	bool enableChat_;
	bool activflag;

	/// <summary>
	/// Finds the instance only because createInternal renames the clone to PrefabName; without that
	/// rename the lookup returns null.
	/// </summary>
	public static GameObject find()
	{
		return GameObject.Find( "/" + PrefabName );
	}

	// アップデート用Gameobject
	public static ClubBBSView create( bool enableChat )
	{
		GameObject go = find();

		if( null == go )
		{
			return createInternal( enableChat );
		}

		ClubBBSView clubBBSView = go.GetComponent<ClubBBSView>();

		clubBBSView.enableChat_ = enableChat;
		clubBBSView.setState( State_Close );
		if( enableChat )
		{
			clubBBSView.tabs_[2].gameObject.SetActive( true );
			clubBBSView.setTab( 2 );
		}
		else
		{
			clubBBSView.tabs_[2].gameObject.SetActive( false );
			clubBBSView.setTab( 0 );
		}
		// The knob flashes only while chat is enabled.
		clubBBSView.buttonKnob_.GetComponent<Flashing>().setAcitve( enableChat );

		return clubBBSView;
	}

	/// <summary>
	/// Loads and instantiates the prefab, renames it so find can locate it, and keeps it alive
	/// across scene loads.
	/// </summary>
	static ClubBBSView createInternal( bool enableChat )
	{
		GameObject go = AssetBundleManager.ResourcesLoad( PrefabName ) as GameObject;

		go = GameObject.Instantiate( go ) as GameObject;
		go.name = PrefabName;
		
		ClubBBSView clubBBSView = go.GetComponent<ClubBBSView>();
		clubBBSView.enableChat_ = enableChat;
		
		GameObject.DontDestroyOnLoad( go );

		return clubBBSView;
	}

	public static void destroy()
	{
		GameObject go = find();
		if( null != go )
		{
			GameObject.Destroy( go );
		}
	}

	/// <summary>
	/// Like create, but leaves the knob's flashing as it is and returns nothing.
	/// </summary>
	public static void reset(bool enableChat)
	{
		GameObject go = find();
		if( null != go )
		{
			ClubBBSView clubBBSView = go.GetComponent<ClubBBSView>();
			clubBBSView.enableChat_ = enableChat;
			clubBBSView.setState( State_Close );
			
			if( enableChat )
			{
				clubBBSView.tabs_[2].gameObject.SetActive( true );
				clubBBSView.setTab( 2 );
			}
			else
			{
				clubBBSView.tabs_[2].gameObject.SetActive( false );
				clubBBSView.setTab( 0 );
			}
		}
		else
		{
			createInternal(enableChat);
		}
	}

	/// <summary>
	/// Rebuilds and refreshes the club board only when the club tab is showing; on any other tab it
	/// does nothing.
	/// </summary>
	public static void resetClub()
	{
		GameObject go = find();
		if( null != go )
		{
			ClubBBSView clubBBSView = go.GetComponent<ClubBBSView>();
			if (clubBBSView.selectedTab_ != 0)
				return;
			
			clubBBSView.setClub();
			clubBBSView.updateClub();
			clubBBSView.setUnreadFlag();
		}
	}

	/// <summary>
	/// Shows or hides the panel's children without destroying it. "TabChat" is never touched;
	/// "Button" follows the global chat flag when showing; otherwise the first eight children
	/// follow visible and any later child is always hidden.
	/// </summary>
	public static void setVisible( bool visible )
	{
		GameObject go = find();
		if( null == go )
		{
			return;
		}

		Transform tra = go.transform;

		for( int i = 0; i < tra.childCount; ++i )
		{
			if( "TabChat" == tra.GetChild(i).gameObject.name )
			{
				continue;
			}

			if ( tra.GetChild(i).gameObject.name == "Button" && visible == true )
			{
				bool isChatEnabled = false;

				isChatEnabled = GameStatic.getChatFlag();
				
				tra.GetChild(i).gameObject.SetActive( isChatEnabled );
			}
			else
			if( i < 8 )
			{
				tra.GetChild(i).gameObject.SetActive( visible );
			}
			else
			{
				tra.GetChild(i).gameObject.SetActive( false );
			}
		}
	}
	
	/// <summary>
	/// Slides the panel shut with the animation, and only if it is currently open.
	/// </summary>
	public static void close()
	{
		GameObject go = find();
		if( null == go )
		{
			return;
		}
		
		ClubBBSView clubBBSView = go.GetComponent<ClubBBSView>();
		
		if( State_Close != clubBBSView.state_ )
		{
			clubBBSView.changeState();
		}
	}

	void setVisibleInternal( bool visible )
	{
	}

	/// <summary>
	/// True only for a member or leader role.
	/// </summary>
	bool isJoinedClub()
	{
		return gameContext_.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER
			|| gameContext_.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER;
	}

	// Use this for initialization
	void Start()
	{
		// Two pools of the same entry prefab, so returning board entries never takes chat entries
		// and the reverse.
		bbsGameObjectCache_ = new ObjectUtil.GameObjectCache( entryPrefab_, transform );
		chatGameObjectCache_ = new ObjectUtil.GameObjectCache( entryPrefab_, transform );
		gameContext_ = GameContext.instance;

		AudioDB audioDB = gameContext_.mAudioDB;
		AudioSource sound = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);

		buttonKnob_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		buttonSend_.soundOnClick = sound;
		buttonUpdate_.soundOnClick = sound;
		buttonThreadList_.soundOnClick = sound;

		buttonKnob_.SetValueChangedDelegate( onClickButton );
		buttonSend_.SetValueChangedDelegate( onClickSend );
		buttonUpdate_.SetValueChangedDelegate( onClickUpdate );
		buttonThreadList_.SetValueChangedDelegate( onClickThreadList );
		buttonKnob_.AddInputDelegate(knobInputDelegate);

		for( int i = 0; i < tabs_.Length; ++i )
		{
			tabs_[i].soundOnClick = sound;
			tabs_[i].SetValueChangedDelegate( onClickTab );
			tabs_[i].Data = i;
		}
		// Removes any thread picker and shows the title of thread 0, the starting value of
		// selectedThread_.
		setSelectThread( false);
		setThreadTitle();
		setState(State_Close);
		// Starting at the cap lets the first fetch run without waiting for the cool-down.
		updateCount_ = MaxUpdateCount;


		chatBtnenable_.SetActive(GameStatic.getChatFlag());

		if( enableChat_ )
		{
			buttonKnob_.GetComponent<Flashing>().setAcitve(true);
			setTab( 2 );
		}
		else
		{
			setTab( 0 );
			tabs_[2].gameObject.SetActive( false );
		}
	}

	// Update is called once per frame
	void Update()
	{
		activflag = chatBtnenable_.activeSelf;
		// Counts frames up to the cap; it only falls back to zero while a request coroutine runs.
		updateCount_++;

		if (MaxUpdateCount < updateCount_)
			updateCount_ = MaxUpdateCount;

		// Subtracting instead of zeroing keeps the leftover time, so the period stays at
		// UpdateTime; if updateClub declines because of a running request, the next try is a full
		// period later.
		updateTime_ += Time.deltaTime;

		if( UpdateTime < updateTime_ )
		{
			updateTime_ -= UpdateTime;
			updateClub();
		}
	}

	/// <summary>
	/// Cancels any request, removes the thread picker and writes both caches to their files.
	/// </summary>
	void OnDestroy()
	{
		ObjectUtil.destroyTask( ref task_ );
		ObjectUtil.destroyGameObject( ref clubThreadSelect_ );

		if (clubDateStringCacher_ != null)
			clubDateStringCacher_.save();
		if (globalDateStringCacher_ != null)
			globalDateStringCacher_.save();
	}

	public void setClubState()
	{
		if (selectedTab_ == 0)
		{
			setClub();
		}
	}

	/// <summary>
	/// For a club member it turns the club board on and makes sure the cache belongs to the current
	/// club ID, saving the old one and loading a fresh one when the ID changed; for anyone else it
	/// hides the board, saves and drops the cache and returns the entries to the pool.
	/// </summary>
	void setClub()
	{
		if (isJoinedClub())
		{
			clubScroll_.gameObject.SetActive(true);
			clubEdit_.controlIsEnabled = true;
			ObjectUtil.setButtonColor(true, buttonSend_);
			textClub_.SetActive(false);
			if (clubDateStringCacher_ != null) {
				if (clubDateStringCacher_.getClubID() != gameContext_.mUserData.mClubInfo.mClubID)
				{
					clubDateStringCacher_.save();
					clubDateStringCacher_ = new DateStringCacher(ClubFileName, gameContext_.mUserData.mClubInfo.mClubID);
					clubDateStringCacher_.load();
				}
			}
			else
			{
				clubDateStringCacher_ = new DateStringCacher(ClubFileName, gameContext_.mUserData.mClubInfo.mClubID);
				clubDateStringCacher_.load();
			}

			setScroll( clubScroll_, clubDateStringCacher_ );
		}
		else
		{
			clubScroll_.gameObject.SetActive(false);
			clubEdit_.controlIsEnabled = false;
			textClub_.SetActive(true);
			ObjectUtil.setButtonColor( false, buttonSend_ );
			if (clubDateStringCacher_ != null)
				clubDateStringCacher_.save();
			clubDateStringCacher_ = null;
			bbsGameObjectCache_.push(clubScroll_);
		}
	}

	/// <summary>
	/// Re-enabling still leaves Send off on the club tab when the player is in no club.
	/// </summary>
	void enableUI( bool enable )
	{
		foreach(UIButton tab in tabs_)
		{
			tab.controlIsEnabled = enable;
		}
		buttonUpdate_.controlIsEnabled = enable;
		buttonThreadList_.controlIsEnabled = enable;

		if(selectedTab_ == 0 && !isJoinedClub())
		{
			buttonSend_.controlIsEnabled = false;
		}
		else
		{
			buttonSend_.controlIsEnabled = enable;
		}
	}

	/// <summary>
	/// Places the panel at once, without the animation that changeState runs.
	/// </summary>
	public void setState( int state )
	{
		state_ = state;

		switch( state_ )
		{
		case State_Close:
			transform.localPosition = PositionClose;
			break;

		case State_Open:
			transform.localPosition = PositionOpen;
			break;
		}
	}

	/// <summary>
	/// Selects a tab, shows its panel and sets up the Send and Update buttons. With chat the index
	/// is clamped to 0–2; without chat a request for tab 2 is ignored and the previous selection
	/// stays, while tabs 0 and 1 are taken unchecked.
	/// </summary>
	public void setTab( int tab )
	{
		int numTabs;

		if( enableChat_ )
		{
			selectedTab_ = Mathf.Clamp( tab, 0, 2 );
			ObjectUtil.enableButton( true, tabs_[2] );
			panels_[2].SetActive(true);
			numTabs = 3;
		}
		else
		{
			if (tab != 2)
			{
				selectedTab_ = tab;
			}
			ObjectUtil.enableButton( false, tabs_[2] );
			panels_[2].SetActive(false);
			numTabs = 2;
		}

		// Only the first numTabs panels are switched, so with chat off panel 2 stays hidden from
		// the step above.
		for( int i = 0; i < numTabs; ++i )
		{
			if( selectedTab_ == i )
			{
				tabs_[i].Color = Color.white;
				panels_[i].SetActive(true);
			}
			else
			{
				panels_[i].SetActive(false);
			}
		}
		
		setUnreadFlag();


		// Before the tutorial ends Send is hidden on every tab.
		bool tutorialEnd = GameContext.instance.mQuestMng.isTutorailEnd();
		switch( selectedTab_ )
		{
		case 0:
			// Entering the club tab returns the global entries to the pool, then rebuilds and
			// refreshes the club board.
			bbsGameObjectCache_.push(globalScroll_);
			bool isJoined = isJoinedClub();
			if(!tutorialEnd)
			{
				buttonSend_.gameObject.SetActive(tutorialEnd);
			}
			else
			{
				ObjectUtil.enableButton(isJoined, buttonSend_);
			}
			ObjectUtil.enableButton( isJoined, buttonUpdate_);
			buttonUpdate_.gameObject.SetActive(true);
			setClub();
			updateClub();
			break;

		case 1:
			// Entering the global tab returns the club entries to the pool, starts a fetch for the
			// current thread and redraws from the cache right away.
			bbsGameObjectCache_.push(clubScroll_);
			ObjectUtil.enableButton( tutorialEnd, buttonSend_ );
			ObjectUtil.enableButton( true, buttonUpdate_ );
			buttonSend_.gameObject.SetActive(tutorialEnd);
			buttonUpdate_.gameObject.SetActive(true);
			updatetGlobalThread();
			setScroll( globalScroll_, globalDateStringCacher_ );
			break;

		case 2:
			ObjectUtil.enableButton( tutorialEnd, buttonSend_ );
			buttonSend_.gameObject.SetActive(tutorialEnd);
			buttonUpdate_.gameObject.SetActive(false);
			break;
		}
	}

	void changeState()
	{
		// StopAllCoroutines halts every coroutine on this component, including an earlier slide
		// and any fetch or post in progress, before the new slide starts.
		state_ = (State_Close == state_) ? State_Open : State_Close;

		// アニメーション
		StopAllCoroutines();
		StartCoroutine( update() );
	}

	// BBS内の最新コメント
	void setUnreadFlag()
	{
		// パネル見えたら解除
		if( 0 == selectedTab_ && state_ == State_Open )
		{
			if( null != clubDateStringCacher_ )
			{
				clubDateStringCacher_.setUnreadCount(0);
			}

			textCountUnread0_.Text = string.Empty;
			textCountUnread1_.Text = string.Empty;
			exCountUnread0_.SetActive(false);
			exCountUnread1_.SetActive(false);
		}
		else
		{
			int unreadCount = 0;
			if( null != clubDateStringCacher_ )
			{
				unreadCount = clubDateStringCacher_.getUnreadCount();
			}

			if( 0 < unreadCount )
			{
				textCountUnread0_.Text = "!";
				exCountUnread0_.SetActive(true);
			}
			else
			{
				textCountUnread0_.Text = string.Empty;
				exCountUnread0_.SetActive(false);
			}

			textCountUnread1_.Text = textCountUnread0_.Text;
			exCountUnread1_.SetActive(exCountUnread0_.GetActive());
		}
	}

	// アニメーションの変化率をsmootherstepでイージング.
	static float smooth( float x )
	{
		// Equals 6x⁵ − 15x⁴ + 10x³, giving 0 at 0, 0.5 at 0.5 and 1 at 1, with zero slope at both
		// ends.
		return x * x * x * ( x * ( 6.0f * x - 15.0f ) + 10.0f );
	}
	
	/// <summary>
	/// Slides x from wherever the panel is now, so a reversal in mid-slide starts from the current
	/// spot; the first move comes one frame after start.
	/// </summary>
	IEnumerator update()
	{
		if( state_ != State_Close )
		{
			setVisibleInternal(true);
		}

		Vector3 position = ( State_Close == state_ )
			? PositionClose : PositionOpen;

		Vector3 p = transform.localPosition;
		float length = position.x - p.x;
		float sx = p.x;
		float time = 0f;

		do
		{
			yield return null;
			float delta = Time.deltaTime;
			time += delta;
			float map = smooth( time / MoveTime );

			p.x = ( length * map ) + sx;
			transform.localPosition = p;
		}
		while( time < MoveTime );
		// Sets the exact target after the loop, since the last step's time / MoveTime can pass 1.
		transform.localPosition = position;

		if( state_ == State_Close )
		{
			setVisibleInternal(false);
		}
		else
		{
			// After opening, this clears the unread marker if the club tab is showing.
			setUnreadFlag();
		}
	}

	/// <summary>
	/// Knob taps toggle the panel; swipes are handled in knobInputDelegate.
	/// </summary>
	void onClickButton( IUIObject obj )
	{
		changeState();
	}

	void onClickTab( IUIObject obj )
	{
		// Data holds the tab index set in Start.
		if( obj.Data is int )
		{
			int tab = (int)obj.Data;

			if( selectedTab_ != tab )
			{
				setTab( tab );
			}
		}
	}

	/// <summary>
	/// Refuses while a request runs, during the cool-down, or when the field is empty; text stays
	/// empty when the check fails before reading the field.
	/// </summary>
	bool checkEdit( UITextField edit, out string text )
	{
		text = string.Empty;

		if( null != task_ )
			return false;

		if( updateCount_ < MaxUpdateCount )
			return false;

		text = edit.Text;

		if( string.IsNullOrEmpty( text ) )
			return false;

		return true;
	}

	void onClickSend( IUIObject obj )
	{
		UITextField edit;

		switch( selectedTab_ )
		{
		case 0:
			edit = clubEdit_;
			break;

		case 1:
			edit = globalEdit_;
			break;

		default:
			edit = chatEdit_;
			break;
		}

		string text;

		switch( selectedTab_ )
		{
		case 0:
			// Posting to the club also needs a club cache, which exists only for members.
			if( checkEdit( edit, out text ) && clubDateStringCacher_ != null )
			{
				StartCoroutine( procSend( clubScroll_, clubDateStringCacher_, gameContext_.mUserData.mClubInfo.mClubID, text, clubEdit_) );
			}
			break;

		case 1:
			if( checkEdit( edit, out text ) )
			{
				StartCoroutine( procSend( globalScroll_, globalDateStringCacher_, getGlobalThreadClubID(), text, globalEdit_) );
			}
			break;

		default:
			// Chat sends only while joined to a Photon room with a view set through setPhotonView.
			if( PhotonNetwork.connectionStateDetailed != PeerState.Joined )
				break;

			if( null == photonView_ )
				break;

			text = edit.Text;
			if( !string.IsNullOrEmpty( text ) )
			{
				// Clears the field and filters the text before it goes out to every player in the
				// room.
				edit.Text = string.Empty;
				text = DOCMStringUtil.replaceBadWord( text );
				photonView_.RPC( "Chat", PhotonTargets.All, text );
			}

			break;
		}
	}

	/// <summary>
	/// Only the two board tabs can be refreshed; the chat tab does nothing here.
	/// </summary>
	void onClickUpdate( IUIObject obj )
	{
		switch( selectedTab_ )
		{
		case 0:
			updateClub();
			break;
			
		case 1:
			updatetGlobalThread();
			break;
		}
	}

	/// <summary>
	/// Returns the date of the entry at cacher.front(), or 0 when front() gives a negative index;
	/// it is sent as the request's mDate.
	/// </summary>
	ulong getDate( DateStringCacher cacher )
	{
		ulong date = 0;
		int i = cacher.front();
		if( 0 <= i )
		{
			date = cacher.getDate( i );
		}
		return date;
	}

	/// <summary>
	/// Quietly does nothing while busy, during the cool-down, for club ID 0, for non-members or
	/// without a club cache.
	/// </summary>
	void updateClub()
	{
		if( null != task_ )
			return;

		if( updateCount_ < MaxUpdateCount )
			return;

		uint id = gameContext_.mUserData.mClubInfo.mClubID;

		if( 0 == id )
			return;

		if( !isJoinedClub() )
			return;

		if( null == clubDateStringCacher_ )
			return;

		ulong date = getDate( clubDateStringCacher_ );

		StartCoroutine( procFetchBBS( id, date, clubDateStringCacher_, clubScroll_ ) );
	}

	/// <summary>
	/// For example, selectedThread_ 6 gives board 906.
	/// </summary>
	uint getGlobalThreadClubID()
	{
		return ( uint )( BBSGlobal_00 + selectedThread_ );
	}

	/// <summary>
	/// Builds the cache only when none exists, so changing threads needs the old one dropped first,
	/// as selectThread does; board 902 uses "bbs902.byte".
	/// </summary>
	void createGlobalThreadCache( uint clubID )
	{
		if( null == globalDateStringCacher_ )
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat( "bbs{0}.byte", clubID );
			globalDateStringCacher_ = new DateStringCacher( sb.ToString(), clubID );
			globalDateStringCacher_.load();
		}
	}

	/// <summary>
	/// The cache is created even when the request is then refused because of a running task or the
	/// cool-down.
	/// </summary>
	void updatetGlobalThread()
	{
		uint id = getGlobalThreadClubID();

		createGlobalThreadCache( id );

		if( null != task_ )
			return;

		if( updateCount_ < MaxUpdateCount )
			return;

		ulong date = getDate( globalDateStringCacher_ );

		StartCoroutine( procFetchBBS( id, date, globalDateStringCacher_, globalScroll_ ) );
	}

	/// <summary>
	/// Disables the UI and drives the request with Proc once a frame until it reports done. On an
	/// OK reply each returned message is added to the cache front in reply order; for the club
	/// cache the count is added to the unread total, and the list is rebuilt only when messages
	/// arrived. The task is released on any finished reply; the loop has no other exit.
	/// </summary>
	IEnumerator procFetchBBS( uint id, ulong date, DateStringCacher cacher, UIScrollList scrollList )
	{
		enableUI( false );

		_NetTask.BbsFetchReqPacket request = new _NetTask.BbsFetchReqPacket();
		request.mUserID = gameContext_.mUserData.mUserID;
		request.mBbsID  = id;
		request.mDate   = date;

		task_ = new _NetTask.TaskBase( request );

		for( ;; )
		{
			updateCount_ = 0;
			task_.Proc();
			yield return null;

			if( _NetTask.TaskBase.TASK_STAT.STAT_DONE == task_.GetStat() )
			{
				// 成功したら
				_NetTask.BbsFetchRepPacket result = task_.GetResult() as _NetTask.BbsFetchRepPacket;
				if( _NetTask.SERVER_RESULT.SERVER_RESULT_OK == result.mServerResult.reply_code )
				{
					for( uint i = 0; i < result.mMsgLen; ++i )
					{
						_NetTask.BBSMessage bbs = result.mMsg[ i ];
						cacher.push_front( bbs.mDate, bbs.mUserID, bbs.mUserName, bbs.mComment );
					}

					if( clubDateStringCacher_ == cacher )
					{
						// For example, 2 already unread plus 3 fetched gives 5.
						int nowUnreadCount = (int)result.mMsgLen + clubDateStringCacher_.getUnreadCount();

						clubDateStringCacher_.setUnreadCount(nowUnreadCount);

						setUnreadFlag();
					}

					if( 0 < result.mMsgLen )
					{
						setScroll( scrollList, cacher );
					}
				}

				ObjectUtil.destroyTask( ref task_ );
				break;
			}
		}

		enableUI( true );
		updateCount_ = 0;
	}

	/// <summary>
	/// Returns every entry of the list to the pool, then adds one entry per cached message from
	/// rbegin to rend, and scrolls to the last one.
	/// </summary>
	void setScroll( UIScrollList scroll, DateStringCacher cacher )
	{
		bbsGameObjectCache_.push(scroll);

		for( int i = cacher.rbegin(); i != cacher.rend(); i = cacher.rnext( i ) )
		{
			GameObject go = bbsGameObjectCache_.pop();
			ClubChatEntry entry = go.GetComponent<ClubChatEntry>();
			entry.set( cacher.getDate( i ), cacher.getName( i ), cacher.getString( i ) );
			scroll.AddItem( go );
		}

		scrollLast( scroll );
	}

	/// <summary>
	/// Posts with the current UTC seconds. On OK it frees the task and starts a fetch from the
	/// newest cached date so the new post shows up; a bad-word reply opens an error dialog. The
	/// text field is cleared on every finished reply.
	/// </summary>
	IEnumerator procSend( UIScrollList scroll, DateStringCacher cacher, uint clubID, string text, UITextField textField )
	{
		enableUI( false );
		
		_NetTask.BbsPostReqPacket request = new _NetTask.BbsPostReqPacket();
		request.mUserID = gameContext_.mUserData.mUserID;
		request.mBbsID  = clubID;
		request.mPost.mDate     = DOCMTimeUtil.UTCToSecNow();
		request.mPost.mUserID   = gameContext_.mUserData.mUserID;
		request.mPost.mUserName = gameContext_.mUserData.mUserName;
		request.mPost.mComment  = text;

		task_ = new _NetTask.TaskBase( request );
		
		for( ;; )
		{
			updateCount_ = 0;
			task_.Proc();
			yield return null;
			
			if( _NetTask.TaskBase.TASK_STAT.STAT_DONE == task_.GetStat() )
			{
				// 成功したら
				_NetTask.BbsPostRepPacket result = task_.GetResult() as _NetTask.BbsPostRepPacket;
				if( _NetTask.SERVER_RESULT.SERVER_RESULT_OK == result.mServerResult.reply_code )
				{
					textField.Text = string.Empty;
					ObjectUtil.destroyTask( ref task_ );
					ulong date = getDate( cacher );
					StartCoroutine( procFetchBBS( clubID, date, cacher, scroll) );
				}
				else if( _NetTask.SERVER_RESULT.SERVER_RESULT_NG_BADWORD == result.mServerResult.reply_code )
				{
					CommonDialog.CommonDialogDB commonDialogDB = GameContext.instance.mCommonDialogDB;
					commonDialogDB.createDialog(CommonDialog.ID.ErrorProhibitChar, CommonDialog.onClickDefault);
					ObjectUtil.destroyTask( ref task_ );
				}
				else
				{
					ObjectUtil.destroyTask( ref task_ );
				}
				textField.Text = string.Empty;
				break;
			}
		}
		
		enableUI( true );
		updateCount_ = 0;
	}

	/// <summary>
	/// Does nothing on an empty list.
	/// </summary>
	void scrollLast( UIScrollList scroll )
	{
		if( 0 < scroll.Count )
		{
			scroll.ScrollToItem( scroll.Count - 1, 0f );
		}
	}

	/// <summary>
	/// Opens the picker once, passing the current thread and the result callback; false destroys
	/// it.
	/// </summary>
	void setSelectThread( bool enable )
	{
		if( enable )
		{
			if( null == clubThreadSelect_ )
			{
				clubThreadSelect_ = GameObject.Instantiate( clubThreadSelectPrefab_ ) as GameObject;
				clubThreadSelect_.GetComponent<ClubBBSThread>().set( selectedThread_, onResultSelectThread );
				clubThreadSelect_.transform.localPosition = new Vector3( 0f, 50f, -20f );
			}
		}
		else
		{
			ObjectUtil.destroyGameObject( ref clubThreadSelect_ );
		}
	}
	
	void onClickThreadList( IUIObject obj )
	{
		setSelectThread( true );
	}

	void onResultSelectThread( int select )
	{
		// A negative result leaves the picker open and the thread unchanged.
		if( 0 <= select )
		{
			selectThread( select );
			setSelectThread( false );
		}
	}
	
	/// <summary>
	/// Clamps to 0–6 and ignores the current thread. Otherwise it saves and drops the old thread's
	/// cache, loads the new one, updates the title, shows the cached messages at once and then asks
	/// for newer ones.
	/// </summary>
	void selectThread( int thread )
	{
		thread = Mathf.Clamp( thread, 0, BBSGlobal_Num - 1 );
		
		if( selectedThread_ == thread )
		{
			return;
		}
		
		selectedThread_ = thread;

		if( globalDateStringCacher_ != null )
		{
			globalDateStringCacher_.save();
			globalDateStringCacher_ = null;
		}
		createGlobalThreadCache( getGlobalThreadClubID() );
		setThreadTitle();
		setScroll( globalScroll_, globalDateStringCacher_ );
		updatetGlobalThread();
	}

	void setThreadTitle()
	{
		textThreadTitle_.Text = ThreadTitle[ selectedThread_ ];
	}

	public void setPhotonView( PhotonView photonView )
	{
		photonView_ = photonView;
	}

	/// <summary>
	/// Adds a chat line at the bottom. At MaxChatEntries it takes item 0 off the list and reuses
	/// that object, so the list stays at 20 items.
	/// </summary>
	public void push( string name, string text )
	{
		GameObject go;

		if( MaxChatEntries <= chatScroll_.Count )
		{
			go = chatScroll_.GetItem( 0 ).gameObject;
			chatScroll_.RemoveItem( 0, false );
			chatGameObjectCache_.push(go);
			go = chatGameObjectCache_.pop();
		}
		else
		{
			go = chatGameObjectCache_.pop();
		}

		go.GetComponent<ClubChatEntry>().set( name, text );
		chatScroll_.AddItem( go );

		scrollLast( chatScroll_ );
	}

	/// <summary>
	/// Smallest horizontal pointer movement, in ray-origin units, that counts as a swipe on the
	/// knob.
	/// </summary>
	static readonly float Threshold = 10.0f;
	const float MoveTime = 0.3f;
	float pressX_;
	float pressY_;
	bool pressed_ = false;
	/// <summary>
	/// Swipes the knob: a press stores the start point, and on release or move-off a horizontal
	/// move past Threshold opens a closed panel when moving left or closes an open one when moving
	/// right. For example, a press at x 100 and a release at 85 gives dx −15, which opens a closed
	/// panel. A tap only clears the press, leaving the toggle to onClickButton.
	/// </summary>
	void knobInputDelegate(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.PRESS:
			pressX_ = ptr.ray.origin.x;
			pressY_ = ptr.ray.origin.y;
			pressed_ = true;
			break;

		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
		case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
			if (pressed_)
			{
				float dx = ptr.ray.origin.x - pressX_;
				float dy = ptr.ray.origin.y - pressY_;
				if (Threshold < Mathf.Abs(dx))
				{
					if (dx < 0)
					{
						if (state_ == State_Close)
						{
							changeState();
						}
					}
					else
					{
						if (state_ == State_Open)
						{
							changeState();
						}
					}
				}
			}
			pressed_ = false;
			break;

		case POINTER_INFO.INPUT_EVENT.TAP:
			pressed_ = false;
			break;
		}
	}
}
