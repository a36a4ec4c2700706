/*
 * Builds the game's whole catalogue once at startup from the bundled JSON resource, then serves it
 * to the rest of the game as a singleton through lookup, random-pick and price-check methods.
 * InitContent parses the data, creates or restores the player, applies the opened items and game
 * parameters, and finally rolls the daily tasks through CheckContentRefresh and SetTasks.
 * UpdateData later overwrites the same objects in place from a newer JSON string, gated by the
 * stored "DataVersion". Purchases flow from MakeBuy through GetDataInAppAction into
 * MakeInAppAction, which grants each reward entry to the player.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;
using GameAnalyticsSDK;

public class ManagerGame : MonoBehaviour
{
	public static System.Action CallBackUpdateChestCount;

	public static int gameStage = 0;

	/// <summary>
	/// Filled in InitContent with the characters whose "inShop" flag is set, and filled again by
	/// UpdateData after it changes the flags.
	/// </summary>
	public List<DataChar> arrayCharsShop;
	public List<DataChar> arrayCharsAll;
	public List<DataWand> arrayWands;
	public List<DataSpell> arraySpells;
	public List<DataLocation> arrayLocations;
	public List<DataChest> arrayChests;
	public List<DataLevel> _arrayLevels;

    public List<DataEnemy> _arrayEnemies;
	private List<DataInAppAction> _arrayDataInAppAction;
	private List<DataShopCoins> _arrayDataShopCoins;

	private List<DataChestsForAds> _arrayDataChestsForAds;
	/// <summary>
	/// Filled from integer JSON values converted to float, in data order; rebuilt from scratch by
	/// both InitContent and UpdateData.
	/// </summary>
	public List<float> arrayAdTimes;

	/// <summary>
	/// Mirrors the "HasAtLeastOneInApp" PlayerPrefs key: read at load and set to true by MakeBuy.
	/// </summary>
	private bool _hasAtLeastOneInApp;

	/// <summary>
	/// These inspector defaults are overwritten by the "GameParams" section during InitContent and
	/// again by every accepted UpdateData.
	/// </summary>
	[SerializeField] private int _winCoinsMinHeadShot = 7;
	[SerializeField] private int _winCoinsMaxHeadShot = 10;
	[SerializeField] private int _winCoinsMinBodyShot = 3;
	[SerializeField] private int _winCoinsMaxBodyShot = 6;
	[SerializeField] private int _winCoinsBonusStartAt = 3;
	[SerializeField] private float _winCoinsBonusMult = 1.3f;

	/// <summary>
	/// Base revive price; ReviveCoins multiplies it by one more than the player's revive count.
	/// </summary>
	[SerializeField] private int _reviveCoins = 50;

	[SerializeField] private DataPlayer _dataPlayer;

	[SerializeField] private string _locationID;

	private List<DataSchool> _arraySchools;

	[SerializeField] private DataCurrentLevel _dataCurrentLevel;

	/// <summary>
	/// Exchange rate used by TryToBuyByCoins and WantExchange; taken from "OneCrystalInCoins" in
	/// the data.
	/// </summary>
	[SerializeField] private int _oneCrystalInCoins;

	[SerializeField] private int _charLevelDiff = 2;
	[SerializeField] private int _wandLevelDiff = 2;
	[SerializeField] private int _spellLevelDiff = 2;

	[SerializeField] private Chars _rateRewardCharId;

	public Chars RateRewardCharId {
		get {
			return this._rateRewardCharId;
		}
	}

	public int CharLevelDiff {
		get {
			return this._charLevelDiff;
		}
	}

	public int WandLevelDiff {
		get {
			return this._wandLevelDiff;
		}
	}

	public int SpellLevelDiff {
		get {
			return this._spellLevelDiff;
		}
	}

	/// <summary>
	/// Set by the first ManagerGame to run Awake; later instances never replace it and never load
	/// content.
	/// </summary>
	private static ManagerGame _instance;

	public static ManagerGame Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Only the first instance loads content, so every other component must read the catalogue
	/// through Instance after this Awake has run. The background flag is set on every instance
	/// either way.
	/// </summary>
	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			InitContent();
		}

		Application.runInBackground = false;
	}

	/// <summary>
	/// Persists a flag on quit that other code can read on the next launch; nothing in this class
	/// reads it.
	/// </summary>
	void OnApplicationQuit()
	{
		PlayerPrefs.SetInt("IsMenuLoadedForFirstTime", 1);
	}

	/// <summary>
	/// The order of the regions matters: chars and schools must exist before the player is created,
	/// the player must exist before boosts and tasks are added, and locations must exist before the
	/// current location and the daily tasks are set. Enum.Parse throws on any ID missing from its
	/// enum, so one unknown name in the data aborts the rest of loading.
	/// </summary>
	public void InitContent()
	{
		PanelRewards.LoadRewards();

		// Loads the text asset at Resources/Data/Data; the whole method depends on this asset
		// being present and parseable.
		TextAsset jsonTextAsset = (TextAsset)Resources.Load("Data/Data");
		string jsonString = jsonTextAsset.text;
		JSONNode parsedData = SimpleJSON.JSON.Parse(jsonString);

		char[] charSeparators = new char[] { '_' };
		
		#region chests
		
		arrayChests = new List<DataChest>();
        
		// The rate-reward character is stored as an enum name and parsed here, before any other
		// section.
		this._rateRewardCharId = (Chars)Enum.Parse(typeof(Chars), (string)parsedData["RateRewardCharId"]);

		Chests chestID;
		ChestType chestType;
		JSONArray jsonArray;
		DataChest chest;
		DataReward reward;

		// Each chest gets its rewards in data order; every reward carries a min/max amount and a
		// possibility weight.
		foreach (JSONNode x in parsedData["Chests"].AsArray)
		{
			chestID = (Chests)Enum.Parse(typeof(Chests), (string)x["chestID"]);
			chestType = (ChestType)Enum.Parse(typeof(ChestType), (string)x["chestType"]);

			chest = DataChest.Create(chestID, chestType, (string)x["name"], x["level"].AsInt, x["priceInCoins"].AsInt, x["priceInCristals"].AsInt);

			jsonArray = x["rewards"].AsArray;

			foreach (JSONNode y in jsonArray)
			{
				reward = DataReward.Create(
					(RewardTypes)Enum.Parse(typeof(RewardTypes), (string)y["rewardType"]),
					(RewardValues)Enum.Parse(typeof(RewardValues), (string)y["valueID"]), y["min"].AsInt, y["max"].AsInt, y["possibility"].AsInt);

				chest.AddReward(reward);
			}

			arrayChests.Add(chest);
		}

		#endregion chests
		
		Debug.Log("InitContent - 1");
		
		#region locations

		arrayLocations = new List<DataLocation>();

		DataLocation location;
		Chars charID;
		DataTask task;

		// A location's tasks and its weighted enemy list are attached before the location is
		// added, so later lookups see complete objects.
		foreach (JSONNode x in parsedData["Locations"].AsArray)
		{
			WandState wandState = (WandState)Enum.Parse(typeof(WandState), (string)x["wandState"]);
			location = DataLocation.Create((string)x["locationID"], wandState, (string)x["name"],
				x["level"].AsInt, x["priceInCoins"].AsInt, x["priceInCristals"].AsInt);

			foreach (JSONNode y in x["tasks"].AsArray)
			{
				chestID = (Chests)Enum.Parse(typeof(Chests), (string)y["chestID"]);
				charID = (Chars)Enum.Parse(typeof(Chars), (string)y["enemyID"]);

				// Each task keeps its owning location's ID, a level window and the enemy count and
				// chest reward.
				task = DataTask.Create(location.LocationID, y["levelMin"].AsInt, y["levelMax"].AsInt, y["enemyTotalCount"].AsInt, charID, chestID);
				location.AddTask(task);
			}

			foreach (JSONNode y in x["chars"].AsArray)
			{
				charID = (Chars)Enum.Parse(typeof(Chars), (string)y["enemyID"]);

				location.AddChar(charID, y["possibility"].AsInt);
			}

			arrayLocations.Add(location);
		}

		#endregion locations
		
		Debug.Log("InitContent - 2");
		
		#region spells

		arraySpells = new List<DataSpell>();

		Spells spellID;

		foreach (JSONNode x in parsedData["Spells"].AsArray)
		{
			spellID = (Spells)Enum.Parse(typeof(Spells), (string)x["spellID"]);
			arraySpells.Add(DataSpell.Create(spellID, (string)x["name"], x["level"].AsInt, x["priceInCoins"].AsInt, x["priceInCristals"].AsInt));
		}

		#endregion spells

		#region Wands

		arrayWands = new List<DataWand>();

		Wands wandID;

		foreach (JSONNode x in parsedData["Wands"].AsArray)
		{
			wandID = (Wands)Enum.Parse(typeof(Wands), (string)x["wandID"]);
			arrayWands.Add(DataWand.Create(wandID, (string)x["name"], x["level"].AsInt, x["priceInCoins"].AsInt, x["priceInCristals"].AsInt));
		}

		_arrayDataShopCoins = new List<DataShopCoins>();

		ShopCoins shopCoinsID;

		foreach (JSONNode x in parsedData["ShopCoins"].AsArray)
		{
			shopCoinsID = (ShopCoins)Enum.Parse(typeof(ShopCoins), (string)x["shopCoinsID"]);
			_arrayDataShopCoins.Add(DataShopCoins.Create(shopCoinsID, x["coins"].AsInt, x["crystals"].AsInt));
		}

		#endregion wands
		
		Debug.Log("InitContent - 3");
		
		#region chars

		arrayCharsAll = new List<DataChar>();
		arrayCharsShop = new List<DataChar>();

		DataChar character;
		Schools schoolID;

		// Every character goes into arrayCharsAll, which GetCharByID searches; only those flagged
		// inShop also go into the shop list used for random picks, the new-item counts and
		// LevelUp.
		foreach (JSONNode x in parsedData["Chars"].AsArray)
		{
			charID = (Chars)Enum.Parse(typeof(Chars), (string)x["charID"]);
			wandID = (Wands)Enum.Parse(typeof(Wands), (string)x["defaultWandID"]);
			spellID = (Spells)Enum.Parse(typeof(Spells), (string)x["defaultSpellID"]);
			schoolID = (Schools)Enum.Parse(typeof(Schools), (string)x["schoolID"]);

			character = DataChar.Create(charID, wandID, spellID, schoolID, (string)x["name"],x["level"].AsInt, x["priceInCoins"].AsInt,
				x["priceInCristals"].AsInt, x["inShop"].AsBool);

			if (character.InShop)
			{
				arrayCharsShop.Add(character);
			}

			arrayCharsAll.Add(character);
		}

		#endregion chars

		Debug.Log("InitContent - 4");
		
		#region levels

		_arrayLevels = new List<DataLevel>();

		DataLevel level;
		JSONArray chests;

		// The raw "chests" JSON array is handed to DataLevel as is; this class never reads its
		// contents.
		foreach (JSONNode x in parsedData["Levels"].AsArray)
		{
			chests = x["chests"].AsArray;

			level = DataLevel.Create(x["level"].AsInt, x["towerCount"].AsInt, chests);

			_arrayLevels.Add(level);
		}

		#endregion levels

		#region schools

		_arraySchools = new List<DataSchool>();

		foreach (JSONNode x in parsedData["Schools"].AsArray)
		{
			this._arraySchools.Add(DataSchool.Create(
					(Schools)Enum.Parse(typeof(Schools), (string)x["schoolID"]),
					(Chars)Enum.Parse(typeof(Chars), (string)x["defaultCharID"]),
					(string)x["text"]
				));
		}

		#endregion schools

		Debug.Log("InitContent - 5");
		
		#region enemies

		_arrayEnemies = new List<DataEnemy>();

		foreach (JSONNode x in parsedData["Enemies"].AsArray)
		{
			charID = (Chars)Enum.Parse(typeof(Chars), (string)x["charID"]);
			wandID = (Wands)Enum.Parse(typeof(Wands), (string)x["wandID"]);
			spellID = (Spells)Enum.Parse(typeof(Spells), (string)x["spellID"]);

			_arrayEnemies.Add(DataEnemy.Create(charID, wandID, spellID));
		}

		#endregion enemies

		#region ads

		_arrayDataChestsForAds = new List<DataChestsForAds>();

		foreach (JSONNode x in parsedData["ChestsForAds"].AsArray)
		{
			chestID = (Chests)Enum.Parse(typeof(Chests), (string)x["chestID"]);
			_arrayDataChestsForAds.Add(DataChestsForAds.Create(chestID, x["possibility"].AsInt));
		}
        
        // Ad times are read as integers, so any fractional part in the data is not kept.
        arrayAdTimes = new List<float>();
        foreach (JSONNode j in parsedData["AdTimes"].AsArray)
        {
            arrayAdTimes.Add((float)j.AsInt);
        }

		#endregion ads

		this._oneCrystalInCoins = parsedData["OneCrystalInCoins"].AsInt;

		Debug.Log("InitContent - 6");
		
		// A stored "PlayerSchool" means a saved player exists and is restored by
		// DataPlayer.InitContent; otherwise a fresh player is created with SCHOOL_1, which needs
		// schools, chars and spells loaded above.
		if (PlayerPrefs.GetString("PlayerSchool") != string.Empty)
		{
			_dataPlayer = new DataPlayer();
			_dataPlayer.InitContent();
		}
		else
		{
			this._dataPlayer = DataPlayer.Create();
			CreatePlayer(Schools.SCHOOL_1);
		}
		
		Debug.Log("---------- Player Init");

		// Boosts are added after the player object exists, whichever branch created it.
		foreach (JSONNode x in parsedData["Boosts"].AsArray)
		{
			this._dataPlayer.AddBoost(
					(Boosts)Enum.Parse(typeof(Boosts), (string)x["boostID"]),
					(string)x["name"],
					x["priceInCoins"].AsInt
				);
		}
		
		Debug.Log("InitContent - 7");

		JSONNode mainData = parsedData["Main"];

		JSONArray arrayOpened = mainData["OpenedChars"].AsArray;
		string str;

		foreach (JSONNode x in arrayOpened)
		{
			// ToString on a string node gives the JSON text with its quotes, so splitting on the
			// quote character and taking element 1 yields the bare name: "abc" in quotes splits
			// into "", "abc", "" and gives abc.
			str = x.ToString();
			str = str.Split('\"')[1];
			charID = (Chars)Enum.Parse(typeof(Chars), str);
			character = GetCharByID(charID);
			// Opened items from the bundled "Main" section are reapplied on every launch, so they
			// stay open whatever the saved state says.
			character.Open();
		}

		arrayOpened = mainData["OpenedLocations"].AsArray;

		foreach (JSONNode x in arrayOpened)
		{
			str = x.ToString();
			location = GetLocationByID(str.Split('\"')[1]);
			location.Open();
		}

		DataSpell spell;

		arrayOpened = mainData["OpenedSpells"].AsArray;

		foreach (JSONNode x in arrayOpened)
		{
			str = x.ToString();
			spell = GetSpellByID((Spells)Enum.Parse(typeof(Spells), str.Split('\"')[1]));
			spell.Open();
		}

		Debug.Log("InitContent - 8");
		
		JSONNode gameParams = parsedData["GameParams"];

		this._winCoinsMinHeadShot = gameParams["MinHeadShot"].AsInt;
		this._winCoinsMaxHeadShot = gameParams["MaxHeadShot"].AsInt;
		this._winCoinsMinBodyShot = gameParams["MinBodyShot"].AsInt;
		this._winCoinsMaxBodyShot = gameParams["MaxBodyShot"].AsInt;
		this._winCoinsBonusStartAt = gameParams["WinCoinsBonusStartAt"].AsInt;
		this._winCoinsBonusMult = gameParams["WinCoinsBonusMult"].AsFloat;
		this._reviveCoins = gameParams["ReviveCoins"].AsInt;
		
		Debug.Log("InitContent - 9");
		
		// The stored data version is only ever raised here, so a later UpdateData whose version is
		// not above the bundled one is ignored.
		float version = parsedData["Version"].AsFloat;

		if (PlayerPrefs.GetFloat("DataVersion") < version)
		{
            PlayerPrefs.SetFloat("DataVersion", version);
		}

		Debug.Log("InitContent - 10");
		
		// With no saved location the first location in the data becomes current and is saved, so
		// the data must list at least one location.
		if (PlayerPrefs.GetString("CurrentLocation") == string.Empty)
		{
			_locationID = arrayLocations[0].LocationID;
			PlayerPrefs.SetString("CurrentLocation", _locationID);
		}
		else
		{
			_locationID = PlayerPrefs.GetString("CurrentLocation");
		}

		Debug.Log("InitContent - 11");
		
		_hasAtLeastOneInApp = PlayerPrefs.GetInt("HasAtLeastOneInApp") == 1 ? true : false;

		// The current-level data must be created before CheckContentRefresh, which may call
		// ClearAll on it.
		_dataCurrentLevel = DataCurrentLevel.Create();
		CheckContentRefresh();

		// The in-app offers are fixed in code rather than taken from the data file; each entry
		// lists the rewards that MakeInAppAction grants for that product, and the third argument
		// is the amount.
		this._arrayDataInAppAction = new List<DataInAppAction>();

		DataInAppAction dataInAppAction;

		dataInAppAction = DataInAppAction.Create(InAppProduct.ITEM_GEMS1, false);
		dataInAppAction.AddDataPrice(RewardTypes.RandCrystals, RewardValues.NONE, 80);
		this._arrayDataInAppAction.Add(dataInAppAction);

		dataInAppAction = DataInAppAction.Create(InAppProduct.ITEM_GEMS2, false);
		dataInAppAction.AddDataPrice(RewardTypes.RandCrystals, RewardValues.NONE, 500);
		this._arrayDataInAppAction.Add(dataInAppAction);

		dataInAppAction = DataInAppAction.Create(InAppProduct.ITEM_GEMS3, false);
		dataInAppAction.AddDataPrice(RewardTypes.RandCrystals, RewardValues.NONE, 1200);
		this._arrayDataInAppAction.Add(dataInAppAction);

		dataInAppAction = DataInAppAction.Create(InAppProduct.ITEM_GEMS4, false);
		dataInAppAction.AddDataPrice(RewardTypes.RandCrystals, RewardValues.NONE, 2500);
		this._arrayDataInAppAction.Add(dataInAppAction);

		dataInAppAction = DataInAppAction.Create(InAppProduct.ITEM_GEMS5, false);
		dataInAppAction.AddDataPrice(RewardTypes.RandCrystals, RewardValues.NONE, 6500);
		this._arrayDataInAppAction.Add(dataInAppAction);

		dataInAppAction = DataInAppAction.Create(InAppProduct.ITEM_GEMS6, false);
		dataInAppAction.AddDataPrice(RewardTypes.RandCrystals, RewardValues.NONE, 14000);
		this._arrayDataInAppAction.Add(dataInAppAction);

		// This pack grants three rewards in one purchase, and MakeInAppAction applies them in the
		// order they are added here.
		dataInAppAction = DataInAppAction.Create(InAppProduct.PACK_REMOVEADS, false);
		dataInAppAction.AddDataPrice(RewardTypes.REMOVE_ADS, RewardValues.NONE, 0);
		dataInAppAction.AddDataPrice(RewardTypes.RandCrystals, RewardValues.NONE, 100);
		dataInAppAction.AddDataPrice(RewardTypes.RandCoins, RewardValues.NONE, 2000);
		this._arrayDataInAppAction.Add(dataInAppAction);

		dataInAppAction = DataInAppAction.Create(InAppProduct.Permanent_2X, false);
		dataInAppAction.AddDataPrice(RewardTypes.PERMANENT, RewardValues.Permanent_X2, 0);
		this._arrayDataInAppAction.Add(dataInAppAction);

		dataInAppAction = DataInAppAction.Create(InAppProduct.Permanent_BIGWAND, false);
		dataInAppAction.AddDataPrice(RewardTypes.PERMANENT, RewardValues.Permanent_BIGWAND, 0);
		this._arrayDataInAppAction.Add(dataInAppAction);

		dataInAppAction = DataInAppAction.Create(InAppProduct.Permanent_POWERSHOOT, false);
		dataInAppAction.AddDataPrice(RewardTypes.PERMANENT, RewardValues.Permanent_POWERSHOT, 0);
		this._arrayDataInAppAction.Add(dataInAppAction);

		dataInAppAction = DataInAppAction.Create(InAppProduct.Permanent_SHIELD, false);
		dataInAppAction.AddDataPrice(RewardTypes.PERMANENT, RewardValues.Permanent_SHIELD, 0);
		this._arrayDataInAppAction.Add(dataInAppAction);

		dataInAppAction = DataInAppAction.Create(InAppProduct.REVIVE_PURCHASE1, false);
		dataInAppAction.AddDataPrice(RewardTypes.REMOVE_ADS, RewardValues.NONE, 0);
		dataInAppAction.AddDataPrice(RewardTypes.RandCoins, RewardValues.NONE, 3000);
		this._arrayDataInAppAction.Add(dataInAppAction);

		dataInAppAction = DataInAppAction.Create(InAppProduct.REVIVE_PURCHASE2, false);
		dataInAppAction.AddDataPrice(RewardTypes.RandCoins, RewardValues.NONE, 3000);
		this._arrayDataInAppAction.Add(dataInAppAction);

		dataInAppAction = DataInAppAction.Create(InAppProduct.REVIVE_PURCHASECOINS, false);
		dataInAppAction.AddDataPrice(RewardTypes.RandCoins, RewardValues.NONE, 800);
		this._arrayDataInAppAction.Add(dataInAppAction);
	}

	/// <summary>
	/// Gives the player the school's default character and the first spell in data order whose
	/// state is Opened at call time, falling back to s04 when none is opened. GetSchoolByID returns
	/// null for an unknown school, so the school must exist in the data.
	/// </summary>
	public DataChar CreatePlayer(Schools schoolID)
	{
		DataSchool school = this.GetSchoolByID(schoolID);
		DataChar character = this.GetCharByID(school.DefaultCharID);

		Spells defaultSpell = Spells.s04;
		for (int i = 0; i < arraySpells.Count; i++)
		{
			if (arraySpells[i].ProductState == ProductStates.Opened)
			{
				defaultSpell = arraySpells[i].SpellID;
				break;
			}
		}

		this._dataPlayer.SetFirstData(schoolID, character.CharID, defaultSpell);

		return character;
	}

	/// <summary>
	/// Picks uniformly among shop characters still Closed whose level lies in the inclusive range
	/// levelMin..levelMax; returns null when nothing qualifies, and callers must handle that.
	/// </summary>
	public DataChar GetRandomCharInRange(int levelMin, int levelMax)
	{
		List<DataChar> arrayFiltered = new List<DataChar>();

		DataChar character;

		for (int i = 0; i < arrayCharsShop.Count; i++)
		{
			character = arrayCharsShop[i];

			if (character.InShop == true && levelMin <= character.Level && character.Level <= levelMax && character.ProductState == ProductStates.Closed)
			{
				arrayFiltered.Add(character);
			}
		}

		if (0 < arrayFiltered.Count)
		{
			return arrayFiltered[UnityEngine.Random.Range(0, arrayFiltered.Count)];
		}

		return null;
	}

	/// <summary>
	/// Same rule as GetRandomCharInRange over all wands: inclusive level range, Closed only, null
	/// when none match.
	/// </summary>
	public DataWand GetRandomWandInRange(int levelMin, int levelMax)
	{
		List<DataWand> arrayFiltered = new List<DataWand>();

		DataWand wand;

		for (int i = 0; i < arrayWands.Count; i++)
		{
			wand = arrayWands[i];

			if (levelMin <= wand.Level && wand.Level <= levelMax && wand.ProductState == ProductStates.Closed)
			{
				arrayFiltered.Add(wand);
			}
		}

		if (0 < arrayFiltered.Count)
		{
			return arrayFiltered[UnityEngine.Random.Range(0, arrayFiltered.Count)];
		}

		return null;
	}

	/// <summary>
	/// Same rule over all spells: inclusive level range, Closed only, null when none match.
	/// </summary>
	public DataSpell GetRandomSpellInRange(int levelMin, int levelMax)
	{
		List<DataSpell> arrayFiltered = new List<DataSpell>();

		DataSpell spell;

		for (int i = 0; i < arraySpells.Count; i++)
		{
			spell = arraySpells[i];

			if (levelMin <= spell.Level && spell.Level <= levelMax && spell.ProductState == ProductStates.Closed)
			{
				arrayFiltered.Add(spell);
			}
		}

		if (0 < arrayFiltered.Count)
		{
			return arrayFiltered[UnityEngine.Random.Range(0, arrayFiltered.Count)];
		}

		return null;
	}

	/// <summary>
	/// Returns CAN_BUY when coins alone cover the price. Otherwise the player's crystals are valued
	/// in coins to see whether an exchange could cover the gap: with a rate of 10, a price of 150
	/// and 100 coins, 6 crystals (worth 60) cover the missing 50 and give CAN_EXCHANGE, while 4
	/// crystals (worth 40) give NO_MONEY.
	/// </summary>
	public BuyState TryToBuyByCoins(int coins)
	{
		if (coins <= Player.Coins)
		{
			return BuyState.CAN_BUY;
		}
		else
		{
			int needCoins = coins - Player.Coins;
			// Despite its name, this holds the coin value of all the player's crystals, not a
			// crystal count.
			int needCristals = this._oneCrystalInCoins * Player.Crystals;

			if (needCoins <= needCristals)
			{
				return BuyState.CAN_EXCHANGE;
			}
			else
			{
				return BuyState.NO_MONEY;
			}
		}
	}

	/// <summary>
	/// Crystals cannot be topped up by exchange, so this only tells CAN_BUY from NO_MONEY.
	/// </summary>
	public BuyState TryToBuyByCrystals(int crystals)
	{
		if (crystals <= Player.Crystals)
		{
			return BuyState.CAN_BUY;
		}
		else
		{
			return BuyState.NO_MONEY;
		}
	}

	/*
		return = { crystals, coins }
	*/
	public int[] WantExchange(int coins)
	{
		// Rounds the missing coins up to whole crystals: with a rate of 10, a price of 125 and 100
		// coins, 25 are missing, 25 / 10 = 2 with remainder 5, so 3 crystals are needed, worth 30
		// coins. The caller should reach this only after TryToBuyByCoins returned CAN_EXCHANGE.
		coins -= Player.Coins;
		int needCristals = coins / this._oneCrystalInCoins;
		int mod = coins % this._oneCrystalInCoins;
		if (0 < mod)
		{
			needCristals++;
		}

		int needCoins = this._oneCrystalInCoins * needCristals;

		return new int[] { needCristals, needCoins };
	}

	/// <summary>
	/// The player's level is raised first because both the current-level data and the three loops
	/// below read the new value.
	/// </summary>
	public void LevelUp()
	{
		Player.AddLevel(1);
		this._dataCurrentLevel.SetNewLevel(this.Player.Level);

		// Every shop character, wand and spell at or below the new level has MakeNew called,
		// including items already unlocked earlier.
		for (int i = 0; i < arrayCharsShop.Count; i++)
		{
			if (arrayCharsShop[i].Level <= this.Player.Level)
			{
				arrayCharsShop[i].MakeNew();
			}
		}

		for (int i = 0; i < arrayWands.Count; i++)
		{
			if (arrayWands[i].Level <= this.Player.Level)
			{
				arrayWands[i].MakeNew();
			}
		}

		for (int i = 0; i < arraySpells.Count; i++)
		{
			if (arraySpells[i].Level <= this.Player.Level)
			{
				arraySpells[i].MakeNew();
			}
		}
	}

	public DataCurrentLevel CurrentLevel
	{
		get { return this._dataCurrentLevel; }
	}

	/// <summary>
	/// Calls IncreaseShow on every shop character; NewChars then counts the ones still reporting
	/// IsNew. The wand and spell pairs below work the same way.
	/// </summary>
	public void ShowChars()
	{
		for (int i = 0; i < arrayCharsShop.Count; i++)
		{
			arrayCharsShop[i].IncreaseShow();
		}
	}

	public int NewChars
	{
		get
		{
			int count = 0;
			for (int i = 0; i < arrayCharsShop.Count; i++)
			{
				if (arrayCharsShop[i].IsNew)
				{
					count++;
				}
			}
			return count;
		}
	}

	public void ShowWands()
	{
		for (int i = 0; i < arrayWands.Count; i++)
		{
			arrayWands[i].IncreaseShow();
		}
	}

	public int NewWands
	{
		get
		{
			int count = 0;
			for (int i = 0; i < arrayWands.Count; i++)
			{
				if (arrayWands[i].IsNew)
				{
					count++;
				}
			}
			return count;
		}
	}

	public void ShowSpells()
	{
		for (int i = 0; i < arraySpells.Count; i++)
		{
			arraySpells[i].IncreaseShow();
		}
	}

	public int NewSpells
	{
		get
		{
			int count = 0;
			for (int i = 0; i < arraySpells.Count; i++)
			{
				if (arraySpells[i].IsNew)
				{
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// Persists the choice at once so the next launch restores it through InitContent.
	/// </summary>
	public void SetCurrentLocation(string locationID)
	{
		this._locationID = locationID;
		PlayerPrefs.SetString("CurrentLocation", this._locationID);
	}

	public string CurrentLocationID
	{
		get { return _locationID; }
	}

	/// <summary>
	/// Seconds are measured from 1970 on the local clock and saved to "LastTimeStemp" on every
	/// call. A stored value of 0, as on first launch, rolls tasks at once; otherwise tasks reroll
	/// and the current-level data is cleared only when the last 04:00 before now falls after the
	/// last stamp.
	/// </summary>
	private void CheckContentRefresh()
	{
		DateTime now = DateTime.Now;
		TimeSpan span = now.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
        
		int lastTimeStemp = PlayerPrefs.GetInt("LastTimeStemp");
        
		if (lastTimeStemp == 0)
		{
			this.SetTasks();
		}
		else
		{
			// Example: last stamp at 23:00 yesterday and now 10:00 today puts 04:00 between them,
			// so tasks reroll; at 03:00 today, 04:00 has not arrived yet, so nothing changes.
			DateTime refreshTime = new DateTime(now.Year, now.Month, now.Day, 4, 0, 0, DateTimeKind.Local);
			if (now < refreshTime)
			{
				refreshTime = refreshTime.AddDays(-1);
			}
			TimeSpan refreshSpan = refreshTime.Subtract(new DateTime(1970, 1, 1, 0, 0, 0));
            
			if (lastTimeStemp == 0 || (lastTimeStemp < refreshSpan.TotalSeconds && refreshSpan.TotalSeconds < span.TotalSeconds))
			{
				this.SetTasks();
				this._dataCurrentLevel.ClearAll();
			}
		}

		// Storing the stamp after the check means the next launch compares against this run and
		// not the one before it.
		PlayerPrefs.SetInt("LastTimeStemp", (int)span.TotalSeconds);
	}

	/// <summary>
	/// Clears every location's live task, then runs the same selection as SetTasks. The active
	/// count stays 0 here, so the target is always 3 new tasks.
	/// </summary>
	public void NewTasksForTest()
	{
		int activeTasksCount = 0;
		DataLocation location;

		for (int i = 0; i < this.arrayLocations.Count; i++)
		{
			location = this.arrayLocations[i];
			
			location.ClearLiveTask();
		}

		int activateTasksCount = 4 - activeTasksCount;

		if (activateTasksCount == 4)
		{
			activateTasksCount--;
		}
		
		bool hasClosedLocation = false;
		List<DataLocation> arrayFiltered = new List<DataLocation>();

		if (0 < activateTasksCount)
		{
			for (int i = 0; i < this.arrayLocations.Count; i++)
			{
				location = this.arrayLocations[i];

				if (location.ProductState == ProductStates.Opened && location.DataLiveTask.State == TaskState.PASSIVE)
				{
					arrayFiltered.Add(location);
				}
				else
				{
					if (location.ProductState == ProductStates.Closed && location.DataLiveTask.State == TaskState.PASSIVE && hasClosedLocation == false)
					{
						location.ActivateNewTask(this._dataPlayer.Level);
						activateTasksCount--;
						hasClosedLocation = true;// For activate just one from locked
					}
				}
			}
		}

		while (0 < activateTasksCount && arrayFiltered.Count != 0)
		{
			int index = UnityEngine.Random.Range(0, arrayFiltered.Count);
			arrayFiltered[index].ActivateNewTask(this._dataPlayer.Level);
			arrayFiltered.RemoveAt(index);
			activateTasksCount--;
		}
	}

	/// <summary>
	/// Keeps ACTIVE tasks, clears IDLE and FINISHED ones, then fills up toward four live tasks.
	/// With no active task the target drops from 4 to 3, so one active task gives 3 new ones, two
	/// give 2, and four or more give none.
	/// </summary>
	public void SetTasks()
	{
		int activeTasksCount = 0;
		DataLocation location;

		for (int i = 0; i < this.arrayLocations.Count; i++)
		{
			location = this.arrayLocations[i];

			if (location.DataLiveTask.State == TaskState.ACTIVE)
			{
				activeTasksCount++;
			}
			else
			{
				if (location.DataLiveTask.State == TaskState.IDLE || location.DataLiveTask.State == TaskState.FINISHED)
				{
					location.ClearLiveTask();
				}
			}
		}

		int activateTasksCount = 4 - activeTasksCount;

		if (activateTasksCount == 4)
		{
			activateTasksCount--;
		}
		
		// At most one location that is still Closed, the first passive one in data order, gets a
		// task; every Opened passive location goes into the random pool.
		bool hasClosedLocation = false;
		List<DataLocation> arrayFiltered = new List<DataLocation>();

		if (0 < activateTasksCount)
		{
			for (int i = 0; i < this.arrayLocations.Count; i++)
			{
				location = this.arrayLocations[i];

				if (location.ProductState == ProductStates.Opened && location.DataLiveTask.State == TaskState.PASSIVE)
				{
					arrayFiltered.Add(location);
				}
				else
				{
					if (location.ProductState == ProductStates.Closed && location.DataLiveTask.State == TaskState.PASSIVE && hasClosedLocation == false)
					{
						location.ActivateNewTask(this._dataPlayer.Level);
						activateTasksCount--;
						hasClosedLocation = true;// For activate just one from locked
					}
				}
			}
		}

		// Draws without replacement, so no location gets two tasks, and the loop stops early when
		// the pool runs out.
		while (0 < activateTasksCount && arrayFiltered.Count != 0)
		{
			int index = UnityEngine.Random.Range(0, arrayFiltered.Count);
			arrayFiltered[index].ActivateNewTask(this._dataPlayer.Level);
			arrayFiltered.RemoveAt(index);
			activateTasksCount--;
		}
	}

	/// <summary>
	/// Applies a server JSON string with the same layout as the bundled data, but only when its
	/// version is above the stored one; the stored version is raised once all of it is applied.
	/// Existing objects are found by ID and changed in place, so references held elsewhere stay
	/// valid.
	/// </summary>
	public void UpdateData(string jsonString)
	{
		JSONNode parsedData = SimpleJSON.JSON.Parse(jsonString);

		float version = parsedData["Version"].AsFloat;

		if (version <= PlayerPrefs.GetFloat("DataVersion"))
		{
			return;
		}

		char[] charSeparators = new char[] { '_' };
		Chests chestID;
		string colorStr;
		string[] components;
		Color colorWood, colorFrame;
		JSONArray jsonArray;

		// Each chest must already exist; unlike load, this section also reads the image name and
		// two colours.
		foreach (JSONNode x in parsedData["Chests"].AsArray)
		{
			chestID = (Chests)Enum.Parse(typeof(Chests), (string)x["chestID"]);

			DataChest chest = this.GetChestByID(chestID);
			colorStr = (string)x["colorWood"];
			components = colorStr.Split(charSeparators);

			// Colours come as three 0–255 parts joined by underscores, each scaled to 0–1:
			// "255_128_0" becomes (1, 0.502, 0).
			colorWood = new Color(System.Convert.ToInt32(components[0]) / 255f, System.Convert.ToInt32(components[1]) / 255f, System.Convert.ToInt32(components[2]) / 255f);

			colorStr = (string)x["colorFrame"];
			components = colorStr.Split(charSeparators);

			colorFrame = new Color(System.Convert.ToInt32(components[0]) / 255f, System.Convert.ToInt32(components[1]) / 255f, System.Convert.ToInt32(components[2]) / 255f);

			chest.SetData((string)x["image"],
				colorWood,
				colorFrame,
				(string)x["name"],
				x["level"].AsInt,
				x["priceInCoins"].AsInt,
				x["priceInCristals"].AsInt);

			// Rewards are cleared and rebuilt, so the server list replaces the bundled one for
			// this chest rather than adding to it.
			chest.ClearRewards();
			jsonArray = x["rewards"].AsArray;

			foreach (JSONNode y in jsonArray)
			{
				DataReward reward = DataReward.Create(
					(RewardTypes)Enum.Parse(typeof(RewardTypes), (string)y["rewardType"]),
					(RewardValues)Enum.Parse(typeof(RewardValues), (string)y["valueID"]), y["min"].AsInt, y["max"].AsInt, y["possibility"].AsInt);

				chest.AddReward(reward);
			}
		}

		Chars charID;
		DataTask task;

		foreach (JSONNode x in parsedData["Locations"].AsArray)
		{
			DataLocation location = this.GetLocationByID((string)x["locationID"]);

			WandState wandState = (WandState)Enum.Parse(typeof(WandState), (string)x["wandState"]);

			location.SetData(wandState,
				(string)x["name"],
				x["level"].AsInt,
				x["priceInCoins"].AsInt,
				x["priceInCristals"].AsInt);

			// Tasks and enemy possibilities are likewise cleared and rebuilt per location.
			location.ClearTasks();
			jsonArray = x["tasks"].AsArray;

			foreach (JSONNode y in jsonArray)
			{
				chestID = (Chests)Enum.Parse(typeof(Chests), (string)y["chestID"]);
				charID = (Chars)Enum.Parse(typeof(Chars), (string)y["enemyID"]);

				task = DataTask.Create(location.LocationID, y["levelMin"].AsInt, y["levelMax"].AsInt, y["enemyTotalCount"].AsInt, charID, chestID);
				location.AddTask(task);
			}

			location.ClearCharPossibilities();
			jsonArray = x["chars"].AsArray;

			foreach (JSONNode y in jsonArray)
			{
				charID = (Chars)Enum.Parse(typeof(Chars), (string)y["enemyID"]);
				location.AddChar(charID, y["possibility"].AsInt);
			}
		}

		DataSpell spell;
		Spells spellID;

		foreach (JSONNode x in parsedData["Spells"].AsArray)
		{
			spellID = (Spells)Enum.Parse(typeof(Spells), (string)x["spellID"]);
			spell = this.GetSpellByID(spellID);

			spell.SetData((string)x["name"], x["level"].AsInt, x["priceInCoins"].AsInt, x["priceInCristals"].AsInt);
		}

		DataWand wand;
		Wands wandID;

		foreach (JSONNode x in parsedData["Wands"].AsArray)
		{
			wandID = (Wands)Enum.Parse(typeof(Wands), (string)x["wandID"]);
			wand = this.GetWandByID(wandID);
			wand.SetData((string)x["name"], x["level"].AsInt, x["priceInCoins"].AsInt, x["priceInCristals"].AsInt);
		}

		ShopCoins shopCoinsID;
		DataShopCoins shopCoins;

		foreach (JSONNode x in parsedData["ShopCoins"].AsArray)
		{
			shopCoinsID = (ShopCoins)Enum.Parse(typeof(ShopCoins), (string)x["shopCoinsID"]);
			shopCoins = this.GetDataShopCoins(shopCoinsID);
			// Shop-coin entries whose ID has no existing pack are skipped.
			if (shopCoins != null)
			{
				shopCoins.SetData(x["coins"].AsInt, x["crystals"].AsInt);
			}
		}

		DataChar character;

		foreach (JSONNode x in parsedData["Chars"].AsArray)
		{
			charID = (Chars)Enum.Parse(typeof(Chars), (string)x["charID"]);
			character = this.GetCharByID(charID);
			character.SetData((string)x["name"], x["level"].AsInt, x["priceInCoins"].AsInt, x["priceInCristals"].AsInt, x["inShop"].AsBool);
		}

		arrayCharsShop.Clear();
		foreach (DataChar x in arrayCharsAll)
		{
			if (x.InShop)
			{
				arrayCharsShop.Add(x);
			}
		}

		DataLevel level;
		JSONArray chests;

		foreach (JSONNode x in parsedData["Levels"].AsArray)
		{
			chests = x["chests"].AsArray;

			level = Instance.GetDataLevel(x["level"].AsInt);

			// Levels are looked up through GetDataLevel; a number above the biggest loaded level
			// returns a new projected object, which is updated and then dropped without being
			// stored.
			if (level != null)
			{
				level.SetData(x["towerCount"].AsInt, chests);
			}
		}

		foreach (JSONNode x in parsedData["Schools"].AsArray)
		{
			Schools schoolID = (Schools)Enum.Parse(typeof(Schools), (string)x["schoolID"]);
			DataSchool school = this.GetSchoolByID(schoolID);

			school.SetData((Chars)Enum.Parse(typeof(Chars), (string)x["defaultCharID"]), (string)x["text"]);
		}

		// Enemies, ad chests and ad times are rebuilt from scratch, so an update that leaves a
		// section out empties that list.
		this._arrayEnemies = new List<DataEnemy>();

		foreach (JSONNode x in parsedData["Enemies"].AsArray)
		{
			charID = (Chars)Enum.Parse(typeof(Chars), (string)x["charID"]);
			wandID = (Wands)Enum.Parse(typeof(Wands), (string)x["wandID"]);
			spellID = (Spells)Enum.Parse(typeof(Spells), (string)x["spellID"]);

			this._arrayEnemies.Add(DataEnemy.Create(charID, wandID, spellID));
		}
        
		_arrayDataChestsForAds = new List<DataChestsForAds>();       
        
		foreach (JSONNode x in parsedData["ChestsForAds"].AsArray)
		{
			chestID = (Chests)Enum.Parse(typeof(Chests), (string)x["chestID"]);
			_arrayDataChestsForAds.Add(DataChestsForAds.Create(chestID, x["possibility"].AsInt));
		}
        
        arrayAdTimes = new List<float>();
        foreach (SimpleJSON.JSONNode j in parsedData["AdTimes"].AsArray)
        {
            arrayAdTimes.Add((float)j.AsInt);
        }
        
		this._oneCrystalInCoins = parsedData["OneCrystalInCoins"].AsInt;

		// Boosts are updated on the existing player, so the player must already be set up by
		// InitContent.
		foreach (JSONNode x in parsedData["Boosts"].AsArray)
		{
			this._dataPlayer.UpdateBoost(
					(Boosts)Enum.Parse(typeof(Boosts), (string)x["boostID"]),
					(string)x["name"],
					x["priceInCoins"].AsInt
				);
		}

		JSONNode gameParams = parsedData["GameParams"];

		this._winCoinsMinHeadShot = gameParams["MinHeadShot"].AsInt;
		this._winCoinsMaxHeadShot = gameParams["MaxHeadShot"].AsInt;
		this._winCoinsMinBodyShot = gameParams["MinBodyShot"].AsInt;
		this._winCoinsMaxBodyShot = gameParams["MaxBodyShot"].AsInt;
		this._winCoinsBonusStartAt = gameParams["WinCoinsBonusStartAt"].AsInt;
		this._winCoinsBonusMult = gameParams["WinCoinsBonusMult"].AsFloat;
		this._reviveCoins = gameParams["ReviveCoins"].AsInt;

		PlayerPrefs.SetFloat("DataVersion", version);
        
		// The whole accepted update is written to the log.
		Debug.Log(jsonString);
	}

    /// <summary>
    /// Returns the first enemy set-up for the character, or null when the data lists none.
    /// </summary>
    public DataEnemy GetDataEnemyByID(Chars charID)
    {
        for (int i = 0; i < _arrayEnemies.Count; i++)
        {
            if (_arrayEnemies[i].CharID == charID)
            {
                return _arrayEnemies[i];
            }
        }
        return null;
    }

	/// <summary>
	/// Levels up to the biggest loaded level are looked up exactly and give null when that number
	/// is absent; any higher level is projected from the biggest one by DataLevel.CreateCopyNext
	/// and is never stored.
	/// </summary>
	public DataLevel GetDataLevel(int level)
	{
		DataLevel dataLevelBiggest = this.GetDataLevelBiggest();

		if (level <= dataLevelBiggest.Level)
		{
			for (int i = 0; i < this._arrayLevels.Count; i++)
			{
				if (this._arrayLevels[i].Level == level)
				{
					return this._arrayLevels[i];
				}
			}
		}
		else
		{
			return DataLevel.CreateCopyNext(level, dataLevelBiggest);
		}

		return null;
	}

	/// <summary>
	/// Reads element 0 first, so the level list must not be empty; ties keep the earlier entry.
	/// </summary>
	public DataLevel GetDataLevelBiggest()
	{
		DataLevel levelBiggest = this._arrayLevels[0];

		for (int i = 1; i < this._arrayLevels.Count; i++)
		{
			if (levelBiggest.Level < this._arrayLevels[i].Level)
			{
				levelBiggest = this._arrayLevels[i];
			}
		}

		return levelBiggest;
	}

	/// <summary>
	/// Linear search by exact, case-sensitive ID; null when no location matches.
	/// </summary>
	public DataLocation GetLocationByID(string locationID)
	{
		for (int i = 0; i < this.arrayLocations.Count; i++)
		{
			if (this.arrayLocations[i].LocationID == locationID)
			{
				return this.arrayLocations[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Looks the location up anew on each read, so it follows SetCurrentLocation at once and gives
	/// null if the saved ID is no longer in the data.
	/// </summary>
	public DataLocation CurrentLocation
	{
		get { return this.GetLocationByID(this._locationID); }
	}

	public DataChest GetChestByID(Chests chestID)
	{
		for (int i = 0; i < this.arrayChests.Count; i++)
		{
			if (this.arrayChests[i].ChestID == chestID)
			{
				return this.arrayChests[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Searches every loaded character, including those not in the shop.
	/// </summary>
	public DataChar GetCharByID(Chars charID)
	{
		for (int i = 0; i < this.arrayCharsAll.Count; i++)
		{
			if (this.arrayCharsAll[i].CharID == charID)
			{
				return this.arrayCharsAll[i];
			}
		}

		return null;
	}

	public DataSpell GetSpellByID(Spells spellID)
	{
		for (int i = 0; i < this.arraySpells.Count; i++)
		{
			if (this.arraySpells[i].SpellID == spellID)
			{
				return this.arraySpells[i];
			}
		}

		return null;
	}

	public DataWand GetWandByID(Wands wandID)
	{
		for (int i = 0; i < this.arrayWands.Count; i++)
		{
			if (this.arrayWands[i].WandID == wandID)
			{
				return this.arrayWands[i];
			}
		}

		return null;
	}

	public DataSchool GetSchoolByID(Schools schoolID)
	{
		for (int i = 0; i < this._arraySchools.Count; i++)
		{
			if (this._arraySchools[i].SchoolID == schoolID)
			{
				return this._arraySchools[i];
			}
		}

		return null;
	}

	public DataPlayer Player
	{
		get { return this._dataPlayer; }
	}
    
    /// <summary>
    /// Random.Range with integers excludes the upper bound, so a body-shot range of 3 to 6 yields
    /// 3, 4 or 5. Any hit place other than BODY uses the head-shot range.
    /// </summary>
    public int GetWinCoins(HitPlace place)
    {
        int winCoins = 0;

		if (place == HitPlace.BODY)
		{
			winCoins = UnityEngine.Random.Range(this._winCoinsMinBodyShot, this._winCoinsMaxBodyShot);
		}
		else if (place == HitPlace.HEAD)
		{
			winCoins = UnityEngine.Random.Range(this._winCoinsMinHeadShot, this._winCoinsMaxHeadShot);
		}
		else
		{
			winCoins = UnityEngine.Random.Range(this._winCoinsMinHeadShot, this._winCoinsMaxHeadShot);
		}

        return winCoins;
    }

	public int BonusStartAt
	{
		get { return this._winCoinsBonusStartAt; }
	}

	public float BonusMult
	{
		get { return this._winCoinsBonusMult; }
	}

	/// <summary>
	/// The price grows with each revive: with a base of 50 it is 50, then 100, then 150.
	/// </summary>
	public int ReviveCoins
	{
		get { return (this.Player.ReviveCount + 1) * this._reviveCoins; }
	}

	/// <summary>
	/// Picks an ad chest by weight. With weights 10 and 30, rand falls in 0..39; the first chest is
	/// returned for 0..9 and the second for 10..39. NONE is returned when the list is empty or all
	/// weights are 0.
	/// </summary>
	public Chests GetRandomChestForAd()
	{
		int total = 0;

		for (int i = 0; i < _arrayDataChestsForAds.Count; i++)
		{
			total += _arrayDataChestsForAds[i].possibility;
		}

		int rand = UnityEngine.Random.Range(0, total);
		total = 0;

		for (int i = 0; i < _arrayDataChestsForAds.Count; i++)
		{
			total += _arrayDataChestsForAds[i].possibility;

			if (rand < total)
			{
				return _arrayDataChestsForAds[i].chestID;
            }
        }

		return Chests.NONE;
    }

	/// <summary>
	/// Maps each listed chest to a fixed string index; any chest not listed falls back to "9", the
	/// same as spells2.
	/// </summary>
	public string ChestIDToIndex(Chests chestID)
	{
		switch (chestID)
		{
			case Chests.SILVER:
				return "1";

			case Chests.GOLD:
				return "2";

			case Chests.PURPLE:
				return "3";

			case Chests.characters1:
				return "4";

			case Chests.characters2:
				return "5";

			case Chests.charactersspells:
				return "6";

			case Chests.characterswands:
				return "7";

			case Chests.spells1:
				return "8";

			case Chests.spells2:
				return "9";
		}

		return "9";
    }

	/// <summary>
	/// The store ID is resolved to a product through ManagerPurchase, then to its reward list; the
	/// flag is saved only after the rewards have been granted.
	/// </summary>
	public void MakeBuy(string inAppID)
	{
		DataInApp dataInApp = ManagerPurchase.Instance.GetDataInAppWithInAppID(inAppID);
		DataInAppAction dataInAppAction = this.GetDataInAppAction(dataInApp.inAppProduct);

		this.MakeInAppAction(dataInAppAction);

		this._hasAtLeastOneInApp = true;
		PlayerPrefs.SetInt("HasAtLeastOneInApp", 1);
	}

	public DataInAppAction GetSpecificSpecialOffer()
	{
		return GetRandomSpecialOffer();
	}

	/// <summary>
	/// Picks uniformly among actions flagged special and not yet purchased; returns null when none
	/// qualify.
	/// </summary>
	private DataInAppAction GetRandomSpecialOffer()
	{
		List<DataInAppAction> arrayFiltered = new List<DataInAppAction>();

		DataInAppAction dataInAppAction;

		for (int i = 0; i < this._arrayDataInAppAction.Count; i++)
		{
			dataInAppAction = this._arrayDataInAppAction[i];

			if (dataInAppAction.IsSpecial == true && dataInAppAction.IsPurchased == false)
			{
				arrayFiltered.Add(dataInAppAction);
			}
		}

		if (arrayFiltered.Count == 0)
		{
			return null;
		}

		dataInAppAction = arrayFiltered[UnityEngine.Random.Range(0, arrayFiltered.Count)];

		return dataInAppAction;
	}

	/// <summary>
	/// Linear search by pack ID; UpdateData relies on the null result to skip unknown packs.
	/// </summary>
	public DataShopCoins GetDataShopCoins(ShopCoins shopCoinsID)
	{
		for (int i = 0; i < this._arrayDataShopCoins.Count; i++)
		{
			if (this._arrayDataShopCoins[i].shopCoinsID == shopCoinsID)
			{
				return this._arrayDataShopCoins[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first action for the product, or null when none was registered in InitContent.
	/// </summary>
	public DataInAppAction GetDataInAppAction(InAppProduct product)
	{
		for (int i = 0; i < _arrayDataInAppAction.Count; i++)
		{
			if (_arrayDataInAppAction[i].product == product)
			{
				return _arrayDataInAppAction[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Grants every reward entry of the action in order. Item rewards reuse the reward value's enum
	/// name as a character, wand or spell ID, so those names must match exactly or Enum.Parse
	/// throws.
	/// </summary>
	public void MakeInAppAction(DataInAppAction dataInAppAction)
	{
		List<DataPrice> arrayPrice = dataInAppAction.ArrayDataPrice;

		for (int i = 0; i < arrayPrice.Count; i++)
		{
			DataPrice dataPrice = arrayPrice[i];

			if (dataPrice.rewardType == RewardTypes.ItemChar)
			{
				string str = dataPrice.rewardValueID.ToString();
				Chars charID = (Chars)Enum.Parse(typeof(Chars), str);
				DataChar dataChar = GetCharByID(charID);
				dataChar.Open();
			}
			else if (dataPrice.rewardType == RewardTypes.ItemWand)
			{
				string str = dataPrice.rewardValueID.ToString();
				Wands wandID = (Wands)Enum.Parse(typeof(Wands), str);
				DataWand dataWand = GetWandByID(wandID);
				dataWand.Open();
			}
			else if (dataPrice.rewardType == RewardTypes.ItemSpell)
			{
				string str = dataPrice.rewardValueID.ToString();
				Spells spellID = (Spells)Enum.Parse(typeof(Spells), str);
				DataSpell dataSpell = GetSpellByID(spellID);
				dataSpell.Open();
			}
			else if (dataPrice.rewardType == RewardTypes.PERMANENT)
			{
				// Only the four permanent boost values map to a boost; any other value leaves this
				// null and nothing is granted.
				DataBoost dataBoost = null;
                
				if (dataPrice.rewardValueID == RewardValues.Permanent_X2)
				{
					dataBoost = Player.GetBoostByID(Boosts.X2);
				}
				else if (dataPrice.rewardValueID == RewardValues.Permanent_SHIELD)
				{
					dataBoost = Player.GetBoostByID(Boosts.SHIELD);
				}
				else if (dataPrice.rewardValueID == RewardValues.Permanent_POWERSHOT)
				{
					dataBoost = Player.GetBoostByID(Boosts.POWERSHOT);
				}
				else if (dataPrice.rewardValueID == RewardValues.Permanent_BIGWAND)
				{
					dataBoost = Player.GetBoostByID(Boosts.BIGWAND);
				}

				if (dataBoost != null)
				{
					dataBoost.MakePermanent();
				}
			}
			else if (dataPrice.rewardType == RewardTypes.RandCrystals)
			{
				ManagerSounds.PlayEffect("fx_addcrystals");
				Player.AddCrystals(dataPrice.value);
                // Each coin or crystal grant is also reported to GameAnalytics as a source flow
                // tagged with the product's store ID.
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Crystals", dataPrice.value, "iap", InAppValue.GetInApp(dataInAppAction.product).InAppID);
			}
			else if (dataPrice.rewardType == RewardTypes.RandCoins)
			{
				ManagerSounds.PlayEffect("fx_addcoins");
				Player.AddCoins(dataPrice.value);
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins", dataPrice.value, "iap", InAppValue.GetInApp(dataInAppAction.product).InAppID);
			}
			else if (dataPrice.rewardType == RewardTypes.REMOVE_ADS)
			{
				ManagerAds.Instance.RemoveAds();
			}
		}
	}
}
