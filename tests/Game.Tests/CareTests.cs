using System;
using System.IO;
using UnityEngine;
using Xunit;

// Horse care: horse info, training boost, auto and speed training, items for a horse, retiring, and
// the XP and DP gains after training, from the main menu of a new account, against the server stand-in.
[Collection("Engine")]
public class CareTests
{
	static _NetTask.HorseData GiveHorse(ulong id, string name)
	{
		_NetTask.UserData user = GameContext.instance.mUserData;
		_NetTask.HorseData horse = new _NetTask.HorseData();
		horse.mUniqueID = id;
		horse.mName = name;
		_NetTask.HorseData[] horses = new _NetTask.HorseData[user.mHorseData.Length + 1];
		user.mHorseData.CopyTo(horses, 0);
		horses[user.mHorseData.Length] = horse;
		user.mHorseData = horses;
		return horse;
	}

	// The user data that the server gives at the start holds these horses and items.
	static void GiveAtStart(GameRun run, _NetTask.HorseData[] horses, _NetTask.ObjectData[] items, params _NetTask.GrowHorseData[] growing)
	{
		GiveAtStart(run, horses, items, new _NetTask.FacilityData[0], growing);
	}

	static void GiveAtStart(GameRun run, _NetTask.HorseData[] horses, _NetTask.ObjectData[] items, _NetTask.FacilityData[] facilities, params _NetTask.GrowHorseData[] growing)
	{
		run.Server.Answer = (req, rep) => {
			_NetTask.GetUserDataRepPacket data = rep as _NetTask.GetUserDataRepPacket;
			if (data != null) {
				data.mUserData.mFacilitiesLen = (uint)facilities.Length;
				data.mUserData.mFacilities = facilities;
				data.mUserData.mHorseDataLen = (uint)horses.Length;
				data.mUserData.mHorseData = horses;
				data.mUserData.mInventoriesLen = (uint)items.Length;
				data.mUserData.mInventories = items;
				data.mUserData.mGrowHorseDataLen = (uint)growing.Length;
				data.mUserData.mGrowHorseData = growing;
			}
			return true;
		};
	}

	// A horse in auto training (grown by then or not), its card on the menu pressed.
	static HorseButtonUI2 PressGrowingHorse(GameRun run, bool grown, Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> answer)
	{
		_NetTask.GrowHorseData growing = new _NetTask.GrowHorseData();
		growing.mUniqueID = 77;
		growing.mCompleteDate = DOCMTimeUtil.UTCToSec(DateTime.UtcNow) + (grown ? 0UL : 3600UL) - 60;
		GiveAtStart(run, new[] { Horse(77, "Umao") }, new _NetTask.ObjectData[0], growing);
		Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> start = run.Server.Answer;
		run.Server.Answer = (req, rep) => start(req, rep) && answer(req, rep);
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => GameRun.Find<HorseButtonUI2>() != null));
		HorseButtonUI2 card = GameRun.Find<HorseButtonUI2>();
		GameRun.Tap(card.transform.Find("Button").GetComponent<UIButton>());
		return card;
	}

	static _NetTask.ObjectData Item(object type, uint num)
	{
		_NetTask.ObjectData item = new _NetTask.ObjectData();
		item.mObjectType = (ushort)Convert.ToUInt32(type);
		item.mNum = num;
		return item;
	}

	static _NetTask.HorseData Horse(ulong id, string name)
	{
		_NetTask.HorseData horse = new _NetTask.HorseData();
		horse.mUniqueID = id;
		horse.mName = name;
		return horse;
	}

	// The object table as the game reads it: these object types, each of its category.
	static void Objects(params object[] typeAndCategory)
	{
		MemoryStream objects = new MemoryStream();
		BinaryWriter w = new BinaryWriter(objects);
		for (int i = 0; i < typeAndCategory.Length; i += 2) {
			w.Write(Convert.ToUInt32(typeAndCategory[i]));
			w.Write((uint)(ObjectParam.OBJECT_CATEGORY)typeAndCategory[i + 1]);
			w.Write("Object" + Convert.ToUInt32(typeAndCategory[i])); w.Write("text"); w.Write("icon");
			w.Write(0); w.Write(0); w.Write(0); w.Write(0);
		}
		GameContext.instance.mObjectParam.ObjectInfoInit(objects.ToArray());
	}

	// The menu's train-up button opens the training boost over the menu.
	[Fact]
	public void TrainUpButtonOpensTheTrainingBoost()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_CommonMenu>() != null));
			GameRun.Tap(GameRun.Find<Scene_CommonMenu>().buttonTrainUp_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_InfoTrain2>() != null));
			Assert.True(GameRun.Loaded(GameContext.Scene.TrainingBoost));
		}
	}

	// Auto training and speed training grow the current horse: with none chosen they go back to the main menu.
	[Theory]
	[InlineData(GameContext.Scene.AutoTrain)]
	[InlineData(GameContext.Scene.SpeedTrain)]
	public void TrainingWithoutACurrentHorseGoesBackToTheMainMenu(GameContext.Scene training)
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Assert.Null(GameContext.instance.mCurrHorseData);
			GameContext.instance.ChangeScene(training);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(training)));
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Main) && !GameRun.Loaded(training)));
			Assert.Equal(GameContext.Scene.Main, GameContext.instance.mCurrentScene);
		}
	}

	// A training boost whose time is up makes the game fetch the boosts again and tell the screens: the common
	// menu's count of boosted horses shows it until then and is hidden after.
	[Fact]
	public void AnEndedTrainingBoostIsFetchedAgain()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.CommonMenu)));
			_NetTask.TrainingBoostData boost = new _NetTask.TrainingBoostData();
			boost.mHorseUniqueID = 77;
			boost.mHorseItemID = 1;
			boost.mLimitTime = DOCMTimeUtil.UTCToSecNow() + 3;
			GameContext.instance.mUserData.mTrainingBoostData = new _NetTask.TrainingBoostData[] { boost };
			BoostDataUpdater.ResetUpdateTime();
			Scene_CommonMenu.SetVisible(false);
			Scene_CommonMenu.SetVisible(true);
			NumTrainBoost count = GameRun.Find<NumTrainBoost>();
			Assert.Equal("1", count.text_.Text);
			bool updated = false;
			BoostDataUpdater.AddOnUpdateDelegate(() => updated = true);
			// the updater looks again each 9 s of game time: 270 of RunUntil's frames, well within 30 s
			Assert.True(GameRun.RunUntil(() => updated, 30));
			Assert.DoesNotContain(boost, GameContext.instance.mUserData.mTrainingBoostData);
			Assert.Equal(DateTime.MaxValue, BoostDataUpdater.getUpdateTime());
			Assert.True(GameRun.RunUntil(() => !count.text_.gameObject.activeSelf));
		}
	}

	// The training boost screen lists the owner's item horses by their kind's name.
	[Fact]
	public void TheBoostScreenListsTheItemHorses()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameContext context = GameContext.instance;
			MemoryStream table = new MemoryStream();
			BinaryWriter w = new BinaryWriter(table);
			w.Write(1);
			_NetTask.HorseData kind = new _NetTask.HorseData();
			kind.mName = "Umao";
			kind.mTrainingEffPoint = 5;
			w.Write(kind.ToArray());
			context.mItemHorseDataParam.ItemHorseDataInit(table.ToArray());
			_NetTask.ItemHorseData horse = new _NetTask.ItemHorseData();
			horse.mUniqueID = 77;
			horse.mItemHorseID = 1;
			context.mUserData.mItemHorse = new _NetTask.ItemHorseData[] { horse };
			context.ChangeScene(GameContext.Scene.TrainingBoost);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<InfoTrainItemHorse>() != null));
			Engine.Step(1f / 30f);
			InfoTrainItemHorse entry = GameRun.Find<InfoTrainItemHorse>();
			Assert.Equal("Umao", entry.name_.Text);
			Assert.Same(horse, entry.entry_.itemHorse_);
		}
	}

	// Using an item on a horse that the owner holds none of is refused with its dialog (the dialog table
	// here has no such row, so the game shows the row's name), and OK closes it.
	[Fact]
	public void UsingAnItemTheOwnerLacksIsRefused()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameContext context = GameContext.instance;
			Objects(_NetTask.OBJECT_TYPE.OBJ_USE_ITEM_SP_RACECOUNT_01, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NONE,
				_NetTask.OBJECT_TYPE.OBJ_USE_ITEM_SP_RACECOUNT_02, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NONE);
			_NetTask.HorseData horse = GiveHorse(77, "Umao");
			context.ChangeScene(GameContext.Scene.InfoUseItemForHorse);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_InfoUseItemForHorse>() != null && GameRun.Find<Scene_InfoUseItemForHorse>().textItem1Name.Text != ""));
			Scene_InfoUseItemForHorse scene = GameRun.Find<Scene_InfoUseItemForHorse>();
			scene.SelectItem(0, horse, _NetTask.OBJECT_TYPE.OBJ_USE_ITEM_SP_RACECOUNT_01);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null));
			Assert.Contains("NotSPRaceCountRecover", GameRun.Find<CommonDialog>().text_.Text);
			GameRun.Find<CommonDialog>().OnClickButton0();
			Engine.Step(1f / 30f);
			Assert.Null(GameRun.Find<CommonDialog>());
		}
	}

	// A training boost with no horse chosen in the list ends at once, unboosted.
	[Fact]
	public void ABoostWithNoHorseChosenEndsUnboosted()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			SeqAddTrainBoost seq = FromPrefab<SeqAddTrainBoost>("SeqAddTrainBoost");
			bool? result = null;
			seq.set(new GameObject("scroll").AddComponent<UIScrollList>(), success => result = success);
			Assert.False(result.Value);
		}
	}

	// Releasing a retired horse: the confirm dialog, the request to the server, the caller told of the
	// horse, then the done dialog ends the sequence.
	[Fact]
	public void ReleasingARetiredHorseAsksTheServerAndTellsItsCaller()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			_NetTask.HorseData horse = GiveHorse(77, "Umao");
			horse.mRetired = 1;
			bool? result = null;
			_NetTask.HorseData removed = null;
			SeqRetire seq = new SeqRetire(SeqRetire.ProcMode.Remove, horse, success => result = success, null, null);
			seq.onRemoveTarget_ = target => removed = target;
			Assert.True(GameRun.RunUntil(() => { seq.proc(); return GameRun.Find<CommonDialog>() != null; }));
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => { seq.proc(); return removed != null && GameRun.Find<CommonDialog>() != null; }));
			Assert.Same(horse, removed);
			Assert.Null(result);
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => { seq.proc(); return result != null; }));
			Assert.True(result.Value);
		}
	}

	// Retiring the only active horse asks once more, and saying no ends the sequence unretired.
	[Fact]
	public void RetiringTheLastActiveHorseAsksOnceMore()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			_NetTask.HorseData horse = GiveHorse(77, "Umao");
			bool? result = null;
			SeqRetire seq = new SeqRetire(SeqRetire.ProcMode.Retire, horse, success => result = success, null, null);
			Assert.True(GameRun.RunUntil(() => { seq.proc(); return GameRun.Find<CommonDialog>() != null; }));
			CommonDialog confirm = GameRun.Find<CommonDialog>();
			confirm.OnClickButton1();
			Assert.True(GameRun.RunUntil(() => { seq.proc(); CommonDialog d = GameRun.Find<CommonDialog>(); return d != null && d != confirm; }));
			Assert.Contains("Umaoは最後の現役馬です", GameRun.Find<CommonDialog>().text_.Text);
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => { seq.proc(); return result != null; }));
			Assert.False(result.Value);
			Assert.Equal(0, horse.mRetired);
		}
	}

	// As the game makes its effects: an instance of a prefab that holds the sequence.
	static T FromPrefab<T>(string name) where T : Component
	{
		return ((GameObject)UnityEngine.Object.Instantiate(Resources.Load(name))).GetComponent<T>();
	}

	// The gain effect that a sequence put under itself after its first children.
	static TrainXPUp Gain(Component seq, int children)
	{
		return seq.transform.childCount > children ? seq.transform.GetChild(children).GetComponent<TrainXPUp>() : null;
	}

	// XP after training within one owner rank: the gain is shown for a while, then the sequence ends
	// with no level-up.
	[Fact]
	public void AnXPGainIsShownThenTheSequenceEnds()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			SeqXPUp seq = FromPrefab<SeqXPUp>("SeqXPUp");
			GameObject finished = null;
			int children = seq.transform.childCount;
			seq.start(10, 20, obj => finished = obj, null, null);
			Assert.True(GameRun.RunUntil(() => Gain(seq, children) != null));
			Assert.Equal("+10", Gain(seq, children).text_.Text);
			Assert.True(GameRun.RunUntil(() => finished != null));
			Assert.Equal(SeqXPUp.State.XP, seq.getState());
		}
	}

	// DP after training: the gain is shown for a while, then the sequence ends.
	[Fact]
	public void ADPGainIsShownThenTheSequenceEnds()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			SeqDPUp seq = FromPrefab<SeqDPUp>("SeqDPUp");
			GameObject finished = null;
			int children = seq.transform.childCount;
			seq.start(10, 15, obj => finished = obj);
			Assert.True(GameRun.RunUntil(() => Gain(seq, children) != null));
			Assert.Equal("+5", Gain(seq, children).text_.Text);
			Assert.Null(finished);
			Assert.True(GameRun.RunUntil(() => finished != null));
		}
	}

	// The harness over the menu for the owner's horse, its list holding the owner's one mask.
	static HarnessItem OpenHarness(GameRun run, Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> answer)
	{
		GiveAtStart(run, new[] { Horse(77, "Umao") }, new[] { Item(4001, 1) });
		Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> start = run.Server.Answer;
		run.Server.Answer = (req, rep) => start(req, rep) && answer(req, rep);
		run.ToMainMenu();
		Objects(4001, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_MASK);
		GameContext.instance.CurrentHorse = GameContext.instance.mUserData.mHorseData[0];
		GameContext.loadSceneAdditive(GameContext.Scene.Harness);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<HarnessItem>() != null));
		HarnessItem item = GameRun.Find<HarnessItem>();
		Assert.Equal("Object4001", item.name_.Text);
		Assert.Equal("1/1", item.number_.Text);
		return item;
	}

	// Harness: the horse's menu opens the harness over the menu, its list holds the owner's mask, and
	// putting it on asks the server and puts the mask on the horse.
	[Fact]
	public void PuttingAMaskOnTheHorseAsksTheServer()
	{
		using (GameRun run = new GameRun()) {
			HarnessItem item = OpenHarness(run, (req, rep) => true);
			GameRun.Tap(item.button_);
			Assert.True(GameRun.RunUntil(() => GameContext.instance.mUserData.mHorseData[0].mHorseMaskID == 4001));
			Assert.True(GameRun.RunUntil(() => item.number_.Text == "0/1"));
		}
	}

	// A mask that the server refuses stays off the horse and in the list as it was.
	[Fact]
	public void AMaskTheServerRefusesStaysOff()
	{
		using (GameRun run = new GameRun()) {
			bool asked = false;
			HarnessItem item = OpenHarness(run, (req, rep) => {
				if (rep is _NetTask.SetHorseMaskRepPacket) {
					asked = true;
					((_NetTask.SetHorseMaskRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				return true;
			});
			GameRun.Tap(item.button_);
			Assert.True(GameRun.RunUntil(() => asked));
			Assert.False(GameRun.RunUntil(() => GameContext.instance.mUserData.mHorseData[0].mHorseMaskID != 0, 1));
			Assert.Equal("1/1", item.number_.Text);
			Assert.Equal(1u, GameContext.instance.mUserData.mInventories[0].mNum);
		}
	}

	// The harness's bandage tab: its menu item brings in the owner's bandage, and putting it on asks the server.
	[Fact]
	public void PuttingABandageOnFromItsTabAsksTheServer()
	{
		using (GameRun run = new GameRun()) {
			GiveAtStart(run, new[] { Horse(77, "Umao") }, new[] { Item(19001, 1) });
			run.ToMainMenu();
			Objects(19001, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_HORSE_BANDAGE);
			GameContext.instance.CurrentHorse = GameContext.instance.mUserData.mHorseData[0];
			GameContext.loadSceneAdditive(GameContext.Scene.Harness);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Harness>() != null && GameRun.Find<Scene_Harness>().menuScroll_.Count == 3));
			GameRun.Tap(GameRun.Find<Scene_Harness>().menuItems_[1].GetComponentInChildren<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HarnessItem>() != null));
			HarnessItem item = GameRun.Find<HarnessItem>();
			Assert.Equal("Object19001", item.name_.Text);
			GameRun.Tap(item.button_);
			Assert.True(GameRun.RunUntil(() => GameContext.instance.mUserData.mHorseData[0].mHorseBandage == 19001));
			Assert.True(GameRun.RunUntil(() => item.number_.Text == "0/1"));
		}
	}

	// Moving retired horses: each farm's horses come from the server; a horse dropped into the other
	// farm is sent to the server when the scene closes, and the farm shows again.
	[Fact]
	public void ARetiredHorseMovedToTheOtherFarmIsSentOnClose()
	{
		using (GameRun run = new GameRun()) {
			GiveAtStart(run, new _NetTask.HorseData[0], new[] { Item(_NetTask.OBJECT_TYPE.EXTRA_FARM, 1) });
			_NetTask.HorseData retired = Horse(77, "Umao");
			retired.mRetired = 1;
			ulong[] moved = null;
			Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> start = run.Server.Answer;
			run.Server.Answer = (req, rep) => {
				_NetTask.FetchBreedingHorseRepPacket horses = rep as _NetTask.FetchBreedingHorseRepPacket;
				if (horses != null && ((_NetTask.FetchBreedingHorseReqPacket)req).mFarmID == 0) {
					horses.mHorseNum[0] = 1;
					horses.mHorseDataLen = 1;
					horses.mHorseData = new[] { retired };
				}
				if (req is _NetTask.SetHorseFarmIDReqPacket) {
					moved = ((_NetTask.SetHorseFarmIDReqPacket)req).mHorseID_1;
				}
				return start(req, rep);
			};
			run.ToMainMenu();
			GameContext.instance.ChangeScene(GameContext.Scene.MoveRetire);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<InfoMoveRetireHorse>() != null));
			Scene_MoveRetire scene = GameRun.Find<Scene_MoveRetire>();
			Assert.Equal(1, scene.scroll0_.Count);
			Assert.Equal("Umao", GameRun.Find<InfoMoveRetireHorse>().name_.Text);
			scene.dropTo(0, 0, 0);
			Assert.Equal(1, scene.scroll1_.Count);
			GameRun.Tap(scene.closeButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Farm)));
			Assert.Equal(77UL, moved[0]);
		}
	}

	// A move of a retired horse that the server refuses on close (too few stalls): the screen stays, and its
	// farm pull-down loads the farm picked.
	[Fact]
	public void AFarmIsPickedAfterARefusedMove()
	{
		using (GameRun run = new GameRun()) {
			GiveAtStart(run, new _NetTask.HorseData[0], new[] { Item(_NetTask.OBJECT_TYPE.EXTRA_FARM, 1) });
			_NetTask.HorseData retired = Horse(77, "Umao");
			retired.mRetired = 1;
			bool asked = false;
			bool reloaded = false;
			Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> start = run.Server.Answer;
			run.Server.Answer = (req, rep) => {
				_NetTask.FetchBreedingHorseRepPacket horses = rep as _NetTask.FetchBreedingHorseRepPacket;
				if (horses != null && ((_NetTask.FetchBreedingHorseReqPacket)req).mFarmID == 0) {
					horses.mHorseNum[0] = 1;
					horses.mHorseDataLen = 1;
					horses.mHorseData = new[] { retired };
				}
				if (horses != null && asked) {
					reloaded = ((_NetTask.FetchBreedingHorseReqPacket)req).mFarmID == 1;
				}
				if (rep is _NetTask.SetHorseFarmIDRepPacket) {
					asked = true;
					((_NetTask.SetHorseFarmIDRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_STABLE_NUM_NOT_ENOUGH;
				}
				return start(req, rep);
			};
			run.ToMainMenu();
			GameContext.instance.ChangeScene(GameContext.Scene.MoveRetire);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<InfoMoveRetireHorse>() != null));
			Scene_MoveRetire scene = GameRun.Find<Scene_MoveRetire>();
			scene.dropTo(0, 0, 0);
			GameRun.Tap(scene.closeButton_);
			Assert.True(GameRun.RunUntil(() => asked), "asked");
			Assert.True(GameRun.Loaded(GameContext.Scene.MoveRetire));
			GameRun.Tap(scene.leftFarmPullDown_.button_);
			GameRun.Tap(scene.leftFarmPullDown_.menuButtons_[1]);
			Assert.True(GameRun.RunUntil(() => reloaded), "farm picked");
		}
	}

	// An extra farm holds fifty horses: with one more the close is refused with the farm's error dialog,
	// and nothing is sent.
	[Fact]
	public void AFarmOverItsStallsIsRefusedOnClose()
	{
		using (GameRun run = new GameRun()) {
			GiveAtStart(run, new _NetTask.HorseData[0], new[] { Item(_NetTask.OBJECT_TYPE.EXTRA_FARM, 1) });
			bool sent = false;
			Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> start = run.Server.Answer;
			run.Server.Answer = (req, rep) => {
				_NetTask.FetchBreedingHorseRepPacket horses = rep as _NetTask.FetchBreedingHorseRepPacket;
				if (horses != null && ((_NetTask.FetchBreedingHorseReqPacket)req).mFarmID == 1) {
					horses.mHorseData = new _NetTask.HorseData[51];
					for (int i = 0; i < horses.mHorseData.Length; i++) {
						horses.mHorseData[i] = Horse(100 + (ulong)i, "Umao" + i);
						horses.mHorseData[i].mRetired = 1;
						horses.mHorseData[i].mFarmID = 1;
					}
					horses.mHorseNum[1] = 51;
					horses.mHorseDataLen = 51;
				}
				sent |= req is _NetTask.SetHorseFarmIDReqPacket;
				return start(req, rep);
			};
			run.ToMainMenu();
			GameContext.instance.ChangeScene(GameContext.Scene.MoveRetire);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_MoveRetire>() != null && GameRun.Find<Scene_MoveRetire>().scroll1_.Count == 51));
			Scene_MoveRetire scene = GameRun.Find<Scene_MoveRetire>();
			GameRun.Tap(scene.closeButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null));
			Assert.Contains("ErrorMaxHorsesInFarm", GameRun.Find<CommonDialog>().text_.Text);
			Assert.True(GameRun.Loaded(GameContext.Scene.MoveRetire));
			Assert.False(sent);
		}
	}

	// The horse lists: the owner's active horses from the server are the menu's horse cards and the
	// horse info's entries; a retired horse is in neither.
	[Fact]
	public void TheHorseListsShowTheActiveHorsesFromTheServer()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.HorseData retired = Horse(78, "Umako");
			retired.mRetired = 1;
			GiveAtStart(run, new[] { Horse(77, "Umao"), retired }, new _NetTask.ObjectData[0]);
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HorseButtonUI2>() != null));
			Engine.Step(1f / 30f);
			Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(HorseButtonUI2)));
			Assert.Equal(77UL, GameRun.Find<HorseButtonUI2>().mHorseData.mUniqueID);
			GameRun.Tap(GameRun.Find<Scene_CommonMenu>().buttonHorseList_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HorseListEntry>() != null && GameRun.Find<HorseListEntry>().Data != null));
			Engine.Step(1f / 30f);
			Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(HorseListEntry)));
			Assert.Equal("Umao", GameRun.Find<HorseListEntry>().name_.Text);
		}
	}

	// An awakened horse's info from the horse list shows its limit level: an icon a level, each blinking by
	// LimitBreakManager.
	[Fact]
	public void AnAwakenedHorsesInfoShowsItsLimitLevel()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.HorseData horse = Horse(77, "Umao");
			horse.mEvoFuncFlag = 1;
			horse.mLimitLv = 2;
			HorseInfoPopup info = OpenInfo(run, horse);
			Assert.True(info.limit_lv1.activeSelf && info.limit_lv2.activeSelf);
			Assert.False(info.limit_lv3.activeSelf);
			Assert.Single(info.limit_lv2.GetComponents<LimitBreakManager>());
		}
	}

	// Auto training complete: a grown horse's card asks to take it back; yes completes the growth on
	// the server and shows the finished dialog; the horse is no longer growing.
	[Fact]
	public void AGrownHorseIsTakenBackFromAutoTraining()
	{
		using (GameRun run = new GameRun()) {
			bool asked = false;
			PressGrowingHorse(run, true, (req, rep) => {
				if (rep is _NetTask.HorseGrowCompleteRepPacket) {
					asked = ((_NetTask.HorseGrowCompleteReqPacket)req).mHorseID == 77 && ((_NetTask.HorseGrowCompleteReqPacket)req).mFinishNow == 0;
					((_NetTask.HorseGrowCompleteRepPacket)rep).mGrowHorseData.mUniqueID = 77;
				}
				return true;
			});
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null));
			CommonDialog confirm = GameRun.Find<CommonDialog>();
			confirm.OnClickButton1();
			Assert.True(GameRun.RunUntil(() => asked && GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>() != confirm));
			Assert.DoesNotContain(GameContext.instance.mUserData.mGrowHorseData, g => g != null && g.mUniqueID == 77);
		}
	}

	// Auto training cancel: a growing horse's card shows the training dialog; its cancel button asks once
	// more, and yes cancels the growth on the server.
	[Fact]
	public void AGrowingHorsesAutoTrainingIsCancelled()
	{
		using (GameRun run = new GameRun()) {
			bool asked = false;
			HorseButtonUI2 card = PressGrowingHorse(run, false, (req, rep) => {
				if (rep is _NetTask.HorseGrowCancelRepPacket) {
					asked = ((_NetTask.HorseGrowCancelReqPacket)req).mHorseID == 77;
					((_NetTask.HorseGrowCancelRepPacket)rep).mGrowHorseData.mUniqueID = 77;
				}
				return true;
			});
			Transform dialog = Scene_CommonMenu.findInstance().transform.Find("autoTrainDialogPrefab_(Clone)");
			Assert.NotNull(dialog);
			GameRun.Tap(dialog.Find("Button").GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null));
			CommonDialog confirm = GameRun.Find<CommonDialog>();
			confirm.OnClickButton1();
			Assert.True(GameRun.RunUntil(() => asked && GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>() != confirm));
			Assert.DoesNotContain(GameContext.instance.mUserData.mGrowHorseData, g => g != null && g.mUniqueID == 77);
		}
	}

	// A cancel that the server refuses leaves the horse growing, with no done dialog.
	[Fact]
	public void ACancelTheServerRefusesLeavesTheHorseGrowing()
	{
		using (GameRun run = new GameRun()) {
			bool asked = false;
			PressGrowingHorse(run, false, (req, rep) => {
				if (rep is _NetTask.HorseGrowCancelRepPacket) {
					asked = true;
					((_NetTask.HorseGrowCancelRepPacket)rep).mGrowHorseData.mUniqueID = 77;
					((_NetTask.HorseGrowCancelRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				return true;
			});
			GameRun.Tap(Scene_CommonMenu.findInstance().transform.Find("autoTrainDialogPrefab_(Clone)/Button").GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null));
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => asked));
			Assert.False(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.Contains("FinishCancelGrow"), 1));
			Assert.Contains(GameContext.instance.mUserData.mGrowHorseData, g => g != null && g.mUniqueID == 77);
		}
	}

	// Auto training start: the grow center's training dialog starts the horse's growth on the server; the
	// horse is growing, and OK goes back to the main menu.
	[Fact]
	public void AutoTrainingStartsTheHorsesGrowthOnTheServer()
	{
		using (GameRun run = new GameRun()) {
			GiveAtStart(run, new[] { Horse(77, "Umao") }, new _NetTask.ObjectData[0]);
			Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> start = run.Server.Answer;
			run.Server.Answer = (req, rep) => {
				_NetTask.GetUserDataRepPacket data = rep as _NetTask.GetUserDataRepPacket;
				if (data != null) {
					// eight levels reached with nothing given: the grow center's training opens
					uint[] levels = data.mUserData.mGrowParam.mLevelTbl;
					for (int i = 0; i < levels.Length; i++) {
						levels[i] = i < 8 ? 0u : 100u * (uint)i;
					}
				}
				_NetTask.HorseGrowRepPacket grow = rep as _NetTask.HorseGrowRepPacket;
				if (grow != null && ((_NetTask.HorseGrowReqPacket)req).mHorseID == 77 && ((_NetTask.HorseGrowReqPacket)req).mFinishNow == 0) {
					grow.mGrowHorseData.mUniqueID = 77;
				}
				return start(req, rep);
			};
			run.ToMainMenu();
			GameContext context = GameContext.instance;
			context.m_grow_center_used = true;
			context.CurrentHorse = context.mUserData.mHorseData[0];
			context.ChangeScene(GameContext.Scene.AutoTrain);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_AutoTrain>() != null));
			Scene_AutoTrain scene = GameRun.Find<Scene_AutoTrain>();
			// the button opens the dialog once the lists are made
			Assert.True(GameRun.RunUntil(() => { scene.autoTrainCPButton_.Tap(); return scene.transform.Find("autoTrainDialogPrefab_(Clone)") != null; }));
			Transform dialog = scene.transform.Find("autoTrainDialogPrefab_(Clone)");
			GameRun.Tap(dialog.Find("Button").GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null));
			Assert.Contains(context.mUserData.mGrowHorseData, g => g != null && g.mUniqueID == 77);
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => !GameRun.Loaded(GameContext.Scene.AutoTrain) && GameRun.Loaded(GameContext.Scene.Main)));
		}
	}

	// Auto training's horse tab lists the owner's item horses (a row of entries), its feed tab goes back to the feeds.
	[Fact]
	public void AutoTrainingTabsListTheItemHorses()
	{
		using (GameRun run = new GameRun()) {
			GiveAtStart(run, new[] { Horse(77, "Umao") }, new _NetTask.ObjectData[0]);
			run.ToMainMenu();
			GameContext context = GameContext.instance;
			_NetTask.ItemHorseData helper = new _NetTask.ItemHorseData();
			helper.mUniqueID = 500;
			helper.mItemHorseID = 1;
			context.mUserData.mItemHorse = new _NetTask.ItemHorseData[] { helper };
			context.m_grow_center_used = true;
			context.CurrentHorse = context.mUserData.mHorseData[0];
			context.ChangeScene(GameContext.Scene.AutoTrain);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_AutoTrain>() != null && GameRun.Find<Scene_AutoTrain>().tabHorse_.controlIsEnabled));
			Scene_AutoTrain scene = GameRun.Find<Scene_AutoTrain>();
			// the feeds' list is made first, then the tabs take a tap
			GameRun.RunUntil(() => false, 0.5);
			Assert.Equal(0, scene.horseScrollList_.Count);
			GameRun.Tap(scene.tabHorse_);
			Assert.True(GameRun.RunUntil(() => scene.horseScrollList_.Count == 1 && scene.tabFeed_.controlIsEnabled), "item horses");
			GameRun.Tap(scene.tabFeed_);
			Assert.True(scene.tabFeed_.Value);
		}
	}

	// Speed training up to its food chosen: the owner's horse, a turf facility and a food, and these tickets.
	static Scene_SpeedTrain ChooseSpeedTraining(GameRun run, uint tickets, Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> answer)
	{
		_NetTask.FacilityData turf = new _NetTask.FacilityData();
		turf.mFacID = 5;
		turf.mType = (ushort)_NetTask.OBJECT_TYPE.UPDOWN_TURF;
		GiveAtStart(run, new[] { Horse(77, "Umao") }, new[] { Item(_NetTask.OBJECT_TYPE.SPTRAINING_TICKET, tickets), Item(2001, 3) }, new[] { turf });
		Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> start = run.Server.Answer;
		run.Server.Answer = (req, rep) => start(req, rep) && answer(req, rep);
		run.ToMainMenu();
		Objects(2001, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD, _NetTask.OBJECT_TYPE.SPTRAINING_TICKET, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_NONE);
		GameContext context = GameContext.instance;
		// the food's reliance table (the data file RelianceValueData): its row, a value a horse
		MemoryStream reliance = new MemoryStream();
		BinaryWriter w = new BinaryWriter(reliance);
		w.Write(1);
		for (int i = 0; i < 16; i++) {
			w.Write(2);
		}
		((ObjectParam.RelianceVal)typeof(GameContext).GetField("mRelianceVal", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(context)).RelianceValueInit(reliance.ToArray());
		context.CurrentHorse = context.mUserData.mHorseData[0];
		context.ChangeScene(GameContext.Scene.SpeedTrain);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_SpeedTrain>() != null && GameRun.Find<Scene_SpeedTrain>().foodScrollList_.Count == 1));
		Scene_SpeedTrain scene = GameRun.Find<Scene_SpeedTrain>();
		GameRun.Tap(scene.facilityButtons_[0]);
		GameRun.Tap(scene.nextButton_);
		// the food list shows once the facility is chosen
		SpeedTrainEntry food = scene.foodScrollList_.GetItem(0).gameObject.GetComponent<SpeedTrainEntry>();
		Assert.Equal("Object2001", food.name_.Text);
		food.gameObject.SetActive(true);
		GameRun.Tap(food.GetComponentInChildren<UIButton>());
		return scene;
	}

	// Speed training: a facility and a food chosen, a ticket spent: the server hastens the horse's growth,
	// and the ticket and the food are used up from the owner's items.
	[Fact]
	public void SpeedTrainingHastensTheGrowthOnTheServer()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.HastenGrowthReqPacket sent = null;
			Scene_SpeedTrain scene = ChooseSpeedTraining(run, 2, (req, rep) => {
				if (req is _NetTask.HastenGrowthReqPacket) {
					sent = (_NetTask.HastenGrowthReqPacket)req;
				}
				return true;
			});
			GameContext context = GameContext.instance;
			// next, once the food list is in place, asks to spend a ticket
			Assert.True(GameRun.RunUntil(() => { scene.nextButton_.Tap(); return GameObject.Find("speedTrainDialog_(Clone)") != null; }));
			GameRun.Tap(GameObject.Find("speedTrainDialog_(Clone)").transform.Find("ButtonCP").GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => sent != null && Array.Find(context.mUserData.mInventories, i => i.mObjectType == 2001).mNum == 2));
			Assert.Equal(5u, sent.mFacilityID);
			Assert.Equal(77UL, sent.mHorseID);
			Assert.Equal(1u, Array.Find(context.mUserData.mInventories, i => i.mObjectType == (ushort)_NetTask.OBJECT_TYPE.SPTRAINING_TICKET).mNum);
		}
	}

	// Speed training with no ticket left: next warns with the ticket's name instead, and nothing is sent.
	[Fact]
	public void SpeedTrainingWithoutATicketIsRefused()
	{
		using (GameRun run = new GameRun()) {
			bool sent = false;
			Scene_SpeedTrain scene = ChooseSpeedTraining(run, 0, (req, rep) => {
				sent |= req is _NetTask.HastenGrowthReqPacket;
				return true;
			});
			Assert.True(GameRun.RunUntil(() => { scene.nextButton_.Tap(); return GameRun.Find<CommonDialog>() != null; }));
			Assert.Contains("WarnSpeedTickets", GameRun.Find<CommonDialog>().text_.Text);
			Assert.Null(GameObject.Find("speedTrainDialog_(Clone)"));
			Assert.False(sent);
		}
	}

	// Speed training that the server refuses goes back to the food choice: the food list slides back in
	// place and the help button takes a tap again.
	[Fact]
	public void SpeedTrainingTheServerRefusesShowsTheFoodListAgain()
	{
		using (GameRun run = new GameRun()) {
			bool refused = false;
			Scene_SpeedTrain scene = ChooseSpeedTraining(run, 2, (req, rep) => {
				if (rep is _NetTask.HastenGrowthRepPacket) {
					((_NetTask.HastenGrowthRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
					refused = true;
				}
				return true;
			});
			Assert.True(GameRun.RunUntil(() => { scene.nextButton_.Tap(); return GameObject.Find("speedTrainDialog_(Clone)") != null; }));
			GameRun.Tap(GameObject.Find("speedTrainDialog_(Clone)").transform.Find("ButtonCP").GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => refused && scene.nextButton_.controlIsEnabled));
			// the slide's time
			GameRun.RunUntil(() => false, 0.5);
			Assert.Equal(0f, scene.foodScrollList_.transform.localPosition.x);
			Assert.True(scene.helpButton_.controlIsEnabled);
		}
	}

	// Speed training's sort: the food list in id order, each tap of the sort toggle the next order (rarity from
	// high, where two foods that tie take the higher object type first; rarity from low; id again).
	[Fact]
	public void SpeedTrainingsSortReordersTheFoodList()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.FacilityData turf = new _NetTask.FacilityData();
			turf.mFacID = 5;
			turf.mType = (ushort)_NetTask.OBJECT_TYPE.UPDOWN_TURF;
			GiveAtStart(run, new[] { Horse(77, "Umao") }, new[] { Item(2001, 3), Item(2002, 1) }, new[] { turf });
			run.ToMainMenu();
			Objects(2001, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD, 2002, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD);
			GameContext context = GameContext.instance;
			context.CurrentHorse = context.mUserData.mHorseData[0];
			context.ChangeScene(GameContext.Scene.SpeedTrain);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_SpeedTrain>() != null && GameRun.Find<Scene_SpeedTrain>().foodScrollList_.Count == 2));
			Scene_SpeedTrain scene = GameRun.Find<Scene_SpeedTrain>();
			GameRun.Tap(scene.facilityButtons_[0]);
			GameRun.Tap(scene.nextButton_);
			Assert.True(GameRun.RunUntil(() => scene.buttonSort_.gameObject.activeInHierarchy));
			Func<string> first = () => scene.foodScrollList_.GetItem(0).gameObject.GetComponent<SpeedTrainEntry>().name_.Text;
			Assert.Equal("Object2001", first());
			GameRun.Tap(scene.buttonSort_);
			Assert.Equal("Object2002", first());
			GameRun.Tap(scene.buttonSort_);
			Assert.Equal("Object2002", first());
			GameRun.Tap(scene.buttonSort_);
			Assert.Equal("Object2001", first());
		}
	}

	// The stable's feeding scene for the owner's horse, with three of a food, driven by the FSM that the
	// scene holds.
	static FeedSceneScript OpenFeeding(GameRun run, Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> answer)
	{
		GiveAtStart(run, new[] { Horse(77, "Umao") }, new[] { Item(2001, 3) });
		Func<_NetTask.PacketBase, _NetTask.PacketBase, bool> start = run.Server.Answer;
		run.Server.Answer = (req, rep) => start(req, rep) && answer(req, rep);
		run.ToMainMenu();
		Objects(2001, ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD);
		GameContext context = GameContext.instance;
		context.CurrentHorse = context.mUserData.mHorseData[0];
		context.ChangeScene(GameContext.Scene.Stable);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<FeedSceneScript>() != null));
		FeedSceneScript feed = GameRun.Find<FeedSceneScript>();
		PlayMakerFSM fsm = feed.m_fsm;
		Assert.True(GameRun.RunUntil(() => fsm.ActiveStateName == "Select" && feed.feedMenu_.onSelectDelegate_ != null));
		// the menu gives the food that was fed
		feed.feedMenu_.onSelectDelegate_(Array.Find(context.mUserData.mInventories, i => i.mObjectType == 2001));
		return feed;
	}

	// Feeding: the stable's feeding scene fetches the horse's state, the menu's chosen food is sent to
	// the server, the reply's horse and the used food go into the user data, and the scene ends at the
	// main menu.
	[Fact]
	public void FeedingAHorseSendsTheFoodToTheServer()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.FeedReqPacket sent = null;
			OpenFeeding(run, (req, rep) => {
				if (req is _NetTask.FeedReqPacket) {
					sent = (_NetTask.FeedReqPacket)req;
					_NetTask.FeedRepPacket fed = (_NetTask.FeedRepPacket)rep;
					fed.mFeedID = sent.mFeedID;
					fed.mHorseData = Horse(77, "Umao");
					fed.mHorseData.mFeedCount = 1;
				}
				return true;
			});
			GameContext context = GameContext.instance;
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Main) && !GameRun.Loaded(GameContext.Scene.Stable)));
			Assert.Equal(77UL, sent.mHorseID);
			Assert.Equal(2001, sent.mFeedID);
			Assert.Equal(1, context.mUserData.mHorseData[0].mFeedCount);
			Assert.Equal(2u, Array.Find(context.mUserData.mInventories, i => i.mObjectType == 2001).mNum);
		}
	}

	// Feeding that the server refuses shows the server error panel; its OK goes back to the food choice,
	// and the food is not used.
	[Fact]
	public void FeedingTheServerRefusesShowsTheErrorPanel()
	{
		using (GameRun run = new GameRun()) {
			FeedSceneScript feed = OpenFeeding(run, (req, rep) => {
				if (rep is _NetTask.FeedRepPacket) {
					((_NetTask.FeedRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_USER_ID_NOT_FOUND;
				}
				return true;
			});
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null));
			Assert.Contains("サーバーエラー", GameRun.Find<CommonDialog>().title_.Text);
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => feed.m_fsm.ActiveStateName == "Select" && GameRun.Find<CommonDialog>() == null));
			Assert.Equal(3u, Array.Find(GameContext.instance.mUserData.mInventories, i => i.mObjectType == 2001).mNum);
			Assert.True(GameRun.Loaded(GameContext.Scene.Stable));
		}
	}

	// The horse info from the horse list, of a horse that the server gives at the start.
	static HorseInfoPopup OpenInfo(GameRun run, _NetTask.HorseData horse)
	{
		GiveAtStart(run, new[] { horse }, new _NetTask.ObjectData[0]);
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_CommonMenu>() != null));
		GameRun.Tap(GameRun.Find<Scene_CommonMenu>().buttonHorseList_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<HorseListEntry>() != null && GameRun.Find<HorseListEntry>().Data != null));
		Engine.Step(1f / 30f);
		GameRun.Tap(GameRun.Find<HorseListEntry>().iconButton_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<HorseInfoPopup>() != null && GameRun.Find<HorseInfoPopup>().Data != null));
		Engine.Step(1f / 30f);
		return GameRun.Find<HorseInfoPopup>();
	}

	// A front runner's leg-type help is six pages, one a dialog, the last one's button OK; its OK ends the help.
	[Fact]
	public void TheLegTypeHelpShowsAFrontRunnersSixPages()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.HorseData horse = Horse(77, "Umao");
			horse.mLegType = (byte)DOCMParam.LEG_TYPE.LEG_TYPE_FRONT_RUNNER;
			HorseInfoPopup info = OpenInfo(run, horse);
			GameRun.Tap(info.buttonLegType_);
			for (int page = 1; page <= 6; page++) {
				Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().title_.Text.EndsWith(page.ToString("D3"))), "page " + page);
				Assert.Equal(page == 6 ? "OK" : "次へ", GameRun.Find<CommonDialog>().button1_.Text);
				GameRun.Find<CommonDialog>().OnClickButton1();
			}
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() == null), "help ended");
		}
	}

	// The pedigree from a horse's info lists the ancestors of the server's reply; the dam touched asks the server
	// for her and shows her retired horse's info.
	[Fact]
	public void ThePedigreeListsTheAncestorsAndTouchedOneShowsItsInfo()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.HorseData horse = Horse(77, "Umao");
			HorseInfoPopup info = OpenInfo(run, horse);
			ulong asked = 0;
			run.Server.Answer = (req, rep) => {
				_NetTask.FetchPedigreeDataRepPacket pedigree = rep as _NetTask.FetchPedigreeDataRepPacket;
				if (pedigree != null) {
					asked = ((_NetTask.FetchPedigreeDataReqPacket)req).mHorseID;
					pedigree.mPedigreeData.mData[0].mUniqueID = 201;
					pedigree.mPedigreeData.mData[0].mHorseName = "Sire";
					pedigree.mPedigreeData.mData[1].mUniqueID = 202;
					pedigree.mPedigreeData.mData[1].mHorseName = "Dam";
					pedigree.mPedigreeData.mIsAlive[1] = 1;
					pedigree.mHorseData = Horse(202, "Dam");
					pedigree.mHorseData.mRetired = 1;
				}
				return true;
			};
			GameRun.Tap(info.buttonHistory_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<HorseHistory>() != null && GameRun.Find<HorseHistory>().names_[1].Text.StartsWith("Dam")), "pedigree");
			HorseHistory history = GameRun.Find<HorseHistory>();
			Assert.Equal(77UL, asked);
			Assert.EndsWith("放牧", history.names_[0].Text);
			Camera camera = UIManager.instance.uiCameras[0].camera;
			Vector3 at = camera.WorldToScreenPoint(history.transform.Find("entry_01").GetComponent<Collider>().bounds.center);
			Input.sTouches.Add(new Touch { mPosition = new Vector2(at.x, at.y), mPhase = TouchPhase.Ended, mTapCount = 1 });
			Engine.Step(1f / 30f);
			Input.sTouches.Clear();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<RetireInfoPopup>() != null && GameRun.Find<RetireInfoPopup>().Data != null), "dam's info");
			Assert.Equal(202UL, asked);
			Assert.Equal("Dam", GameRun.Find<RetireInfoPopup>().name_.Text);
		}
	}

	// An item horse strong enough for a rarity mark (a power over 1480 with its importances over 118): its info
	// from the depot (MainMenuSRAActivePopup, which has no power label) shows its card.
	[Fact]
	public void AStrongItemHorsesInfoFromTheDepotShowsItsCard()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.ItemHorseData item = new _NetTask.ItemHorseData();
			item.mUniqueID = 70;
			item.mItemHorseID = 1;
			run.Server.Answer = (req, rep) => {
				_NetTask.GetUserDataRepPacket data = rep as _NetTask.GetUserDataRepPacket;
				if (data != null) {
					data.mUserData.mItemHorseLen = 1;
					data.mUserData.mItemHorse = new[] { item };
				}
				return true;
			};
			run.ToMainMenu();
			// the item horse table (the data file ItemHorseData): its one horse
			MemoryStream table = new MemoryStream();
			BinaryWriter w = new BinaryWriter(table);
			w.Write(1);
			_NetTask.HorseData kind = new _NetTask.HorseData();
			kind.mName = "Umao";
			kind.mSpeed = kind.mStamina = kind.mSharpness = kind.mGut = 200;
			kind.mStartImp = kind.mCornerImp = kind.mBoxImp = kind.mCompeImp = kind.mTenacImp = kind.mAgilityImp = 20;
			w.Write(kind.ToArray());
			GameContext.instance.mItemHorseDataParam.ItemHorseDataInit(table.ToArray());
			Assert.True(GameRun.RunUntil(() => GameObject.Find("/buttonMenuPanel_") != null), "main menu");
			GameRun.Tap(GameObject.Find("/buttonMenuPanel_").GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonMenuPanel>() != null), "menu panel");
			GameRun.Tap(GameRun.Find<CommonMenuPanel>().buttonDepo_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Item>() != null), "depot");
			GameRun.Find<Scene_Item>().menuScroll_.ScrollToItem(1, 0.3f);
			DepotItem umao = null;
			Assert.True(GameRun.RunUntil(() => (umao = Array.Find(Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(DepotItem)), o => (DepotItem)o), d => d.name_.Text == "Umao" && d.gameObject.activeInHierarchy)) != null), "Umao's row");
			GameRun.Tap(umao.GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MainMenuSRAActivePopup>() != null), "info");
			Assert.Equal("Umao", GameRun.Find<MainMenuSRAActivePopup>().cardName_.Text);
		}
	}
}
