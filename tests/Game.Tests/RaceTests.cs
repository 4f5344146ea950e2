using UnityEngine;
using Xunit;

// The race: race select reached from the main menu as the map's race facilities reach it. The later
// steps (the program list request, before the race, the race, review, replay) stop on scene contents
// that the stand-in can't hold (the race-mode list's items, child objects of the scene's panels).
[Collection("Engine")]
public class RaceTests
{
	[Fact]
	public void RaceSelectReplacesTheMainMenu()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameContext.instance.ChangeScene(GameContext.Scene.RaceSelect);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_RaceSelect>() != null), "race select");
			Assert.Equal(GameContext.Scene.RaceSelect, GameContext.instance.mCurrentScene);
			Assert.False(GameRun.Loaded(GameContext.Scene.Main));
		}
	}
}
