using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Network matches over the Photon stand-in (one local player, rooms made on this machine), entered as the
// match race select enters them: its race program and the race (or room code) as messages, then the scene.
// The server stand-in schedules no race: a test's replies give the races, the matching and the race data.
// And the club's match history with its replays.
[Collection("Engine")]
public class MatchTests
{
	static void ToMatch(GameRun run, GameContext.Scene scene, object param1, _NetTask.FetchNetRaceParamRepPacket program = null, bool boot = true)
	{
		if (boot) {
			run.ToMainMenu();
		}
		// a fresh start: no Photon connection left by an earlier run
		PhotonNetwork.Disconnect();
		Assert.True(GameRun.RunUntil(() => PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated));
		// the owner's horse, fed and ready to race (the server stand-in gives a new owner none)
		GameContext context = GameContext.instance;
		context.mCurrHorseData = new _NetTask.HorseData();
		context.mCurrHorseData.mUniqueID = 1;
		context.mCurrHorseData.mFeedCount = 1;
		context.mUserData.mHorseData = new _NetTask.HorseData[] { context.mCurrHorseData };
		RaceProgram(3, "Match Cup");
		context.sendMessage(GameContext.MessageID.Param0, program != null ? program : new _NetTask.FetchNetRaceParamRepPacket());
		context.sendMessage(GameContext.MessageID.Param1, param1);
		context.ChangeScene(scene);
		Assert.True(GameRun.RunUntil(() => GameRun.Loaded(scene)), scene.ToString());
	}

	// A race of the program (ID 3) that ends within the hour.
	internal static _NetTask.RaceInformation Race(_NetTask.RaceInformation race)
	{
		race.mRaceID = 3;
		race.mDateFrom = DOCMTimeUtil.UTCToSecNow();
		race.mDateTwrd = DOCMTimeUtil.UTCToSecNow() + 3600;
		return race;
	}

	// The server's race data for the room's race: the owner runs in it.
	static bool RaceData(_NetTask.PacketBase req, _NetTask.PacketBase rep)
	{
		_NetTask.FetchNetRaceInitDataRepPacket init = rep as _NetTask.FetchNetRaceInitDataRepPacket;
		if (init != null) {
			init.mRaceDataID = 99;
			init.mRaceUserData[0].mUserID = ((_NetTask.FetchNetRaceInitDataReqPacket)req).mPlayerUserID;
		}
		return true;
	}

	static bool MatchingError()
	{
		string text = GameContext.instance.mCommonDialogDB.getText(CommonDialog.ID.ClubErrorMatching);
		return GameRun.RunUntil(() => {
			foreach (CommonDialog d in Object.FindObjectsOfType(typeof(CommonDialog))) {
				if (d.text_.Text == text) {
					return true;
				}
			}
			return false;
		});
	}

	[Fact]
	public void OpenMatchFindsNoRoomAndOpensOneForTheRace()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.RaceInformation race = new _NetTask.RaceInformation();
			race.mDateTwrd = DOCMTimeUtil.UTCToSecNow() + 3600;
			ToMatch(run, GameContext.Scene.OpenMatch, race);
			Assert.True(GameRun.RunUntil(() => PhotonNetwork.inRoom), "in a room");
			Assert.True(PhotonNetwork.isMasterClient);
		}
	}

	[Fact]
	public void OpenMatchWithoutARaceEndsInTheMatchingError()
	{
		using (GameRun run = new GameRun()) {
			PhotonNetwork.player.customProperties.Clear();
			ToMatch(run, GameContext.Scene.OpenMatch, null);
			Assert.True(MatchingError());
			Assert.False(PhotonNetwork.inRoom);
			// the scene's start went on past the missing race: the owner's player properties are set
			Assert.True(PhotonNetwork.player.customProperties.ContainsKey(DOCMNetClient.KeyUserNickName));
		}
	}

	[Fact]
	public void PrivateMatchOpensTheOwnersRoomByItsCode()
	{
		using (GameRun run = new GameRun()) {
			ToMatch(run, GameContext.Scene.PrivateMatch, null);
			Assert.True(GameRun.RunUntil(() => PhotonNetwork.inRoom), "in a room");
			Scene_PrivateMatch match = GameRun.Find<Scene_PrivateMatch>();
			Assert.False(string.IsNullOrEmpty(match.textCode_.Text));
			// the server stand-in schedules no private race: matching ends in the error dialog
			Assert.True(MatchingError());
		}
	}

	[Fact]
	public void ClubMatchWithoutARaceEndsInTheMatchingError()
	{
		using (GameRun run = new GameRun()) {
			ToMatch(run, GameContext.Scene.CvCMatch, null);
			Assert.True(MatchingError());
			Assert.False(PhotonNetwork.inRoom);
		}
	}

	[Fact]
	public void OpenMatchStartsTheRaceThatTheServerSetUp()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = RaceData;
			_NetTask.RaceInformation race = Race(new _NetTask.RaceInformation());
			ToMatch(run, GameContext.Scene.OpenMatch, race);
			Assert.True(GameRun.RunUntil(() => PhotonNetwork.inRoom), "in a room");
			GameRun.Tap(GameRun.Find<Scene_OpenMatch>().buttonStart_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.RaceMain)), "the race");
			GameContext context = GameContext.instance;
			Assert.True(context.m_is_p2p);
			Assert.Equal(99ul, context.m_netRaceInitData.mRaceDataID);
			Assert.Equal(0, context.m_my_entryID);
			Assert.Same(race, context.mCurrRaceInfomation);
		}
	}

	// The race program of that ID, as the game's race program table holds it: a G2 race, 1600m on turf.
	internal static void RaceProgram(uint id, string name)
	{
		MemoryStream table = new MemoryStream();
		BinaryWriter w = new BinaryWriter(table);
		w.Write(id);
		w.Write(name);
		w.Write(name);
		w.Write((uint)DOCMParam.GRADE.RACE_GRADE_G2);
		w.Write(false);
		w.Write(0u);
		w.Write(false);
		w.Write(1u);
		w.Write(1u);
		w.Write("Tokyo");
		w.Write(0u);
		w.Write(1600u);
		for (int i = 0; i < 2 + 3 * 3; i++) {
			w.Write(0u);
		}
		GameContext.instance.mRaceParam.RaceProgramInit(table.ToArray());
	}

	[Fact]
	public void ClubMatchHistoryShowsAResultAndReplaysItsRace()
	{
		using (GameRun run = new GameRun()) {
			ClubTests.InClub(run, _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER);
			System.Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> club = run.Server.Answer;
			run.Server.Answer = (req, rep) => {
				_NetTask.FetchCvcResultRepPacket history = rep as _NetTask.FetchCvcResultRepPacket;
				if (history != null) {
					// one club match: "myclub" (5), 4 runners, beat "rivals" (6), 3 runners
					_NetTask.CvCResult result = history.mCvCResult[0];
					result.mCvcInfo.mCvCCount = 1;
					result.mCvcInfo.mRaceID = 3;
					result.mClubInfo[0].mClubID = 5;
					result.mClubInfo[0].mClubName = "myclub";
					result.mClubInfo[1].mClubID = 6;
					result.mClubInfo[1].mClubName = "rivals";
					result.mPoints[0] = 30;
					result.mPoints[1] = 10;
					result.mUserNum[0] = 4;
					result.mUserNum[1] = 3;
					result.mRaceDataID = 42;
				}
				_NetTask.FetchReplayDataRepPacket replay = rep as _NetTask.FetchReplayDataRepPacket;
				if (replay != null) {
					replay.mRaceProgram.mRaceID = 3;
				}
				return club(req, rep);
			};
			ClubMain main = ClubTests.ToClubMain(run);
			RaceProgram(3, "Club Cup");
			GameRun.Tap(main.buttonMatchHistory_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CvCHistoryEntry>() != null && GameRun.Find<ClubMatchHistory>().scroll_.Count == 1), "the history");
			Engine.Step(1f / 30f);
			CvCHistoryEntry entry = GameRun.Find<CvCHistoryEntry>();
			Assert.Equal("vs rivals", entry.textOppositeName_.Text);
			Assert.Equal("4人", entry.textOwnNum_.Text);
			Assert.True(entry.win_.activeSelf);
			Assert.False(entry.lose_.activeSelf);
			Assert.Equal(6u, entry.getClubID());

			GameRun.Tap(entry.buttonReplay_);
			ClubTests.Dialog(CommonDialog.ID.ClubReplayConfirm).OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.RaceMain)), "the replay");
			Assert.Equal(42ul, GameContext.instance.mRaceReplayDataID);
			Assert.Equal(5u, GameContext.instance.mRaceReplayTargetClubID);
		}
	}

	[Fact]
	public void PrivateMatchOwnerStartsTheRaceOfTheProgram()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = RaceData;
			_NetTask.FetchNetRaceParamRepPacket program = new _NetTask.FetchNetRaceParamRepPacket();
			Race(program.mPrivateRace[0]);
			ToMatch(run, GameContext.Scene.PrivateMatch, null, program);
			Scene_PrivateMatch match = GameRun.Find<Scene_PrivateMatch>();
			// the room's owner may start the race
			Assert.True(GameRun.RunUntil(() => PhotonNetwork.inRoom && match.buttonRace_.gameObject.activeSelf), "the owner's start");
			GameRun.Tap(match.buttonRace_);
			ClubTests.Dialog(CommonDialog.ID.ClubPrivateMatch).OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.RaceMain)), "the race");
			Assert.Equal(99ul, GameContext.instance.m_netRaceInitData.mRaceDataID);
			Assert.Equal(3, GameContext.instance.mCurrRaceInfomation.mRaceID);
		}
	}

	// A club member's club match of race 3 at that time, its entry open now; the server answers the entry and
	// the matching (the rival club, one runner in all) and gives the race data.
	static void ToClubMatch(GameRun run, ulong start)
	{
		ClubTests.InClub(run, _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER);
		System.Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> club = run.Server.Answer;
		run.Server.Answer = (req, rep) => {
			_NetTask.GetUserDataRepPacket login = rep as _NetTask.GetUserDataRepPacket;
			if (login != null) {
				login.mUserData.mCvCInfo[0].mRaceID = 3;
				login.mUserData.mCvCInfo[0].mCvCCount = 1;
				login.mUserData.mCvCInfo[0].mEntryStart = DOCMTimeUtil.UTCToSecNow() - 600;
				login.mUserData.mCvCInfo[0].mEntryEnd = start + 600;
			}
			_NetTask.CvCMatchingRepPacket matching = rep as _NetTask.CvCMatchingRepPacket;
			if (matching != null) {
				matching.mUserNum = 1;
				matching.mMatchingClubID[0] = 5;
				matching.mMatchingClubID[1] = 6;
			}
			RaceData(req, rep);
			return club(req, rep);
		};
		_NetTask.FetchNetRaceParamRepPacket program = new _NetTask.FetchNetRaceParamRepPacket();
		Race(program.mCvCRace[0]).mDateTwrd = start;
		program.mCvCRace[0].mCategory = (ushort)_NetTask.RaceCategory.RACE_CATEGORY_P2P_LEAGUE;
		run.ToMainMenu();
		ToMatch(run, GameContext.Scene.CvCMatch, ClubMain.getCurrentCvCInfo(GameContext.instance.mUserData.mCvCInfo), program, false);
	}

	// The club's room until the race's entry closes, the entry, the matching, the match room, the race.
	[Fact]
	public void ClubMatchEntersAndMatchesIntoTheRace()
	{
		using (GameRun run = new GameRun()) {
			ToClubMatch(run, DOCMTimeUtil.UTCToSecNow() + 3);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.RaceMain), 30), "the race");
			Assert.Equal(99ul, GameContext.instance.m_netRaceInitData.mRaceDataID);
		}
	}

	// A club match's result that the server refuses (neither OK nor busy): after the goal the race data is invalid,
	// its dialog shows and the race goes no further.
	[Fact]
	public void ClubMatchResultRefusedShowsTheInvalidDataDialog()
	{
		using (GameRun run = new GameRun()) {
			ToClubMatch(run, DOCMTimeUtil.UTCToSecNow() + 3);
			// no special gifts; the owner past the first tutorial
			DOCMParam.mSetting = new _NetTask.SpecialGiftSetting[0];
			int done = (int)_NetTask.ACHIEVEMENT_ID.TUTORIAL_00_2;
			GameContext.instance.mUserData.mPlayData.mAchievementFlag[done / 32] |= 1 << (done % 32);
			System.Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> match = run.Server.Answer;
			run.Server.Answer = (req, rep) => {
				bool answer = match(req, rep);
				_NetTask.FetchNetRaceInitDataRepPacket init = rep as _NetTask.FetchNetRaceInitDataRepPacket;
				if (init != null) {
					init.mRaceInitData = RaceTests.RaceInitData(3, init.mRaceInitData.Length);
				}
				if (rep is _NetTask.CvcRaceDataRepPacket) {
					((_NetTask.CvcRaceDataRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				return answer;
			};
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.RaceMain), 30), "before the race");
			Assert.True(GameRun.RunUntil(() => GameRun.Find<RaceModeCtrl>() != null, 90), "the race");
			RaceModeCtrl race = GameRun.Find<RaceModeCtrl>();
			Assert.True(RaceTests.TouchUntil(() => race.getRSState() >= RaceModeCtrl.RACE_STATE.RS_RACE_MAIN), "start");
			Assert.True(GameRun.RunUntil(() => race.getRSState() == RaceModeCtrl.RACE_STATE.RS_DIALOG_DISPLAY, 120), "dialog");
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "dialog shown");
			Assert.Contains("RaceDataIsInvalid", GameRun.Find<CommonDialog>().text_.Text);
		}
	}

	// A club match is entered in its last ten minutes only.
	[Fact]
	public void ClubMatchMoreThanTenMinutesAheadEndsInTheMatchingError()
	{
		using (GameRun run = new GameRun()) {
			ToClubMatch(run, DOCMTimeUtil.UTCToSecNow() + 11 * 60);
			Assert.True(MatchingError());
			Assert.False(PhotonNetwork.inRoom);
		}
	}

	// In a match room the BBS opens on its chat: a line sent goes to the room's players (the owner alone here)
	// and comes back as a chat entry under the sender's name.
	[Fact]
	public void MatchChatSendsALineToTheRoom()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				if (rep is _NetTask.GetUserDataRepPacket) {
					((_NetTask.GetUserDataRepPacket)rep).mUserData.mUserName = "owner";
				}
				return true;
			};
			ToMatch(run, GameContext.Scene.OpenMatch, Race(new _NetTask.RaceInformation()));
			Assert.True(GameRun.RunUntil(() => PhotonNetwork.inRoom), "in a room");
			ClubBBSView bbs = GameRun.Find<ClubBBSView>();
			Assert.True(bbs.tabs_[2].gameObject.activeSelf);
			bbs.chatEdit_.Text = "good luck";
			GameRun.Tap(bbs.buttonSend_);
			Assert.True(GameRun.RunUntil(() => bbs.chatScroll_.Count == 1), "the chat line");
			ClubChatEntry entry = bbs.chatScroll_.GetItem(0).gameObject.GetComponent<ClubChatEntry>();
			Assert.Equal("owner", entry.name_.Text);
			Assert.Equal("good luck", entry.text_.Text);
			Assert.Equal(string.Empty, bbs.chatEdit_.Text);
		}
	}

	// The ghost match lists the server's ghost matches; the one pressed fetches its race as a ghost match, into the race.
	[Fact]
	public void GhostMatchStartsThePressedRace()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.FetchRaceInitDataReqPacket fetched = null;
			run.Server.Answer = (req, rep) => {
				_NetTask.FetchGhostMatchInfoRepPacket ghosts = rep as _NetTask.FetchGhostMatchInfoRepPacket;
				if (ghosts != null) {
					_NetTask.MatchInfo match = new _NetTask.MatchInfo();
					match.mRaceInfo.mRaceID = 101;
					match.mRaceDataID = 72;
					ghosts.mMatchInfoLen = 1;
					ghosts.mMatchInfo = new _NetTask.MatchInfo[] { match };
				}
				if (req is _NetTask.FetchRaceInitDataReqPacket) {
					fetched = (_NetTask.FetchRaceInitDataReqPacket)req;
				}
				return true;
			};
			run.ToMainMenu();
			GameContext context = GameContext.instance;
			context.mCurrHorseData = new _NetTask.HorseData();
			context.mCurrHorseData.mUniqueID = 1;
			context.ChangeScene(GameContext.Scene.Match);
			Assert.True(GameRun.RunUntil(() => GUI.sButtons.Count == 1 && GUI.sButtons[0].Key is Scene_Match), "the ghost matches");
			GUI.sPressed = GUI.sButtons[0];
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.RaceMain)), "the race");
			Assert.Equal(_NetTask.RaceCategory.RACE_CATEGORY_GHOST_MATCH, fetched.mCategory);
			Assert.Equal(72ul, fetched.mRaceDataID);
			Assert.True(context.mIsGhostMatch);
		}
	}
}
