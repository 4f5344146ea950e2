using System;
using System.IO;
using System.Reflection;
using _NetTask;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The shop area: buying with in-game currency, real money (billing answers unpaid), gacha and its lotteries,
// item horses, the present box and the depot's items (use, sell one or in bulk), each from the main menu
// against the server stand-in.
[Collection("Engine")]
public class ShopTests
{
	// Blank scene objects, as many as the scene's array would hold.
	static GameObject[] SceneObjects(GameObject root, string name, int count)
	{
		GameObject[] objects = new GameObject[count];
		for (int i = 0; i < count; i++) {
			objects[i] = new GameObject(name + i);
			objects[i].mPlaceholder = true;
			objects[i].mDepth = Placeholder.SceneDepth;
			objects[i].transform.SetParent(root.transform, false);
		}
		return objects;
	}

	// A scene of the area as the player builds it, with what the blank scene lacks and the scene would hold:
	// its arrays of objects (menu items, panels and their lists), six blank scene objects each, and named objects.
	static void SceneWithArrays<T>(GameContext.Scene scene, params string[] objects) where T : Component
	{
		SceneManager.Register(GameContext.LevelName[(int)scene], () => {
			GameObject root = new GameObject(GameContext.SceneRootName[(int)scene].Substring(1));
			foreach (string name in objects) {
				new GameObject(name);
			}
			T script = root.AddComponent<T>();
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				Type element = f.FieldType.GetElementType();
				if (f.FieldType.IsArray && (element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element))) {
					GameObject[] blank = SceneObjects(root, f.Name, 6);
					Array array = Array.CreateInstance(element, 6);
					for (int i = 0; i < 6; i++) {
						if (f.Name == "menuItems_") {
							blank[i].GetComponent<UIListItemContainer>();	// a menu item is a list item
						}
						array.SetValue(element == typeof(GameObject) ? (object)blank[i] : blank[i].GetComponent(element), i);
					}
					f.SetValue(script, array);
				}
			}
		});
	}

	// The main menu, with the common menu's movers that the blank scene lacks.
	static void ToMainMenu(GameRun run)
	{
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => Scene_CommonMenu.find() != null && GameObject.Find("/buttonShop_") != null), "common menu");
		Scene_CommonMenu menu = Scene_CommonMenu.find();
		menu.mover_ = SceneObjects(menu.gameObject, "mover", 5);
		SceneWithArrays<Scene_Shop>(GameContext.Scene.Shop);
		SceneWithArrays<Scene_Gatcha>(GameContext.Scene.Gatcha, "banner_gacha_noah");
	}

	static Scene_Shop ToShop(GameRun run)
	{
		ToMainMenu(run);
		GameRun.Tap(GameObject.Find("/buttonShop_").GetComponent<UIButton>());
		Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Shop)), "shop");
		return GameRun.Find<Scene_Shop>();
	}

	// A menu line of the shop: one GP for ten DP.
	static ShoppingMenu GpForDp(UserData user)
	{
		ShoppingMenu menu = new ShoppingMenu();
		menu.mShoppingMenuID = 77;
		menu.mCategory = 2;
		menu.mBuy.mObjectType = (ushort)OBJECT_TYPE.GP;
		menu.mBuy.mNum = 1;
		menu.mPay.mObjectType = (ushort)OBJECT_TYPE.DP;
		menu.mPay.mNum = 10;
		menu.mUserLimitNum = 5;
		user.mShoppingMenu = new ShoppingMenu[] { menu };
		return menu;
	}

	[Fact]
	public void ShopOpensAndFetchesItsData()
	{
		using (GameRun run = new GameRun()) {
			Scene_Shop shop = ToShop(run);
			Assert.NotNull(shop);
			Assert.True(GameRun.RunUntil(() => shop.NumSRAHorses == 150), "shop data fetched");
		}
	}

	[Fact]
	public void BuyingWithDpSendsShoppingBuyAndTakesTheServersStock()
	{
		using (GameRun run = new GameRun()) {
			Scene_Shop shop = ToShop(run);
			Assert.True(GameRun.RunUntil(() => shop.NumSRAHorses == 150), "shop data fetched");
			UserData user = GameContext.instance.mUserData;
			ShoppingMenu menu = GpForDp(user);
			user.mGamePoint.mDP = 100;
			shop.OnClickBuy(menu);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => menu.mUserLimitNum != 5), "reply");
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqShopping>() == null), "sequence ended");
		}
	}

	[Fact]
	public void BuyingWithoutEnoughDpShowsTheGamesDialogAndSendsNothing()
	{
		using (GameRun run = new GameRun()) {
			Scene_Shop shop = ToShop(run);
			Assert.True(GameRun.RunUntil(() => shop.NumSRAHorses == 150), "shop data fetched");
			UserData user = GameContext.instance.mUserData;
			ShoppingMenu menu = GpForDp(user);
			user.mGamePoint.mDP = 9;
			shop.OnClickBuy(menu);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "dialog");
			GameRun.Find<CommonDialog>().OnClickButton0();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqShopping>() == null), "sequence ended");
			Assert.Equal(5, menu.mUserLimitNum);
		}
	}

	// The shops inside other screens (prefabs of Scene_Shop's subclasses: speed training's, the feeding menu's and the
	// breeding drink's): their items' page, brought in by its menu item, holds the server's menu, and its price button
	// buys it with DP (SHOPPING_BUY).
	[Theory]
	[InlineData(typeof(SpeedTrainShop), ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD)]
	[InlineData(typeof(FeedShopDialog), ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD)]
	[InlineData(typeof(FarmShopDialog), ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_BREEDING_ITEM)]
	public void AShopInAnotherScreenBuysFromItsItemsPage(Type type, ObjectParam.OBJECT_CATEGORY category)
	{
		using (GameRun run = new GameRun()) {
			bool bought = false;
			run.Server.Answer = (req, rep) => { bought |= req is ShoppingBuyReqPacket; return true; };
			run.ToMainMenu();
			MemoryStream objects = new MemoryStream();
			BinaryWriter w = new BinaryWriter(objects);
			w.Write(3000u); w.Write((uint)category); w.Write("Charm"); w.Write("text"); w.Write("icon");
			w.Write(0); w.Write(0); w.Write(0); w.Write(0);
			GameContext.instance.mObjectParam.ObjectInfoInit(objects.ToArray());
			UserData user = GameContext.instance.mUserData;
			ShoppingMenu menu = GpForDp(user);
			menu.mCategory = 3;
			menu.mBuy.mObjectType = 3000;
			user.mGamePoint.mDP = 100;
			GameContext.instance.mShopUpdateTime = DOCMTimeUtil.getLocalNow();
			Scene_Shop shop = (Scene_Shop)((GameObject)UnityEngine.Object.Instantiate(Resources.Load("shopPrefab_"))).GetComponent(type);
			Assert.True(GameRun.RunUntil(() => shop.menuScroll_.Count == shop.menuItems_.Length && shop.menuItems_.Length > 1), "menu items");
			GameRun.Tap(shop.menuItems_[1].GetComponentInChildren<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Item>() != null), "items page");
			Assert.Equal("Charm", GameRun.Find<Item>().nameText_.Text);
			GameRun.Tap(GameRun.Find<Item>().priceButton_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => bought), "bought");
		}
	}

	// Carrots (CP) are bought with real money: the purchase limit is asked of the server, then the billing,
	// which answers unpaid (no inventory), so nothing is bought and no carrot is added.
	[Fact]
	public void BuyingCarrotsAsksTheLimitAndTheUnpaidBillingBuysNothing()
	{
		using (GameRun run = new GameRun()) {
			Scene_Shop shop = ToShop(run);
			Assert.True(GameRun.RunUntil(() => shop.NumSRAHorses == 150), "shop data fetched");
			UserData user = GameContext.instance.mUserData;
			ShoppingMenu menu = GpForDp(user);
			menu.mCategory = 0;
			menu.mBuy.mObjectType = (ushort)OBJECT_TYPE.CP;
			menu.mBuy.mNum = 100;
			uint carrots = user.mGamePoint.mCP;
			shop.OnClickBuy(menu);
			Assert.True(UIManager.instance.blockInput);
			Assert.True(GameRun.RunUntil(() => !UIManager.instance.blockInput), "limit checked");
			Assert.False(InAppBilling.isSupported());
			GameRun.RunUntil(() => false, 0.5);
			Assert.Equal(carrots, user.mGamePoint.mCP);
			Assert.Null(GameRun.Find<CommonDialog>());
		}
	}

	static GatchaInfo Gacha(uint category, uint price)
	{
		GatchaInfo info = new GatchaInfo();
		info.mCategory = category;
		info.mBulkNum = 1;
		info.mPay.mObjectType = (ushort)OBJECT_TYPE.DP;
		info.mPay.mNum = price;
		return info;
	}

	// The gacha scene from the main menu with one gacha of ten DP, shown as a lottery; gives its info.
	static GatchaInfo ToGacha(GameRun run)
	{
		GatchaInfo info = Gacha(3, 10);
		ToGacha(run, info);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Lottery>() != null), "lottery shown");
		return info;
	}

	static void ToGacha(GameRun run, params GatchaInfo[] infos)
	{
		ToMainMenu(run);
		UserData user = GameContext.instance.mUserData;
		user.mGatchaInfo = infos;
		user.mGatchaObjMenu = Array.ConvertAll(infos, info => new GatchaObjMenu { mCategory = info.mCategory });
		user.mGamePoint.mDP = 100;
		GameContext.instance.mShopUpdateTime = DOCMTimeUtil.getLocalNow();	// the shop data just came
		GameRun.Tap(GameObject.Find("/buttonGatcha_").GetComponent<UIButton>());
	}

	// A draw: the lottery's buy opens the sequence, the confirmation sends DrawGatcha and the reply
	// counts the user's draw.
	[Fact]
	public void GachaDrawSendsDrawGatchaAndCountsTheDraw()
	{
		using (GameRun run = new GameRun()) {
			GatchaInfo info = ToGacha(run);
			((IScene_Gatcha)GameRun.Find<Scene_Gatcha>()).OnClickGatchaButton(GameRun.Find<Lottery>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => info.mUserDrawCount == 1), "draw counted");
		}
	}

	// The lottery's list button shows its prize list, and closing it ends the sequence without a draw.
	[Fact]
	public void LotteryListShowsThePrizes()
	{
		using (GameRun run = new GameRun()) {
			GatchaInfo info = ToGacha(run);
			((IScene_Gatcha)GameRun.Find<Scene_Gatcha>()).OnClickGatchaListButton(GameRun.Find<Lottery>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<LotteryList>() != null), "prize list");
			Assert.Null(GameRun.Find<CommonDialog>());
			Assert.Equal(0u, info.mUserDrawCount);
		}
	}

	// The shop's button to the item horses closes the shop and opens the item scene on its horse list.
	[Fact]
	public void ItemHorsesOpenFromTheShop()
	{
		using (GameRun run = new GameRun()) {
			Scene_Shop shop = ToShop(run);
			Assert.True(GameRun.RunUntil(() => shop.NumSRAHorses == 150), "shop data fetched");
			GameRun.Tap(shop.buttonMoveToItemHorse_);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Item) && GameRun.Find<Scene_Item>() != null), "item scene");
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Shop>() == null), "shop closed");
		}
	}

	// The present box fetches its list and takes the server's count of presents.
	[Fact]
	public void BoxFetchesThePresents()
	{
		using (GameRun run = new GameRun()) {
			ToMainMenu(run);
			GameContext.instance.mUserData.mPresentBoxNum = 3;
			GameContext.instance.ChangeScene(GameContext.Scene.Box);
			Assert.True(GameRun.RunUntil(() => GameRun.Loaded(GameContext.Scene.Box)), "box");
			Assert.True(GameRun.RunUntil(() => GameContext.instance.mUserData.mPresentBoxNum == 0), "presents fetched");
		}
	}

	// The item table: a food (2001) that sells for 5 DP, an item to use (1101) and item horse 1 (5001) worth
	// 30 DP; the owner's inventory and item horses come with GetUserData.
	static void Depot(GameRun run, uint carrots, uint tickets, int horses)
	{
		run.Server.Answer = (req, rep) => {
			GetUserDataRepPacket user = rep as GetUserDataRepPacket;
			if (user != null) {
				user.mUserData.mInventories = new ObjectData[] { Item(2001, carrots), Item(1101, tickets) };
				user.mUserData.mInventoriesLen = 2;
				user.mUserData.mItemHorse = new ItemHorseData[horses];
				for (int i = 0; i < horses; i++) {
					user.mUserData.mItemHorse[i] = new ItemHorseData();
					user.mUserData.mItemHorse[i].mItemHorseID = 1;
					user.mUserData.mItemHorse[i].mUniqueID = (ulong)(70 + i);
				}
				user.mUserData.mItemHorseLen = (uint)horses;
			}
			return true;
		};
		run.ToMainMenu();
		Table();
	}

	static void Table()
	{
		MemoryStream objects = new MemoryStream();
		BinaryWriter w = new BinaryWriter(objects);
		foreach (int type in new[] { 2001, 1101, 5001 }) {
			w.Write((uint)type);
			w.Write((uint)(type == 2001 ? ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_FOOD : type == 1101 ? ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM : ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE));
			w.Write(type == 2001 ? "Carrot" : type == 1101 ? "Ticket" : "Umao"); w.Write("text"); w.Write("icon");
			w.Write(type == 5001 ? 30 : 5); w.Write(0); w.Write(0); w.Write(0);
		}
		GameContext.instance.mObjectParam.ObjectInfoInit(objects.ToArray());
		MemoryStream table = new MemoryStream();
		w = new BinaryWriter(table);
		w.Write(1);
		HorseData horse = new HorseData();
		horse.mName = "Umao";
		horse.mItemHorseID = 1;
		w.Write(horse.ToArray());
		GameContext.instance.mItemHorseDataParam.ItemHorseDataInit(table.ToArray());
	}

	static ObjectData Item(ushort type, uint num)
	{
		ObjectData item = new ObjectData();
		item.mObjectType = type;
		item.mNum = num;
		return item;
	}

	// The depot from the main menu's panel; gives the item shown under that name once its panel is loaded.
	static DepotItem ToDepot(string name)
	{
		Assert.True(GameRun.RunUntil(() => GameObject.Find("/buttonMenuPanel_") != null), "main menu");
		GameRun.Tap(GameObject.Find("/buttonMenuPanel_").GetComponent<UIButton>());
		Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonMenuPanel>() != null), "menu panel");
		GameRun.Tap(GameRun.Find<CommonMenuPanel>().buttonDepo_);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Scene_Item>() != null), "depot");
		return Shown(name);
	}

	static DepotItem[] Items()
	{
		return Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(DepotItem)), o => (DepotItem)o);
	}

	static DepotItem Shown(string name)
	{
		DepotItem shown = null;
		GameRun.RunUntil(() => (shown = Array.Find(Items(), d => d.name_.Text == name && d.gameObject.activeInHierarchy)) != null);
		Assert.True(shown != null, name);
		return shown;
	}

	// The depot lists the inventory by category: the foods' panel first, with each count.
	[Fact]
	public void DepotShowsTheInventory()
	{
		using (GameRun run = new GameRun()) {
			Depot(run, 12, 2, 0);
			DepotItem carrot = ToDepot("Carrot");
			Assert.Equal("x12", carrot.number_.Text);
			Assert.Null(Array.Find(Items(), d => d.name_.Text == "Ticket"));
		}
	}

	// Selling a food: its count is chosen in the sell dialog (the ones' list scrolled to 3), confirmed, and
	// SellItem goes with it; the reply's sold count comes off the inventory and the depot shows the rest.
	[Fact]
	public void SellingAnItemSendsSellItemAndTakesTheSoldCount()
	{
		using (GameRun run = new GameRun()) {
			Depot(run, 12, 2, 0);
			SellItemReqPacket sent = null;
			run.Server.Answer = (req, rep) => {
				if (req is SellItemReqPacket) {
					sent = (SellItemReqPacket)req;
					((SellItemRepPacket)rep).mSoldObject[0] = sent.mSellObject[0];
				}
				return true;
			};
			DepotItem carrot = ToDepot("Carrot");
			// the sell button of an item (the horses' one selects them for the bulk sale)
			((SellItemInterface)GameRun.Find<Scene_Item>()).onClickSellButton(carrot);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SellDialog>() != null), "sell dialog");
			SellDialog dialog = GameRun.Find<SellDialog>();
			Assert.Contains("Carrot（5DP）", dialog.comment_.Text);
			dialog.builder0_.GetComponent<UIScrollList>().ScrollToItem(3, 0f);
			GameRun.Tap(dialog.ok_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => carrot.Data.mNum == 9), "sold");
			Assert.Equal(2001, sent.mSellObject[0].mObjectType);
			Assert.Equal(3u, sent.mSellObject[0].mNum);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "result dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqSell>() == null), "sequence ended");
			Assert.Equal("x9", carrot.number_.Text);
		}
	}

	// Using an item from the items' panel: UseItem goes for it and the game tells it was used.
	[Fact]
	public void UsingAnItemSendsUseItemAndShowsItWasUsed()
	{
		using (GameRun run = new GameRun()) {
			Depot(run, 12, 2, 0);
			ushort used = 0;
			run.Server.Answer = (req, rep) => {
				if (req is UseItemReqPacket) {
					used = ((UseItemReqPacket)req).mItem;
				}
				return true;
			};
			ToDepot("Carrot");
			GameRun.Find<Scene_Item>().menuScroll_.ScrollToItem(4, 0.3f);
			DepotItem ticket = Shown("Ticket");
			GameRun.Tap(ticket.transform.Find("buttonPrefab_(Clone)").GetComponent<UIButton>());	// its use button
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "result dialog");
			Assert.Equal(1101, used);
			Assert.Equal("Ticketを使用しました。", GameRun.Find<CommonDialog>().text_.Text);
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ItemUse>() == null), "use ended");
		}
	}

	// Item horses are sold in bulk: the active horses' panel, all selected, the bulk sale confirmed; SellItem
	// carries each horse, the sold ones leave the owner's horses and their buttons say they were sold.
	[Fact]
	public void SellingHorsesInBulkSendsThemAllAndMarksThemSold()
	{
		using (GameRun run = new GameRun()) {
			Depot(run, 12, 2, 2);
			SellItemReqPacket sent = null;
			run.Server.Answer = (req, rep) => {
				if (req is SellItemReqPacket) {
					sent = (SellItemReqPacket)req;
					for (int i = 0; i < 2; i++) {
						((SellItemRepPacket)rep).mSoldHorse[i] = sent.mItemHorse[i];
					}
				}
				return true;
			};
			ToDepot("Carrot");
			Scene_Item scene = GameRun.Find<Scene_Item>();
			scene.menuScroll_.ScrollToItem(1, 0.3f);
			Shown("Umao");
			GameRun.Tap(scene.horseSelectMax_);
			Assert.Equal(2, scene.sellBulkDialog_.NumItems);
			Assert.Equal("[#fbd829]60[#d7d8d8]DP", scene.sellBulkDialog_.sellAmount_.Text);
			GameRun.Tap(scene.buttonBulkSell_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => sent != null && GameContext.instance.mUserData.mItemHorse.Length == 0), "sold");
			Assert.Equal(new ulong[] { 70, 71 }, new[] { sent.mItemHorse[0].mUniqueID, sent.mItemHorse[1].mUniqueID });
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "result dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqSell>() == null), "sequence ended");
			Assert.Equal(0, scene.sellBulkDialog_.NumItems);
			Assert.All(Items(), d => Assert.True(d.HorseData == null || !d.canSell()));
		}
	}

	// Lottery tickets put the lottery button on the menu panel: it fetches the owner's lottery numbers and lists them.
	[Fact]
	public void LotteryButtonListsTheOwnersNumbers()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				GetUserDataRepPacket user = rep as GetUserDataRepPacket;
				if (user != null) {
					user.mUserData.mInventories = new ObjectData[] { Item(18, 2) };
					user.mUserData.mInventoriesLen = 1;
				}
				GetLoterieIDRepPacket numbers = rep as GetLoterieIDRepPacket;
				if (numbers != null) {
					numbers.mLoterieID = new LoterieID[] { new LoterieID { mLoterieID = 1234 } };
					numbers.mLoterieIDLen = 1;
				}
				return true;
			};
			run.ToMainMenu();
			Assert.True(GameRun.RunUntil(() => GameObject.Find("/buttonMenuPanel_") != null), "main menu");
			GameRun.Tap(GameObject.Find("/buttonMenuPanel_").GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonMenuPanel>() != null), "menu panel");
			CommonMenuPanel panel = GameRun.Find<CommonMenuPanel>();
			GameRun.Tap(panel.buttonLottery_);
			Assert.True(GameRun.RunUntil(() => panel.lotteryScroll.Count == 1), "numbers listed");
			Assert.True(panel.bgLottery_.activeSelf);
		}
	}

	// The sale of a food up to its confirmation; gives the item.
	static DepotItem SellCarrots(GameRun run, Func<PacketBase, PacketBase, bool> answer, int count)
	{
		Depot(run, 12, 2, 0);
		run.Server.Answer = answer;
		DepotItem carrot = ToDepot("Carrot");
		((SellItemInterface)GameRun.Find<Scene_Item>()).onClickSellButton(carrot);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<SellDialog>() != null), "sell dialog");
		SellDialog dialog = GameRun.Find<SellDialog>();
		dialog.builder0_.GetComponent<UIScrollList>().ScrollToItem(count, 0f);
		GameRun.Tap(dialog.ok_);
		return carrot;
	}

	// None chosen in the sell dialog: the sale ends there, nothing is asked of the server.
	[Fact]
	public void SellingNoneSendsNothing()
	{
		using (GameRun run = new GameRun()) {
			bool sent = false;
			DepotItem carrot = SellCarrots(run, (req, rep) => { sent |= req is SellItemReqPacket; return true; }, 0);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqSell>() == null), "sale ended");
			Assert.Null(GameRun.Find<CommonDialog>());
			Assert.False(sent);
			Assert.Equal(12u, carrot.Data.mNum);
		}
	}

	// A sale the server refuses (its reply code) ends without a result and takes nothing off.
	[Fact]
	public void SaleRefusedByTheServerTakesNothing()
	{
		using (GameRun run = new GameRun()) {
			DepotItem carrot = SellCarrots(run, (req, rep) => {
				if (rep is SellItemRepPacket) {
					((SellItemRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_INVENTORY_NOT_ENOUGH;
					((SellItemRepPacket)rep).mSoldObject[0] = Item(2001, 3);
				}
				return true;
			}, 3);
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqSell>() == null), "sale ended");
			Assert.Null(GameRun.Find<CommonDialog>());
			Assert.Equal(12u, carrot.Data.mNum);
			Assert.False(UIManager.instance.blockInput);
		}
	}

	// A sale whose reply is kept back: the game waits with the input locked (its indicator), and nothing is
	// taken off while it waits.
	[Fact]
	public void SaleWithoutReplyWaitsLocked()
	{
		using (GameRun run = new GameRun()) {
			bool asked = false;
			DepotItem carrot = SellCarrots(run, (req, rep) => { asked |= req is SellItemReqPacket; return !(req is SellItemReqPacket); }, 3);
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => asked), "asked");
			GameRun.RunUntil(() => false, 1);
			Assert.NotNull(GameRun.Find<SeqSell>());
			Assert.Equal(12u, carrot.Data.mNum);
		}
	}

	// The owner's passports as GetUserData gives them: passport 1, "Daily", sold today for 100 free CP, with
	// a food a day; the owner has played (the passports show after the first experience) and holds free CP.
	static PassPort Passports(GameRun run, Func<PacketBase, PacketBase, bool> answer, uint freeCP = 500)
	{
		ulong now = DOCMTimeUtil.FromDateTime(DOCMTimeUtil.getLocalNow());
		run.Server.Answer = (req, rep) => {
			GetUserDataRepPacket user = rep as GetUserDataRepPacket;
			if (user != null) {
				UserData data = user.mUserData;
				data.mGamePoint.mEXP = 10;
				PassportInfo info = new PassportInfo();
				info.mPassportID = 1;
				info.mPassportType = 1;
				info.mPassportName = "Daily";
				data.mPassportInfo = new PassportInfo[] { info };
				data.mPassportInfoLen = 1;
				PassportSchedule schedule = new PassportSchedule();
				schedule.mPassportID = 1;
				schedule.mDateFrom = now - 86400;
				schedule.mDateTwrd = now + 86400;
				schedule.mPayObj.mObjectType = 13;
				schedule.mPayObj.mNum = 100;
				data.mPassportSchedule = new PassportSchedule[] { schedule };
				data.mPassportScheduleLen = 1;
				PassportItem item = new PassportItem();
				item.mPassportID = 1;
				item.mDay = 1;
				item.mObj = new ObjectData[] { Item(2001, 3), new ObjectData(), new ObjectData() };
				data.mPassportItem = new PassportItem[] { item };
				data.mPassportItemLen = 1;
			}
			GetUserGamePointRepPacket points = rep as GetUserGamePointRepPacket;
			if (points != null) {
				points.mGamePoint.mCP = freeCP;
				points.mGamePoint.mCPFree = freeCP;
			}
			return answer(req, rep);
		};
		run.ToMainMenu();
		// the item table that the passports' items are shown from, then the main menu again
		Table();
		GameContext.instance.ChangeScene(GameContext.Scene.Main);
		Assert.True(GameRun.RunUntil(() => GameRun.Find<PassPort>() != null && GameRun.Find<PassPort>().passportbuttonGameObject.activeSelf), "passport button");
		return GameRun.Find<PassPort>();
	}

	// The passports' button fetches the owner's points and passports and shows a banner a passport.
	[Fact]
	public void PassportsFetchTheOwnersPassports()
	{
		using (GameRun run = new GameRun()) {
			PassPort passport = Passports(run, (req, rep) => {
				GetUserPassportRepPacket owned = rep as GetUserPassportRepPacket;
				if (owned != null) {
					owned.mUserPassportInfo[0] = new UserPassportInfo();
					owned.mUserPassportInfo[0].mPassportID = 1;
					owned.mUserPassportInfo[0].mMaxReceiveCount = 7;
					owned.mUserPassportInfoLen = 1;
				}
				return true;
			});
			GameRun.Tap(passport.buttonPassport_);
			Assert.True(passport.passport_.activeSelf);
			Assert.True(GameRun.RunUntil(() => GameContext.instance.mUserData.mUserPassportInfo.Length == 1), "passports fetched");
			Assert.Equal(7, GameContext.instance.mUserData.mUserPassportInfo[0].mMaxReceiveCount);
			Assert.True(GameRun.RunUntil(() => passport.textCpTallFree_.Text == "無料CP : 500"), "points");
			Assert.Equal(1, passport.scroll.Count);
		}
	}

	// Opens the passports and presses the one passport's buy button.
	static void BuyPassport(PassPort passport)
	{
		GameRun.Tap(passport.buttonPassport_);
		Assert.True(GameRun.RunUntil(() => passport.scroll.Count == 1 && passport.textCpTallFree_.Text != "無料CP : 取得中"), "passports fetched");
		Passportlist banner = passport.scroll.GetItem(0).gameObject.GetComponent<Passportlist>();
		Engine.Step(1f / 30f);	// the banner starts
		GameRun.Tap(banner.buttonPassportCp);
	}

	// Buying a passport: the price in free CP confirmed, PurchasePassport goes for it; the reply's passport is
	// the owner's, its points taken, and the game thanks.
	[Fact]
	public void BuyingAPassportSendsPurchasePassportAndAddsIt()
	{
		using (GameRun run = new GameRun()) {
			uint bought = 0;
			PassPort passport = Passports(run, (req, rep) => {
				PurchasePassportRepPacket purchase = rep as PurchasePassportRepPacket;
				if (purchase != null) {
					bought = ((PurchasePassportReqPacket)req).mPassportID;
					purchase.mUserPassportInfo.mPassportID = bought;
					purchase.mGamePoint.mCPFree = 400;
				}
				return true;
			});
			BuyPassport(passport);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
			Assert.Contains("100CP利用して\n『Daily』を購入します", GameRun.Find<CommonDialog>().text_.Text);
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameContext.instance.mUserData.mUserPassportInfo.Length == 1), "bought");
			Assert.Equal(1u, bought);
			Assert.Equal(1u, GameContext.instance.mUserData.mUserPassportInfo[0].mPassportID);
			Assert.Equal(400u, GameContext.instance.mUserData.mGamePoint.mCPFree);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.Contains("購入して頂きありがとうございます")), "thanks");
		}
	}

	// A passport the owner can't pay is refused at once, nothing sent; one the server refuses (not on sale)
	// is told so, and the owner's passports stay as they were.
	[Theory]
	[InlineData(50u, SERVER_RESULT.SERVER_RESULT_OK, "購入の為のアイテムが足りません")]
	[InlineData(500u, SERVER_RESULT.SERVER_RESULT_NOT_SELLING, "販売期間外です")]
	public void PassportRefused(uint freeCP, SERVER_RESULT code, string told)
	{
		using (GameRun run = new GameRun()) {
			bool sent = false;
			PassPort passport = Passports(run, (req, rep) => {
				if (rep is PurchasePassportRepPacket) {
					sent = true;
					((PurchasePassportRepPacket)rep).mServerResult.reply_code = code;
				}
				return true;
			}, freeCP);
			BuyPassport(passport);
			if (freeCP >= 100) {
				Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
				GameRun.Find<CommonDialog>().OnClickButton1();
				Assert.True(GameRun.RunUntil(() => sent), "asked");
			}
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text.Contains(told)), told);
			Assert.Equal(freeCP >= 100, sent);
			Assert.Empty(GameContext.instance.mUserData.mUserPassportInfo);
		}
	}

	// A step-up gacha: its steps (one draw each, the same step-up ID) are one ticket that offers the first
	// step; its draw sends the first step's category, and the ticket then offers the next step.
	[Fact]
	public void StepUpGachaMovesToItsNextStepAfterADraw()
	{
		using (GameRun run = new GameRun()) {
			GatchaInfo first = Gacha(5, 10), second = Gacha(6, 20);
			foreach (GatchaInfo step in new[] { first, second }) {
				step.mStepupID = 7;
				step.mUserLimitNum = 1;
			}
			uint drawn = 0;
			run.Server.Answer = (req, rep) => {
				if (req is DrawGatchaReqPacket) {
					drawn = ((DrawGatchaReqPacket)req).mGatchaCategory;
				}
				return true;
			};
			ToGacha(run, second, first);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<GatchaStepUpTicket>() != null), "step-up ticket");
			IGatchaInfo ticket = GameRun.Find<GatchaStepUpTicket>();
			Assert.Same(first, ticket.getGatchaInfo());
			((IScene_Gatcha)GameRun.Find<Scene_Gatcha>()).OnClickGatchaButton(ticket);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => ticket.getGatchaInfo() == second), "next step");
			Assert.Equal(5u, drawn);
			Assert.Equal("20", GameRun.Find<GatchaStepUpTicket>().buttonBuy_.Text);
		}
	}

	// Kakuhen (raised odds): a draw that puts the owner's group in it makes the game ask Get_Kakuhen_Info again;
	// with the group's status on, the lottery offers the group's kakuhen gacha and shows its flag.
	[Fact]
	public void KakuhenDrawTurnsTheLotteryToTheKakuhenGacha()
	{
		using (GameRun run = new GameRun()) {
			GatchaInfo normal = Gacha(3, 10), kakuhen = Gacha(4, 10);
			normal.mGroupID = kakuhen.mGroupID = 9;
			kakuhen.mGatchaType = GATCHA_TYPE.GATCHA_TYPE_KAKUHEN_ON;	// offered only while the group is in kakuhen
			int asked = 0;
			bool drawn = false;
			run.Server.Answer = (req, rep) => {
				DrawGatchaRepPacket draw = rep as DrawGatchaRepPacket;
				if (draw != null) {
					drawn = true;
					draw.mUserKakuhenInfo.mGroupID = 9;
					draw.mUserKakuhenInfo.mStatus = 1;
				}
				Get_Kakuhen_InfoRepPacket info = rep as Get_Kakuhen_InfoRepPacket;
				if (info != null && drawn) {
					asked++;
					info.mGatchaKakuhenInfo[0] = new GatchaKakuhenInfo();
					info.mGatchaKakuhenInfo[0].mGroupID = 9;
					info.mGatchaKakuhenInfo[0].mNormalGatchaID = 3;
					info.mGatchaKakuhenInfo[0].mKakuhenGatchaID = 4;
					info.mGatchaKakuhenInfoLen = 1;
					info.mUserKakuhenInfo[0] = new UserKakuhenInfo();
					info.mUserKakuhenInfo[0].mGroupID = 9;
					info.mUserKakuhenInfo[0].mStatus = 1;
					info.mUserKakuhenInfoLen = 1;
				}
				return true;
			};
			ToGacha(run, normal, kakuhen);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Lottery>() != null), "lottery shown");
			Lottery lottery = GameRun.Find<Lottery>();
			Assert.Same(normal, ((IGatchaInfo)lottery).getGatchaInfo());
			Assert.False(GameContext.instance.checkKakuhen(normal));
			((IScene_Gatcha)GameRun.Find<Scene_Gatcha>()).OnClickGatchaButton(lottery);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => ((IGatchaInfo)lottery).getGatchaInfo() == kakuhen), "kakuhen gacha");
			Assert.Equal(1, asked);
			Assert.True(lottery.kakuhenFlag_obj.activeSelf);
		}
	}

	// A lottery of a one-draw and a ten-draw whose ten-draw turns the group to kakuhen becomes the kakuhen gacha:
	// its selected draw is the kakuhen gacha, not the ten-draw it no longer shows.
	[Fact]
	public void TenDrawKakuhenTurnsTheLotteryToTheKakuhenGacha()
	{
		using (GameRun run = new GameRun()) {
			GatchaInfo one = Gacha(3, 10), ten = Gacha(5, 100), kakuhen = Gacha(4, 10);
			ten.mBulkNum = 10;
			one.mGroupID = ten.mGroupID = kakuhen.mGroupID = 9;
			kakuhen.mGatchaType = GATCHA_TYPE.GATCHA_TYPE_KAKUHEN_ON;
			bool drawn = false;
			run.Server.Answer = (req, rep) => {
				DrawGatchaRepPacket draw = rep as DrawGatchaRepPacket;
				if (draw != null) {
					drawn = true;
					draw.mUserKakuhenInfo.mGroupID = 9;
					draw.mUserKakuhenInfo.mStatus = 1;
				}
				Get_Kakuhen_InfoRepPacket info = rep as Get_Kakuhen_InfoRepPacket;
				if (info != null && drawn) {
					info.mGatchaKakuhenInfo[0] = new GatchaKakuhenInfo { mGroupID = 9, mNormalGatchaID = 5, mKakuhenGatchaID = 4 };
					info.mGatchaKakuhenInfoLen = 1;
					info.mUserKakuhenInfo[0] = new UserKakuhenInfo { mGroupID = 9, mStatus = 1 };
					info.mUserKakuhenInfoLen = 1;
				}
				return true;
			};
			ToGacha(run, one, ten, kakuhen);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Lottery>() != null), "lottery shown");
			Lottery lottery = GameRun.Find<Lottery>();
			typeof(Lottery).GetMethod("onBuy1", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(lottery, new object[] { null });
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => ((IGatchaInfo)lottery).getGatchaInfo() == kakuhen), "kakuhen gacha");
		}
	}

	// The gacha's first visit with old shop data fetches it and then Get_Kakuhen_Info; a kakuhen info that the server
	// refuses (its reply code) ends that fetch all the same: the input is unlocked and the lottery shown.
	[Fact]
	public void KakuhenInfoRefusedByTheServerStillShowsTheGacha()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				FetchShopDataRepPacket shop = rep as FetchShopDataRepPacket;
				if (shop != null) {
					shop.mGatchaInfo = new GatchaInfo[] { Gacha(3, 10) };
					shop.mGatchaInfoLen = 1;
					shop.mGatchaObjMenu = new GatchaObjMenu[] { new GatchaObjMenu { mCategory = 3 } };
					shop.mGatchaObjMenuLen = 1;
				}
				if (rep is Get_Kakuhen_InfoRepPacket) {
					((Get_Kakuhen_InfoRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_UNKNOWN;
				}
				return true;
			};
			ToMainMenu(run);
			GameContext.instance.mShopUpdateTime = DOCMTimeUtil.getLocalNow().AddHours(-1);
			GameRun.Tap(GameObject.Find("/buttonGatcha_").GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Lottery>() != null), "lottery shown");
			Assert.False(UIManager.instance.blockInput);
		}
	}

	// A draw the server refuses for want of DP (its reply code) shows the game's dialog, and no draw counts.
	[Fact]
	public void DrawRefusedByTheServerShowsNotEnoughDp()
	{
		using (GameRun run = new GameRun()) {
			run.Server.Answer = (req, rep) => {
				if (rep is DrawGatchaRepPacket) {
					((DrawGatchaRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_DP_NOT_ENOUGH;
				}
				return true;
			};
			GatchaInfo info = ToGacha(run);
			((IScene_Gatcha)GameRun.Find<Scene_Gatcha>()).OnClickGatchaButton(GameRun.Find<Lottery>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			string notEnough = GameContext.instance.mCommonDialogDB.getText(CommonDialog.ID.NotEnoughDP);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null && GameRun.Find<CommonDialog>().text_.Text == notEnough), "not enough DP");
			Assert.Equal(0u, info.mUserDrawCount);
		}
	}

	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	// The server's draw gives item horse 1 (Umao) as horse 70.
	static void DrawsUmao(GameRun run)
	{
		run.Server.Answer = (req, rep) => {
			DrawGatchaRepPacket draw = rep as DrawGatchaRepPacket;
			if (draw != null) {
				draw.mItemHorse[0].mItemHorseID = 1;
				draw.mItemHorse[0].mUniqueID = 70;
			}
			return true;
		};
	}

	// A draw that gives a horse plays the gacha effect: after its intro the owner sends the horses off (its Go
	// button) and skips the rest; the effect ends, the draw's result shows the horse drawn, and its OK ends the
	// draw, counted.
	[Fact]
	public void GachaDrawPlaysTheEffectAndShowsTheDrawnHorse()
	{
		using (GameRun run = new GameRun()) {
			DrawsUmao(run);
			GatchaInfo info = ToGacha(run);
			Table();
			HorseData umao;
			GameContext.instance.mItemHorseDataParam.TryGetItemHorseData(1, out umao);
			umao.mItemRarity = (byte)Rarity.SR;	// a gacha horse's rarity
			Program.GatchaEffect(GameRun.Find<Scene_Gatcha>());	// the player's gacha scene holds it; this test's scene is its own
			((IScene_Gatcha)GameRun.Find<Scene_Gatcha>()).OnClickGatchaButton(GameRun.Find<Lottery>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			SeqGatcha seq = GameRun.Find<SeqGatcha>();
			Assert.True(GameRun.RunUntil(() => Field<GameObject>(seq, "effect_") != null), "effect");
			BAP_GachaEffectManager effect = Field<GameObject>(seq, "effect_").GetComponent<BAP_GachaEffectManager>();
			Button skip = Field<Button>(effect, "m_skipButton");
			Assert.True(GameRun.RunUntil(() => skip.interactable), "intro played");
			Field<Button>(effect, "m_goButton").onClick.Invoke();
			Assert.True(GameRun.RunUntil(() => Field<GameObject>(effect, "m_openUIObject").activeSelf), "gates open");
			skip.onClick.Invoke();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BAP_GatchaGetMulti>() != null), "result");
			Assert.True(GameRun.RunUntil(() => effect == null), "effect ended");
			Assert.True(GameRun.RunUntil(() => GameRun.Find<ShopGatchaItem>() != null && GameRun.Find<ShopGatchaItem>().name_.Text == "Umao"), "horse shown");
			GameRun.Tap(GameRun.Find<BAP_GatchaGetMulti>().button_);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<SeqGatcha>() == null), "draw ended");
			Assert.Equal(1u, info.mUserDrawCount);
		}
	}

	// An item horse's row in the depot shows its info (MainMenuSRAActivePopup); the same row again closes it.
	[Fact]
	public void AnItemHorsesRowShowsItsInfo()
	{
		using (GameRun run = new GameRun()) {
			Depot(run, 12, 2, 1);
			ToDepot("Carrot");
			GameRun.Find<Scene_Item>().menuScroll_.ScrollToItem(1, 0.3f);
			DepotItem umao = Shown("Umao");
			GameRun.Tap(umao.GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MainMenuSRAActivePopup>() != null), "info");
			Assert.Equal("Umao", GameRun.Find<MainMenuSRAActivePopup>().Data.mName);
			Assert.Equal("Umao", GameRun.Find<MainMenuSRAActivePopup>().cardName_.Text);
			GameRun.Tap(umao.GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<MainMenuSRAActivePopup>() == null), "closed");
		}
	}

	// A present of a gacha race horse (item horse 2, of no item rarity) offers its sale: the price confirmed
	// sells it on the server (SELL_HORSE with its box id) and it leaves the box.
	[Fact]
	public void AGachaHorsePresentIsSoldFromTheBox()
	{
		using (GameRun run = new GameRun()) {
			ToMainMenu(run);
			MemoryStream objects = new MemoryStream();
			BinaryWriter w = new BinaryWriter(objects);
			w.Write((uint)5002); w.Write((uint)ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE);
			w.Write("Hayate"); w.Write("text"); w.Write("icon");
			w.Write(0); w.Write(0); w.Write(0); w.Write(0);
			GameContext.instance.mObjectParam.ObjectInfoInit(objects.ToArray());
			MemoryStream table = new MemoryStream();
			w = new BinaryWriter(table);
			w.Write(2);
			w.Write(new HorseData { mName = "Umao", mItemHorseID = 1, mItemRarity = 3 }.ToArray());
			w.Write(new HorseData { mName = "Hayate", mItemHorseID = 2 }.ToArray());
			GameContext.instance.mItemHorseDataParam.ItemHorseDataInit(table.ToArray());
			SellHorseReqPacket sold = null;
			run.Server.Answer = (req, rep) => {
				FetchPresentBoxRepPacket box = rep as FetchPresentBoxRepPacket;
				if (box != null) {
					PresentBox present = new PresentBox { mBoxID = 13, mSellDP = 200, mSellMileage = 5 };
					present.mObject.mObjectType = 5002;
					present.mObject.mNum = 1;
					box.mPresentBoxNum = 1;
					box.mPresentBoxLen = 1;
					box.mPresentBox = new PresentBox[] { present };
				}
				if (req is SellHorseReqPacket) {
					sold = (SellHorseReqPacket)req;
					((SellHorseRepPacket)rep).mGamePoint.mDP = 500;
				}
				return true;
			};
			GameContext.instance.ChangeScene(GameContext.Scene.Box);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<PresentBoxEntry>() != null && GameRun.Find<PresentBoxEntry>().presentBox_ != null), "box");
			Engine.Step(1f / 30f);
			GameRun.Tap(GameRun.Find<PresentBoxEntry>().button_);
			Transform sell = GameRun.Find<CampaignCommon>().transform.Find("Button2");
			Assert.Equal("売却", sell.GetComponent<UIButton>().Text);
			GameRun.Tap(sell.GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "price");
			Assert.Contains("DP : 200", GameRun.Find<CommonDialog>().text_.Text);
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => sold != null && GameRun.Find<PresentBoxEntry>() == null), "sold");
			Assert.Equal(13UL, sold.mBoxID[0]);
			Assert.Equal(500u, GameContext.instance.mUserData.mGamePoint.mDP);
		}
	}

	// A sale of a present's horse that the server refuses (its reply code) keeps the present and the DP, and shows no
	// sale dialog.
	[Fact]
	public void AHorsePresentSaleRefusedKeepsThePresent()
	{
		using (GameRun run = new GameRun()) {
			ToMainMenu(run);
			MemoryStream objects = new MemoryStream();
			BinaryWriter w = new BinaryWriter(objects);
			w.Write((uint)5002); w.Write((uint)ObjectParam.OBJECT_CATEGORY.OBJ_CATEGORY_ITEM_HORSE);
			w.Write("Hayate"); w.Write("text"); w.Write("icon");
			w.Write(0); w.Write(0); w.Write(0); w.Write(0);
			GameContext.instance.mObjectParam.ObjectInfoInit(objects.ToArray());
			MemoryStream table = new MemoryStream();
			w = new BinaryWriter(table);
			w.Write(2);
			w.Write(new HorseData { mName = "Umao", mItemHorseID = 1, mItemRarity = 3 }.ToArray());
			w.Write(new HorseData { mName = "Hayate", mItemHorseID = 2 }.ToArray());
			GameContext.instance.mItemHorseDataParam.ItemHorseDataInit(table.ToArray());
			bool asked = false;
			run.Server.Answer = (req, rep) => {
				FetchPresentBoxRepPacket box = rep as FetchPresentBoxRepPacket;
				if (box != null) {
					PresentBox present = new PresentBox { mBoxID = 13, mSellDP = 200, mSellMileage = 5 };
					present.mObject.mObjectType = 5002;
					present.mObject.mNum = 1;
					box.mPresentBoxNum = 1;
					box.mPresentBoxLen = 1;
					box.mPresentBox = new PresentBox[] { present };
				}
				if (rep is SellHorseRepPacket) {
					asked = true;
					((SellHorseRepPacket)rep).mServerResult.reply_code = SERVER_RESULT.SERVER_RESULT_NG_INVENTORY_NOT_ENOUGH;
				}
				return true;
			};
			GameContext.instance.ChangeScene(GameContext.Scene.Box);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<PresentBoxEntry>() != null && GameRun.Find<PresentBoxEntry>().presentBox_ != null), "box");
			uint dp = GameContext.instance.mUserData.mGamePoint.mDP;
			PresentBoxEntry entry = GameRun.Find<PresentBoxEntry>();
			Engine.Step(1f / 30f);
			GameRun.Tap(entry.button_);
			GameRun.Tap(GameRun.Find<CampaignCommon>().transform.Find("Button2").GetComponent<UIButton>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "price");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => asked && GameRun.Find<CommonDialog>() == null && !UIManager.instance.blockInput), "refused");
			Engine.Step(1f / 30f);
			Assert.Null(GameRun.Find<CommonDialog>());
			Assert.True(entry != null, "present kept");
			Assert.Equal(dp, GameContext.instance.mUserData.mGamePoint.mDP);
		}
	}

	// The gachas inside other screens (prefabs of FeedGatchaDialog: speed training's and the feeding menu's feed gacha,
	// the farm's horse gacha) list their kind of the server's gachas and draw through the player's draw sequence: its
	// effect plays its intro, and the Go button opens the gates.
	[Theory]
	[InlineData(typeof(FeedGatchaDialog), GATCHA_TYPE.GATCHA_TYPE_FOOD)]
	[InlineData(typeof(FarmGatchaDialog), GATCHA_TYPE.GATCHA_TYPE_HORSE)]
	public void AGachaInAnotherScreenDrawsThroughTheEffect(Type type, GATCHA_TYPE kind)
	{
		using (GameRun run = new GameRun()) {
			DrawsUmao(run);
			run.ToMainMenu();
			Table();
			UserData user = GameContext.instance.mUserData;
			GatchaInfo info = new GatchaInfo { mCategory = 12, mBulkNum = 1, mGatchaType = kind };
			info.mPay.mObjectType = (ushort)OBJECT_TYPE.DP;
			info.mPay.mNum = 10;
			user.mGatchaInfo = new GatchaInfo[] { info };
			user.mGatchaObjMenu = new GatchaObjMenu[] { new GatchaObjMenu { mCategory = 12 } };
			user.mGatchaHorseMenu = new GatchaHorseMenu[] { new GatchaHorseMenu { mCategory = 12, mItemHorseID = 1 } };
			user.mGamePoint.mDP = 100;
			GameContext.instance.mShopUpdateTime = DOCMTimeUtil.getLocalNow();
			IScene_Gatcha dialog = (IScene_Gatcha)((GameObject)UnityEngine.Object.Instantiate(Resources.Load("gatchaPrefab_"))).GetComponent(type);
			Assert.True(GameRun.RunUntil(() => GameRun.Find<Lottery>() != null), "lottery");
			dialog.OnClickGatchaButton(GameRun.Find<Lottery>());
			Assert.True(GameRun.RunUntil(() => GameRun.Find<CommonDialog>() != null), "confirm dialog");
			GameRun.Find<CommonDialog>().OnClickButton1();
			Assert.True(GameRun.RunUntil(() => GameRun.Find<BAP_GachaEffectManager>() != null), "effect");
			BAP_GachaEffectManager effect = GameRun.Find<BAP_GachaEffectManager>();
			Button skip = Field<Button>(effect, "m_skipButton");
			Assert.True(GameRun.RunUntil(() => skip.interactable), "intro played");
			Field<Button>(effect, "m_goButton").onClick.Invoke();
			Assert.True(GameRun.RunUntil(() => Field<GameObject>(effect, "m_openUIObject").activeSelf), "gates open");
		}
	}
}
