using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using _NetTask;

// The club: from the main menu's club button to the club scene, creating and finding a club; a club's
// members, join requests, leader change and BBS, with the club data that the server's replies hold.
[Collection("Engine")]
public class ClubTests
{
	// The server's answers for an owner in club 5 ("myclub") of two members (the owner and "rider", user 77)
	// with one join request ("newbie", user 88) and one message on its board; each request that reaches the server is kept in the list.
	static List<PacketBase> InClub(GameRun run, CLUB_ROLL roll, uint numMembers = 2)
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

	// The first request of that type that reached the server.
	static T Sent<T>(List<PacketBase> requests) where T : PacketBase
	{
		T sent = null;
		GameRun.RunUntil(() => {
			lock (requests) {
				sent = (T)requests.Find(r => r is T);
			}
			return sent != null;
		}, 5);
		return sent;
	}

	// The club's main screen of a club member, its club data answered.
	static ClubMain ToClubMain(GameRun run)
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
	static CommonDialog Dialog(CommonDialog.ID id)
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
			Assert.Null(Sent<ClubManagementReqPacket>(requests));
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

	// The BBS of the main menu, opened on the club's board once its messages are fetched; a post waits for
	// the board's frame count as the view's own send does.
	static ClubBBSView OpenBbs(GameRun run, List<PacketBase> requests)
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
			ClubBBSView bbs = OpenBbs(run, requests);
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
			ClubBBSView bbs = OpenBbs(run, requests);
			GameRun.Tap(bbs.buttonSend_);
			Assert.Null(Sent<BbsPostReqPacket>(requests));

			bbs.clubEdit_.Text = "bad";
			GameRun.Tap(bbs.buttonSend_);
			Dialog(CommonDialog.ID.ErrorProhibitChar);
			Assert.Equal(string.Empty, bbs.clubEdit_.Text);
		}
	}
}
