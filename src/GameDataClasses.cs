/*
 * Defines the saved player state and level layout for the game. DataPlayer owns score, level,
 * coins, crystals, timed boosts and a list of won chests, and mirrors almost every change into
 * PlayerPrefs right away. Its InitContent rebuilds that state from the same keys, and DataWonChest
 * rebuilds each chest from keys suffixed by its list position. DataLevel places DataLineChest
 * entries onto DataTower slots by percentage along the level. DataCurrentLevel tracks tower
 * progress and which tower chests were taken during a run. The remaining classes are plain value
 * holders for schools, enemies, shop packs, in-app offers and ad chest odds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class DataWonChest
{
  [SerializeField] private int _index;
  [SerializeField] private ChestWonType _wonType;
  [SerializeField] private Chests _chestID;
  [SerializeField] private string _locationID;
  [SerializeField] private Chars _enemyID;
  [SerializeField] private int _completionScore;
  [SerializeField] private int _level;
  [SerializeField] private float _chestPercent;

  /// <summary>
  /// Rebuilds a chest purely from PlayerPrefs, so the keys for this index must already have been
  /// written by one of the other factories.
  /// </summary>
  static public DataWonChest CreateDataWonChestWithIndex(int index)
  {
    DataWonChest dataWonChest = new DataWonChest();
    dataWonChest.Init(index);
    return dataWonChest;
  }

  //ChestWonType.Ads
  static public DataWonChest CreateDataWonChestAd(int index, Chests ChestID)
  {
    DataWonChest dataWonChest = new DataWonChest();
    dataWonChest._index = index;
    dataWonChest._wonType = ChestWonType.Ads;
    dataWonChest._chestID = ChestID;
    PlayerPrefs.SetString("WonChest_WonType_" + index, dataWonChest._wonType.ToString());
    PlayerPrefs.SetString("WonChest_ChestID_" + index, dataWonChest._chestID.ToString());
    return dataWonChest;
  }
  //ChestWonType.Buy
  static public DataWonChest CreateDataWonChestBuy(int index, Chests ChestID)
  {
    DataWonChest dataWonChest = new DataWonChest();
    dataWonChest._index = index;
    dataWonChest._wonType = ChestWonType.Buy;
    dataWonChest._chestID = ChestID;
    PlayerPrefs.SetString("WonChest_WonType_" + index, dataWonChest._wonType.ToString());
    PlayerPrefs.SetString("WonChest_ChestID_" + index, dataWonChest._chestID.ToString());
    return dataWonChest;
  }
  //ChestWonType.Task
  static public DataWonChest CreateDataWonChestForTask(int index, DataTaskLive dataTask)
  {
    DataWonChest dataWonChest = new DataWonChest();
    dataWonChest._index = index;
    dataWonChest._wonType = ChestWonType.Task;
    dataWonChest._chestID = dataTask.ChestID;
    dataWonChest._locationID = dataTask.LocationID;
    dataWonChest._enemyID = dataTask.EnemyID;
    dataWonChest._completionScore = dataTask.EnemyTotalCount;
    PlayerPrefs.SetString("WonChest_WonType_" + index, dataWonChest._wonType.ToString());
    PlayerPrefs.SetString("WonChest_ChestID_" + index, dataWonChest._chestID.ToString());
    PlayerPrefs.SetString("WonChest_Data_" + index, dataWonChest._locationID + "_" + dataWonChest._enemyID + "_" + dataWonChest._completionScore);
    return dataWonChest;
  }

  //ChestWonType.Level
  static public DataWonChest CreateDataWonChestForLevel(int index, Chests ChestID, int level, float chestPercent)
  {
    DataWonChest dataWonChest = new DataWonChest();
    dataWonChest._index = index;
    dataWonChest._wonType = ChestWonType.Level;
    dataWonChest._chestID = ChestID;
    dataWonChest._level = level;
    dataWonChest._chestPercent = chestPercent;
    PlayerPrefs.SetString("WonChest_WonType_" + index, dataWonChest._wonType.ToString());
    PlayerPrefs.SetString("WonChest_ChestID_" + index, dataWonChest._chestID.ToString());
    PlayerPrefs.SetString("WonChest_Data_" + index, "" + dataWonChest._level + "_" + dataWonChest._chestPercent);
    Debug.Log("*********** dataWonChest._chestPercent = " + dataWonChest._chestPercent);
    return dataWonChest;
  }

  /// <summary>
  /// Enum.Parse throws if the saved type or chest string is not a member name, so the keys for this
  /// index must hold values written by ToString. The data key is read for every type, but it is
  /// parsed only for Task and Level chests.
  /// </summary>
  public void Init(int index)
  {
    _index = index;
    string wonTypeString = PlayerPrefs.GetString("WonChest_WonType_" + index);
    _wonType = (ChestWonType)Enum.Parse(typeof(ChestWonType), wonTypeString);
    string chestIDString = PlayerPrefs.GetString("WonChest_ChestID_" + index);
    _chestID = (Chests)Enum.Parse(typeof(Chests), chestIDString);
    char[] charSeparators = new char[] { '_' };
    string dataString = PlayerPrefs.GetString("WonChest_Data_" + index);
    if (_wonType == ChestWonType.Task)
    {      
      string[] arrayData = dataString.Split(charSeparators);
      _locationID = arrayData[0];
      _enemyID = (Chars)Enum.Parse(typeof(Chars), arrayData[1]);
      _completionScore = Convert.ToInt32(arrayData[2]);
    }
    else if (_wonType == ChestWonType.Level)
    {
      string[] arrayData = dataString.Split(charSeparators);
      _level = Convert.ToInt32(arrayData[0]);
      _chestPercent = (float)Convert.ToDouble(arrayData[1]);
    }
  }

  /// <summary>
  /// Deletes only this chest's keys; the "WonChests" count is maintained separately by
  /// DataPlayer.RemoveWonChest.
  /// </summary>
  public void ClearAll()
  {
    PlayerPrefs.DeleteKey("WonChest_WonType_" + _index);
    PlayerPrefs.DeleteKey("WonChest_ChestID_" + _index);
    PlayerPrefs.DeleteKey("WonChest_Data_" + _index);
  }

  /// <summary>
  /// Moves this chest's keys to the given index, as DataPlayer.RemoveWonChest closes the gap of a
  /// removed chest.
  /// </summary>
  public void MoveToIndex(int index)
  {
    string dataString = PlayerPrefs.GetString("WonChest_Data_" + _index);
    ClearAll();
    _index = index;
    PlayerPrefs.SetString("WonChest_WonType_" + index, _wonType.ToString());
    PlayerPrefs.SetString("WonChest_ChestID_" + index, _chestID.ToString());
    PlayerPrefs.SetString("WonChest_Data_" + index, dataString);
  }

  public int Index
  {
    get
    {
      return this._index;
    }
  }

  public ChestWonType WonType
  {
    get
    {
      return this._wonType;
    }
  }

  public Chests ChestID
  {
    get
    {
      return this._chestID;
    }
  }

  public string LocationID
  {
    get
    {
      return this._locationID;
    }
  }

  public Chars EnemyID
  {
    get
    {
      return this._enemyID;
    }
  }

  public int CompletionScore
  {
    get
    {
      return this._completionScore;
    }
  }

  public int Level
  {
    get
    {
      return _level;
    }
  }
  public float ChestPercent
  {
    get
    {
      return _chestPercent;
    }
  }
}

/// <summary>
/// Central player state. Every mutator writes its new value to PlayerPrefs immediately and then
/// fires the matching Shop or ManagerGame callback if one is assigned. InitContent is the inverse
/// and reloads the same keys.
/// </summary>
[Serializable]
public class DataPlayer
{
  [SerializeField] private Chars _charID;
  [SerializeField] private Spells _spellID;
  [SerializeField] private Schools _schoolID;
  [SerializeField] private int _currentScore;
  [SerializeField] private int _bestScore;
  [SerializeField] private int _reviveCount;
  [SerializeField] private int _level = 1;
  [SerializeField] private int _coins;
  [SerializeField] private int _crystals;

  /// <summary>
  /// Boosts are looked up by ID through this list. The four named fields are convenience references
  /// to the same DataBoost objects, filled in by AddBoost.
  /// </summary>
  [SerializeField] public List<DataBoost> arrayBoosts;
  [SerializeField] public DataBoost dataBoostX2;
  [SerializeField] public DataBoost dataBoostBigWand;
  [SerializeField] public DataBoost dataBoostShield;
  [SerializeField] public DataBoost dataBoostPowerShot;
  /// <summary>
  /// The position in this list is also the index used in each chest's PlayerPrefs keys; new chests
  /// take Count as their index.
  /// </summary>
  [SerializeField] private List<DataWonChest> _arrayDataWonChest;

  /// <summary>
  /// Invoked with PASSIVE when a boost runs out in EnterFrame, and with ACTIVE after time added by
  /// AddTimeToBoost leaves a boost active.
  /// </summary>
  public Action<Boosts, BoostState> callBackBoosts;

  public DataPlayer() { }

  /// <summary>
  /// Fresh profile: AddLevel(0) keeps the default level 1 but saves it and sends the Level_01 start
  /// event. AddCoins(150) grants the starting coins, and AddCrystals(0) saves a zero crystal
  /// balance. Each of these also fires its Shop callback.
  /// </summary>
  static public DataPlayer Create()
  {
    DataPlayer dataPlayer = new DataPlayer();
    dataPlayer.AddLevel(0);
    dataPlayer.AddCoins(150);
    dataPlayer.AddCrystals(0);
    dataPlayer.arrayBoosts = new List<DataBoost>();
    dataPlayer._arrayDataWonChest = new List<DataWonChest>();
    return dataPlayer;
  }

  /// <summary>
  /// Goes through the property setters so that all three choices are written to PlayerPrefs.
  /// </summary>
  public void SetFirstData(Schools schoolID, Chars charID, Spells spellID)
  {
    CharID = charID;
    SpellID = spellID;
    SchoolID = schoolID;
  }

  /// <summary>
  /// Reloads a saved profile. Enum.Parse throws if the char, spell or school keys were never
  /// written, for example when SetFirstData was not called. The boost list starts empty here, so
  /// boosts must be registered with AddBoost afterwards. Won chests are rebuilt for indexes 0 to
  /// WonChests-1.
  /// </summary>
  public void InitContent()
  {
    _charID = (Chars)Enum.Parse(typeof(Chars), PlayerPrefs.GetString("CurrentChar"));
    _spellID = (Spells)Enum.Parse(typeof(Spells), PlayerPrefs.GetString("CurrentSpell"));
    _schoolID = (Schools)Enum.Parse(typeof(Schools), PlayerPrefs.GetString("PlayerSchool"));
    _level = PlayerPrefs.GetInt("PlayerLevel");
    _coins = PlayerPrefs.GetInt("PlayerCoins");
    _crystals = PlayerPrefs.GetInt("PlayerCrystals");
    _bestScore = PlayerPrefs.GetInt("BestScore");

    arrayBoosts = new List<DataBoost>();
    _arrayDataWonChest = new List<DataWonChest>();
    int wonChestsCount = PlayerPrefs.GetInt("WonChests");
    for (int i = 0; i < wonChestsCount; i++)
    {
      _arrayDataWonChest.Add(DataWonChest.CreateDataWonChestWithIndex(i));
    }
  }

  /// <summary>
  /// Resets only per-run counters; the best score and currencies persist.
  /// </summary>
  public void NewGame()
  {
    _currentScore = 0;
    _reviveCount = 0;
  }

  public int ReviveCount
  {
    get
    {
      return _reviveCount;
    }
  }

  public void AddRevive()
  {
    _reviveCount++;
  }

  /// <summary>
  /// Returns true only when this point sets a new best score, which is then saved at once. For
  /// example, with best 10 and current 10, the call makes current 11 and returns true; the next
  /// call also returns true.
  /// </summary>
  public bool AddScore()
  {
    _currentScore++;
    if (_bestScore < _currentScore)
    {
      _bestScore = _currentScore;
      PlayerPrefs.SetInt("BestScore", _bestScore);
      return true;
    }
    return false;
  }

  public int CurrentScore
  {
    get
    {
      return _currentScore;
    }
  }

  public int BestScore
  {
    get
    {
      return _bestScore;
    }
  }

  /// <summary>
  /// Sends two analytics design events with the source and chest ID in opposite order, then appends
  /// the chest and saves the new count. The same pattern repeats for the other chest sources.
  /// </summary>
  public void AddChestForAds(Chests ChestID)
  {
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("chestGained:video:" + ChestID);
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("chestGained:"+ ChestID + ":video");
    _arrayDataWonChest.Add(DataWonChest.CreateDataWonChestAd(_arrayDataWonChest.Count, ChestID));
    PlayerPrefs.SetInt("WonChests", _arrayDataWonChest.Count);    
  }

  public void AddChestForBuy(Chests ChestID)
  {
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("chestGained:shop:" + ChestID);
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("chestGained:" + ChestID + ":shop");
    _arrayDataWonChest.Add(DataWonChest.CreateDataWonChestBuy(_arrayDataWonChest.Count, ChestID));
    PlayerPrefs.SetInt("WonChests", _arrayDataWonChest.Count);
  }

  public void AddChestForTask(DataTaskLive dataTask)
  {
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("chestGained:task:" + dataTask.ChestID);
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("chestGained:" + dataTask.ChestID + ":task");
    _arrayDataWonChest.Add(DataWonChest.CreateDataWonChestForTask(_arrayDataWonChest.Count, dataTask));
    PlayerPrefs.SetInt("WonChests", _arrayDataWonChest.Count);
  }

  public void AddChestForLevel(Chests ChestID, int level, float chestPercent)
  {
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("chestGained:pickup:" + ChestID);
    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("chestGained:" + ChestID + ":pickup");
    _arrayDataWonChest.Add(DataWonChest.CreateDataWonChestForLevel(_arrayDataWonChest.Count, ChestID, level, chestPercent));
    PlayerPrefs.SetInt("WonChests", _arrayDataWonChest.Count);
    
  }

  /// <summary>
  /// Returns the first Task chest in list order, or null if there is none.
  /// </summary>
  public DataWonChest GetTaskChest()
  {
    for (int i = 0; i < _arrayDataWonChest.Count; i++)
    {
      if (_arrayDataWonChest[i].WonType == ChestWonType.Task)
      {
        return _arrayDataWonChest[i];
      }
    }
    return null;
  }

  /// <summary>
  /// Index must be non-negative; a negative index makes the list indexer throw instead of returning
  /// null.
  /// </summary>
  public DataWonChest GetChestAt(int index)
  {
    if (index < _arrayDataWonChest.Count)
    {
      return (_arrayDataWonChest[index]);
    }
    return null;
  }

  public DataWonChest GetLastChest()
  {
    if (_arrayDataWonChest.Count == 0)
    {
      return null;
    }
    return (_arrayDataWonChest[_arrayDataWonChest.Count - 1]);
  }

  /// <summary>
  /// Clears the chest's own keys, drops it from the list and saves the shorter count. The chests
  /// after it move down one index, so the stored indexes stay 0 to WonChests-1.
  /// </summary>
  public void RemoveWonChest(DataWonChest dataWonChest)
  {
    dataWonChest.ClearAll();
    _arrayDataWonChest.Remove(dataWonChest);
    for (int i = dataWonChest.Index; i < _arrayDataWonChest.Count; i++)
    {
      _arrayDataWonChest[i].MoveToIndex(i);
    }
    PlayerPrefs.SetInt("WonChests", _arrayDataWonChest.Count);

    if (ManagerGame.CallBackUpdateChestCount != null)
    {
      ManagerGame.CallBackUpdateChestCount();
    }
  }

  public int GetWonChestsCount()
  {
    return _arrayDataWonChest.Count;
  }

  /// <summary>
  /// Called every frame. Only ACTIVE boosts are advanced, and the PASSIVE callback fires only on
  /// the frame in which a boost's own EnterFrame switches it from ACTIVE to PASSIVE.
  /// </summary>
  public void EnterFrame()
  {
    DataBoost dataBoost;
    for (int i = 0; i < arrayBoosts.Count; i++)
    {
      dataBoost = arrayBoosts[i];
      if (dataBoost.State == BoostState.ACTIVE)
      {
        dataBoost.EnterFrame();
        if (dataBoost.State == BoostState.PASSIVE)
        {
          if (callBackBoosts != null)
          {
            callBackBoosts(dataBoost.BoostID, BoostState.PASSIVE);
          }
        }
      }
    }
  }

  /// <summary>
  /// The boost must already be registered through AddBoost, otherwise GetBoostByID returns null and
  /// AddMinutes throws. timeValue is truncated toward zero, so 2.9 adds 2 minutes.
  /// </summary>
  public void AddTimeToBoost(Boosts boostID, float timeValue)
  {
    DataBoost dataBoost = GetBoostByID(boostID);
    dataBoost.AddMinutes((int)timeValue);
    if (dataBoost.State == BoostState.ACTIVE)
    {
      if (callBackBoosts != null)
      {
        callBackBoosts(dataBoost.BoostID, BoostState.ACTIVE);
      }
    }
  }

  /// <summary>
  /// Linear search returning the first match; if the same ID were added twice, the later entry
  /// would never be found.
  /// </summary>
  public DataBoost GetBoostByID(Boosts boostID)
  {
    for (int i = 0; i < arrayBoosts.Count; i++)
    {
      if (arrayBoosts[i].BoostID == boostID)
      {
        return arrayBoosts[i];
      }
    }
    return null;
  }

  /// <summary>
  /// Registers a boost and, for the four known IDs, also stores it in the matching named field.
  /// </summary>
  public void AddBoost(Boosts boostID, string name, int priceInCoins)
  {
    DataBoost dataBoost = DataBoost.Create(boostID, name, priceInCoins);
    if (boostID == Boosts.BIGWAND)
    {
      dataBoostBigWand = dataBoost;
    }
    else if (boostID == Boosts.POWERSHOT)
    {
      dataBoostPowerShot = dataBoost;
    }
    else if (boostID == Boosts.SHIELD)
    {
      dataBoostShield = dataBoost;
    }
    else if (boostID == Boosts.X2)
    {
      dataBoostX2 = dataBoost;
    }
    arrayBoosts.Add(dataBoost);
  }

  /// <summary>
  /// Changes name and price of an existing boost only; unknown IDs are ignored.
  /// </summary>
  public void UpdateBoost(Boosts boostID, string name, int priceInCoins)
  {
    DataBoost dataBoost = GetBoostByID(boostID);
    if (dataBoost != null)
    {
      dataBoost.SetData(name, priceInCoins);
    }
  }

  /// <summary>
  /// Lets each boost persist its remaining time; the timer values are not written by the other
  /// DataPlayer methods.
  /// </summary>
  public void SaveBoostValues()
  {
    for (int i = 0; i < arrayBoosts.Count; i++)
    {
      arrayBoosts[i].SaveTime();
    }
  }

  public Chars CharID
  {
    get
    {
      return _charID;
    }
    set
    {
      _charID = value;
      PlayerPrefs.SetString("CurrentChar", _charID.ToString());
    }
  }

  public Spells SpellID
  {
    get
    {
      return _spellID;
    }
    set
    {
      _spellID = value;
      PlayerPrefs.SetString("CurrentSpell", _spellID.ToString());
    }
  }

  public Schools SchoolID
  {
    get
    {
      return _schoolID;
    }
    set
    {
      _schoolID = value;
      PlayerPrefs.SetString("PlayerSchool", _schoolID.ToString());
    }
  }

  public int Level
  {
    get
    {
      return _level;
    }
  }

  /// <summary>
  /// Adds value levels, saves the result and sends a progression event for the new level. The level
  /// number is padded to two digits, for example 5 gives "Level_05", while 12 stays "Level_12".
  /// </summary>
  public void AddLevel(int value)
  {
    _level += value;

    PlayerPrefs.SetInt("PlayerLevel", _level);

    string LevelString = _level.ToString();
    if (LevelString.Length == 1)
    {
      LevelString = "0" + LevelString;
    }

    try
    {
      GameAnalyticsSDK.GameAnalytics.NewProgressionEvent
          (
              GameAnalyticsSDK.GAProgressionStatus.Start,
              "Level_" + LevelString
          );
    }
    finally
    {
    }


    // On an actual level-up, also reports the level just left together with the coins earned in
    // it. For example, going from 4 to 5 sends "Level_04" with the CoinsInLevel total.
    if (value > 0)
    {
      LevelString = (_level - 1).ToString();
      if (LevelString.Length == 1)
      {
        LevelString = "0" + LevelString;
      }

      int score = PlayerPrefs.GetInt("CoinsInLevel");
      try
      {
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent
            (
                GameAnalyticsSDK.GAProgressionStatus.Complete,
                "Level_" + LevelString, score
            );
      }
      finally
      {
      }
    }


    // Starts the per-level coin tally over; AddCoinsFromHit accumulates into it and the level-up
    // event above reads it.
    PlayerPrefs.SetInt("CoinsInLevel", 0);

    if (Shop.OnPlayerLevelChanged != null)
    {
      Shop.OnPlayerLevelChanged(_level);
    }
  }

  public int Coins
  {
    get
    {
      return _coins;
    }
  }

  public void AddCoins(int value)
  {
    _coins += value;
    PlayerPrefs.SetInt("PlayerCoins", _coins);
    if (Shop.OnCoinsValueChanged != null)
    {
      Shop.OnCoinsValueChanged(_coins);
    }
  }

  /// <summary>
  /// Same as AddCoins, but also adds to the CoinsInLevel tally that AddLevel reports and resets.
  /// </summary>
  public void AddCoinsFromHit(int value)
  {
    _coins += value;
    PlayerPrefs.SetInt("PlayerCoins", _coins);
    int oldValue = PlayerPrefs.GetInt("CoinsInLevel");
    PlayerPrefs.SetInt("CoinsInLevel", oldValue + value);
    if (Shop.OnCoinsValueChanged != null)
    {
      Shop.OnCoinsValueChanged(_coins);
    }
  }

  /// <summary>
  /// Clamps the balance at zero and logs an error instead of going negative. For example, 30 coins
  /// minus 50 leaves 0, and 0 is saved.
  /// </summary>
  public void SubCoins(int value)
  {
    _coins -= value;
    if (_coins < 0)
    {
      _coins = 0;
      ManagerMessage.Error("DataPlayer - Can't subtact coins more then user has");
    }

    PlayerPrefs.SetInt("PlayerCoins", _coins);
    if (Shop.OnCoinsValueChanged != null)
    {
      Shop.OnCoinsValueChanged(_coins);
    }
  }

  public int Crystals
  {
    get
    {
      return _crystals;
    }
  }

  public void AddCrystals(int value)
  {
    _crystals += value;
    PlayerPrefs.SetInt("PlayerCrystals", _crystals);
    if (Shop.OnCrystalsValueChanged != null)
    {
      Shop.OnCrystalsValueChanged(_crystals);
    }
  }

  /// <summary>
  /// Same clamping rule as SubCoins, applied to crystals.
  /// </summary>
  public void SubCrystals(int value)
  {
    _crystals -= value;

    if (_crystals < 0)
    {
      _crystals = 0;
      ManagerMessage.Error("DataPlayer - Can't subtact crystals more then user has");
    }

    PlayerPrefs.SetInt("PlayerCrystals", _crystals);
    if (Shop.OnCrystalsValueChanged != null)
    {
      Shop.OnCrystalsValueChanged(_crystals);
    }
  }
}

/// <summary>
/// Static description of a school: its ID, the character it starts with and its text.
/// </summary>
[Serializable]
public class DataSchool
{
  [SerializeField] private Schools _schoolID;
  [SerializeField] private Chars _defaultCharID;
  [SerializeField] private string _text;

  public DataSchool()
  {
  }

  static public DataSchool Create(Schools schoolID, Chars defaultCharID, string text)
  {
    DataSchool dataSchool = new DataSchool();
    dataSchool._schoolID = schoolID;
    dataSchool._defaultCharID = defaultCharID;
    dataSchool._text = text;
    return dataSchool;
  }

  public void SetData(Chars defaultCharID, string text)
  {
    _defaultCharID = defaultCharID;
    _text = text;
  }

  public Schools SchoolID
  {
    get
    {
      return _schoolID;
    }
  }

  public Chars DefaultCharID
  {
    get
    {
      return _defaultCharID;
    }
  }

  public string Text
  {
    get
    {
      return _text;
    }
  }

}

/// <summary>
/// A chest to be placed in a level at a position given as a percentage of the level's length, from
/// 0 to 100.
/// </summary>
[Serializable]
public class DataLineChest
{
  [SerializeField] private Chests _chestID;
  [SerializeField] private float _percent;

  public DataLineChest()
  {
  }

  static public DataLineChest Create(Chests chestID, float percent)
  {
    DataLineChest dataChest = new DataLineChest();
    dataChest._chestID = chestID;
    dataChest._percent = percent;
    return dataChest;
  }

  public Chests ChestID
  {
    get
    {
      return _chestID;
    }
  }

  public float Percent
  {
    get
    {
      return _percent;
    }
  }
}

/// <summary>
/// A level's tower list, with each configured chest assigned to a tower. _arrayDataChest has no
/// SerializeField and is private, so Unity does not serialize it.
/// </summary>
[Serializable]
public class DataLevel
{
  [SerializeField] private int _level;
  [SerializeField] private int _towerCount;
  [SerializeField] private List<DataTower> _arrayTowers;
  private List<DataLineChest> _arrayDataChest;

  public DataLevel()
  {
  }

  static public DataLevel Create(int level, int towerCount, SimpleJSON.JSONArray arrayChestsJSON)
  {
    DataLevel dataLevel = new DataLevel();
    dataLevel._level = level;
    dataLevel.SetData(towerCount, arrayChestsJSON);
    return dataLevel;
  }

  /// <summary>
  /// Builds a level beyond the configured ones by adding one tower for each level past the
  /// template. For example, a template at level 10 with 12 towers gives level 13 with 15 towers.
  /// The chest list object is shared with the template, not duplicated.
  /// </summary>
  static public DataLevel CreateCopyNext(int level, DataLevel dataLevel)
  {
    DataLevel dataLevelNew = new DataLevel();
    dataLevelNew._level = level;
    int levelsPast = level - dataLevel.Level;
    dataLevelNew.SetDataCopy(dataLevel.TowerCount + levelsPast, dataLevel.ArrayDataChest);
    return dataLevelNew;
  }

  /// <summary>
  /// Chest entries are read from JSON objects with "chestID" and "percent" fields, and Enum.Parse
  /// throws on an unknown chest name.
  /// </summary>
  public void SetData(int towerCount, SimpleJSON.JSONArray arrayChestsJSON)
  {
    _towerCount = towerCount;

    _arrayTowers = new List<DataTower>();
    for (int i = 0; i < towerCount; i++)
    {
      _arrayTowers.Add(DataTower.Create(i));
    }

    _arrayDataChest = new List<DataLineChest>();
    Chests chestID;
    foreach (SimpleJSON.JSONNode jsonData in arrayChestsJSON)
    {
      chestID = (Chests)Enum.Parse(typeof(Chests), (string)jsonData["chestID"]);
      _arrayDataChest.Add(DataLineChest.Create(chestID, (float)jsonData["percent"]));
    }

    // Bubble sort by ascending percent, repeated until a pass makes no swap. This makes chests
    // claim towers in level order, so a chest bumped forward by a collision never takes a slot
    // that an earlier-percent chest would need.
    DataLineChest chestTemp;
    int swaps = 1;
    while (swaps > 0)
    {
      swaps = 0;
      for (int i = 0; i < _arrayDataChest.Count - 1; i++)
      {
        if (_arrayDataChest[i + 1].Percent < _arrayDataChest[i].Percent)
        {
          chestTemp = _arrayDataChest[i];
          _arrayDataChest[i] = _arrayDataChest[i + 1];
          _arrayDataChest[i + 1] = chestTemp;
          swaps++;
        }
      }
    }
    for (int i = 0; i < _arrayDataChest.Count; i++)
    {
      SetChest(_arrayDataChest[i]);
    }
  }

  /// <summary>
  /// Unlike SetData, this uses the given list as it is, with no sort, and keeps a reference to it.
  /// </summary>
  public void SetDataCopy(int towerCount, List<DataLineChest> arrayDataChest)
  {
    _towerCount = towerCount;

    _arrayTowers = new List<DataTower>();
    for (int i = 0; i < towerCount; i++)
    {
      _arrayTowers.Add(DataTower.Create(i));
    }

    _arrayDataChest = arrayDataChest;
    for (int i = 0; i < _arrayDataChest.Count; i++)
    {
      SetChest(_arrayDataChest[i]);
    }
  }

  /// <summary>
  /// Splits the level into equal tower ranges and puts the chest on the first free tower from the
  /// range containing its percent. With 4 towers the ranges are (0,0.25], (0.25,0.5] and so on, so
  /// 50 percent lands on tower 1 and 100 percent on tower 3. If tower 1 already has a chest, towers
  /// 2 and 3 are tried in turn. When none is free, or the percent is 0 or below, the chest is not
  /// placed.
  /// </summary>
  private void SetChest(DataLineChest dataLineChest)
  {
    float scaleLine = 1.0f / _arrayTowers.Count;
    float startValue;
    float endValue;
    float percent = dataLineChest.Percent / 100.0f;
    for (int i = 0; i < _arrayTowers.Count; i++)
    {
      startValue = i * scaleLine;
      endValue = (i + 1) * scaleLine;
      if ((startValue < percent) && (percent <= endValue || i == _arrayTowers.Count - 1))
      {
        for (int j = i; j < _arrayTowers.Count; j++)
        {
          if (!_arrayTowers[j].HasChest)
          {
            _arrayTowers[j].SetChest(dataLineChest.ChestID);
            return;
          }
        }
        break;
      }
    }
  }

  public List<DataLineChest> ArrayDataChest
  {
    get
    {
      return _arrayDataChest;
    }
  }

  public int Level
  {
    get
    {
      return _level;
    }
  }

  public List<DataTower> ArrayTowers
  {
    get
    {
      return _arrayTowers;
    }
  }

  public int TowerCount
  {
    get
    {
      return _towerCount;
    }
  }
}

/// <summary>
/// One tower in a level, holding at most one chest and whether it was collected.
/// </summary>
[Serializable]
public class DataTower
{
  [SerializeField] private int _towerIndex;
  [SerializeField] private Chests _chestID;
  [SerializeField] private bool _chestTaken;

  public DataTower()
  {
  }

  static public DataTower Create(int towerIndex)
  {
    DataTower dataTower = new DataTower();
    dataTower._towerIndex = towerIndex;
    return (dataTower);
  }

  public void SetChest(Chests chestID)
  {
    _chestID = chestID;
  }

  public int TowerIndex
  {
    get
    {
      return _towerIndex;
    }
  }

  public Chests ChestID
  {
    get
    {
      return _chestID;
    }
  }

  /// <summary>
  /// Chests.NO marks a tower without a chest.
  /// </summary>
  public bool HasChest
  {
    get
    {
      return (_chestID == Chests.NO) ? false : true;
    }
  }

  public bool ChestTaken
  {
    get
    {
      return _chestTaken;
    }
    set
    {
      _chestTaken = value;
    }
  }
}

/// <summary>
/// Run state for the player's current level. It reads the level from ManagerGame and saves taken
/// chests under "ChestTaken_" plus the tower index.
/// </summary>
[Serializable]
public class DataCurrentLevel
{
  [SerializeField] private DataLevel _dataLevel;
  [SerializeField] private int _currentTowerIndex;

  public DataCurrentLevel()
  {
  }

  static public DataCurrentLevel Create()
  {
    DataCurrentLevel dataCurrentLevel = new DataCurrentLevel();
    dataCurrentLevel.Init();
    return dataCurrentLevel;
  }

  /// <summary>
  /// Loads the level matching the saved PlayerLevel and restores which chests were taken. The keys
  /// carry no level number, so they refer to whichever level is current. Towers without a chest are
  /// always reset to not taken.
  /// </summary>
  public void Init()
  {
    int currentLevel = PlayerPrefs.GetInt("PlayerLevel");
    _dataLevel = ManagerGame.Instance.GetDataLevel(currentLevel);

    DataTower dataTower;
    for (int i = 0; i < _dataLevel.ArrayTowers.Count; i++)
    {
      dataTower = _dataLevel.ArrayTowers[i];
      if (dataTower.HasChest)
      {
        dataTower.ChestTaken = (PlayerPrefs.GetInt("ChestTaken_" + dataTower.TowerIndex) == 1) ? true : false;
      }
      else
      {
        dataTower.ChestTaken = false;
      }
    }
  }

  public void NewGame()
  {
    _currentTowerIndex = 0;
  }

  /// <summary>
  /// Moves to the next tower and returns true once the index reaches the tower count. With 4
  /// towers, the fourth kill makes the index 4 and returns true.
  /// </summary>
  public bool AddKill()
  {
    _currentTowerIndex++;
    if (_currentTowerIndex >= _dataLevel.TowerCount)
    {
      return true;
    }
    return false;
  }

  public int CurrentTowerIndex
  {
    get
    {
      return _currentTowerIndex;
    }
  }

  /// <summary>
  /// Marks and saves a taken chest only if the tower actually has one; the index must be within the
  /// tower list.
  /// </summary>
  public void TakeTowerChest(int towerIndex)
  {
    if (_dataLevel.ArrayTowers[towerIndex].HasChest)
    {
      _dataLevel.ArrayTowers[towerIndex].ChestTaken = true;
      PlayerPrefs.SetInt("ChestTaken_" + towerIndex, 1);
    }
  }

  /// <summary>
  /// Resets taken flags and deletes the saved keys, but only for towers that hold a chest, since
  /// only those keys are ever written.
  /// </summary>
  public void ClearAll()
  {
    DataTower dataTower;
    for (int i = 0; i < _dataLevel.ArrayTowers.Count; i++)
    {
      dataTower = _dataLevel.ArrayTowers[i];
      dataTower.ChestTaken = false;
      if (dataTower.HasChest)
      {
        PlayerPrefs.DeleteKey("ChestTaken_" + dataTower.TowerIndex);
      }
    }
  }

  /// <summary>
  /// Clears the old level's taken flags before switching. If no data exists for that level, it
  /// returns false and leaves the current level and its flags as they were.
  /// </summary>
  public bool SetNewLevel(int level)
  {
    DataLevel dataNewLevel = ManagerGame.Instance.GetDataLevel(level);
    if (dataNewLevel != null)
    {
      ClearAll();
      _dataLevel = dataNewLevel;
      return true;
    }
    return false;
  }

  public int Level
  {
    get
    {
      return _dataLevel.Level;
    }
  }

  public DataLevel CurrentDataLevel
  {
    get
    {
      return _dataLevel;
    }
  }

  public List<DataTower> ArrayTowers
  {
    get
    {
      return _dataLevel.ArrayTowers;
    }
  }

  public int TowerCount
  {
    get
    {
      return _dataLevel.TowerCount;
    }
  }
}

/// <summary>
/// Loadout of an opponent: character, wand and spell.
/// </summary>
[Serializable]
public class DataEnemy
{
  [SerializeField] private Chars _charID;
  [SerializeField] private Wands _wandID;
  [SerializeField] private Spells _spellID;

  public DataEnemy()
  {
  }

  static public DataEnemy Create(Chars charID, Wands wandID, Spells spellID)
  {
    DataEnemy dataEnemy = new DataEnemy();
    dataEnemy._charID = charID;
    dataEnemy._wandID = wandID;
    dataEnemy._spellID = spellID;
    return dataEnemy;
  }

  public Chars CharID
  {
    get
    {
      return _charID;
    }
  }

  public Wands WandID
  {
    get
    {
      return _wandID;
    }
  }

  public Spells SpellID
  {
    get
    {
      return _spellID;
    }
  }
}

/// <summary>
/// An in-app offer with the rewards it grants. _isSpecial and _arrayDataPrice are private without
/// SerializeField, so Unity does not serialize them.
/// </summary>
[Serializable]
public class DataInAppAction
{
  [SerializeField] private InAppProduct _product;
  [SerializeField] private string _inAppActionID;
  private bool _isSpecial;
  private List<DataPrice> _arrayDataPrice;

  public DataInAppAction() { }

  static public DataInAppAction Create(InAppProduct product, bool isSpecial = false)
  {
    DataInAppAction dataInAppAction = new DataInAppAction();
    dataInAppAction._product = product;
    dataInAppAction._isSpecial = isSpecial;

    // The action ID is the last dot-separated part of the store product ID, for example
    // "com.game.pack1" gives "pack1". An ID without dots is used whole.
    char[] charSeparators = new char[] { '.' };
    string adID = InAppValue.GetInApp(product).InAppID;
    string[] arrayData = adID.Split(charSeparators);
    dataInAppAction._inAppActionID = arrayData[arrayData.Length - 1];

    dataInAppAction._arrayDataPrice = new List<DataPrice>();
    return dataInAppAction;
  }

  public void AddDataPrice(RewardTypes rewardType, RewardValues rewardValuesID, int value)
  {
    _arrayDataPrice.Add(DataPrice.Create(rewardType, rewardValuesID, value));
  }

  public bool IsSpecial { get { return _isSpecial; } }

  /// <summary>
  /// Queries ManagerPurchase on every read rather than caching the result.
  /// </summary>
  public bool IsPurchased
  {
    get
    {
      DataInApp dataInApp = ManagerPurchase.Instance.GetDataInApp(_product);
      return dataInApp.Purchased();
    }
  }

  public string LocalizedPrice
  {
    get
    {
      DataInApp dataInApp = ManagerPurchase.Instance.GetDataInApp(_product);
      return dataInApp.localizedPrice;
    }
  }

  public InAppProduct product
  {
    get
    {
      return _product;
    }
  }

  public string InAppActionID
  {
    get
    {
      return _inAppActionID;
    }
  }

  public List<DataPrice> ArrayDataPrice { get { return _arrayDataPrice; } }
}

/// <summary>
/// A shop pack identified by its ShopCoins ID, with the coin and crystal amounts it gives.
/// </summary>
[Serializable]
public class DataShopCoins
{
  public ShopCoins shopCoinsID;
  public int coins;
  public int crystals;

  public DataShopCoins() { }

  static public DataShopCoins Create(ShopCoins shopCoinsID, int coins, int crystals)
  {
    DataShopCoins data = new DataShopCoins();
    data.shopCoinsID = shopCoinsID;
    data.coins = coins;
    data.crystals = crystals;
    return data;
  }

  public void SetData(int coins, int crystals)
  {
    this.coins = coins;
    this.crystals = crystals;
  }
}


/// <summary>
/// Pairs a chest type with its possibility value for ad rewards.
/// </summary>
[Serializable]
public class DataChestsForAds
{
  public Chests chestID;
  public int possibility;
  public DataChestsForAds()
  {
  }

  static public DataChestsForAds Create(Chests chestID, int possibility)
  {
    DataChestsForAds dataChestsForAds = new DataChestsForAds();
    dataChestsForAds.chestID = chestID;
    dataChestsForAds.possibility = possibility;
    return dataChestsForAds;
  }
}
