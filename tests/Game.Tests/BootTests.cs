using UnityEngine;
using Xunit;

// The start: the player's first scene, the boot scene and a new account, against the server stand-in.
[Collection("Engine")]
public class BootTests
{
	[Fact]
	public void NewUserBootsToTheMainMenu()
	{
		using (GameRun run = new GameRun()) {
			Scene_Boot boot = run.ToMainMenu();
			GameContext context = GameContext.instance;
			Assert.Equal(GameContext.Scene.Main, context.mCurrentScene);
			Assert.NotNull(GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.Main]));
			Assert.NotEqual(0u, boot.mUserID);
			Assert.Equal(boot.mUserID, context.mUserData.mUserID);
			Assert.Equal("owner", Binding.GetUserName());
		}
	}
}
