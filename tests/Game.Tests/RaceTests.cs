using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The race: race select reached from the main menu as the map's race facilities reach it, its programs
// from the server and entering a race; before the race, the race, review and replay.
[Collection("Engine")]
public class RaceTests
{
	const ushort RaceID = 101;

	// The horse that the common menu's horse select picked, and the race programs' table (a data file
	// that the device holds) with one allowance race.
	static _NetTask.HorseData ReadyHorse()
	{
		GameContext context = GameContext.instance;
		context.mCurrHorseData = new _NetTask.HorseData();
		context.mCurrHorseData.mUniqueID = 77;
		context.mCurrHorseData.mName = "Umao";
		context.mCurrHorseData.mRaceGrade = 6;
		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);
		bw.Write((uint)RaceID);
		bw.Write("新馬戦");
		bw.Write("新馬");
		bw.Write((uint)DOCMParam.GRADE.RACE_GRADE_ALLOWANCE);
		bw.Write(true);
		bw.Write(0u);
		bw.Write(false);
		bw.Write(1u);
		bw.Write(1u);
		bw.Write("東京");
		bw.Write((uint)DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF);
		bw.Write(1600u);
		for (int i = 0; i < 2 + 9; i++) {
			bw.Write(0u);
		}
		context.mRaceParam.RaceProgramInit(ms.ToArray());
		return context.mCurrHorseData;
	}

	// The server's program list: the allowance race, for no AP.
	static bool Programs(_NetTask.PacketBase req, _NetTask.PacketBase rep)
	{
		_NetTask.FetchRaceProgramsRepPacket programs = rep as _NetTask.FetchRaceProgramsRepPacket;
		if (programs != null) {
			_NetTask.RaceInformation race = new _NetTask.RaceInformation();
			race.mCategory = (ushort)_NetTask.RaceCategory.RACE_CATEGORY_ALLOWANCE;
			race.mRaceID = RaceID;
			race.mRaceName = "メイクデビュー東京";
			race.mNeedObject.mObjectType = (ushort)_NetTask.OBJECT_TYPE.OBJ_TYPE_AP;
			programs.mRacePrograms = new _NetTask.RaceInformation[] { race };
			programs.mRaceProgramsLen = 1;
		}
		return true;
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
}
