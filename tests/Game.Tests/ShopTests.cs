using System;
using _NetTask;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The shop area: buying with in-game currency, real money (billing answers unpaid), gacha, items, passports,
// lotteries, each from the main menu against the server stand-in.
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

	// The main menu, with what the blank scenes lack and the shop needs: the common menu's movers and the
	// shop's category panels (the scenes would hold them).
	static void ToMainMenu(GameRun run)
	{
		run.ToMainMenu();
		Assert.True(GameRun.RunUntil(() => Scene_CommonMenu.find() != null && GameObject.Find("/buttonShop_") != null), "common menu");
		Scene_CommonMenu menu = Scene_CommonMenu.find();
		menu.mover_ = SceneObjects(menu.gameObject, "mover", 5);
		SceneManager.Register(GameContext.LevelName[(int)GameContext.Scene.Shop], () => {
			GameObject root = new GameObject(GameContext.SceneRootName[(int)GameContext.Scene.Shop].Substring(1));
			Scene_Shop shop = root.AddComponent<Scene_Shop>();
			shop.panels_ = SceneObjects(root, "panel", 6);
			shop.menuItems_ = SceneObjects(root, "menuItem", 6);
			shop.panelScrolls_ = new UIScrollList[6];
			for (int i = 0; i < 6; i++) {
				shop.panelScrolls_[i] = shop.panels_[i].GetComponent<UIScrollList>();
			}
		});
	}

	static Scene_Shop ToShop(GameRun run)
	{
		ToMainMenu(run);
		Assert.True(GameObject.Find("/buttonShop_").GetComponent<UIButton>().Tap());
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
}
