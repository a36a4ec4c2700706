// The game run and its finish screen: a new player goes from the menu through the doors into the
// game scene; touches aim and shoot, and the tests report bullet hits as the 2D physics would.
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Drives whole runs of the game scene frame by frame. StartRun leaves the menu through the doors,
/// Shoot presses and releases a touch, and Kill or MissAndGetHit report a bullet's trigger contact
/// by SendMessage instead of a physics step. The helpers find objects with Engine.FindAll, read
/// private fields through Field, and wait with Engine.RunUntil for the game state the next step
/// needs: GAME, SHOOT or FINISH. Assertions cover coins, kills, chests, levels, boosts, the finish
/// screen and paying for a revive, so a change in timing shows up as a RunUntil that returns false.
/// </summary>
public class GameRunTests : GameTest
{
	/// <summary>
	/// Read on each use; it is null once the scene is left, as the finish-screen test checks after
	/// Home.
	/// </summary>
	static SceneGame Game => SceneGame.Instance;
	static DataPlayer Player => ManagerGame.Instance.Player;
	/// <summary>
	/// The enemy the player currently faces; Kill and the hit checks always aim at index 0.
	/// </summary>
	static ItemEnemy Front => Game._arrayItemEnemy[0];

	/// <summary>Makes a new player in the menu and goes through the doors to the first duel.</summary>
	static void StartRun(bool tutorialDone = true, string locationID = null)
	{
		// With the flag saved, the run skips the tutorial; without it, a first run starts in
		// tutorial mode.
		if (tutorialDone) PlayerPrefs.SetInt("TutorialDone", 1);
		LoadMenu();
		// Creates a school-one player only when the menu left none with a character.
		if (Player.CharID == Chars.NONE) ManagerGame.Instance.CreatePlayer(Schools.SCHOOL_1);
		// Must be set before the doors close, so the game scene loads this location.
		if (locationID != null) ManagerGame.Instance.SetCurrentLocation(locationID);
		PanelDoorGlobal.Instance.CloseDoorsLoadGame();
		// The run is ready only once the new scene exists and reports GAME, allowing up to 200
		// frames.
		Assert.True(Engine.RunUntil(() => Game != null && Game.gameState == GameState.GAME, 200));
	}

	static ItemBullet Flying(string tag) =>
		Engine.FindAll<ItemBullet>().FirstOrDefault(b => b.State == BulletState.ACTIVE && b.tag == tag && b.gameObject.activeInHierarchy);

	/// <summary>Touch down, hold, release: the bullet the player fired.</summary>
	static ItemBullet Shoot()
	{
		Game.Trigger_TouchDown();
		// The touch is held for five frames before the release fires.
		Engine.RunFrames(5);
		Game.Trigger_TouchUp();
		// One frame lets the fired bullet become active so Flying can find it.
		Engine.RunFrame();
		return Flying("bullet_player");
	}

	/// <summary>The head or body collider of a character's model.</summary>
	static Collider2D Part(Character character, string place) =>
		Engine.FindAll<CircleCollider2D>().First(c => c.name == "Collider_" + place && c.transform.parent.parent == character.transform);

	/// <summary>Shoots the front enemy in the head or body and runs until the walk to the next tower ends.</summary>
	static void Kill(string place)
	{
		// The hit stands for the 2D trigger contact; the wait for GAME covers the enemy's death
		// and the walk to the next tower.
		Shoot().gameObject.SendMessage("OnTriggerEnter2D", Part(Front, place));
		Assert.True(Engine.RunUntil(() => Game.gameState == GameState.GAME, 200));
	}

	/// <summary>Misses, so the front enemy shoots back, and reports its bullet entering the player's body.</summary>
	static void MissAndGetHit()
	{
		var bullet = Shoot();
		// The missed bullet must turn passive before the enemy fires back.
		Assert.True(Engine.RunUntil(() => bullet.State == BulletState.PASSIVE, 150));
		Assert.True(Engine.RunUntil(() => Flying("bullet_enemy") != null, 30));
		// The enemy's bullet is reported entering the player's body, which counts as a hit on the
		// player.
		Flying("bullet_enemy").gameObject.SendMessage("OnTriggerEnter2D", Part(Game.itemPlayer, "body"));
	}

	static void Die()
	{
		MissAndGetHit();
		// After the hit, the run must reach the finish screen within 60 frames.
		Assert.True(Engine.RunUntil(() => Game.gameState == GameState.FINISH, 60));
	}

	[Fact]
	public void TheFirstRunPlaysTheTutorialAgainstVoldemortUntilAHitMarksItDoneAndLaterRunsStartAtOnce()
	{
		StartRun(tutorialDone: false);
		var tutor = Game.Game_Tutorial;
		Assert.True(Game.tutorialMode);
		Assert.Equal(1, tutor.stage);
		// The tutorial enemy is voldemort, read from a private field.
		Assert.Equal(Chars.voldemort, Field<ItemEnemy>(Game, "_itemEnemyTutorial").charID);

		var missed = Shoot();
		// A missed shot moves the tutorial to stage 2.
		Assert.True(Engine.RunUntil(() => missed.State == BulletState.PASSIVE, 150));
		Assert.Equal(2, tutor.stage);
		// After 35 frames it has fallen back to stage 1, ready for another try.
		Engine.RunFrames(35);
		Assert.Equal(1, tutor.stage);

		int coins = Player.Coins;
		// A body hit on the tutorial enemy moves to stage 3 and pays 10 coins.
		Shoot().gameObject.SendMessage("OnTriggerEnter2D", Part(Field<ItemEnemy>(Game, "_itemEnemyTutorial"), "body"));
		Assert.Equal(3, tutor.stage);
		Assert.Equal(coins + 10, Player.Coins);
		// After 65 frames the tutorial is saved as done and its content is hidden.
		Engine.RunFrames(65);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialDone"));
		Assert.False(Game.tutorialMode);
		Assert.False(tutor.GO_Content.activeSelf);

		Restart();
		// The done flag from the previous play is still in PlayerPrefs, so this run skips the
		// tutorial and creates no tutorial enemy.
		StartRun(tutorialDone: false);
		Assert.False(Game.tutorialMode);
		Assert.Null(Field<ItemEnemy>(Game, "_itemEnemyTutorial"));
	}

	[Fact]
	public void ARunLoadsTheLocationsBackgroundAndMusicAndPlacesThePlayerOnAStandAndAnEnemyOneTowerAhead()
	{
		StartRun();
		Assert.IsType<SchoolBackground>(Game.background);
		Assert.Equal("Background_School(Clone)", Game.background.name);
		// The location's music clip is loaded from Resources by location name and is playing.
		Assert.Same(Resources.Load("Music/fx_loc_bkgr_School"), GameMusic.Instance.source.clip);
		Assert.True(GameMusic.Instance.source.isPlaying);

		var stand = Field<ItemStand>(Game.itemPlayer, "_itemStand");
		// The player stands on its stand's target point, to three decimals.
		Assert.Equal(stand.TargetPoint.x, Game.itemPlayer.transform.position.x, 3);
		Assert.Equal(stand.TargetPoint.y, Game.itemPlayer.transform.position.y, 3);
		float camera = Camera.main.transform.position.x;
		var enemies = Game._arrayItemEnemy;
		Assert.Equal(2, enemies.Count);
		// The front enemy stands 1 to 5 units right of the camera; the second stands beyond the
		// camera's half width, up to one scene width further.
		Assert.InRange(enemies[0].XValue, camera + 1, camera + 5);
		Assert.InRange(enemies[1].XValue, camera + ManagerParams.CameraHalfWidth, camera + ManagerParams.SceneWidth + 5);
		Assert.All(enemies, e => Assert.Equal(e.XValue, Field<ItemStand>(e, "_itemStand").TargetPoint.x, 3));
	}

	[Fact]
	public void TouchingDownRaisesTheArmAndReleasingFiresTheSpellsBulletFromTheWandTip()
	{
		StartRun();
		var player = Game.itemPlayer;
		Game.Trigger_TouchDown();
		// Holding for 10 frames puts the game in SHOOTING with the arm up at about 30 degrees.
		Engine.RunFrames(10);
		Assert.Equal(GameState.SHOOTING, Game.gameState);
		Assert.Equal(HandState.UP, player.handState);
		Assert.InRange(player.armAngle, 29, 31);

		// The wand tip is taken before the release, since the bullet must start exactly there.
		var tip = player._itemWand.PointTarget.position;
		Game.Trigger_TouchUp();
		Engine.RunFrame();
		Assert.Equal(GameState.SHOOT, Game.gameState);
		var bullet = Flying("bullet_player");
		Assert.Equal(tip.x, bullet.transform.position.x, 3);
		Assert.Equal(tip.y, bullet.transform.position.y, 3);
		Engine.RunFrames(3);
		// Three frames later, the bullet has moved more than one unit right and upward.
		Assert.True(bullet.transform.position.x > tip.x + 1);
		Assert.True(bullet.transform.position.y > tip.y);
	}

	[Fact]
	public void BodyAndHeadHitsPayCoinsDoubledByTheX2BoostAHeadShotStreakAddsItsBonusAndTheKillCompletesTheLiveTaskAndFliesItsChest()
	{
		StartRun();
		var task = ManagerGame.Instance.CurrentLocation.DataLiveTask;
		// A live task whose enemy is the front one and whose chest is gold, so this kill finishes
		// it.
		task.Activate(DataTask.Create("School", 1, 99, 1, Front.charID, Chests.GOLD));
		int coins = Player.Coins;
		Kill("body");
		// An unboosted body hit pays 3 to 5 coins.
		Assert.InRange(Player.Coins - coins, 3, 5);
		Assert.Equal(TaskState.FINISHED, task.State);
		Assert.Equal(1, task.EnemyCount);
		Assert.Equal(1, Player.GetWonChestsCount());
		Assert.Equal(Chests.GOLD, Player.GetLastChest().ChestID);
		Engine.RunFrames(30);
		// Thirty frames let the chest fly to the chests button, which then shows one chest.
		Assert.Equal("1", PanelChestsButton.Instance.Text_Count.text);

		// From here on, X2 doubles each pay.
		Player.AddTimeToBoost(Boosts.X2, 1);
		for (int streak = 1; streak <= 3; streak++)
		{
			coins = Player.Coins;
			Kill("head");
			// The first two head shots pay 7 to 9 doubled: 14, 16 or 18.
			if (streak < 3) Assert.Contains(Player.Coins - coins, new[] { 14, 16, 18 });
		}
		// The third head shot in a row pays the bonus: a head pay of 7-9 times 1.3, doubled, rounded up.
		Assert.InRange(Player.Coins - coins, 19, 24);
		Assert.Equal("HEADSHOT x3", Game.Item_HeadShot.Text_HeadShot.text);
	}

	[Fact]
	public void TwoBulletsOfAPowerShotLightningVolleyHittingTheEnemyBeforeItsDelayedKillPayAndCountOneKill()
	{
		StartRun();
		Game.itemPlayer.LoadSpell(Spells.s16);
		Player.AddTimeToBoost(Boosts.POWERSHOT, 1);
		var enemy = Front;
		int coins = Player.Coins;
		var first = Shoot();
		Assert.True(Engine.RunUntil(() => Engine.FindAll<ItemBullet>().Count(b => b.State == BulletState.ACTIVE) == 2, 10));
		var second = Engine.FindAll<ItemBullet>().First(b => b.State == BulletState.ACTIVE && b != first);
		// Both bullets hit before the enemy's delayed death.
		first.gameObject.SendMessage("OnTriggerEnter2D", Part(enemy, "body"));
		second.gameObject.SendMessage("OnTriggerEnter2D", Part(enemy, "body"));
		Assert.True(Engine.RunUntil(() => Game.gameState == GameState.GAME, 200));
		// The double hit still counts one kill, one point of score and a single body pay.
		Assert.Equal(1, PlayerPrefs.GetInt("TotalKills"));
		Assert.InRange(Player.Coins - coins, 3, 5);
		Assert.Equal(1, Player.CurrentScore);
	}

	[Fact]
	public void ATowersChestIsWonWhenItsEnemyFallsAndKillingEveryTowerLevelsUpWithTheLevelUpPanel()
	{
		StartRun();
		// The live task is cleared so that its chest does not add to the chest count.
		ManagerGame.Instance.CurrentLocation.ClearLiveTask();
		var towers = ManagerGame.Instance.CurrentLevel.ArrayTowers;
		// At level 1, the chests sit on towers 2 and 4.
		Assert.Equal(new[] { 2, 4 }, towers.Where(t => t.HasChest).Select(t => t.TowerIndex));
		// Three kills clear towers 0 to 2, so only the tower-2 chest is won and saved as taken.
		for (int i = 0; i < 3; i++) Kill("body");
		Assert.Equal(1, Player.GetWonChestsCount());
		Assert.Equal(1, PlayerPrefs.GetInt("ChestTaken_2"));
		Assert.Equal(1, Player.Level);

		Kill("body");
		// Towers 3 and 4 fall next, which wins the second, gold chest and levels up to 2.
		Kill("body");
		Assert.Equal(2, Player.GetWonChestsCount());
		Assert.Equal(Chests.GOLD, Player.GetLastChest().ChestID);
		Assert.Equal(2, Player.Level);
		Assert.True(Game.levelUpped);
		Assert.Equal("2", Game.Panel_LevelUp.Text_Level.text);
		Assert.True(Game.Panel_LevelUp.GO_Content.activeSelf);
		Assert.Contains("Show", Game.Panel_LevelUp.animatorPanelLevelUp.Triggers);
		Assert.Equal(2, ManagerGame.Instance.CurrentLevel.Level);
	}

	[Fact]
	public void AMissLetsTheEnemyShootBackAndItsHitEndsTheRunUnlessTheShieldBoostTakesIt()
	{
		StartRun();
		// One minute of shield for the first enemy hit.
		Player.AddTimeToBoost(Boosts.SHIELD, 1);
		var enemy = Front;
		MissAndGetHit();
		// The miss makes the enemy's animator fire its Shoot trigger.
		Assert.Contains("Shoot", Field<Animator>(enemy, "_animator").Triggers);
		Engine.RunFrames(2);
		Assert.Equal(GameState.GAME, Game.gameState);
		Assert.Equal(CharState.IDLE, Game.itemPlayer.charState);
		// The shield takes the hit: the player stays idle, the run goes on and the shield is
		// marked used.
		Assert.True(Game.Item_Shield.ShieldUsed);

		// With the shield spent, the next hit kills the player and ends the run.
		MissAndGetHit();
		Engine.RunFrames(2);
		Assert.Equal(CharState.DEAD, Game.itemPlayer.charState);
		Assert.True(Engine.RunUntil(() => Game.gameState == GameState.FINISH, 30));
		Assert.True(Game.sceneFinish.GO_Content.activeSelf);
	}

	[Fact]
	public void TheFinishScreenShowsTheScoreAndBestScoreReplayStartsANewRunAndHomeReturnsToTheMenu()
	{
		StartRun();
		Kill("body");
		Kill("body");
		Die();
		var finish = Game.sceneFinish;
		// Two kills give a score of 2, which is also saved as the best score.
		Assert.Equal("2", finish.Text_Score.text);
		Assert.Equal("Best:2", finish.Text_BestScore.text);
		Assert.Equal(2, PlayerPrefs.GetInt("BestScore"));

		finish.Trigger_ButtonClick_Replay();
		// Replay resets the score at once, before the new run starts.
		Assert.Equal(0, Player.CurrentScore);
		Assert.True(Engine.RunUntil(() => Game.gameState == GameState.GAME, 200));
		Kill("body");
		Die();
		Assert.Equal("1", finish.Text_Score.text);
		// The best score stays 2 because the new score of 1 is lower.
		Assert.Equal("Best:2", finish.Text_BestScore.text);

		finish.Trigger_ButtonClick_Home();
		// Home returns to the menu, whose PanelsManager reappears, and the game scene is gone.
		Assert.True(Engine.RunUntil(() => PanelsManager.Instance != null, 60));
		Assert.True(Game == null);
	}

	[Fact]
	public void ReviveContinuesTheRunPayingItsRisingPriceInCoinsThenByExchangingCrystalsThenThroughTheInAppRevive()
	{
		StartRun();
		var finish = Game.sceneFinish;
		Die();
		int coins = Player.Coins;
		finish.Trigger_ButtonClick_Revive();
		// The first revive costs 50 coins and goes straight back to GAME.
		Assert.Equal(coins - 50, Player.Coins);
		Assert.True(Engine.RunUntil(() => Game.gameState == GameState.GAME, 200));

		Die();
		// This leaves exactly 30 coins, with 20 crystals added.
		Player.SubCoins(Player.Coins - 30);
		Player.AddCrystals(20);
		finish.Trigger_ButtonClick_Revive();
		var exchange = CanvasPanels.Instance.Panel_BuyMissingCoins;
		Assert.True(exchange.gameObject.activeSelf);
		// The exchange buys the missing coins: 7 of the 20 crystals are spent and all 30 coins are
		// used.
		exchange.Trigger_ButtonClick_BuyMissingCoins();
		Assert.Equal(13, Player.Crystals);
		Assert.Equal(0, Player.Coins);
		Assert.True(Engine.RunUntil(() => Game.gameState == GameState.GAME, 200));

		Die();
		finish.Trigger_ButtonClick_Revive();
		var offer = Engine.FindAll<PanelNotEnoughCoins>().Single(p => p.gameObject.activeInHierarchy);
		// Pressing buy on the in-app offer does not revive by itself; the run stays on the finish
		// screen.
		offer.Trigger_ButtonClick_Buy();
		Assert.Equal(GameState.FINISH, Game.gameState);
		// The purchase is passed to ProcessPurchase directly, as the store would report it.
		ManagerPurchase.Instance.ProcessPurchase(new PurchaseEventArgs(new Product("com.game.revive1", ProductType.Consumable)));
		// Once processed, the player has 3000 coins and the revive count is 3, and the run
		// continues.
		Assert.Equal(3000, Player.Coins);
		Assert.Equal(3, Player.ReviveCount);
		Assert.True(Engine.RunUntil(() => Game.gameState == GameState.GAME, 200));
	}

	[Theory]
	[MemberData(nameof(Prefabs.LocationIDs), MemberType = typeof(Prefabs))]
	public void EachLocationsBackgroundLoadsAndFollowsTheCamera(string locationID)
	{
		StartRun(locationID: locationID);
		// Each location has a background class named after its ID.
		Assert.Equal(locationID + "Background", Game.background.GetType().Name);
		var decorations = Field<ItemBack>(Game.background, "Decorations").transform;
		float offset = decorations.position.x - Camera.main.transform.position.x;
		Kill("body");
		// After one kill, the camera sits at 2 × SceneWidth, and the decorations keep their offset
		// from it.
		Assert.Equal(2 * ManagerParams.SceneWidth, Camera.main.transform.position.x, 3);
		Assert.Equal(offset, decorations.position.x - Camera.main.transform.position.x, 3);
	}

	[Fact]
	public void WinCoinsAreDrawnFromTheCataloguesBodyAndHeadRangesWithTheUpperBoundLeftOut()
	{
		LoadMenu();
		// Over 300 draws, the distinct values must be exactly these sets: every value in the range
		// appears and none outside it.
		foreach (var (place, pays) in new[] { (HitPlace.BODY, new[] { 3, 4, 5 }), (HitPlace.HEAD, new[] { 7, 8, 9 }), (HitPlace.BONUS, new[] { 7, 8, 9 }) })
			Assert.Equal(pays, Enumerable.Range(0, 300).Select(_ => ManagerGame.Instance.GetWinCoins(place)).Distinct().OrderBy(c => c));
	}

	[Fact]
	public void TheHeadShotBonusStartsAtTheCataloguesStreakGrowsByItsMultiplierAndABodyHitEndsTheStreak()
	{
		StartRun();
		// The private start of the streak is set to 2, so the bonus begins with the second head
		// shot in a row.
		Scenes.Set(ManagerGame.Instance, "_winCoinsBonusStartAt", 2);
		// Head pays 7-9; the bonus pays it times 1.3 per head shot from the second on, rounded up.
		foreach (var (place, min, max) in new[] { ("head", 7, 9), ("head", 10, 12), ("head", 12, 16), ("body", 3, 5), ("head", 7, 9) })
		{
			// Trace: 7 to 9, then 7 × 1.3 = 9.1 → 10 to 9 × 1.3 = 11.7 → 12, then 7 × 1.69 = 11.83
			// → 12 to 9 × 1.69 = 15.21 → 16; the body hit resets, so the last head pays 7 to 9
			// again.
			int coins = Player.Coins;
			Kill(place);
			Assert.InRange(Player.Coins - coins, min, max);
		}
	}

	[Fact]
	public void BoostsCountDownOnlyWhileTheRunIsOnAndTheTimeLeftIsSavedAtGameOver()
	{
		// Boost times are saved in seconds under Boost_<name>_Time: 2 seconds of big wand and 30
		// of X2.
		PlayerPrefs.SetFloat("Boost_BIGWAND_Time", 2);
		PlayerPrefs.SetFloat("Boost_X2_Time", 30);
		StartRun();
		// While the big wand is active, the wand target has size 3; once its 2 seconds run out
		// within 60 frames, it is passive and back to 1.
		Assert.Equal(3, Game.itemPlayer.Wand_Target.size);
		Engine.RunFrames(60);
		Assert.Equal(BoostState.PASSIVE, Player.dataBoostBigWand.State);
		Assert.Equal(1, Game.itemPlayer.Wand_Target.size);

		Die();
		float left = Player.dataBoostX2.CurrentTime;
		// X2 has counted down during the run and stops somewhere from 20 to 28 seconds at game
		// over.
		Assert.InRange(left, 20, 28);
		Assert.Equal(left, PlayerPrefs.GetFloat("Boost_X2_Time"));
		Engine.RunFrames(60);
		// On the finish screen the time no longer counts down, and the saved value matches it.
		Assert.Equal(left, Player.dataBoostX2.CurrentTime);
	}
}
