using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using _NetTask;

// The main menu: the map with its facilities, the common menu over it and the scenes its buttons open.
[Collection("Engine")]
public class MenuTests : IDisposable
{
	// Each test starts the app afresh: the main menu's first entry (its static is reset as a reboot does).
	public MenuTests()
	{
		Scene_MainMenu.OnReboot();
	}

	// The map keeps its facilities in statics from one main menu to the next, as the game does; each test
	// drops them when it ends (as leaving for another owner's map does), so no later run sees them.
	public void Dispose()
	{
		MapManagerScript.destroyFacilitys();
	}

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
		Assert.True(GameRun.RunUntil(() => GameContext.Exists()), "context");
		foreach (FacilityData f in facilities) {
			for (int grade = 0; grade < 2; grade++) {
				ObjectRow((uint)f.mType + (uint)grade, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_TRAINING_FACILITY);
			}
		}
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

	// The object table's row of a type, in the table's format.
	static void ObjectRow(uint type, ObjectParam.OBJECT_CATEGORY category)
	{
		MemoryStream objects = new MemoryStream();
		BinaryWriter w = new BinaryWriter(objects);
		w.Write(type);
		w.Write((uint)category);
		w.Write("Facility" + type); w.Write("text"); w.Write("icon");
		w.Write(0); w.Write(0); w.Write(0); w.Write(0);
		GameContext.instance.mObjectParam.ObjectInfoInit(objects.ToArray());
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

	// Building from the shop: a facility bought there is placed on the map, and the placing panel's OK (its button
	// calls the build script's isOKButton) sends the construction; the facility that the server answers with
	// stands on the map and in the owner's data.
	[Fact]
	public void BuildingABoughtFacilitySendsTheConstruction()
	{
		using (GameRun run = new GameRun()) {
			FacilityConstructionReqPacket sent = null;
			GiveFacilities(run, (req, rep) => {
				if (req is FacilityConstructionReqPacket) {
					sent = (FacilityConstructionReqPacket)req;
					((FacilityConstructionRepPacket)rep).mFacilityData = Facility(9, OBJECT_TYPE.TRAIN_POOL, sent.mPosX, sent.mPosY);
				}
				return true;
			}, Facility(1, OBJECT_TYPE.TRAIN_POOL, 20, 20));
			Scene_CommonMenu menu = ToCommonMenu(run);
			GameRun.Tap(menu.buttonShop_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Shop>() != null), "shop");
			Engine.Step(1f / 30f);
			ShoppingMenu pool = new ShoppingMenu();
			pool.mShoppingMenuID = 104;
			pool.mCategory = 1;
			pool.mBuy.mObjectType = (ushort)OBJECT_TYPE.TRAIN_POOL;
			pool.mBuy.mNum = 1;
			pool.mPay.mObjectType = (ushort)OBJECT_TYPE.DP;
			pool.mPay.mNum = 300;
			GameContext.instance.mUserData.mShoppingMenu = new ShoppingMenu[] { pool };
			GameRun.Find<Scene_Shop>().OnClickBuy(pool);
			MapUnitBuildScript build = null;
			Assert.True(GameRun.RunUntil(() => (build = GameRun.Find<MapUnitBuildScript>()) != null, 2), "placing");
			Engine.Step(1f / 30f);
			Engine.Step(1f / 30f);
			build.isOKButton();
			MapManagerScript map = MapManagerScript.getInstance();
			Assert.True(GameRun.RunUntil(() => map.getUnitObject(9) != null, 5), "built");
			Assert.Equal(104u, sent.mShoppingMenuID);
			Assert.Equal(0u, sent.mLevelUpFacID);
			Assert.Equal(2, GameContext.instance.mUserData.mFacilities.Length);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MapUnitBuildScript>() == null, 3), "ends");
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

	// Training at a facility: a horse ready to train dropped on the pool, the training select's OK sends the
	// training for the horse at the facility, and the owner's XP gain of the answer is shown.
	[Fact]
	public void TrainingAtAFacilitySendsItAndShowsTheXPGain()
	{
		using (GameRun run = new GameRun()) {
			HorseTrainingReqPacket sent = null;
			GiveFacilities(run, (req, rep) => {
				if (req is HorseTrainingReqPacket) {
					sent = (HorseTrainingReqPacket)req;
					((HorseTrainingRepPacket)rep).mHorseData.mUniqueID = sent.mHorseID;
					((HorseTrainingRepPacket)rep).mGamePoint.mEXP = GameContext.instance.mUserData.mGamePoint.mEXP + 5;
				}
				return true;
			}, Facility(1, OBJECT_TYPE.TRAIN_POOL, 0, 0));
			FacilityUI facility = ToFacility(run, 1);
			HorseData horse = new HorseData { mUniqueID = 7 };
			GameContext.instance.CurrentHorse = horse;
			GameContext.instance.mUserData.mGamePoint.mAP = 1;
			Assert.True(facility.OnCustomDragDrop(horse, null));
			Assert.True(GameRun.RunUntil(() => GameRun.Find<TrainingSelect>() != null, 2), "select");
			GameRun.Find<TrainingSelect>().OnClickOKButton(null);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<TrainXPUp>() != null), "XP gain");
			Assert.Equal(7ul, sent.mHorseID);
			Assert.Equal(1u, sent.mFacilityID);
			Assert.Equal("+5", GameRun.Find<TrainXPUp>().text_.Text);
		}
	}

	// A facility's action: its panel's right button does what the facility is for; the data center opens the
	// data center's scene and, back on the map, the shop the shop's over the map.
	[Fact]
	public void FacilityActionOpensItsScene()
	{
		using (GameRun run = new GameRun()) {
			GiveFacilities(run, null, Facility(1, OBJECT_TYPE.TRAIN_POOL, 0, 0));
			FacilityUI facility = ToFacility(run, 1);
			facility.setTapAction(FacilityUI.UNIT_ACTION_TYPE.UAT_DATACENTER, FacilityUI.UNIT_ACTION_TYPE.BUTTON_R);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.DataCenter), 5), "data center");
			Assert.Equal(GameContext.Scene.DataCenter, GameContext.instance.mCurrentScene);
			GameContext.instance.ChangeScene(GameContext.Scene.Main);
			Assert.True(GameRun.RunUntil(() => GameObject.Find("MainCameraPrefab") != null, 5), "map");
			facility.setTapAction(FacilityUI.UNIT_ACTION_TYPE.UAT_SHOP, FacilityUI.UNIT_ACTION_TYPE.BUTTON_R);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Shop), 5), "shop");
			Assert.True(GameRun.Loaded(GameContext.Scene.Main), "map under the shop");
		}
	}

	// The facility's details: its panel's left button opens the facility popup with the facility's name, grade
	// and text; the popup's close ends it and the facility waits for taps again.
	[Fact]
	public void FacilityPopupShowsTheFacilityAndCloses()
	{
		using (GameRun run = new GameRun()) {
			GiveFacilities(run, null, Facility(1, OBJECT_TYPE.TRAIN_POOL, 0, 0));
			FacilityUI facility = ToFacility(run, 1);
			MainMenuFacilityPopup popup = MapManagerScript.getInstance().mMainFacilityPopupPrefab.GetComponent<MainMenuFacilityPopup>();
			Assert.False(popup.gameObject.activeSelf);
			facility.setTapAction(FacilityUI.UNIT_ACTION_TYPE.UAT_GRADEUP, FacilityUI.UNIT_ACTION_TYPE.BUTTON_L);
			Assert.True(GameRun.RunUntil(() => popup.gameObject.activeSelf && popup.name_.Text == "Facility81", 2), "popup");
			Assert.EndsWith("1", popup.level_.Text);
			Assert.Equal("text", popup.comment_.Text);
			GameRun.Tap(popup.close_);
			Assert.True(GameRun.RunUntil(() => !popup.gameObject.activeSelf && GameRun.Find<MapUnitKWSKScript>() == null && facility.mIsWaitMode, 2), "closed");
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

	// The menu panel's move button starts the facilities' mover; a touch on the map where the facility is drawn
	// picks it, a second there sets it down; then the decide button.
	static void MoveFacilityOne(GameRun run, Func<PacketBase, PacketBase, bool> answer)
	{
		GiveFacilities(run, answer, Facility(1, OBJECT_TYPE.TRAIN_POOL, 0, 1), Facility(2, OBJECT_TYPE.TRAIN_DIRT_S, 20, 20));
		Vector3 at = ToFacility(run, 1).GetComponent<MeshCollider>().bounds.center;
		Input.sMousePosition = Camera.main.WorldToScreenPoint(at);
		CommonMenuPanel panel = OpenMenuPanel(Scene_CommonMenu.find());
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
	}

	// The move is sent and the server's answer is the owner's facility now.
	[Fact]
	public void MoveSendsTheFacilityAndTakesTheAnswer()
	{
		using (GameRun run = new GameRun()) {
			MoveFacilityReqPacket sent = null;
			MoveFacilityOne(run, (req, rep) => {
				if (req is MoveFacilityReqPacket) {
					sent = (MoveFacilityReqPacket)req;
					((MoveFacilityRepPacket)rep).mFacility = Facility(sent.mFacID, OBJECT_TYPE.TRAIN_POOL, 5, 6);
				}
				return true;
			});
			Assert.True(GameRun.RunUntil(() => sent != null && GameContext.instance.mUserData.mFacilities[0].mPosX == 5, 5), "sent");
			Assert.Equal(1, (int)sent.mFacID);
			Assert.Equal(1, (int)sent.mPosY);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MapUnitReplaceScript>() == null, 3), "ends");
		}
	}

	// A move that the server refuses shows its message, the mover ends and the facility keeps its place.
	[Fact]
	public void MoveRefusedByTheServerShowsItAndEnds()
	{
		using (GameRun run = new GameRun()) {
			MoveFacilityOne(run, (req, rep) => {
				if (rep is MoveFacilityRepPacket) {
					((MoveFacilityRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				return true;
			});
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.StartsWith("ダメ"), 5), "refused");
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MapUnitReplaceScript>() == null, 3), "ends");
			Assert.Equal(1, (int)GameContext.instance.mUserData.mFacilities[0].mPosY);
		}
	}

	static CommonMenuPanel OpenMenuPanel(Scene_CommonMenu menu)
	{
		GameRun.Tap(menu.buttonMenuPanel_);
		CommonMenuPanel panel = null;
		Assert.True(GameRun.RunUntil(() => (panel = GameRun.Find<CommonMenuPanel>()) != null, 2), "panel");
		// its buttons take their handlers when its opening animation (0.3 s) ends
		GameRun.RunUntil(() => false, 0.5);
		return panel;
	}

	// The menu button opens the menu panel; its depot button opens the item list over the menu and folds the panel.
	[Fact]
	public void MenuPanelsDepotButtonOpensTheItems()
	{
		using (GameRun run = new GameRun()) {
			Scene_CommonMenu menu = ToCommonMenu(run);
			CommonMenuPanel panel = OpenMenuPanel(menu);
			GameRun.Tap(panel.buttonDepo_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Item), 3), "items");
			Assert.False(panel.gameObject.activeSelf);
			Assert.True(GameRun.Loaded(GameContext.Scene.Main));
		}
	}

	// The lottery button's request is polled a frame at a time: the menu runs on while the server is slow to answer,
	// and the owner's numbers show once it does.
	[Fact]
	public void LotteryButtonWaitsForItsNumbersFrameByFrame()
	{
		using (GameRun run = new GameRun()) {
			ManualResetEventSlim release = new ManualResetEventSlim();
			bool answered = false;
			run.Server.Answer = (req, rep) => {
				GetUserDataRepPacket user = rep as GetUserDataRepPacket;
				if (user != null) {
					user.mUserData.mInventories = new ObjectData[] { new ObjectData { mObjectType = 18, mNum = 1 } };
					user.mUserData.mInventoriesLen = 1;
				}
				if (rep is GetLoterieIDRepPacket) {
					release.Wait(3000);
					answered = true;
				}
				return true;
			};
			CommonMenuPanel panel = OpenMenuPanel(ToCommonMenu(run));
			GameRun.Tap(panel.buttonLottery_);
			Assert.False(answered, "the tap waited for the server's answer");
			release.Set();
			Assert.True(GameRun.RunUntil(() => panel.bgLottery_.activeSelf, 5), "numbers");
		}
	}

	// Buying land: the depot's deed of land starts the land buyer (its prefab's MapFieldBuyScript); a touch on the map
	// where the land for sale is drawn picks it, and the buyer's OK sends the land's removal.
	[Fact]
	public void DeedOfLandBuysTheLandTouched()
	{
		using (GameRun run = new GameRun()) {
			RemoveFacilityReqPacket sent = null;
			GiveFacilities(run, (req, rep) => {
				sent = req as RemoveFacilityReqPacket ?? sent;
				return true;
			}, Facility(1, (OBJECT_TYPE)127, 1, 0));
			ObjectRow(127, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_SELL_LAND);
			Vector3 at = ToFacility(run, 1).GetComponent<MeshCollider>().bounds.center;
			GameRun.Tap(OpenMenuPanel(Scene_CommonMenu.find()).buttonDepo_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Item>() != null, 3), "depot");
			Engine.Step(1f / 30f);
			((MenuUserItemInterface)GameRun.Find<Scene_Item>()).useItem(new ObjectData { mObjectType = (ushort)OBJECT_TYPE.RACE_LAND, mNum = 1 });
			MapFieldBuyScript buyer = null;
			Assert.True(GameRun.RunUntil(() => (buyer = GameRun.Find<MapFieldBuyScript>()) != null, 2), "buyer");
			// the buyer takes the touch and the OK once its panel has come in
			Input.sMousePosition = Camera.main.WorldToScreenPoint(at);
			UIStateToggleBtn map = MapManagerScript.getInstance().MapCollision.GetComponent<UIStateToggleBtn>();
			Assert.True(GameRun.RunUntil(() => map.Tap() && buyer.mPanelOkButton.activeSelf, 5), "picked");
			UIButton ok = buyer.mPanelOkButton.GetComponent<UIButton>();
			Assert.True(GameRun.RunUntil(() => ok.Tap() && sent != null, 5), "sent");
			Assert.Equal(1u, sent.mFacID);
		}
	}

	// The ranking opens only for an owner who built the memorial (the ranking centre); without it the panel warns.
	[Fact]
	public void RankingNeedsTheMemorial()
	{
		using (GameRun run = new GameRun()) {
			Scene_CommonMenu menu = ToCommonMenu(run);
			CommonMenuPanel panel = OpenMenuPanel(menu);
			GameRun.Tap(panel.buttonRanking_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null, 2), "warning");
			Assert.Contains("WarnDisableRanking", GameRun.Find<CommonDialog>().text_.Text);
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.Equal(GameContext.Scene.Main, GameContext.instance.mCurrentScene);
		}
		using (GameRun run = new GameRun()) {
			GiveFacilities(run, null, Facility(1, OBJECT_TYPE.OBJECT_RANKING_CENTER, 0, 0));
			Scene_CommonMenu menu = ToCommonMenu(run);
			CommonMenuPanel panel = OpenMenuPanel(menu);
			GameRun.Tap(panel.buttonRanking_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Ranking), 3), "ranking");
		}
	}

	// The push notification: the main menu's first entry registers a device not yet registered (REGISTER_DEVICE_ID
	// with the push service's id) and keeps it, so no further registration is needed.
	[Fact]
	public void MainMenuRegistersTheDeviceForPushNotifications()
	{
		using (GameRun run = new GameRun()) {
			RegisterDeviceIDReqPacket sent = null;
			run.Server.Answer = (req, rep) => {
				if (req is RegisterDeviceIDReqPacket) {
					sent = (RegisterDeviceIDReqPacket)req;
				}
				return true;
			};
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => sent != null && Notification.needRegistration() == Notification.NeedNone, 5), "registered");
			Assert.Equal(0u, sent.mRequestDelete);
			Assert.NotEqual(0u, sent.mDeviceIDLen);
		}
	}

	// The banners: the scroll reads the event server's list (a listener on this machine stands for the event
	// server, whose address the build holds), shows the first by its order, and its button opens the banner's
	// page: a shop banner the shop.
	[Fact]
	public void BannerFromTheEventServerOpensItsPage()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		using (HttpListener events = new HttpListener())
		using (GameRun run = new GameRun()) {
			events.Prefixes.Add("http://127.0.0.1:" + port + "/");
			events.Start();
			new Thread(() => {
				try {
					while (true) {
						HttpListenerContext c = events.GetContext();
						byte[] body = Encoding.ASCII.GetBytes("type=20 id=3 ord=2\ntype=10 id=4 ord=1\n");
						c.Response.StatusCode = c.Request.Url.AbsolutePath.EndsWith("doc_banner_fetch.php") ? 200 : 404;
						c.Response.OutputStream.Write(body, 0, c.Response.StatusCode == 200 ? body.Length : 0);
						c.Response.Close();
					}
				} catch (Exception) {
				}
			}) { IsBackground = true }.Start();
			Assert.True(GameRun.RunUntil(() => GameContext.Exists()), "context");
			GameContext.instance.mEventServerURL = "http://127.0.0.1:" + port + "/";
			ToCommonMenu(run);
			BannerScroll banner = null;
			Assert.True(GameRun.RunUntil(() => (banner = GameRun.Find<BannerScroll>()) != null && banner.GetIsBannerLoadComp(), 5), "banners");
			Assert.True(banner.left_.activeSelf);
			GameRun.Tap(banner.bannerButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Shop), 3), "shop");
		}
	}

	// The system messages: the main menu fetches the body of each message that the user data lists and shows it
	// on a sheet; its OK closes it and the message is read (its header cleared).
	[Fact]
	public void SystemMessageShowsOnASheetAndIsRead()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				if (rep is GetUserDataRepPacket) {
					UserData user = ((GetUserDataRepPacket)rep).mUserData;
					user.mMessageHeadersLen = 1;
					user.mMessageHeaders = new MessageHeader[] { new MessageHeader { mMessageID = 42, mMessageType = MESSAGE_TYPE.MESSAGE_TYPE_SYSTEM_DEFAULT, mSubject = "Notice" } };
				} else if (rep is GetMessageBodyRepPacket && ((GetMessageBodyReqPacket)req).mMessageID == 42) {
					MessageBody body = ((GetMessageBodyRepPacket)rep).mMessageBody;
					body.mHeader.mMessageID = 42;
					body.mHeader.mSubject = "Notice";
					body.mBody = "<TEXT>The stable opens</TEXT>";
				}
				return true;
			};
			run.ToMainMenu();
			CampaignCommon sheet = null;
			Assert.True(GameRun.RunUntil(() => (sheet = GameRun.Find<CampaignCommon>()) != null && sheet.title_.Text == "Notice"), "sheet");
			Assert.Equal("The stable opens", sheet.comment_.Text);
			Engine.Step(1f / 30f);
			GameRun.Tap(sheet.button_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CampaignCommon>() == null, 2), "closed");
			Assert.True(GameRun.RunUntil(() => GameContext.instance.mUserData.mMessageHeaders[0].mMessageID == 0, 2), "read");
		}
	}

	// A message the server no longer gives (its body refused) is passed over, and the entry goes on to its end.
	[Fact]
	public void SystemMessageRefusedByTheServerIsPassedOver()
	{
		using (GameRun run = new GameRun()) {
			bool ended = false;
			run.Server.Answer = (req, rep) => {
				ended |= req is FetchFriendDataReqPacket;
				if (rep is GetUserDataRepPacket) {
					UserData user = ((GetUserDataRepPacket)rep).mUserData;
					user.mMessageHeadersLen = 1;
					user.mMessageHeaders = new MessageHeader[] { new MessageHeader { mMessageID = 42, mMessageType = MESSAGE_TYPE.MESSAGE_TYPE_SYSTEM_DEFAULT, mSubject = "Notice" } };
				} else if (rep is GetMessageBodyRepPacket) {
					((GetMessageBodyRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_USER_NOT_FOUND;
				}
				return true;
			};
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => ended), "entry ended");
			Assert.Null(GameRun.Find<CampaignCommon>());
		}
	}

	// The daily reload: once the first entry's chain has ended, an entry after the reload moment (the clock
	// moved past it, as a match's server time moves it) renews the user data from the reply.
	[Fact]
	public void EntryAfterTheReloadMomentRenewsTheUserData()
	{
		using (GameRun run = new GameRun()) {
			bool ended = false;
			bool renewed = false;
			run.Server.Answer = (req, rep) => {
				ended |= req is FetchFriendDataReqPacket;
				if (rep is RenewUserDataRepPacket) {
					renewed = true;
					RenewData data = ((RenewUserDataRepPacket)rep).mRenewData;
					data.mFriendDataLen = 1;
					data.mFriendData = new FriendData[] { new FriendData { mUserID = 66, mUserName = "renewed", mFriendStatus = FRIEND_STATUS.FRIEND_STATUS_CONFIRMED } };
				}
				return true;
			};
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => ended), "first entry ended");
			Assert.False(renewed);
			DOCMTimeUtil.setServerTime((ulong)DateTimeOffset.UtcNow.AddDays(2).ToUnixTimeSeconds());
			GameContext.instance.ChangeScene(GameContext.Scene.Main);
			Assert.True(GameRun.RunUntil(() => renewed), "reload");
			Assert.True(GameRun.RunUntil(() => Array.Exists(GameContext.instance.mUserData.mFriendData, f => f != null && f.mUserID == 66), 5), "renewed");
		}
	}

	// A campaign link (the device opened by it): the main menu's next entry claims its present with the link's
	// codes uppercased (RECEIVE_CAMPAIGN_REWARD) and shows it with the reply's title and body; the link is then
	// deleted. A serial that the server calls wrong shows the game's refusal.
	[Fact]
	public void CampaignLinkIsClaimedOnTheNextEntry()
	{
		using (GameRun run = new GameRun()) {
			bool ended = false;
			System.Collections.Concurrent.ConcurrentQueue<string> sent = new System.Collections.Concurrent.ConcurrentQueue<string>();
			run.Server.Answer = (req, rep) => {
				ended |= req is FetchFriendDataReqPacket;
				ReceiveCampaignRewardReqPacket claim = req as ReceiveCampaignRewardReqPacket;
				if (claim != null) {
					sent.Enqueue(claim.mCampaignCode + " " + claim.mPassword);
					ReceiveCampaignRewardRepPacket reply = (ReceiveCampaignRewardRepPacket)rep;
					if (claim.mPassword == "0000") {
						reply.mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_WRONG_CODE;
					} else {
						reply.mReward = new ObjectData { mObjectType = (ushort)OBJECT_TYPE.CP, mNum = 300 };
						reply.mMessage = "<TITLE>Campaign</TITLE><BODY>300 CP</BODY>";
					}
				}
				return true;
			};
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => ended && !UIManager.instance.blockInput), "first entry ended");
			ObjectRow((uint)OBJECT_TYPE.CP, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_POINT);
			PlayerPrefs.SetString("URLScheme", "com.dorbetor.derbyoc.atom://campaign?cid=spring&serial=a1b2c3");
			GameContext.instance.ChangeScene(GameContext.Scene.Main);
			ItemGetDialog item = null;
			Assert.True(GameRun.RunUntil(() => (item = GameRun.Find<ItemGetDialog>()) != null), "present");
			Assert.Equal("Campaign", item.title_.Text);
			Assert.Equal("300 CP", item.text_.Text);
			Assert.False(PlayerPrefs.HasKey("URLScheme"));
			GameRun.Tap(item.button1_);
			PlayerPrefs.SetString("URLScheme", "com.dorbetor.derbyoc.atom://campaign?cid=spring&serial=0000");
			GameContext.instance.ChangeScene(GameContext.Scene.Main);
			CommonDialog dialog = null;
			Assert.True(GameRun.RunUntil(() => (dialog = GameRun.Find<CommonDialog>()) != null), "refused");
			Assert.Equal("ErrorWrongSerialNo" + (int)CommonDialog.ID.ErrorWrongSerialNo + " cannot be found", dialog.text_.Text);
			Assert.Equal(new[] { "SPRING A1B2C3", "SPRING 0000" }, sent.ToArray());
		}
	}

	// The login bonus: a daily login whose reward waits opens the stamp sheet, which stamps the day, gives the
	// reward and takes it as received; its OK closes the sheet and the menu goes on.
	[Fact]
	public void LoginBonusIsStampedAndReceived()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				if (rep is GetUserDataRepPacket) {
					DailyLoginData login = ((GetUserDataRepPacket)rep).mUserData.mDailyLoginData[0];
					login.mReceiveReward = 1;
					login.mContinuousNum = 2;
					login.mTitle = "Login bonus";
				}
				return true;
			};
			run.ToMainMenu();
			CampaignStamp stamp = null;
			Assert.True(GameRun.RunUntil(() => (stamp = GameRun.Find<CampaignStamp>()) != null && stamp.title_.Text == "Login bonus"), "stamp sheet");
			Assert.True(GameRun.RunUntil(() => GameContext.instance.mUserData.mDailyLoginData[0].mReceiveReward == 0 && stamp.button_.gameObject.activeSelf, 5), "received");
			GameRun.Tap(stamp.button_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CampaignStamp>() == null, 2), "closed");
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

	// On a weekday, with a deck entered whose horses have no entry left, the data-match button opens the choice scene,
	// not the race select, though the next race still takes entries.
	[Fact]
	public void DataMatchButtonOpensTheChoiceOnceTheDecksEntriesAreUsed()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				if (rep is GetUserDataRepPacket) {
					((GetUserDataRepPacket)rep).mUserData.mDatamatchAvailable = (int)VSDATA_OPENFLAG.OPEN_NOW;
				}
				GetDatamatchProgramRepPacket program = rep as GetDatamatchProgramRepPacket;
				if (program != null) {
					program.mBlock[0] = new DMatchBlock { mDMatchBlockID = 1, mBlockType = 1, mEntryPerHorse = 1 };
					program.mProgram = new DMatchProgram[] { new DMatchProgram { mDMatchProgramID = 1, mGroup = 1, mDMatchBlockID = 1, mEntryTwrd = 4102444800, mRaceTime = 4102448400 } };
					program.mProgramLen = 1;
				}
				GetDatamatchDeckRepPacket deck = rep as GetDatamatchDeckRepPacket;
				if (deck != null) {
					deck.mDeck = new DMatchDeck[] { new DMatchDeck { mDMatchDeckID = 9, mHorseID0 = 101 } };
					deck.mDeckLen = 1;
					deck.mEntryInfo = new DMatchEntry[] { new DMatchEntry { mDMatchProgramID = 1, mDMatchDeckID = 9, mHorseID = 101 } };
					deck.mEntryInfoLen = 1;
				}
				return true;
			};
			Scene_CommonMenu menu = ToCommonMenu(run);
			GameRun.Tap(menu.buttonVsDataMode_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.VsChoice), 5), "choice");
			Assert.Equal(GameContext.Scene.VsChoice, GameContext.instance.mCurrentScene);
		}
	}

	// Worship at a facility: its panel's right button asks for the helping hand (RECEIVE_HELPING_HAND) and shows
	// what the server gives.
	[Fact]
	public void WorshipShowsTheHelpingHandReceived()
	{
		using (GameRun run = new GameRun()) {
			bool sent = false;
			GiveFacilities(run, (req, rep) => {
				if (req is ReceiveHelpingHandReqPacket) {
					sent = true;
					((ReceiveHelpingHandRepPacket)rep).mObject = new ObjectData { mObjectType = (ushort)OBJECT_TYPE.CP, mNum = 1 };
				}
				return true;
			}, Facility(1, OBJECT_TYPE.TRAIN_POOL, 0, 0));
			FacilityUI facility = ToFacility(run, 1);
			ObjectRow((uint)OBJECT_TYPE.CP, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_POINT);
			facility.setTapAction(FacilityUI.UNIT_ACTION_TYPE.UAT_WORSHIP, FacilityUI.UNIT_ACTION_TYPE.BUTTON_R);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ItemGetDialog>() != null, 5), "item");
			Assert.True(sent);
		}
	}

	// A decoration's details offer "to depot" (the land for sale's don't): its confirmation's OK sends the
	// facility's removal (REMOVE_FACILITY).
	[Fact]
	public void DecorationGoesToTheDepotFromItsDetails()
	{
		using (GameRun run = new GameRun()) {
			RemoveFacilityReqPacket sent = null;
			GiveFacilities(run, (req, rep) => {
				sent = req as RemoveFacilityReqPacket ?? sent;
				return true;
			}, Facility(1, (OBJECT_TYPE)140, 0, 0), Facility(2, (OBJECT_TYPE)127, 10, 0));
			ObjectRow(140, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_DECORATION_TREE);
			ObjectRow(127, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_SELL_LAND);
			FacilityUI land = ToFacility(run, 2);
			MainMenuFacilityPopup popup = MapManagerScript.getInstance().mMainFacilityPopupPrefab.GetComponent<MainMenuFacilityPopup>();
			land.setTapAction(FacilityUI.UNIT_ACTION_TYPE.UAT_NO_ACTION, FacilityUI.UNIT_ACTION_TYPE.BUTTON_L);
			Assert.True(GameRun.RunUntil(() => popup.gameObject.activeSelf, 2), "land's details");
			Assert.False(popup.DepotButtonObj.activeSelf);
			GameRun.Tap(popup.close_);
			Assert.True(GameRun.RunUntil(() => land.mIsWaitMode, 2), "closed");
			FacilityUI tree = MapManagerScript.getInstance().getUnitObject(1).GetComponent<FacilityUI>();
			tree.setTapAction(FacilityUI.UNIT_ACTION_TYPE.UAT_NO_ACTION, FacilityUI.UNIT_ACTION_TYPE.BUTTON_L);
			Assert.True(GameRun.RunUntil(() => popup.gameObject.activeSelf && popup.DepotButtonObj.activeSelf, 2), "tree's details");
			GameRun.Tap(popup.toDepot_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null, 2), "confirm");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => sent != null, 5), "sent");
			Assert.Equal(1u, sent.mFacID);
		}
	}

	// A facility kept in the depot is set down on the map: the depot's use starts the placing (its prefab's
	// MapUnitBuildScript), whose OK sends the placing of the depot's object (PLACE_DECORATION).
	[Fact]
	public void DepotFacilityIsSetDownOnTheMap()
	{
		using (GameRun run = new GameRun()) {
			PlaceDecorationReqPacket sent = null;
			GiveFacilities(run, (req, rep) => {
				sent = req as PlaceDecorationReqPacket ?? sent;
				return true;
			}, Facility(1, OBJECT_TYPE.TRAIN_POOL, 20, 20));
			ObjectRow((uint)OBJECT_TYPE.OBJECT_RANKING_CENTER, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_RANKING_CENTER);
			ToFacility(run, 1);
			GameRun.Tap(OpenMenuPanel(Scene_CommonMenu.find()).buttonDepo_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Item>() != null, 3), "depot");
			Engine.Step(1f / 30f);
			((MenuUserItemInterface)GameRun.Find<Scene_Item>()).useItem(new ObjectData { mObjectType = (ushort)OBJECT_TYPE.OBJECT_RANKING_CENTER, mNum = 1 });
			MapUnitBuildScript build = null;
			Assert.True(GameRun.RunUntil(() => (build = GameRun.Find<MapUnitBuildScript>()) != null, 2), "placing");
			Engine.Step(1f / 30f);
			Engine.Step(1f / 30f);
			build.isOKButton();
			Assert.True(GameRun.RunUntil(() => sent != null, 5), "sent");
			Assert.Equal((ushort)OBJECT_TYPE.OBJECT_RANKING_CENTER, sent.mItem);
		}
	}

	// The AT: with AP under its maximum and its recover time passed, the AT's bar asks the server (RECOVER_AP) and
	// counts down to the next recovery that it answers; with no AP left its "to shop" opens the shop.
	[Fact]
	public void ATRecoversAndItsToShopOpensTheShop()
	{
		using (GameRun run = new GameRun()) {
			bool recovered = false;
			run.Server.Answer = (req, rep) => {
				GetUserDataRepPacket user = rep as GetUserDataRepPacket;
				if (user != null) {
					user.mUserData.mGamePoint = new GamePoint { mAP = 0, mAPMax = 10, mAPRecoverCount = 600, mAPRecoverTime = 1 };
				}
				RecoverAPRepPacket recover = rep as RecoverAPRepPacket;
				if (recover != null) {
					recovered = true;
					recover.mGamePoint = new GamePoint { mAP = 0, mAPMax = 10, mAPRecoverCount = 600, mAPRecoverTime = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 300 };
				}
				return true;
			};
			MainMenuATProgress progress = ToCommonMenu(run).mainMenuATProgress_;
			Assert.True(GameRun.RunUntil(() => recovered && progress.progress_.Text.Length > 0, 5), "recovered");
			Assert.True(progress.toShop_.gameObject.activeSelf);
			GameRun.Tap(progress.toShop_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Shop), 3), "shop");
		}
	}

	// The preferences (the menu panel's option, the profile's preference button) take the setting chosen at once:
	// the race camera's list (its on, then its off; the scene's items stand in as two blank ones) snapped to on
	// turns it on, to off turns it off.
	[Fact]
	public void PreferencesTakeTheSettingChosen()
	{
		using (GameRun run = new GameRun()) {
			CommonMenuPanel panel = OpenMenuPanel(ToCommonMenu(run));
			GameRun.Tap(panel.buttonOption_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Profile) && GameRun.Find<Scene_Profile>() != null), "profile");
			Scene_Profile profile = GameRun.Find<Scene_Profile>();
			Assert.True(GameRun.RunUntil(() => profile.buttonPreference_.Tap(), 5), "preference button");
			ProfilePreference preference = null;
			Assert.True(GameRun.RunUntil(() => (preference = GameRun.Find<ProfilePreference>()) != null), "preferences");
			Engine.Step(1f / 30f);
			preference.raceCameraScroll_.AddItem(new GameObject("on"));
			preference.raceCameraScroll_.AddItem(new GameObject("off"));
			preference.raceCameraScroll_.ScrollToItem(0, 0f);
			Assert.True(GameStatic.isRaceCamera());
			preference.raceCameraScroll_.ScrollToItem(1, 0f);
			Assert.False(GameStatic.isRaceCamera());
		}
	}
}
