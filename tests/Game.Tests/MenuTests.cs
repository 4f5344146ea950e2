using System;
using System.IO;
using UnityEngine;
using Xunit;
using _NetTask;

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

	// The owner's facilities as GetUserData gives them (with DP to spend), and the object table's rows of their
	// types and of their next grade; then answers the other requests with the given answer, if any.
	static void GiveFacilities(GameRun run, Func<PacketBase, PacketBase, bool> answer, params FacilityData[] facilities)
	{
		MapManagerScript.destroyFacilitys();
		Assert.True(GameRun.RunUntil(() => GameContext.Exists()), "context");
		MemoryStream objects = new MemoryStream();
		BinaryWriter w = new BinaryWriter(objects);
		foreach (FacilityData f in facilities) {
			for (int grade = 0; grade < 2; grade++) {
				w.Write((uint)f.mType + (uint)grade);
				w.Write((uint)ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY);
				w.Write("Facility" + f.mType); w.Write("text"); w.Write("icon");
				w.Write(0); w.Write(0); w.Write(0); w.Write(0);
			}
		}
		GameContext.instance.mObjectParam.ObjectInfoInit(objects.ToArray());
		run.Server.Answer = (req, rep) => {
			GetUserDataRepPacket user = rep as GetUserDataRepPacket;
			if (user != null) {
				user.mUserData.mFacilitiesLen = (uint)facilities.Length;
				user.mUserData.mFacilities = facilities;
				user.mUserData.mGamePoint.mDP = 100000;
				return true;
			}
			return answer == null || answer(req, rep);
		};
	}

	static FacilityData Facility(uint id, OBJECT_TYPE type, int x, int y)
	{
		return new FacilityData { mFacID = id, mType = (ushort)type, mLevel = 1, mPosX = (sbyte)x, mPosY = (sbyte)y };
	}

	// The map builds the owner's facilities from the user data, a ring around the map's centre at a time.
	[Fact]
	public void MapBuildsTheOwnersFacilities()
	{
		using (GameRun run = new GameRun()) {
			GiveFacilities(run, null, Facility(1, OBJECT_TYPE.TRAIN_POOL, 0, 0), Facility(2, OBJECT_TYPE.TRAIN_DIRT_S, -30, 20));
			ToCommonMenu(run);
			MapManagerScript map = MapManagerScript.getInstance();
			Assert.True(GameRun.RunUntil(() => map.getUnitObject(2) != null, 5), "far facility " + map.getCenterIndex().x + "," + map.getCenterIndex().y);
			GameObject far = map.getUnitObject(2);
			Assert.Equal("/UnitGroup", "/" + far.transform.parent.name);
			Assert.Equal(-30, far.GetComponent<FacilityUI>().mFacilityData.mPosX);
			Assert.NotNull(map.getUnitObject(1));
		}
	}

	static FacilityUI ToFacility(GameRun run, uint id)
	{
		ToCommonMenu(run);
		MapManagerScript map = MapManagerScript.getInstance();
		Assert.True(GameRun.RunUntil(() => map.getUnitObject((int)id) != null, 5), "facility");
		Engine.Step(1f / 30f);
		return map.getUnitObject((int)id).GetComponent<FacilityUI>();
	}

	// The facility's grade-up: its panel's right button, the confirm dialog's OK, the grade-up panel's OK (its
	// button calls the map's isOKButton); the construction request names the facility and the server's answer
	// is the owner's facility now.
	[Fact]
	public void GradeUpSendsTheConstructionAndTakesTheAnswer()
	{
		using (GameRun run = new GameRun()) {
			FacilityConstructionReqPacket sent = null;
			GiveFacilities(run, (req, rep) => {
				if (req is FacilityConstructionReqPacket) {
					sent = (FacilityConstructionReqPacket)req;
					((FacilityConstructionRepPacket)rep).mFacilityData = Facility(sent.mLevelUpFacID, OBJECT_TYPE.TRAIN_POOL, sent.mPosX, sent.mPosY);
					((FacilityConstructionRepPacket)rep).mFacilityData.mLevel = 2;
				}
				return true;
			}, Facility(1, OBJECT_TYPE.TRAIN_POOL, 0, 0));
			FacilityUI facility = ToFacility(run, 1);
			facility.setTapAction(FacilityUI.UNIT_ACTION_TYPE.UAT_GRADEUP, FacilityUI.UNIT_ACTION_TYPE.BUTTON_R);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null, 2), "confirm");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MapUnitGradeUpScript>() != null, 2), "grade-up");
			Engine.Step(1f / 30f);
			Engine.Step(1f / 30f);
			MapManagerScript.getInstance().isOKButton();
			Assert.True(GameRun.RunUntil(() => sent != null && GameContext.instance.mUserData.mFacilities[0].mLevel == 2, 5), "sent");
			Assert.Equal(1u, sent.mLevelUpFacID);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MapUnitGradeUpScript>() == null, 5), "ends");
		}
	}

	// A grade-up that the owner's DP doesn't cover is refused (its dialog's row is not in this dialog table, so
	// none shows) and nothing is sent; one that the server refuses shows the server's error and the facility
	// keeps its grade.
	[Fact]
	public void GradeUpIsRefusedWithoutDPAndUndoneOnAServerError()
	{
		using (GameRun run = new GameRun()) {
			int sent = 0;
			GiveFacilities(run, (req, rep) => {
				if (req is FacilityConstructionReqPacket) {
					sent++;
					((FacilityConstructionRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_DP_NOT_ENOUGH;
				}
				return true;
			}, Facility(1, OBJECT_TYPE.TRAIN_POOL, 0, 0));
			FacilityUI facility = ToFacility(run, 1);
			GameContext.instance.mUserData.mGamePoint.mDP = 0;
			facility.setTapAction(FacilityUI.UNIT_ACTION_TYPE.UAT_GRADEUP, FacilityUI.UNIT_ACTION_TYPE.BUTTON_R);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null, 2), "confirm");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => facility.mIsWaitMode, 2), "back to waiting");
			Assert.Equal(0, sent);
			Assert.Null(GameRun.Find<MapUnitGradeUpScript>());

			GameContext.instance.mUserData.mGamePoint.mDP = 100000;
			facility.setTapAction(FacilityUI.UNIT_ACTION_TYPE.UAT_GRADEUP, FacilityUI.UNIT_ACTION_TYPE.BUTTON_R);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null, 2), "confirm again");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MapUnitGradeUpScript>() != null, 2), "grade-up");
			Engine.Step(1f / 30f);
			Engine.Step(1f / 30f);
			MapManagerScript.getInstance().isOKButton();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().title_.Text.Contains("サーバーエラー"), 5), "server error");
			Assert.Equal(1, sent);
			Assert.True(GameRun.RunUntil(() => facility.mFacilityData.mLevel == 1, 1), "grade kept");
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MapUnitGradeUpScript>() == null, 2), "ends");
		}
	}

	// The menu panel's move button starts the facilities' mover; a touch on the map picks the facility there
	// (the stand-in's camera, not placed as the scene places it, sees every touch at cell 1,0: the facility at
	// 0,1 covers it), a second sets it down, the decide button sends the move and the server's answer is the
	// owner's facility now.
	[Fact]
	public void MoveSendsTheFacilityAndTakesTheAnswer()
	{
		using (GameRun run = new GameRun()) {
			MoveFacilityReqPacket sent = null;
			GiveFacilities(run, (req, rep) => {
				if (req is MoveFacilityReqPacket) {
					sent = (MoveFacilityReqPacket)req;
					((MoveFacilityRepPacket)rep).mFacility = Facility(sent.mFacID, OBJECT_TYPE.TRAIN_POOL, 5, 6);
				}
				return true;
			}, Facility(1, OBJECT_TYPE.TRAIN_POOL, 0, 1), Facility(2, OBJECT_TYPE.TRAIN_DIRT_S, 20, 20));
			FacilityUI facility = ToFacility(run, 1);
			Scene_CommonMenu menu = Scene_CommonMenu.find();
			GameRun.Tap(menu.buttonMenuPanel_);
			CommonMenuPanel panel = null;
			Assert.True(GameRun.RunUntil(() => (panel = GameRun.Find<CommonMenuPanel>()) != null && panel.transform.localScale == Vector3.one, 2), "panel");
			GameRun.Tap(panel.buttonMove_);
			MapUnitReplaceScript mover = null;
			Assert.True(GameRun.RunUntil(() => (mover = GameRun.Find<MapUnitReplaceScript>()) != null, 2), "mover");
			Engine.Step(1f / 30f);
			UIStateToggleBtn map = MapManagerScript.getInstance().MapCollision.GetComponent<UIStateToggleBtn>();
			GameRun.Tap(map);
			Assert.True(GameRun.RunUntil(() => MainMenuCamera.instance_.mode_ == MainMenuCamera.CameraMode.FacilityMove, 1), "picked");
			Assert.Equal(1, mover.mCollisionHitIndex);
			GameRun.Tap(map);
			Assert.True(GameRun.RunUntil(() => MainMenuCamera.instance_.mode_ == MainMenuCamera.CameraMode.Main && !MainMenuMover.exist(), 2), "set down");
			GameRun.Tap(mover.ok_);
			Assert.True(GameRun.RunUntil(() => sent != null && GameContext.instance.mUserData.mFacilities[0].mPosX == 5, 5), "sent");
			Assert.Equal(1, (int)sent.mFacID);
			Assert.Equal(1, (int)sent.mPosY);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MapUnitReplaceScript>() == null, 3), "ends");
		}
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
