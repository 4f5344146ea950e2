using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game as the player runs it, for the tests of the jobs: a fresh device (its own folder and
// PlayerPrefs), the server stand-in on this machine, and the start through BootLoad, Scene_Boot and a
// new account to the main menu. Dispose stops the server and clears the engine.
public sealed class GameRun : IDisposable
{
	readonly string root_;
	readonly string oldRoot_;
	readonly RuntimePlatform oldPlatform_;
	readonly GameServer server_;

	// The server stand-in of this run: a test sets its Answer to give a reply lists or an error code, or none.
	public GameServer Server { get { return server_; } }

	public GameRun()
	{
		Engine.Reset();
		// a fresh start of the app: the main menu's first entry comes again
		Scene_MainMenu.OnReboot();
		root_ = Path.Combine(Path.GetTempPath(), "GameRun" + Path.GetRandomFileName());
		oldRoot_ = Application.sRoot;
		oldPlatform_ = Application.sPlatform;
		Directory.CreateDirectory(root_);
		Application.sRoot = root_;
		PlayerPrefs.SetPath(Path.Combine(root_, "PlayerPrefs.json"));
		server_ = new GameServer((int)_NetTask.PORT_NUM.SERVER_PORT);
		server_.Start();
		Program.Start("127.0.0.1");
	}

	// Runs frames in real time (the tasks wait for the server) until the condition holds.
	public static bool RunUntil(Func<bool> condition, double seconds = 20)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition() && watch.Elapsed.TotalSeconds < seconds) {
			Engine.Step(1f / 30f);
			Thread.Sleep(5);
		}
		return condition();
	}

	// Presses the control once it takes a tap: a task's indicator locks the input while it waits.
	public static void Tap(AutoSpriteControlBase control)
	{
		Stopwatch watch = Stopwatch.StartNew();
		bool tapped;
		while (!(tapped = control.Tap()) && watch.Elapsed.TotalSeconds < 5) {
			Engine.Step(1f / 30f);
			Thread.Sleep(5);
		}
		Assert.True(tapped, control.name);
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	public static bool Loaded(GameContext.Scene scene)
	{
		return SceneManager.sLoaded.Contains(GameContext.LevelName[(int)scene]);
	}

	// A new account from the title, then the main menu; gives the boot scene that made it.
	public Scene_Boot ToMainMenu(string name = "owner", string pass = "pass1234")
	{
		Assert.True(RunUntil(() => Find<BootTitle>() != null && Find<BootTitle>().parent_ != null), "title");
		Scene_Boot boot = Find<Scene_Boot>();
		Engine.Step(1f / 30f);
		Assert.True(Find<BootTitle>().accountButton_.Tap());
		Assert.True(RunUntil(() => Find<SeqBootAccount>() != null), "account");
		Engine.Step(1f / 30f);
		Assert.True(Find<SeqBootAccount>().newAccount_.Tap());
		Assert.True(RunUntil(() => Find<SeqBootNew>() != null && Find<SeqBootNew>().getState() == SeqBootNew.State.Proc), "new account");
		SeqBootNew seq = Find<SeqBootNew>();
		seq.name_.Text = name;
		seq.password_.Text = pass;
		Assert.True(seq.create_.Tap());
		Assert.True(RunUntil(() => Loaded(GameContext.Scene.Main)), "main menu");
		// the device has seen the club's tutorial and turned the AT video offer off: their dialogs would cover the jobs' own
		GameStatic.setPrefBool(GameStatic.PrefKey.ClubTutorial, true);
		GameStatic.setPrefBool(GameStatic.PrefKey.atmove, true);
		return boot;
	}

	public void Dispose()
	{
		server_.Stop();
		Engine.Reset();
		Application.sRoot = oldRoot_;
		Application.sPlatform = oldPlatform_;
		PlayerPrefs.SetPath(null);
		Directory.Delete(root_, true);
	}
}
