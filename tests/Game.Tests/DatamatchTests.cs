using System.IO;
using UnityEngine;
using Xunit;

// Data match / VS data: the choice scene and the yells (Ouen), against the server stand-in.
[Collection("Engine")]
public class DatamatchTests
{
	static void To(GameRun run, GameContext.Scene scene)
	{
		run.ToMainMenu();
		GameContext.instance.ChangeScene(scene);
		Assert.True(GameRun.RunUntil(() => GameRun.Loaded(scene)), scene.ToString());
	}

	// Without a horse in training the choice scene shows the auto race closed.
	[Fact]
	public void ChoiceSceneClosesAutoRaceWithoutAHorse()
	{
		using (GameRun run = new GameRun()) {
			To(run, GameContext.Scene.VsChoice);
			Scene_Choice choice = GameRun.Find<Scene_Choice>();
			Assert.Null(GameContext.instance.mCurrHorseData);
			Assert.True(GameRun.RunUntil(() => choice.AutoRace_close.activeSelf), "closed");
			Assert.False(choice.AutoRace_open.activeSelf);
		}
	}

	[Fact]
	public void ChoiceCloseReturnsToTheMainMenu()
	{
		using (GameRun run = new GameRun()) {
			To(run, GameContext.Scene.VsChoice);
			Scene_Choice choice = GameRun.Find<Scene_Choice>();
			bool tapped = false;
			Assert.True(GameRun.RunUntil(() => tapped || (tapped = !LevelLoader.exist() && choice.buttonClose_.Tap())), "tap");
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Main) && !GameRun.Loaded(GameContext.Scene.VsChoice)), "main menu");
		}
	}

	// Ouen asks for the owner's yell history and keeps the reply for the medals left.
	[Fact]
	public void OuenFetchesTheYellHistory()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameStatic.instance.vsDataParam.result_GetYellHistoryRepPacket = null;
			GameContext.instance.ChangeScene(GameContext.Scene.Ouen);
			Assert.True(GameRun.RunUntil(() => GameStatic.instance.vsDataParam.result_GetYellHistoryRepPacket != null), "history");
			Assert.Equal(_NetTask.SERVER_RESULT.SERVER_RESULT_OK, GameStatic.instance.vsDataParam.result_GetYellHistoryRepPacket.mServerResult.reply_code);
		}
	}

	// A day's tab of the VS data asks the server for that day's results; the reply marks the tab chosen.
	[Fact]
	public void VsDataFetchesTheChosenDaysResults()
	{
		using (GameRun run = new GameRun()) {
			To(run, GameContext.Scene.VsData);
			Scene_VsData vsData = GameRun.Find<Scene_VsData>();
			bool tapped = false;
			Assert.True(GameRun.RunUntil(() => tapped || (tapped = !LevelLoader.exist() && vsData.buttonMonday_.Tap())), "tap");
			Assert.True(GameRun.RunUntil(() => !vsData.buttonMonday_.controlIsEnabled), "monday chosen");
			Assert.True(vsData.buttonTuesday_.controlIsEnabled);
		}
	}

	// A day's results of the VS data list a history row for each race the owner's horses ran; the row's
	// replay asks the server for that race's replay, which plays it in the race scene.
	[Fact]
	public void VsDataHistoryReplaysARace()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			RaceAndHorse();
			_NetTask.VsDataResult result = new _NetTask.VsDataResult();
			result.mRaceDataID = 30;
			result.mHorseName = "マイウマ";
			result.mAddPoint = 12;
			result.mDMatchDeckID = 5;
			result.mRaceInformation.mRaceID = 1;
			_NetTask.FetchReplayVsDataReqPacket asked = null;
			run.Server.Answer = (req, rep) => {
				if (rep is _NetTask.FetchVsDataResultRepPacket) {
					((_NetTask.FetchVsDataResultRepPacket)rep).mVsDataResultLen = 1;
					((_NetTask.FetchVsDataResultRepPacket)rep).mVsDataResult = new _NetTask.VsDataResult[] { result };
				}
				if (rep is _NetTask.FetchReplayVsDataRepPacket) {
					asked = (_NetTask.FetchReplayVsDataReqPacket)req;
					((_NetTask.FetchReplayVsDataRepPacket)rep).mRaceProgram.mRaceID = 1;
				}
				return true;
			};
			GameContext.instance.ChangeScene(GameContext.Scene.VsData);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<VsHistoryEntry>() != null && !LevelLoader.exist()), "history");
			VsHistoryEntry entry = GameRun.Find<VsHistoryEntry>();
			Assert.Equal(new[] { "マイウマ", "12ポイント" }, new[] { entry.mHorseName.Text, entry.mPoint.Text });
			Engine.Step(1f / 30f);
			GameRun.Tap(entry.buttonReplay);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.RaceMain)), "replay");
			Assert.Equal(30ul, asked.mReplayRaceID);
			Assert.Equal(30ul, GameContext.instance.mRaceReplayDataID);
		}
	}

	// The data match's helper ticket, that the race select names.
	const int SuperTicket = 2475;

	// The race program row of race 1 and the helper ticket's object row (this machine's tables are empty),
	// and a horse in training.
	static void RaceAndHorse()
	{
		MemoryStream races = new MemoryStream();
		BinaryWriter w = new BinaryWriter(races);
		w.Write(1u); w.Write("データレース"); w.Write("データ"); w.Write(0u); w.Write(true); w.Write(0u); w.Write(false);
		w.Write(0u); w.Write(0u); w.Write("コース"); w.Write(0u); w.Write(1600u); w.Write(0u); w.Write(0u);
		for (int i = 0; i < 9; i++) {
			w.Write(0u);
		}
		GameContext.instance.mRaceParam.RaceProgramInit(races.ToArray());
		MemoryStream objects = new MemoryStream();
		w = new BinaryWriter(objects);
		w.Write((uint)SuperTicket); w.Write((uint)ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM);
		w.Write("チケット"); w.Write("text"); w.Write("icon"); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
		GameContext.instance.mObjectParam.ObjectInfoInit(objects.ToArray());
		_NetTask.HorseData horse = new _NetTask.HorseData();
		horse.mUniqueID = 7;
		horse.mName = "マイウマ";
		GameContext.instance.mCurrHorseData = horse;
	}

	// A rival of race 1 that the server found for the horse.
	static _NetTask.MatchInfo Rival()
	{
		_NetTask.MatchInfo info = new _NetTask.MatchInfo();
		info.mRaceInfo.mRaceID = 1;
		info.mRaceInfo.mRaceGrow = 1;
		info.mRaceInfo.mNeedObject.mObjectType = (ushort)_NetTask.OBJECT_TYPE.ITEM_AP;
		info.mGhostID = 55;
		info.mRaceUser.mUserID = 20001;
		info.mRaceUser.mUserName = "rival";
		info.mHorseData.mUniqueID = 8;
		info.mHorseData.mName = "ライバル";
		return info;
	}

	static System.Collections.Generic.List<_NetTask.PacketBase> requests_ = new System.Collections.Generic.List<_NetTask.PacketBase>();

	// The data match's ticket of the rival the server finds; the race data's reply has the code given.
	static TicketDataMatch ToTicket(GameRun run, _NetTask.MatchInfo rival, _NetTask.SERVER_RESULT raceReply)
	{
		run.ToMainMenu();
		RaceAndHorse();
		requests_.Clear();
		run.Server.Answer = (req, rep) => {
			lock (requests_) {
				requests_.Add(req);
			}
			if (rep is _NetTask.FetchVsUsersRepPacket) {
				((_NetTask.FetchVsUsersRepPacket)rep).mMatchInfoLen = 1;
				((_NetTask.FetchVsUsersRepPacket)rep).mMatchInfo = new _NetTask.MatchInfo[] { rival };
			}
			if (rep is _NetTask.FetchRaceInitDataRepPacket) {
				((_NetTask.FetchRaceInitDataRepPacket)rep).mServerResult.reply_code = raceReply;
			}
			return true;
		};
		GameContext.instance.ChangeScene(GameContext.Scene.DataMatch);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<TicketDataMatch>() != null), "ticket");
		Engine.Step(1f / 30f);
		return GameRun.Find<TicketDataMatch>();
	}

	static int Requests<T>()
	{
		lock (requests_) {
			return requests_.FindAll(r => r is T).Count;
		}
	}

	// A rival's ticket in the data match asks for the race's data with the rival's ghost, and the reply
	// starts the race against it.
	[Fact]
	public void DataMatchTicketStartsTheRaceAgainstTheRival()
	{
		using (GameRun run = new GameRun()) {
			TicketDataMatch ticket = ToTicket(run, Rival(), _NetTask.SERVER_RESULT.SERVER_RESULT_OK);
			Assert.Equal("ライバル", ticket.horseName_.Text);
			GameRun.Tap(ticket.selectButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.RaceMain)), "race");
			Assert.Equal(55ul, ((_NetTask.FetchRaceInitDataReqPacket)requests_.Find(r => r is _NetTask.FetchRaceInitDataReqPacket)).mVsGhostID);
			Assert.True(GameContext.instance.mIsVSGhostMatch);
		}
	}

	// A race that needs more AP than the owner has is refused with the game's dialog and asks nothing.
	[Fact]
	public void DataMatchTicketWithoutTheAPIsRefused()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.MatchInfo rival = Rival();
			rival.mRaceInfo.mNeedObject.mNum = 1000;
			GameRun.Tap(ToTicket(run, rival, _NetTask.SERVER_RESULT.SERVER_RESULT_OK).selectButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "refused");
			GameRun.RunUntil(() => false, 0.3);
			Assert.Equal(0, Requests<_NetTask.FetchRaceInitDataReqPacket>());
			Assert.False(GameRun.Loaded(GameContext.Scene.RaceMain));
		}
	}

	// When the server no longer has the rival's race data the data match asks for its rivals again.
	[Fact]
	public void DataMatchRaceDataGoneFetchesTheRivalsAgain()
	{
		using (GameRun run = new GameRun()) {
			GameRun.Tap(ToTicket(run, Rival(), _NetTask.SERVER_RESULT.SERVER_RESULT_NG_RACEDATA_NOT_FOUND).selectButton_);
			Assert.True(GameRun.RunUntil(() => Requests<_NetTask.FetchVsUsersReqPacket>() == 2), "rivals again");
			Assert.Equal(1, Requests<_NetTask.FetchRaceInitDataReqPacket>());
			Assert.False(GameRun.Loaded(GameContext.Scene.RaceMain));
		}
	}

	// The data match asks the server for its horse's rivals and sorts their races into the race types'
	// menus: a normal race and a limited special one here, the other two types' menus hidden.
	[Fact]
	public void DataMatchSortsTheRivalsRacesByType()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			RaceAndHorse();
			_NetTask.MatchInfo special = Rival();
			special.mRaceInfo.mRaceGrow = 0;
			special.mRaceInfo.mSpRaceID = 3;
			_NetTask.FetchVsUsersReqPacket sent = null;
			run.Server.Answer = (req, rep) => {
				if (rep is _NetTask.FetchVsUsersRepPacket) {
					sent = (_NetTask.FetchVsUsersReqPacket)req;
					((_NetTask.FetchVsUsersRepPacket)rep).mMatchInfoLen = 2;
					((_NetTask.FetchVsUsersRepPacket)rep).mMatchInfo = new _NetTask.MatchInfo[] { Rival(), special };
				}
				return true;
			};
			GameContext.instance.ChangeScene(GameContext.Scene.DataMatch);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_DataMatch>() != null && GameRun.Find<Scene_DataMatch>().menuScroll_.Count == 2), "menus");
			Scene_DataMatch match = GameRun.Find<Scene_DataMatch>();
			Assert.Equal(7ul, sent.mHorseID);
			Assert.Equal(new[] { true, false, false, true }, System.Array.ConvertAll(match.menus_, m => m.activeSelf));
		}
	}

	static int decksAnswered_;
	static int programsAnswered_;

	// A program of the data match's first group: its entries close and its race runs the hours ahead.
	static _NetTask.DMatchProgram Program(uint id, ulong hours)
	{
		_NetTask.DMatchProgram program = new _NetTask.DMatchProgram();
		program.mDMatchProgramID = id;
		program.mGroup = 1;
		program.mDMatchBlockID = 4;
		program.mRaceID = 1;
		program.mEntryTwrd = DOCMTimeUtil.UTCToSecNow() + hours * 3600;
		program.mRaceTime = program.mEntryTwrd + 600;
		return program;
	}

	// The owner's data match is open: the main menu gets its setting (one group of horse powers, three deck
	// resets a day for CP, the AT a race of each block type takes) and its
	// program from the server (with a block of each deck's type, one race a horse), and the deck's reply holds the given decks.
	static void OpenDataMatch(GameRun run, params _NetTask.DMatchDeck[] decks)
	{
		run.Server.Answer = (req, rep) => {
			if (rep is _NetTask.GetUserDataRepPacket) {
				((_NetTask.GetUserDataRepPacket)rep).mUserData.mDatamatchAvailable = 1;
			}
			if (rep is _NetTask.GetDatamatchSettingRepPacket) {
				((_NetTask.GetDatamatchSettingRepPacket)rep).mResetCountLimit = 3;
				((_NetTask.GetDatamatchSettingRepPacket)rep).mResetDeckNeedCP = 100;
				((_NetTask.GetDatamatchSettingRepPacket)rep).mAtNum = new byte[] { 1, 1, 2, 2, 3 };
				_NetTask.DMatchGroup group = new _NetTask.DMatchGroup();
				group.mGroup = 1;
				group.mHorsePowTo = 22;
				((_NetTask.GetDatamatchSettingRepPacket)rep).mGroupLen = 1;
				((_NetTask.GetDatamatchSettingRepPacket)rep).mGroup = new _NetTask.DMatchGroup[] { group };
			}
			if (rep is _NetTask.GetDatamatchProgramRepPacket) {
				programsAnswered_++;
				((_NetTask.GetDatamatchProgramRepPacket)rep).mProgramLen = 2;
				((_NetTask.GetDatamatchProgramRepPacket)rep).mProgram = new _NetTask.DMatchProgram[] { Program(2, 5), Program(1, 2) };
				for (int d = 0; d < decks.Length; d++) {
					((_NetTask.GetDatamatchProgramRepPacket)rep).mBlock[d].mDMatchBlockID = decks[d].mBlockType;
					((_NetTask.GetDatamatchProgramRepPacket)rep).mBlock[d].mBlockType = decks[d].mBlockType;
					((_NetTask.GetDatamatchProgramRepPacket)rep).mBlock[d].mEntryPerHorse = 1;
				}
			}
			if (rep is _NetTask.GetDatamatchDeckRepPacket) {
				decksAnswered_++;
				((_NetTask.GetDatamatchDeckRepPacket)rep).mDeckLen = (uint)decks.Length;
				((_NetTask.GetDatamatchDeckRepPacket)rep).mDeck = decks;
			}
			return true;
		};
		programsAnswered_ = 0;
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => programsAnswered_ == 1 && GameStatic.instance.vsDataParam.MProgram.Count == 2), "program");
	}

	// The choice scene, once it has shown the owner's points and decks.
	static Scene_Choice ToChoice()
	{
		decksAnswered_ = 0;
		GameContext.instance.ChangeScene(GameContext.Scene.VsChoice);
		Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.VsChoice) && decksAnswered_ == 1 && !LevelLoader.exist()), "choice");
		return GameRun.Find<Scene_Choice>();
	}

	static void TapVsDataRace()
	{
		GameRun.Tap(ToChoice().DataVsRace);
	}

	// The choice scene's points and decks that the server refuses end their requests: the scene goes on to
	// its reward view.
	[Fact]
	public void ChoiceGoesOnAfterRefusedPointsAndDecks()
	{
		using (GameRun run = new GameRun()) {
			OpenDataMatch(run);
			System.Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> answer = run.Server.Answer;
			run.Server.Answer = (req, rep) => {
				answer(req, rep);
				if (rep is _NetTask.GetDatamatchPointRepPacket) {
					((_NetTask.GetDatamatchPointRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				if (rep is _NetTask.GetDatamatchDeckRepPacket) {
					((_NetTask.GetDatamatchDeckRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				return true;
			};
			Scene_Choice choice = ToChoice();
			// The reward view shows its first tab alone once the scene has gone on.
			Assert.True(GameRun.RunUntil(() => !choice.rewardView.panels_[1].activeSelf), "reward view");
			Assert.Equal(choice.rewardView.rank1Scroll_, choice.rewardView.currentScroll_);
		}
	}

	// With the data match open the main menu keeps its setting and its program, sorted by time.
	[Fact]
	public void MainMenuFetchesTheDataMatchProgram()
	{
		using (GameRun run = new GameRun()) {
			OpenDataMatch(run);
			Assert.Equal(3, GameStatic.instance.vsDataParam.mDatamatchSetting.mResetCountLimit);
			Assert.Equal(new uint[] { 1, 2 }, GameStatic.instance.vsDataParam.MProgram.ConvertAll(p => p.mDMatchProgramID).ToArray());
		}
	}

	// The VS data race button asks for the owner's decks: a registered deck (of the final block here) goes to
	// choosing its races, which asks for the deck's horses and shows a ticket of the block's programs.
	[Fact]
	public void VsDataRaceWithADeckGoesToTheRaceSelect()
	{
		using (GameRun run = new GameRun()) {
			ToRaceSelect(run, _NetTask.SERVER_RESULT.SERVER_RESULT_OK);
			Assert.True(GameRun.Loaded(GameContext.Scene.VsSelect), "race select");
			// the race select asks for the deck's horses and keeps them with the deck
			Assert.True(GameStatic.instance.vsDataParam.MDeck[5].mHorseData != null && GameStatic.instance.vsDataParam.MDeck[5].mHorseData[0].mUniqueID == 7, "deck's horses");
		}
	}

	// A server slow over the deck's horses leaves the race select's frames running meanwhile (the game does
	// not freeze); their reply then shows the race tickets.
	[Fact]
	public void RaceSelectRunsItsFramesWhileTheDecksHorsesAreAsked()
	{
		using (GameRun run = new GameRun()) {
			ToRaceSelect(run, _NetTask.SERVER_RESULT.SERVER_RESULT_OK, 0, 1000);
			Assert.True(framesWhileAsked_ > 0, "frames while the horses are asked");
		}
	}

	// The race select of the final block's deck (horse 7), once its race tickets are shown; the server's
	// entries are kept in entries_, its answer to them is the code given. The races' entries open at
	// entryFrom (unix seconds; 0: open). The server takes horsesDelay milliseconds over the deck's horses
	// and entryDelay over an entry, and framesWhileAsked_ counts the game's frames meanwhile.
	static Scene_RaseSelectVsData ToRaceSelect(GameRun run, _NetTask.SERVER_RESULT entryReply, ulong entryFrom = 0, int horsesDelay = 0, int entryDelay = 0)
	{
		_NetTask.DMatchDeck deck = new _NetTask.DMatchDeck();
		deck.mDMatchDeckID = 5;
		deck.mBlockType = 4;
		deck.mGroup = 1;
		deck.mHorseID0 = 7;
		OpenDataMatch(run, deck);
		RaceAndHorse();
		foreach (_NetTask.DMatchProgram program in GameStatic.instance.vsDataParam.MProgram) {
			program.mEntryFrom = entryFrom;
		}
		_NetTask.HorseData horse = GameContext.instance.mCurrHorseData;
		GameContext.instance.mUserData.mGamePoint.mAP = 10;
		entries_.Clear();
		System.Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> open = run.Server.Answer;
		run.Server.Answer = (req, rep) => {
			if (rep is _NetTask.GetDatamatchHorseDataRepPacket) {
				((_NetTask.GetDatamatchHorseDataRepPacket)rep).mHorseData[0] = horse;
				int frame = Time.frameCount;
				System.Threading.Thread.Sleep(horsesDelay);
				framesWhileAsked_ = Time.frameCount - frame;
			}
			if (rep is _NetTask.EntryDatamatchRepPacket) {
				lock (entries_) {
					entries_.Add((_NetTask.EntryDatamatchReqPacket)req);
				}
				((_NetTask.EntryDatamatchRepPacket)rep).mServerResult.reply_code = entryReply;
				((_NetTask.EntryDatamatchRepPacket)rep).mGamePoint.mAP = 7;
				int frame = Time.frameCount;
				System.Threading.Thread.Sleep(entryDelay);
				framesWhileAsked_ = Time.frameCount - frame;
			}
			return open(req, rep);
		};
		GameStatic.instance.vsDataParam.MDeck.Clear();	// the decks kept from a run before are let go
		TapVsDataRace();
		Assert.True(GameRun.RunUntil(() => GameRun.Find<vs_ticket>() != null && !LevelLoader.exist(), 5), "race tickets");
		return GameRun.Find<Scene_RaseSelectVsData>();
	}

	static System.Collections.Generic.List<_NetTask.EntryDatamatchReqPacket> entries_ = new System.Collections.Generic.List<_NetTask.EntryDatamatchReqPacket>();
	static int framesWhileAsked_;

	// Picks the race of the ticket for the deck's horse (a tentative registration), then enters it and says
	// yes to registering.
	static void EnterRace(Scene_RaseSelectVsData select)
	{
		vs_ticket ticket = GameRun.Find<vs_ticket>();
		GameRun.Tap(ticket.m_select_bt);
		Assert.Equal("仮受付", ticket.button_text_.Text);
		Assert.Equal("3枚", select.atNumText.Text);
		GameRun.Tap(select.buttonEntry_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm");
		GameRun.Find<CommonDialog>().OnClickButton1();
	}

	// A race picked on the race select for the deck's horse is registered tentatively at the block's AT;
	// the entry sends the deck, horse, race and AT to the server, keeps the entry and the points of its
	// reply, and tells that the entry is done.
	[Fact]
	public void RaceSelectEntersTheHorseInThePickedRace()
	{
		using (GameRun run = new GameRun()) {
			Scene_RaseSelectVsData select = ToRaceSelect(run, _NetTask.SERVER_RESULT.SERVER_RESULT_OK);
			EnterRace(select);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.Contains("受付完了")), "entered");
			_NetTask.EntryDatamatchReqPacket sent = entries_[0];
			Assert.Equal(new object[] { 5u, 7ul, 1u, (byte)3 }, new object[] { sent.mDMatchDeckID, sent.mHorseID, sent.mDMatchProgramID, sent.mAtNum });
			Assert.Contains(GameStatic.instance.vsDataParam.MMatchEntry, e => e.mDMatchProgramID == 1 && e.mHorseID == 7);
			Assert.Equal(7u, GameContext.instance.mUserData.mGamePoint.mAP);
		}
	}

	// An entered race whose start has passed shows its ticket aggregating; every three minutes the ticket asks
	// the entry status (ENTRYSTATUS), and once the server has run the race it shows the result.
	[Fact]
	public void RaceSelectTicketAggregatesAfterTheRaceAndAsksItsStatus()
	{
		using (GameRun run = new GameRun()) {
			EnterRace(ToRaceSelect(run, _NetTask.SERVER_RESULT.SERVER_RESULT_OK));
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.Contains("受付完了")), "entered");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<vs_ticket>() != null && GameRun.Find<vs_ticket>().button_text_.Text == "受付済"), "entered ticket");
			vs_ticket ticket = GameRun.Find<vs_ticket>();
			bool asked = false;
			System.Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> open = run.Server.Answer;
			run.Server.Answer = (req, rep) => {
				if (rep is _NetTask.EntrystatusRepPacket) {
					asked = true;
					((_NetTask.EntrystatusRepPacket)rep).mProgramStatus[0].mDMatchProgramID = 1;
					((_NetTask.EntrystatusRepPacket)rep).mProgramStatus[0].mRaceStatus = 1;
				}
				return open(req, rep);
			};
			DOCMTimeUtil.setServerTime(DOCMTimeUtil.UTCToSecNow() + 3 * 3600);	// the race's start (in two hours and ten minutes) passed
			Engine.Step(1f);
			Assert.Equal("集計中", ticket.button_text_.Text);
			Assert.Equal("集計中です。しばらくお待ちください。", ticket.aggregating_.Text);
			Assert.False(asked);
			for (int i = 0; i < 400; i++) {
				Engine.Step(0.5f);
			}
			Assert.True(GameRun.RunUntil(() => ticket.button_text_.Text == "結果"), "result");
			Assert.True(asked);
		}
	}

	// A race whose entries open in a minute shows its ticket locked until then (開催前); once they open, the
	// ticket's select picks the race.
	[Fact]
	public void RaceSelectTicketIsLockedUntilItsEntriesOpen()
	{
		using (GameRun run = new GameRun()) {
			ToRaceSelect(run, _NetTask.SERVER_RESULT.SERVER_RESULT_OK, DOCMTimeUtil.UTCToSecNow() + 60);
			vs_ticket ticket = GameRun.Find<vs_ticket>();
			Engine.Step(1f);
			Assert.True(ticket.lockMask_.activeSelf, "locked before the entries open");
			Assert.False(ticket.m_select_bt.controlIsEnabled);
			DOCMTimeUtil.setServerTime(DOCMTimeUtil.UTCToSecNow() + 120);
			Engine.Step(1f);
			Engine.Step(1f);
			Assert.False(ticket.lockMask_.activeSelf, "open");
			GameRun.Tap(ticket.m_select_bt);
			Assert.Equal("仮受付", ticket.button_text_.Text);
		}
	}

	// A race picked tentatively is let go once its entries close, after another race's entries closed
	// before it: the AT of the picks falls back to none.
	[Fact]
	public void RaceSelectLetsGoAPickWhoseEntriesClosedAfterAnEarlierRace()
	{
		using (GameRun run = new GameRun()) {
			Scene_RaseSelectVsData select = ToRaceSelect(run, _NetTask.SERVER_RESULT.SERVER_RESULT_OK);
			Engine.Step(1f);
			vs_ticket ticket = select.raceList_check(2).GetComponent<vs_ticket>();	// its entries close in five hours, race 1's in two
			GameRun.Tap(ticket.m_select_bt);
			Assert.Equal("3枚", select.atNumText.Text);
			DOCMTimeUtil.setServerTime(DOCMTimeUtil.UTCToSecNow() + 6 * 3600);
			Engine.Step(2f * 3600f);	// the wait for race 1's close
			Engine.Step(21f);
			Assert.Equal("0枚", select.atNumText.Text);
		}
	}

	// A server slow over an entry leaves the race select's frames running meanwhile (the game does not
	// freeze); its reply then tells that the entry is done.
	[Fact]
	public void RaceSelectRunsItsFramesWhileTheEntryIsSent()
	{
		using (GameRun run = new GameRun()) {
			EnterRace(ToRaceSelect(run, _NetTask.SERVER_RESULT.SERVER_RESULT_OK, 0, 0, 500));
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.Contains("受付完了")), "entered");
			Assert.True(framesWhileAsked_ > 0, "frames while the entry is sent");
		}
	}

	// An entry the server refuses (its time is over) tells why and keeps no entry.
	[Fact]
	public void RaceSelectEntryRefusedByTheServerTellsWhy()
	{
		using (GameRun run = new GameRun()) {
			EnterRace(ToRaceSelect(run, _NetTask.SERVER_RESULT.SERVER_RESULT_ENTRYTIME_PASSED));
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.Contains("受付時間が過ぎている")), "refused");
			Assert.DoesNotContain(GameStatic.instance.vsDataParam.MMatchEntry, e => e.mDMatchProgramID == 1);
		}
	}

	// The VS data race button with no deck of the owner's goes to entering horses.
	static Scene_VsDataHorseEntry ToHorseEntry(GameRun run, params _NetTask.HorseData[] horses)
	{
		OpenDataMatch(run);
		GameContext.instance.mUserData.mHorseData = horses;
		TapVsDataRace();
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_VsDataHorseEntry>() != null && !LevelLoader.exist()), "horse entry");
		Engine.Step(1f / 30f);
		return GameRun.Find<Scene_VsDataHorseEntry>();
	}

	// Without a deck the VS data race button goes to entering horses, whose entry is refused while no
	// horse is picked.
	[Fact]
	public void VsDataRaceWithoutADeckGoesToTheHorseEntry()
	{
		using (GameRun run = new GameRun()) {
			Scene_VsDataHorseEntry entry = ToHorseEntry(run);
			bool sent = false;
			run.Server.Answer = (req, rep) => sent |= req is _NetTask.RegistDatamatchDeckReqPacket;
			GameRun.Tap(entry.entryBtn_);
			Assert.True(GameRun.RunUntil(() => System.Array.Exists(Object.FindObjectsOfType(typeof(CommonDialog)), d => ((CommonDialog)d).text_ != null && ((CommonDialog)d).text_.Text.Contains("最低でも一頭"))), "refused");
			Assert.False(sent);
		}
	}

	// The yells' rank button asks the server for the races that take yells and shows a ticket for each of
	// that rank's group (here one of the two).
	[Fact]
	public void OuenShowsTheYellableRacesOfTheRank()
	{
		using (GameRun run = new GameRun()) {
			ToYellTicket(run, (req, rep) => true);
			GameRun.RunUntil(() => false, 0.3);
			Assert.Single(Object.FindObjectsOfType(typeof(Ouenticket)));
			Assert.Equal(2u, (uint)GameStatic.instance.vsDataParam.mDMatchYellSetting.mYellLen);
		}
	}

	// A rank whose yell races the server does not give (it timed out) shows no ticket under the retry dialog: the
	// races of the earlier fetch are not listed as that rank's.
	[Fact]
	public void OuenRankWhoseYellRacesFailShowsNoTicket()
	{
		using (GameRun run = new GameRun()) {
			bool fail = false;
			Ouenticket rank1 = ToYellTicket(run, (req, rep) => {
				if (fail && rep is _NetTask.GetDatamatchYellRepPacket) {
					((_NetTask.GetDatamatchYellRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_ERROR_TIME_OUT;
				}
				return true;
			});
			fail = true;
			GameRun.Tap(GameObject.Find("/button_rank02").GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<NativeMsgReceiver>() != null), "retry dialog");
			Assert.False(GameRun.RunUntil(() => System.Array.Exists(Object.FindObjectsOfType(typeof(Ouenticket)), t => t != rank1), 1), "a ticket listed");
		}
	}

	// A server slow over the yell history and the yell races leaves the yells' frames running meanwhile (the
	// game does not freeze); their replies then show the rank's ticket.
	[Fact]
	public void OuenRunsItsFramesWhileTheYellsAreAsked()
	{
		using (GameRun run = new GameRun()) {
			int historyFrames = 0;
			int yellFrames = 0;
			ToYellTicket(run, (req, rep) => {
				if (rep is _NetTask.GetYellHistoryRepPacket || rep is _NetTask.GetDatamatchYellRepPacket) {
					int frame = Time.frameCount;
					System.Threading.Thread.Sleep(500);
					if (rep is _NetTask.GetYellHistoryRepPacket) {
						historyFrames = Time.frameCount - frame;
					} else {
						yellFrames = Time.frameCount - frame;
					}
				}
				return true;
			});
			Assert.True(historyFrames > 0, "frames while the yell history is asked");
			Assert.True(yellFrames > 0, "frames while the yell races are asked");
		}
	}

	// The yells of the open data match: two races, of the first and second group, on program 1 (the first with
	// Raijin at gate 1); the yells' rank button shows the first group's ticket. The server's other replies go
	// through answer.
	static Ouenticket ToYellTicket(GameRun run, System.Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> answer)
	{
		OpenDataMatch(run);
		RaceAndHorse();
		_NetTask.DMatchYell[] yells = new _NetTask.DMatchYell[2];
		for (int y = 0; y < 2; y++) {
			yells[y] = new _NetTask.DMatchYell();
			yells[y].mGroup = (byte)(y + 1);
			yells[y].mDMatchProgramID = 1;
		}
		yells[0].mHorseInfo[0].mGateNo = 1;
		yells[0].mHorseInfo[0].mHorseData.mName = "Raijin";
		GameStatic.instance.vsDataParam.MProgram[0].mRaceID = 1;
		run.Server.Answer = (req, rep) => {
			if (rep is _NetTask.GetDatamatchYellRepPacket) {
				((_NetTask.GetDatamatchYellRepPacket)rep).mYellLen = 2;
				((_NetTask.GetDatamatchYellRepPacket)rep).mYell = yells;
			}
			return answer(req, rep);
		};
		GameStatic.instance.vsDataParam.result_GetYellHistoryRepPacket = null;
		GameContext.instance.ChangeScene(GameContext.Scene.Ouen);
		Assert.True(GameRun.RunUntil(() => GameStatic.instance.vsDataParam.result_GetYellHistoryRepPacket != null && !LevelLoader.exist()), "yell history");
		GameRun.Tap(GameObject.Find("/button_rank01").GetComponent<UIButton>());
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Ouenticket>() != null), "ticket");
		return GameRun.Find<Ouenticket>();
	}

	// A horse of a yell race's dancing table shows its details in the yells' horse popup.
	[Fact]
	public void OuenHorseShowsItsDetails()
	{
		using (GameRun run = new GameRun()) {
			Ouenticket ticket = ToYellTicket(run, (req, rep) => true);
			Engine.Step(1f / 30f);
			GameRun.Tap(ticket.transform.Find("_button_Ouen").GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<prefab_DancingTable>() != null), "dancing table");
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<prefab_DancingTable>().transform.Find("button_horceData").GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => System.Array.Exists(Object.FindObjectsOfType(typeof(OuenHorseInfoPopup)), p => ((OuenHorseInfoPopup)p).name_.Text == "Raijin")), "popup");
		}
	}

	// The betting panel of a yell race's dancing table (what its select opens) sends each ticket bought: a win
	// ticket on horse 3 with 2 medals and a bracket ticket on 1-2 with 1 medal, as yells of the race's program.
	[Fact]
	public void OuenBettingTicketsAreBoughtAsYells()
	{
		using (GameRun run = new GameRun()) {
			System.Collections.Generic.List<_NetTask.YellDatamatchHorseReqPacket> yells = new System.Collections.Generic.List<_NetTask.YellDatamatchHorseReqPacket>();
			Ouenticket ticket = ToYellTicket(run, (req, rep) => {
				lock (yells) {
					if (req is _NetTask.YellDatamatchHorseReqPacket) {
						yells.Add((_NetTask.YellDatamatchHorseReqPacket)req);
						((_NetTask.YellDatamatchHorseRepPacket)rep).mGamePoint.mDP = 100;
					}
				}
				return true;
			});
			GameStatic.instance.vsDataParam.mDatamatchSetting.mYellMedalLimit = 10;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mYellSingleLimit = 5;
			GameStatic.instance.vsDataParam.mDatamatchSetting.mYellFrameLimit = 5;
			GameContext.instance.mUserData.mGamePoint.mDP = 100;	// a yell's medals are counted against the DP
			Engine.Step(1f / 30f);
			GameRun.Tap(ticket.transform.Find("_button_Ouen").GetComponent<UIButton>());
			string panel = "/DancingTable(Clone)/PurchaseABettingTicket";
			Assert.True(GameRun.RunUntil(() => GameObject.Find(panel) != null), "dancing table");
			GameObject.Find(panel).GetComponent<PurchaseABettingTicket>().Initialized(new[] { GameStatic.instance.vsDataParam.mDMatchYellSetting.mYell[0] });
			Engine.Step(1f / 30f);
			string[] taps = { "tickets_0/W01_03", "tickets_0/ButtonsupportSheet", "calculation_/c2",
				"tickets_1/Buttonswitching", "tickets_1/B01_01", "tickets_1/B01_02", "tickets_1/ButtonsupportSheet", "calculation_/c1", "buttonPurchase_" };
			foreach (string tap in taps) {
				GameRun.Tap(GameObject.Find(panel + "/" + tap).GetComponent<UIButton>());
				Engine.Step(1f / 30f);	// the number pad, once open, takes its taps from its next frame
			}
			Assert.True(GameRun.RunUntil(() => yells.Count == 2), "yells");
			Assert.Equal(new object[] { 1u, (byte)1, (ushort)3, 2u, (byte)2, (ushort)12, 1u },
				new object[] { yells[0].mDMatchProgramID, yells[0].mYellType, yells[0].mYellIdentifier, yells[0].mMedalNum, yells[1].mYellType, yells[1].mYellIdentifier, yells[1].mMedalNum });
		}
	}

	// A deck reset for CP that the server refuses for too few races left ends in the game's error dialog,
	// and the owner's decks are kept.
	[Fact]
	public void DeckResetRefusedByTheServerKeepsTheDeck()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.DMatchDeck deck = new _NetTask.DMatchDeck();
			deck.mDMatchDeckID = 5;
			deck.mBlockType = 1;
			OpenDataMatch(run, deck);
			Scene_Choice choice = ToChoice();
			System.Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> open = run.Server.Answer;
			run.Server.Answer = (req, rep) => {
				if (rep is _NetTask.ResetDatamatchDeckRepPacket) {
					((_NetTask.ResetDatamatchDeckRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_CANNOT_RESET_DECK;
				}
				return open(req, rep);
			};
			GameStatic.instance.vsDataParam.MDeck[5] = new VsDataParam.DeckData();
			GameRun.Tap(choice.buttonReset);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.Contains("残りレース数がたりない")), "refused");
			Assert.True(GameStatic.instance.vsDataParam.MDeck.ContainsKey(5));
		}
	}

	// Picks the list's first horse, enters the deck under the name given, and says yes to registering it
	// (the decks kept from a run before are let go).
	static void EnterFirstHorse(Scene_VsDataHorseEntry entry)
	{
		GameStatic.instance.vsDataParam.MDeck.Clear();
		GameRun.Tap(entry.VsDataHorseSelect_.horseList_.GetItem(0).gameObject.GetComponent<MatchHorseInfo>().button_);
		GameRun.Tap(entry.entryBtn_);
		GameRun.Tap(entry.deckNameButton);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>() != entry.nameDialog), "confirm");
		GameRun.Find<CommonDialog>().OnClickButton1();
	}

	// A horse picked from the owner's list goes into the deck; the deck, named, is registered with the
	// server, kept under the ID of its reply, and the dialog's button goes on to choosing its races.
	[Fact]
	public void HorseEntryRegistersTheDeck()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.HorseData horse = new _NetTask.HorseData();
			horse.mUniqueID = 7;
			horse.mName = "マイウマ";
			Scene_VsDataHorseEntry entry = ToHorseEntry(run, horse);
			_NetTask.RegistDatamatchDeckReqPacket sent = null;
			run.Server.Answer = (req, rep) => {
				if (rep is _NetTask.RegistDatamatchDeckRepPacket) {
					sent = (_NetTask.RegistDatamatchDeckReqPacket)req;
					((_NetTask.RegistDatamatchDeckRepPacket)rep).mDMatchDeckID = 9;
				}
				return true;
			};
			EnterFirstHorse(entry);
			Assert.Equal(new[] { horse }, entry.entryHorseList);
			Assert.True(GameRun.RunUntil(() => GameStatic.instance.vsDataParam.MDeck.ContainsKey(9)), "deck");
			Assert.Equal(7u, sent.mHorseID[0]);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.Contains("登録完了")), "registered");
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.VsSelect)), "race select");
		}
	}

	// A deck whose horse the server finds too weak is refused with the game's warning and not kept.
	[Fact]
	public void HorseEntryOfTooWeakAHorseIsRefused()
	{
		using (GameRun run = new GameRun()) {
			Scene_VsDataHorseEntry entry = ToHorseEntry(run, new _NetTask.HorseData());
			run.Server.Answer = (req, rep) => {
				if (rep is _NetTask.RegistDatamatchDeckRepPacket) {
					((_NetTask.RegistDatamatchDeckRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_TOO_LOW_HORSEPOW;
					((_NetTask.RegistDatamatchDeckRepPacket)rep).mDMatchDeckID = 9;
				}
				return true;
			};
			EnterFirstHorse(entry);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.Contains("馬総合力が足りない")), "refused");
			Assert.Empty(GameStatic.instance.vsDataParam.MDeck);
		}
	}

	// A deck that the server refuses for another reason (a deck already registered) ends in the game's error
	// dialog with the reply's code and is not kept.
	[Fact]
	public void HorseEntryRefusedForAnotherReasonShowsTheError()
	{
		using (GameRun run = new GameRun()) {
			Scene_VsDataHorseEntry entry = ToHorseEntry(run, new _NetTask.HorseData());
			run.Server.Answer = (req, rep) => {
				if (rep is _NetTask.RegistDatamatchDeckRepPacket) {
					((_NetTask.RegistDatamatchDeckRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_DECK_ALREADY_REGISTERED;
				}
				return true;
			};
			EnterFirstHorse(entry);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.Contains("SERVER_RESULT_DECK_ALREADY_REGISTERED")), "refused");
			Assert.Empty(GameStatic.instance.vsDataParam.MDeck);
		}
	}

	// Horses picked into the deck's slots are all taken out by the cancel-all button: the deck and its slots
	// emptied, the average power back to none.
	[Fact]
	public void HorseEntryCancelAllEmptiesTheDeck()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.HorseData first = new _NetTask.HorseData();
			first.mUniqueID = 7;
			_NetTask.HorseData second = new _NetTask.HorseData();
			second.mUniqueID = 8;
			Scene_VsDataHorseEntry entry = ToHorseEntry(run, first, second);
			GameRun.Tap(entry.VsDataHorseSelect_.horseList_.GetItem(0).gameObject.GetComponent<MatchHorseInfo>().button_);
			GameRun.Tap(entry.VsDataHorseSelect_.horseList_.GetItem(1).gameObject.GetComponent<MatchHorseInfo>().button_);
			Assert.Equal(2, entry.entryHorseList.Count);
			Assert.True(entry.entryHorse2.activeSelf);
			GameRun.Tap(entry.allCancelBtn_);
			Assert.Empty(entry.entryHorseList);
			Assert.False(entry.entryHorse1.activeSelf);
			Assert.False(entry.entryHorse2.activeSelf);
			Assert.Equal(0, entry.averagePower);
		}
	}

	// A ticket whose race is held for a while shows its rival with the held period hidden under the mask; the
	// conditions' button shows the mask and hides the rival, and shows the rival again.
	[Fact]
	public void DataMatchTicketShowsItsConditionsByItsButton()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.MatchInfo rival = Rival();
			rival.mRaceInfo.mSpRaceID = 1;
			rival.mOpenFrom = 1700000000;
			rival.mOpenTwrd = 4102444800;
			TicketDataMatch ticket = ToTicket(run, rival, _NetTask.SERVER_RESULT.SERVER_RESULT_OK);
			Assert.Contains("【開催期間】", ticket.lockText_.Text);
			Assert.False(ticket.lockMask_.activeSelf);
			Assert.True(ticket.rivalInfo_.activeSelf);
			GameRun.Tap(ticket.buttonLockShow_);
			Assert.True(ticket.lockMask_.activeSelf);
			Assert.False(ticket.rivalInfo_.activeSelf);
			GameRun.Tap(ticket.buttonLockShow_);
			Assert.False(ticket.lockMask_.activeSelf);
			Assert.True(ticket.rivalInfo_.activeSelf);
		}
	}
}
