using System;
using System.Reflection;
using _NetTask;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The shop area: buying with in-game currency, real money (billing answers unpaid), gacha and its lotteries,
// item horses and the present box, each from the main menu against the server stand-in.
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
		SceneWithArrays<Scene_Item>(GameContext.Scene.Item);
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

	// The gacha scene from the main menu with one gacha of ten DP, shown as a lottery; gives its info.
	static GatchaInfo ToGacha(GameRun run)
	{
		ToMainMenu(run);
		UserData user = GameContext.instance.mUserData;
		GatchaInfo info = new GatchaInfo();
		info.mCategory = 3;
		info.mBulkNum = 1;
		info.mPay.mObjectType = (ushort)OBJECT_TYPE.DP;
		info.mPay.mNum = 10;
		user.mGatchaInfo = new GatchaInfo[] { info };
		GatchaObjMenu prize = new GatchaObjMenu();
		prize.mCategory = 3;
		user.mGatchaObjMenu = new GatchaObjMenu[] { prize };
		user.mGamePoint.mDP = 100;
		GameContext.instance.mShopUpdateTime = DOCMTimeUtil.getLocalNow();	// the shop data just came
		GameRun.Tap(GameObject.Find("/buttonGatcha_").GetComponent<UIButton>());
		Assert.True(GameRun.RunUntil(() => GameRun.Find<Lottery>() != null), "lottery shown");
		return info;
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
}
