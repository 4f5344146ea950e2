using System.IO;
using UnityEngine;
using Xunit;
using _NetTask;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

// The guide's screens from the main menu: the data center, the achievements with the daily missions,
// the mini game, the tutorial help, the time and VS bonuses; and the owner rank's rule.
[Collection("Engine")]
public class GuideTests
{
	static T Open<T>(GameContext.Scene scene) where T : MonoBehaviour
	{
		GameContext.instance.ChangeScene(scene);
		Assert.True(GameRun.RunUntil(() => GameRun.Loaded(scene) && GameRun.Find<T>() != null), scene.ToString());
		Engine.Step(1f / 30f);
		return GameRun.Find<T>();
	}

	// The quest table that the game reads from its data file QuestInfoData (not among the files here): the test's
	// quests, each with its type and prefab; given before the game starts.
	static void GiveQuestInfo(params object[] quests)
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter w = new BinaryWriter(ms);
		for (int i = 0; i < quests.Length; i += 3) {
			w.Write((int)(QUEST_ID)quests[i]);
			w.Write((int)(QUEST_TYPE)quests[i + 1]);
			w.Write(quests[i].ToString());
			w.Write("");
			w.Write((string)quests[i + 2]);
			for (int p = 0; p < 10; p++) {
				w.Write(0u);
			}
		}
		Resources.sLoaded["UnityEngine.TextAsset:QuestInfoData"] = new TextAsset(ms.ToArray());
	}

	// The server as the guide's jobs need it: the user's quests in the user data, and each owner rank reward that
	// the main menu claims kept as taken in the achievement flags (else the menu asks again and never goes on to
	// its quests); then the test's own answer, if any.
	static void Serve(GameRun run, QUEST_ID[] quests, System.Func<PacketBase, PacketBase, bool> answer = null)
	{
		int[] flags = new int[34];
		run.Server.Answer = (req, rep) => {
			GetUserDataRepPacket user = rep as GetUserDataRepPacket;
			if (user != null) {
				user.mUserData.mQuestDataLen = (uint)quests.Length;
				user.mUserData.mQuestData = System.Array.ConvertAll(quests, id => new QuestData { mQuestID = id });
			}
			AchievementRepPacket achieved = rep as AchievementRepPacket;
			if (achieved != null) {
				int id = (int)((AchievementReqPacket)req).mAchievementID;
				flags[id / 32] |= 1 << (id % 32);
				achieved.mAchievementFlag = (int[])flags.Clone();
			}
			return answer == null || answer(req, rep);
		};
	}

	[Fact]
	public void NewUsersTutorialIsInvokedOnTheMainMenu()
	{
		using (GameRun run = new GameRun()) {
			GiveQuestInfo(QUEST_ID.QUEST_TUTORIAL_01, QUEST_TYPE.QUEST_TYPE_TUTORIAL, "QUEST_TUTORIAL_01");
			Serve(run, new QUEST_ID[] { QUEST_ID.QUEST_TUTORIAL_01 });
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => QuestMng.exist() && QuestMng.instance.isInvokeTutorial()));
			Assert.Equal(QUEST_ID.QUEST_TUTORIAL_01, QuestMng.instance.getInvokedTutorial());
			Assert.Equal(QUEST_ID.QUEST_TUTORIAL_01, QuestMng.instance.mQuestSeq[QUEST_ID.QUEST_TUTORIAL_01].GetComponent<QuestBase>().questID_);
		}
	}

	[Fact]
	public void TutorialActionsShowTheirMessageThenChangeTheSceneAndWaitForIt()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			// a tutorial's FSM as its prefab holds it: a message, then a scene change, then the wait for its load
			GameObject go = new GameObject("tutorial");
			go.SetActive(false);
			Object.DontDestroyOnLoad(go);	// as the tutorials keep themselves
			PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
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
			Assert.Equal("Wait", fsm.ActiveStateName);
			Assert.True(GameRun.RunUntil(() => fsm.ActiveStateName == "Done"));
			Assert.True(GameRun.Loaded(GameContext.Scene.DataCenter));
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
			Assert.Same(center, main.parent_);
			Assert.Equal(GameContext.instance.mUserData.mUserName, main.textName_.Text);
			Assert.Equal("/" + GameContext.instance.getMaxFriends(), main.textFriendMax_.Text);
			center.changeScene(Scene_DataCenter.Scene.Race);
			Assert.False(center.dataCenterMain_.activeSelf);
			center.endDataCenter();
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Main)));
		}
	}

	[Fact]
	public void AchievementsSwitchToTheDailyMissions()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			AchieveCommon achieve = Open<AchieveCommon>(GameContext.Scene.Achievement);
			Assert.True(GameRun.RunUntil(() => !LevelLoader.exist()));
			Engine.Step(1f / 30f);
			GameRun.Tap(achieve.m_ButtonDailyMission);
			Assert.True(achieve.m_ObjDailyMissionScene.activeSelf);
			Assert.False(achieve.m_ObjAchieveScene.activeSelf);
			Assert.Equal("ミッション", achieve.m_SceneTitle.GetComponent<SpriteText>().Text);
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
			Assert.False(TutorialManager.checkTutorialID(TutorialManager.TutorialID.VSDATA_RASESELECT));
			TutorialManager.startTutorialWIS(TutorialManager.TutorialID.VSDATA_RASESELECT);
			CommonDialog dialog = GameRun.Find<CommonDialog>();
			Assert.Equal("遊び方説明", dialog.title_.Text);
			dialog.OnClickButton1();	// the OK button as the dialog's prefab wires it
			Assert.True(GameRun.RunUntil(() => dialog == null));
			Assert.True(TutorialManager.checkPrefsVal(TutorialManager.TutorialID.VSDATA_RASESELECT));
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
			seq.set(info, success => finished = success);
			Assert.True(GameRun.RunUntil(() => seq.GetComponentInChildren<CampaignCommon>() != null));
			CampaignCommon dialog = seq.GetComponentInChildren<CampaignCommon>();
			Engine.Step(1f / 30f);
			GameRun.Tap(dialog.button_);
			Assert.True(finished);
		}
	}

	[Fact]
	public void VsBonusShowsTheStreakUntilItsTimeEnds()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameStatic.setWinCount(3, GameStatic.PrefKey.VSWinCount);
			GameStatic.setWinTime(DOCMTimeUtil.UTCToSecNow() + 1, GameStatic.PrefKey.VSWinTime);
			GameObject go = new GameObject("vsBonus");
			MainVSBonus bonus = go.AddComponent<MainVSBonus>();
			bonus.text_ = new GameObject("text").AddComponent<SpriteText>();
			Engine.Step(1f / 30f);
			Assert.Equal("3連勝中！", bonus.text_.Text);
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
			GameContext.instance.mUserData.mQuestData = new _NetTask.QuestData[] { new _NetTask.QuestData { mQuestID = _NetTask.QUEST_ID.QUEST_TUTORIAL_01 } };
			// a quest's prefab: its QuestBase and a PlayMaker FSM whose states reach it through ActionProxy
			GameObject go = new GameObject("quest");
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
			Assert.True(GameRun.RunUntil(() => fsm.ActiveStateName == "Joined"));
		}
	}

	[Fact]
	public void OwnerRankRewardsAreFetchedFromTheServerAndTheSequenceFinishes()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameObject go = new GameObject("seqOwnerRankUp");
			go.SetActive(false);
			SeqOwnerRankUp seq = go.AddComponent<SeqOwnerRankUp>();
			seq.owner_rank_up_ = new GameObject("owner_rank_up");
			seq.owner_rank_up_.AddComponent<AudioSource>();
			seq.owner_rank_down_ = new GameObject("owner_rank_down");
			seq.owner_rank_down_.AddComponent<AudioSource>();
			go.SetActive(true);
			bool finished = false;
			seq.start(SeqOwnerRankUp.SeqMode.GetReward, 1, 2, rewards => finished = true);
			Assert.True(GameRun.RunUntil(() => finished));
		}
	}

	[Fact]
	public void OwnerRankUpShowsTheGoneSceneOnlyWhenTheRankPassesSix()
	{
		Assert.Equal(SeqOwnerRankUp.SeqMode.UpGone, SeqOwnerRankUp.getMode(6, 7));
		Assert.Equal(SeqOwnerRankUp.SeqMode.UpFirst, SeqOwnerRankUp.getMode(2, 3));
		Assert.Equal(SeqOwnerRankUp.SeqMode.None, SeqOwnerRankUp.getMode(8, 9));
		Assert.Equal(SeqOwnerRankUp.SeqMode.None, SeqOwnerRankUp.getMode(4, 4));
	}
}
