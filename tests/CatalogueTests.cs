// Catalogue and player: the first and later starts, daily tasks, server catalogue updates, level up,
// and the chest, task and enemy rules they rest on. Names come from src/Resources/Data/Data.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests the game manager's catalogue and player state through the menu scene. Each test loads the
/// menu, changes the player or catalogue through ManagerGame and its Player, and checks the result
/// either at once or after a restart. A restart keeps PlayerPrefs, so anything seen after
/// RestartMenu was read back from storage, not carried in memory. Some tests write PlayerPrefs keys
/// directly before a restart to stage saved state, such as an old timestamp or a higher level.
/// Random draws are seeded with UnityEngine.Random.InitState so weighted and ranged picks repeat
/// from run to run.
/// </summary>
public class CatalogueTests : GameTest
{
	/// <summary>
	/// A property rather than a stored value, so it yields whichever instance the latest restart
	/// and menu load created.
	/// </summary>
	static ManagerGame Game => ManagerGame.Instance;

	/// <summary>
	/// Looked up anew on each call, so after a restart it returns the task of the rebuilt location,
	/// not a stale one.
	/// </summary>
	static DataTaskLive LiveTask(string locationID) => Game.GetLocationByID(locationID).DataLiveTask;

	/// <summary>
	/// Restart drops scenes and statics but keeps PlayerPrefs, so LoadMenu must follow to rebuild
	/// ManagerGame and read the saved player back.
	/// </summary>
	static void RestartMenu()
	{
		Restart();
		LoadMenu();
	}

	[Fact]
	public void AFirstStartCreatesASchoolOnePlayerWithItsCharacterOpensTheMainItemsAndSavesThePlayer()
	{
		// PlayerPrefs are empty at this point, so loading the menu counts as a first start.
		LoadMenu();
		var player = Game.Player;
		Assert.Equal((Schools.SCHOOL_1, Chars.apprentice, Spells.s04), (player.SchoolID, player.CharID, player.SpellID));
		Assert.Equal(Game.GetSchoolByID(Schools.SCHOOL_1).DefaultCharID, player.CharID);
		Assert.Equal((1, 150, 0), (player.Level, player.Coins, player.Crystals));
		// Exactly two characters start opened, in catalogue order.
		Assert.Equal(new[] { Chars.apprentice, Chars.witch }, Game.arrayCharsAll.Where(c => c.ProductState == ProductStates.Opened).Select(c => c.CharID));
		Assert.Equal(new[] { "School", "Station" }, Game.arrayLocations.Where(l => l.ProductState == ProductStates.Opened).Select(l => l.LocationID));
		Assert.Equal(new[] { Spells.s04 }, Game.arraySpells.Where(s => s.ProductState == ProductStates.Opened).Select(s => s.SpellID));
		Assert.Equal("School", Game.CurrentLocationID);
		// The first start writes its choices to PlayerPrefs right away, which is what lets a
		// restart restore them.
		Assert.Equal(("SCHOOL_1", "apprentice", "s04"), (PlayerPrefs.GetString("PlayerSchool"), PlayerPrefs.GetString("CurrentChar"), PlayerPrefs.GetString("CurrentSpell")));
		Assert.Equal((1, 150, "School"), (PlayerPrefs.GetInt("PlayerLevel"), PlayerPrefs.GetInt("PlayerCoins"), PlayerPrefs.GetString("CurrentLocation")));
	}

	[Fact]
	public void ASecondStartRestoresTheSavedCoinsCrystalsLevelCharacterSpellWonChestsAndBoostTime()
	{
		LoadMenu();
		var player = Game.Player;
		player.AddCoins(50);
		player.AddCrystals(7);
		Game.LevelUp();
		player.CharID = Chars.witch;
		player.SpellID = Spells.s01;
		player.AddChestForBuy(Chests.GOLD);
		// A level chest also stores the level it was won at and its percent.
		player.AddChestForLevel(Chests.SILVER, 2, 50f);
		player.AddTimeToBoost(Boosts.X2, 2);

		RestartMenu();
		player = Game.Player;
		Assert.Equal((200, 7, 2), (player.Coins, player.Crystals, player.Level));
		Assert.Equal((Schools.SCHOOL_1, Chars.witch, Spells.s01), (player.SchoolID, player.CharID, player.SpellID));
		// Won chests come back in the order they were won: the bought one first, then the level
		// one.
		Assert.Equal(2, player.GetWonChestsCount());
		Assert.Equal((ChestWonType.Buy, Chests.GOLD), (player.GetChestAt(0).WonType, player.GetChestAt(0).ChestID));
		var levelChest = player.GetChestAt(1);
		Assert.Equal((ChestWonType.Level, Chests.SILVER, 2, 50f), (levelChest.WonType, levelChest.ChestID, levelChest.Level, levelChest.ChestPercent));
		Assert.Equal((120f, BoostState.ACTIVE), (player.dataBoostX2.CurrentTime, player.dataBoostX2.State));
		// An untouched boost stays at zero time and passive.
		Assert.Equal((0f, BoostState.PASSIVE), (player.dataBoostShield.CurrentTime, player.dataBoostShield.State));
	}

	[Fact]
	public void AWonChestOpenedBeforeTheLastLeavesTheOthersInOrderForTheNextChestAndTheNextStart()
	{
		LoadMenu();
		var player = Game.Player;
		player.AddChestForBuy(Chests.SILVER);
		player.AddChestForBuy(Chests.GOLD);
		player.AddChestForLevel(Chests.PURPLE, 2, 50f);
		// Trace: [SILVER, GOLD, PURPLE]; removing index 0 leaves [GOLD, PURPLE] with no gap.
		player.RemoveWonChest(player.GetChestAt(0));
		// The new chest is appended, giving [GOLD, PURPLE, SILVER], the order the restart must
		// reproduce.
		player.AddChestForBuy(Chests.SILVER);

		RestartMenu();
		player = Game.Player;
		Assert.Equal(new[] { Chests.GOLD, Chests.PURPLE, Chests.SILVER }, Enumerable.Range(0, player.GetWonChestsCount()).Select(i => player.GetChestAt(i).ChestID));
		// The level chest that moved to index 1 keeps its type, level and percent.
		Assert.Equal((ChestWonType.Level, 2, 50f), (player.GetChestAt(1).WonType, player.GetChestAt(1).Level, player.GetChestAt(1).ChestPercent));
	}

	[Fact]
	public void DailyTasksGiveOpenedLocationsATaskForThePlayersLevelKeptThroughTheDayAndRerolledAfterFourOClock()
	{
		LoadMenu();
		var school = LiveTask("School");
		var station = LiveTask("Station");
		// At level 1, School asks for 3 goblins and Station for 3 ghosts, both for a silver chest,
		// and neither task is started yet.
		Assert.Equal((TaskState.IDLE, Chars.goblin, 3, Chests.SILVER), (school.State, school.EnemyID, school.EnemyTotalCount, school.ChestID));
		Assert.Equal((TaskState.IDLE, Chars.ghost, 3, Chests.SILVER), (station.State, station.EnemyID, station.EnemyTotalCount, station.ChestID));
		// Three goblin kills reach the total and finish the School task.
		for (int i = 0; i < 3; i++) school.AddKill(Chars.goblin);

		RestartMenu();
		// A restart on the same day keeps the finished state and the count of 3.
		Assert.Equal((TaskState.FINISHED, 3), (LiveTask("School").State, LiveTask("School").EnemyCount));

		// Last played yesterday before 04:00, now at level 5: the reroll picks the level-5 tasks.
		var lastTime = DateTime.Now.Date.AddDays(-1).AddHours(3) - new DateTime(1970, 1, 1);
		// The stamp is stored as whole seconds since the Unix epoch, under exactly this key.
		PlayerPrefs.SetInt("LastTimeStemp", (int)lastTime.TotalSeconds);
		// Writing the saved level directly stands for a player who reached level 5 before this
		// start.
		PlayerPrefs.SetInt("PlayerLevel", 5);
		RestartMenu();
		school = LiveTask("School");
		station = LiveTask("Station");
		// The reroll resets the kill count to 0; at level 5 School asks for 5 ghosts and gives a
		// gold chest.
		Assert.Equal((TaskState.IDLE, Chars.ghost, 0, 5, Chests.GOLD), (school.State, school.EnemyID, school.EnemyCount, school.EnemyTotalCount, school.ChestID));
		Assert.Equal((TaskState.IDLE, Chars.goblin, 6, Chests.GOLD), (station.State, station.EnemyID, station.EnemyTotalCount, station.ChestID));
	}

	[Fact]
	public void UpdateDataAppliesACatalogueWithAHigherVersionAndIgnoresALowerOne()
	{
		LoadMenu();
		// The bundled catalogue is the base, so the update differs from it only in the fields set
		// below.
		var data = JsonNode.Parse(((TextAsset)Resources.Load("Data/Data")).text);
		data["Version"] = 2;
		data["Spells"][1]["priceInCoins"] = 999;
		data["GameParams"]["ReviveCoins"] = 77;
		data["Locations"][0]["chars"] = new JsonArray(new JsonObject { ["enemyID"] = "voldemort", ["possibility"] = 1 });
		Game.UpdateData(data.ToJsonString());
		// The applied version is saved as a float under DataVersion.
		Assert.Equal((999, 77, 2f), (Game.GetSpellByID(Spells.s01).PriceInCoins, Game.ReviveCoins, PlayerPrefs.GetFloat("DataVersion")));
		Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(Chars.voldemort, Game.GetLocationByID("School").GetNextEnemy()));

		// 1.5 is below the stored 2, so this whole catalogue is ignored and the values stay 999,
		// 77 and 2.
		data["Version"] = 1.5;
		data["Spells"][1]["priceInCoins"] = 111;
		data["GameParams"]["ReviveCoins"] = 5;
		Game.UpdateData(data.ToJsonString());
		Assert.Equal((999, 77, 2f), (Game.GetSpellByID(Spells.s01).PriceInCoins, Game.ReviveCoins, PlayerPrefs.GetFloat("DataVersion")));
	}

	[Fact]
	public void LevelUpRaisesTheLevelMovesToTheNextLayoutAndMarksTheItemsOfTheNewLevelNew()
	{
		LoadMenu();
		// A taken tower chest is recorded as ChestTaken_<index> = 1.
		Game.CurrentLevel.TakeTowerChest(4);
		Assert.Equal(1, PlayerPrefs.GetInt("ChestTaken_4"));
		// Levelling up clears the per-level chest keys, loads the level-2 layout of 6 towers and
		// counts the items the new level makes reachable.
		Game.LevelUp();
		Assert.Equal((2, 2), (Game.Player.Level, PlayerPrefs.GetInt("PlayerLevel")));
		Assert.Equal((2, 6), (Game.CurrentLevel.Level, Game.CurrentLevel.TowerCount));
		Assert.False(PlayerPrefs.HasKey("ChestTaken_4"));
		// Level 2 marks 4 characters, 3 wands and 3 spells as new; warlock and willow are among
		// them, sorceress and s10 are not.
		Assert.Equal((4, 3, 3), (Game.NewChars, Game.NewWands, Game.NewSpells));
		Assert.True(Game.GetCharByID(Chars.warlock).IsNew);
		Assert.False(Game.GetCharByID(Chars.sorceress).IsNew);
		Assert.True(Game.GetWandByID(Wands.willow).IsNew);
		Assert.False(Game.GetSpellByID(Spells.s10).IsNew);

		// The new marks and the level survive the restart.
		RestartMenu();
		Assert.Equal(2, Game.CurrentLevel.Level);
		Assert.True(Game.GetCharByID(Chars.warlock).IsNew);
		// Showing the characters screen clears the count of new characters.
		Game.ShowChars();
		Game.ShowChars();
		Assert.Equal(0, Game.NewChars);
	}

	[Fact]
	public void ChestsGiveThreeConcreteRewardsInTheirRangesWithRandomItemsResolvedToClosedItemsEvenWhenNoneIsLeft()
	{
		LoadMenu();
		// A fixed seed makes the 40 draws per chest the same on every run.
		UnityEngine.Random.InitState(7);
		var randomTypes = new[] { RewardTypes.RandChar, RewardTypes.RandWand, RewardTypes.RandSpell };
		foreach (var chest in Game.arrayChests)
		{
			// The chest's private reward table gives each reward's min and max for the range
			// checks.
			var rewards = Field<List<DataReward>>(chest, "_arrayRewards");
			for (int i = 0; i < 40; i++)
			{
				// Each draw must give exactly three prices, with every random reward resolved into
				// a concrete item that the player does not own yet.
				var prices = chest.GetReward();
				Assert.Equal(3, prices.Length);
				foreach (var price in prices)
				{
					Assert.DoesNotContain(price.rewardType, randomTypes);
					string id = price.rewardValueID.ToString();
					if (price.rewardType == RewardTypes.ItemChar)
						Assert.True(Game.GetCharByID((Chars)Enum.Parse(typeof(Chars), id)) is var c && c.InShop && c.ProductState == ProductStates.Closed, id);
					else if (price.rewardType == RewardTypes.ItemWand)
						Assert.Equal(ProductStates.Closed, Game.GetWandByID((Wands)Enum.Parse(typeof(Wands), id)).ProductState);
					else if (price.rewardType == RewardTypes.ItemSpell)
						Assert.Equal(ProductStates.Closed, Game.GetSpellByID((Spells)Enum.Parse(typeof(Spells), id)).ProductState);
					else
					{
						// A non-item price must match exactly one table entry by type and value,
						// and its amount must lie between that entry's min and max, both ends
						// included.
						var reward = rewards.Single(r => r.rewardType == price.rewardType && r.rewardValueID == price.rewardValueID);
						Assert.InRange(price.value, reward.min, reward.max);
					}
				}
			}
		}

		// Every hero opened: the random hero drops out and the chest fills its cards from the rest.
		foreach (var character in Game.arrayCharsAll) character.Open();
		// With every character opened, the only item card left is sorceress and the rest become
		// random coins.
		var heroCards = Game.GetChestByID(Chests.characters1).GetReward();
		Assert.Equal(3, heroCards.Length);
		Assert.All(heroCards, p => Assert.Contains(p.rewardType, new[] { RewardTypes.ItemChar, RewardTypes.RandCoins }));
		Assert.All(heroCards.Where(p => p.rewardType == RewardTypes.ItemChar), p => Assert.Equal(RewardValues.sorceress, p.rewardValueID));
	}

	[Fact]
	public void ALiveTaskCountsOnlyKillsOfItsEnemyAndFinishesAtItsTotal()
	{
		LoadMenu();
		var task = LiveTask("School");
		// A kill of another enemy returns false and changes neither the state nor the count.
		Assert.False(task.AddKill(Chars.ghost));
		Assert.Equal((TaskState.IDLE, 0), (task.State, task.EnemyCount));
		// The first matching kill moves the task from IDLE to ACTIVE.
		Assert.True(task.AddKill(Chars.goblin));
		Assert.Equal((TaskState.ACTIVE, 1), (task.State, task.EnemyCount));
		Assert.True(task.AddKill(Chars.goblin));
		Assert.True(task.AddKill(Chars.goblin));
		Assert.Equal((TaskState.FINISHED, 3), (task.State, task.EnemyCount));
		// Once finished, further kills are refused and the count stays at the total of 3.
		Assert.False(task.AddKill(Chars.goblin));
		Assert.Equal(3, task.EnemyCount);
	}

	[Fact]
	public void ALocationsWeightedEnemyPickReturnsOnlyItsOwnEnemiesInProportionToTheirWeights()
	{
		LoadMenu();
		// A fixed seed keeps the 600 picks the same between runs, so the ranges below stay
		// reliable.
		UnityEngine.Random.InitState(3);
		var school = Game.GetLocationByID("School");
		var counts = Enumerable.Range(0, 600).Select(i => school.GetNextEnemy()).GroupBy(c => c).ToDictionary(g => g.Key, g => g.Count());
		Assert.Equal(new[] { Chars.voldemort, Chars.ghost, Chars.goblin }.OrderBy(c => c), counts.Keys.OrderBy(c => c));
		// The ranges centre on 300 and 100 of 600 picks, one half and one sixth, and ghost takes
		// the rest.
		Assert.InRange(counts[Chars.goblin], 250, 350);
		Assert.InRange(counts[Chars.voldemort], 60, 140);
	}
}
