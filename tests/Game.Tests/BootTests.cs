using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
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

	// A new account on a device opened by an invitation's link (its launch link, which the device keeps under
	// URLScheme): the create request carries the link's campaign and boot codes; the server refusing the code
	// shows the game's error and keeps the form; accepted at the second create, the link is deleted.
	[Fact]
	public void NewAccountByAnInviteLinkSendsItsCodes()
	{
		using (GameRun run = new GameRun()) {
			PlayerPrefs.SetString("URLScheme", "com.dorbetor.derbyoc.atom://invite?cid=INVITE&serial=7F3A9C21");
			System.Collections.Concurrent.ConcurrentQueue<string> sent = new System.Collections.Concurrent.ConcurrentQueue<string>();
			run.Server.Answer = (req, rep) => {
				_NetTask.CreateUserIDReqPacket create = req as _NetTask.CreateUserIDReqPacket;
				if (create != null) {
					sent.Enqueue(create.mCampaignCode + " " + create.mBootCode);
					_NetTask.CreateUserIDRepPacket reply = (_NetTask.CreateUserIDRepPacket)rep;
					if (sent.Count == 1) {
						reply.mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_WRONG_CODE;
					} else {
						reply.mBootCodeAccepted = 1;
					}
				}
				return true;
			};
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BootTitle>() != null && GameRun.Find<BootTitle>().parent_ != null), "title");
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<BootTitle>().accountButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqBootAccount>() != null), "account");
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<SeqBootAccount>().newAccount_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqBootNew>() != null && GameRun.Find<SeqBootNew>().getState() == SeqBootNew.State.Proc), "new account");
			SeqBootNew seq = GameRun.Find<SeqBootNew>();
			seq.name_.Text = "owner";
			seq.password_.Text = "pass1234";
			GameRun.Tap(seq.create_);
			Assert.True(GameRun.RunUntil(() => seq.getState() == SeqBootNew.State.Error), "refused");
			CommonDialog dialog = GameRun.Find<CommonDialog>();
			Assert.Equal("ErrorWrongInvite" + (int)CommonDialog.ID.ErrorWrongInvite + " cannot be found", dialog.text_.Text);
			GameRun.Tap(dialog.button1_);
			Assert.Equal(SeqBootNew.State.Proc, seq.getState());
			GameRun.Tap(seq.create_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Main)), "main menu");
			Assert.Equal(new[] { "INVITE 7F3A9C21", "INVITE 7F3A9C21" }, sent.ToArray());
			Assert.False(PlayerPrefs.HasKey("URLScheme"));
		}
	}

	// The password reissue that the server refuses with a code that the form has no own message for: the
	// connection error shows, its OK gives the form back, and the form's close goes back to the account screen.
	[Fact]
	public void ReissueRefusedByTheServerShowsTheErrorAndGivesTheFormBack()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				if (rep is _NetTask.ResetPasswordRepPacket) {
					((_NetTask.ResetPasswordRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				return true;
			};
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BootTitle>() != null && GameRun.Find<BootTitle>().parent_ != null), "title");
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<BootTitle>().accountButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqBootAccount>() != null), "account");
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<SeqBootAccount>().reissuePass_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqBootReissue>() != null), "reissue");
			Engine.Step(1f / 30f);
			SeqBootReissue seq = GameRun.Find<SeqBootReissue>();
			seq.name_.Text = "owner";
			seq.mail_.Text = "owner@example.com";
			GameRun.Tap(seq.reissue_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "error");
			CommonDialog dialog = GameRun.Find<CommonDialog>();
			Assert.Equal("ErrorConnection" + (int)CommonDialog.ID.ErrorConnection + " cannot be found", dialog.text_.Text);
			GameRun.Tap(dialog.button1_);
			Engine.Step(1f / 30f);
			GameRun.Tap(seq.close_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqBootReissue>() == null && GameRun.Find<SeqBootAccount>() != null), "account again");
		}
	}

	// The title's debug menu: its server panel's OK saves the addresses typed, the menu's close boots the game
	// again, and the boot scene reads them (an empty field keeps its own); a new account then works against them.
	[Fact]
	public void DebugMenuSavesTheAddressesThatTheNextBootReads()
	{
		using (GameRun run = new GameRun()) {
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BootTitle>() != null && GameRun.Find<BootTitle>().parent_ != null), "title");
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<BootTitle>().debugButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BootDebug>() != null), "debug menu");
			Engine.Step(1f / 30f);
			BootDebug menu = GameRun.Find<BootDebug>();
			GameRun.Tap(menu.mainButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BootDebugMain>() != null), "server panel");
			Engine.Step(1f / 30f);
			BootDebugMain main = GameRun.Find<BootDebugMain>();
			main.serverAddrText_.Text = "127.0.0.1";
			main.webServerURLText_.Text = "http://127.0.0.1:55002/debug";
			GameRun.Tap(main.okButton_);
			GameRun.Tap(menu.closeButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BootDebug>() == null), "boots again");
			Scene_Boot boot = run.ToMainMenu();
			Assert.Equal("127.0.0.1", boot.m_ServerAddr);
			Assert.Equal("http://127.0.0.1:55002/debug", GameContext.instance.mWebServerURL);
			Assert.Equal("http://127.0.0.1:55002", GameContext.instance.mIconServerURL);
		}
	}

	// The title's maintenance button shows with its panel once the move-account server's maintenance page
	// answers (a listener on this machine stands for that server).
	[Fact]
	public void TitleShowsTheMaintenancePanelWhenItsPageAnswers()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		using (HttpListener pages = new HttpListener())
		using (GameRun run = new GameRun()) {
			pages.Prefixes.Add("http://127.0.0.1:" + port + "/");
			pages.Start();
			new Thread(() => {
				try {
					while (true) {
						HttpListenerContext c = pages.GetContext();
						c.Response.StatusCode = c.Request.Url.AbsolutePath == "/maintebtn/index.php" ? 200 : 404;
						c.Response.Close();
					}
				} catch (Exception) {
				}
			}) { IsBackground = true }.Start();
			GameStatic.setPrefString(GameStatic.PrefKey.DebugMoveAccountURL, "http://127.0.0.1:" + port);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BootTitle>() != null && GameRun.Find<BootTitle>().parent_ != null), "title");
			BootTitle title = GameRun.Find<BootTitle>();
			Assert.True(GameRun.RunUntil(() => title.maintenanceDialog_.activeSelf, 5), "maintenance");
			Assert.True(title.maintenanceButton_.gameObject.activeInHierarchy);
		}
	}
}
