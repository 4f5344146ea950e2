/*
 * These tests drive the game through GameRun and check the result on screen, in the FSMs or on the
 * server side. Each test builds a fresh run and sets the server's Answer, often through Serve,
 * which puts the user's quests into the user-data reply before the test's own hook runs. It then
 * reaches the main menu and either opens a scene or builds a GameObject with a PlayMaker FSM, and
 * steps frames until a condition holds. Data tables are given by storing a TextAsset under its key
 * in Resources.sLoaded before the game reads it. Refusals are made by setting
 * mServerResult.reply_code on a reply packet. The tests share engine state, so they sit in the
 * "Engine" collection, which xUnit does not run in parallel with itself.
 */
using System.IO;
using UnityEngine;
using Xunit;
using _NetTask;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

// The guide's jobs from the main menu: a new user's tutorial and the menu's quests run by their FSMs, the
// tutorials' PlayMaker actions, the event notice, the data center (race records, SRA, clip image), the
// achievements with the daily missions, the mini game, the tutorial help, the time and VS bonuses; the rules
// and error replies they rest on. The game's data tables (quests, items, races, item horses) come from the test.
[Collection("Engine")]
public class GuideTests
{
	/// <summary>
	/// Switches to the scene through GameContext and waits until the scene is loaded and a
	/// component of type T is found. It then steps one more frame and returns the component, so the
	/// test reads an object that has had a frame of its own.
	/// </summary>
	static T Open<T>(GameContext.Scene scene) where T : MonoBehaviour
	{
		GameContext.instance.ChangeScene(scene);
		// The scene's name is the assertion message, so a timeout reports which scene never came
		// up.
		Assert.True(GameRun.RunUntil(() => GameRun.Loaded(scene) && GameRun.Find<T>() != null), scene.ToString());
		Engine.Step(1f / 30f);
		return GameRun.Find<T>();
	}

	// The quest table that the game reads from its data file QuestInfoData (not among the files here): the test's
	// quests, each with its type and prefab; given before the game starts.
	static void GiveQuestInfo(params object[] quests)
	{
		// The arguments are flat triples of quest id, quest type and prefab name, so i moves in
		// steps of 3. A count that is not a multiple of 3 makes quests[i + 1] or quests[i + 2]
		// throw. Each record is written as the id and type as ints, the id's enum name, an empty
		// string, the prefab name and then ten zero uints. For example,
		// GiveQuestInfo(QUEST_NORMAL_100, QUEST_TYPE_NORMAL_0, "QUEST_NORMAL") writes one record
		// named "QUEST_NORMAL_100", the same text that StartClearedQuest expects as its dialog
		// title.
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		for (int i = 0; i < quests.Length; i += 3) {
			w.Write((int)(QUEST_ID)quests[i]);
			w.Write((int)(QUEST_TYPE)quests[i + 1]);
			// BinaryWriter writes each string with a length prefix, so the reader has to expect
			// the same order of fields.
			w.Write(quests[i].ToString());
			w.Write("");
			w.Write((string)quests[i + 2]);
			for (int p = 0; p < 10; p++) {
				w.Write(0u);
			}
		}
		// The key is the asset type, a colon and the asset name. Assigning it replaces any table
		// given before, so one call has to hold the whole quest table.
		Resources.sLoaded["UnityEngine.TextAsset:QuestInfoData"] = new TextAsset(ms.ToArray());
	}

	// The server as the guide's jobs need it: the user's quests in the user data; then the test's own answer, if any.
	static void Serve(GameRun run, QuestData[] quests, System.Func<PacketBase, PacketBase, bool> answer = null)
	{
		// Answer gets each request together with the reply the server is about to send. Only the
		// user-data reply is changed here, and its length field is kept equal to the array it
		// describes.
		run.Server.Answer = (req, rep) => {
			GetUserDataRepPacket user = rep as GetUserDataRepPacket;
			if (user != null) {
				user.mUserData.mQuestDataLen = (uint)quests.Length;
				user.mUserData.mQuestData = quests;
			}
			// The test's hook runs after the quests are in place, so it can change the same
			// user-data reply further, as the tutorial test does by adding a horse. Without a hook
			// the answer is true.
			return answer == null || answer(req, rep);
		};
	}

	[Fact]
	public void NewUsersTutorialIsInvokedOnTheMainMenuAndChecksTheTraining()
	{
		using (GameRun run = new GameRun()) {
			// The table has to be in place before ToMainMenu, because the quest manager reads it
			// while the game starts.
			GiveQuestInfo(QUEST_ID.QUEST_TUTORIAL_01, QUEST_TYPE.QUEST_TYPE_TUTORIAL, "QUEST_TUTORIAL_01");
			// The user holds only the tutorial quest, with mCleared left at its default.
			Serve(run, new QuestData[] { new QuestData { mQuestID = QUEST_ID.QUEST_TUTORIAL_01 } }, (req, rep) => {
				if (rep is GetUserDataRepPacket) {
					((GetUserDataRepPacket)rep).mUserData.mHorseDataLen = 1;	// the first horse, not yet trained
					((GetUserDataRepPacket)rep).mUserData.mHorseData = new HorseData[] { new HorseData { mName = "first" } };
				}
				return true;
			});
			run.ToMainMenu();
			// exist() is checked first, so QuestMng.instance is never touched before the manager
			// has been created.
			Assert.True(GameRun.RunUntil(() => QuestMng.exist() && QuestMng.instance.isInvokeTutorial()));
			Assert.Equal(QUEST_ID.QUEST_TUTORIAL_01, QuestMng.instance.getInvokedTutorial());
			// mQuestSeq maps a quest id to the GameObject made from the prefab named in the quest
			// table, here the one carrying QUEST_TUTORIAL_01.
			GameObject tutorial = QuestMng.instance.mQuestSeq[QUEST_ID.QUEST_TUTORIAL_01];
			Assert.Equal(QUEST_ID.QUEST_TUTORIAL_01, tutorial.GetComponent<QUEST_TUTORIAL_01>().questID_);
			PlayMakerFSM fsm = tutorial.GetComponent<PlayMakerFSM>();
			// The FSM stops to wait for a tap on the training horse, which is the untrained horse
			// given in the user data above.
			Assert.True(GameRun.RunUntil(() => fsm.ActiveStateName == "TrainingHorseTouchWait"));
		}
	}

	[Fact]
	public void TutorialHelpIsNotOfferedAgainOnceTheServerKeepsItsCommit()
	{
		using (GameRun run = new GameRun()) {
			// The value stays null unless the tutorial info request reaches the server, so the
			// Equal below also proves the request was sent and carried this tutorial's id.
			byte? asked = null;
			run.Server.Answer = (req, rep) => {
				if (rep is TutorialInfoRepPacket) {
					asked = ((TutorialInfoReqPacket)req).mTutorialId;
					((TutorialInfoRepPacket)rep).mTutorialFlag = 1;
				}
				return true;
			};
			run.ToMainMenu();
			// The check asks the server, and the reply's flag of 1 makes it true.
			Assert.True(TutorialManager.checkTutorialID(TutorialManager.TutorialID.VSDATA_RASESELECT));
			Assert.Equal((byte)TutorialManager.TutorialID.VSDATA_RASESELECT, asked);
		}
	}

	// The check of the tutorial help's commit that the server refuses (under maintenance) comes back, the help not
	// known as seen.
	[Fact]
	public void TutorialHelpCheckRefusedByTheServerComesBack()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				if (rep is TutorialInfoRepPacket) {
					((TutorialInfoRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_ERROR_SERVER_MAINTENANCE;
				}
				return true;
			};
			run.ToMainMenu();
			// The check runs on a worker thread with a five-second wait, so a check that never
			// returned would fail the assertion instead of hanging the whole run.
			System.Threading.Tasks.Task<bool> check = System.Threading.Tasks.Task.Run(() => TutorialManager.checkTutorialID(TutorialManager.TutorialID.VSDATA_RASESELECT));
			Assert.True(check.Wait(5000), "the check came back");
			// With the refusal the help counts as not seen, so the check gives false.
			Assert.False(check.Result);
		}
	}

	// The quest of the menu's first button, its prefab (as the player holds it) run by its FSM: its first comment, the check of its clear,
	// the finish proceeded on the server, the reward, and its end; or the error.
	static PlayMakerFSM StartClearedQuest(GameRun run, System.Func<PacketBase, PacketBase, bool> answer)
	{
		// The quest is given as already cleared (mCleared = 1), so its clear check passes and the
		// FSM goes on to the finish.
		GiveQuestInfo(QUEST_ID.QUEST_NORMAL_100, QUEST_TYPE.QUEST_TYPE_NORMAL_0, "QUEST_NORMAL");
		Serve(run, new QuestData[] { new QuestData { mQuestID = QUEST_ID.QUEST_NORMAL_100, mCleared = 1 } }, answer);
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => GameRun.Find<MainMenuQuestMenu>() != null));
		MainMenuQuestMenu menu = GameRun.Find<MainMenuQuestMenu>();
		// One quest in the user data gives exactly one row in the menu's scroll list.
		Assert.True(GameRun.RunUntil(() => menu.scroll_.Count == 1));
		MainMenuQuestItem item = menu.scroll_.GetItem(0).gameObject.GetComponent<MainMenuQuestItem>();
		Assert.Equal(QUEST_ID.QUEST_NORMAL_100, item.questID_);
		// One frame passes before the tap, so the row's button has had a frame since it was built.
		Engine.Step(1f / 30f);
		// Tap retries while a task's indicator locks the input. The quest is asserted as invoked
		// right after it, so the tap itself starts the quest.
		GameRun.Tap(item.button_);
		Assert.True(QuestMng.instance.isInvokeQuest());
		GameObject quest = QuestMng.instance.mQuestSeq[QUEST_ID.QUEST_NORMAL_100];
		Assert.Equal(QUEST_ID.QUEST_NORMAL_100, quest.GetComponent<QUEST_NORMAL>().questID_);
		// The quest's first comment comes up as a dialog. Pressing its first button lets the FSM
		// go on, and the FSM is handed back for the caller to follow.
		Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null));
		CommonDialog dialog = GameRun.Find<CommonDialog>();
		Assert.Equal("QUEST_NORMAL_100", dialog.title_.Text);
		dialog.OnClickButton1();
		return quest.GetComponent<PlayMakerFSM>();
	}

	[Fact]
	public void QuestFromTheMenuIsFinishedOnTheServerAndEnds()
	{
		using (GameRun run = new GameRun()) {
			// The value stays null unless the proceed request arrives, so the Equal below also
			// proves that the finish was sent.
			QUEST_PROCEEDING? asked = null;
			PlayMakerFSM fsm = StartClearedQuest(run, (req, rep) => {
				ProceedQuestRepPacket proceed = rep as ProceedQuestRepPacket;
				if (proceed != null) {
					asked = ((ProceedQuestReqPacket)req).mProceeding;
					// The reply's new quest list holds only quest 101; the assertion at the end
					// checks that it replaces the user's list exactly.
					proceed.mQuestDataLen = 1;
					proceed.mQuestData = new QuestData[] { new QuestData { mQuestID = QUEST_ID.QUEST_NORMAL_101 } };
				}
				return true;
			});
			// The quest's object is destroyed when it ends, and a destroyed Unity object compares
			// equal to null.
			Assert.True(GameRun.RunUntil(() => fsm == null));
			Assert.Equal(QUEST_PROCEEDING.QUEST_PROCEEDING_FINISH, asked);
			Assert.False(QuestMng.instance.isInvokeQuest());
			Assert.Equal(new QUEST_ID[] { QUEST_ID.QUEST_NORMAL_101 }, QuestMng.instance.m_questID);
		}
	}

	[Fact]
	public void QuestFinishRefusedByTheServerEndsInTheNetworkErrorAndTheReboot()
	{
		using (GameRun run = new GameRun()) {
			PlayMakerFSM fsm = StartClearedQuest(run, (req, rep) => {
				if (rep is ProceedQuestRepPacket) {
					((ProceedQuestRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_ALREADY_QUEST_COMPLETED;
				}
				return true;
			});
			// The refused finish moves the FSM into its "Error" state, which shows the dialog
			// checked next.
			Assert.True(GameRun.RunUntil(() => fsm.ActiveStateName == "Error"));
			CommonDialog dialog = GameRun.Find<CommonDialog>();
			Assert.Equal("ネットワークエラー", dialog.title_.Text);
			// Closing the error dialog reloads the Boot scene, which is the reboot.
			dialog.OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Boot)));
		}
	}

	[Fact]
	public void TutorialActionsShowTheirMessageThenChangeTheSceneAndWaitForIt()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			// a tutorial's FSM as its prefab holds it: a message, then a scene change, then the wait for its load
			GameObject go = new GameObject("tutorial");
			// The object stays inactive while its FSM is built, so the FSM does not start before
			// its states and start state are set. Activating it at the end starts it.
			go.SetActive(false);
			// Without this the object would be destroyed along with the main menu when it changes
			// the scene, and the "Wait" state could never finish.
			Object.DontDestroyOnLoad(go);	// as the tutorials keep themselves
			PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
			// The states run in a chain: Message goes on "ok" to Change, Change goes on FINISHED
			// to Wait, and Wait goes on "ok" to Done.
			fsm.Fsm.States = new FsmState[] {
				new FsmState("Message", new FsmStateAction[] { new MessageWindow { m_title = "説明", m_message = "データセンターへ", m_iconText = "" } },
					new FsmTransition[] { new FsmTransition("ok", "Change") }),
				new FsmState("Change", new FsmStateAction[] { new ChangeScene { m_scene = GameContext.Scene.DataCenter } },
					new FsmTransition[] { new FsmTransition("FINISHED", "Wait") }),
				new FsmState("Wait", new FsmStateAction[] { new LoadedScene { m_scene = GameContext.Scene.DataCenter } },
					new FsmTransition[] { new FsmTransition("ok", "Done") }),
				new FsmState("Done", new FsmStateAction[0], new FsmTransition[0]) };
			fsm.Fsm.StartState = "Message";
			go.SetActive(true);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null));
			CommonDialog dialog = GameRun.Find<CommonDialog>();
			Assert.Equal("データセンターへ", dialog.text_.Text);
			dialog.OnClickButton1();	// the OK button as the dialog's prefab wires it
			// The FSM is already in "Wait" right after the click. The scene change's action
			// finishes in the same call, with no frame stepped.
			Assert.Equal("Wait", fsm.ActiveStateName);
			Assert.True(GameRun.RunUntil(() => fsm.ActiveStateName == "Done"));
			Assert.True(GameRun.Loaded(GameContext.Scene.DataCenter));
			// The dialog's object is gone once the scene has changed, and a destroyed Unity object
			// compares equal to null.
			Assert.True(dialog == null);
		}
	}

	[Fact]
	public void DataCenterShowsTheOwnersRecordAndClosesToTheMainMenu()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Scene_DataCenter center = Open<Scene_DataCenter>(GameContext.Scene.DataCenter);
			DataCenterMain main = center.dataCenterMain_.GetComponent<DataCenterMain>();
			// The main panel keeps a reference to the scene that owns it.
			Assert.Same(center, main.parent_);
			Assert.Equal(GameContext.instance.mUserData.mUserName, main.textName_.Text);
			// The friend limit is shown with a leading slash, as "/" followed by GameContext's
			// maximum.
			Assert.Equal("/" + GameContext.instance.getMaxFriends(), main.textFriendMax_.Text);
			center.changeScene(Scene_DataCenter.Scene.Race);
			// Changing to the race scene hides the main panel.
			Assert.False(center.dataCenterMain_.activeSelf);
			// Ending the data center leads back to the main menu scene.
			center.endDataCenter();
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Main)));
		}
	}

	[Fact]
	public void DataCenterRaceRecordsListTheRacesRunAndWon()
	{
		using (GameRun run = new GameRun()) {
			// the race table that the game reads from its data file RaceProgramData: one G1 race on turf
			Resources.sLoaded["UnityEngine.TextAsset:RaceProgramData"] = new TextAsset(RaceTests.ProgramRow(5, "ダービー", "ダービー", DOCMParam.GRADE.RACE_GRADE_G1, false, 0, 2400));
			Serve(run, new QuestData[0], (req, rep) => {
				if (rep is GetUserDataRepPacket) {
					((GetUserDataRepPacket)rep).mUserData.mPlayData.mRaceUseFlag[0] = 1 << 5;	// run and won
					((GetUserDataRepPacket)rep).mUserData.mPlayData.mRaceWinFlag[0] = 1 << 5;
				}
				return true;
			});
			run.ToMainMenu();
			Scene_DataCenter center = Open<Scene_DataCenter>(GameContext.Scene.DataCenter);
			DataCenterMain main = center.dataCenterMain_.GetComponent<DataCenterMain>();
			GameRun.Tap(main.raceButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<DataCenterRaceRecord>() != null));
			// Opening the records hides the main panel, which comes back when they close.
			Assert.False(center.dataCenterMain_.activeSelf);
			DataCenterRaceRecord records = GameRun.Find<DataCenterRaceRecord>();
			Assert.True(GameRun.RunUntil(() => records.panelScrolls_[0].Count == 1));
			DataCenterTicket ticket = records.panelScrolls_[0].GetItem(0).gameObject.GetComponent<DataCenterTicket>();
			Assert.Equal("ダービー", ticket.name_.Text);
			// With one race run and one of them won, the counter reads "1/1".
			Assert.Equal("1/1", records.textCount_.Text);
			GameRun.Tap(records.closeButton_);
			// Closing destroys the record view and shows the main panel again.
			Assert.True(GameRun.RunUntil(() => center.dataCenterMain_.activeSelf && records == null));
		}
	}

	[Fact]
	public void DataCenterSraListsTheGatchaHorsesByRarityWithTheShareGot()
	{
		using (GameRun run = new GameRun()) {
			// the item horse table that the game reads from its data file ItemHorseData: two horses of rarity C
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			// The table starts with its count of 2, followed by each horse's serialized data.
			w.Write(2);
			for (int i = 0; i < 2; i++) {
				// mItemRarity = 1 is the rarity that the test reads back under Grade.C.
				w.Write(new HorseData { mName = "SRA" + i, mItemRarity = 1 }.ToArray());
			}
			Resources.sLoaded["UnityEngine.TextAsset:ItemHorseData"] = new TextAsset(ms.ToArray());
			Serve(run, new QuestData[0], (req, rep) => {
				if (rep is GetUserDataRepPacket) {
					((GetUserDataRepPacket)rep).mUserData.mPlayData.mGatchaHorsePutFlag[0] = (1 << 1) | (1 << 2);	// both in the gatcha
					((GetUserDataRepPacket)rep).mUserData.mPlayData.mGatchaHorseGetFlag[0] = 1 << 1;	// the first one got
				}
				return true;
			});
			run.ToMainMenu();
			Scene_DataCenter center = Open<Scene_DataCenter>(GameContext.Scene.DataCenter);
			GameRun.Tap(center.dataCenterMain_.GetComponent<DataCenterMain>().sraButton_);
			// The SRA view is looked up right after the tap without waiting, so the tap itself
			// creates it.
			DataCenterSRA sra = GameRun.Find<DataCenterSRA>();
			Assert.False(center.dataCenterMain_.activeSelf);
			Assert.True(GameRun.RunUntil(() => sra.panelScrolls_[(int)Scene_DataCenter.Grade.C].Count == 1));
			// Both horses are in the gatcha and one is got, so the text reads 001/002, and 1 of 2
			// is 50%.
			Assert.Equal("001/002 50%", sra.numText_.Text);
			GameRun.Tap(sra.closeButton_);
			// Closing comes back at once, with the main panel active again.
			Assert.True(center.dataCenterMain_.activeSelf);
		}
	}

	// The owner's nickname: the data center's title picker lists the parts that the owner holds on its two drums
	// (their names from the shipped object table), an item pressed on the first drum snaps it, and the OK sends
	// the nickname chosen and shows it.
	[Fact]
	public void DataCenterNicknameChosenOnTheDrumIsSent()
	{
		using (GameRun run = new GameRun()) {
			SetNickNameReqPacket sent = null;
			Serve(run, new QuestData[0], (req, rep) => {
				if (rep is GetUserDataRepPacket) {
					PlayData play = ((GetUserDataRepPacket)rep).mUserData.mPlayData;
					// Read as 32 bits per word, 9 × 32 + 12 = 300 and 12 × 32 + 16 = 400, matching
					// the part numbers named here.
					play.mNickNameFlag[9] = 3 << 12;	// first parts 300 and 301
					play.mNickNameFlag[12] = 3 << 16;	// second parts 400 and 401
					// The nickname currently set is parts 300 and 400.
					play.mNickName = new ushort[] { 300, 400 };
				}
				// Only a nickname request replaces the value, so the last one seen is kept while
				// other requests leave it as it was.
				sent = req as SetNickNameReqPacket ?? sent;
				return true;
			});
			run.ToMainMenu();
			DataCenterMain main = Open<Scene_DataCenter>(GameContext.Scene.DataCenter).dataCenterMain_.GetComponent<DataCenterMain>();
			GameRun.Tap(main.changeRankButton_);
			SellDialog picker = GameRun.Find<SellDialog>();
			UIScrollList first = picker.builder1_.GetComponent<UIScrollList>();
			// The wait ends when each drum lists the two parts the owner holds.
			Assert.True(GameRun.RunUntil(() => first.Count == 2 && picker.builder0_.GetComponent<UIScrollList>().Count == 2));
			// Pressing row 1 of the first drum picks part 301.
			GameRun.Tap(first.GetItem(1).gameObject.GetComponentInChildren<UIButton>());
			Assert.Equal("【不屈の馬主】", picker.comment_.Text);
			GameRun.Tap(picker.ok_);
			Assert.True(GameRun.RunUntil(() => sent != null && main.textNickName_.Text == "不屈の馬主"));
			// Only the first drum changed, so 301 is sent while the second drum keeps 400.
			Assert.Equal(new ushort[] { 301, 400 }, sent.mNickName);
		}
	}

	// The data center's icon button: the clip image scene once the user holds the unlock, else the lock dialog.
	static void TapIconUpload(GameRun run, ushort unlocks)
	{
		// The user's only inventory entry is the icon unlock object, with a count of unlocks,
		// where 0 means it is not held.
		Serve(run, new QuestData[0], (req, rep) => {
			if (rep is GetUserDataRepPacket) {
				((GetUserDataRepPacket)rep).mUserData.mInventoriesLen = 1;
				((GetUserDataRepPacket)rep).mUserData.mInventories = new ObjectData[] { new ObjectData { mObjectType = (ushort)OBJECT_TYPE.UNLOCK_CREATE_OWNER_ICON, mNum = unlocks } };
			}
			return true;
		});
		run.ToMainMenu();
		Scene_DataCenter center = Open<Scene_DataCenter>(GameContext.Scene.DataCenter);
		// One frame passes before the tap. The callers check what the tap led to.
		Engine.Step(1f / 30f);
		GameRun.Tap(center.dataCenterMain_.GetComponent<DataCenterMain>().iconUploadButton_);
	}

	[Fact]
	public void DataCenterIconButtonOpensTheClipImageOnceUnlocked()
	{
		using (GameRun run = new GameRun()) {
			// One unlock is enough to open the clip image scene.
			TapIconUpload(run, 1);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.ClipImage) && GameRun.Find<ImageTest>() != null));
		}
	}

	// The owner's icon: a picture from the device's picker, clipped to 64 by 64, is posted to the icon server (a
	// listener on this machine stands for it), whose answer shows the success dialog.
	[Fact]
	public void ClippedOwnerIconUploadsToTheIconServer()
	{
		// A listener on port 0 gets a free port from the system. Its number is read and the
		// listener stopped, so the HTTP listener can take that port.
		System.Net.Sockets.TcpListener free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		free.Start();
		int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		string posted = null;
		// The using order disposes the run first and the HTTP listener after it.
		using (System.Net.HttpListener icons = new System.Net.HttpListener())
		using (GameRun run = new GameRun()) {
			icons.Prefixes.Add("http://127.0.0.1:" + port + "/");
			icons.Start();
			// The background thread handles requests one after another. When the listener is
			// closed, GetContext throws, the catch ends the loop and the thread ends. Because it
			// is a background thread, it does not keep the test process alive.
			new System.Threading.Thread(() => {
				try {
					while (true) {
						System.Net.HttpListenerContext c = icons.GetContext();
						// The request body is read to the end before the reply is sent.
						c.Request.InputStream.CopyTo(Stream.Null);
						posted = c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath;
						c.Response.Close();
					}
				} catch (System.Exception) {
				}
			}) { IsBackground = true }.Start();
			TapIconUpload(run, 1);
			// The icon server URL is set after the data center has been reached and before the
			// upload.
			GameContext.instance.mIconServerURL = "http://127.0.0.1:" + port;
			ImageTest clip = null;
			Assert.True(GameRun.RunUntil(() => (clip = GameRun.Find<ImageTest>()) != null && GameRun.Find<CommonDialog>() != null), "clip image");
			// A dialog comes up with the clip image and is closed here before the controls are
			// used.
			GameRun.Find<CommonDialog>().OnClickButton1();
			Engine.Step(1f / 30f);
			// Upload stays off until a picture has been clipped.
			Assert.False(clip.upload_.controlIsEnabled);
			GameRun.Tap(clip.buttonPhotoLibrary_);
			GameRun.Tap(clip.clipImage_);
			// Picking from the photo library and then clipping enables Upload within five seconds.
			Assert.True(GameRun.RunUntil(() => clip.upload_.controlIsEnabled, 5), "clipped");
			GameRun.Tap(clip.upload_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null, 5), "uploaded");
			// The listener saw one POST to the icon upload path.
			Assert.Equal("POST /icon/up.php", posted);
			Assert.Contains("OwnerIconSuccess", GameRun.Find<CommonDialog>().text_.Text);
		}
	}

	[Fact]
	public void DataCenterIconButtonStaysLockedWithoutTheUnlock()
	{
		using (GameRun run = new GameRun()) {
			TapIconUpload(run, 0);
			// Without the unlock the lock dialog comes up at once and the scene does not change.
			Assert.NotNull(GameRun.Find<CommonDialog>());
			Engine.Step(1f / 30f);
			Assert.True(GameRun.Loaded(GameContext.Scene.DataCenter));
			Assert.False(GameRun.Loaded(GameContext.Scene.ClipImage));
		}
	}

	[Fact]
	public void AchievementsSwitchToTheDailyMissions()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			AchieveCommon achieve = Open<AchieveCommon>(GameContext.Scene.Achievement);
			// The level loader has to be gone before the buttons are used.
			Assert.True(GameRun.RunUntil(() => !LevelLoader.exist()));
			Engine.Step(1f / 30f);
			GameRun.Tap(achieve.m_ButtonDailyMission);
			Assert.True(achieve.m_ObjDailyMissionScene.activeSelf);
			Assert.False(achieve.m_ObjAchieveScene.activeSelf);
			Assert.Equal("ミッション", achieve.m_SceneTitle.GetComponent<SpriteText>().Text);
			// The missions' button is disabled while its own panel is showing.
			Assert.False(achieve.m_ButtonDailyMission.controlIsEnabled);
			GameRun.Tap(achieve.closeButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Main)));
		}
	}

	[Fact]
	public void MiniGameRunsInGameAndItsCloseButtonReturnsToTheMainMenu()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Scene_MiniGame game = Open<Scene_MiniGame>(GameContext.Scene.MiniGame);
			// The mini game opens in its in-game mode with its close button shown.
			Assert.Equal(CountMania.Mode.InGame, game.countMania_.mode_);
			Assert.True(game.buttonClose_.gameObject.activeSelf);
			GameRun.Tap(game.buttonClose_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Main)));
		}
	}

	[Fact]
	public void TutorialHelpAsksAfterItsPageAndKeepsTheChoice()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			// A fresh device has not seen this help yet.
			Assert.False(TutorialManager.checkTutorialID(TutorialManager.TutorialID.VSDATA_RASESELECT));
			// The help's dialog is up as soon as the call returns, with no frames stepped.
			TutorialManager.startTutorialWIS(TutorialManager.TutorialID.VSDATA_RASESELECT);
			CommonDialog dialog = GameRun.Find<CommonDialog>();
			Assert.Equal("遊び方説明", dialog.title_.Text);
			dialog.OnClickButton1();	// the OK button as the dialog's prefab wires it
			Assert.True(GameRun.RunUntil(() => dialog == null));
			// The choice is kept in PlayerPrefs, which GameRun points at the run's own file.
			Assert.True(TutorialManager.checkPrefsVal(TutorialManager.TutorialID.VSDATA_RASESELECT));
		}
	}

	// The tutorial help's commit that the server refuses (under maintenance): the OK comes back, its dialog closes
	// and the network error reboots the game.
	[Fact]
	public void TutorialHelpCommitRefusedByTheServerEndsInTheReboot()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				if (rep is TutorialCommitRepPacket) {
					((TutorialCommitRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_ERROR_SERVER_MAINTENANCE;
				}
				return true;
			};
			run.ToMainMenu();
			TutorialManager.startTutorialWIS(TutorialManager.TutorialID.VSDATA_RASESELECT);
			CommonDialog dialog = GameRun.Find<CommonDialog>();
			// The OK runs on a worker thread with a five-second wait, so a commit that blocked
			// would fail the assertion instead of hanging.
			Assert.True(System.Threading.Tasks.Task.Run(() => dialog.OnClickButton1()).Wait(5000), "the OK came back");
			// The refused commit closes the dialog and ends in the Boot scene.
			Assert.True(GameRun.RunUntil(() => dialog == null && GameRun.Loaded(GameContext.Scene.Boot)));
		}
	}

	// The item table that the game reads from its data file ObjectInfoData: one object of the test, given before
	// the game starts.
	static void GiveObjectInfo(OBJECT_TYPE type, ObjectParam.OBJECT_CATEGORY category, string name)
	{
		// One record is written: type and category as uints, the name, two empty strings, then
		// four zero ints. It replaces any object table given earlier.
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		w.Write((uint)type);
		w.Write((uint)category);
		w.Write(name);
		w.Write("");
		w.Write("");
		for (int i = 0; i < 4; i++) {
			w.Write(0);
		}
		Resources.sLoaded["UnityEngine.TextAsset:ObjectInfoData"] = new TextAsset(ms.ToArray());
	}

	[Fact]
	public void DailyMissionListFromTheServerIsShownAndAClearedMissionsRewardReceived()
	{
		using (GameRun run = new GameRun()) {
			GiveObjectInfo(OBJECT_TYPE.OBJ_TYPE_CP, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_POINT, "CP");
			uint? received = null;
			Serve(run, new QuestData[0], (req, rep) => {
				GetMissionInfoRepPacket missions = rep as GetMissionInfoRepPacket;
				if (missions != null) {
					MissionInfo cleared = new MissionInfo { mMissionTitle = "毎日レース", mMissionString = "レースに出よう" };
					cleared.mMissionCore.mMissionID = 7;
					// Flag bits 1 and 4 together give 5.
					cleared.mMissionCore.mFlags = 1 | 4;	// open and cleared, its reward not yet taken
					cleared.mReward[0].mObjectType = (ushort)OBJECT_TYPE.OBJ_TYPE_CP;
					cleared.mReward[0].mNum = 100;
					missions.mMissionInfosLen = 1;
					missions.mMissionInfos = new MissionInfo[] { cleared };
				}
				if (req is ReceiveMissionRewardReqPacket) {
					received = ((ReceiveMissionRewardReqPacket)req).mMissionID;
				}
				return true;
			});
			run.ToMainMenu();
			// The mission list is fetched on the way to the main menu. The slot is checked for
			// null before its id is read.
			Assert.True(GameRun.RunUntil(() => GameContext.instance.mMissionInfo[0] != null && GameContext.instance.mMissionInfo[0].mMissionCore.mMissionID == 7));
			AchieveCommon achieve = Open<AchieveCommon>(GameContext.Scene.Achievement);
			Assert.True(GameRun.RunUntil(() => !LevelLoader.exist()));
			Engine.Step(1f / 30f);
			GameRun.Tap(achieve.m_ButtonDailyMission);
			DailyMission list = achieve.m_ObjDailyMissionScene.GetComponent<DailyMission>();	// as the scene's mission panel holds it
			Assert.True(GameRun.RunUntil(() => list.scroll_.Count == 1));
			DailyMissionEntry entry = list.scroll_.GetItem(0).gameObject.GetComponent<DailyMissionEntry>();
			Assert.Equal("レースに出よう", entry.comment_.Text);
			// The receive button is the entry's child that was instantiated from buttonPrefab_,
			// found by the "(Clone)" name given to such copies.
			GameRun.Tap(entry.transform.Find("buttonPrefab_(Clone)").GetComponent<UIButton>());	// the receive button
			// The uint? is compared with 7 through the lifted operator, so the comparison stays
			// false while no request has arrived.
			Assert.True(GameRun.RunUntil(() => received == 7));
		}
	}

	[Fact]
	public void DailyMissionRewardReceivedMarksTheMissionReceivedOnce()
	{
		using (GameRun run = new GameRun()) {
			GiveObjectInfo(OBJECT_TYPE.OBJ_TYPE_CP, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_POINT, "CP");
			Serve(run, new QuestData[0], (req, rep) => {
				GetMissionInfoRepPacket missions = rep as GetMissionInfoRepPacket;
				if (missions != null) {
					MissionInfo cleared = new MissionInfo { mMissionTitle = "毎日レース", mMissionString = "レースに出よう" };
					cleared.mMissionCore.mMissionID = 7;
					cleared.mMissionCore.mFlags = 1 | 4;
					cleared.mReward[0].mObjectType = (ushort)OBJECT_TYPE.OBJ_TYPE_CP;
					cleared.mReward[0].mNum = 100;
					missions.mMissionInfosLen = 1;
					missions.mMissionInfos = new MissionInfo[] { cleared };
				}
				return true;
			});
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => GameContext.instance.mMissionInfo[0] != null && GameContext.instance.mMissionInfo[0].mMissionCore.mMissionID == 7));
			AchieveCommon achieve = Open<AchieveCommon>(GameContext.Scene.Achievement);
			Assert.True(GameRun.RunUntil(() => !LevelLoader.exist()));
			Engine.Step(1f / 30f);
			GameRun.Tap(achieve.m_ButtonDailyMission);
			DailyMission list = achieve.m_ObjDailyMissionScene.GetComponent<DailyMission>();
			Assert.True(GameRun.RunUntil(() => list.scroll_.Count == 1));
			DailyMissionEntry entry = list.scroll_.GetItem(0).gameObject.GetComponent<DailyMissionEntry>();
			GameRun.Tap(entry.transform.Find("buttonPrefab_(Clone)").GetComponent<UIButton>());
			// Receiving shows the reward dialog, CampaignCommon, and its button ends the sequence.
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CampaignCommon>() != null));
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<CampaignCommon>().button_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqDailyMission>() == null));
			// The flags go from 1 | 4 = 5 to 1 | 4 | 8 = 13, so receiving adds only bit 8.
			Assert.Equal(1u | 4u | 8u, GameContext.instance.mMissionInfo[0].mMissionCore.mFlags);	// received, nothing else
		}
	}

	[Fact]
	public void EventNoticeRunsOverTheMainMenuOnceARegionIsReachedAndItsBannersAreIn()
	{
		using (GameRun run = new GameRun())
		using (System.Net.HttpListener banners = new System.Net.HttpListener()) {
			// the event server's banner list (its images are not there)
			int port = new System.Random().Next(20000, 30000);
			banners.Prefixes.Add("http://127.0.0.1:" + port + "/");
			banners.Start();
			System.Threading.Tasks.Task.Run(() => {
				// When the listener is stopped, GetContext throws HttpListenerException and the
				// task returns.
				while (banners.IsListening) {
					System.Net.HttpListenerContext c;
					try { c = banners.GetContext(); } catch (System.Net.HttpListenerException) { return; }
					// Only the banner fetch path gets a one-line list. Any other path gets an
					// empty body and 404, so banner images are never found.
					byte[] body = System.Text.Encoding.UTF8.GetBytes(c.Request.Url.AbsolutePath.EndsWith("doc_banner_fetch.php") ? "type=0 id=1 ord=0 url=event\n" : "");
					c.Response.StatusCode = body.Length > 0 ? 200 : 404;
					c.Response.OutputStream.Write(body, 0, body.Length);
					c.Response.Close();
				}
			});
			// the event: 500 km run, the region ending at 300 reached and not yet rewarded, the next one ends at 1000
			Serve(run, new QuestData[0], (req, rep) => {
				if (rep is GetEventOverAllPointRepPacket) {
					((GetEventOverAllPointRepPacket)rep).mEventID = 3;
					((GetEventOverAllPointRepPacket)rep).mOverAllPoint = 500;
				}
				if (rep is GetEventOverAllInfoRepPacket) {
					((GetEventOverAllInfoRepPacket)rep).mOverAllRewardDataLen = 1;
					((GetEventOverAllInfoRepPacket)rep).mOverAllRewardData = new EventOverAllRewardData[] { new EventOverAllRewardData { mOverAllRewardPoint = 800 } };
				}
				if (rep is GetEventOverAllRegionPointRepPacket) {
					((GetEventOverAllRegionPointRepPacket)rep).EventOverAllRegionRewardDataLen = 2;
					((GetEventOverAllRegionPointRepPacket)rep).mRegionRewardData = new EventOverAllRegionRewardData[] {
						new EventOverAllRegionRewardData { mRegionId = 1, mRegionName = "札幌", mRankU = 300 },
						new EventOverAllRegionRewardData { mRegionId = 2, mRegionName = "東京", mRankL = 300, mRankU = 1000 } };
				}
				return true;
			});
			// The flag is set before ToMainMenu as well, so it holds when the menu first checks
			// for the notice.
			GameStatic.setPrefBool(GameStatic.PrefKey.ClubTutorial, true);	// the club tutorial was seen: the notice may run
			run.ToMainMenu();
			// The event server URL is set after the menu is reached and before the notice fetches
			// its banners.
			GameContext.instance.mEventServerURL = "http://127.0.0.1:" + port + "/";
			Scene_MainMenu menu = GameRun.Find<Scene_MainMenu>();
			EventOverAllNotice notice = menu.eventOverAllNotice_.GetComponent<EventOverAllNotice>();	// as the scene holds it
			Assert.True(GameRun.RunUntil(() => menu.eventOverAllNotice_.activeSelf));
			// The point reached, 500, lies inside the second region (300 to 1000), so the text
			// names that region.
			Assert.Equal("次の東京突破報酬まで", notice.textEventOverAllPoint.Text);
			// The reward at 800 minus the 500 km run leaves 300 km.
			Assert.EndsWith("300km", notice.textEventOverAllNextRewardPointDiff.Text);	// to the reward at 800
			// The notice hides itself once its move has ended.
			Assert.True(GameRun.RunUntil(() => notice.GeIsMoveEnd()));
			Assert.False(menu.eventOverAllNotice_.activeSelf);
		}
	}

	[Fact]
	public void DailyMissionRewardIsReceivedFromTheServerAndItsDialogFinishes()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			// the reward dialog's prefab: a mask button holding CampaignCommon and its OK button
			GameObject prefab = new GameObject("dialog");
			prefab.AddComponent<UIButton>();
			CampaignCommon common = prefab.AddComponent<CampaignCommon>();
			common.button_ = new GameObject("button_").AddComponent<UIButton>();
			common.button_.transform.parent = prefab.transform;
			SeqDailyMission seq = new GameObject("seq").AddComponent<SeqDailyMission>();
			seq.dialogPrefab_ = prefab;
			DailyMissionParam.OneMissionInfo info = new DailyMissionParam.OneMissionInfo();
			info.mMissionCore.mMissionID = 7;
			info.mReward.mObjectType = 1;
			bool? finished = null;
			// The callback's argument records whether the reward was received. It stays null until
			// the sequence finishes.
			seq.set(info, success => finished = success);
			Assert.True(GameRun.RunUntil(() => seq.GetComponentInChildren<CampaignCommon>() != null));
			CampaignCommon dialog = seq.GetComponentInChildren<CampaignCommon>();
			Engine.Step(1f / 30f);
			GameRun.Tap(dialog.button_);
			// The OK of the reward dialog calls back with true.
			Assert.True(finished);
		}
	}

	[Fact]
	public void DailyMissionRewardRefusedByTheServerShowsItsCodeAndFinishesUnreceived()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				if (rep is ReceiveMissionRewardRepPacket) {
					((ReceiveMissionRewardRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_MISSION_CHANGED;
				}
				return true;
			};
			run.ToMainMenu();
			SeqDailyMission seq = new GameObject("seq").AddComponent<SeqDailyMission>();
			DailyMissionParam.OneMissionInfo info = new DailyMissionParam.OneMissionInfo();
			info.mMissionCore.mMissionID = 7;
			bool? finished = null;
			seq.set(info, success => finished = success);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null));
			CommonDialog dialog = GameRun.Find<CommonDialog>();
			// The error dialog shows the reply code's enum name.
			Assert.Equal(SERVER_RESULT.SERVER_RESULT_NG_MISSION_CHANGED.ToString(), dialog.text_.Text);
			Assert.Null(GameRun.Find<CampaignCommon>());	// no reward shown
			dialog.OnClickButton1();
			// The OK of the error dialog calls back with false, with no reward shown before it.
			Assert.False(finished);
		}
	}

	[Fact]
	public void VsBonusShowsTheStreakUntilItsTimeEnds()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameStatic.setWinCount(3, GameStatic.PrefKey.VSWinCount);
			// The streak's time ends one second from now.
			GameStatic.setWinTime(DOCMTimeUtil.UTCToSecNow() + 1, GameStatic.PrefKey.VSWinTime);
			GameObject go = new GameObject("vsBonus");
			MainVSBonus bonus = go.AddComponent<MainVSBonus>();
			bonus.text_ = new GameObject("text").AddComponent<SpriteText>();
			Engine.Step(1f / 30f);
			// After one frame the text shows the streak of 3.
			Assert.Equal("3連勝中！", bonus.text_.Text);
			// The bonus object destroys itself once its time is over, and the streak is then reset
			// to 0.
			Assert.True(GameRun.RunUntil(() => go == null));
			Assert.Equal(0, GameStatic.getWinCount(GameStatic.PrefKey.VSWinCount));
		}
	}

	[Fact]
	public void TimeBonusOutsideItsEventDropsTheStreak()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameStatic.setWinCount(2, GameStatic.PrefKey.WinCount);
			TimeBonus bonus = new GameObject("timeBonus").AddComponent<TimeBonus>();
			// Outside its event, initialize drops the count of 2 to 0, hides the object and leaves
			// the ratio text empty.
			bonus.initialize();
			Assert.False(TimeBonus.isTimeBonus());
			Assert.Equal(0, GameStatic.getWinCount(GameStatic.PrefKey.WinCount));
			Assert.False(bonus.gameObject.activeSelf);
			Assert.Equal(string.Empty, bonus.getRatioString());
		}
	}

	[Fact]
	public void QuestStartIsProceededOnTheServerAndItsFsmGoesOn()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			// The user's quest list is replaced, so it holds the id that QuestBase is given below.
			GameContext.instance.mUserData.mQuestData = new _NetTask.QuestData[] { new _NetTask.QuestData { mQuestID = _NetTask.QUEST_ID.QUEST_TUTORIAL_01 } };
			// a quest's prefab: its QuestBase and a PlayMaker FSM whose states reach it through ActionProxy
			GameObject go = new GameObject("quest");
			// The object stays inactive until its FSM is fully built, and activating it starts the
			// FSM.
			go.SetActive(false);
			go.AddComponent<QuestBase>().questID_ = _NetTask.QUEST_ID.QUEST_TUTORIAL_01;
			PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
			fsm.Fsm.States = new FsmState[] {
				new FsmState("StartProceedQuest",
					new FsmStateAction[] { new ActionProxy { componentName_ = "QuestBase" } },
					new FsmTransition[] { new FsmTransition("ok", "Joined") }),
				new FsmState("Joined", new FsmStateAction[0], new FsmTransition[0]) };
			fsm.Fsm.StartState = "StartProceedQuest";
			go.SetActive(true);
			// Reaching "Joined" means the proxy's state sent "ok" once the server had answered.
			Assert.True(GameRun.RunUntil(() => fsm.ActiveStateName == "Joined"));
		}
	}

	// A field quest's mask: all of it on covers the map, all of it off hides it again (the tutorials' allMask).
	[Fact]
	public void FieldQuestsMaskOffHidesTheMask()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameObject mask = new GameObject("mask");
			mask.AddComponent<MapUnitMaskScript>().collisionPlus = new GameObject("collisionPlus");
			FieldQuestBase quest = new GameObject("quest").AddComponent<FieldQuestBase>();
			quest.mMapUnitMaskObj = mask;
			// The test expects the mask that makeMask builds as the quest's first child.
			quest.makeMask();
			// All on shows that child, and all off hides it again.
			quest.allMask(true);
			Assert.True(quest.transform.GetChild(0).gameObject.activeSelf);
			quest.allMask(false);
			Assert.False(quest.transform.GetChild(0).gameObject.activeSelf);
		}
	}

	// PlayAnimationLayer on an object without the horse model's child (model/_0UMA_NULL): its body clip's end still
	// moves the FSM on.
	[Fact]
	public void PlayAnimationLayerEndsItsStateOnAnObjectWithoutTheModelsChild()
	{
		using (GameRun run = new GameRun()) {
			GameObject go = new GameObject("actor");
			go.SetActive(false);
			Object.DontDestroyOnLoad(go);
			// The Animation has no "face" or "body" clips, and the FSM still has to reach "End"
			// within two seconds.
			go.AddComponent<Animation>();
			PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
			fsm.Fsm.States = new FsmState[] {
				new FsmState("Play", new FsmStateAction[] { new PlayAnimationLayer { gameObject = new FsmOwnerDefault(), faceAnimName = "face",
						bodyAnimName = "body", bodyWrapMode = WrapMode.Default, finishEvent = new FsmEvent("end") } },
					new FsmTransition[] { new FsmTransition("end", "End") }),
				new FsmState("End", new FsmStateAction[0], new FsmTransition[0]) };
			fsm.Fsm.StartState = "Play";
			go.SetActive(true);
			Assert.True(GameRun.RunUntil(() => fsm.ActiveStateName == "End", 2));
		}
	}

	// PlayAnimationLayer entered again after the model's child (model/_0UMA_NULL) moved between its runs: the move
	// made while it was out of the state is not gathered as the child's motion.
	[Fact]
	public void PlayAnimationLayerEnteredAgainFollowsTheChildFromWhereItStands()
	{
		using (GameRun run = new GameRun()) {
			GameObject go = new GameObject("actor");
			go.SetActive(false);
			Object.DontDestroyOnLoad(go);
			go.AddComponent<Animation>();
			GameObject model = new GameObject("model");
			// The model is built as model/_0UMA_NULL under the actor, which is the child that
			// PlayAnimationLayer follows.
			model.transform.parent = go.transform;
			GameObject child = new GameObject("_0UMA_NULL");
			child.transform.parent = model.transform;
			PlayAnimationLayer play = new PlayAnimationLayer { gameObject = new FsmOwnerDefault(), faceAnimName = "face",
				bodyAnimName = "body", bodyWrapMode = WrapMode.Loop };
			PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
			fsm.Fsm.States = new FsmState[] {
				new FsmState("Play", new FsmStateAction[] { play }, new FsmTransition[] { new FsmTransition("stop", "Idle") }),
				new FsmState("Idle", new FsmStateAction[0], new FsmTransition[] { new FsmTransition("again", "Play") }) };
			fsm.Fsm.StartState = "Play";
			go.SetActive(true);
			// The FSM spends one frame in "Play", then leaves it.
			Engine.Step(1f / 30f);
			fsm.Fsm.Event("stop");
			// The child moves 2 along z while the FSM is outside "Play".
			child.transform.position = new Vector3(0, 0, 2);
			fsm.Fsm.Event("again");
			Engine.Step(1f / 30f);
			Assert.Equal("Play", fsm.ActiveStateName);
			// On entering again, mPos starts from where the child stands, so the 2 along z is not
			// counted and mPos stays zero.
			Assert.Equal(Vector3.zero, play.mPos);
		}
	}

	// The race tutorial's end (Tutorial_03's sendRaceResult, the auto tutorial's result that the race left in
	// GameContext): a refused result still lets its FSM go on.
	[Fact]
	public void RaceTutorialGoesOnWhenTheServerRefusesItsResult()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				if (rep is SendRaceResultRepPacket) {
					((SendRaceResultRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				return true;
			};
			run.ToMainMenu();
			// The user holds one horse, with id 77.
			GameContext.instance.mUserData.mHorseData = new HorseData[] { new HorseData { mUniqueID = 77, mName = "first" } };
			// An empty result packet is left in GameContext as the race's result.
			GameContext.instance.m_raceResultPacket = new SendRaceResultReqPacket();
			GameObject go = new GameObject("TUTORIAL_03_1");
			go.SetActive(false);
			go.AddComponent<Tutorial_03>();
			PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
			fsm.Fsm.States = new FsmState[] {
				new FsmState("sendRaceResult",
					new FsmStateAction[] { new ActionProxy { componentName_ = "Tutorial_03" } },
					new FsmTransition[] { new FsmTransition("ok", "End") }),
				new FsmState("End", new FsmStateAction[0], new FsmTransition[0]) };
			fsm.Fsm.StartState = "sendRaceResult";
			go.SetActive(true);
			Assert.True(GameRun.RunUntil(() => fsm.ActiveStateName == "End"));
			// After the refusal the task is cleared and the FSM has still gone on to "End".
			Assert.Null(go.GetComponent<Tutorial_03>().resultTask_);
		}
	}

	[Fact]
	public void OwnerRankRewardsAreFetchedFromTheServerAndTheSequenceFinishes()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameObject go = new GameObject("seqOwnerRankUp");
			// The object stays inactive while both sound objects are attached, so the sequence
			// starts with them in place.
			go.SetActive(false);
			SeqOwnerRankUp seq = go.AddComponent<SeqOwnerRankUp>();
			seq.owner_rank_up_ = new GameObject("owner_rank_up");
			seq.owner_rank_up_.AddComponent<AudioSource>();
			seq.owner_rank_down_ = new GameObject("owner_rank_down");
			seq.owner_rank_down_.AddComponent<AudioSource>();
			go.SetActive(true);
			bool finished = false;
			// The sequence fetches the rewards for the ranks 1 to 2, and its callback marks the
			// end.
			seq.start(SeqOwnerRankUp.SeqMode.GetReward, 1, 2, rewards => finished = true);
			Assert.True(GameRun.RunUntil(() => finished));
		}
	}

	[Fact]
	public void OwnerRankUpShowsTheGoneSceneOnlyWhenTheRankPassesSix()
	{
		// getMode is static and needs no GameRun: 6 to 7 is UpGone, 2 to 3 is UpFirst, 8 to 9 is
		// None, and an unchanged rank 4 is None.
		Assert.Equal(SeqOwnerRankUp.SeqMode.UpGone, SeqOwnerRankUp.getMode(6, 7));
		Assert.Equal(SeqOwnerRankUp.SeqMode.UpFirst, SeqOwnerRankUp.getMode(2, 3));
		Assert.Equal(SeqOwnerRankUp.SeqMode.None, SeqOwnerRankUp.getMode(8, 9));
		Assert.Equal(SeqOwnerRankUp.SeqMode.None, SeqOwnerRankUp.getMode(4, 4));
	}
}
