// The shop, chests and boosts: buying with coins, crystals or by exchange, the bank, in-app products
// through the billing stand-in (unpaid unless a test pays), won chests and their cards, boosts and the
// offers, each through the menu scene the start builds; then the price, permanent-boost and chest-roll
// rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>
	/// Read through ManagerGame.Instance each time, so after Restart it refers to the new game's
	/// player.
	/// </summary>
	static DataPlayer Player => ManagerGame.Instance.Player;

	/// <summary>Starts the menu with a new player past the quiz; the splash ends on the heroes screen.</summary>
	static void OpenMenu(Action beforeSplashEnds = null)
	{
		LoadMenu();
		PlayerPrefs.SetInt("IsQuizCompleted", 1);
		// Runs after the menu is loaded but before the splash ends; the offer test uses it to mark
		// the remove-ads action as special.
		beforeSplashEnds?.Invoke();
		EndSplash();
	}

	static PanelOpenChestReal ChestPanel => CanvasPanels.Instance.Panel_OpenChest;

	/// <summary>Runs the doors' closing time and the panel's fade-in, after which the chest can be opened.</summary>
	static void WaitForChestPanel()
	{
		// The second argument of RunUntil bounds the wait, and the test fails if the panel is not
		// shown and interactable by then.
		Assert.True(Engine.RunUntil(() => ChestPanel.gameObject.activeSelf && ChestPanel.canvasGroup.interactable, 60));
	}

	/// <summary>
	/// Single throws unless exactly one component matches, so a missing or duplicated tile fails
	/// the test.
	/// </summary>
	static T Find<T>(Func<T, bool> match = null) where T : Component => Engine.FindAll<T>().Single(c => match == null || match(c));

	/// <summary>Presses a tab of the tab bar and runs the doors until the screen is shown.</summary>
	static void OpenTab(AppScene scene)
	{
		Find<ButtonTab>(tab => tab.sceneID == scene).GetComponent<Button>().onClick.Invoke();
		Assert.True(Engine.RunUntil(() => ManagerApp.currentSceneID == scene, 30));
		// Two extra frames pass after the switch before the test presses anything on the new
		// screen.
		Engine.RunFrames(2);
	}

	/// <summary>The purchase status popup's text while it shows, else null.</summary>
	static string Status
	{
		get
		{
			var status = CanvasPanels.Instance.Panel_InAppPurchaseStatus;
			return status.GO_Content.activeSelf ? status.Text_Status.text : null;
		}
	}

	/// <summary>What a paying store does (only tests may): hands the product to the purchase listener.</summary>
	static void StorePays(InAppProduct product)
	{
		// The product is built from the InAppID that InAppValue holds for the enum value and
		// handed straight to ProcessPurchase, as a store would after payment.
		ManagerPurchase.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(InAppValue.GetInApp(product).InAppID, ProductType.Consumable)));
	}

	[Fact]
	public void BuyingACharacterWandSpellAndLocationTakesThePriceOpensAndEquipsThem()
	{
		OpenMenu();
		// Adding the difference sets the coins to exactly 1000, whatever the player started with.
		Player.AddCoins(1000 - Player.Coins);
		Player.AddCrystals(100);

		var warlock = Shop.GetCharById(Chars.warlock);
		Shop.SelectChar(warlock);
		PanelChars.Instance.Trigger_ButtonClick_BuyWithCoins();
		// Warlock costs 300 coins (1000 to 700); the willow wand then costs 20 crystals (100 to
		// 80), the spell 250 coins (700 to 450) and Sea 50 crystals (80 to 30).
		Assert.Equal((700, ProductStates.Opened, Chars.warlock), (Player.Coins, warlock.ProductState, Player.CharID));

		var willow = Shop.GetWandById(Wands.willow);
		Shop.BuyProductWithCrystals(willow);
		Assert.Equal((80, ProductStates.Opened, willow), (Player.Crystals, willow.ProductState, Shop.Wand));

		var spell = Shop.GetSpellById(Spells.s07);
		Shop.BuyProductWithCoins(spell);
		Assert.Equal((450, ProductStates.Opened, Spells.s07), (Player.Coins, spell.ProductState, Player.SpellID));

		var sea = ManagerGame.Instance.GetLocationByID("Sea");
		Shop.BuyProductWithCrystals(sea);
		Assert.Equal((30, ProductStates.Opened, sea), (Player.Crystals, sea.ProductState, Shop.Location));

		Shop.BuyProductWithCoins(sea); // an opened product is not sold again
		Assert.Equal(450, Player.Coins);
	}

	[Fact]
	public void AWandBoughtForACharacterWithNoWandEquippedIsEquipped()
	{
		OpenMenu();
		Player.AddCrystals(100);
		// With no wand equipped, buying a wand equips it on the current character.
		Shop.Character.CurrentWandID = Wands.NONE;
		var willow = Shop.GetWandById(Wands.willow);
		Shop.BuyProductWithCrystals(willow);
		Assert.Equal((80, ProductStates.Opened, willow), (Player.Crystals, willow.ProductState, Shop.Wand));
	}

	[Fact]
	public void AChestTilesButtonsBuyItWithCoinsThroughTheExchangeOrWithCrystalsAndShowTheBoughtChest()
	{
		OpenMenu();
		OpenTab(AppScene.CHESTS);
		// Coins are set to exactly 200 and crystals to 30; the silver chest costs 150 coins,
		// leaving 50.
		Player.AddCoins(200 - Player.Coins);
		Player.AddCrystals(30 - Player.Crystals);
		var tile = PanelsManager.Instance.currentScene.transform.Find("ChestTile_SILVER");

		tile.Find("Button_BuyWithCoins").GetComponent<Button>().onClick.Invoke();
		Assert.Equal((50, 1, Chests.SILVER, ChestWonType.Buy), (Player.Coins, Player.GetWonChestsCount(), Player.GetLastChest().ChestID, Player.GetLastChest().WonType));
		// The chest panel is not shown at once; it opens only after the doors close.
		Assert.False(ChestPanel.gameObject.activeSelf);
		WaitForChestPanel();
		Assert.Same(Player.GetLastChest(), Field<DataWonChest>(ChestPanel, "_dataWonChest"));
		Assert.Equal(AppScene.NONE, ManagerApp.currentSceneID);
		Assert.True(Field<GameObject>(ChestPanel, "GO_TapToOpen").activeSelf);

		tile.Find("Button_BuyWithCoins").GetComponent<Button>().onClick.Invoke();
		var exchange = CanvasPanels.Instance.Panel_BuyMissingCoins;
		// With 50 coins against a 150 price, a second press opens the exchange instead of buying,
		// so the won count stays 1.
		Assert.Equal((true, 1), (exchange.gameObject.activeSelf, Player.GetWonChestsCount()));
		exchange.Trigger_ButtonClick_BuyMissingCoins();
		// The 100 missing coins cost 10 crystals (30 to 20), and all 150 coins are then spent,
		// leaving 0.
		Assert.Equal((20, 0, 2), (Player.Crystals, Player.Coins, Player.GetWonChestsCount()));

		tile.Find("Button_BuyWithCrystals").GetComponent<Button>().onClick.Invoke();
		// With crystals the silver chest costs 15, so 20 becomes 5.
		Assert.Equal((5, 3, Chests.SILVER), (Player.Crystals, Player.GetWonChestsCount(), Player.GetLastChest().ChestID));
	}

	[Fact]
	public void WithTooFewCoinsTheExchangeOffersTheMissingCoinsForCrystalsAndCompletesThePurchaseAndWithTooFewOfBothTheAlertShows()
	{
		OpenMenu();
		Player.AddCoins(155 - Player.Coins);
		Player.AddCrystals(20);
		var druid = Shop.GetCharById(Chars.druid);
		Shop.SelectChar(druid);
		PanelChars.Instance.Trigger_ButtonClick_BuyWithCoins();

		var exchange = CanvasPanels.Instance.Panel_BuyMissingCoins;
		Assert.True(exchange.gameObject.activeSelf);
		// Druid costs 305 coins against 155 held; the missing 150 coins at 10 per crystal cost 15
		// crystals.
		Assert.Equal(("15", "150"), (Field<Text>(exchange, "Text_Crystals").text, Field<Text>(exchange, "Text_Coins").text));
		Assert.Equal(ProductStates.Closed, druid.ProductState);
		exchange.Trigger_ButtonClick_BuyMissingCoins();
		// Crystals go 20 to 5 and coins 155 plus 150 minus 305 to 5.
		Assert.Equal((5, 5, ProductStates.Opened, Chars.druid), (Player.Crystals, Player.Coins, druid.ProductState, Player.CharID));
		Assert.Contains("ScaleOut", exchange.GetComponent<Animator>().Triggers);

		var alert = Field<GameObject>(PanelTab.Instance, "GO_NotEnoughCurrency");
		// Sorceress cannot be bought even with the exchange, since 5 coins and 5 crystals cover at
		// most 55 coins.
		Shop.BuyProductWithCoins(Shop.GetCharById(Chars.sorceress));
		Assert.True(alert.activeSelf);
		Assert.Equal("NOT ENOUGH COINS!", alert.GetComponentInChildren<Text>().text);
		Assert.Equal((5, 5, ProductStates.Closed), (Player.Crystals, Player.Coins, Shop.GetCharById(Chars.sorceress).ProductState));
		Shop.SelectChest(Shop.GetChestById(Chests.SILVER));
		// The silver chest's 15 crystals exceed the 5 held, so the crystals alert shows and no
		// chest is won.
		Shop.BuyChestWithCrystals();
		Assert.Equal("NOT ENOUGH CRYSTALS!", alert.GetComponentInChildren<Text>().text);
		Assert.Equal(0, Player.GetWonChestsCount());
	}

	[Fact]
	public void TheBankSellsACoinPackForCrystalsAndRefusesItWhenTheCrystalsAreTooFew()
	{
		OpenMenu();
		OpenTab(AppScene.BANK);
		Player.AddCrystals(30);
		int coins = Player.Coins;
		Find<ShopItemCoins>(tile => tile.coinsID == ShopCoins.COINS2).GetComponent<Button>().onClick.Invoke();
		// The COINS2 pack gives 1500 coins for 25 crystals, so 30 crystals become 5.
		Assert.Equal((coins + 1500, 5), (Player.Coins, Player.Crystals));
		Assert.Equal("PURCHASE SUCCESSFUL!", Status);

		Find<ShopItemCoins>(tile => tile.coinsID == ShopCoins.COINS1).GetComponent<Button>().onClick.Invoke();
		// COINS1 costs more than the 5 crystals left, so neither balance changes.
		Assert.Equal((coins + 1500, 5), (Player.Coins, Player.Crystals));
		Assert.Equal("NOT ENOUGH CRYSTALS!", Field<GameObject>(PanelTab.Instance, "GO_NotEnoughCurrency").GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void AnInAppProductIsGrantedOnlyWhenTheStorePaysAndRestoringIsNotSupportedOnAndroid()
	{
		OpenMenu();
		OpenTab(AppScene.BANK);
		var bank = Find<PanelShop>();
		int coins = Player.Coins;
		Find<ShopItemInAppProduct>(tile => tile.name == "ShopItem_ITEM_GEMS1").GetComponent<Button>().onClick.Invoke();
		bank.Trigger_ButtonClick_BuyRemoveAds();
		Assert.Equal("PURCHASE FAILED!", Status);
		Assert.Equal((coins, 0, true), (Player.Coins, Player.Crystals, ManagerAds.Instance.adsOn));

		StorePays(InAppProduct.ITEM_GEMS1);
		Assert.Equal(80, Player.Crystals);
		Assert.Equal("PURCHASE SUCCESSFUL!", Status);
		StorePays(InAppProduct.PACK_REMOVEADS);
		// GEMS1 gave 80 crystals; the remove-ads pack adds 2000 coins and 100 crystals and turns
		// ads off.
		Assert.Equal((coins + 2000, 180, false), (Player.Coins, Player.Crystals, ManagerAds.Instance.adsOn));
		Assert.False(Player.GetBoostByID(Boosts.SHIELD).IsPermanent);
		StorePays(InAppProduct.Permanent_SHIELD);
		Assert.True(Player.GetBoostByID(Boosts.SHIELD).IsPermanent);
		// The permanent flag is also written to PlayerPrefs, which is how it survives a restart.
		Assert.Equal(1, PlayerPrefs.GetInt("com.game.permanentshield"));

		bool? restored = null;
		ManagerPurchase.Instance.CallBack_Restored += result => restored = result;
		Find<PanelSettings>().Trigger_ButtonClick_RestorePurchases();
		// Restoring reports false and grants nothing more.
		Assert.False(restored);
		Assert.Equal((coins + 2000, 180), (Player.Coins, Player.Crystals));
	}

	[Theory]
	[InlineData(RewardTypes.RandCoins, RewardValues.Gold2, "COINS", "GO_Button_Collect")]
	[InlineData(RewardTypes.RandCrystals, RewardValues.Crystal2, "GEMS", "GO_Button_Collect")]
	[InlineData(RewardTypes.RandChar, RewardValues.NONE, "Character", "GO_Button_Select")]
	[InlineData(RewardTypes.Boost_X2, RewardValues.X2, "Boost X2", "GO_Button_Continue")]
	[InlineData(RewardTypes.ItemChest, RewardValues.SILVER, "Chest", "GO_Button_OpenPriceChest")]
	public void OpeningABoughtChestRollsItsRewardOntoTheCardsAndTheRewardButtonGrantsIt(RewardTypes type, RewardValues value, string cardName, string button)
	{
		OpenMenu();
		Player.AddCrystals(40);
		var chest = Shop.GetChestById(Chests.GOLD);
		chest.ClearRewards();
		// The gold chest now holds only this one reward, so every card shows it.
		chest.AddReward(DataReward.Create(type, value, 2, 10, 1));
		Shop.SelectChest(chest);
		Shop.BuyChestWithCrystals();
		// The gold chest costs 40 crystals, leaving 0.
		Assert.Equal(0, Player.Crystals);
		WaitForChestPanel();

		Field<GameObject>(ChestPanel, "GO_OpenChest").GetComponent<Button>().onClick.Invoke();
		Engine.RunFrames(20);
		Assert.True(Field<GameObject>(ChestPanel, "GO_ChooseCard").activeSelf);
		var cards = ChestPanel.arrayItemCard;
		// Pressing one card reveals the name on all three; their prices show after the following
		// frames.
		Field<Button>(cards[1], "Button_OpenCard").onClick.Invoke();
		Assert.All(cards, card => Assert.Equal(cardName, Field<Text>(card, "Text_PriceName").text));
		Engine.RunFrames(60);
		Assert.All(cards, card => Assert.True(Field<GameObject>(card, "GO_Price").activeSelf));
		var pressed = Field<GameObject>(ChestPanel, button);
		Assert.True(pressed.activeSelf);
		// Read before the button is pressed, since it describes the reward that press grants.
		var price = Field<DataPrice>(ChestPanel, "_dataPrice");
		int coins = Player.Coins;
		pressed.GetComponent<Button>().onClick.Invoke();

		if (type == RewardTypes.ItemChest)
		{
			// A chest reward reuses the same panel for the won silver chest: the gold one is used
			// up and the silver one added, so the count stays 1.
			Assert.Equal(Chests.SILVER, Field<DataWonChest>(ChestPanel, "_dataWonChest").ChestID);
			Assert.Equal(1, Player.GetWonChestsCount());
			Assert.All(cards, card => Assert.False(Field<GameObject>(card, "GO_Price").activeSelf)); // the same cards, face down again
			WaitForChestPanel();
			Field<GameObject>(ChestPanel, "GO_OpenChest").GetComponent<Button>().onClick.Invoke();
			Engine.RunFrames(20);
			Field<Button>(cards[0], "Button_OpenCard").onClick.Invoke();
			Engine.RunFrames(60);
			// After card 0 is picked, its price stays fully opaque and the other two fade to 0.7.
			Assert.Equal(new[] { 1f, 0.7f, 0.7f }, cards.Select(card => Field<CanvasGroup>(card, "_priceCanvasGroup").alpha));
			return;
		}
		// Any other reward uses the chest up, closes the panel and returns the menu to the heroes
		// screen.
		Assert.Equal(0, Player.GetWonChestsCount());
		Assert.False(ChestPanel.gameObject.activeSelf);
		Assert.True(Engine.RunUntil(() => ManagerApp.currentSceneID == AppScene.HEROES, 30));
		if (type == RewardTypes.RandCoins) Assert.Equal(coins + price.value, Player.Coins);
		else if (type == RewardTypes.RandCrystals) Assert.Equal(price.value, Player.Crystals);
		else if (type == RewardTypes.Boost_X2) Assert.Equal(price.value, Player.GetBoostByID(Boosts.X2).CurrentTime);
		else
		{
			// The character is found by parsing the reward value's name as a Chars value.
			var character = Shop.GetCharById((Chars)Enum.Parse(typeof(Chars), price.rewardValueID.ToString()));
			Assert.Equal((ProductStates.Opened, character.CharID), (character.ProductState, Player.CharID));
		}
	}

	[Fact]
	public void BoostMinutesBoughtFreeWithCoinsOrByExchangeAreKeptAcrossARestartAndCountDownWhileAPermanentBoostStaysOn()
	{
		OpenMenu();
		OpenTab(AppScene.BOOSTS);
		var view = Find<BoostView>(v => v.name == "Boost_X2").GetComponent<Button>();
		var x2 = Player.GetBoostByID(Boosts.X2);
		Assert.Equal(BoostState.PASSIVE, x2.State);
		view.onClick.Invoke();
		// Each press adds 60 seconds for 50 coins: 150 coins after the first press and 100 after
		// the second, with 120 seconds shown as "2:00".
		Assert.Equal((BoostState.ACTIVE, 60f, 150), (x2.State, x2.CurrentTime, Player.Coins));
		view.onClick.Invoke();
		Assert.Equal((120f, 100, "2:00"), (x2.CurrentTime, Player.Coins, Field<Text>(view.GetComponent<BoostView>(), "Text_Time").text));

		// Coins drop to 20 and crystals rise to 10, so the next 50-coin press lacks 30 coins,
		// priced at 3 crystals.
		Player.SubCoins(80);
		Player.AddCrystals(10);
		view.onClick.Invoke();
		Assert.Equal(120f, x2.CurrentTime);
		var exchange = CanvasPanels.Instance.Panel_BuyMissingCoins;
		Assert.Equal(("3", "30"), (Field<Text>(exchange, "Text_Crystals").text, Field<Text>(exchange, "Text_Coins").text));
		exchange.Trigger_ButtonClick_BuyMissingCoins();
		Engine.RunFrames(12);
		// The boost reaches 180 seconds, the coins are spent to 0 and 3 of the 10 crystals are
		// used.
		Assert.Equal((180f, 0, 7), (x2.CurrentTime, Player.Coins, Player.Crystals));
		// Paid before the restart, to check the permanent shield is still on afterwards.
		StorePays(InAppProduct.Permanent_SHIELD);

		Restart();
		LoadMenu();
		x2 = Player.GetBoostByID(Boosts.X2);
		var shield = Player.GetBoostByID(Boosts.SHIELD);
		Assert.Equal((BoostState.ACTIVE, 180f), (x2.State, x2.CurrentTime));
		var ended = new System.Collections.Generic.List<Boosts>();
		Player.callBackBoosts += (id, state) => { if (state == BoostState.PASSIVE) ended.Add(id); };
		// The count bounds the loop, so a boost that never ends fails the assertions instead of
		// hanging the test.
		for (int i = 0; i < 5500 && x2.State == BoostState.ACTIVE; i++) Player.EnterFrame();
		Assert.Equal((BoostState.PASSIVE, 0f), (x2.State, x2.CurrentTime));
		// Only X2 reports going passive; the permanent shield stays active.
		Assert.Equal(new[] { Boosts.X2 }, ended);
		Assert.Equal((true, BoostState.ACTIVE), (shield.IsPermanent, shield.State));
	}

	[Fact]
	public void TheSpecialOfferAndTheCoinsForBoostsOfferStartTheirInAppPurchaseAndCloseWhenItIsPaidOrClosed()
	{
		// The offer's background comes from a fixed web address: it goes to a closed local port instead.
		string host = "127.0.0.1:" + FreePort();
		string saved = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", host);
		try
		{
			OpenMenu(() => Scenes.Set(ManagerGame.Instance.GetDataInAppAction(InAppProduct.PACK_REMOVEADS), "_isSpecial", true));
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_HOST", saved); }
		var offer = Find<PanelSpecialOffer>();
		Assert.False(offer.gameObject.activeSelf);
		PanelsManager.Instance.Trigger_ButtonClick_OpenSpecialOfferPanel();
		Assert.True(offer.gameObject.activeSelf);
		Assert.Equal("$0.99", Field<Text>(offer, "Text_Price").text);
		var offerAnimator = Field<Animator>(offer, "animatorSpecialOffer");
		offer.Trigger_ButtonClick_BuySpecialOffer();
		Assert.Equal("PURCHASE FAILED!", Status);
		// A failed payment leaves the offer open, with no trigger on its animator.
		Assert.Empty(offerAnimator.Triggers);
		StorePays(InAppProduct.PACK_REMOVEADS);
		Assert.Equal("PURCHASE SUCCESSFUL!", Status);
		Assert.Equal(new[] { "ScaleOut" }, offerAnimator.Triggers);
		Assert.False(ManagerAds.Instance.adsOn);
		// Once paid, no special offer is left to show.
		Assert.Null(ManagerGame.Instance.GetSpecificSpecialOffer());

		var forBoost = CanvasPanels.Instance.Panel_NotEnoughCoinsForBoost;
		var animator = forBoost.GetComponent<Animator>();
		forBoost.gameObject.SetActive(true);
		Assert.Equal(("800", "$0.99"), (forBoost.Text_Coins.text, forBoost.Text_Price.text));
		int coins = Player.Coins;
		forBoost.Trigger_ButtonClick_Buy();
		Assert.Equal(("PURCHASE FAILED!", coins), (Status, Player.Coins));
		// The panel scales out on a press even when the payment then fails.
		Assert.Equal(new[] { "ScaleOut" }, animator.Triggers);
		StorePays(InAppProduct.REVIVE_PURCHASECOINS);
		Assert.Equal(coins + 800, Player.Coins);
		Assert.Equal(new[] { "ScaleOut", "ScaleOut" }, animator.Triggers);
		// The deactivation event runs by hand so the panel can be shown again and closed, adding
		// the third trigger.
		forBoost.GetComponent<AnimationEventHelper>().AnimationEvent_Deactivate();
		forBoost.gameObject.SetActive(true);
		forBoost.Trigger_ButtonClick_Close();
		Assert.Equal(3, animator.Triggers.Count);
	}

	[Fact]
	public void ABoostFilledToFiveMinutesOffersThePermanentUpgradeWhichTheUnpaidStoreRefusesAndAPaidOneShowsOnTheBoostsView()
	{
		OpenMenu();
		// Five minutes makes 300 seconds; a press on a boost at that level charges nothing and
		// opens the permanent offer instead.
		Player.AddTimeToBoost(Boosts.POWERSHOT, 5);
		OpenTab(AppScene.BOOSTS);
		var view = Find<BoostView>(v => v.name == "Boost_POWERSHOT");
		int coins = Player.Coins;
		view.GetComponent<Button>().onClick.Invoke();
		var panel = CanvasPanels.Instance.Panel_PermanentBoost;
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal((coins, 300f), (Player.Coins, Player.GetBoostByID(Boosts.POWERSHOT).CurrentTime));

		panel.Trigger_ButtonClick_BuyPermanentBoost();
		Assert.Equal("PURCHASE FAILED!", Status);
		Assert.False(Player.GetBoostByID(Boosts.POWERSHOT).IsPermanent);
		StorePays(InAppProduct.Permanent_POWERSHOOT);
		Assert.Equal("PURCHASE SUCCESSFUL!", Status);
		Assert.Contains("ScaleOut", panel.GetComponent<Animator>().Triggers);
		Assert.Equal((true, false), (Field<GameObject>(view, "GO_Permanent").activeSelf, Field<GameObject>(view, "GO_Consumable").activeSelf));

		Engine.LoadScene(PanelDoorGlobal.GameSceneName); // the boosts views go with the menu
		Engine.RunFrames(5);
		// The static callback is null once the menu's boosts views are gone with the scene.
		Assert.Null(CanvasPanels.OnPermanentBoostPurchased);
	}

	[Theory]
	[InlineData(InAppProduct.Permanent_2X, Boosts.X2)]
	[InlineData(InAppProduct.Permanent_SHIELD, Boosts.SHIELD)]
	[InlineData(InAppProduct.Permanent_POWERSHOOT, Boosts.POWERSHOT)]
	[InlineData(InAppProduct.Permanent_BIGWAND, Boosts.BIGWAND)]
	public void APermanentBoostPaidWithNoOfferOpenMakesOnlyItsOwnBoostPermanentForGood(InAppProduct product, Boosts boost)
	{
		LoadMenu();
		StorePays(product);
		Restart();
		LoadMenu();
		// After a restart exactly one boost is permanent, the one bought.
		Assert.Equal(new[] { boost }, Player.arrayBoosts.Where(b => b.IsPermanent).Select(b => b.BoostID));
	}

	[Fact]
	public void ACoinPriceIsPayableUpToTheCoinsHeldExchangeableWhileTheCrystalsCoverTheRestRoundedUpToWholeCrystalsAndUnpayableBeyond()
	{
		LoadMenu();
		var game = ManagerGame.Instance;
		// Coins are set to exactly 100 and crystals to 5, so 100 is payable outright.
		Player.SubCoins(Player.Coins - 100);
		Player.AddCrystals(5);
		Assert.Equal(BuyState.CAN_BUY, game.TryToBuyByCoins(100));
		Assert.Equal(BuyState.CAN_EXCHANGE, game.TryToBuyByCoins(101));
		// 101 lacks 1 coin, rounded up to a whole crystal that buys 10 coins.
		Assert.Equal(new[] { 1, 10 }, game.WantExchange(101));
		Assert.Equal(BuyState.CAN_EXCHANGE, game.TryToBuyByCoins(150));
		Assert.Equal(new[] { 5, 50 }, game.WantExchange(150));
		// 150 lacks 50 coins for 5 crystals, while 151 would need 6 of the 5 held.
		Assert.Equal(BuyState.NO_MONEY, game.TryToBuyByCoins(151));
		Assert.Equal(BuyState.CAN_BUY, game.TryToBuyByCrystals(5));
		Assert.Equal(BuyState.NO_MONEY, game.TryToBuyByCrystals(6));
	}

	[Fact]
	public void AChestsGrantedCardFollowsTheRewardWeightsEveryRewardShowsBeforeAnyRepeatsAndAnItemRewardWithNothingLeftIsDropped()
	{
		LoadMenu();
		// A fixed seed makes the 2000 draws repeatable, so the count range below holds run after
		// run.
		UnityEngine.Random.InitState(7);
		var chest = Shop.GetChestById(Chests.GOLD);
		chest.ClearRewards();
		// With weights 3 and 1, coins should come first in about three draws of four; 1400 to 1600
		// of 2000 brackets 1500.
		chest.AddReward(DataReward.Create(RewardTypes.RandCoins, RewardValues.Gold1, 10, 20, 3));
		chest.AddReward(DataReward.Create(RewardTypes.RandWand, RewardValues.NONE, 1, 10, 1));
		int coinsFirst = 0;
		for (int i = 0; i < 2000; i++)
		{
			var cards = chest.GetReward();
			Assert.Equal(3, cards.Length);
			// Every set of three cards includes a wand the player has not opened.
			Assert.Contains(cards, c => c.rewardType == RewardTypes.ItemWand && Shop.GetWandById((Wands)Enum.Parse(typeof(Wands), c.rewardValueID.ToString())).ProductState == ProductStates.Closed);
			// Each coin card's value stays within the reward's 10 to 20.
			Assert.All(cards.Where(c => c.rewardType == RewardTypes.RandCoins), c => Assert.InRange(c.value, 10, 20));
			if (cards[0].rewardType == RewardTypes.RandCoins) coinsFirst++;
		}
		Assert.InRange(coinsFirst, 1400, 1600);

		// With every wand opened the wand reward has nothing left and is dropped, so all three
		// cards are coins.
		foreach (var wand in ManagerGame.Instance.arrayWands) wand.Open();
		var coinsOnly = chest.GetReward();
		Assert.Equal(3, coinsOnly.Length);
		Assert.All(coinsOnly, c => Assert.Equal(RewardTypes.RandCoins, c.rewardType));
	}
}
