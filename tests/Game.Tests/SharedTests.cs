/*
 * Each test either drives Util.Mode directly or resets the engine and works through the
 * GameContext singleton. The Mode tests give it small owner classes whose private methods are
 * named after a state and a phase and log their own names, so the asserted logs show which methods
 * Mode called and in what order. The scene tests register a factory for each level name before
 * ChangeScene and then step the engine so the load can run. The item tables are written with
 * BinaryWriter in the record layout that ObjectInfoInit and ItemHorseDataInit read.
 */
using System.Collections.Generic;
using System.IO;
using _NetTask;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game's shared classes: the state machine of the scripts, the item-horse conversion, the
// scene changes and messages of GameContext, and its page URLs. GameContext and the engine are
// static, so these tests run one at a time.
[Collection("Engine")]
public class SharedTests
{
	enum St { A, B }

	class Owner
	{
		public List<string> log = new List<string>();
		void A_Init() { log.Add("A_Init"); }
		void A_Proc() { log.Add("A_Proc"); }
		void A_Term() { log.Add("A_Term"); }
		void B_Init() { log.Add("B_Init"); }
	}

	/// <summary>
	/// The engine is reset before the instance is read, so no scene, message or table left by an
	/// earlier test in the collection carries over.
	/// </summary>
	static GameContext FreshContext()
	{
		Engine.Reset();
		return GameContext.instance;
	}

	[Fact]
	public void ModeChangesStateOnTheNextProc()
	{
		Owner owner = new Owner();
		Util.Mode<Owner, St> mode = new Util.Mode<Owner, St>(owner);
		mode.Init(St.A);
		// Set only queues the state: Get still gives A, and the following Proc runs A_Term then
		// B_Init, with no A_Proc.
		mode.Set(St.B);
		Assert.Equal(St.A, mode.Get());
		mode.Proc();
		Assert.Equal(St.B, mode.Get());
		Assert.Equal(new[] { "A_Init", "A_Term", "B_Init" }, owner.log);
	}

	class Chain
	{
		public List<string> log = new List<string>();
		public Util.Mode<Chain, St> mode;
		/// <summary>
		/// This Init changes state from inside itself, before any Proc of A has run.
		/// </summary>
		void A_Init() { log.Add("A_Init"); mode.Set(St.B); }
		void A_Proc() { log.Add("A_Proc"); }
		void B_Init() { log.Add("B_Init"); }
	}

	// Scene_MainMenu's MODE_RETRY_RACEPACKET_Init moves on when there is nothing to resend: its Proc
	// would run a task that was never made.
	[Fact]
	public void ModeRunsNoProcOfAStateWhoseInitMovedOn()
	{
		Chain owner = new Chain();
		owner.mode = new Util.Mode<Chain, St>(owner);
		// No Init call here: Set then Proc enters A, and the two Procs log only A_Init and B_Init,
		// so A_Proc never runs.
		owner.mode.Set(St.A);
		owner.mode.Proc();
		owner.mode.Proc();
		Assert.Equal(new[] { "A_Init", "B_Init" }, owner.log);
	}

	[Fact]
	public void ModeReentersTheSameStateOnlyAfterTerm()
	{
		Owner owner = new Owner();
		Util.Mode<Owner, St> mode = new Util.Mode<Owner, St>(owner);
		mode.Init(St.A);
		// Setting the state that is already current does not re-enter it: this Proc logs A_Proc
		// alone.
		mode.Set(St.A);
		mode.Proc();
		mode.Term();
		// After Term the same state counts as new again, so one Proc logs both A_Init and A_Proc.
		mode.Set(St.A);
		mode.Proc();
		Assert.Equal(new[] { "A_Init", "A_Proc", "A_Term", "A_Init", "A_Proc" }, owner.log);
	}

	[Fact]
	public void ItemIdOfAnItemHorseGivesItsHorse()
	{
		GameContext context = FreshContext();
		MemoryStream objects = new MemoryStream();
		BinaryWriter w = new BinaryWriter(objects);
		foreach (int type in new[] { 5002, 5003 }) {
			// Each record is the type id, its category, three strings and four ints; 5002 is an
			// item horse and 5003 a food.
			w.Write((uint)type);
			w.Write((uint)(type == 5002 ? ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE : ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD));
			w.Write("name"); w.Write("text"); w.Write("icon");
			w.Write(0); w.Write(0); w.Write(0); w.Write(0);
		}
		context.mObjectParam.ObjectInfoInit(objects.ToArray());
		MemoryStream horses = new MemoryStream();
		w = new BinaryWriter(horses);
		// A count of three, followed by one serialized HorseData per horse.
		w.Write(3);
		foreach (string name in new[] { "Umako", "Umao", "Umata" }) {
			HorseData horse = new HorseData();
			horse.mName = name;
			w.Write(horse.ToArray());
		}
		context.mItemHorseDataParam.ItemHorseDataInit(horses.ToArray());

		Assert.Equal("Umao", ObjectUtil.getHorseDataFromItemID(5002).mName);
		// 5003 is a food, not an item horse, so it has no horse.
		Assert.Null(ObjectUtil.getHorseDataFromItemID(5003));
		// Converting 6438 to an item-horse ID and back must give the same object type.
		Assert.Equal(OBJECT_TYPE.OBJECT_T6438, ObjectUtil.itemHorseIDToItemID(ObjectUtil.itemIDToItemHorseID(6438)));
	}

	[Fact]
	public void ChangeSceneUnloadsTheFirstSceneAndLoadsTheSecond()
	{
		GameContext context = FreshContext();
		SceneManager.Register(GameContext.LevelName[(int)GameContext.Scene.Main], () => new GameObject("MainMenu"));
		SceneManager.Register(GameContext.LevelName[(int)GameContext.Scene.RaceSelect], () => new GameObject("RaceSelect"));
		context.ChangeScene(GameContext.Scene.Main);
		// One step lets the queued load run; the scene root does not exist before it.
		Engine.Step(0.02f);
		Assert.NotNull(GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.Main]));

		// A message sent before the scene change is still there after the new scene loads.
		context.sendMessage(GameContext.MessageID.Param0, 3);
		context.ChangeScene(GameContext.Scene.RaceSelect);
		// ChangeScene only starts the load; the flag stays set until the next step.
		Assert.True(Application.isLoadingLevel);
		Engine.Step(0.02f);

		Assert.Null(GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.Main]));
		Assert.NotNull(GameObject.Find(GameContext.SceneRootName[(int)GameContext.Scene.RaceSelect]));
		Assert.Equal(GameContext.Scene.RaceSelect, context.mCurrentScene);
		Assert.Same(context, GameContext.instance);
		int value = 0;
		Assert.True(context.receiveMessageAsInt(GameContext.MessageID.Param0, ref value));
		Assert.Equal(3, value);
		// The first receive takes the message, so a second receive finds nothing and returns
		// false.
		Assert.False(context.receiveMessageAsInt(GameContext.MessageID.Param0, ref value));
	}

	[Fact]
	public void PageUrlsAreUnderTheWebServerTheTasksGive()
	{
		GameContext context = FreshContext();
		GameObject.Find("/GameContext").SendMessage("setWebServerURL", "http://127.0.0.1:8080");
		context.mUserData.mUserID = 7;
		string user = "user_id=7&access_token=" + TaskBase.AccessToken;

		Assert.Equal("http://127.0.0.1:8080/help/index.php?" + user, GameContext.createHelpWebURL());
		Assert.Equal("http://127.0.0.1:8080/vsDataProgram/program.php?" + user + "&id=5", GameContext.createVsDataProgram(5));
	}

	// A radio control away from the world's origin lays its buttons and its frame out under itself, below its
	// title: title 20 high, buttons 40 high with 10 between them, a frame of 5.
	[Fact]
	public void RadioControlLaysItsButtonsAndFrameOutUnderItself()
	{
		Engine.Reset();
		UIRadioBtn prefab = new GameObject("radio").AddComponent<UIRadioBtn>();
		prefab.width = 100;
		prefab.height = 40;
		GameObject go = new GameObject("control");
		// The object stays inactive while its fields are set, so RadioControl's Awake sees all of
		// them when it is activated.
		go.SetActive(false);
		go.transform.position = new Vector3(100, 50, 0);
		SpriteText title = new GameObject("Text").AddComponent<SpriteText>();
		title.characterSize = 20;
		title.transform.parent = go.transform;
		new GameObject("Background").AddComponent<UIButton>().transform.parent = go.transform;
		RadioControl control = go.AddComponent<RadioControl>();
		control.radioButtonPrefab_ = prefab;
		control.numRadioButtons_ = 2;
		control.padding_ = 10;
		control.frameWidth_ = 5;
		go.SetActive(true);

		UIRadioBtn[] buttons = go.GetComponentsInChildren<UIRadioBtn>();
		Assert.Equal(2, buttons.Length);
		Assert.Equal(new Vector3(0, -40, -0.1f), buttons[0].transform.localPosition);
		// The second button sits 50 below the first: 40 for the button's height plus 10 of
		// padding. The positions are local, so the control's world offset of (100, 50) does not
		// show in them.
		Assert.Equal(new Vector3(0, -90, -0.1f), buttons[1].transform.localPosition);
		Assert.Equal(new Vector3(0, -45, 0), go.transform.FindChild("Background").localPosition);
	}
}
