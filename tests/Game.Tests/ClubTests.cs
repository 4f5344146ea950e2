using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using _NetTask;

// The club: from the main menu's club button to the club scene, creating and finding a club; a club's
// members, join requests, leader change, BBS and league, and the match race select, with the club data and
// the races that the server's replies hold.
[Collection("Engine")]
public class ClubTests
{
	// The server's answers for an owner in club 5 ("myclub") of two members (the owner and "rider", user 77)
	// with one join request ("newbie", user 88) and one message on its board; each request that reaches the
	// server is kept in the list.
	internal static List<PacketBase> InClub(GameRun run, CLUB_ROLL roll, uint numMembers = 2)
	{
		List<PacketBase> requests = new List<PacketBase>();
		run.Server.Answer = (req, rep) => {
			lock (requests) {
				requests.Add(req);
			}
			ClubInfo info = null;
			if (rep is GetUserDataRepPacket) {
				info = ((GetUserDataRepPacket)rep).mUserData.mClubInfo;
				((GetUserDataRepPacket)rep).mUserData.mClubRoll = roll;
			}
			if (rep is FetchClubDataRepPacket) {
				FetchClubDataRepPacket data = (FetchClubDataRepPacket)rep;
				info = data.mClubData.mClubInfo;
				data.mRoll = roll;
				Member(data.mClubData.mMember[0], ((FetchClubDataReqPacket)req).mUserID, "owner", roll);
				Member(data.mClubData.mMember[1], 77, "rider", CLUB_ROLL.CLUB_ROLL_MEMBER);
			}
			if (rep is ClubManagementRepPacket) {
				info = ((ClubManagementRepPacket)rep).mClubInfo;
				bool devolved = ((ClubManagementReqPacket)req).mReqID == CLUB_MNG_REQ.CLUB_MNG_DEVOLVE;
				((ClubManagementRepPacket)rep).mClubRoll = devolved ? CLUB_ROLL.CLUB_ROLL_MEMBER : roll;
			}
			if (rep is FetchJoinReqUsersRepPacket) {
				Member(((FetchJoinReqUsersRepPacket)rep).mJoinReqUser[0], 88, "newbie", CLUB_ROLL.CLUB_ROLL_MEMBER_REQ);
			}
			if (rep is BbsFetchRepPacket && ((BbsFetchReqPacket)req).mDate == 0) {
				// the club's board holds one message
				BbsFetchRepPacket bbs = (BbsFetchRepPacket)rep;
				bbs.mMsgLen = 1;
				bbs.mMsg[0] = new BBSMessage();
				bbs.mMsg[0].mDate = 1000;
				bbs.mMsg[0].mUserID = 77;
				bbs.mMsg[0].mUserName = "rider";
				bbs.mMsg[0].mComment = "hi all";
			}
			if (info != null) {
				info.mClubID = 5;
				info.mClubName = "myclub";
				info.mUserNum = numMembers;
				info.mReqUserNum = 1;
			}
			return true;
		};
		return requests;
	}

	static void Member(ClubMember member, uint id, string name, CLUB_ROLL roll)
	{
		member.mUserID = id;
		member.mUserName = name;
		member.mRoll = roll;
	}

	// The first request of that type that reached the server (waiting for it that long).
	static T Sent<T>(List<PacketBase> requests, double seconds = 5) where T : PacketBase
	{
		T sent = null;
		GameRun.RunUntil(() => {
			lock (requests) {
				sent = (T)requests.Find(r => r is T);
			}
			return sent != null;
		}, seconds);
		return sent;
	}

	// The club's main screen of a club member, its club data answered.
	internal static ClubMain ToClubMain(GameRun run)
	{
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_CommonMenu>() != null));
		GameRun.Tap(GameRun.Find<Scene_CommonMenu>().buttonClub_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubMain>() != null && GameRun.Find<Scene_Club>().getClubData() != null), "club main");
		Engine.Step(1f / 30f);
		return GameRun.Find<ClubMain>();
	}

	static Scene_Club ToClub(GameRun run)
	{
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_CommonMenu>() != null));
		GameRun.Tap(GameRun.Find<Scene_CommonMenu>().buttonClub_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubUnjoined>() != null), "unjoined screen");
		Engine.Step(1f / 30f);
		return GameRun.Find<Scene_Club>();
	}

	// The game's dialog of that id (its text as the dialog table gives it).
	internal static CommonDialog Dialog(CommonDialog.ID id)
	{
		CommonDialog shown = null;
		GameRun.RunUntil(() => {
			foreach (CommonDialog d in Object.FindObjectsOfType(typeof(CommonDialog))) {
				if (d.text_.Text == GameContext.instance.mCommonDialogDB.getText(id)) {
					shown = d;
				}
			}
			return shown != null;
		});

		Assert.NotNull(shown);
		return shown;
	}

	static FindClub ToFindClub(GameRun run)
	{
		ToClub(run);
		GameRun.Tap(GameRun.Find<ClubUnjoined>().buttonFind_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<FindClub>() != null));
		// its first search (the recommended clubs) answered
		GameRun.RunUntil(() => false, 0.5);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Club>().isTaskEmpty()));
		return GameRun.Find<FindClub>();
	}

	[Fact]
	public void ClubButtonOpensTheClubSceneForAnOwnerWithoutClub()
	{
		using (GameRun run = new GameRun()) {
			Scene_Club club = ToClub(run);
			Assert.True(GameRun.Loaded(GameContext.Scene.Club));
			Assert.Null(club.getClubData());
		}
	}

	[Fact]
	public void ClubWithoutNameIsRefused()
	{
		using (GameRun run = new GameRun()) {
			ToClub(run);
			GameRun.Tap(GameRun.Find<ClubUnjoined>().buttonCreate_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubCreate>() != null));
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<ClubCreate>().buttonOK_);
			Dialog(CommonDialog.ID.ClubErrorNoClubName);
		}
	}

	[Fact]
	public void CreatedClubOpensTheClubsMainScreen()
	{
		using (GameRun run = new GameRun()) {
			ToClub(run);
			GameRun.Tap(GameRun.Find<ClubUnjoined>().buttonCreate_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubCreate>() != null));
			Engine.Step(1f / 30f);
			ClubCreate create = GameRun.Find<ClubCreate>();
			create.textFieldClubName_.Text = "myclub";
			GameRun.Tap(create.buttonOK_);
			// the dialog prefab's right button calls OnClickButton1
			Dialog(CommonDialog.ID.ClubCreateConfirm).OnClickButton1();
			Dialog(CommonDialog.ID.ClubCreateSuccess).OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubMain>() != null), "the club's main screen");
		}
	}

	[Fact]
	public void FindClubWithoutFilterIsRefused()
	{
		using (GameRun run = new GameRun()) {
			GameRun.Tap(ToFindClub(run).buttonFind_);
			Dialog(CommonDialog.ID.ClubErrorFindFilter);
		}
	}

	[Fact]
	public void FindClubByNameShowsTheServersAnswer()
	{
		using (GameRun run = new GameRun()) {
			FindClub find = ToFindClub(run);
			find.textFieldName_.Text = "myclub";
			GameRun.Tap(find.buttonFind_);
			Assert.False(find.message_.gameObject.activeSelf);
			// the server stand-in knows no club: the game says none was found
			Assert.True(GameRun.RunUntil(() => find.message_.gameObject.activeSelf && GameRun.Find<Scene_Club>().isTaskEmpty()));
		}
	}

	[Fact]
	public void ClubMainShowsTheMembersOfTheClubData()
	{
		using (GameRun run = new GameRun()) {
			InClub(run, CLUB_ROLL.CLUB_ROLL_LEADER);
			ClubMain main = ToClubMain(run);
			Assert.Equal("myclub", main.clubName_.Text);
			Assert.Equal("2/8", main.numMembers_.Text);
			Assert.Equal("owner", main.members_[0].name_.Text);
			Assert.Equal("rider", main.members_[1].name_.Text);
			Assert.False(main.members_[2].name_.gameObject.activeSelf);
			// the leader's tools
			Assert.True(main.buttonRequestList_.gameObject.activeSelf);
			Assert.True(main.buttonChangeLeader_.gameObject.activeSelf);
		}
	}

	[Fact]
	public void LeaderAcceptsAJoinRequest()
	{
		using (GameRun run = new GameRun()) {
			List<PacketBase> requests = InClub(run, CLUB_ROLL.CLUB_ROLL_LEADER);
			GameRun.Tap(ToClubMain(run).buttonRequestList_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubRequestMember>() != null), "the request list");
			Engine.Step(1f / 30f);
			ClubRequestMember member = GameRun.Find<ClubRequestMember>();
			Assert.Equal("newbie", member.textName_.Text);
			GameRun.Tap(member.buttonAccept_);
			Dialog(CommonDialog.ID.ClubAcceptConfirm).OnClickButton1();
			Dialog(CommonDialog.ID.ClubAcceptSuccess);
			ClubManagementReqPacket sent = Sent<ClubManagementReqPacket>(requests);
			Assert.Equal(CLUB_MNG_REQ.CLUB_MNG_JOIN_CONFIRMED, sent.mReqID);
			Assert.Equal(88u, sent.mTgtUserID);
			Assert.Equal(5u, sent.mClubID);
		}
	}

	[Fact]
	public void AFullClubAcceptsNoMore()
	{
		using (GameRun run = new GameRun()) {
			List<PacketBase> requests = InClub(run, CLUB_ROLL.CLUB_ROLL_LEADER, 8);
			GameRun.Tap(ToClubMain(run).buttonRequestList_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubRequestMember>() != null), "the request list");
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<ClubRequestMember>().buttonAccept_);
			Dialog(CommonDialog.ID.ClubErrorMemberMax);
			Assert.Null(Sent<ClubManagementReqPacket>(requests, 1));
		}
	}

	[Fact]
	public void LeaderHandsTheLeadToAMember()
	{
		using (GameRun run = new GameRun()) {
			List<PacketBase> requests = InClub(run, CLUB_ROLL.CLUB_ROLL_LEADER);
			GameRun.Tap(ToClubMain(run).buttonChangeLeader_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubChangeLeader>() != null), "the member choice");
			Engine.Step(1f / 30f);
			ClubChangeLeader change = GameRun.Find<ClubChangeLeader>();
			Assert.Equal("rider", change.members_[1].name_.Text);
			GameRun.Tap(change.members_[1].object_.GetComponent<UIButton>());
			Dialog(CommonDialog.ID.ClubChangeLeaderConfirm).OnClickButton1();
			Dialog(CommonDialog.ID.ClubChangeLeaderSuccess);
			ClubManagementReqPacket sent = Sent<ClubManagementReqPacket>(requests);
			Assert.Equal(CLUB_MNG_REQ.CLUB_MNG_DEVOLVE, sent.mReqID);
			Assert.Equal(77u, sent.mTgtUserID);
			// the reply's roll is the owner's now
			Assert.Equal(CLUB_ROLL.CLUB_ROLL_MEMBER, GameContext.instance.mUserData.mClubRoll);
		}
	}

	[Fact]
	public void ARefusedLeaderChangeShowsTheError()
	{
		using (GameRun run = new GameRun()) {
			InClub(run, CLUB_ROLL.CLUB_ROLL_LEADER);
			System.Func<PacketBase, PacketBase, bool> club = run.Server.Answer;
			run.Server.Answer = (req, rep) => {
				if (rep is ClubManagementRepPacket) {
					((ClubManagementRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				return club(req, rep);
			};
			GameRun.Tap(ToClubMain(run).buttonChangeLeader_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubChangeLeader>() != null), "the member choice");
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<ClubChangeLeader>().members_[1].object_.GetComponent<UIButton>());
			Dialog(CommonDialog.ID.ClubChangeLeaderConfirm).OnClickButton1();
			Dialog(CommonDialog.ID.ClubErrorChangeLeader);
			Assert.Equal(CLUB_ROLL.CLUB_ROLL_LEADER, GameContext.instance.mUserData.mClubRoll);
		}
	}

	[Fact]
	public void LeadersLeaveButtonExpelsAMember()
	{
		using (GameRun run = new GameRun()) {
			List<PacketBase> requests = InClub(run, CLUB_ROLL.CLUB_ROLL_LEADER);
			GameRun.Tap(ToClubMain(run).buttonLeave_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubChangeLeader>() != null), "the member choice");
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<ClubChangeLeader>().members_[1].object_.GetComponent<UIButton>());
			Dialog(CommonDialog.ID.ClubManageConfirm).OnClickButton1();
			Dialog(CommonDialog.ID.ClubManageSuccess);
			ClubManagementReqPacket sent = Sent<ClubManagementReqPacket>(requests);
			Assert.Equal(CLUB_MNG_REQ.CLUB_MNG_EXPEL, sent.mReqID);
			Assert.Equal(77u, sent.mTgtUserID);
		}
	}

	// The BBS of the main menu, opened on the club's board once its messages are fetched; a post waits for
	// the board's frame count as the view's own send does.
	static ClubBBSView OpenBbs(GameRun run)
	{
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubBBSView>() != null));
		ClubBBSView bbs = GameRun.Find<ClubBBSView>();
		Assert.True(GameRun.RunUntil(() => bbs.clubScroll_.Count == 1), "the board's message");
		GameRun.Tap(bbs.buttonKnob_);
		for (int i = 0; i < 100; i++) {
			Engine.Step(1f / 30f);
		}
		return bbs;
	}

	[Fact]
	public void ClubBbsShowsTheBoardAndPostsToIt()
	{
		using (GameRun run = new GameRun()) {
			List<PacketBase> requests = InClub(run, CLUB_ROLL.CLUB_ROLL_MEMBER);
			ClubBBSView bbs = OpenBbs(run);
			Assert.Equal(ClubBBSView.PositionOpen, bbs.transform.localPosition);
			Assert.Equal(5u, Sent<BbsFetchReqPacket>(requests).mBbsID);
			ClubChatEntry entry = bbs.clubScroll_.GetItem(0).gameObject.GetComponent<ClubChatEntry>();
			Assert.Equal("rider", entry.name_.Text);
			Assert.Equal("hi all", entry.text_.Text);

			bbs.clubEdit_.Text = "hello";
			GameRun.Tap(bbs.buttonSend_);
			BbsPostReqPacket post = Sent<BbsPostReqPacket>(requests);
			Assert.NotNull(post);
			Assert.Equal(5u, post.mBbsID);
			Assert.Equal("hello", post.mPost.mComment);
			Assert.True(GameRun.RunUntil(() => bbs.clubEdit_.Text == string.Empty));
		}
	}

	[Fact]
	public void BbsPostsNoEmptyTextAndSaysSoOfABadWord()
	{
		using (GameRun run = new GameRun()) {
			List<PacketBase> requests = InClub(run, CLUB_ROLL.CLUB_ROLL_MEMBER);
			System.Func<PacketBase, PacketBase, bool> club = run.Server.Answer;
			run.Server.Answer = (req, rep) => {
				if (rep is BbsPostRepPacket) {
					((BbsPostRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_BADWORD;
				}
				return club(req, rep);
			};
			ClubBBSView bbs = OpenBbs(run);
			GameRun.Tap(bbs.buttonSend_);
			Assert.Null(Sent<BbsPostReqPacket>(requests, 1));

			bbs.clubEdit_.Text = "bad";
			GameRun.Tap(bbs.buttonSend_);
			Dialog(CommonDialog.ID.ErrorProhibitChar);
			Assert.Equal(string.Empty, bbs.clubEdit_.Text);
		}
	}

	// The club's league of the server's replies: league 3, rank 5 of 20, a club match ahead, and last
	// round's result (league 2, now promoted) not yet seen.
	static void InLeague(GameRun run)
	{
		System.Func<PacketBase, PacketBase, bool> club = run.Server.Answer;
		run.Server.Answer = (req, rep) => {
			bool answered = club(req, rep);
			LeagueInfo league = null;
			if (rep is GetUserDataRepPacket) {
				UserData user = ((GetUserDataRepPacket)rep).mUserData;
				league = user.mClubInfo.mLeagueInfo;
				user.mCvCInfo[0].mRaceID = 3;
				user.mCvCInfo[0].mEntryStart = DOCMTimeUtil.UTCToSecNow() + 1800;
				user.mCvCInfo[0].mEntryEnd = DOCMTimeUtil.UTCToSecNow() + 3600;
			}
			if (rep is FetchClubDataRepPacket) {
				league = ((FetchClubDataRepPacket)rep).mClubData.mClubInfo.mLeagueInfo;
			}
			if (league != null) {
				league.mLeague = CLUB_LEAGUE.LEAGUE_03;
				league.mRank = 5;
				league.mAllNum = 20;
				league.mPrevLeague = CLUB_LEAGUE.LEAGUE_02;
				league.mCurrRound = 4;
			}
			if (rep is FetchLeagueRewardReceivedInfoRepPacket) {
				ClubLeagueRewardReceivedInfo result = ((FetchLeagueRewardReceivedInfoRepPacket)rep).mClubLeagueRewardReceivedInfo;
				result.mLeague = CLUB_LEAGUE.LEAGUE_02;
				result.mLeagueNew = CLUB_LEAGUE.LEAGUE_03;
				result.mLeagueRank = 1;
				result.mLeagueAllNum = 20;
			}
			return answered;
		};
	}

	[Fact]
	public void ClubMainShowsTheLeagueAndLastRoundsResult()
	{
		using (GameRun run = new GameRun()) {
			InClub(run, CLUB_ROLL.CLUB_ROLL_MEMBER);
			InLeague(run);
			ClubMain main = ToClubMain(run);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubLeagueResult>() != null), "last round's result");
			Engine.Step(1f / 30f);
			ClubLeagueResult result = GameRun.Find<ClubLeagueResult>();
			Assert.Equal("リーグ内順位：1位", result.textRank_.Text);
			Assert.EndsWith("リーグに昇格", result.textResult_.Text);
			GameRun.Tap(result.buttonOK_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubLeagueResult>() == null), "the result closed");
			// seen once: the round is kept
			Assert.Equal(4, GameStatic.getPrefInt(GameStatic.PrefKey.ClubLeagueUpdate, 0));
			Assert.False(ClubMain.isLeagueInfoUpdated(GameContext.instance));
			// this round: league 3 of 20 clubs, promoted up to 6th, kept to 13th, demoted from 14th
			LeagueInformation info = main.panels_[0].GetComponent<LeagueInformation>();
			Assert.Equal("1～6", info.rankRange_[2].Text);
			Assert.Equal("7～13", info.rankRange_[1].Text);
			Assert.Equal("14～20", info.rankRange_[0].Text);
			Assert.Equal("5位", main.leagueRank_.Text);
		}
	}

	// The match race select (the club's race select) of an owner with a horse ready to race: the program that
	// it fetches holds an open and a private match of this hour (or only the open one), race 3 of the race
	// program table.
	static Scene_ClubRaceSelect ToRaceSelect(GameRun run, bool privateMatch = true)
	{
		run.Server.Answer = (req, rep) => {
			FetchNetRaceParamRepPacket program = rep as FetchNetRaceParamRepPacket;
			if (program != null) {
				MatchTests.Race(program.mGrowRace[0]);
				if (privateMatch) {
					MatchTests.Race(program.mPrivateRace[0]);
				} else {
					program.mPrivateRace[0].mRaceID = 0;
				}
			}
			return true;
		};
		run.ToMainMenu();
		GameContext context = GameContext.instance;
		context.mCurrHorseData = new HorseData();
		context.mCurrHorseData.mUniqueID = 1;
		context.mCurrHorseData.mFeedCount = 1;
		context.mUserData.mHorseData = new HorseData[] { context.mCurrHorseData };
		MatchTests.RaceProgram(3, "Match Cup");
		context.ChangeScene(GameContext.Scene.MatchRaceSelect);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_ClubRaceSelect>() != null), "the race select");
		Scene_ClubRaceSelect select = GameRun.Find<Scene_ClubRaceSelect>();
		Assert.True(GameRun.RunUntil(() => select.matches_[privateMatch ? 2 : 1].textRaceName_.Text != string.Empty), "the program");
		return select;
	}

	[Fact]
	public void MatchRaceSelectShowsTheServersProgram()
	{
		using (GameRun run = new GameRun()) {
			Scene_ClubRaceSelect select = ToRaceSelect(run);
			foreach (int match in new int[] { 1, 2 }) {
				Assert.EndsWith("Match Cup", select.matches_[match].textRaceName_.Text);
				Assert.StartsWith("Tokyo", select.matches_[match].textRace_.Text);
				Assert.StartsWith("あと", select.matches_[match].textTime_.Text);
				Assert.True(select.matches_[match].isEntryButtonEnabled);
			}
			// no club match this hour
			Assert.Equal(string.Empty, select.matches_[0].textRaceName_.Text);
			Assert.False(select.matches_[0].isEntryButtonEnabled);
		}
	}

	// With no private match in the program, the program is not fetched again and again: the open match's
	// entry stays open.
	[Fact]
	public void MatchRaceSelectWithoutAPrivateMatchKeepsItsEntryOpen()
	{
		using (GameRun run = new GameRun()) {
			Scene_ClubRaceSelect select = ToRaceSelect(run, false);
			int fetches = 0;
			System.Func<PacketBase, PacketBase, bool> program = run.Server.Answer;
			run.Server.Answer = (req, rep) => {
				if (rep is FetchNetRaceParamRepPacket) {
					System.Threading.Interlocked.Increment(ref fetches);
				}
				return program(req, rep);
			};
			Assert.True(GameRun.RunUntil(() => select.matches_[1].buttonEntry_.controlIsEnabled), "the open match's entry");
			Assert.False(GameRun.RunUntil(() => !select.matches_[1].buttonEntry_.controlIsEnabled, 3), "entry closed");
			Assert.Equal(0, fetches);
		}
	}

	// The open match takes a horse only under all of its rules: one rule met, the next one not, refuses it.
	[Fact]
	public void OpenMatchRefusesAHorseThatMissesOneOfItsRules()
	{
		using (GameRun run = new GameRun()) {
			Scene_ClubRaceSelect select = ToRaceSelect(run);
			RaceInformation race = (RaceInformation)select.matches_[1].buttonEntry_.Data;
			race.mRaceRegID[0] = (uint)RaceRegulation.RACE_REG_LEG_TYPE_EQUAL;	// met: the horse's leg type 0
			race.mRaceRegID[1] = (uint)RaceRegulation.RACE_REG_SEX_TYPE;
			race.mRegVal[1] = 1;	// missed: the horse's sex type is 0
			GameRun.Tap(select.matches_[1].buttonEntry_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "the refusal");
			Assert.False(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.OpenMatch), 3), "entered");
		}
	}

	// The private match's invite shows the owner's room code of the day; its OK goes to the private match.
	[Fact]
	public void PrivateInviteShowsTheRoomCodeAndOpensThePrivateMatch()
	{
		using (GameRun run = new GameRun()) {
			Scene_ClubRaceSelect select = ToRaceSelect(run);
			GameRun.Tap(select.matches_[2].buttonInvite_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubPrivateInvite>() != null), "the invite");
			Engine.Step(1f / 30f);
			ClubPrivateInvite invite = GameRun.Find<ClubPrivateInvite>();
			GameContext context = GameContext.instance;
			Assert.Equal(DOCMNetClient.makeRoomCode(context.mUserData.mUserID, context.GetLastDayCount()), invite.textCode_.Text);
			Assert.Contains(invite.textCode_.Text, invite.getInviteBody());
			GameRun.Tap(invite.buttonOK_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.PrivateMatch)), "the private match");
		}
	}

	// The match race select's first visit shows the club's help, six pages; the last one's OK keeps it from showing again.
	[Fact]
	public void ClubHelpShowsItsSixPagesOnTheFirstVisit()
	{
		using (GameRun run = new GameRun()) {
			ToRaceSelect(run);
			for (int page = 0; page < ClubHelp.NumSeq; page++) {
				Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text == "help" + page), "page " + page);
				GameRun.Tap(GameRun.Find<CommonDialog>().button1_);
			}
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubHelp>() == null));
			Assert.True(GameStatic.getPrefBool(GameStatic.PrefKey.ClubHelpShown));
		}
	}

	// The global board's thread list: another thread snapped and its OK show that thread.
	[Fact]
	public void BbsThreadListChoosesAnotherThread()
	{
		using (GameRun run = new GameRun()) {
			InClub(run, CLUB_ROLL.CLUB_ROLL_MEMBER);
			ClubBBSView bbs = OpenBbs(run);
			GameRun.Tap(bbs.tabs_[1]);
			GameRun.Tap(bbs.buttonThreadList_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubBBSThread>() != null && GameRun.Find<ClubBBSThread>().scroll_.Count == ClubBBSView.ThreadTitle.Length), "the thread list");
			ClubBBSThread list = GameRun.Find<ClubBBSThread>();
			list.scroll_.ScrollToItem(2, 0f);
			GameRun.Tap(list.buttonOK_);
			Assert.Equal(ClubBBSView.ThreadTitle[2], bbs.textThreadTitle_.Text);
		}
	}

	// The club match ranking's web page locks the club's screen until the page closes (here at once: it can't be shown).
	[Fact]
	public void ClosedRankingPageFreesTheClubScreen()
	{
		using (GameRun run = new GameRun()) {
			InClub(run, CLUB_ROLL.CLUB_ROLL_LEADER);
			ClubMain main = ToClubMain(run);
			GameRun.Tap(main.buttonMatchRanking_);
			Assert.True(UIManager.instance.blockInput);
			Assert.True(GameRun.RunUntil(() => !UIManager.instance.blockInput));
		}
	}
}
