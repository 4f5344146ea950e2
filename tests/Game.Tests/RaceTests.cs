using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The race: race select reached from the main menu as the map's race facilities reach it, its programs
// from the server and entering a race; before the race, the race, review and replay.
[Collection("Engine")]
public class RaceTests
{
	const ushort RaceID = 101;

	// An owner past the first tutorial with the horse that the common menu's horse select picked, and the race
	// programs' table (a data file that the device holds) with one allowance race.
	static _NetTask.HorseData ReadyHorse()
	{
		return ReadyHorse(false);
	}

	// fillies: the race is for fillies and mares only
	static _NetTask.HorseData ReadyHorse(bool fillies)
	{
		GameContext context = GameContext.instance;
		int done = (int)_NetTask.ACHIEVEMENT_ID.TUTORIAL_00_2;
		context.mUserData.mPlayData.mAchievementFlag[done / 32] |= 1 << (done % 32);
		context.mCurrHorseData = new _NetTask.HorseData();
		context.mCurrHorseData.mUniqueID = 77;
		context.mCurrHorseData.mName = "Umao";
		context.mCurrHorseData.mRaceGrade = 6;
		context.mRaceParam.RaceProgramInit(ProgramRow(RaceID, "新馬戦", "新馬", DOCMParam.GRADE.RACE_GRADE_ALLOWANCE, fillies, 1, 1600));
		return context.mCurrHorseData;
	}

	// A row of the race programs' table (the device's data file RaceProgramData, as DOCMParam.RaceProgramTbl reads
	// it): a Japanese race on turf at Tokyo, its rating, round and levels 0; track and course both the one given.
	internal static byte[] ProgramRow(uint id, string name, string shortName, DOCMParam.GRADE grade, bool fillies, uint track, uint distance)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);
		bw.Write(id);
		bw.Write(name);
		bw.Write(shortName);
		bw.Write((uint)grade);
		bw.Write(true);
		bw.Write(0u);
		bw.Write(fillies);
		bw.Write(track);
		bw.Write(track);
		bw.Write("東京");
		bw.Write((uint)DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF);
		bw.Write(distance);
		for (int i = 0; i < 2 + 3 * 3; i++) {
			bw.Write(0u);
		}
		return ms.ToArray();
	}

	// The server's program list: the allowance race, for no AP.
	static bool Programs(_NetTask.PacketBase req, _NetTask.PacketBase rep)
	{
		return Programs(req, rep, 0);
	}

	static bool Programs(_NetTask.PacketBase req, _NetTask.PacketBase rep, uint ap)
	{
		_NetTask.FetchRaceProgramsRepPacket programs = rep as _NetTask.FetchRaceProgramsRepPacket;
		if (programs != null) {
			_NetTask.RaceInformation race = new _NetTask.RaceInformation();
			race.mCategory = (ushort)_NetTask.RaceCategory.RACE_CATEGORY_ALLOWANCE;
			race.mRaceID = RaceID;
			race.mRaceName = "メイクデビュー東京";
			race.mNeedObject.mObjectType = (ushort)_NetTask.OBJECT_TYPE.OBJ_TYPE_AP;
			race.mNeedObject.mNum = ap;
			programs.mRacePrograms = new _NetTask.RaceInformation[] { race };
			programs.mRaceProgramsLen = 1;
		}
		return true;
	}

	// The server's programs, and the race that it drew for them (its init data for the race engine).
	static bool RaceData(_NetTask.PacketBase req, _NetTask.PacketBase rep)
	{
		_NetTask.FetchRaceInitDataRepPacket init = rep as _NetTask.FetchRaceInitDataRepPacket;
		if (init != null) {
			init.mRaceInitData = RaceInitData(RaceID, init.mRaceInitData.Length);
		}
		return Programs(req, rep);
	}

	// The race engine's init data for a 1600 m race of the program given, as long as the reply's field.
	internal static byte[] RaceInitData(ushort programID, int length)
	{
		DOCMINIT_CS_RESULT race = new DOCMINIT_CS_RESULT();
		race.distance = 1600;
		race.programID = programID;
		for (int i = 0; i < race.entries.Length; i++) {
			race.entries[i].gateNum = (byte)i;	// a gate each
		}
		byte[] data = race.ToArray();
		Array.Resize(ref data, length);
		return data;
	}

	// The requests that reached the server, as the test's Answer saw them.
	static List<_NetTask.PacketBase> Record(GameRun run, Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> answer)
	{
		List<_NetTask.PacketBase> requests = new List<_NetTask.PacketBase>();
		run.Server.Answer = (req, rep) => { lock (requests) { requests.Add(req); } return answer(req, rep); };
		return requests;
	}

	static T Sent<T>(List<_NetTask.PacketBase> requests) where T : _NetTask.PacketBase
	{
		lock (requests) {
			return (T)requests.Find(r => r is T);
		}
	}

	// From the main menu (its special gifts fetched) to race select, where the allowance race's ticket is pressed.
	static void SelectRace(GameRun run)
	{
		ToRaceSelect(run);
		GameRun.Tap(GameRun.Find<ticket>().m_select_bt);
	}

	// From the main menu (its special gifts fetched) to race select with the ready horse, its tickets listed.
	static Scene_RaceSelect ToRaceSelect(GameRun run)
	{
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => DOCMParam.mSetting != null), "special gifts");
		ReadyHorse();
		GameContext.instance.ChangeScene(GameContext.Scene.RaceSelect);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<ticket>() != null), "ticket");
		return GameRun.Find<Scene_RaceSelect>();
	}

	static void EnterRace(GameRun run)
	{
		SelectRace(run);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_RaceBefore>() != null), "before the race");
	}

	// The tutorial room (race select in its tutorial mode, from the menu panel or the map's training center): its
	// first tab lists the TRY tickets of the achievement table's tutorial rows (the shipped table's TUTORIAL_03_1),
	// and a ticket starts its tutorial race from its race data and the program 1000 + its id / 2.
	[Fact]
	public void TheTutorialRoomListsItsTicketsAndATicketStartsItsRace()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			int done = (int)_NetTask.ACHIEVEMENT_ID.TUTORIAL_00_2;
			GameContext.instance.mUserData.mPlayData.mAchievementFlag[done / 32] |= 1 << (done % 32);
			GameContext.instance.ChangeScene(GameContext.Scene.TutorialRoom);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<tutorialTicketItem>() != null), "ticket");
			tutorialTicketItem item = GameRun.Find<tutorialTicketItem>();
			Assert.Equal("スタミナとムチ", item.transform.Find("Text_menu").GetComponent<SpriteText>().Text);
			Assert.Equal("トライ", item.transform.Find("select_btn/control_text").GetComponent<SpriteText>().Text);
			GameRun.Tap(item.m_select_bt);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.RaceMain)), "before the race");
			Assert.Equal(3, GameContext.instance.m_curr_tutorial_id);
			Assert.Equal(1003u, GameContext.instance.mCurrRaceProgram.mRaceID);
			Assert.NotNull(GameObject.Find("TUTORIAL_03_1(Clone)").GetComponent<Tutorial_03>());
		}
	}

	// An owner who has not had the first tutorial: the tutorial room starts its first ticket's tutorial by itself.
	[Fact]
	public void TheTutorialRoomStartsTheAutoTutorialForANewOwner()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameContext.instance.ChangeScene(GameContext.Scene.TutorialRoom);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.RaceMain)), "before the race");
			Assert.NotNull(GameObject.Find("TUTORIAL_03_1(Clone)"));
		}
	}

	// Race select lists the server's programs as tickets; a ticket's button fetches the race's init data
	// for the horse and goes on to the race.
	[Fact]
	public void RaceSelectListsTheProgramsAndEntersTheRace()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => DOCMParam.mSetting != null), "special gifts");
			ReadyHorse();
			List<_NetTask.PacketBase> requests = new List<_NetTask.PacketBase>();
			run.Server.Answer = (req, rep) => { lock (requests) { requests.Add(req); } return Programs(req, rep); };
			GameContext.instance.ChangeScene(GameContext.Scene.RaceSelect);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ticket>() != null), "ticket");
			ticket tick = GameRun.Find<ticket>();
			Assert.Contains("メイクデビュー東京", tick.textRaceName_.Text);
			GameRun.Tap(tick.m_select_bt);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.RaceMain)), "race");
			_NetTask.FetchRaceInitDataReqPacket init;
			lock (requests) {
				init = (_NetTask.FetchRaceInitDataReqPacket)requests.Find(r => r is _NetTask.FetchRaceInitDataReqPacket);
			}
			Assert.Equal(RaceID, init.mRaceID);
			Assert.Equal(77ul, init.mHorseID);
		}
	}

	// A category of race select's menu (the event races): its item's button snaps the menu to it and its panel lists
	// its banner (RaceBanar, the category's detail) and its race, whose ticket asks for the race in that category.
	[Fact]
	public void AMenuCategoryListsItsBannerAndRaces()
	{
		using (GameRun run = new GameRun()) {
			List<_NetTask.PacketBase> requests = Record(run, (req, rep) => {
				Programs(req, rep);
				_NetTask.FetchRaceProgramsRepPacket programs = rep as _NetTask.FetchRaceProgramsRepPacket;
				if (programs != null) {
					_NetTask.RaceInformation race = new _NetTask.RaceInformation();
					race.mCategory = (ushort)_NetTask.RaceCategory.RACE_CATEGORY_HIGH_ROLLER;
					race.mRaceID = RaceID;
					race.mNeedObject.mObjectType = (ushort)_NetTask.OBJECT_TYPE.OBJ_TYPE_AP;
					programs.mRacePrograms = new _NetTask.RaceInformation[] { programs.mRacePrograms[0], race };
					programs.mRaceProgramsLen = 2;
				}
				return true;
			});
			Scene_RaceSelect select = ToRaceSelect(run);
			const int events = 10;	// the top, five grades, the maiden and allowance races, friend and special races before it
			GameRun.Tap(select.menuScroll_.GetItem(events).gameObject.GetComponentInChildren<UIButton>());
			UIScrollList panel = select.panels_[events].GetComponent<UIScrollList>();
			Assert.True(GameRun.RunUntil(() => panel.Count == 2), "the event races' panel");
			Assert.Equal(events, select.menuScroll_.SnappedItem.Index);
			Assert.Equal(_NetTask.RaceCategory.RACE_CATEGORY_HIGH_ROLLER, panel.GetItem(0).gameObject.GetComponent<RaceBanar>().category_);
			GameRun.Tap(panel.GetItem(1).gameObject.GetComponent<ticket>().m_select_bt);
			Assert.True(GameRun.RunUntil(() => Sent<_NetTask.FetchRaceInitDataReqPacket>(requests) != null), "the race's data");
			Assert.Equal(_NetTask.RaceCategory.RACE_CATEGORY_HIGH_ROLLER, Sent<_NetTask.FetchRaceInitDataReqPacket>(requests).mCategory);
		}
	}

	// Race select's close button, once the programs are listed, goes back to the main menu.
	[Fact]
	public void TheCloseButtonGoesBackToTheMainMenu()
	{
		using (GameRun run = new GameRun()) {
			Record(run, Programs);
			GameRun.Tap(ToRaceSelect(run).closeButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Main)), "main menu");
			Assert.Equal(GameContext.Scene.Main, GameContext.instance.mCurrentScene);
			Assert.False(GameRun.Loaded(GameContext.Scene.RaceSelect));
		}
	}

	// A program list that the server refused (a reply code other than OK) shows the server's warning and lists no
	// race; the close button still goes back to the main menu.
	[Fact]
	public void ARefusedProgramListShowsTheWarningAndTheCloseButtonGoesBack()
	{
		using (GameRun run = new GameRun()) {
			Record(run, (req, rep) => {
				if (rep is _NetTask.FetchRaceProgramsRepPacket) {
					((_NetTask.FetchRaceProgramsRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_UNKNOWN;
				}
				return true;
			});
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => DOCMParam.mSetting != null), "special gifts");
			ReadyHorse();
			StringWriter log = new StringWriter();
			TextWriter err = UnityEngine.Debug.sErr;
			UnityEngine.Debug.sErr = log;
			try {
				GameContext.instance.ChangeScene(GameContext.Scene.RaceSelect);
				Assert.True(GameRun.RunUntil(() => GameRun.Find<WarningDisp>() != null && GameRun.Find<WarningDisp>().mText == "不明なエラーです。"), "warning");
				GameRun.RunUntil(() => false, 0.5);
			} finally {
				UnityEngine.Debug.sErr = err;
			}
			Assert.DoesNotContain("Exception", log.ToString());
			Assert.Null(GameRun.Find<ticket>());
			GameRun.Tap(GameRun.Find<Scene_RaceSelect>().closeButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Main) && !GameRun.Loaded(GameContext.Scene.RaceSelect)), "main menu");
		}
	}

	// A race that costs more AP than the owner holds (AP and extra AP) shows the AP error and is not entered.
	[Fact]
	public void ARaceCostingMoreAPThanHeldIsRefused()
	{
		using (GameRun run = new GameRun()) {
			List<_NetTask.PacketBase> requests = Record(run, (req, rep) => Programs(req, rep, 5));
			run.ToMainMenu();
			GameContext.instance.mUserData.mGamePoint.mAP = 3;
			GameContext.instance.mUserData.mGamePoint.mExAP = 1;
			Assert.True(GameRun.RunUntil(() => DOCMParam.mSetting != null), "special gifts");
			ReadyHorse();
			GameContext.instance.ChangeScene(GameContext.Scene.RaceSelect);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ticket>() != null), "ticket");
			GameRun.Tap(GameRun.Find<ticket>().m_select_bt);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "AP error");
			GameRun.RunUntil(() => false, 0.5);
			Assert.Null(Sent<_NetTask.FetchRaceInitDataReqPacket>(requests));
			Assert.Null(GameRun.Find<Scene_RaceBefore>());
		}
	}

	// A race for fillies and mares only is locked for a colt: its ticket's button takes no tap and no race
	// data is asked for.
	[Fact]
	public void AFilliesRaceIsLockedForAColt()
	{
		using (GameRun run = new GameRun()) {
			List<_NetTask.PacketBase> requests = Record(run, Programs);
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => DOCMParam.mSetting != null), "special gifts");
			ReadyHorse(true).mSexType = (byte)DOCMParam.SEX_TYPE.SEX_TYPE_MALE;
			GameContext.instance.ChangeScene(GameContext.Scene.RaceSelect);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ticket>() != null), "ticket");
			ticket tick = GameRun.Find<ticket>();
			Assert.False(tick.m_select_bt.controlIsEnabled);
			Assert.True(tick.lockMask_.activeSelf);
			Assert.Equal(GameStatic.instance.getTable(GameStatic.TableID.raceSelect).get("race_lock_female_only"), tick.lockReasonText_);
			Assert.False(tick.m_select_bt.Tap());
			GameRun.RunUntil(() => false, 0.5);
			Assert.Null(Sent<_NetTask.FetchRaceInitDataReqPacket>(requests));
		}
	}

	// An error reply to the race's init data is the network layer's retry: its system dialog asks, the retry
	// sends the request again, and the race is entered once the server answers.
	[Fact]
	public void AFailedRaceDataRequestIsRetriedAfterTheDialog()
	{
		using (GameRun run = new GameRun()) {
			int inits = 0;
			Record(run, (req, rep) => {
				if (rep is _NetTask.FetchRaceInitDataRepPacket && Interlocked.Increment(ref inits) == 1) {
					((_NetTask.FetchRaceInitDataRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_ERROR_UNKNOWN;
				}
				return Programs(req, rep);
			});
			SelectRace(run);
			Assert.True(GameRun.RunUntil(() => GameObject.Find("/" + NativeMsgReceiver.TARGET_OBJECT_NAME) != null), "retry dialog");
			Assert.Null(GameRun.Find<Scene_RaceBefore>());
			GameObject.Find("/" + NativeMsgReceiver.TARGET_OBJECT_NAME).SendMessage("OnClick", "0");
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_RaceBefore>() != null), "before the race");
			Assert.Equal(2, inits);
		}
	}

	// Before the race: the race that the server drew (its init data) goes into the race engine, and the
	// horse's info panel shows the horse that runs.
	[Fact]
	public void BeforeTheRaceTheEngineTakesTheServersRace()
	{
		using (GameRun run = new GameRun()) {
			Record(run, RaceData);
			EnterRace(run);
			Scene_RaceBefore before = GameRun.Find<Scene_RaceBefore>();
			Assert.True(GameRun.RunUntil(() => before.m_infor_horse_obj.activeSelf), "horse panel");
			Assert.Equal(1600, PluginImport.instance.GetRaceInitOut().distance);
			Assert.Equal("Umao", before.m_infor_horse_obj.GetComponent<inforHorse>().name_.Text);
		}
	}

	// Touches the screen each frame until done: the race's screens each pass on a touch.
	internal static bool TouchUntil(Func<bool> done)
	{
		bool reached = GameRun.RunUntil(() => {
			Input.sTouches.Clear();
			Input.sTouches.Add(new Touch { mPhase = TouchPhase.Began });
			return done();
		});
		Input.sTouches.Clear();
		return reached;
	}

	// Before the race: the start button pressed; the horses' list and the race's title, each passed by a touch of
	// the screen, to the gate-in; the start, then the race engine runs the sixteen to the goal and the result is due.
	static RaceModeCtrl RunToTheGoal()
	{
		return RunToTheGoal(RaceModeCtrl.RACE_STATE.RS_PRE_WINRUN);
	}

	// ... to the state that the race's end goes on to (a lost race with a retry: its offer)
	static RaceModeCtrl RunToTheGoal(RaceModeCtrl.RACE_STATE end)
	{
		Scene_RaceBefore before = GameRun.Find<Scene_RaceBefore>();
		Assert.True(GameRun.RunUntil(() => before.m_race_start_bt.gameObject.activeSelf), "start button");
		GameRun.Tap(before.m_race_start_bt);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<RaceModeCtrl>() != null), "the race");
		RaceModeCtrl race = GameRun.Find<RaceModeCtrl>();
		Assert.True(TouchUntil(() => race.getRSState() >= RaceModeCtrl.RACE_STATE.RS_GATEIN), "gate-in");
		Assert.Equal(RaceModeCtrl.RACE_STATE.RS_GATEIN, race.getRSState());
		Assert.True(GameRun.RunUntil(() => race.getRSState() == RaceModeCtrl.RACE_STATE.RS_RACE_MAIN), "start");
		Assert.True(GameRun.RunUntil(() => race.getRSState() >= RaceModeCtrl.RACE_STATE.RS_GOAL, 90), "goal");
		Assert.True(PluginImport.instance.isAllGoaled());
		Assert.True(GameRun.RunUntil(() => race.getRSState() == end), "result");
		return race;
	}

	// The race: the start button pays the race's fee (the server's ConsumeAP) and the race scene runs: its
	// horses' list and title, each passed by a touch, the gate-in, the start and the race run by the race
	// engine up to the goal, after which the result goes to the server, the winning run and the result list
	// show, and a touch leaves for the main menu.
	[Fact]
	public void TheStartButtonPaysTheFeeAndTheRaceRunsToItsResult()
	{
		using (GameRun run = new GameRun()) {
			List<_NetTask.PacketBase> requests = Record(run, (req, rep) => {
				_NetTask.SendRaceResultRepPacket paid = rep as _NetTask.SendRaceResultRepPacket;
				if (paid != null) {
					paid.mRewardMoney[0] = 5000000;	// the winner's prize
					paid.mGamePoint.mEXP = 5;	// the owner's experience after the race
				}
				return RaceData(req, rep);
			});
			EnterRace(run);
			Scene_RaceBefore before = GameRun.Find<Scene_RaceBefore>();
			Assert.True(GameRun.RunUntil(() => before.m_race_start_bt.gameObject.activeSelf), "start button");
			// no rocket held: the rocket start takes no tap
			Assert.False(before.m_rocket_start_bt.controlIsEnabled);
			RaceModeCtrl race = RunToTheGoal();
			_NetTask.ConsumeAPReqPacket fee = Sent<_NetTask.ConsumeAPReqPacket>(requests);
			Assert.Equal(77ul, fee.mHorseID);
			Assert.Equal((ushort)_NetTask.OBJECT_TYPE.OBJ_TYPE_AP, fee.mNeedObj.mObjectType);
			// the result to the server, the winning run and the result list with the server's prize, each passed by a touch
			Assert.True(TouchUntil(() => race.getRSState() == RaceModeCtrl.RACE_STATE.RS_FINAL_RESULTLIST), "result list");
			_NetTask.SendRaceResultReqPacket result = Sent<_NetTask.SendRaceResultReqPacket>(requests);
			Assert.Equal(GameContext.instance.mUserData.mUserID, result.mRaceResult.mUserID);
			Assert.Equal(RaceID, result.mRaceResult.mRaceID);
			RaceProgramListEntry first = GameObject.Find("ResultProgram").transform.Find("result(Clone)").GetComponent<RaceProgramListEntry>();
			Assert.Equal(DOCMStringUtil.getEarningStr(5000000, true, DOCMStringUtil.EARNING_KERNING_TYPE.EARNING_KERNING_TYPE_NONE), first.prize_.Text);
			Assert.Equal(5u, GameContext.instance.mUserData.mGamePoint.mEXP);	// the reply applied to the user data
			// a touch ends the race: the main menu
			Assert.True(TouchUntil(() => GameRun.Find<Scene_MainMenu>() != null), "main menu");
		}
	}

	// A lost race's retry: the horse beaten (another horse of the race is faster), the race offers its retry for its
	// cost (the program's retry object, CP); taken, the race starts again: before the race the start button pays the
	// retry's cost (the server's ConsumeAP marked as a retry) and the race scene comes again.
	[Fact]
	public void ALostRaceOffersItsRetryAndRunsAgain()
	{
		using (GameRun run = new GameRun()) {
			List<_NetTask.PacketBase> requests = Record(run, (req, rep) => {
				RaceData(req, rep);
				_NetTask.FetchRaceProgramsRepPacket programs = rep as _NetTask.FetchRaceProgramsRepPacket;
				if (programs != null) {
					programs.mRacePrograms[0].mRetryObject.mObjectType = (ushort)_NetTask.OBJECT_TYPE.CP;
					programs.mRacePrograms[0].mRetryObject.mNum = 100;
				}
				_NetTask.ConsumeAPRepPacket paid = rep as _NetTask.ConsumeAPRepPacket;
				if (paid != null) {
					paid.mGamePoint.mCP = 500;	// the owner's CP, enough for the retry
				}
				_NetTask.FetchRaceInitDataRepPacket init = rep as _NetTask.FetchRaceInitDataRepPacket;
				if (init != null) {
					DOCMINIT_CS_RESULT race = new DOCMINIT_CS_RESULT();
					race.FromArray(init.mRaceInitData);
					race.entries[1].horse.speed = 127;	// the second horse outruns the player's
					byte[] data = race.ToArray();
					Array.Resize(ref data, init.mRaceInitData.Length);
					init.mRaceInitData = data;
				}
				return true;
			});
			EnterRace(run);
			RaceModeCtrl race = RunToTheGoal(RaceModeCtrl.RACE_STATE.RS_PRE_RETRY);
			Assert.True(PluginImport.instance.GetRaceHorseResult(race.m_my_id).result > 0);
			Assert.True(TouchUntil(() => Shows(CommonDialog.ID.RaceRetry)), "the retry offered");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_RaceBefore>() != null && GameRun.Find<Scene_RaceBefore>().m_race_start_bt.gameObject.activeSelf), "before the race again");
			GameRun.Tap(GameRun.Find<Scene_RaceBefore>().m_race_start_bt);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<RaceModeCtrl>() != null), "the race again");
			_NetTask.ConsumeAPReqPacket retry;
			lock (requests) {
				retry = (_NetTask.ConsumeAPReqPacket)requests.FindLast(r => r is _NetTask.ConsumeAPReqPacket);
			}
			Assert.Equal(1, retry.mIsRetry);
			Assert.Equal((ushort)_NetTask.OBJECT_TYPE.CP, retry.mNeedObj.mObjectType);
			Assert.Equal(100u, retry.mNeedObj.mNum);
		}
	}

	// A first G1 win (the result's horse holds a G1 win that the raced horse had not): after the rewards the race
	// offers its tweet (SeqTwitter with the game's text); an emptied text is not sent, and the text's OK posts to
	// Twitter, whose stand-in answers not done: the game says so, and its OK goes on to the result list.
	[Fact]
	public void AFirstG1WinOffersItsTweetAndSaysWhenItIsNotSent()
	{
		using (GameRun run = new GameRun()) {
			Record(run, (req, rep) => {
				_NetTask.SendRaceResultRepPacket result = rep as _NetTask.SendRaceResultRepPacket;
				if (result != null) {
					result.mHorseData.mG1WinFlag[0] = 2;
				}
				return RaceData(req, rep);
			});
			EnterRace(run);
			RaceModeCtrl race = RunToTheGoal();
			Assert.True(TouchUntil(() => GameRun.Find<SeqTwitter>() != null), "the tweet");
			SeqTwitter tweet = GameRun.Find<SeqTwitter>();
			Engine.Step(1f / 30f);
			Assert.Equal("Twt1stG1", tweet.textField_.Text);
			tweet.textField_.textField_.Text = string.Empty;
			GameRun.Tap(tweet.ok_);
			Assert.False(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null, 1), "an empty text is not sent");
			tweet.textField_.textField_.Text = "Umao won";
			GameRun.Tap(tweet.ok_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text == "Twitterに送信できませんでした。"), "not sent");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(TouchUntil(() => race.getRSState() == RaceModeCtrl.RACE_STATE.RS_FINAL_RESULTLIST), "result list");
			Assert.Null(GameRun.Find<SeqTwitter>());
		}
	}

	// A result that the server refuses: the race data is invalid, no result list; the dialog's button ends the race
	// for the main menu.
	[Fact]
	public void ARefusedResultEndsTheRaceAfterItsDialog()
	{
		using (GameRun run = new GameRun()) {
			Record(run, (req, rep) => {
				if (rep is _NetTask.SendRaceResultRepPacket) {
					((_NetTask.SendRaceResultRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				return RaceData(req, rep);
			});
			EnterRace(run);
			RaceModeCtrl race = RunToTheGoal();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "dialog");
			Assert.Equal(RaceModeCtrl.RACE_STATE.RS_DIALOG_DISPLAY, race.getRSState());
			Assert.Contains("RaceDataIsInvalid", GameRun.Find<CommonDialog>().text_.Text);
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_MainMenu>() != null), "main menu");
		}
	}

	// A fee that the server refuses (the AP held too few): no race; the error's dialog and the reboot to the title.
	[Fact]
	public void ARefusedFeeEndsInTheRebootToTheTitle()
	{
		using (GameRun run = new GameRun()) {
			Record(run, (req, rep) => {
				if (rep is _NetTask.ConsumeAPRepPacket) {
					((_NetTask.ConsumeAPRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_AP_NOT_ENOUGH;
				}
				return RaceData(req, rep);
			});
			EnterRace(run);
			Scene_RaceBefore before = GameRun.Find<Scene_RaceBefore>();
			Assert.True(GameRun.RunUntil(() => before.m_race_start_bt.gameObject.activeSelf), "start button");
			GameRun.Tap(before.m_race_start_bt);
			Assert.True(GameRun.RunUntil(() => GameContext.instance.mCurrentScene == GameContext.Scene.Boot && GameRun.Loaded(GameContext.Scene.Boot)), "rebooted");
			Assert.Null(GameRun.Find<RaceModeCtrl>());
		}
	}

	// The rocket start is offered for the rockets held (object 2422): its button shows their count, and
	// pressing it pays the fee and starts the race with the rocket.
	[Fact]
	public void TheRocketStartIsOfferedForTheRocketsHeld()
	{
		using (GameRun run = new GameRun()) {
			List<_NetTask.PacketBase> requests = Record(run, RaceData);
			SelectRace(run);
			_NetTask.ObjectData rockets = new _NetTask.ObjectData();
			rockets.mObjectType = 2422;
			rockets.mNum = 2;
			GameContext.instance.mUserData.mInventories = new _NetTask.ObjectData[] { rockets };
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_RaceBefore>() != null), "before the race");
			Scene_RaceBefore before = GameRun.Find<Scene_RaceBefore>();
			Assert.True(GameRun.RunUntil(() => before.m_rocket_start_bt.gameObject.activeSelf), "rocket button");
			Assert.True(before.m_rocket_start_bt.controlIsEnabled);
			Assert.Equal("x2", before.m_rocket_start_bt.spriteText.text);
			GameRun.Tap(before.m_rocket_start_bt);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<RaceModeCtrl>() != null), "the race");
			Assert.NotNull(Sent<_NetTask.ConsumeAPReqPacket>(requests));
			Assert.True(RaceBeforeSetting.instance.m_rocket_start);
		}
	}

	// The race review (the menu's review of a horse after its race): the review's FSM asks the server for the
	// horse's review, through its RaceReviewScript, sends the review (its answer's reliance) and goes on when the
	// answer came.
	[Fact]
	public void TheReviewFetchesTheHorsesReviewAndItsFsmGoesOn()
	{
		using (GameRun run = new GameRun()) {
			List<_NetTask.PacketBase> requests = Record(run, (req, rep) => true);
			run.ToMainMenu();
			ReadyHorse();
			GameContext.instance.ChangeScene(GameContext.Scene.RaceReview);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_RaceReview>() != null), "review");
			Scene_RaceReview review = GameRun.Find<Scene_RaceReview>();
			// the scene's FSM graph: its first step and the events that leave it
			PlayMakerFSM fsm = review.pm_tbl[review.mScriptIndex];
			fsm.Fsm.States = new HutongGames.PlayMaker.FsmState[] {
				new HutongGames.PlayMaker.FsmState("GetHorseParam",
					new HutongGames.PlayMaker.FsmStateAction[] { new HutongGames.PlayMaker.Actions.ActionProxy { componentName_ = "RaceReviewScript" } },
					new HutongGames.PlayMaker.FsmTransition[] {
						new HutongGames.PlayMaker.FsmTransition("NETWORKACCESSFINISHED", "SendHorseParam"),
						new HutongGames.PlayMaker.FsmTransition("NETWORKACCESSERR", "ERR") }),
				new HutongGames.PlayMaker.FsmState("SendHorseParam",
					new HutongGames.PlayMaker.FsmStateAction[] { new HutongGames.PlayMaker.Actions.ActionProxy { componentName_ = "RaceReviewScript" } },
					new HutongGames.PlayMaker.FsmTransition[] { new HutongGames.PlayMaker.FsmTransition("NETWORKACCESSFINISHED", "Init") }),
				new HutongGames.PlayMaker.FsmState("Init", new HutongGames.PlayMaker.FsmStateAction[0], new HutongGames.PlayMaker.FsmTransition[0]),
				new HutongGames.PlayMaker.FsmState("ERR", new HutongGames.PlayMaker.FsmStateAction[0], new HutongGames.PlayMaker.FsmTransition[0]) };
			fsm.Fsm.StartState = "GetHorseParam";
			fsm.Fsm.Start();
			Assert.True(GameRun.RunUntil(() => fsm.ActiveStateName == "Init"), "answered");
			Assert.Equal(77ul, Sent<_NetTask.FetchRaceReviewParamReqPacket>(requests).mHorseID);
			Assert.Equal(77ul, Sent<_NetTask.RaceReviewReqPacket>(requests).mHorseID);
		}
	}

	// Replaying a race: a club match of the club's match history is replayed; its race data comes from the
	// server and goes into the race engine before the race, as a replay.
	[Fact]
	public void AClubMatchIsReplayedFromTheMatchHistory()
	{
		using (GameRun run = new GameRun()) {
			int[] reached = new int[34];
			int tutorial = (int)_NetTask.ACHIEVEMENT_ID.TUTORIAL_00_2;
			reached[tutorial / 32] |= 1 << (tutorial % 32);
			List<_NetTask.PacketBase> requests = Record(run, (req, rep) => {
				if (rep is _NetTask.AchievementRepPacket) {
					// the owner's achievements as the server keeps them: the one the main menu asks for is reached
					int id = (int)((_NetTask.AchievementReqPacket)req).mAchievementID;
					reached[id / 32] |= 1 << (id % 32);
					reached.CopyTo(((_NetTask.AchievementRepPacket)rep).mAchievementFlag, 0);
				}
				// a member of club 9, as each reply that carries it says
				if (rep is _NetTask.GetUserDataRepPacket) {
					((_NetTask.GetUserDataRepPacket)rep).mUserData.mClubInfo.mClubID = 9;
					((_NetTask.GetUserDataRepPacket)rep).mUserData.mClubRoll = _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER;
				}
				if (rep is _NetTask.GetMessageHeadersRepPacket) {
					((_NetTask.GetMessageHeadersRepPacket)rep).mRoll = _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER;
				}
				if (rep is _NetTask.FetchClubDataRepPacket) {
					((_NetTask.FetchClubDataRepPacket)rep).mClubData.mClubInfo.mClubID = 9;
					((_NetTask.FetchClubDataRepPacket)rep).mRoll = _NetTask.CLUB_ROLL.CLUB_ROLL_MEMBER;
				}
				if (rep is _NetTask.FetchCvcResultRepPacket) {
					_NetTask.CvCResult match = ((_NetTask.FetchCvcResultRepPacket)rep).mCvCResult[0];
					match.mCvcInfo.mCvCCount = 1;
					match.mCvcInfo.mRaceID = RaceID;
					match.mClubInfo[0].mClubID = 9;
					match.mRaceDataID = 555;
				}
				_NetTask.FetchReplayDataRepPacket replay = rep as _NetTask.FetchReplayDataRepPacket;
				if (replay != null) {
					replay.mRaceProgram.mRaceID = RaceID;
					DOCMINIT_CS_RESULT race = new DOCMINIT_CS_RESULT();
					race.distance = 2000;
					byte[] data = race.ToArray();
					Array.Resize(ref data, replay.mRaceInitData.Length);
					replay.mRaceInitData = data;
				}
				return true;
			});
			run.ToMainMenu();
			ReadyHorse();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_CommonMenu>() != null));
			GameRun.Tap(GameRun.Find<Scene_CommonMenu>().buttonClub_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubMain>() != null), "club");
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<ClubMain>().buttonMatchHistory_);
			// the match's entry in the history (set from the server's result), its replay button enabled by its race data
			CvCHistoryEntry entry = null;
			Assert.True(GameRun.RunUntil(() => {
				foreach (CvCHistoryEntry e in UnityEngine.Object.FindObjectsOfType(typeof(CvCHistoryEntry))) {
					if (e.textOppositeName_.Text.StartsWith("vs") && e.buttonReplay_.controlIsEnabled) {
						entry = e;
					}
				}
				return entry != null;
			}), "history");
			Engine.Step(1f / 30f);
			GameRun.Tap(entry.buttonReplay_);
			GameRun.RunUntil(() => false, 1);
			CommonDialog confirm = null;
			Assert.True(GameRun.RunUntil(() => {
				foreach (CommonDialog d in UnityEngine.Object.FindObjectsOfType(typeof(CommonDialog))) {
					if (d.text_.Text == GameContext.instance.mCommonDialogDB.getText(CommonDialog.ID.ClubReplayConfirm)) {
						confirm = d;
					}
				}
				return confirm != null;
			}), "confirm");
			confirm.OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_RaceBefore>() != null), "replay");
			Assert.Equal(555ul, Sent<_NetTask.FetchReplayDataReqPacket>(requests).mReplayRaceID);
			Assert.True(GameContext.instance.mIsReplay);
			Assert.True(GameRun.RunUntil(() => PluginImport.instance.GetRaceInitOut().distance == 2000), "the replay's race");
		}
	}
	static bool Shows(CommonDialog.ID id)
	{
		CommonDialog dialog = GameRun.Find<CommonDialog>();
		return dialog != null && dialog.text_.Text == GameContext.instance.mCommonDialogDB.getText(id);
	}

	// The race modes: Normal, whose unlock object (1017, a race's reward) the owner holds, asks to change to it;
	// Hard, whose object (1018) is not held, says it is locked.
	[Fact]
	public void ARaceModeOpensWithItsUnlockObject()
	{
		using (GameRun run = new GameRun()) {
			Record(run, Programs);
			Scene_RaceSelect select = ToRaceSelect(run);
			GameContext.instance.mUserData.mInventories = new[] { new _NetTask.ObjectData { mObjectType = 1017, mNum = 1 } };
			select.raceModeScroll_.ScrollToItem((int)RaceUtil.Mode.Hard, 0f);
			Assert.True(GameRun.RunUntil(() => Shows(CommonDialog.ID.LockRaceModeHard)), "Hard locked");
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() == null), "closed");
			select.raceModeScroll_.ScrollToItem((int)RaceUtil.Mode.Normal, 0f);
			Assert.True(GameRun.RunUntil(() => Shows(CommonDialog.ID.ChangeRaceModeNormal)), "Normal open");
		}
	}
	// An auto race (the map's auto race course sets it): the start button runs the race to its end before the race
	// scene, which goes on from the goal; the result goes to the server, the result list shows, and a touch ends it.
	[Fact]
	public void AnAutoRaceRunsToItsResult()
	{
		using (GameRun run = new GameRun()) {
			List<_NetTask.PacketBase> requests = Record(run, RaceData);
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => DOCMParam.mSetting != null), "special gifts");
			ReadyHorse();
			GameContext.instance.isAutoRace = true;
			GameContext.instance.ChangeScene(GameContext.Scene.RaceSelect);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ticket>() != null), "ticket");
			GameRun.Tap(GameRun.Find<ticket>().m_select_bt);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_RaceBefore>() != null), "before the race");
			Scene_RaceBefore before = GameRun.Find<Scene_RaceBefore>();
			Assert.True(GameRun.RunUntil(() => before.m_race_start_bt.gameObject.activeSelf), "start button");
			GameRun.Tap(before.m_race_start_bt);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<RaceModeCtrl>() != null), "the race");
			RaceModeCtrl race = GameRun.Find<RaceModeCtrl>();
			Assert.True(PluginImport.instance.RaceIsEnd());
			Assert.True(TouchUntil(() => race.getRSState() == RaceModeCtrl.RACE_STATE.RS_FINAL_RESULTLIST), "result list");
			Assert.Equal(RaceID, Sent<_NetTask.SendRaceResultReqPacket>(requests).mRaceResult.mRaceID);
			Assert.True(TouchUntil(() => GameRun.Find<Scene_MainMenu>() != null), "main menu");
		}
	}

	// The horse panel's banner of a running event (the quick auto race's) takes a horse ready to race on the bus to the race select, as an auto race.
	[Fact]
	public void EventBannerTakesTheBusToTheRaceSelect()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				_NetTask.GetUserDataRepPacket data = rep as _NetTask.GetUserDataRepPacket;
				if (data != null) {
					_NetTask.HorseData horse = new _NetTask.HorseData();
					horse.mUniqueID = 77;
					horse.mTrainingCount = 1;
					horse.mFeedCount = 1;
					data.mUserData.mHorseDataLen = 1;
					data.mUserData.mHorseData = new _NetTask.HorseData[] { horse };
					_NetTask.AdvertiseInfo banner = new _NetTask.AdvertiseInfo();
					banner.mAdvType = _NetTask.ADVERTISE_TYPE.ADV_TYPE_SAKUSAKU_EVENT;
					banner.mInfoEnd = 4102444800;
					data.mUserData.mAdvertiseInfoLen = 1;
					data.mUserData.mAdvertiseInfo = new _NetTask.AdvertiseInfo[] { banner };
				}
				return true;
			};
			run.ToMainMenu();
			GameContext context = GameContext.instance;
			context.CurrentHorse = context.mUserData.mHorseData[0];
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_CommonMenu>() != null));
			GameRun.Find<Scene_CommonMenu>().startHorseAction(Vector3.zero);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MapUnitTrainingScript>() != null && GameRun.Find<MapUnitTrainingScript>().bannerSakusakuEvent_.gameObject.activeSelf), "the banner");
			GameRun.Tap(GameRun.Find<MapUnitTrainingScript>().bannerSakusakuEvent_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.RaceSelect), 30), "the race select");
			Assert.True(context.isAutoRace);
		}
	}
}
