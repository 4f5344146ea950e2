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
}
