using UnityEngine;
using Xunit;

// The farm: its scene and breeding horses, breeding's parent selection and stalking, against the server stand-in.
[Collection("Engine")]
public class FarmTests
{
	static Scene_Farm ToFarm(GameRun run)
	{
		run.ToMainMenu();
		GameContext.instance.ChangeScene(GameContext.Scene.Farm);
		Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Farm) && GameRun.Find<Scene_Farm>() != null), "farm");
		Scene_Farm farm = GameRun.Find<Scene_Farm>();
		Assert.True(GameRun.RunUntil(() => farm.getBreedingHorseData_ && !LevelLoader.exist()), "breeding horses");
		return farm;
	}

	// Taps the button once, as soon as it takes input (a scene's wipe locks the UI for some frames).
	static void TapWhenReady(UIButton button)
	{
		bool tapped = false;
		Assert.True(GameRun.RunUntil(() => tapped || (tapped = button.Tap())), "tap");
	}

	[Fact]
	public void FarmFetchesItsBreedingHorses()
	{
		using (GameRun run = new GameRun()) {
			Scene_Farm farm = ToFarm(run);
			Assert.Equal(" 0/99", farm.textNumHorses_.Text);
		}
	}

	[Fact]
	public void BreedingOpensTheParentSelection()
	{
		using (GameRun run = new GameRun()) {
			Scene_Farm farm = ToFarm(run);
			TapWhenReady(farm.buttonBleeding_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqBreeding>() != null && GameRun.Find<SeqBreeding>().sceneFarm_ == farm), "breeding");
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BreedingSelectParent>() != null), "parents");
			Assert.Same(farm.transform, GameRun.Find<SeqBreeding>().transform.parent);
		}
	}

	[Fact]
	public void StalkingOpensFromTheFarm()
	{
		using (GameRun run = new GameRun()) {
			Scene_Farm farm = ToFarm(run);
			TapWhenReady(farm.buttonStalking_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqStalking>() != null && GameRun.Find<SeqStalking>().parent_ == farm), "stalking");
			Assert.Null(GameRun.Find<SeqBreeding>());
		}
	}

	// The farm's menu takes no tap until its breeding horses came from the server.
	[Fact]
	public void FarmMenuWaitsForTheBreedingHorses()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameContext.instance.ChangeScene(GameContext.Scene.Farm);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Farm>() != null), "farm");
			Scene_Farm farm = GameRun.Find<Scene_Farm>();
			TapWhenReady(farm.buttonBleeding_);
			Assert.False(farm.getBreedingHorseData_);
			Assert.True(GameRun.RunUntil(() => farm.getBreedingHorseData_), "breeding horses");
			GameRun.RunUntil(() => false, 0.5);
			Assert.Null(GameRun.Find<SeqBreeding>());
		}
	}

	// A foal still named "-" gets the name entry on the farm; its name goes to the server and the reply closes it.
	[Fact]
	public void FoalIsNamedOnTheFarm()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			_NetTask.HorseData foal = new _NetTask.HorseData();
			foal.mUniqueID = 77;
			foal.mName = "-";
			GameContext.instance.mUserData.mHorseData = new _NetTask.HorseData[] { foal };
			GameContext.instance.ChangeScene(GameContext.Scene.Farm);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BreedingNameEntry>() != null), "name entry");
			BreedingNameEntry entry = GameRun.Find<BreedingNameEntry>();
			// an empty name is refused with the game's dialog and sends nothing
			entry.setName("");
			TapWhenReady(entry.button_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "empty name dialog");
			GameRun.RunUntil(() => false, 0.3);
			Assert.NotNull(entry);
			Object.Destroy(GameRun.Find<CommonDialog>().gameObject);
			entry.setName("ミライ");
			TapWhenReady(entry.button_);
			Assert.True(GameRun.RunUntil(() => entry == null), "named");
		}
	}
}
