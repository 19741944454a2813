/*
 * Tests the shop, the add-life widget, the gift bags and the phone pay flow, starting from the
 * map. ToMap starts a new save, or restarts an existing one, and taps Start. Asked captures
 * standard output while an action runs, so the "[activity] pay" request can be read. Answer sends
 * a pay result to a named object and advances one frame. Several tests check that purchases
 * persist by restarting on the same save and reading the data pool again.
 */
using System;
using System.IO;
using BallGame;
using Framework.Data;
using UnityEngine;
using Xunit;

public class ShopTests
{
	const string Map = "UI Root/Windows/MapWindow(Clone)/";
	const string Shop = "UI Root/Widgets/ShopWidget(Clone)/";
	const string Box = Shop + "BoxRoot/PropShopBox(Clone)/";
	const string Confirm = Shop + "BoxRoot/BuyConfirm(Clone)/";
	const string Life = "UI Root/Widgets/AddLifeWidget(Clone)/";
	const string Bag = "UI Root/Widgets/GiftBagWidget(Clone)/";
	const string Gain = "UI Root/Widgets/GainShow(Clone)";
	const string Notice = "UI Root/Boxes/NoticeBox(Clone)/";

	static string ToMap(string save = null)
	{
		// A null save starts a new profile. Passing a save restarts on it, so anything written to
		// PlayerPrefs before the call is read by the new start.
		save = Play.Start(save);
		Play.Click("UI Root/Windows/StartWindow(Clone)/StartBtn");
		return save;
	}

	static bool Shown(string path)
	{
		return GameObject.Find(path.TrimEnd('/')) != null;
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>The path of the prop shop's cell for that item.</summary>
	static string Cell(int id)
	{
		// Cells are named by item id under a parent in the prop shop. The path is built through
		// that parent's name, and null is returned when no cell has the id.
		foreach (PropShopCell cell in GameObject.Find(Shop + "PropShop").GetComponentsInChildren<PropShopCell>())
			if (cell.name == id.ToString())
				return Shop + "PropShop/" + cell.transform.parent.name + "/" + id;
		return null;
	}

	static int Props(BallGamePropsType type)
	{
		return Game.DataPool.GetPropsCountByType(type);
	}

	/// <summary>What the phone's activity was asked while the action ran.</summary>
	static string Asked(Action action)
	{
		TextWriter stdout = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// The finally block puts the old writer back even if the action throws, so later tests
		// still write to the real output.
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(stdout);
		}
		return output.ToString();
	}

	/// <summary>The phone's answer to the pay request, as the activity sends it.</summary>
	static void Answer(string objectName, string code)
	{
		// The tests pass "1" for a paid result and "2" for one that changes nothing. The frame
		// lets the widgets react.
		GameObject.Find(objectName).SendMessage("OnChinaTelecomPayFinished", code);
		Host.Frame();
	}

	static void PlayLevelTwoAndGiveUp()
	{
		// Enters level 2 from the map, waits for the board, then quits through the menu and the
		// quit confirm. The final frame lets the map come back.
		Play.Click(Map + "ScrollView/Grid/1/Content/Area_1(Clone)/LevelRoot/2");
		Play.Click("UI Root/Widgets/GoalWidget(Clone)/PlayBtn");
		Host.Wait(3);
		Play.Click("UI Root/Windows/GameWindow(Clone)/MenuAlpha/MenuBtn");
		Host.Wait(1);
		Play.Click("UI Root/Windows/GameWindow(Clone)/MenuAlpha/Main");
		Play.Click("UI Root/Windows/GameWindow(Clone)/ResultRoot/ClearingWidget(Clone)/QuitConfirm/QuitSureBtn");
		Host.Frame();
	}

	[Fact]
	public void ShopOpensOnEitherTabFromTheMapSwitchesTabsAndCloses()
	{
		ToMap();
		Play.Click(Map + "PropShopBtn");
		// A new profile has 20 diamonds. Each of the seven cells must show its item's icon and its
		// tab's diamond price.
		Assert.Equal("20", Text(Shop + "CurGem"));
		Assert.Equal(7, GameObject.Find(Shop + "PropShop").GetComponentsInChildren<PropShopCell>().Length);
		foreach (int id in new[] { 1, 2, 3, 4, 5, 6, 7 })
		{
			PropShopCell cell = GameObject.Find(Cell(id)).GetComponent<PropShopCell>();
			Assert.Equal(DataTable.GetItemByID(id).Icon, cell.m_Icon.spriteName);
			Assert.Equal(DataPool.GetShopTab((BallGameDefine.ShopTabItem)id).PriceDiamond.ToString(), cell.m_GemCount.text);
		}
		Assert.False(Shown(Shop + "GemShop"));

		// The gem tab hides the prop shop. Goods1 has no discount, while Goods4 shows a bonus of
		// 50 on top of 200.
		Play.Click(Shop + "GemTabGray");
		Assert.False(Shown(Shop + "PropShop"));
		Assert.Equal("X20", Text(Shop + "GemShop/Goods1/Num"));
		Assert.Equal("¥ 2.00", Text(Shop + "GemShop/Goods1/Price"));
		Assert.False(Shown(Shop + "GemShop/Goods1/Discount"));
		Assert.Equal("X200", Text(Shop + "GemShop/Goods4/Num"));
		Assert.Equal("¥ 15.00", Text(Shop + "GemShop/Goods4/Price"));
		Assert.Equal("X50", Text(Shop + "GemShop/Goods4/Discount/DiscountNum"));

		Play.Click(Shop + "PropsTabGray");
		Assert.True(Shown(Cell(7)));
		Play.Click(Shop + "CloseBtn");
		Assert.False(Shown(Shop));

		// The gem shop button on the map opens the shop straight on the gem tab.
		Play.Click(Map + "TopBar/GemShopBtn");
		Assert.True(Shown(Shop + "GemTab"));
		Assert.True(Shown(Shop + "GemShop/Goods3/BuyBtn"));
	}

	[Fact]
	public void BuyingPropsWithDiamondsAddsThemTakesTheDiamondsAndShowsTheGain()
	{
		string save = ToMap();
		// At 10 diamonds a cross, 45 diamonds make the box open at 4 costing 40. Adding a fifth
		// shows 50, more than is owned, so the count is taken back to 4 before buying, which
		// leaves 45 − 40 = 5.
		Game.DataPool.DiamondCount = 45;
		Play.Click(Map + "PropShopBtn");
		Play.Click(Cell(1));
		Assert.Equal("4", Text(Box + "BuyCount"));
		Assert.Equal("40", Text(Box + "CostCount"));
		Play.Click(Box + "AddBtn");
		Assert.Equal("50", Text(Box + "CostCount"));
		Play.Click(Box + "SubBtn");
		Play.Click(Box + "BuyBtn");

		Assert.Equal(4, Props(BallGamePropsType.Props_Cross));
		Assert.Equal(5, Game.DataPool.DiamondCount);
		Assert.Equal("5", Text(Shop + "CurGem"));
		Assert.Equal("5", Text(Map + "TopBar/DiamondCount"));
		Assert.False(Shown(Box));
		// The gain display shows the bought count after its animation starts.
		Host.Wait(1.5f);
		Assert.Equal("4", Text(Gain + "/Anim/Num"));

		// Restarting on the save shows the new prop count and diamonds were stored.
		Play.Start(save);
		Assert.Equal(4, Props(BallGamePropsType.Props_Cross));
		Assert.Equal(5, Game.DataPool.DiamondCount);
	}

	[Fact]
	public void TheBuyCountStaysFromOneToTen()
	{
		ToMap();
		// With 0 diamonds the count still opens at its minimum of 1, and the minus button is
		// hidden.
		Game.DataPool.DiamondCount = 0;
		Play.Click(Map + "PropShopBtn");
		Play.Click(Cell(1));
		Assert.Equal("1", Text(Box + "BuyCount"));
		Assert.False(Shown(Box + "SubBtn"));
		Play.Click(Box + "CloseBtn");

		// 500 diamonds would afford 50, but the count stops at 10 (cost 100), and the plus button
		// is hidden until the count drops.
		Game.DataPool.DiamondCount = 500;
		Play.Click(Cell(1));
		Assert.Equal("10", Text(Box + "BuyCount"));
		Assert.Equal("100", Text(Box + "CostCount"));
		Assert.False(Shown(Box + "AddBtn"));
		Play.Click(Box + "SubBtn");
		Assert.True(Shown(Box + "AddBtn"));
	}

	[Fact]
	public void TooFewDiamondsAskToBuyGemsAndTheConfirmOpensTheGemTab()
	{
		ToMap();
		Play.Click(Map + "PropShopBtn");
		Play.Click(Cell(1));
		// 20 diamonds open the box at 2. Adding one makes 3, costing 30, so the buy fails with the
		// pay box and nothing is spent.
		Play.Click(Box + "AddBtn");
		Play.Click(Box + "BuyBtn");
		Assert.Equal(Game.Globalization.GetWord(30002), Text("UI Root/Boxes/PayBox(Clone)/Text"));
		Assert.Equal(20, Game.DataPool.DiamondCount);
		Assert.Equal(0, Props(BallGamePropsType.Props_Cross));

		// Confirming the pay box closes it and the prop box, and switches the shop to the gem tab.
		Play.Click("UI Root/Boxes/PayBox(Clone)/ConfirmBtn");
		Assert.False(Shown("UI Root/Boxes/PayBox(Clone)"));
		Assert.False(Shown(Box));
		Assert.True(Shown(Shop + "GemTab"));
		Assert.True(Shown(Shop + "GemShop/Goods1/BuyBtn"));
	}

	[Fact]
	public void AGemCellAsksThePhoneToPayAndTheUnpaidAnswerShowsTheFailure()
	{
		ToMap();
		Play.Click(Map + "TopBar/GemShopBtn");
		Play.Click(Shop + "GemShop/Goods3/BuyBtn");
		// Goods3: 100 gems plus a bonus of 20 make 120, at 8.00 against a former 10.00.
		Assert.Equal("100", Text(Confirm + "Count"));
		Assert.Equal("8.00", Text(Confirm + "Price"));
		Assert.Equal("20", Text(Confirm + "DiscountObj/DiscountNum"));
		Assert.Equal("120", Text(Confirm + "TotalGetObj/TotalGet"));
		Assert.Equal("10.00", Text(Confirm + "DiscountPriceObj/DiscountBeforePrice"));

		// The buy prints a pay request. With no paid answer, one frame later the confirm is gone,
		// the failure notice shows and diamonds stay at 20.
		Assert.Contains("[activity] pay PAY213", Asked(() => Play.Click(Confirm + "BuyBtn")));
		Host.Frame();
		Assert.False(Shown(Confirm));
		Assert.Equal(Game.Globalization.GetWord(LanguageIDDefine.CarrierIAPFailed), Text(Notice + "Text"));
		Assert.Equal(20, Game.DataPool.DiamondCount);
		Play.Click(Notice + "CloseBtn");
		Assert.False(Shown(Notice));
	}

	[Fact]
	public void APaidGemAnswerAddsTheDiamondsWithTheBonusAndShowsTheGain()
	{
		string save = ToMap();
		Play.Click(Map + "TopBar/GemShopBtn");
		Play.Click(Shop + "GemShop/Goods1/BuyBtn");
		// Goods1, having no discount, hides both discount rows.
		Assert.False(Shown(Confirm + "DiscountObj"));
		Assert.False(Shown(Confirm + "DiscountPriceObj"));
		Play.Click(Confirm + "CloseBtn");
		Play.Click(Shop + "GemShop/Goods2/BuyBtn");

		// A paid answer for Goods2 adds 55 to the starting 20, making 75, and closes the shop.
		Answer("BuyConfirm(Clone)", "1");
		Assert.Equal(75, Game.DataPool.DiamondCount);
		Assert.Equal("75", Text(Map + "TopBar/DiamondCount"));
		Assert.False(Shown(Shop));
		Assert.Equal("55", GameObject.Find(Gain).GetComponent<GainShow>().m_Num.text);
		Play.Start(save);
		Assert.Equal(75, Game.DataPool.DiamondCount);
	}

	[Fact]
	public void AddLifeBuysLivesWithDiamondsOrElseForMoney()
	{
		ToMap();
		Play.Click(Map + "TopBar/AddLifeBtn");
		Play.Click(Life + "BuyBtn");
		// With the starting 20 diamonds, buying lives opens the prop shop box for item 7 at a
		// count of 1.
		Assert.Equal(Game.Globalization.GetWord(DataTable.GetItemByID(7).Name), Text(Life + "BoxRoot/PropShopBox(Clone)/Title"));
		Assert.Equal("1", Text(Life + "BoxRoot/PropShopBox(Clone)/BuyCount"));
		Play.Click(Life + "BoxRoot/PropShopBox(Clone)/CloseBtn");

		// With 19 diamonds the same button opens the money purchase for 3 lives instead, which
		// prints a pay request.
		Game.DataPool.DiamondCount = 19;
		Play.Click(Life + "BuyBtn");
		Assert.Equal("prop_addlife", GameObject.Find(Life + "BoxRoot/BuyConfirm(Clone)/Icon").GetComponent<UISprite>().spriteName);
		Assert.Equal("3", Text(Life + "BoxRoot/BuyConfirm(Clone)/Count"));
		Assert.Contains("[activity] pay PAY207", Asked(() => Play.Click(Life + "BoxRoot/BuyConfirm(Clone)/BuyBtn")));
	}

	[Fact]
	public void APaidPropAnswerAddsTheCountAndACancelDoesNothing()
	{
		ToMap();
		Game.DataPool.DiamondCount = 0;
		Play.Click(Map + "TopBar/AddLifeBtn");
		Play.Click(Life + "BuyBtn");
		// Answer "2" leaves the confirm open, adds nothing and shows no notice.
		Answer("BuyConfirm(Clone)", "2");
		Assert.True(Shown(Life + "BoxRoot/BuyConfirm(Clone)"));
		Assert.Equal(0, Props(BallGamePropsType.Props_AddLife));
		Assert.False(Shown(Notice));

		// Answer "1" adds the 3 lives, closes the add-life widget and shows a gain of 3.
		Answer("BuyConfirm(Clone)", "1");
		Assert.Equal(3, Props(BallGamePropsType.Props_AddLife));
		Assert.False(Shown(Life));
		Assert.Equal("3", GameObject.Find(Gain).GetComponent<GainShow>().m_Num.text);
	}

	[Fact]
	public void APropPlusWithoutDiamondsInALevelSellsItForMoney()
	{
		// The level progress and the zero diamonds are set before ToMap restarts on the save, so
		// the map and the level read them.
		string save = Play.Start();
		Game.DataPool.mLevelDataManager.UpdateLevelStarByIndex(1, 3);
		Game.DataPool.DiamondCount = 0;
		ToMap(save);
		Play.Click(Map + "ScrollView/Grid/1/Content/Area_1(Clone)/LevelRoot/2");
		Play.Click("UI Root/Widgets/GoalWidget(Clone)/PlayBtn");
		Host.Wait(3);
		// With no diamonds, the cross plus in the level opens the money purchase for 4.
		Play.Click("UI Root/Windows/GameWindow(Clone)/TopBar/1/Add");
		const string box = "UI Root/Windows/GameWindow(Clone)/BoxRoot/BuyConfirm(Clone)/";
		Assert.Equal("4", Text(box + "TotalGetObj/TotalGet"));
		// The first request gets no paid answer, so nothing is added and a notice appears, which
		// is closed before the second try.
		Assert.Contains("[activity] pay PAY201", Asked(() => Play.Click(box + "BuyBtn")));
		Host.Frame();
		Assert.Equal(0, Props(BallGamePropsType.Props_Cross));
		Play.Click(Notice + "CloseBtn");

		Play.Click("UI Root/Windows/GameWindow(Clone)/TopBar/1/Add");
		// A paid answer adds the 4 crosses and closes the confirm, while the game window stays
		// open.
		Answer("BuyConfirm(Clone)", "1");
		Assert.Equal(4, Props(BallGamePropsType.Props_Cross));
		Assert.False(Shown(box));
		Assert.True(Shown("UI Root/Windows/GameWindow(Clone)"));
		Assert.True(Shown(Gain));
	}

	[Fact]
	public void TheMapShowsUnboughtBagsAndTheLimitedBadgeForTenDays()
	{
		string save = ToMap();
		// On a new profile every bag shows. Only the new-player bag carries the limited badge.
		Assert.True(Shown(Map + "GiftBags/NewPlayerBag/LimitTime"));
		Assert.True(Shown(Map + "GiftBags/ShuangWanBag"));
		Assert.True(Shown(Map + "GiftBags/SurpriseBag"));
		Assert.False(Shown(Map + "GiftBags/ShuangWanBag/LimitTime"));

		// Once their bought keys hold a value, the new-player and surprise bags are no longer
		// shown.
		PlayerPrefs.SetString(BallGameDefine.Android_NewPlayerGiftBag, StringMyEncode.encode("WML"));
		PlayerPrefs.SetString(BallGameDefine.Android_SurpriseGiftBag, StringMyEncode.encode("WML"));
		// The stored day is written as year-month-day without padding. Nine days back, the limited
		// badge shows on the ShuangWan bag.
		DateTime nine = DateTime.Now.AddDays(-9);
		PlayerPrefs.SetString(BallGameDefine.LimitTimePrice, StringMyEncode.encode(nine.Year + "-" + nine.Month + "-" + nine.Day));
		ToMap(save);
		Assert.False(Shown(Map + "GiftBags/NewPlayerBag"));
		Assert.False(Shown(Map + "GiftBags/SurpriseBag"));
		Assert.True(Shown(Map + "GiftBags/ShuangWanBag/LimitTime"));

		// Ten days back, the bag remains but its badge is gone.
		DateTime ten = DateTime.Now.AddDays(-10);
		PlayerPrefs.SetString(BallGameDefine.LimitTimePrice, StringMyEncode.encode(ten.Year + "-" + ten.Month + "-" + ten.Day));
		ToMap(save);
		Assert.True(Shown(Map + "GiftBags/ShuangWanBag"));
		Assert.False(Shown(Map + "GiftBags/ShuangWanBag/LimitTime"));
	}

	[Fact]
	public void TheNewPlayerBagOpensByItselfOnceAtLevelTen()
	{
		string save = Play.Start();
		// With level 10 as the last unlocked level, the next map opens the new-player bag by
		// itself, with its limited-price tip.
		PlayerPrefs.SetString(BallGameDefine.LastLevel, StringMyEncode.encode("10"));
		ToMap(save);
		Assert.True(Shown(Bag + "AndroidRoot/NewPlayerBag"));
		Assert.True(Shown(Bag + "LimitPriceTips"));
		Play.Click(Bag + "CloseBtn");

		// A second visit to the map does not open it again, though the map still lists the bag.
		ToMap(save);
		Assert.True(Shown(Map + "GiftBags/NewPlayerBag"));
		Assert.False(Shown(Bag));
	}

	[Fact]
	public void TheNewPlayerBagAsksForItsCodeAndAPaidAnswerGrantsTheGift()
	{
		string save = ToMap();
		Play.Click(Map + "GiftBags/NewPlayerBag");
		// The title comes from shop entry 8. An unpaid request shows the failure, grants nothing
		// and stores no bought key.
		Assert.Equal(Game.Globalization.GetWord(DataTable.GetShopByID(8).Name), Text(Bag + "Title"));
		Assert.True(Shown(Bag + "AndroidRoot/NewPlayerBag"));
		Assert.Contains("[activity] pay PAY208", Asked(() => Play.Click(Bag + "GetBtn")));
		Host.Frame();
		Assert.Equal(Game.Globalization.GetWord(LanguageIDDefine.CarrierIAPFailed), Text(Notice + "Text"));
		Assert.Equal(20, Game.DataPool.DiamondCount);
		Assert.False(PlayerPrefs.HasKey(BallGameDefine.Android_NewPlayerGiftBag));
		Play.Click(Notice + "CloseBtn");

		// A paid answer adds 20 diamonds, making 40, along with 3 crosses, 3 bombs, 2 colour props
		// and 2 hammers, and removes the bag from the map. The bought key survives a restart.
		Answer("GiftBagWidget(Clone)", "1");
		Assert.Equal(40, Game.DataPool.DiamondCount);
		Assert.Equal(3, Props(BallGamePropsType.Props_Cross));
		Assert.Equal(3, Props(BallGamePropsType.Props_Bomb));
		Assert.Equal(2, Props(BallGamePropsType.Props_Color));
		Assert.Equal(2, Props(BallGamePropsType.Props_NewHammer));
		Assert.False(Shown(Bag));
		Assert.True(Shown(Gain));
		Assert.False(Shown(Map + "GiftBags/NewPlayerBag"));

		Play.Start(save);
		Assert.Equal(40, Game.DataPool.DiamondCount);
		Assert.True(PlayerPrefs.HasKey(BallGameDefine.Android_NewPlayerGiftBag));
	}

	[Fact]
	public void OnlyTheOneOffBagsKeepTheirBoughtFlag()
	{
		// The ShuangWan bag grants 3 extra-moves props and 2 lives, and stays on the map after
		// purchase.
		ToMap();
		Play.Click(Map + "GiftBags/ShuangWanBag");
		Answer("GiftBagWidget(Clone)", "1");
		Assert.Equal(3, Props(BallGamePropsType.Props_AddTimes));
		Assert.Equal(2, Props(BallGamePropsType.Props_AddLife));
		Assert.True(Shown(Map + "GiftBags/ShuangWanBag"));

		// The surprise bag adds 50 diamonds, making 70, stores its bought key and leaves the map.
		Play.Click(Map + "GiftBags/SurpriseBag");
		Answer("GiftBagWidget(Clone)", "1");
		Assert.Equal(70, Game.DataPool.DiamondCount);
		Assert.True(PlayerPrefs.HasKey(BallGameDefine.Android_SurpriseGiftBag));
		Assert.False(Shown(Map + "GiftBags/SurpriseBag"));
	}

	[Fact]
	public void TheEmergencyBagOpensOnceAfterThreeFailuresAndItsCloseOpensTheGemShop()
	{
		string save = Play.Start();
		Game.DataPool.mLevelDataManager.UpdateLevelStarByIndex(1, 3);
		// With the counter preset to 2, giving up on level 2 returns to the map without opening
		// the bag.
		PlayerPrefs.SetInt(BallGameDefine.BuyTimesShuangWan, 2);
		ToMap(save);
		PlayLevelTwoAndGiveUp();
		Assert.True(Shown(Map + "GiftBags"));
		Assert.False(Shown(Bag));

		// Preset to 3, the next give-up opens the ShuangWan bag, and closing it opens the gem tab.
		PlayerPrefs.SetInt(BallGameDefine.BuyTimesShuangWan, 3);
		PlayLevelTwoAndGiveUp();
		Assert.True(Shown(Bag + "AndroidRoot/ShuangWanBag"));
		Play.Click(Bag + "CloseBtn");
		Assert.True(Shown(Shop + "GemTab"));
		Play.Click(Shop + "CloseBtn");

		// After the bag has been shown, another give-up does not open it again.
		PlayLevelTwoAndGiveUp();
		Assert.False(Shown(Bag));
	}
}
