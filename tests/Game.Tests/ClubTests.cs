using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

// The club: from the main menu's club button to the club scene, creating and finding a club.
[Collection("Engine")]
public class ClubTests
{
	static Scene_Club ToClub(GameRun run)
	{
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_CommonMenu>() != null));
		GameRun.Tap(GameRun.Find<Scene_CommonMenu>().buttonClub_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubUnjoined>() != null), "unjoined screen");
		Engine.Step(1f / 30f);
		return GameRun.Find<Scene_Club>();
	}

	// The game's dialog of that id (its text as the dialog table gives it).
	static CommonDialog Dialog(CommonDialog.ID id)
	{
		CommonDialog shown = null;
		GameRun.RunUntil(() => {
			foreach (CommonDialog d in Object.FindObjectsOfType(typeof(CommonDialog))) {
				if (d.text_.Text == GameContext.instance.mCommonDialogDB.getText(id)) {
					shown = d;
				}
			}
			return shown != null;
		});

		Assert.NotNull(shown);
		return shown;
	}

	static FindClub ToFindClub(GameRun run)
	{
		ToClub(run);
		GameRun.Tap(GameRun.Find<ClubUnjoined>().buttonFind_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<FindClub>() != null));
		// its first search (the recommended clubs) answered
		GameRun.RunUntil(() => false, 0.5);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Club>().isTaskEmpty()));
		return GameRun.Find<FindClub>();
	}

	[Fact]
	public void ClubButtonOpensTheClubSceneForAnOwnerWithoutClub()
	{
		using (GameRun run = new GameRun()) {
			Scene_Club club = ToClub(run);
			Assert.True(GameRun.Loaded(GameContext.Scene.Club));
			Assert.Null(club.getClubData());
		}
	}

	[Fact]
	public void ClubWithoutNameIsRefused()
	{
		using (GameRun run = new GameRun()) {
			ToClub(run);
			GameRun.Tap(GameRun.Find<ClubUnjoined>().buttonCreate_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubCreate>() != null));
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<ClubCreate>().buttonOK_);
			Dialog(CommonDialog.ID.ClubErrorNoClubName);
		}
	}

	[Fact]
	public void CreatedClubOpensTheClubsMainScreen()
	{
		using (GameRun run = new GameRun()) {
			ToClub(run);
			GameRun.Tap(GameRun.Find<ClubUnjoined>().buttonCreate_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubCreate>() != null));
			Engine.Step(1f / 30f);
			ClubCreate create = GameRun.Find<ClubCreate>();
			create.textFieldClubName_.Text = "myclub";
			GameRun.Tap(create.buttonOK_);
			// the dialog prefab's right button calls OnClickButton1
			Dialog(CommonDialog.ID.ClubCreateConfirm).OnClickButton1();
			Dialog(CommonDialog.ID.ClubCreateSuccess).OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ClubMain>() != null), "the club's main screen");
		}
	}

	[Fact]
	public void FindClubWithoutFilterIsRefused()
	{
		using (GameRun run = new GameRun()) {
			GameRun.Tap(ToFindClub(run).buttonFind_);
			Dialog(CommonDialog.ID.ClubErrorFindFilter);
		}
	}

	[Fact]
	public void FindClubByNameShowsTheServersAnswer()
	{
		using (GameRun run = new GameRun()) {
			FindClub find = ToFindClub(run);
			find.textFieldName_.Text = "myclub";
			GameRun.Tap(find.buttonFind_);
			Assert.False(find.message_.gameObject.activeSelf);
			// the server stand-in knows no club: the game says none was found
			Assert.True(GameRun.RunUntil(() => find.message_.gameObject.activeSelf && GameRun.Find<Scene_Club>().isTaskEmpty()));
		}
	}
}
