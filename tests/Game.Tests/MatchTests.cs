using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Network matches over the Photon stand-in (one local player, rooms made on this machine), entered as the
// match race select enters them: its race program and the race (or room code) as messages, then the scene.
[Collection("Engine")]
public class MatchTests
{
	static void ToMatch(GameRun run, GameContext.Scene scene, object param1)
	{
		run.ToMainMenu();
		// a fresh start: no Photon connection left by an earlier run
		PhotonNetwork.Disconnect();
		Assert.True(GameRun.RunUntil(() => PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated));
		// the owner's horse (the server stand-in gives a new owner none)
		GameContext context = GameContext.instance;
		context.mCurrHorseData = new _NetTask.HorseData();
		context.mCurrHorseData.mUniqueID = 1;
		context.sendMessage(GameContext.MessageID.Param0, new _NetTask.FetchNetRaceParamRepPacket());
		context.sendMessage(GameContext.MessageID.Param1, param1);
		context.ChangeScene(scene);
		Assert.True(GameRun.RunUntil(() => GameRun.Loaded(scene)), scene.ToString());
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
			ToMatch(run, GameContext.Scene.OpenMatch, null);
			Assert.True(MatchingError());
			Assert.False(PhotonNetwork.inRoom);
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
			// the server's race data: the owner runs in it
			run.Server.Answer = (req, rep) => {
				_NetTask.FetchNetRaceInitDataRepPacket init = rep as _NetTask.FetchNetRaceInitDataRepPacket;
				if (init != null) {
					init.mRaceDataID = 99;
					init.mRaceUserData[0].mUserID = ((_NetTask.FetchNetRaceInitDataReqPacket)req).mPlayerUserID;
				}
				return true;
			};
			_NetTask.RaceInformation race = new _NetTask.RaceInformation();
			race.mRaceID = 3;
			race.mDateTwrd = DOCMTimeUtil.UTCToSecNow() + 3600;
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
}
