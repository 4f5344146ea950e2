using System.IO;
using UnityEngine;
using Xunit;

// The farm: its scene and breeding horses, breeding's parent selection and stalking, against the server stand-in.
[Collection("Engine")]
public class FarmTests
{
	static Scene_Farm ToFarm(GameRun run)
	{
		run.ToMainMenu();
		GameContext.instance.ChangeScene(GameContext.Scene.Farm);
		Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Farm) && GameRun.Find<Scene_Farm>() != null), "farm");
		Scene_Farm farm = GameRun.Find<Scene_Farm>();
		Assert.True(GameRun.RunUntil(() => farm.getBreedingHorseData_ && !LevelLoader.exist()), "breeding horses");
		return farm;
	}

	// Taps the button once, as soon as it takes input (a scene's wipe locks the UI for some frames).
	static void TapWhenReady(UIButton button)
	{
		bool tapped = false;
		Assert.True(GameRun.RunUntil(() => tapped || (tapped = button.Tap())), "tap");
	}

	[Fact]
	public void FarmFetchesItsBreedingHorses()
	{
		using (GameRun run = new GameRun()) {
			Scene_Farm farm = ToFarm(run);
			Assert.Equal(" 0/99", farm.textNumHorses_.Text);
		}
	}

	[Fact]
	public void BreedingOpensTheParentSelection()
	{
		using (GameRun run = new GameRun()) {
			Scene_Farm farm = ToFarm(run);
			TapWhenReady(farm.buttonBleeding_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqBreeding>() != null && GameRun.Find<SeqBreeding>().sceneFarm_ == farm), "breeding");
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BreedingSelectParent>() != null), "parents");
			Assert.Same(farm.transform, GameRun.Find<SeqBreeding>().transform.parent);
		}
	}

	[Fact]
	public void StalkingOpensFromTheFarm()
	{
		using (GameRun run = new GameRun()) {
			Scene_Farm farm = ToFarm(run);
			TapWhenReady(farm.buttonStalking_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqStalking>() != null && GameRun.Find<SeqStalking>().parent_ == farm), "stalking");
			Assert.Null(GameRun.Find<SeqBreeding>());
		}
	}

	// Stalking on a farm whose only breeding horse is a gacha race horse (which stalking leaves out) and an
	// item horse: the empty horse list loads to its end, and the gacha button draws a horse.
	[Fact]
	public void StalkingWithOnlyAGachaRaceHorseOffersTheGacha()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameContext context = GameContext.instance;
			MemoryStream table = new MemoryStream();
			BinaryWriter w = new BinaryWriter(table);
			w.Write(1);
			_NetTask.HorseData kind = new _NetTask.HorseData();
			kind.mName = "Umao";
			kind.mRetired = 1;
			w.Write(kind.ToArray());
			context.mItemHorseDataParam.ItemHorseDataInit(table.ToArray());
			_NetTask.ItemHorseData item = new _NetTask.ItemHorseData();
			item.mUniqueID = 77;
			item.mItemHorseID = 1;
			context.mUserData.mItemHorse = new _NetTask.ItemHorseData[] { item };
			_NetTask.HorseData gacha = Horse(11, "チチ", 1);
			gacha.mItemHorseID = 1;
			run.Server.Answer = (req, rep) => {
				if (rep is _NetTask.FetchBreedingHorseRepPacket) {
					((_NetTask.FetchBreedingHorseRepPacket)rep).mHorseDataLen = 1;
					((_NetTask.FetchBreedingHorseRepPacket)rep).mHorseData = new _NetTask.HorseData[] { gacha };
				}
				return true;
			};
			context.ChangeScene(GameContext.Scene.Farm);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Farm>() != null && GameRun.Find<Scene_Farm>().getBreedingHorseData_ && !LevelLoader.exist()), "farm");
			TapWhenReady(GameRun.Find<Scene_Farm>().buttonStalking_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "explanation");
			GameRun.Find<CommonDialog>().OnClickButton1();
			SeqStalking stalking = GameRun.Find<SeqStalking>();
			Assert.True(GameRun.RunUntil(() => stalking.startButton_.gameObject.activeSelf), "loaded");
			Assert.Equal(0, stalking.horseList_.Count);
			Assert.Equal(1, stalking.sraList_.Count);
			TapWhenReady(stalking.gatchaButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<FarmGatchaDialog>() != null), "gacha");
		}
	}

	// The farm's menu takes no tap until its breeding horses came from the server.
	[Fact]
	public void FarmMenuWaitsForTheBreedingHorses()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameContext.instance.ChangeScene(GameContext.Scene.Farm);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Farm>() != null), "farm");
			Scene_Farm farm = GameRun.Find<Scene_Farm>();
			TapWhenReady(farm.buttonBleeding_);
			Assert.False(farm.getBreedingHorseData_);
			Assert.True(GameRun.RunUntil(() => farm.getBreedingHorseData_), "breeding horses");
			GameRun.RunUntil(() => false, 0.5);
			Assert.Null(GameRun.Find<SeqBreeding>());
		}
	}

	// The farm's name entry, for a foal still named "-".
	static BreedingNameEntry NameEntry(GameRun run)
	{
		run.ToMainMenu();
		_NetTask.HorseData foal = new _NetTask.HorseData();
		foal.mUniqueID = 77;
		foal.mName = "-";
		GameContext.instance.mUserData.mHorseData = new _NetTask.HorseData[] { foal };
		GameContext.instance.ChangeScene(GameContext.Scene.Farm);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<BreedingNameEntry>() != null), "name entry");
		return GameRun.Find<BreedingNameEntry>();
	}

	// A foal still named "-" gets the name entry on the farm; its name goes to the server and the reply closes it.
	[Fact]
	public void FoalIsNamedOnTheFarm()
	{
		using (GameRun run = new GameRun()) {
			BreedingNameEntry entry = NameEntry(run);
			// an empty name is refused with the game's dialog and sends nothing
			entry.setName("");
			TapWhenReady(entry.button_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "empty name dialog");
			GameRun.RunUntil(() => false, 0.3);
			Assert.NotNull(entry);
			Object.Destroy(GameRun.Find<CommonDialog>().gameObject);
			entry.setName("ミライ");
			TapWhenReady(entry.button_);
			Assert.True(GameRun.RunUntil(() => entry == null), "named");
		}
	}

	// The name entry's auto name puts a name of the horse name table (horse_name) in the field.
	[Fact]
	public void FoalGetsAnAutoName()
	{
		using (GameRun run = new GameRun()) {
			BreedingNameEntry entry = NameEntry(run);
			entry.setName("ミライ");
			TapWhenReady(entry.autoName_);
			Assert.Equal("ホシカゼ", entry.getName());
		}
	}

	// A recipe of a hall-of-fame horse: its two frames of materials, the horse it awakens and the rewards.
	static _NetTask.MixHorseReceipe Recipe(uint id, string name)
	{
		_NetTask.MixHorseReceipe recipe = new _NetTask.MixHorseReceipe();
		recipe.mMixHorseID = id;
		recipe.mGroup = 1;
		recipe.mRatio = 3000;
		recipe.mRatioLimit = 10000;
		recipe.mOriginalHorse.mName = name;
		recipe.mSuccessHorse.mItemRarity = 4;
		recipe.mFailureHorse.mItemRarity = 3;
		for (int f = 0; f < 2; f++) {
			recipe.mFrame[f].mFrameNo = (byte)f;
			recipe.mFrame[f].mNeedNum = 1;
			recipe.mFrame[f].mObjectType[0] = (ushort)(_NetTask.OBJECT_TYPE.HORSE_COMBINE_03 + f);
		}
		return recipe;
	}

	static _NetTask.ObjectData Material(int frame, uint num)
	{
		_NetTask.ObjectData material = new _NetTask.ObjectData();
		material.mObjectType = (ushort)(_NetTask.OBJECT_TYPE.HORSE_COMBINE_03 + frame);
		material.mNum = num;
		return material;
	}

	// The server's recipe list answers with these recipes.
	static void AnswerRecipes(GameRun run, params _NetTask.MixHorseReceipe[] recipes)
	{
		run.Server.Answer = (req, rep) => {
			if (rep is _NetTask.GetMixHorseReceipeRepPacket) {
				((_NetTask.GetMixHorseReceipeRepPacket)rep).mReceipeLen = (uint)recipes.Length;
				((_NetTask.GetMixHorseReceipeRepPacket)rep).mReceipe = recipes;
			}
			return true;
		};
	}

	// The mix horse select asks the server for the recipes; each group gets a banner and its recipes a panel,
	// which opens the recipe's mix when the owner holds its materials.
	[Fact]
	public void MixHorseSelectShowsTheRecipes()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			_NetTask.MixHorseReceipe lacking = Recipe(6, "タリナイ");
			lacking.mFrame[0].mObjectType[0] = (ushort)_NetTask.OBJECT_TYPE.HORSE_COMBINE_05;
			AnswerRecipes(run, Recipe(5, "ミックス"), lacking);
			GameContext.instance.mUserData.mInventories = new _NetTask.ObjectData[] { Material(0, 1), Material(1, 1) };
			GameContext.instance.ChangeScene(GameContext.Scene.MixHorseSelect);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MixHorseSelect>() != null && GameRun.Find<MixHorseSelect>().MixTicketScroll.Count == 2), "recipes");
			MixHorseSelect select = GameRun.Find<MixHorseSelect>();
			Assert.Equal("ミックス", select.MixHorseScroll.GetItem(0).gameObject.GetComponent<MixHorsePrefab>().horseNameText.text);
			// the recipes are listed last first; the one whose materials the owner lacks takes no tap
			MixPanelPrefab panel = select.MixTicketScroll.GetItem(1).gameObject.GetComponent<MixPanelPrefab>();
			Assert.Equal("30%", panel.ratioText.text);
			Assert.False(select.MixTicketScroll.GetItem(0).gameObject.GetComponent<MixPanelPrefab>().button.Tap());
			GameRun.Tap(panel.button);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.MixHorse) && GameRun.Find<MixHorse>() != null), "mix horse");
			Assert.Equal(5u, GameContext.instance.MixHorse.mMixHorseID);
		}
	}

	// The banner list snapped to another group's banner (where a drag lifts) lists that group's recipes, and back.
	[Fact]
	public void MixHorseSelectsBannerSwitchesTheGroup()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			_NetTask.MixHorseReceipe second = Recipe(7, "ニバンメ");
			second.mGroup = 2;
			AnswerRecipes(run, Recipe(5, "ミックス"), second);
			GameContext.instance.mUserData.mInventories = new _NetTask.ObjectData[] { Material(0, 1), Material(1, 1) };
			GameContext.instance.ChangeScene(GameContext.Scene.MixHorseSelect);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MixHorseSelect>() != null && GameRun.Find<MixHorseSelect>().MixHorseScroll.Count == 2), "banners");
			MixHorseSelect select = GameRun.Find<MixHorseSelect>();
			select.MixHorseScroll.ScrollToItem(1, 0f);
			Assert.Equal(1, select.MixTicketScroll.Count);
			Assert.Equal(7u, select.MixTicketScroll.GetItem(0).gameObject.GetComponent<MixPanelPrefab>().horse.mMixHorseID);
			select.MixHorseScroll.ScrollToItem(0, 0f);
			Assert.Equal(5u, select.MixTicketScroll.GetItem(0).gameObject.GetComponent<MixPanelPrefab>().horse.mMixHorseID);
		}
	}

	// The mix select's help talk (shown on the first visit) steps by a touch on the screen: the ray from the scene's
	// camera strikes the scene's collider.
	[Fact]
	public void MixSelectsHelpTalkStepsByATouch()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			GameContext.instance.ChangeScene(GameContext.Scene.MixHorseSelect);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MixHorseSelect>() != null && GameRun.Find<MixHorseSelect>().help.activeSelf), "help");
			MixHorseSelect select = GameRun.Find<MixHorseSelect>();
			for (int t = 0; t < 2; t++) {
				Input.sTouches.Add(new Touch { mPhase = TouchPhase.Began, mPosition = new Vector2(Screen.width / 2, Screen.height / 2) });
				Engine.Step(1f / 30f);
				Input.sTouches.Clear();
				Engine.Step(1f / 30f);
			}
			Assert.Equal("フォッフォッフォ！\n競馬の殿堂にようこそ\n", select.versiontext_.Text);
		}
	}

	// The object table rows of the three materials and the three helper cards (this machine's table is empty).
	static void MixObjects()
	{
		MemoryStream objects = new MemoryStream();
		BinaryWriter w = new BinaryWriter(objects);
		foreach (_NetTask.OBJECT_TYPE type in new[] { _NetTask.OBJECT_TYPE.HORSE_COMBINE_03, _NetTask.OBJECT_TYPE.HORSE_COMBINE_04, _NetTask.OBJECT_TYPE.HORSE_COMBINE_05,
				_NetTask.OBJECT_TYPE.ITEM_HORSE_1, _NetTask.OBJECT_TYPE.ITEM_HORSE_2, _NetTask.OBJECT_TYPE.ITEM_HORSE_3 }) {
			w.Write((uint)type);
			w.Write((uint)ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_PIECES);
			w.Write("Item" + (uint)type); w.Write("text"); w.Write("icon");
			w.Write(0); w.Write(0); w.Write(0); w.Write(0);
		}
		GameContext.instance.mObjectParam.ObjectInfoInit(objects.ToArray());
	}

	// The recipe's scene, as its panel opens it, with one material of each frame held.
	static MixHorse ToMixHorse(GameRun run)
	{
		run.ToMainMenu();
		MixObjects();
		GameContext.instance.mUserData.mInventories = new _NetTask.ObjectData[] { Material(0, 1), Material(1, 1) };
		GameContext.instance.MixHorse = Recipe(5, "ミックス");
		GameContext.instance.ChangeScene(GameContext.Scene.MixHorse);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<MixHorse>() != null && !LevelLoader.exist()), "mix horse");
		return GameRun.Find<MixHorse>();
	}

	// Both frames filled with their material, awakening sends the materials with the recipe, and the
	// server's reply takes them from the owner's inventory.
	[Fact]
	public void MixHorseSendsTheMaterialsAndUsesThemUp()
	{
		using (GameRun run = new GameRun()) {
			MixHorse mix = ToMixHorse(run);
			_NetTask.MixHorseReqPacket sent = null;
			run.Server.Answer = (req, rep) => {
				if (req is _NetTask.MixHorseReqPacket) {
					sent = (_NetTask.MixHorseReqPacket)req;
				}
				return true;
			};
			Assert.Equal(UIButton.CONTROL_STATE.DISABLED, mix.nextButon.controlState);
			GameRun.Tap(mix.fatherButtonAll);
			GameRun.Tap(mix.motherButtonAll);
			Assert.Equal("父 1/1", mix.Ground0.Text);
			Assert.Equal("母 1/1", mix.Ground1.Text);
			Assert.True(GameRun.RunUntil(() => mix.nextButon.controlState == UIButton.CONTROL_STATE.NORMAL), "next");
			GameRun.Tap(mix.nextButon);
			GameRun.Tap(mix.kakuseiButton);
			Assert.True(GameRun.RunUntil(() => GameContext.instance.mUserData.mInventories[0].mNum == 0), "materials used");
			Assert.Equal(5u, sent.mMixHorseID);
			Assert.Equal((ushort)_NetTask.OBJECT_TYPE.HORSE_COMBINE_03, sent.mObj[0].mObjectType);
			Assert.Equal(1u, sent.mObj[0].mNum);
			Assert.Equal((ushort)_NetTask.OBJECT_TYPE.HORSE_COMBINE_04, sent.mObj[1].mObjectType);
			Assert.Equal(0u, GameContext.instance.mUserData.mInventories[1].mNum);
		}
	}

	// A father frame of two materials lists two cards; the list snapped to the second (where a drag lifts) makes it
	// the chosen card, whose All sets the count that awakening sends.
	[Fact]
	public void MixHorseFatherListsSecondCardIsSent()
	{
		using (GameRun run = new GameRun()) {
			run.ToMainMenu();
			MixObjects();
			GameContext.instance.mUserData.mInventories = new _NetTask.ObjectData[] { Material(0, 1), Material(1, 1), Material(2, 1) };
			GameContext.instance.MixHorse = Recipe(5, "ミックス");
			GameContext.instance.MixHorse.mFrame[0].mObjectType[1] = (ushort)_NetTask.OBJECT_TYPE.HORSE_COMBINE_05;
			GameContext.instance.ChangeScene(GameContext.Scene.MixHorse);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MixHorse>() != null && !LevelLoader.exist()), "mix horse");
			MixHorse mix = GameRun.Find<MixHorse>();
			_NetTask.MixHorseReqPacket sent = null;
			run.Server.Answer = (req, rep) => {
				if (req is _NetTask.MixHorseReqPacket) {
					sent = (_NetTask.MixHorseReqPacket)req;
				}
				return true;
			};
			Assert.Equal(2, mix.fatherList.Count);
			mix.fatherList.ScrollToItem(1, 0f);
			GameRun.Tap(mix.fatherButtonAll);
			GameRun.Tap(mix.motherButtonAll);
			Assert.True(GameRun.RunUntil(() => mix.nextButon.controlState == UIButton.CONTROL_STATE.NORMAL), "next");
			GameRun.Tap(mix.nextButon);
			GameRun.Tap(mix.kakuseiButton);
			Assert.True(GameRun.RunUntil(() => sent != null), "sent");
			Assert.Equal((ushort)_NetTask.OBJECT_TYPE.HORSE_COMBINE_05, sent.mObj[0].mObjectType);
			Assert.Equal(1u, sent.mObj[0].mNum);
			Assert.Equal((ushort)_NetTask.OBJECT_TYPE.HORSE_COMBINE_04, sent.mObj[1].mObjectType);
		}
	}

	// A reply that the inventory is short ends in the game's error dialog, keeps the materials, and its
	// button goes back to the recipes.
	[Fact]
	public void MixHorseShortInventoryReplyGoesBackToTheRecipes()
	{
		using (GameRun run = new GameRun()) {
			MixHorse mix = ToMixHorse(run);
			run.Server.Answer = (req, rep) => {
				if (rep is _NetTask.MixHorseRepPacket) {
					((_NetTask.MixHorseRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_INVENTORY_NOT_ENOUGH;
				}
				return true;
			};
			GameRun.Tap(mix.fatherButtonAll);
			GameRun.Tap(mix.motherButtonAll);
			Assert.True(GameRun.RunUntil(() => mix.nextButon.controlState == UIButton.CONTROL_STATE.NORMAL), "next");
			GameRun.Tap(mix.nextButon);
			GameRun.Tap(mix.kakuseiButton);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "error dialog");
			Assert.Contains("持ち物が足りません", GameRun.Find<CommonDialog>().text_.Text);
			Assert.Equal(1u, GameContext.instance.mUserData.mInventories[0].mNum);
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.MixHorseSelect)), "recipes");
			Assert.Null(GameContext.instance.MixHorse);
		}
	}

	// A breeding horse of its own family (its parents' IDs), with one breeding left.
	static _NetTask.HorseData Horse(ulong id, string name, byte sex)
	{
		_NetTask.HorseData horse = new _NetTask.HorseData();
		horse.mUniqueID = id;
		horse.mName = name;
		horse.mSexType = sex;
		horse.mSireID = id * 10;
		horse.mDamID = id * 10 + 1;
		horse.mBreedPoint = BreedingParam.BreedMaxPoint;
		return horse;
	}

	// The farm whose breeding horses are a sire and a dam, with the parent selection open; the owner has a
	// stall free for the foal.
	static SeqBreeding ToBreeding(GameRun run, _NetTask.HorseData sire = null, _NetTask.HorseData dam = null)
	{
		run.ToMainMenu();
		_NetTask.FacilityData stall = new _NetTask.FacilityData();
		stall.mType = (ushort)_NetTask.OBJECT_TYPE.BUILD_EXTRA_FAC;
		GameContext.instance.mUserData.mFacilities = new _NetTask.FacilityData[] { stall };
		run.Server.Answer = (req, rep) => {
			if (rep is _NetTask.FetchBreedingHorseRepPacket) {
				((_NetTask.FetchBreedingHorseRepPacket)rep).mHorseDataLen = 2;
				((_NetTask.FetchBreedingHorseRepPacket)rep).mHorseData = new _NetTask.HorseData[] { sire ?? Horse(11, "チチ", 1), dam ?? Horse(12, "ハハ", 2) };
			}
			return true;
		};
		GameContext.instance.ChangeScene(GameContext.Scene.Farm);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Farm>() != null && GameRun.Find<Scene_Farm>().getBreedingHorseData_ && !LevelLoader.exist()), "farm");
		TapWhenReady(GameRun.Find<Scene_Farm>().buttonBleeding_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqBreeding>() != null && GameRun.Find<SeqBreeding>().createParentsDone()), "parents");
		Engine.Step(1f / 30f);
		return GameRun.Find<SeqBreeding>();
	}

	// The chosen parents, no drink, and yes to the confirmation.
	static void Breed()
	{
		TapWhenReady(GameRun.Find<BreedingSelectParent>().buttonNext_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<BreedingSelectDrink>() != null), "drink");
		Engine.Step(1f / 30f);
		TapWhenReady(GameRun.Find<BreedingSelectDrink>().startButton_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm");
		GameRun.Find<CommonDialog>().OnClickButton1();
	}

	// Breeding the chosen sire and dam: the drink, the confirmation, the server's foal, the pair and
	// birth scenes, then the foal's name entry.
	[Fact]
	public void BreedingGivesAFoalToName()
	{
		using (GameRun run = new GameRun()) {
			SeqBreeding seq = ToBreeding(run);
			_NetTask.CreateHorseReqPacket sent = null;
			run.Server.Answer = (req, rep) => {
				if (req is _NetTask.CreateHorseReqPacket) {
					sent = (_NetTask.CreateHorseReqPacket)req;
					((_NetTask.CreateHorseRepPacket)rep).mHorseData = Horse(99, "-", 1);
				}
				return true;
			};
			Breed();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BreedingNameEntry>() != null, 40), "name entry");
			Assert.Equal(11ul, sent.mSireID);
			Assert.Equal(12ul, sent.mDamID);
			Assert.Contains(GameContext.instance.mUserData.mHorseData, h => h != null && h.mUniqueID == 99);
			// the named foal is shown to the owner, and the dialog's button ends the breeding
			BreedingNameEntry entry = GameRun.Find<BreedingNameEntry>();
			Engine.Step(1f / 30f);
			entry.setName("コウマ");
			TapWhenReady(entry.button_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "result");
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqBreeding>() == null), "breeding ends");
			Assert.NotNull(GameRun.Find<Scene_Farm>());
		}
	}

	// Parents that both have the evolution flag are bred by the evolution mix: the drink screen's abilities
	// (the dam's AT and CP; the bomb, which neither has, takes no tap) go with the breeding.
	[Fact]
	public void EvolutionMixSendsTheChosenAbilities()
	{
		using (GameRun run = new GameRun()) {
			_NetTask.HorseData sire = Horse(11, "チチ", 1);
			_NetTask.HorseData dam = Horse(12, "ハハ", 2);
			sire.mEvoFuncFlag = dam.mEvoFuncFlag = 1;
			dam.mEvoBonusAt = dam.mEvoBonusCp = 1;
			ToBreeding(run, sire, dam);
			_NetTask.CreateHorseReqPacket sent = null;
			run.Server.Answer = (req, rep) => {
				if (req is _NetTask.CreateHorseReqPacket) {
					sent = (_NetTask.CreateHorseReqPacket)req;
					((_NetTask.CreateHorseRepPacket)rep).mHorseData = Horse(99, "-", 1);
				}
				return true;
			};
			BreedingSelectParent parents = GameRun.Find<BreedingSelectParent>();
			Assert.False(parents.buttonNext_.gameObject.activeSelf);
			TapWhenReady(parents.evoMixtureButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BreedingSelectDrink>() != null), "drink");
			BreedingSelectDrink drink = GameRun.Find<BreedingSelectDrink>();
			Engine.Step(1f / 30f);
			TapWhenReady(drink.evoMixButton_);
			TapWhenReady(drink.buttons[2].arousalButton_);
			Assert.False(drink.buttons[1].arousalButton_.Tap());
			TapWhenReady(drink.buttons[3].arousalButton_);
			TapWhenReady(drink.nextButton);
			TapWhenReady(drink.lNextButton);
			Assert.True(GameRun.RunUntil(() => sent != null), "breeding");
			Assert.Equal(1, sent.mEvoMixture);
			Assert.Equal(new byte[] { 2, 3 }, sent.mEvoBonusSelected);
		}
	}

	// The drink screen's reset puts the chosen charms back, and its return goes back to the parent selection.
	[Fact]
	public void DrinkResetAndReturn()
	{
		using (GameRun run = new GameRun()) {
			ToBreeding(run);
			_NetTask.ObjectData charm = new _NetTask.ObjectData();
			charm.mObjectType = 3000;
			charm.mNum = 2;
			GameContext.instance.mUserData.mInventories = new _NetTask.ObjectData[] { charm };
			TapWhenReady(GameRun.Find<BreedingSelectParent>().buttonNext_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BreedingDrinkCard>() != null && GameRun.Find<BreedingDrinkCard>().gameObject.activeInHierarchy), "drink");
			BreedingSelectDrink drink = GameRun.Find<BreedingSelectDrink>();
			BreedingDrinkCard card = GameRun.Find<BreedingDrinkCard>();
			Engine.Step(1f / 30f);
			TapWhenReady(card.background_);
			TapWhenReady(card.background_);
			Assert.Equal(2, drink.getNumSelected());
			Assert.Equal("x0", card.num_.Text);
			TapWhenReady(drink.resetButton_);
			Assert.Equal(0, drink.getNumSelected());
			Assert.Equal("x2", card.num_.Text);
			TapWhenReady(drink.returnButton_);
			Assert.True(GameRun.RunUntil(() => drink == null && GameRun.Find<BreedingSelectParent>().buttonNext_.gameObject.activeInHierarchy), "parents");
		}
	}

	// A full stable's reply to the breeding ends in the game's error dialog, no foal, and its button
	// closes the breeding.
	[Fact]
	public void BreedingIntoAFullStableIsRefused()
	{
		using (GameRun run = new GameRun()) {
			ToBreeding(run);
			run.Server.Answer = (req, rep) => {
				if (rep is _NetTask.CreateHorseRepPacket) {
					((_NetTask.CreateHorseRepPacket)rep).mServerResult.reply_code = _NetTask.SERVER_RESULT.SERVER_RESULT_NG_STABLE_NUM_NOT_ENOUGH;
				}
				return true;
			};
			int horses = GameContext.instance.mUserData.mHorseData.Length;
			Breed();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.Contains("厩舎が一杯")), "error");
			Assert.Equal(horses, GameContext.instance.mUserData.mHorseData.Length);
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqBreeding>() == null), "breeding ends");
		}
	}
}
