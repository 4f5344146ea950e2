/*
 * Drives the club screen, which shows one club's header, league standing, member list, join or
 * leave controls and club-match schedule, plus an edit panel for profile, policy and recruiting
 * state. A caller first stores a club through set or setClubData. Start then wires the buttons,
 * waits one frame and calls initialize, which chooses where the club data comes from and sends
 * every result into setClubData, which rebuilds the view through clearClubData. Server requests
 * run as coroutines that poll a task once per frame; most keep it in task_, and a non-null task_
 * makes new join, cancel, manage or fetch requests fail at once. The web view calls back through
 * the public string-message methods in the web region.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class ClubMain : MonoBehaviour {
	public delegate void OnFinishDelegate(Texture2D clubIcon);

	/// <summary>
	/// Placeholder text for empty member rows and for the previous-league labels when there was no
	/// previous league.
	/// </summary>
	private const string EmptyLine = "------";

	/// <summary>
	/// Return codes of getHorseState, naming the step a horse is waiting for; only HorseRace lets a
	/// horse pass checkMatchRaceHorse and checkRaceHorseState.
	/// </summary>
	public const int HorseTrain = 0;
	public const int HorseFeed = 1;
	public const int HorseRace = 2;
	public const int HorseReview = 3;

	/// <summary>
	/// Local offsets inside a member row for the leader and self markers, applied after setLeader
	/// or setOwn reparents the marker to that row.
	/// </summary>
	private static readonly Vector3 RoleLeaderPosition = new Vector3(-187.1535f, -16.00368f, -0.5f);
	private static readonly Vector3 YouPosition = new Vector3(-198.0f, 7.0f, -0.5f);

	/// <summary>
	/// Local z given to the member-info dialog that onClickClubMember spawns under the parent
	/// scene.
	/// </summary>
	private static readonly float ZOffset = -4;

	/// <summary>
	/// One row of the member list. initialize looks its child labels up by name, so the row object
	/// must have children named Name, Level, Nickname, Count, Rank, Icon, LevelText and CountText.
	/// </summary>
	[System.Serializable]
	public class Member {
		public GameObject object_;
		public SpriteText name_;
		public SpriteText level_;
		public SpriteText nickName_;
		public SpriteText raceCount_;
		public SpriteText rank_;
		public Transform levelText_;
		public Transform countText_;
		public SimpleSprite icon_;

		/// <summary>
		/// The index stored in the button data is read back by onClickClubMember as a position in
		/// ClubData.mMember, so rows and member entries must keep the same order.
		/// </summary>
		public void initialize(int index, EZValueChangedDelegate valueChanged, AudioSource se) {
			Transform transform = object_.transform;
			UIButton uiButton = object_.GetComponent<UIButton>();
			uiButton.data = index;
			uiButton.soundOnClick = se;
			uiButton.SetValueChangedDelegate(valueChanged);
			name_ = transform.FindChild("Name").GetComponent<SpriteText>();
			level_ = transform.FindChild("Level").GetComponent<SpriteText>();
			nickName_ = transform.FindChild("Nickname").GetComponent<SpriteText>();
			raceCount_ = transform.FindChild("Count").GetComponent<SpriteText>();
			rank_ = transform.FindChild("Rank").GetComponent<SpriteText>();
			icon_ = transform.FindChild("Icon").GetComponent<SimpleSprite>();
			levelText_ = transform.FindChild("LevelText");
			countText_ = transform.FindChild("CountText");
		}

		/// <summary>
		/// Hiding a row also tints its button cyan and disables it, so an empty slot can't be
		/// clicked; showing restores white and re-enables it.
		/// </summary>
		public void show(bool show) {
			name_.gameObject.SetActive(show);
			level_.gameObject.SetActive(show);
			nickName_.gameObject.SetActive(show);
			raceCount_.gameObject.SetActive(show);
			rank_.gameObject.SetActive(show);
			icon_.gameObject.SetActive(show);
			levelText_.gameObject.SetActive(show);
			countText_.gameObject.SetActive(show);
			UIButton uiButton = object_.GetComponent<UIButton>();
			if(!show) {
				uiButton.Color = Color.cyan;
				uiButton.controlIsEnabled = false;
			} else {
				uiButton.Color = Color.white;
				uiButton.controlIsEnabled = true;
			}
		}

		/// <summary>
		/// The level comes from converting the experience total, and the expRate output is not
		/// shown on the row. The rank text indexes GameStatic.RankNameSmall with the owner class,
		/// so that class has to fall inside the table.
		/// </summary>
		public void set(_NetTask.ClubMember clubMember) {
			uint level;
			float expRate;
			DOCMStringUtil.getOwnerRankExpString(clubMember.mExp, out level, out expRate);
			name_.Text = clubMember.mUserName;
			level_.Text = level.ToString();
			nickName_.Text = DOCMStringUtil.getOwnerNickName(clubMember.mNickName);
			StringBuilder builder = GameStatic.getTempStrBuilder();
			builder.AppendFormat("{0}", clubMember.mCvcRunNum);
			raceCount_.Text = builder.ToString();
			int cls = DOCMParam.getOwnerClass((_NetTask.ClubMember)clubMember);
			rank_.Text = GameStatic.RankNameSmall[cls];
		}

		/// <summary>
		/// Tries the club-member icon cache first and falls back to the general per-user cache; if
		/// both miss, the null result is still passed to setTextureToSprite.
		/// </summary>
		public void setIcon(_NetTask.ClubMember clubMember, IconCaches iconCaches) {
			Texture2D icon = iconCaches.findClubMemberIcon(clubMember.mUserID);
			if(null == icon) {
				icon = iconCaches.find(clubMember.mUserID);
			}
			ObjectUtil.setTextureToSprite(icon_, icon);
		}

		public void setIcon(Texture2D icon) {
			ObjectUtil.setTextureToSprite(icon_, icon);
		}

		/// <summary>
		/// Half-transparent white marks the player's own row; setClubData resets every shown row
		/// with false before it checks who the player is.
		/// </summary>
		public void setHilite(bool flag) {
			if(flag) {
				object_.GetComponent<UIButton>().Color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			} else {
				object_.GetComponent<UIButton>().Color = Color.white;
			}
		}
	}

	[System.Serializable]
	public class LeagueRankInfo {
		public SpriteText leagueMark_;
		public SpriteText leagueBorder_;
		public SpriteText leagueReward_;
		public SpriteText[] leagueRewardNums_;
	}

	/// <summary>
	/// Minutes around a match entry boundary during which member management is refused, used by
	/// canManageClubMember and canManageClubMemberStatic.
	/// </summary>
	public const double LimitManageTime = 10;

	/// <summary>
	/// Pending policy and recruit choices edited by the arrow buttons; clearManage reloads them
	/// from clubInfo_ and procManageClub sends them.
	/// </summary>
	private _NetTask.CLUB_PLAY_ATTR manageClubPolicy_ = _NetTask.CLUB_PLAY_ATTR.CLUB_PLAY_ATTR_EASY;
	private _NetTask.CLUB_RECRUIT_STATE manageClubRecruite_ = _NetTask.CLUB_RECRUIT_STATE.CLUB_RECRUIT_STATE_WELCOME;

	public GameObject memberInfoPrefab_;
	public GameObject matchHistoryPrefab_;
	public GameObject clubLeagueResultPrefab_;
	public GameObject clubLeagueInformationPrefab_;
	public GameObject friendInfoDialogPrefab_;

	public SpriteText title_;

	public UIButton buttonClose_;
	public UIButton buttonHelp_;
	public UIButton buttonFindClub_;

	private Texture2D textureClubIcon_;
	public SimpleSprite clubIcon_;
	public SpriteText clubName_;
	public SpriteText clubPolicy_;
	public SpriteText clubRectuite_;

	public SpriteText leagueIcon_;
	public SpriteText leagueName_;
	public SpriteText leagueRank_;
	public SpriteText leaguePoint_;
	public SpriteText lastLeagueName_;
	public SpriteText lastLeagueRank_;

	public SpriteText clubProfile_;
	public SpriteText clubInfoUpdateDate_;

	public GameObject clubJoinInfo_;
	public UIButton buttonJoin_;
	public UIButton buttonCancelJoin_;
	public UIButton buttonJoinMatchHistory_;
	public SpriteText textJoinStatus_;

	public GameObject clubMatchInfo_;
	public GameObject clubMatchLeagueBanner_;
	public UIButton buttonMatchRanking_;
	public UIButton buttonMatchHistory_;
	public UIButton buttonMatchRaceProgram_;
	public UIButton buttonMatchRegist_;
	public SpriteText textMatchStatus_;
	public SpriteText textMatchLabel0_;
	public SpriteText textMatchLabel1_;
	public SpriteText textMatchTime_;
	public SpriteText textMatchRace_;
	public SpriteText textMatchTerm_;

	/// <summary>
	/// tabs_ and panels_ share one index in setTab; panel 0 is the league panel that setLeagueInfo
	/// creates on first use, and tab 2 is shown only to the leader of the shown club.
	/// </summary>
	public UIButton[] tabs_;
	public GameObject[] panels_;
	public GameObject scrollable_;

	public UIButton buttonMasterLeague_;

	private GameContext gameContext_;
	private Scene_Club parent_;
	private _NetTask.ClubInfo clubInfo_;
	private _NetTask.ClubData clubData_;
	private _NetTask.CvCInfo currentCvCInfo_;
	/// <summary>
	/// The request in flight for join, cancel, manage, club-data and replay fetches; isTaskEmpty
	/// reads it and OnDestroy destroys it.
	/// </summary>
	private _NetTask.TaskBase task_;
	/// <summary>
	/// Starts at -1 so the first setTab(0) is not skipped by the same-index check.
	/// </summary>
	private int currentTab_ = -1;
	private OnFinishDelegate onFinishDelegate_;
	/// <summary>
	/// Seconds gathered by Update toward the next half-second refresh of the match panel.
	/// </summary>
	private float time_;

#region League
	public GameObject clubLeagueWarning_;
#endregion

#region Member
	public Member[] members_;
	public GameObject textLeader_;
	public GameObject textYou_;
	public SpriteText numMembers_;
	public SpriteText numRequests_;
	public SpriteText numRequests2_;
	public UIButton buttonRequestList_;
	public UIButton buttonChangeLeader_;
	public UIButton buttonLeave_;
#endregion

#region Profile
	public CustomTextField manageTextFieldClubProfile_;
	public SpriteText manageTextClubProfileLength_;
	public UIButton buttonClubIcon_;
	public UIButton buttonManageOK_;
	public SpriteText manageTextPolicy_;
	public UIButton buttonPolicyLeft_;
	public UIButton buttonPolicyRight_;
	public SpriteText manageTextRecruite_;
	public UIButton buttonRecruiteLeft_;
	public UIButton buttonRecruiteRight_;
#endregion

	/// <summary>
	/// True only for a leader or member of a club that had a previous league, when the round saved
	/// by setLeagueInfoUpdate differs from the current round. Example: the preference default of 0
	/// against a current round of 3 gives true; once the reward dialog saves 3 it gives false until
	/// the round changes.
	/// </summary>
	public static bool isLeagueInfoUpdated(GameContext gameContext) {
		_NetTask.ClubInfo clubInfo = gameContext.mUserData.mClubInfo;
		if(0 == clubInfo.mClubID) {
			return false;
		}
		if((int)clubInfo.mLeagueInfo.mPrevLeague <= 0) {
			return false;
		}
		if(gameContext.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER
		|| gameContext.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER) {
			int lastRound = GameStatic.getPrefInt(GameStatic.PrefKey.ClubLeagueUpdate, 0);
			return lastRound != (int)clubInfo.mLeagueInfo.mCurrRound;
		}
		return false;
	}
	
	public static void setLeagueInfoUpdate(GameContext gameContext) {
		GameStatic.setPrefInt(GameStatic.PrefKey.ClubLeagueUpdate, (int)gameContext.mUserData.mClubInfo.mLeagueInfo.mCurrRound);
	}
	
	/// <summary>
	/// Walks the schedule in array order, skipping slots whose race ID is 0, and remembers the last
	/// slot seen. It stops at the first slot whose entry has not begun or is still open, or whose
	/// entry closed under 15 minutes ago while the next slot has a race. Example: entry 12:00 to
	/// 12:30 with a used next slot and now 12:40 gives raceEnd 12:45, so this slot is returned; at
	/// 12:50 the walk moves on. Null only when no slot has a race.
	/// </summary>
	public static _NetTask.CvCInfo getNextCvC(_NetTask.CvCInfo[] cvcInfo) {
		_NetTask.CvCInfo target = null;
		DateTime now = DOCMTimeUtil.getLocalNow();
		for(int i = 0; i < cvcInfo.Length; i++) {
			if(cvcInfo[i].mRaceID == 0) {
				continue;
			}
			DateTime entryBegin = DOCMTimeUtil.fromUTC(cvcInfo[i].mEntryStart);
			DateTime entryEnd = DOCMTimeUtil.fromUTC(cvcInfo[i].mEntryEnd);
			target = cvcInfo[i];
			if(now < entryBegin) {
				break;
			}
			if(now <= entryEnd) {
				break;
			}
			int next = i+1;
			if(next < cvcInfo.Length && cvcInfo[next].mRaceID != 0) {
				// The 15 minutes after entry closes are treated as the racing period, and only
				// when a later used slot exists.
				DateTime raceEnd = entryEnd.AddMinutes(15);
				if(now < raceEnd) {
					break;
				}
			}
		}
		return target;
	}

	/// <summary>
	/// With no match scheduled, only the warning is shown and the league panel is left untouched.
	/// Otherwise the panel is instantiated on first use, parented under tab 0 and added to the
	/// scroll container, then filled with the clamped league, rank and reward data; the
	/// reward-detail button is hidden for another club.
	/// </summary>
	private void setLeagueInfo(bool leagueEnable) {
		if(!leagueEnable) {
			clubLeagueWarning_.SetActive(!leagueEnable);
			return;
		}
		_NetTask.LeagueInfo leagueInfo = clubInfo_.mLeagueInfo;
		if(null == panels_[0]) {
			GameObject leagueInfoObject = Instantiate(clubLeagueInformationPrefab_) as GameObject;
			leagueInfoObject.transform.parent = tabs_[0].transform;
			leagueInfoObject.transform.localPosition = Vector3.zero;
			panels_[0] = leagueInfoObject;
			UIListItemContainer list = scrollable_.GetComponent<UIListItemContainer>();
			list.AddChild(leagueInfoObject);
		}
		clubLeagueWarning_.SetActive(false);
		panels_[0].SetActive(true);
		LeagueInformation info = panels_[0].GetComponent<LeagueInformation>();
		// Clamping keeps the league passed to the panel in 1..6. Example: 0 becomes 1 and 9
		// becomes 6.
		_NetTask.CLUB_LEAGUE league = (_NetTask.CLUB_LEAGUE)Mathf.Clamp((int)leagueInfo.mLeague, 1, 6);
		info.CreateTri((int)league);
		info.ChangeBar((int)league);
		info.setRewards(gameContext_, league, gameContext_.mUserData.mClubLeagueRewardInfo);
		info.setRank(league, leagueInfo.mRank, leagueInfo.mAllNum, gameContext_.mUserData.mClubLeagueRewardInfo);
		info.disableLeagueArrow();
		if(!isOwnClub()) {
			info.buttonRewardDetail_.gameObject.SetActive(false);
		}
		// The panel is enabled while it is filled and then hidden again unless the league tab is
		// current.
		panels_[0].SetActive(0 == currentTab_);
	}

	/// <summary>
	/// A coroutine, so it can hold the screen hidden with input locked for one frame before
	/// building the view.
	/// </summary>
	private IEnumerator Start() {
		gameContext_ = GameContext.instance;

		// Keeps the club-match notification in step with membership: cleared when the player has
		// no club, set when the player has one and it is not set yet.
		if(gameContext_.mUserData.mClubInfo.mClubID == 0) {
			if(gameContext_.m_is_set_club_match_notification) {
				gameContext_.clearClubMatchNotification();
			}
		} else
		if(!gameContext_.m_is_set_club_match_notification) {
			gameContext_.setClubMatchNotification();
		}

		AudioDB audioDB = gameContext_.mAudioDB;
		AudioSource seEntry = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		buttonClose_.soundOnClick = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.window_close_a);
		buttonHelp_.soundOnClick = seEntry;

		buttonFindClub_.soundOnClick = seEntry;

		buttonRequestList_.soundOnClick = seEntry;
		buttonChangeLeader_.soundOnClick = seEntry;
		buttonLeave_.soundOnClick = seEntry;

		buttonJoin_.soundOnClick = seEntry;
		buttonCancelJoin_.soundOnClick = seEntry;

		buttonMatchRanking_.soundOnClick = seEntry;
		buttonJoinMatchHistory_.soundOnClick = seEntry;
		buttonMatchHistory_.soundOnClick = seEntry;
		buttonMatchRaceProgram_.soundOnClick = seEntry;
		buttonMatchRegist_.soundOnClick = seEntry;

		buttonClubIcon_.soundOnClick = seEntry;
		buttonManageOK_.soundOnClick = seEntry;
		buttonPolicyLeft_.soundOnClick = seEntry;
		buttonPolicyRight_.soundOnClick = seEntry;
		buttonRecruiteLeft_.soundOnClick = seEntry;
		buttonRecruiteRight_.soundOnClick = seEntry;
		buttonMasterLeague_.soundOnClick = seEntry;

		buttonClose_.SetValueChangedDelegate(onClickClose);
		buttonHelp_.SetValueChangedDelegate(onClickHelp);

		buttonFindClub_.SetValueChangedDelegate(onClickFindClub);

		buttonRequestList_.SetValueChangedDelegate(onClickRequestList);
		buttonChangeLeader_.SetValueChangedDelegate(onClickChangeLeader);
		buttonLeave_.SetValueChangedDelegate(onClickLeave);

		buttonJoin_.SetValueChangedDelegate(onClickJoin);
		buttonCancelJoin_.SetValueChangedDelegate(onClickCancelRequest);

		buttonMatchRanking_.SetValueChangedDelegate(onClickMatchRanking);
		buttonJoinMatchHistory_.SetValueChangedDelegate(onClickMatchHistory);
		buttonMatchHistory_.SetValueChangedDelegate(onClickMatchHistory);
		buttonMatchRegist_.SetValueChangedDelegate(onClickMatchRegist);
		buttonMatchRaceProgram_.SetValueChangedDelegate(onClickMatchRaceProgram);

		buttonClubIcon_.SetValueChangedDelegate(onClickClubIcon);
		buttonManageOK_.SetValueChangedDelegate(onClickManageOK);
		buttonPolicyLeft_.SetValueChangedDelegate(onClickPolicyLeft);
		buttonPolicyRight_.SetValueChangedDelegate(onClickPolicyRight);
		buttonRecruiteLeft_.SetValueChangedDelegate(onClickRecruiteLeft);
		buttonRecruiteRight_.SetValueChangedDelegate(onClickRecruiteRight);
		buttonMasterLeague_.SetValueChangedDelegate(onClickMasterLeague);

		// When opened from the web view the master-league button stays hidden.
		if(callFromWeb_) {
			buttonMasterLeague_.gameObject.SetActive(false);
		}

		manageTextFieldClubProfile_.setValueChangedDelegate(onChangedClubProfile);

		for(int i = 0; i < tabs_.Length; i++) {
			tabs_[i].soundOnClick = seEntry;
			tabs_[i].SetValueChangedDelegate(onClickTab);
			tabs_[i].Data = i;
		}

		initializeMemberEntries();

		// For one frame the header renderers are off and the scroll content sits at z 100 with
		// input locked; afterwards input is unlocked, everything is shown and the scrollable
		// content is added to the scroll list.
		setVisible(false);
		UIManager.instance.LockInput();
		yield return null;
		UIManager.instance.UnlockInput();
		setVisible(true);

		UIScrollList list = transform.FindChild("Scroll").GetComponent<UIScrollList>();
		list.AddItem(scrollable_);

		// initializeMemberEntries must already have run, because clearClubData writes to the row
		// labels that it looks up.
		initialize();
		// A pending applicant to a club with no members gets an error dialog, and applicants never
		// start the league-reward fetch.
		if(gameContext_.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER_REQ) {
			if(0 >= clubInfo_.mUserNum) {
				gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorEmpty, CommonDialog.onClickDefault);
			}
			yield break;
		} else {
			// The reward fetch runs only for the player's own club inside a parent scene and only
			// while the saved league round is out of date.
			if(isOwnClub() && null != parent_ && isLeagueInfoUpdated(gameContext_)) {
				StartCoroutine(procFetchLeagueReward(onResultFetchLeagueReward));
			}
		}
	}

	private void setVisible(bool visible) {
		title_.GetComponent<Renderer>().enabled = visible;
		buttonFindClub_.GetComponent<Renderer>().enabled = visible;
		buttonHelp_.GetComponent<Renderer>().enabled = visible;
		buttonClose_.GetComponent<Renderer>().enabled = visible;
		if(visible) {
			ObjectUtil.setLocalPosZ(scrollable_, 0.0f);
		} else {
			ObjectUtil.setLocalPosZ(scrollable_, 100.0f);
		}
	}

	/// <summary>
	/// Refreshes the match panel every half second while it is active; subtracting 0.5 instead of
	/// zeroing keeps the leftover time. Example: time_ 0.52 triggers a refresh and leaves 0.02.
	/// </summary>
	private void Update() {
		if(clubMatchInfo_.activeSelf) {
			time_ += Time.deltaTime;
			if(0.5f < time_) {
				time_ -= 0.5f;
				updateClubMatch();
			}
		}
	}

	/// <summary>
	/// Clears the parent's icon delegates so the scene stops calling into this destroyed object,
	/// then stops coroutines and destroys any pending task.
	/// </summary>
	private void OnDestroy() {
		if(parent_) {
			releaseWebView();
			parent_.setLoadIconDelegate(null);
			parent_.setLoadClubIconDelegate(null);
		}
		StopAllCoroutines();
		ObjectUtil.destroyTask(ref task_);
	}

	/// <summary>
	/// Stores the club that initialize will show. setClubData passes data already fetched and marks
	/// the screen as opened from the web view, which changes how closing works and hides the
	/// master-league button.
	/// </summary>
	public void set(Scene_Club parent, _NetTask.ClubInfo clubInfo, OnFinishDelegate onFinishDelegate) {
		parent_ = parent;
		clubInfo_ = clubInfo;
		onFinishDelegate_ = onFinishDelegate;
	}

	public void setClubData(Scene_Club parent, _NetTask.ClubData clubData, OnFinishDelegate onFinishDelegate) {
		parent_ = parent;
		clubInfo_ = clubData.mClubInfo;
		clubData_ = clubData;
		callFromWeb_ = true;
		onFinishDelegate_ = onFinishDelegate;
	}

	/// <summary>
	/// Re-selecting the current tab does nothing. Otherwise the chosen tab is drawn opaque with
	/// white text and the others half-transparent with black text, and the member-count label on
	/// tab 1 follows its tab's text color. The loop runs over panels_.Length, so tabs_ must be at
	/// least as long.
	/// </summary>
	private void setTab(int index) {
		if(index == currentTab_) {
			return;
		}
		for(int i = 0; i < panels_.Length; i++) {
			if(i == index) {
				tabs_[i].Color = Color.white;
				tabs_[i].spriteText.Color = Color.white;
				if(i == 1) {
					numMembers_.Color = Color.white;
				}
			} else {
				tabs_[i].Color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
				tabs_[i].spriteText.Color = Color.black;
				if(i == 1) {
					numMembers_.Color = Color.black;
				}
			}
			if(null != panels_[i]) {
				panels_[i].SetActive(i == index);
			}
		}
		currentTab_ = index;
	}

	/// <summary>
	/// Gives each row its index, the shared click handler and the click sound, and hides both
	/// markers until setClubData places them.
	/// </summary>
	private void initializeMemberEntries() {
		gameContext_ = GameContext.instance;
		AudioDB audioDB = gameContext_.mAudioDB;
		AudioSource seEntry = audioDB.get(AudioDB.Category.System, (int)AudioDB.System.ok);
		int index = 0;
		foreach(Member member in members_) {
			member.initialize(index, onClickClubMember, seEntry);
			index++;
		}
		textLeader_.SetActive(false);
		textYou_.SetActive(false);
	}

	/// <summary>
	/// Icon callbacks registered on the parent scene for the player's own club; the index is the
	/// member row.
	/// </summary>
	private void onResultLoadIcon(int index, Texture2D icon) {
		members_[index].setIcon(icon);
	}

	private void onResultLoadClubIcon(int index, Texture2D icon) {
		ObjectUtil.setTextureToSprite(clubIcon_, icon);
	}

	/// <summary>
	/// Compares club IDs rather than objects, so a separately fetched copy of the player's club
	/// still counts as own.
	/// </summary>
	private bool isOwnClub() {
		_NetTask.UserData userData = gameContext_.mUserData;
		return userData.mClubInfo.mClubID == clubInfo_.mClubID;
	}

	/// <summary>
	/// Picks the data source in this order: the player's own club object (same reference) registers
	/// icon callbacks and fetches through the parent; another object with the same club ID fetches
	/// through the parent without them; data handed in by setClubData is used directly; any other
	/// club is fetched by ID. Without a parent scene this object fetches by itself and uses the
	/// friend result handler.
	/// </summary>
	public void initialize() {
		clearClubData();
		if(null != parent_) {
			_NetTask.UserData userData = gameContext_.mUserData;
			if(clubInfo_ == userData.mClubInfo) {
				parent_.setLoadIconDelegate(onResultLoadIcon);
				parent_.setLoadClubIconDelegate(onResultLoadClubIcon);
				parent_.getClubData(onResultGetClubData);
			} else if(isOwnClub()) {
				parent_.getClubData(onResultGetClubData);
			} else if(null != clubData_) {
				onResultGetClubData(clubData_);
			} else {
				parent_.getClubData(clubInfo_.mClubID, onResultGetClubData);
			}
		} else {
			getClubData(clubInfo_.mClubID, onResultGetClubDataFriend);
		}
	}

	/// <summary>
	/// Stores the result and, for the player's own club, points clubInfo_ back at the shared
	/// user-data object so later reference checks treat it as own. If the player has no role in
	/// that club, the parent moves to the unjoined state and nothing is drawn. Otherwise the view
	/// is rebuilt; ranking, master-league and help buttons appear only for the own club, and
	/// another club's icon is downloaded.
	/// </summary>
	private void onResultGetClubData(_NetTask.ClubData clubData) {
		clubData_ = clubData;
		if(clubData.mClubInfo.mClubID == gameContext_.mUserData.mClubInfo.mClubID) {
			clubInfo_ = gameContext_.mUserData.mClubInfo;
		} else {
			clubInfo_ = clubData_.mClubInfo;
		}
		if(isOwnClub() && gameContext_.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_NONE && parent_) {
			parent_.setState(Scene_Club.State_Unjoined, this.gameObject);
			return;
		}
		setClubData(clubData);
		if(isOwnClub()) {
			buttonMatchRanking_.gameObject.SetActive(true);
			buttonMasterLeague_.gameObject.SetActive(true);
			buttonHelp_.gameObject.SetActive(true);
		} else {
			buttonMatchRanking_.gameObject.SetActive(false);
			buttonMasterLeague_.gameObject.SetActive(false);
			buttonHelp_.gameObject.SetActive(false);
			StartCoroutine(procClubIconUpdate(clubInfo_.mClubID));
		}
	}

	/// <summary>
	/// Result handler used when there is no parent scene: the three web buttons stay hidden even
	/// for the own club, and only another club's icon is downloaded.
	/// </summary>
	private void onResultGetClubDataFriend(_NetTask.ClubData clubData) {
		clubData_ = clubData;
		if(null == clubInfo_) {
			clubInfo_ = clubData_.mClubInfo;
		}
		setClubData(clubData);
		buttonMatchRanking_.gameObject.SetActive(false);
		buttonMasterLeague_.gameObject.SetActive(false);
		buttonHelp_.gameObject.SetActive(false);
		if(!isOwnClub()) {
			StartCoroutine(procClubIconUpdate(clubInfo_.mClubID));
		}
	}
	
	/// <summary>
	/// Formats the rank number followed by a fixed suffix, for the current and previous league
	/// labels.
	/// </summary>
	public static string getLeagueRankString(uint rank) {
		StringBuilder builder = GameStatic.getTempStrBuilder();
		builder.AppendFormat("{0}位", rank);
		return builder.ToString();
	}

	private static string getLeaguePointString(uint point) {
		StringBuilder builder = GameStatic.getTempStrBuilder();
		builder.AppendFormat("{0}pt", point);
		return builder.ToString();
	}

	/// <summary>
	/// Resets labels and buttons to a state that depends only on clubInfo_ and the player's role,
	/// before setClubData adds member and profile data. Another club hides every management button
	/// and tab 2; the own club shows them by role. It also hides the three web buttons, refreshes
	/// the join, match and league sections and blanks every member row.
	/// </summary>
	private void clearClubData() {
		// Falls back to the player's own club when nothing was stored.
		if(null == clubInfo_) {
			clubInfo_ = gameContext_.mUserData.mClubInfo;
		}
		if(clubInfo_ != gameContext_.mUserData.mClubInfo) {
			buttonFindClub_.gameObject.SetActive(false);
			buttonLeave_.gameObject.SetActive(false);
			buttonChangeLeader_.gameObject.SetActive(false);
			buttonRequestList_.gameObject.SetActive(false);
			numRequests_.gameObject.SetActive(false);
			numRequests2_.gameObject.SetActive(false);
			tabs_[2].gameObject.SetActive(false);
			setTab(0);
		} else {
			buttonFindClub_.gameObject.SetActive(true);
			tabs_[0].gameObject.SetActive(true);
			_NetTask.UserData userData = gameContext_.mUserData;
			_NetTask.CLUB_ROLL roll = gameContext_.mUserData.mClubRoll;
			// The request badge needs both pending requests and the leader role. Example: 3
			// requests seen by a member are hidden; 3 seen by the leader show as 3.
			if(clubInfo_.mReqUserNum <= 0 || roll != _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER) {
				numRequests_.gameObject.SetActive(false);
				numRequests2_.gameObject.SetActive(false);
			} else {
				string numRequestsText = getRequestUserNumString(clubInfo_.mReqUserNum);
				numRequests_.Text = numRequestsText;
				numRequests2_.Text = numRequestsText;
			}
			// Non-leaders see the leave button only as full members, so pending applicants have
			// none. For the leader the button label depends on whether the leader is the only
			// member.
			if(userData.mClubRoll != _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER) {
				tabs_[2].gameObject.SetActive(false);
				buttonRequestList_.gameObject.SetActive(false);
				buttonChangeLeader_.gameObject.SetActive(false);
				buttonLeave_.Text = "脱退";
				if(userData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER) {
					buttonLeave_.gameObject.SetActive(true);
				} else {
					buttonLeave_.gameObject.SetActive(false);
				}
			} else {
				tabs_[2].gameObject.SetActive(true);
				buttonRequestList_.gameObject.SetActive(true);
				buttonChangeLeader_.gameObject.SetActive(true);
				buttonLeave_.gameObject.SetActive(true);
				buttonLeave_.Text = (clubInfo_.mUserNum <= 1) ? "クラブ解散" : "除名";
			}
			setTab(0);
		}

		buttonMatchRanking_.gameObject.SetActive(false);
		buttonMasterLeague_.gameObject.SetActive(false);
		buttonHelp_.gameObject.SetActive(false);

		// Whether a next match exists decides both the match banner and the league panel.
		_NetTask.CvCInfo cvcInfo = getNextCvC(gameContext_.mUserData.mCvCInfo);
		textLeader_.SetActive(false);
		textYou_.SetActive(false);

		setJoinInfo();
		setClubMatchInfo(null != cvcInfo);
		setLeagueInfo(null != cvcInfo);

		clubName_.Text = clubInfo_.mClubName;
		// The scale is reset before raceNameAutoScale is called, so every call starts from the
		// same base.
		clubName_.gameObject.transform.localScale = new Vector3(1.0f, 1.1f, 1.0f);
		DOCMStringUtil.raceNameAutoScale(clubName_.Text, clubName_.gameObject, 10);

		leagueIcon_.Text = ((int)clubInfo_.mLeagueInfo.mLeague).ToString();

		// leagueName_ is checked before use; the league value indexes GameStatic.ClubLeagueName
		// directly.
		if(leagueName_) {
			leagueName_.Text = GameStatic.ClubLeagueName[(int)clubInfo_.mLeagueInfo.mLeague];
		}

		leagueRank_.Text = getLeagueRankString(clubInfo_.mLeagueInfo.mRank);
		leaguePoint_.Text = getLeaguePointString(clubInfo_.mLeagueInfo.mPoint);

		clubProfile_.Text = string.Empty;

		clubPolicy_.Text = GameStatic.ClubPolcyName[(int)clubInfo_.mPlayAttr];
		clubRectuite_.Text = GameStatic.ClubRecruitName[(int)clubInfo_.mRecruitState];

		// A previous league of 0 or below means none and shows the placeholder; larger values are
		// clamped to 6 before indexing the name table.
		if(0 < (int)clubInfo_.mLeagueInfo.mPrevLeague) {
			int lastLeague = Mathf.Clamp((int)clubInfo_.mLeagueInfo.mPrevLeague, 0, 6);
			lastLeagueName_.Text = GameStatic.ClubLeagueName[lastLeague];
			lastLeagueRank_.Text = getLeagueRankString(clubInfo_.mLeagueInfo.mPrevRank);
		} else {
			lastLeagueName_.Text = EmptyLine;
			lastLeagueRank_.Text = EmptyLine;
		}
		
		DateTime calcdate = DOCMTimeUtil.fromUTC(clubInfo_.mLeagueInfo.mLastCalcDate);
		StringBuilder builder = GameStatic.getTempStrBuilder();
		builder.AppendFormat("{0} 更新", calcdate.ToString("yyyy/MM/dd HH:mm"));
		clubInfoUpdateDate_.Text = builder.ToString();
		// Clearing Length lets the same builder format the member count; the 8 here matches the
		// member cap that setJoinInfo checks.
		builder.Length = 0;

		numMembers_.Text = builder.AppendFormat("{0}/8", clubInfo_.mUserNum).ToString();
		foreach(Member member in members_) {
			member.name_.Text = EmptyLine;
			member.show(false);
		}

		clearManage();
	}
	
	/// <summary>
	/// Caps the badge text. Example: 150 gives 99+, while 42 gives 42.
	/// </summary>
	public static string getRequestUserNumString(uint num) {
		StringBuilder builder = GameStatic.getTempStrBuilder();
		if(99 < num) {
			builder.Append("99+");
		} else {
			builder.Append(num);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Allowed when no slot is current, or when entry end is more than 10 minutes ahead or more
	/// than 10 minutes past; in between a warning dialog appears and false is returned. Example:
	/// entry end 5 minutes ahead blocks, while 15 minutes ahead or 12 minutes ago passes.
	/// currentCvCInfo_ comes from the last updateClubMatch.
	/// </summary>
	private bool canManageClubMember() {
		if(null == currentCvCInfo_) {
			return true;
		}
		DateTime entryEnd = DOCMTimeUtil.fromUTC(currentCvCInfo_.mEntryEnd);
		DateTime now = DOCMTimeUtil.getLocalNow();
		TimeSpan span = (entryEnd - now);
		double end = span.TotalMinutes;
		if(LimitManageTime < end || end < -10) {
			return true;
		}
		gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubWarnLockClub, CommonDialog.onClickDefault);
		return false;
	}

	/// <summary>
	/// Blocks when any used slot's entry start lies between 10 minutes ago and 10 minutes ahead,
	/// showing the warning dialog. Example: a start 7 minutes away blocks; 11 minutes away passes.
	/// Needs no instance.
	/// </summary>
	public static bool canManageClubMemberStatic() {
		GameContext gameContext = GameContext.instance;
		_NetTask.CvCInfo[] cvcInfo = gameContext.mUserData.mCvCInfo;
		_NetTask.CvCInfo target = null;
		DateTime now = DOCMTimeUtil.getLocalNow();
		for(int i = 0; i < cvcInfo.Length; i++) {
			if(cvcInfo[i].mRaceID == 0) {
				continue;
			}
			DateTime entryBegin = DOCMTimeUtil.fromUTC(cvcInfo[i].mEntryStart);
			TimeSpan span = (entryBegin - now);
			double start = span.TotalMinutes;
			if(-10 <= start && start <= LimitManageTime) {
				gameContext.mCommonDialogDB.createDialog(CommonDialog.ID.ClubWarnLockClub, CommonDialog.onClickDefault);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The marker is a single object moved under the row, so only one row carries it at a time.
	/// </summary>
	private void setOwn(Member member) {
		textYou_.SetActive(true);
		textYou_.transform.parent = member.object_.transform;
		textYou_.transform.localPosition = YouPosition;
		member.setHilite(true);
	}

	private void setLeader(Member member) {
		textLeader_.SetActive(true);
		textLeader_.transform.parent = member.object_.transform;
		textLeader_.transform.localPosition = RoleLeaderPosition;
	}

	/// <summary>
	/// Starts with clearClubData, so every refresh begins from blank rows. Rows are filled up to
	/// the shorter of the member array and the row array, and slots with user ID 0 stay hidden. The
	/// player's own row is disabled and highlighted, other rows are clickable, and every row is
	/// disabled without a parent scene. For the own club the cached club icon is read through
	/// clubData_, which must already hold this data as it does after the result handlers.
	/// </summary>
	private void setClubData(_NetTask.ClubData clubData) {
		clearClubData();
		if(null == clubData) {
			return;
		}
		clubProfile_.Text = clubData.mClubComment;
		bool ownClub = isOwnClub();
		IconCaches iconCaches = IconCaches.instance;
		_NetTask.UserData userData = gameContext_.mUserData;
		int length = Mathf.Min(clubData.mMember.Length, members_.Length);
		for(int i = 0; i < length; i++) {
			Member member = members_[i];
			if(clubData.mMember[i].mUserID == 0) {
				member.show(false);
			} else {
				member.show(true);
				member.set(clubData.mMember[i]);
				member.setHilite(false);
				if(userData.mUserID == clubData.mMember[i].mUserID) {
					member.object_.GetComponent<UIButton>().controlIsEnabled = false;
					setOwn(member);
					if(clubData.mMember[i].mRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER) {
						setLeader(member);
					}
				} else {
					member.object_.GetComponent<UIButton>().controlIsEnabled = true;
					if(clubData.mMember[i].mRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER) {
						setLeader(member);
					}
				}
				if(null == parent_) {
					member.object_.GetComponent<UIButton>().controlIsEnabled = false;
				}
				member.setIcon(clubData.mMember[i], iconCaches);
			}
		}
		if(ownClub) {
			textureClubIcon_ = iconCaches.findClub(clubData_.mClubInfo.mClubID);
			ObjectUtil.setTextureToSprite(clubIcon_, textureClubIcon_);
		}
		setManage(clubData);
	}

	/// <summary>
	/// Opened from the web view, the parent goes back to its main view when there is one, otherwise
	/// this object is destroyed, and then the finish callback runs. Otherwise the web view is
	/// released and the finish callback runs first with the current club icon; then the whole
	/// parent scene is destroyed when this showed the player's own club, or only this object for
	/// any other club.
	/// </summary>
	private void onClickClose(IUIObject obj) {
		if(callFromWeb_) {
			callFromWeb_ = false;
			if(parent_) {
				releaseWebView();
				parent_.setMainWithWebView(this.gameObject);
			} else {
				Destroy(this.gameObject);
			}
			if(onFinishDelegate_ != null) {
				onFinishDelegate_(textureClubIcon_);
			}
		} else {
			releaseWebView();
			if(onFinishDelegate_ != null) {
				onFinishDelegate_(textureClubIcon_);
			}
			if(clubInfo_ == gameContext_.mUserData.mClubInfo && null != parent_) {
				Destroy(parent_.gameObject);
			} else {
				Destroy(this.gameObject);
			}
		}
	}

	private void onClickHelp(IUIObject obj) {
		WebView.openWebView(GameContext.createClubHelpURL());
	}

	/// <summary>
	/// Tab buttons carry their index in Data, set in Start.
	/// </summary>
	private void onClickTab(IUIObject obj) {
		if(obj.Data is int) {
			int idx = (int)obj.Data;
			setTab(idx);
		}
	}

	/// <summary>
	/// Falls back to the parent's cached data when none is stored here, opens the info dialog for
	/// the clicked row's user and hides this screen until onFinishMemberInfo shows it again. Rows
	/// whose user ID is 0 do nothing.
	/// </summary>
	private void onClickClubMember(IUIObject obj) {
		_NetTask.ClubData data = clubData_;
		if(null == data) {
			data = parent_.getClubData();
		}
		if(obj.Data is int) {
			int index = (int)obj.Data;
			uint targetUserID = data.mMember[index].mUserID;
			if(0 != targetUserID) {
				GameObject dialog = Instantiate(memberInfoPrefab_) as GameObject;
				dialog.transform.parent = parent_.transform;
				ObjectUtil.setLocalPosZ(dialog, ZOffset);
				dialog.GetComponent<FriendInfoDialog>().set(targetUserID,
												   new FriendInfoDialog.FindVisitingData(findVisitingData),
												   new FriendInfoDialog.AddVisitingData(addVisitingData),
												   new ObjectUtil.OnFinishDelegate(onFinishMemberInfo),
												   new FriendInfoDialog.OnLoadIcon(onLoadIcon));
				this.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Visiting-data hooks for the member dialog: the lookup always reports nothing found, and
	/// storing does nothing.
	/// </summary>
	private bool findVisitingData(uint id, out Scene_InfoFriend.FriendVisitingData data) {
		data.time_ = 0;
		data.visitingData_ = null;
		return false;
	}
	private void addVisitingData(uint id, Scene_InfoFriend.FriendVisitingData data) {
	}

	/// <summary>
	/// Finds the row by user ID because the dialog reports icons by user, not by row.
	/// </summary>
	private void onLoadIcon(uint userID, Texture2D icon) {
		for(int i = 0; i < clubData_.mMember.Length; i++) {
			if(userID == clubData_.mMember[i].mUserID) {
				members_[i].setIcon(icon);
				break;
			}
		}
	}

	private void onFinishMemberInfo() {
		this.gameObject.SetActive(true);
	}

	private void onClickFindClub(IUIObject obj) {
		parent_.setState(Scene_Club.State_FindClub, this.gameObject);
	}

	private void onClickRequestList(IUIObject obj) {
		parent_.setState(Scene_Club.State_RequestList, this.gameObject);
	}

	/// <summary>
	/// Needs the parent's club data loaded and the match lock clear before switching to the
	/// leader-change state.
	/// </summary>
	private void onClickChangeLeader(IUIObject obj) {
		if(null == parent_.getClubData()) {
			return;
		}
		if(!canManageClubMember()) {
			return;
		}
		parent_.setState(Scene_Club.State_ChangeLeader, this.gameObject);
	}

	/// <summary>
	/// A leader of a club with more than one member goes to member removal; anyone else confirms
	/// leaving first, a sole leader through the disband dialog and a member through the leave
	/// dialog.
	/// </summary>
	private void onClickLeave(IUIObject obj) {
		if(!canManageClubMember()) {
			return;
		}
		if(1 < clubInfo_.mUserNum && gameContext_.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER) {
			if(null == parent_.getClubData()) {
				return;
			}
			parent_.setState(Scene_Club.State_RemoveMember, this.gameObject);
		} else {
			CommonDialog.CommonDialogDB db = gameContext_.mCommonDialogDB;
			CommonDialog.ID dialogID = (gameContext_.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER) ?
									   CommonDialog.ID.ClubBreakConfirm :
									   CommonDialog.ID.ClubLeaveConfirm;
			db.createDialog(dialogID, onClickConfirmLeave);
		}
	}

	/// <summary>
	/// Button 1 confirms and any non-negative number closes the dialog. The lock is checked again
	/// because time may have passed while the dialog was open. Both roles send the same leave
	/// request and differ only in the result handler.
	/// </summary>
	private void onClickConfirmLeave(GameObject dialog, int buttonNo) {
		if(0 <= buttonNo) {
			Destroy(dialog);
			if(buttonNo == 1) {
				if(!canManageClubMember()) {
					return;
				}
				if(gameContext_.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER) {
					parent_.manageClub(clubInfo_.mClubID, gameContext_.mUserData.mUserID, _NetTask.CLUB_MNG_REQ.CLUB_MNG_LEAVE, onResultBreak);
				} else {
					parent_.manageClub(clubInfo_.mClubID, gameContext_.mUserData.mUserID, _NetTask.CLUB_MNG_REQ.CLUB_MNG_LEAVE, onResultLeave);
				}
			}
		}
	}

	/// <summary>
	/// Drops the old club's cached icon and board state, then goes to the unjoined state if the
	/// player has no role left, or rebuilds the view.
	/// </summary>
	private void leave() {
		IconCaches.instance.deleteClub(clubInfo_.mClubID);
		clubInfo_ = gameContext_.mUserData.mClubInfo;
		ClubBBSView.resetClub();
		if(gameContext_.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_NONE) {
			parent_.setState(Scene_Club.State_Unjoined, this.gameObject);
		} else {
			initialize();
		}
	}

	/// <summary>
	/// A null result means failure and only shows the error dialog; on success the dialog opens
	/// before leave changes the state.
	/// </summary>
	private void onResultLeave(_NetTask.ClubManagementRepPacket result) {
		CommonDialog.CommonDialogDB db = gameContext_.mCommonDialogDB;
		if(null != result) {
			db.createDialog(CommonDialog.ID.ClubLeaveSuccess, CommonDialog.onClickDefault);
			leave();
		} else {
			db.createDialog(CommonDialog.ID.ClubLeaveError, CommonDialog.onClickDefault);
		}
	}

	private void onResultBreak(_NetTask.ClubManagementRepPacket result) {
		if(null != result) {
			CommonDialog.CommonDialogDB db = gameContext_.mCommonDialogDB;
			db.createDialog(CommonDialog.ID.ClubBreakSuccess, CommonDialog.onClickDefault);
			leave();
		}
	}

	/// <summary>
	/// The join label depends on whether the club requires confirmation; callers decide whether the
	/// button is enabled.
	/// </summary>
	private void createJoinInfoNone() {
		clubJoinInfo_.SetActive(true);
		buttonCancelJoin_.gameObject.SetActive(false);
		buttonJoin_.gameObject.SetActive(true);
		if(clubInfo_.mRecruitState == _NetTask.CLUB_RECRUIT_STATE.CLUB_RECRUIT_STATE_CONFIRM) {
			buttonJoin_.Text = "参加申請する";
		} else {
			buttonJoin_.Text = "参加する";
		}
		textJoinStatus_.gameObject.SetActive(false);
	}

	private void createJoinInfoMemberReq() {
		clubJoinInfo_.SetActive(true);
		buttonCancelJoin_.gameObject.SetActive(true);
		buttonJoin_.gameObject.SetActive(false);
		textJoinStatus_.gameObject.SetActive(true);
	}

	/// <summary>
	/// For another club, joining is disabled when it refuses recruits, or when it has 8 members and
	/// does not require confirmation. Example: open recruiting at 8 members disables it, while
	/// confirmation-required at 8 goes on to the role check. Then a player with no club may join, a
	/// pending applicant sees cancel on the club applied to, and anyone else gets either a hidden
	/// block on the own club or a disabled button.
	/// </summary>
	private void setJoinInfo() {
		bool ownClub = isOwnClub();
		if(!ownClub) {
			if(clubInfo_.mRecruitState == _NetTask.CLUB_RECRUIT_STATE.CLUB_RECRUIT_STATE_NO_THX
			|| (clubInfo_.mRecruitState != _NetTask.CLUB_RECRUIT_STATE.CLUB_RECRUIT_STATE_CONFIRM
				&& 8 <= clubInfo_.mUserNum)) {
				createJoinInfoNone();
				ObjectUtil.enableButton(false, buttonJoin_);
				return;
			}
		}
		switch(gameContext_.mUserData.mClubRoll) {
		case _NetTask.CLUB_ROLL.CLUB_ROLL_NONE:
			createJoinInfoNone();
			ObjectUtil.enableButton(true, buttonJoin_);
			break;
		case _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER_REQ:
			if(ownClub) {
				createJoinInfoMemberReq();
			} else {
				createJoinInfoNone();
				ObjectUtil.enableButton(false, buttonJoin_);
			}
			break;
		default:
			if(!ownClub) {
				createJoinInfoNone();
				ObjectUtil.enableButton(false, buttonJoin_);
			} else {
				clubJoinInfo_.SetActive(false);
			}
			break;
		}
	}

	/// <summary>
	/// A request already in flight is answered through the failure path, which shows the member-cap
	/// error dialog.
	/// </summary>
	private void onClickJoin(IUIObject obj) {
		if(!isTaskEmpty()) {
			onResultJoinClub(null);
			return;
		}
		StartCoroutine(procJoinClub());
	}

	/// <summary>
	/// Same in-flight rule as joining; otherwise the player confirms before procCancelClub runs.
	/// </summary>
	private void onClickCancelRequest(IUIObject obj) {
		if(!isTaskEmpty()) {
			onResultCancelClub(null);
			return;
		}
		gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubBackDownConfirm, onClickBackDown);
	}

	private void onClickBackDown(GameObject dialog, int buttonNo) {
		if(0 <= buttonNo) {
			Destroy(dialog);
			if(buttonNo == 1) {
				StartCoroutine(procCancelClub());
			}
		}
	}

	/// <summary>
	/// Builds course name, colored ground type, an optional outside-course marker, distance in
	/// metres and an optional colored restriction tag. Dirt always asks for the ground string with
	/// course ID 0, while turf passes the real course ID.
	/// </summary>
	public static string getRaceString(DOCMParam.RaceProgram raceProgram) {
		StringBuilder builder = GameStatic.getTempStrBuilder();
		builder.Append(raceProgram.mCourseName);
		builder.Append(" ");
		if(raceProgram.mGroundType == DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT) {
			builder.Append(DOCMStringUtil.getGroundTypeStrColor(DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT));
			builder.Append(DOCMStringUtil.getGroundTypeStr(DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT, 0));
		} else {
			builder.Append(DOCMStringUtil.getGroundTypeStrColor(DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF));
			builder.Append(DOCMStringUtil.getGroundTypeStr(DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF, (int)raceProgram.mCourseID));
		}
		builder.Append(Color.white);

		if(raceProgram.mInOutType == (uint)DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT) {
			builder.AppendFormat("{0} ", DOCMStringUtil.getInOutTypeStr(DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT));
		}
		builder.Append(" ");
		builder.Append(raceProgram.mDistance);
		builder.Append('m');
		if(raceProgram.mSexLimit) {
			builder.Append("[#FFB0EB]【牝限】");
		}
		return builder.ToString();
	}

	/// <summary>
	/// Same layout as getRaceString, but the color markup is optional and the outside-course marker
	/// has no trailing space.
	/// </summary>
	public static string getCourseString(DOCMParam.RaceProgram raceProgram, bool coloredGround) {
		StringBuilder builder = GameStatic.getTempStrBuilder();
		builder.Append(raceProgram.mCourseName);
		builder.Append(" ");
		if(raceProgram.mGroundType == DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT) {
			if(coloredGround) {
				builder.Append(DOCMStringUtil.getGroundTypeStrColor(DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT));
			}
			builder.Append(DOCMStringUtil.getGroundTypeStr(DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT, 0));
		} else {
			if(coloredGround) {
				builder.Append(DOCMStringUtil.getGroundTypeStrColor(DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF));
			}
			builder.Append(DOCMStringUtil.getGroundTypeStr(DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF, (int)raceProgram.mCourseID));
		}
		if(coloredGround) {
			builder.Append(Color.white);
		}

		if(raceProgram.mInOutType == (uint)DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT) {
			builder.AppendFormat("{0}", DOCMStringUtil.getInOutTypeStr(DOCMParam.INOUT_TYPE.INOUT_TYPE_OUT));
		}

		builder.Append(" ");
		builder.Append(raceProgram.mDistance);
		builder.Append('m');
		if(raceProgram.mSexLimit) {
			builder.Append("[#FFB0EB]【牝限】");
		}
		return builder.ToString();
	}

	/// <summary>
	/// A race ID missing from the local race table leaves the course line empty.
	/// </summary>
	private void setClubMatchRaceInfo(_NetTask.CvCInfo cvcInfo) {
		DOCMParam.RaceProgram raceProgram;
		if(gameContext_.mRaceParam.TryGetRaceProgram((uint)cvcInfo.mRaceID, out raceProgram)) {
			textMatchRace_.Text = getCourseString(raceProgram, true);
		} else {
			textMatchRace_.Text = string.Empty;
		}
	}

	/// <summary>
	/// Splits whole seconds into hours, minutes and seconds, then shows hours and minutes when
	/// there is at least an hour, minutes and seconds when there is at least a minute, and seconds
	/// alone otherwise. Example: 3725 seconds gives 1 hour 2 minutes and 125 gives 2 minutes 5
	/// seconds; fractions are dropped by the floor.
	/// </summary>
	public static string getTimeString(TimeSpan timeSpan) {
		int second = Mathf.FloorToInt((float)timeSpan.TotalSeconds);

		int hour = second / 3600;
		second -= hour * 3600;

		int minute = second / 60;

		int sec = second - (minute * 60);

		StringBuilder builder = GameStatic.getTempStrBuilder();

		if(0 < hour) {
			builder.AppendFormat("{0}時間{1}分", hour, minute);
		} else
		if(0 < minute) {
			builder.AppendFormat("{0}分{1}秒", minute, sec);
		} else {
			builder.AppendFormat("{0}秒", sec);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Two-digit hour:minute range. Example: 9:05 and 21:30 give 09:05 and 21:30 joined by the
	/// separator.
	/// </summary>
	public static string getTimeShortPeriod(DateTime from, DateTime to) {
		StringBuilder builder = GameStatic.getTempStrBuilder();
		builder.AppendFormat("{0:D2}:{1:D2}～{2:D2}:{3:D2}", from.Hour, from.Minute, to.Hour, to.Minute);
		return builder.ToString();
	}

	/// <summary>
	/// End-of-day message filled with the two-digit month and day of the last entry window's end.
	/// </summary>
	public static string getTodayTerm(DateTime to) {
		StringBuilder builder = GameStatic.getTempStrBuilder();
		builder.AppendFormat("{0:D2}月{1:D2}日のクラブ対戦は終了しました\n明日の開催をお待ちください", to.Month, to.Day);
		return builder.ToString();
	}

	/// <summary>
	/// Racing notice filled with the two-digit times from entry close to the end of the 15-minute
	/// racing period.
	/// </summary>
	public static string getRaceTimePeriod(DateTime from, DateTime to) {
		StringBuilder builder = GameStatic.getTempStrBuilder();
		builder.AppendFormat("以下の時間はレース中、又は結果集計中です\n{0:D2}:{1:D2}～{2:D2}:{3:D2}\n終了までお待ちください", from.Hour, from.Minute, to.Hour, to.Minute);
		return builder.ToString();
	}

	/// <summary>
	/// Refreshes the match panel with the same walk as getNextCvC. Before entry opens it shows a
	/// countdown to the start with registration disabled; while entry is open, a countdown to close
	/// with registration enabled and the slot index in Data; in the 15 minutes after close, when a
	/// later used slot exists, a racing notice. Past every slot it shows the no-match text or the
	/// end-of-day message.
	/// </summary>
	private void updateClubMatch() {
		// Reset on each refresh; it ends as the last slot examined, which canManageClubMember then
		// reads.
		currentCvCInfo_ = null;
		buttonMatchRegist_.Data = -1;
		_NetTask.CvCInfo[] cvcInfo = gameContext_.mUserData.mCvCInfo;
		_NetTask.CvCInfo target = null;
		DateTime now = DOCMTimeUtil.getLocalNow();
		for(int i = 0; i < cvcInfo.Length; i++) {
			if(cvcInfo[i].mRaceID == 0) {
				continue;
			}
			DateTime entryBegin = DOCMTimeUtil.fromUTC(cvcInfo[i].mEntryStart);
			DateTime entryEnd = DOCMTimeUtil.fromUTC(cvcInfo[i].mEntryEnd);
			target = cvcInfo[i];
			currentCvCInfo_ = target;
			if(now < entryBegin) {
				textMatchStatus_.gameObject.SetActive(false);
				textMatchLabel0_.gameObject.SetActive(true);
				textMatchLabel1_.gameObject.SetActive(true);
				buttonMatchRegist_.gameObject.SetActive(true);
				TimeSpan span = (entryBegin - now);
				textMatchLabel1_.Text = "エントリー開始まであと";
				textMatchTime_.Text = getTimeString(span);
				textMatchTime_.Color = Color.yellow;
				textMatchTerm_.Text = getTimeShortPeriod(entryBegin, entryEnd);
				setClubMatchRaceInfo(cvcInfo[i]);
				ObjectUtil.enableButton2(false, buttonMatchRegist_);
				return;
			}
			if(now <= entryEnd) {
				textMatchStatus_.gameObject.SetActive(false);
				textMatchLabel0_.gameObject.SetActive(true);
				textMatchLabel1_.gameObject.SetActive(true);
				buttonMatchRegist_.gameObject.SetActive(true);
				TimeSpan span = (entryEnd - now);
				textMatchLabel1_.Text = "エントリー受付中！締切まであと";
				textMatchTime_.Text = getTimeString(span);
				textMatchTime_.Color = Color.red;
				textMatchTerm_.Text = getTimeShortPeriod(entryBegin, entryEnd);
				ObjectUtil.enableButton2(true, buttonMatchRegist_);
				setClubMatchRaceInfo(cvcInfo[i]);
				buttonMatchRegist_.Data = i;
				return;
			}
			int next = i+1;
			if(next < cvcInfo.Length && cvcInfo[next].mRaceID != 0) {
				DateTime raceEnd = entryEnd.AddMinutes(15);
				if(now < raceEnd) {
					textMatchStatus_.gameObject.SetActive(true);
					textMatchLabel0_.gameObject.SetActive(false);
					textMatchLabel1_.gameObject.SetActive(false);
					buttonMatchRegist_.gameObject.SetActive(false);
					textMatchStatus_.Text = getRaceTimePeriod(entryEnd, raceEnd);
					textMatchTime_.Text = string.Empty;
					textMatchTerm_.Text = string.Empty;
					textMatchRace_.Text = string.Empty;
					return;
				}
			}
		}
		textMatchStatus_.gameObject.SetActive(true);
		// A null target means no slot has a race; otherwise the last slot's entry end decides the
		// end-of-day message.
		if(null == target) {
			textMatchStatus_.Text = "現在、クラブ対戦は開催されていません";
		} else {
			DateTime entryEnd = DOCMTimeUtil.fromUTC(target.mEntryEnd);
			if(entryEnd <= now) {
				textMatchStatus_.Text = getTodayTerm(entryEnd);
			}
		}
		textMatchLabel0_.gameObject.SetActive(false);
		textMatchLabel1_.gameObject.SetActive(false);
		buttonMatchRegist_.gameObject.SetActive(false);
		textMatchTime_.Text = string.Empty;
		textMatchTerm_.Text = string.Empty;
		textMatchRace_.Text = string.Empty;
	}

	/// <summary>
	/// Returns the first used slot whose entry window holds now, start included and end excluded,
	/// or null.
	/// </summary>
	public static _NetTask.CvCInfo getCurrentCvCInfo(_NetTask.CvCInfo[] cvcInfo) {
		_NetTask.CvCInfo target = null;
		DateTime now = DOCMTimeUtil.getLocalNow();
		for(int i = 0; i < cvcInfo.Length; i++) {
			if(cvcInfo[i].mRaceID == 0) {
				continue;
			}
			DateTime entryBegin = DOCMTimeUtil.fromUTC(cvcInfo[i].mEntryStart);
			DateTime entryEnd = DOCMTimeUtil.fromUTC(cvcInfo[i].mEntryEnd);
			target = cvcInfo[i];
			if(entryBegin <= now && now < entryEnd) {
				return cvcInfo[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Another club's screen hides the match info and shows the banner. For the own club only
	/// leaders and members get the live panel, with the banner shown when a match is scheduled;
	/// other roles hide the panel and leave the banner as it was.
	/// </summary>
	private void setClubMatchInfo(bool leagueEnable) {
		if(clubInfo_ != gameContext_.mUserData.mClubInfo) {
			clubMatchInfo_.SetActive(false);
			clubMatchLeagueBanner_.SetActive(true);
			return;
		}
		switch(gameContext_.mUserData.mClubRoll) {
		case _NetTask.CLUB_ROLL.CLUB_ROLL_LEADER:
		case _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER:
			clubMatchInfo_.SetActive(true);
			updateClubMatch();
			break;
		default:
			clubMatchInfo_.SetActive(false);
			return;
		}
		clubMatchLeagueBanner_.SetActive(leagueEnable);
	}

	private void onClickMatchRanking(IUIObject obj) {
		openWebView(GameContext.createClubMatchRankingURL());
	}

	/// <summary>
	/// The own club inside a parent scene uses the parent's history state; otherwise the club info
	/// goes by message to a history prefab spawned in front, and this screen stays hidden until it
	/// finishes.
	/// </summary>
	private void onClickMatchHistory(IUIObject obj) {
		if(isOwnClub() && null != parent_) {
			parent_.setState(Scene_Club.State_MatchHistory, this.gameObject);
		} else {
			gameContext_.sendMessage(GameContext.MessageID.Param0, clubInfo_);
			GameObject container = Instantiate(matchHistoryPrefab_) as GameObject;
			ObjectUtil.setLocalPosZ(container, -11.8f);
			container.GetComponent<ClubMatchHistory>().set(null, new ObjectUtil.OnFinishDelegate(onFinishClubMatchHistory));
			this.gameObject.SetActive(false);
		}
	}

	private void onFinishClubMatchHistory() {
		this.gameObject.SetActive(true);
	}

	private void onClickMatchRaceProgram(IUIObject obj) {
		GameContext.openClubMatchRaceProgramWeb();
	}

	/// <summary>
	/// Data is -1 outside an open entry window. The slot is looked up again at click time, its race
	/// must be in the local table and an eligible horse must exist; the horse, club data and slot
	/// are then handed to the race-select scene and the parent scene is destroyed.
	/// </summary>
	private void onClickMatchRegist(IUIObject obj) {
		if(obj.Data is int) {
			int index = (int)obj.Data;
			if(index < 0) {
				return;
			}
			_NetTask.CvCInfo target = getCurrentCvCInfo(gameContext_.mUserData.mCvCInfo);
			if(null == target) {
				return;
			}
			DOCMParam.RaceProgram raceProgram;
			if(!gameContext_.mRaceParam.TryGetRaceProgram((uint)target.mRaceID, out raceProgram)) {
				return;
			}
			_NetTask.HorseData raceHorse = getRaceHorse(gameContext_, raceProgram.mSexLimit);
			if(null == raceHorse) {
				return;
			}
			gameContext_.mCurrHorseData = raceHorse;
			gameContext_.sendMessage(GameContext.MessageID.Param0, clubData_);
			gameContext_.sendMessage(GameContext.MessageID.Param1, target);
			Destroy(parent_.gameObject);
			gameContext_.ChangeScene(GameContext.Scene.MatchRaceSelect);
			gameContext_.setDummyCamera();
		}
	}

	/// <summary>
	/// The counters are compared in pairs in a fixed order, and the first count lower than the one
	/// before it names the next step. Example: training 5, feed 5, race 4, review 4 gives
	/// HorseRace; all four equal gives HorseTrain.
	/// </summary>
	public static int getHorseState(_NetTask.HorseData horse) {
		if(horse.mFeedCount < horse.mTrainingCount) {
			return HorseFeed;
		}
		if(horse.mRaceCount < horse.mFeedCount) {
			return HorseRace;
		}
		if(horse.mRaceReviewCount < horse.mRaceCount) {
			return HorseReview;
		}
		return HorseTrain;
	}

	/// <summary>
	/// A horse with unique ID 0 counts as an empty slot.
	/// </summary>
	public static bool checkMatchRaceHorse(_NetTask.HorseData horse) {
		if(null == horse || horse.mUniqueID == 0) {
			return false;
		}
		if(HorseRace != getHorseState(horse)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Rejects horses whose mSpRaceCount is 20 or more.
	/// </summary>
	public static bool checkMatchRaceHorseRightLimit(_NetTask.HorseData horse) {
		if(null == horse || horse.mUniqueID == 0) {
			return false;
		}
		if(20 <= horse.mSpRaceCount) {
			return false;
		}
		return true;
	}

	public static bool checkRaceHorseState(_NetTask.HorseData horse) {
		if(null == horse || horse.mUniqueID == 0) {
			return false;
		}
		if(HorseRace != getHorseState(horse)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the first horse in stored order that is ready to race and under the race-count
	/// limit, and, for a restricted race, whose mSexType is 2. When none qualifies it shows an
	/// error dialog and returns null.
	/// </summary>
	public static _NetTask.HorseData getRaceHorse(GameContext gameContext, bool sexLimit) {
		_NetTask.UserData userData = gameContext.mUserData;
		foreach(_NetTask.HorseData horse in userData.mHorseData) {
			if(!checkMatchRaceHorse(horse)) {
				continue;
			}
			if(!checkMatchRaceHorseRightLimit(horse)) {
				continue;
			}
			if(sexLimit && horse.mSexType != 2) {
				continue;
			}
			return horse;
		}
		gameContext.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorRaceHorse, CommonDialog.onClickDefault);
		return null;
	}
	
	private bool isTaskEmpty() {
		return null == task_ ? true : false;
	}

	/// <summary>
	/// Success points clubInfo_ at the player's club, flags the parent for reset, rebuilds the view
	/// and shows the request or join success dialog according to the new role. A null result always
	/// shows the member-cap error, whatever caused it.
	/// </summary>
	private void onResultJoinClub(_NetTask.ClubManagementRepPacket result) {
		if(null != result) {
			clubInfo_ = gameContext_.mUserData.mClubInfo;
			if(parent_) {
				parent_.setNeedReset();
			}
			initialize();
			if(gameContext_.mUserData.mClubRoll == _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER_REQ) {
				gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubJoinRequestSuccess, CommonDialog.onClickDefault);
			} else {
				gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubJoinSuccess, CommonDialog.onClickDefault);
			}
		} else {
			gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorMemberMax, CommonDialog.onClickDefault);
		}
	}

	/// <summary>
	/// Sends a join request and polls it each frame with input locked. On success user data is
	/// synced before the result handler runs. A move-prohibited reply shows its own dialog and
	/// skips the handler, so no second error appears; any other reply passes null.
	/// </summary>
	private IEnumerator procJoinClub() {
		UIManager.instance.LockInput();
		GameContext gameContext = GameContext.instance;
		_NetTask.UserData userData = gameContext.mUserData;
		_NetTask.ClubManagementReqPacket request = new _NetTask.ClubManagementReqPacket();
		request.mUserID = userData.mUserID;
		request.mClubID = clubInfo_.mClubID;
		request.mReqID = _NetTask.CLUB_MNG_REQ.CLUB_MNG_REQ_JOIN;
		task_ = new _NetTask.TaskBase(request);
		while(true) {
			task_.Proc();
			if(task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				_NetTask.ClubManagementRepPacket response = task_.GetResult() as _NetTask.ClubManagementRepPacket;
				if(response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
					_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(userData);
					helper.Update(request, response);
				} else if(response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_CLUB_MOVE_PROHIBITED) {
					gameContext.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorMoveProhibited, CommonDialog.onClickDefault, true, CommonDialog.DefaultZOffset);
					ObjectUtil.destroyTask(ref task_);
					break;
				} else {
					response = null;
				}
				ObjectUtil.destroyTask(ref task_);
				onResultJoinClub(response);
				break;
			}
			yield return null;
		}
		UIManager.instance.UnlockInput();
	}

	/// <summary>
	/// A null result shows nothing. With a parent, the screen moves to the unjoined state; without
	/// one, the success dialog's button closes this screen.
	/// </summary>
	private void onResultCancelClub(_NetTask.ClubManagementRepPacket result) {
		if(null != result) {
			IconCaches.instance.deleteClub(clubInfo_.mClubID);
			if(parent_) {
				clubInfo_ = gameContext_.mUserData.mClubInfo;
				parent_.setNeedReset();
				parent_.setState(Scene_Club.State_Unjoined, this.gameObject);
				gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubBackDownSuccess, CommonDialog.onClickDefault);
			} else {
				gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubBackDownSuccess, onClickResultCancelClub);
			}
		}
	}

	private void onClickResultCancelClub(GameObject dialog, int buttonNo) {
		if(0 <= buttonNo) {
			Destroy(dialog);
			onClickClose(null);
		}
	}

	/// <summary>
	/// Withdraws a pending request by sending leave with the player as target; on success user data
	/// is synced and clubInfo_ is pointed at the updated club info.
	/// </summary>
	private IEnumerator procCancelClub() {
		UIManager.instance.LockInput();
		GameContext gameContext = GameContext.instance;
		_NetTask.UserData userData = gameContext.mUserData;
		_NetTask.ClubManagementReqPacket request = new _NetTask.ClubManagementReqPacket();
		request.mUserID = userData.mUserID;
		request.mClubID = clubInfo_.mClubID;
		request.mReqID = _NetTask.CLUB_MNG_REQ.CLUB_MNG_LEAVE;
		request.mTgtUserID = userData.mUserID;
		task_ = new _NetTask.TaskBase(request);
		while(true) {
			task_.Proc();
			if(task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				_NetTask.ClubManagementRepPacket response = task_.GetResult() as _NetTask.ClubManagementRepPacket;
				if(response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
					_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(userData);
					helper.Update(request, response);
					clubInfo_ = userData.mClubInfo;
				} else if(response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_CLUB_MOVE_PROHIBITED) {
					response = null;
					gameContext.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorMoveProhibited, CommonDialog.onClickDefault, true, CommonDialog.DefaultZOffset);
				} else {
					response = null;
				}
				ObjectUtil.destroyTask(ref task_);
				onResultCancelClub(response);
				break;
			}
			yield return null;
		}
		UIManager.instance.UnlockInput();
	}

	private void onClickLeagueReward(IUIObject obj) {
		WebView.openWebView(GameContext.createClubHelpURL());
	}

	private void onClickMasterLeague(IUIObject obj) {
		openWebView(GameContext.createMasterLeagueURL());
	}

	/// <summary>
	/// Reloads the pending choices from the club and empties the profile field; setManage refills
	/// it once data arrives.
	/// </summary>
	private void clearManage() {
		manageClubPolicy_ = clubInfo_.mPlayAttr;
		manageClubRecruite_ = clubInfo_.mRecruitState;
		manageTextFieldClubProfile_.Text = string.Empty;
		setPolicy();
		setRecruite();
	}

	private void setManage(_NetTask.ClubData clubData) {
		manageTextFieldClubProfile_.Text = clubData.mClubComment;
		// 50 is the profile length limit passed to the counter label.
		ClubCreate.setLengthText(manageTextFieldClubProfile_, manageTextClubProfileLength_, 50);
	}
	
	private void setPolicy() {
		manageTextPolicy_.Text = GameStatic.ClubPolcyName[(int)manageClubPolicy_];
	}
	
	private void setRecruite() {
		manageTextRecruite_.Text = GameStatic.ClubRecruitName[(int)manageClubRecruite_];
	}

	/// <summary>
	/// Sends the icon selector ID by message, switches to the clipping scene and closes this screen
	/// through the normal close path.
	/// </summary>
	private void onClickClubIcon(IUIObject obj) {
		int select = (int)ClubFlagSelect.CLUB_ICON;
		gameContext_.sendMessage(GameContext.MessageID.Param0, select);
		gameContext_.ChangeScene(GameContext.Scene.ClipImage);
		onClickClose(null);
	}
	
	private void onClickManageOK(IUIObject obj) {
		if(!isTaskEmpty()) {
			onResultManageClub(null);
			return;
		}
		gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubManageConfirm, onClickManageConfirm);
	}

	private void onClickManageConfirm(GameObject dialog, int buttonNo) {
		if(0 <= buttonNo) {
			Destroy(dialog);
			if(buttonNo == 1) {
				string profile = manageTextFieldClubProfile_.Text;
				StartCoroutine(procManageClub(profile));
			}
		}
	}
	
	/// <summary>
	/// Steps the pending policy by one; ClubCreate.clampPolicy handles the ends of the range.
	/// </summary>
	private void onClickPolicyLeft(IUIObject obj) {
		manageClubPolicy_ = ClubCreate.clampPolicy((int)manageClubPolicy_-1);
		setPolicy();
	}
	
	private void onClickPolicyRight(IUIObject obj) {
		manageClubPolicy_ = ClubCreate.clampPolicy((int)manageClubPolicy_+1);
		setPolicy();
	}
	
	/// <summary>
	/// Steps the pending recruit state by one, with ClubCreate.clampRecruite handling the ends.
	/// </summary>
	private void onClickRecruiteLeft(IUIObject obj) {
		manageClubRecruite_ = ClubCreate.clampRecruite((int)manageClubRecruite_-1);
		setRecruite();
	}

	private void onClickRecruiteRight(IUIObject obj) {
		manageClubRecruite_ = ClubCreate.clampRecruite((int)manageClubRecruite_+1);
		setRecruite();
	}

	private void onChangedClubProfile(IUIObject obj) {
		ClubCreate.setLengthText(manageTextFieldClubProfile_, manageTextClubProfileLength_, 50);
	}

	/// <summary>
	/// Only success has a visible effect here: parent reset, rebuild and success dialog. Failures
	/// get their dialogs in procManageClub.
	/// </summary>
	private void onResultManageClub(_NetTask.ClubManagementRepPacket result) {
		if(null != result) {
			clubInfo_ = gameContext_.mUserData.mClubInfo;
			parent_.setNeedReset();
			initialize();
			gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubManageSuccess, CommonDialog.onClickDefault);
		}
	}

	/// <summary>
	/// Sends the edited profile, policy and recruit state with the unchanged club name. Bad-word
	/// and move-prohibited replies each show their own dialog before null is passed on.
	/// </summary>
	private IEnumerator procManageClub(string profile) {
		UIManager.instance.LockInput();
		GameContext gameContext = GameContext.instance;
		_NetTask.UserData userData = gameContext.mUserData;
		_NetTask.ClubManagementReqPacket request = new _NetTask.ClubManagementReqPacket();
		request.mUserID = userData.mUserID;
		request.mClubID = clubInfo_.mClubID;
		request.mReqID = _NetTask.CLUB_MNG_REQ.CLUB_MNG_STATUS;
		request.mClubName = clubInfo_.mClubName;
		request.mClubComment = profile;
		request.mPlayAttr = manageClubPolicy_;
		request.mRecruitState = manageClubRecruite_;
		task_ = new _NetTask.TaskBase(request);
		while(true) {
			task_.Proc();
			if(task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				_NetTask.ClubManagementRepPacket response = task_.GetResult() as _NetTask.ClubManagementRepPacket;
				if(response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
					_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(userData);
					helper.Update(request, response);
				} else if(response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_BADWORD) {
					response = null;
					gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ErrorProhibitChar, CommonDialog.onClickDefault);
				} else if(response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_NG_CLUB_MOVE_PROHIBITED) {
					response = null;
					gameContext_.mCommonDialogDB.createDialog(CommonDialog.ID.ClubErrorMoveProhibited, CommonDialog.onClickDefault);
				} else {
					response = null;
				}
				ObjectUtil.destroyTask(ref task_);
				onResultManageClub(response);
				break;
			}
			yield return null;
		}
		UIManager.instance.UnlockInput();
	}
	/// <summary>
	/// Downloads another club's icon without locking input. 304 is tested first because it also
	/// falls inside 200..399; any other 2xx or 3xx reply is decoded and shown, while 404 or a
	/// failed request leaves the icon alone.
	/// </summary>
	private IEnumerator procClubIconUpdate(uint clubID) {
		HTTP.Request request = IconCacheUpdater.createClubGetRequest(clubID);
		request.Send();
		do {
			yield return null;
		} while(!request.isDone);
		if(null != request.exception) {
			yield break;
		}
		int status = request.response.status;
		if(status == 304) {
			//未更新//
		} else
		if(200 <= status && status < 400) {
			byte[] data = request.response.Bytes;
			Texture2D icon = ObjectUtil.createIconTexture(data);
			if(icon) {
				ObjectUtil.setTextureToSprite(clubIcon_, icon);
				textureClubIcon_ = icon;
			}
		} else if(status == 404) {
			//icon未登録//
		}
	}

	/// <summary>
	/// Answers with null at once while another task is in flight.
	/// </summary>
	public void getClubData(uint clubID, Scene_Club.OnResultClugDataDelegate onResultDelegate) {
		if(!isTaskEmpty()) {
			onResultDelegate(null);
			return;
		}
		GameContext gameContext = GameContext.instance;
		_NetTask.UserData userData = gameContext.mUserData;
		_NetTask.FetchClubDataReqPacket request = new _NetTask.FetchClubDataReqPacket();
		request.mUserID = userData.mUserID;
		request.mClubID = clubID;
		StartCoroutine(procClubData(request, onResultDelegate));
	}

	/// <summary>
	/// On success syncs user data and sorts the members with Scene_Club.CmpClubMember, so row order
	/// follows that comparer; any failure passes null.
	/// </summary>
	private IEnumerator procClubData(_NetTask.FetchClubDataReqPacket request, Scene_Club.OnResultClugDataDelegate onResultDelegate) {
		UIManager.instance.LockInput();
		task_ = new _NetTask.TaskBase(request);
		while(true) {
			task_.Proc();
			if(task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				_NetTask.FetchClubDataRepPacket response = task_.GetResult() as _NetTask.FetchClubDataRepPacket;
				_NetTask.ClubData clubData = null;
				if(response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
					_NetTask.DataSyncHelper helper = new _NetTask.DataSyncHelper(gameContext_.mUserData);
					helper.Update(request, response);
					//ソート//
					clubData = response.mClubData;
					if(null != clubData) {
						Sort.introsort<_NetTask.ClubMember>(clubData.mMember, clubData.mMember.Length, Scene_Club.CmpClubMember);
					}
				}
				ObjectUtil.destroyTask(ref task_);
				onResultDelegate(clubData);
				break;
			}
			yield return null;
		}
		UIManager.instance.UnlockInput();
	}

	/// <summary>
	/// Does nothing on failure or when there is no league reward; otherwise shows the result prefab
	/// and saves the current round, so isLeagueInfoUpdated stays false for the rest of that round.
	/// </summary>
	private void onResultFetchLeagueReward(_NetTask.FetchLeagueRewardReceivedInfoRepPacket result) {
		if(null == result) {
			return;
		}
		if(result.mClubLeagueRewardReceivedInfo.mLeague == _NetTask.CLUB_LEAGUE.LEAGUE_NONE) {
			return;
		}
		GameObject container = Instantiate(clubLeagueResultPrefab_) as GameObject;
		container.transform.parent = transform;
		ObjectUtil.setLocalPosZ(container, -2.0f);
		container.GetComponent<ClubLeagueResult>().set(result);
		setLeagueInfoUpdate(gameContext_);
	}
	
	public delegate void OnResultFetchLeagueReward(_NetTask.FetchLeagueRewardReceivedInfoRepPacket result);
	
	/// <summary>
	/// Keeps its task in a local variable instead of task_, so it never blocks the other requests.
	/// Input is unlocked only if the UI manager still exists.
	/// </summary>
	private IEnumerator procFetchLeagueReward(OnResultFetchLeagueReward onResultFetchLeagueReward) {
		UIManager.instance.LockInput();
		GameContext gameContext = GameContext.instance;
		_NetTask.UserData userData = gameContext.mUserData;
		_NetTask.FetchLeagueRewardReceivedInfoReqPacket request = new _NetTask.FetchLeagueRewardReceivedInfoReqPacket();
		request.mUserID = userData.mUserID;
		_NetTask.TaskBase task = new _NetTask.TaskBase(request);
		while(true) {
			task.Proc();
			if(task.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				_NetTask.FetchLeagueRewardReceivedInfoRepPacket response = task.GetResult() as _NetTask.FetchLeagueRewardReceivedInfoRepPacket;
				if(null != response && response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
					// error not handling//
				} else {
					response = null;
				}
				ObjectUtil.destroyTask(ref task);
				onResultFetchLeagueReward(response);
				break;
			}
			yield return null;
		}
		if(UIManager.Exists()) {
			UIManager.instance.UnlockInput();
		}
	}

#region web
	public const string Name = "ClubMain";
	/// <summary>
	/// Android web view handle; null while no view is open.
	/// </summary>
	private AndroidJavaObject webView_;
	/// <summary>
	/// Set by setClubData; it changes how closing works and hides the master-league button.
	/// </summary>
	private bool callFromWeb_ = false;
	/// <summary>
	/// The last URL is stored on the parent so a view can be reopened on it; without a parent there
	/// is none.
	/// </summary>
	private string getLastURL() {
		return (null == parent_) ? null : parent_.lastUrl_;
	}
	/// <summary>
	/// The first call creates the native view, and if construction raises a Java exception it is
	/// logged and cleared and the view is dropped. A new view locks input, while an existing one
	/// reloads instead. The URL is remembered on the parent.
	/// </summary>
	public void openWebView(string url) {
		if(null == webView_) {
			AndroidJNI.ExceptionClear();
			webView_ = new AndroidJavaObject("com.dorbetor.docm.DOCMWebView");
			if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero) {
				AndroidJNI.ExceptionDescribe();
				AndroidJNI.ExceptionClear();
				if(null != webView_) {
					webView_.Dispose();
					webView_ = null;
				}
				return;
			}
			webView_.Call("open", new object[] { Name, url });
			UIManager.instance.LockInput();
		} else {
			webView_.Call("reload", new object[] { Name, url });
		}
		if(null != parent_) {
			parent_.lastUrl_ = url;
		}
	}
	
	/// <summary>
	/// Closes and disposes the view, then unlocks input until no lock remains, undoing every
	/// stacked LockInput and not only the one made when the view opened.
	/// </summary>
	private void releaseWebView() {
		if(null != webView_) {
			webView_.Call("close");
			webView_.Dispose();
			webView_ = null;
		}
		if(UIManager.Exists()) {
			while(UIManager.instance.blockInput) {
				UIManager.instance.UnlockInput();
			}
		}
	}
	
	/// <summary>
	/// Showing reopens the last URL when there is no view or the view reports that setVisible
	/// failed; hiding only hides. Input is locked while visible and unlocked when hidden.
	/// </summary>
	private void setVisibleWebView(bool visible) {
		if(visible) {
			if(null == webView_) {
				if(!string.IsNullOrEmpty(getLastURL())) {
					openWebView(getLastURL());
				}
			} else {
				if(!webView_.Call<bool>("setVisible", visible)) {
					if(!string.IsNullOrEmpty(getLastURL())) {
						openWebView(getLastURL());
					}
				}
			}
		} else {
			if(null != webView_) {
				webView_.Call<bool>("setVisible", visible);
			}
		}
		if(visible) {
			UIManager.instance.LockInput();
		} else {
			UIManager.instance.UnlockInput();
		}
	}
	
	/// <summary>
	/// Web-view close callback; it also unloads unused assets.
	/// </summary>
	public void onClose(string msg) {
		releaseWebView();
		GameContext.unloadAssets();
	}
	
	/// <summary>
	/// Web-view callback carrying a club ID as text. Empty text, text that does not parse, the
	/// player's own club ID or a missing parent is ignored. The view stays hidden while the data
	/// loads and comes back if the load fails.
	/// </summary>
	public void OnClickClubInfo(string msg) {
		if(string.IsNullOrEmpty(msg)) {
			return;
		}
		uint clubID = 0;
		if(!uint.TryParse(msg, out clubID)) {
			return;
		}
		if(!GameContext.Exists() || clubID == gameContext_.mUserData.mClubInfo.mClubID) {
			return;
		}
		if(null == parent_) {
			return;
		}
		setVisibleWebView(false);
		parent_.getClubData(clubID, onResultClubData);
	}

	/// <summary>
	/// On success the view is closed and the parent opens the other club.
	/// </summary>
	private void onResultClubData(_NetTask.ClubData clubData) {
		if(null == clubData) {
			setVisibleWebView(true);
			return;
		}
		onClose(string.Empty);
		parent_.setOther(clubData, this.gameObject);
	}

	//マスターリーグ
	public struct ClubMasterLeagueReplay
	{
		/// <summary>
		/// Replay race ID kept between OnClickMasterRace and the fetch result.
		/// </summary>
		public ulong masterReplayRaceDataID_;

		/// <summary>
		/// Accepts only a nonzero unsigned number; on failure the stored ID is left unchanged.
		/// </summary>
		public bool parse(string msg) {
			if(string.IsNullOrEmpty(msg)) {
				return false;
			}
			ulong raceDataID = 0;
			if(!ulong.TryParse(msg, out raceDataID)) {
				return false;
			}
			if(raceDataID == 0) {
				return false;
			}
			masterReplayRaceDataID_ = raceDataID;
			return true;
		}

		/// <summary>
		/// Fills the game context with the replay ID, init data, reward points and race program,
		/// then builds a matching packet for both clubs, each marked LEAGUE_06. mRewardClubPoint is
		/// copied into the existing context array from index 0, so it must fit there.
		/// </summary>
		public _NetTask.CvCMatchingRepPacket createRaceData(GameContext gameContext, _NetTask.FetchReplayDataRepPacket result, DOCMParam.RaceProgram raceProgram) {
			gameContext.mRaceReplayDataID = masterReplayRaceDataID_;
			gameContext.mRaceReplayTargetClubID = result.mClub0;

			gameContext.m_raceInitData = new _NetTask.FetchRaceInitDataRepPacket();
			gameContext.m_raceInitData.mRaceInitData = result.mRaceInitData;
			gameContext.m_raceInitData.mRaceUserData = result.mRaceUserData;

			gameContext.mCurrRaceInfomation = result.mRaceProgram;
			
			gameContext.m_netRaceInitData = new _NetTask.FetchNetRaceInitDataRepPacket();
			gameContext.m_netRaceInitData.mRaceDataID = masterReplayRaceDataID_;
			gameContext.m_netRaceInitData.mRaceInitData = result.mRaceInitData;
			gameContext.m_netRaceInitData.mRaceUserData = result.mRaceUserData;

			result.mRewardClubPoint.CopyTo(gameContext.mRaceReplayRewardClubPoint, 0);
			gameContext.mRaceReplayWinRewardClubPoint = result.mWinRewardClubPoint;
			gameContext.mRaceReplayWinClubID = result.mWinClubID;

			gameContext.mCurrRaceProgram = raceProgram;

			_NetTask.CvCMatchingRepPacket raceData = new _NetTask.CvCMatchingRepPacket();
			raceData.mMatchingClubID[0] = result.mClub0;
			raceData.mMatchingClubID[1] = result.mClub1;
			raceData.mClubInfo[0].mClubID = result.mClub0;
			raceData.mClubInfo[0].mClubName = result.mClubName0;
			raceData.mClubInfo[0].mLeagueInfo.mLeague = _NetTask.CLUB_LEAGUE.LEAGUE_06;
			raceData.mClubInfo[1].mClubID = result.mClub1;
			raceData.mClubInfo[1].mClubName = result.mClubName1;
			raceData.mClubInfo[1].mLeagueInfo.mLeague = _NetTask.CLUB_LEAGUE.LEAGUE_06;

			return raceData;
		}
	}

	public static _NetTask.TaskBase createFetchReplayDataReqPacket(uint userID, ulong raceDataID) {
		return new _NetTask.TaskBase(new _NetTask.FetchReplayDataReqPacket() {
			mUserID = userID,
			mReplayRaceID = raceDataID,
		});
	}

	/// <summary>
	/// Same busy rule as the other fetches; the task is created here and polled by
	/// procFetchReplayData.
	/// </summary>
	public void fetchReplayData(Scene_Club.OnResultFetchReplayData onResultDelegate, ulong raceDataID) {
		if(!isTaskEmpty()) {
			onResultDelegate(null);
			return;
		}
		task_ = createFetchReplayDataReqPacket(gameContext_.mUserData.mUserID, raceDataID);
		StartCoroutine(procFetchReplayData(onResultDelegate));
	}

	private IEnumerator procFetchReplayData(Scene_Club.OnResultFetchReplayData onResultDelegate) {
		UIManager.instance.LockInput();
		while(true) {
			task_.Proc();
			if(task_.GetStat() == _NetTask.TaskBase.TASK_STAT.STAT_DONE) {
				_NetTask.FetchReplayDataRepPacket response = (_NetTask.FetchReplayDataRepPacket)task_.GetResult();
				if(response.mServerResult.reply_code == _NetTask.SERVER_RESULT.SERVER_RESULT_OK) {
				} else {
					response = null;
				}
				ObjectUtil.destroyTask(ref task_);
				onResultDelegate(response);
				break;
			}
			yield return null;
		}
		UIManager.instance.UnlockInput();
	}

	/// <summary>
	/// Parsed replay state, kept so onResultFetchReplayData can build the race data from it.
	/// </summary>
	private ClubMasterLeagueReplay clubMasterLeagueReplay_;

	/// <summary>
	/// Web-view callback carrying a replay race ID; it is ignored if the ID does not parse or there
	/// is no parent, and the view hides during the fetch.
	/// </summary>
	public void OnClickMasterRace(string msg) {
		if(!clubMasterLeagueReplay_.parse(msg)) {
			return;
		}
		if(null == parent_) {
			return;
		}
		setVisibleWebView(false);
		fetchReplayData(new Scene_Club.OnResultFetchReplayData(onResultFetchReplayData), clubMasterLeagueReplay_.masterReplayRaceDataID_);
	}

	/// <summary>
	/// A failure or a race program unknown locally brings the view back; otherwise the replay
	/// packet goes by message and the race scene starts after the view is released.
	/// </summary>
	private void onResultFetchReplayData(_NetTask.FetchReplayDataRepPacket result) {
		if(null == result) {
			setVisibleWebView(true);
			return;
		}
		DOCMParam.RaceProgram gameParamRace;
		if(!gameContext_.mRaceParam.TryGetRaceProgram((uint)result.mRaceProgram.mRaceID, out gameParamRace)) {
			setVisibleWebView(true);
			return;
		}

		_NetTask.CvCMatchingRepPacket target = clubMasterLeagueReplay_.createRaceData(gameContext_, result, gameParamRace);
		
		gameContext_.sendMessage(GameContext.MessageID.Param1, target);
		releaseWebView();
		gameContext_.ChangeScene(GameContext.Scene.RaceMain);
	}

	/// <summary>
	/// Web-view callback carrying a user ID; the view is hidden first. A valid ID opens a
	/// friend-info dialog and hides this screen until it closes; text that does not parse shows an
	/// error dialog whose button brings the view back.
	/// </summary>
	private void OnClickUserInfo(string msg) {
		setVisibleWebView(false);
		uint uid = 0;
		if(uint.TryParse(msg, out uid)) {
			GameObject container = Instantiate(friendInfoDialogPrefab_) as GameObject;
			if(parent_) {
				container.transform.parent = parent_.transform;
			}
			container.transform.localPosition = Scene_InfoFriend.FriendInfoDialogPos;
			FriendInfoDialog dialog = container.GetComponent<FriendInfoDialog>();
			dialog.set(uid, null, null, onCloseFriendInfoDialog, null);
			this.gameObject.SetActive(false);
		} else {
			CommonDialog.createInstance(false, true, false, string.Empty, "ユーザデータの取得に失敗しました。", onClickWebErrorDialog, null, null, true, -22.0f, true);
		}
	}
	
	private void onCloseFriendInfoDialog() {
		this.gameObject.SetActive(true);
		setVisibleWebView(true);
	}
	
	private void onClickWebErrorDialog(GameObject dialog, int buttonNo) {
		if(0 <= buttonNo) {
			Destroy(dialog);
			setVisibleWebView(true);
		}
	}	
#endregion
}
