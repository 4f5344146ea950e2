using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start: the player's first scene, the boot scene and a new account, against the server stand-in.
[Collection("Engine")]
public class BootTests
{
	// Runs frames in real time (the tasks wait for the server) until the condition holds.
	static bool RunUntil(System.Func<bool> condition)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition() && watch.Elapsed.TotalSeconds < 20) {
			Engine.Step(1f / 30f);
			Thread.Sleep(5);
		}
		return condition();
	}

	static T Find<T>() where T : Object
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	[Fact]
	public void NewUserBootsToTheMainMenu()
	{
		Engine.Reset();
		string root = Path.Combine(Path.GetTempPath(), "BootTests" + Path.GetRandomFileName());
		string oldRoot = Application.sRoot;
		RuntimePlatform oldPlatform = Application.sPlatform;
		Directory.CreateDirectory(root);
		Application.sRoot = root;
		PlayerPrefs.SetPath(Path.Combine(root, "PlayerPrefs.json"));
		GameServer server = new GameServer((int)_NetTask.PORT_NUM.SERVER_PORT);
		server.Start();
		try {
			Program.Start("127.0.0.1");
			Assert.True(RunUntil(() => Find<BootTitle>() != null && Find<BootTitle>().parent_ != null), "title");
			Scene_Boot boot = Find<Scene_Boot>();
			Engine.Step(1f / 30f);
			Assert.True(Find<BootTitle>().accountButton_.Tap());
			Assert.True(RunUntil(() => Find<SeqBootAccount>() != null), "account");
			Engine.Step(1f / 30f);
			Assert.True(Find<SeqBootAccount>().newAccount_.Tap());
			Assert.True(RunUntil(() => Find<SeqBootNew>() != null && Find<SeqBootNew>().getState() == SeqBootNew.State.Proc), "new account");
			SeqBootNew seq = Find<SeqBootNew>();
			seq.name_.Text = "owner";
			seq.password_.Text = "pass1234";
			Assert.True(seq.create_.Tap());

			Assert.True(RunUntil(() => SceneManager.sLoaded.Contains(GameContext.LevelName[(int)GameContext.Scene.Main])), "main menu");
			GameContext context = GameContext.instance;
			Assert.Equal(GameContext.Scene.Main, context.mCurrentScene);
			Assert.NotNull(GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.Main]));
			Assert.NotEqual(0u, boot.mUserID);
			Assert.Equal(boot.mUserID, context.mUserData.mUserID);
			Assert.Equal("owner", Binding.GetUserName());
		} finally {
			server.Stop();
			Engine.Reset();
			Application.sRoot = oldRoot;
			Application.sPlatform = oldPlatform;
			PlayerPrefs.SetPath(null);
			Directory.Delete(root, true);
		}
	}
}
