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

	// The race program row of race 1 (this machine's table is empty) and a horse in training.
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

	// A program of the data match's first group: its entries close and its race runs the hours ahead.
	static _NetTask.DMatchProgram Program(uint id, ulong hours)
	{
		_NetTask.DMatchProgram program = new _NetTask.DMatchProgram();
		program.mDMatchProgramID = id;
		program.mGroup = 1;
		program.mEntryTwrd = DOCMTimeUtil.UTCToSecNow() + hours * 3600;
		program.mRaceTime = program.mEntryTwrd + 600;
		return program;
	}

	// The owner's data match is open: the main menu gets its setting and program from the server, and the
	// deck's reply holds the given decks.
	static void OpenDataMatch(GameRun run, params _NetTask.DMatchDeck[] decks)
	{
		run.Server.Answer = (req, rep) => {
			if (rep is _NetTask.GetUserDataRepPacket) {
				((_NetTask.GetUserDataRepPacket)rep).mUserData.mDatamatchAvailable = 1;
			}
			if (rep is _NetTask.GetDatamatchSettingRepPacket) {
				((_NetTask.GetDatamatchSettingRepPacket)rep).mResetCountLimit = 3;
			}
			if (rep is _NetTask.GetDatamatchProgramRepPacket) {
				((_NetTask.GetDatamatchProgramRepPacket)rep).mProgramLen = 2;
				((_NetTask.GetDatamatchProgramRepPacket)rep).mProgram = new _NetTask.DMatchProgram[] { Program(2, 5), Program(1, 2) };
			}
			if (rep is _NetTask.GetDatamatchDeckRepPacket) {
				((_NetTask.GetDatamatchDeckRepPacket)rep).mDeckLen = (uint)decks.Length;
				((_NetTask.GetDatamatchDeckRepPacket)rep).mDeck = decks;
			}
			return true;
		};
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => GameStatic.instance.vsDataParam.MProgram.Count == 2), "program");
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

	// The VS data race button asks for the owner's decks: a registered deck goes to choosing its race.
	[Fact]
	public void VsDataRaceWithADeckGoesToTheRaceSelect()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.DMatchDeck deck = new _NetTask.DMatchDeck();
			deck.mDMatchDeckID = 5;
			deck.mBlockType = 1;
			OpenDataMatch(run, deck);
			GameContext.instance.ChangeScene(GameContext.Scene.VsChoice);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.VsChoice)), "choice");
			Scene_Choice choice = GameRun.Find<Scene_Choice>();
			bool tapped = false;
			Assert.True(GameRun.RunUntil(() => tapped || (tapped = !LevelLoader.exist() && choice.DataVsRace.Tap())), "tap");
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.VsSelect)), "race select");
			Assert.True(GameStatic.instance.vsDataParam.MDeck.ContainsKey(5));
		}
	}
}
