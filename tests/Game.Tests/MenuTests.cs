using UnityEngine;
using Xunit;

// The main menu: the map with its facilities, the common menu over it and the scenes its buttons open.
[Collection("Engine")]
public class MenuTests
{
	static Scene_CommonMenu ToCommonMenu(GameRun run)
	{
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.CommonMenu) && Scene_CommonMenu.find() != null), "common menu");
		Engine.Step(1f / 30f);
		return Scene_CommonMenu.find();
	}

	[Fact]
	public void MainMenuPlacesTheMapUnderTheCommonMenu()
	{
		using (GameRun run = new GameRun()) {
			ToCommonMenu(run);
			MapManagerScript map = MapManagerScript.getInstance();
			Assert.NotNull(map);
			Assert.NotNull(GameObject.Find("/UnitGroup"));
			Assert.Equal(GameContext.Scene.Main, GameContext.instance.mCurrentScene);
		}
	}

	[Fact]
	public void ShopButtonOpensTheShopOverTheMenu()
	{
		using (GameRun run = new GameRun()) {
			Scene_CommonMenu menu = ToCommonMenu(run);
			GameRun.Tap(menu.buttonShop_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Shop)), "shop");
			Assert.True(GameRun.Loaded(GameContext.Scene.Main));
		}
	}

	[Fact]
	public void HorseListButtonOpensTheHorseInfo()
	{
		using (GameRun run = new GameRun()) {
			Scene_CommonMenu menu = ToCommonMenu(run);
			GameRun.Tap(menu.buttonHorseList_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.InfoHorse)), "horse info");
		}
	}

	[Fact]
	public void QuestMenuButtonFoldsTheQuestPanelUp()
	{
		using (GameRun run = new GameRun()) {
			ToCommonMenu(run);
			MainMenuQuestMenu quest = GameRun.Find<MainMenuQuestMenu>();
			Assert.NotNull(quest);
			Assert.Equal(-76f, quest.panel_.transform.localPosition.y);
			GameRun.Tap(quest.button_);
			Assert.True(GameRun.RunUntil(() => quest.panel_.transform.localPosition.y == 263f, 2), "folded");
		}
	}

	// The data-match button shows only while the server says the data match is open (or showing results).
	[Fact]
	public void DataMatchButtonStaysHiddenWhileTheDataMatchIsShut()
	{
		using (GameRun run = new GameRun()) {
			Scene_CommonMenu menu = ToCommonMenu(run);
			Assert.True(QuestMng.instance.isTrainingTutorailEnd());
			Assert.Equal(0, (int)GameContext.instance.mUserData.mDatamatchAvailable);
			Assert.False(menu.buttonVsDataMode_.gameObject.activeSelf);
		}
	}
}
