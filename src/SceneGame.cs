/*
 * Runs one play session of the duel screen: it loads a location background, places the player and
 * spawns enemies on towers one at a time from the current level's tower list, and drives a
 * per-frame state machine that walks the player between towers, turns touch events into aiming and
 * shooting, and culls enemies that scroll off the left edge. Player callbacks report hits and
 * finished shots, and those reports pay coins, advance live tasks, award chests, raise the level,
 * or lead to game over. Game over hands off to the finish scene, whose callback can start a new
 * game or revive. Enemies are pooled: active ones sit in one list with the current target first,
 * and released ones wait in a second list for reuse. A first-play tutorial runs with one fixed
 * enemy outside that pool until a hit marks it done in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class SceneGame : MonoBehaviour {
    public GameObject GO_Content;
    public GameObject Image_Shadow;
    public GameObject UI_Game;
    public GameObject UI_Start;
    public GameObject UI_GameParams;
    public GameObject prefabItem2X;
    public SceneFinish sceneFinish;
    /// <summary>
    /// Static, so every instance shares it; world units per second used by all three scrolling
    /// states in Update.
    /// </summary>
    public static float MoveSpeed = 40; //rate

    public Transform Point_Tower_BottomLeft;
    public Transform Point_Tower_TopLeft;
    public Transform Point_Tower_BottomRight;
    public Transform Point_Tower_TopRight;
    public PanelScore Panel_Score;
    public PanelChestsButton Panel_Chests;
    public PanelCoins Panel_Coins;
    public PanelBoosts Panel_Boosts;
    public PanelLevel Panel_Level;
    public PanelLevelUp Panel_LevelUp;
    public ItemHeadShot Item_HeadShot;
    public PanelTask Panel_Task;

    public Transform TrCamera;
    /// <summary>
    /// Horizontal gap between camera and player at start-up, kept while walking so the camera
    /// trails the player by a fixed amount.
    /// </summary>
    float _cameraPlayerDiffWidth;
    /// <summary>
    /// Extra camera lead equal to the replay offset; Update scales it down to zero as the walk
    /// finishes.
    /// </summary>
    float _cameraPlayerDiffWidthAdditional;
    public float replayXOffsetTotal;
    /// <summary>
    /// Distance the player starts left of Point_PlayerDefault on a new game or revive, copied from
    /// replayXOffsetTotal.
    /// </summary>
    float _replayXOffsetCount;
    /// <summary>
    /// Distance still to walk in START, TONEXT or REPLAY; Update moves the player while it is above
    /// zero and switches to GAME when it reaches zero.
    /// </summary>
    float _scrollWidth;
    public GameState gameState;
    /// <summary>
    /// Index into CurrentLevel.ArrayTowers of the most recently spawned enemy; -1 means none
    /// spawned, because CreateEnemyInstance increments before reading.
    /// </summary>
    int _lastTowerIndex;
    /// <summary>
    /// Touch handshake between input events and Update: 1 is set on touch down and consumed to 2
    /// when aiming starts, and 3 is set on touch up and consumed to 4 when the shot is fired.
    /// </summary>
    int _touchState;
    /// <summary>
    /// Consecutive head shots; a body hit or game over resets it, and it drives the head-shot
    /// bonus.
    /// </summary>
    int _headShots;

    public Transform Point_PlayerDefault;
    public GameObject prefabEnemy;
    public ItemPlayer itemPlayer;
    public ItemShield Item_Shield;
    public GameObject Item_CoinsText;
    /// <summary>
    /// Enemies currently on screen, oldest first; index 0 is always treated as the one being
    /// fought.
    /// </summary>
    public List<ItemEnemy> _arrayItemEnemy;
    /// <summary>
    /// Pool of released enemies that CreateEnemy reuses before instantiating a new prefab.
    /// </summary>
    public List<ItemEnemy> _arrayItemEnemyLib;

    public BaseBackground background;
    public DataLevel dataLevel;
    public DataLocation dataLocation;
    public CoinParticles coinParticles;
    public GameObject prefabChest;

    public GameObject prefabPanelBoostsInGame;
    private PanelBoostsInGame _panelBoostsInGame;
    public GameTutorial Game_Tutorial;

    public bool levelUpped;

    //--------------------------------------
    // A-Main
    //--------------------------------------
    //Set as a singleton
    private static SceneGame _instance;
    public static SceneGame Instance {
        get { return _instance; }
    }


    void Awake() {
        // A second scene object destroys its own GameObject, but the static reference is still
        // moved to it on the next line.
        if (_instance != null && _instance != this) {
            Destroy(gameObject);
        }

        _instance = this;
        // The finish scene starts hidden; only GameOver activates it.
        sceneFinish.Hide();
    }

    int _soundIDBackground;

    //--------------------------------------
    // B-Gameplay
    //--------------------------------------
    void Start() {
        ManagerAds.Instance.ShowBanner();
        // Counts entries into this scene on the shared game manager.
        ManagerGame.gameStage++;
        UI_Start.SetActive(true);
        UI_GameParams.SetActive(true);
        // The main camera transform is cached here and moved directly by Update during walking
        // states.
        TrCamera = Camera.main.transform;
        // Example: camera at x 4 and default player point at x 1 give a gap of 3, which Update
        // keeps between player and camera.
        _cameraPlayerDiffWidth = TrCamera.position.x - Point_PlayerDefault.position.x;
        _touchState = 0;
        _arrayItemEnemy = new List<ItemEnemy>();
        _arrayItemEnemyLib = new List<ItemEnemy>();
        // The finish scene reports the player's choice as a string: "Replay" restarts from a fresh
        // level run, and "Continue" revives at the current tower.
        StartCoroutine(sceneFinish.SetCallback((action => {
            if (action == "Replay") {
                UI_Start.SetActive(false);
                NewGame();
            } else if (action == "Continue") {
                Revive();
            }
        })));
        // Coin particles call back on arrival so the coin counter refreshes only after the
        // animation reaches it.
        StartCoroutine(coinParticles.SetCallback((() => { Panel_Coins.UpdateContent(true); })));
        // With parameter testing off, play starts at once; otherwise the start and parameter
        // panels stay up until the start button calls the trigger below.
        if (!GameParams.Instance.usingParams) {
            Trigger_ButtonClick_Start();
        }

        PanelDoorGlobal.Instance.Open(true);
    }

    /// <summary>
    /// Loads the location first because both NewGame and TutorialGame read the background's stand
    /// prefabs and the location's wand state.
    /// </summary>
    public void Trigger_ButtonClick_Start() {
        UI_Start.SetActive(false);
        UI_GameParams.SetActive(false);

        if (GameParams.Instance.usingParams) {
            LoadScene(GameParams.Instance.locationID);
        } else {
            LoadScene(ManagerGame.Instance.CurrentLocation.LocationID);
        }

        // A stored 1 means the tutorial was finished earlier; any other value, including a missing
        // key, runs the tutorial.
        if (PlayerPrefs.GetInt("TutorialDone") == 1) {
            NewGame();
        } else {
            TutorialGame();
        }
    }

    /// <summary>
    /// Resets level, player and HUD, makes sure the right location is loaded, spawns the first
    /// enemy, and places the player left of the default point so the intro walk covers the scene
    /// width plus the replay offset.
    /// </summary>
    public void NewGame() {
        levelUpped = false;
        // Set to -1 so the next CreateEnemyInstance spawns tower 0.
        _lastTowerIndex = -1;
        ManagerGame.Instance.CurrentLevel.NewGame();
        ManagerGame.Instance.Player.NewGame();
        Panel_Boosts.Activate();
        Panel_Chests.UpdateChestCount();
        Panel_Score.Activate();
        Panel_Level.SetData(ManagerGame.Instance.CurrentLevel.CurrentDataLevel);
        Panel_Task.Hide();
        Panel_Chests.ToGame();

        if (GameParams.Instance.usingParams) {
            // The background is reloaded only when no location is loaded yet or the loaded one
            // differs from the wanted one; otherwise the existing background is kept.
            if (dataLocation == null || dataLocation.LocationID != GameParams.Instance.locationID) {
                LoadScene(GameParams.Instance.locationID);
                CreateEnemyInstance();
            } else {
                CreateEnemyInstance();
            }
        } else {
            if (dataLocation == null || dataLocation.LocationID != ManagerGame.Instance.CurrentLocation.LocationID) {
                LoadScene(ManagerGame.Instance.CurrentLocation.LocationID);
                CreateEnemyInstance();
            } else {
                CreateEnemyInstance();
            }
        }

        // The task panel is shown only while the live task is active or idle, and its animation is
        // delayed by a second to follow the intro fade.
        if (ManagerGame.Instance.CurrentLocation.DataLiveTask.State == TaskState.ACTIVE || ManagerGame.Instance.CurrentLocation.DataLiveTask.State == TaskState.IDLE) {
            Panel_Task.SetData(ManagerGame.Instance.CurrentLocation.DataLiveTask);
            ManagerTime.Instance.Delay(1f, () => { Panel_Task.Animate(6); });
        } else {
            Panel_Task.Hide();
        }

        _replayXOffsetCount = replayXOffsetTotal;
        // Example: replay offset 3 and default x 1 place the player at x -2, so the START walk
        // first covers those 3 units.
        Vector3 tempPos = new Vector3(Point_PlayerDefault.position.x - _replayXOffsetCount, Point_PlayerDefault.position.y, Point_PlayerDefault.position.z);
        if (GameParams.Instance.usingParams) {
            LoadNewPlayer(tempPos, GameParams.Instance.playerCharID, GameParams.Instance.playerWandID, GameParams.Instance.playerSpellID);
        } else {
            var wandID = ManagerGame.Instance.GetCharByID(ManagerGame.Instance.Player.CharID).CurrentWandID;
            LoadNewPlayer(tempPos, ManagerGame.Instance.Player.CharID, wandID, ManagerGame.Instance.Player.SpellID);
        }

        // Total walk before the first fight; the START branch of Update counts it down.
        _scrollWidth = ManagerParams.SceneWidth + _replayXOffsetCount;
        _cameraPlayerDiffWidthAdditional = _replayXOffsetCount;
        _touchState = 0;
        _headShots = 0;

        //Animations
        Animate(1);
    }


    /// <summary>
    /// Starts the tutorial: HUD without boosts or level panel, a single tutorial enemy, the player
    /// placed at the default point, and play begins directly in GAME with no intro walk.
    /// </summary>
    public void TutorialGame() {
        levelUpped = false;
        _lastTowerIndex = -1;
        Panel_Boosts.Hide();
        Panel_Chests.UpdateChestCount();
        Panel_Score.Activate();
        Panel_Level.Hide();
        Panel_Task.Hide();
        Panel_Chests.ToGame();
        TutorialEnemy();

        Vector3 tempPos = new Vector3(Point_PlayerDefault.position.x , Point_PlayerDefault.position.y, Point_PlayerDefault.position.z);
        var wandID = ManagerGame.Instance.GetCharByID(ManagerGame.Instance.Player.CharID).CurrentWandID;
        // Clears any previous player before loading, since a missed tutorial shot calls this
        // method again.
        itemPlayer.UnloadAll();
        LoadNewPlayer(tempPos, ManagerGame.Instance.Player.CharID, wandID, ManagerGame.Instance.Player.SpellID);

        // Uses whatever replay offset the last NewGame or revive left; on the first run it is
        // still zero.
        _scrollWidth = ManagerParams.SceneWidth + _replayXOffsetCount;
        _cameraPlayerDiffWidthAdditional = _replayXOffsetCount;
        _touchState = 0;
        _headShots = 0;
        gameState = GameState.GAME;
        background.speedScale = 1f;
        itemPlayer.SetCharacterState(CharAnimationState.Idle);

        // Makes CallBackPlayer and Trigger_TouchDown take the tutorial branches.
        tutorialMode = true;
        Game_Tutorial.SetStage(1);
    }

    ItemEnemy _itemEnemyTutorial;

    /// <summary>
    /// Places the tutorial enemy at the centre of the tower area: the midpoint of the bottom-left
    /// and bottom-right x values, and the midpoint of the two top y values.
    /// </summary>
    void TutorialEnemy() {
        float posX = (Point_Tower_BottomLeft.position.x + Point_Tower_BottomRight.position.x) / 2;
        float posY = (Point_Tower_TopLeft.position.y + Point_Tower_TopRight.position.y) / 2;

        // Always uses the first enemy stand, so the tutorial layout is the same each time.
        GameObject prefabStand = background.arrayPrefabEnemyStand[0];
        GameObject standObject = Instantiate(prefabStand, transform);
        ItemStand tempStand = standObject.GetComponent<ItemStand>();
        Chars charID = Chars.voldemort;
        DataChar dataChar = ManagerGame.Instance.GetCharByID(charID);
        Wands wandID = dataChar.CurrentWandID;
        Spells spellID = dataChar.DefaultSpellID;


        // The tutorial enemy comes from the pool but is not added to _arrayItemEnemy, so Update
        // ticks it separately and RemoveAllTowers never touches it.
        _itemEnemyTutorial = CreateEnemy();
        _itemEnemyTutorial.SetWandState(dataLocation.WandState);
        _itemEnemyTutorial.Activate(new Vector3(posX, posY , 0), charID, wandID, spellID, tempStand);
    }

    void TutorialEnemyRemove() {
        // Unloads the tutorial enemy, returns it to the pool and drops the reference, so Update
        // stops calling its EnterFrame and the next CreateEnemy reuses it.
        if (_itemEnemyTutorial != null) {
            _itemEnemyTutorial.RemoveStand();
            _itemEnemyTutorial.UnloadAll();
            _arrayItemEnemyLib.Add(_itemEnemyTutorial);
            _itemEnemyTutorial = null;
        }
        
    }

    public bool tutorialMode;
    /// <summary>
    /// Storing the flag makes later starts skip the tutorial; stage -1 is passed to close the
    /// tutorial overlay.
    /// </summary>
    public void TutorialDone() {
        tutorialMode = false;
        PlayerPrefs.SetInt("TutorialDone", 1);
        Game_Tutorial.SetStage(-1);
    }

    /// <summary>
    /// Called from the finish scene's "Continue": records the coin sink for analytics, rebuilds the
    /// HUD, respawns enemies near the tower where the player fell, and replays the walk-in.
    /// </summary>
    public void Revive() {
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coins", ManagerGame.Instance.ReviveCoins,
            "revive", "revive_" + ManagerGame.Instance.Player.ReviveCount);
        ManagerGame.Instance.Player.AddRevive();
        // Lowering the index by two makes the immediate CreateEnemyInstance spawn one tower below
        // the last, and the one at the end of the walk spawn the last tower again; example: last
        // index 5 gives 3, then spawns at 4 and 5.
        _lastTowerIndex-=2;
        //UI
        sceneFinish.Hide();
        Panel_Chests.ToGame();
        Panel_Chests.UpdateChestCount();
        Panel_Score.Show();
        Panel_Level.SetToGameState(true);

        // The enemy is placed from the camera's current position, before the walk moves the
        // camera.
        CreateEnemyInstance();
        Panel_Boosts.Activate();

        _replayXOffsetCount = replayXOffsetTotal;
        Vector3 tempPos = new Vector3(Point_PlayerDefault.position.x - _replayXOffsetCount, Point_PlayerDefault.position.y,
            Point_PlayerDefault.position.z);
        if (GameParams.Instance.usingParams) {
            LoadNewPlayer(tempPos, GameParams.Instance.playerCharID, GameParams.Instance.playerWandID,
                GameParams.Instance.playerSpellID);
        } else {
            var wandID = ManagerGame.Instance.GetCharByID(ManagerGame.Instance.Player.CharID).CurrentWandID;
            LoadNewPlayer(tempPos, ManagerGame.Instance.Player.CharID, wandID, ManagerGame.Instance.Player.SpellID);
        }

        _scrollWidth = ManagerParams.SceneWidth + _replayXOffsetCount;
        _cameraPlayerDiffWidthAdditional = _replayXOffsetCount;

        // START makes Update walk the player over _scrollWidth and spawn the next enemy when the
        // walk ends.
        gameState = GameState.START;
        itemPlayer.SetCharacterState(CharAnimationState.Walk);
    }

    /// <summary>
    /// Stops play, clears all tower enemies and the player, saves boost values, and opens the
    /// finish scene with the current score.
    /// </summary>
    public void GameOver() {
        _headShots = 0;
        gameState = GameState.FINISH;
        Panel_Boosts.Hide();
        UI_Start.SetActive(false);
        UI_GameParams.SetActive(false);
        // Towers go back into the pool here, so a revive or new game starts with no active
        // enemies.
        RemoveAllTowers();
        itemPlayer.UnloadAll();
        Panel_Level.Animate(2);
        ManagerGame.Instance.Player.SaveBoostValues();
        // The score panel is hidden while a live task is active or idle, and shown in all other
        // cases.
        if (dataLocation.DataLiveTask.State == TaskState.ACTIVE || dataLocation.DataLiveTask.State == TaskState.IDLE) {
            Panel_Score.Hide();
        } else {
            Panel_Score.Show();
        }
        Panel_Level.SetToFinishState();

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("CurrentScore", ManagerGame.Instance.Player.CurrentScore);
        sceneFinish.Activate(dict);
    }

    //--------------------------------------
    // C-Visual
    //--------------------------------------
    public void Animate(int anim) {
        if (anim == 1) {
            //game intro
            Panel_Score.GetComponent<FadeAnimator>().FadeIn(5);
            Panel_Chests.GetComponent<FadeAnimator>().FadeIn(5);
            Panel_Coins.GetComponent<FadeAnimator>().FadeIn(5);
            Panel_Boosts.GetComponent<FadeAnimator>().FadeIn(5);
            Panel_Level.Animate(3);

            ManagerTime.Instance.Delay(1, () => {
                gameState = GameState.START;
                itemPlayer.SetCharacterState(CharAnimationState.Walk);
            });
        }
    }

    //--------------------------------------
    // D-Data
    //--------------------------------------
    private void LoadScene(string locationID) {
        dataLocation = ManagerGame.Instance.GetLocationByID(locationID);
        // Player wand visuals follow the location's wand state; enemies take the same state when
        // spawned.
        itemPlayer.SetWandState(dataLocation.WandState);

        // The old background is destroyed before the new one is instantiated, so only one
        // background exists at a time.
        if (background != null) {
            Destroy(background.gameObject);
            background = null;
        }

        // The prefab is looked up by name under Resources, so every location needs a background
        // prefab named after its ID.
        GameObject prefab = Resources.Load<GameObject>("Locations/Prefabs/Background_" + locationID);
        var backgroundObject = Instantiate(prefab, transform);
        backgroundObject.transform.position = new Vector3(-6.21f, -11.04f, 0);
        background = backgroundObject.GetComponent<BaseBackground>();
        // Gives the background the camera's x at load time as its reference for later
        // FallowCameraX calls.
        background.SetCameraOffset(Camera.main.transform.position.x);
        background.Activate();
        GameMusic.Instance.PlayMusic(locationID);
    }

    /// <summary>
    /// Picks a random player stand from the current background and activates the player on it; this
    /// needs a loaded background with at least one player stand.
    /// </summary>
    public void LoadNewPlayer(Vector3 position, Chars charID, Wands wandID, Spells spellID) {
        int index = Random.Range(0, background.arrayPrefabPlayerStand.Count);
        GameObject prefabStand = background.arrayPrefabPlayerStand[index];
        GameObject standObject = Instantiate(prefabStand, transform);
        ItemStand tempItemStand = standObject.GetComponent<ItemStand>();

        // Tall tower stands lift the player by 0.3 units so the character stands on top.
        if (tempItemStand.standType == StandType.TallTower) {
            position.y += 0.3f;
        }

        itemPlayer.Activate(position, charID, wandID, spellID, tempItemStand);
    }

    void UnloadScene() {
        if (background != null) Destroy(background.gameObject);
        background = null;
    }

    /// <summary>
    /// Walks the list backwards so RemoveAt does not shift the items still to visit; each enemy
    /// loses its chest and stand and goes back to the pool.
    /// </summary>
    void RemoveAllTowers() {
        if (_arrayItemEnemy != null) {
            ItemEnemy tempItemEnemy;
            for (int i = _arrayItemEnemy.Count - 1; 0 <= i; i--) {
                tempItemEnemy = _arrayItemEnemy[i];
                if (tempItemEnemy.rewardChest != null) {
                    tempItemEnemy.rewardChest.Clear();
                    tempItemEnemy.rewardChest = null;
                }
                tempItemEnemy.UnloadAll();
                tempItemEnemy.RemoveStand();

                //array transfer
                _arrayItemEnemy.RemoveAt(i);
                _arrayItemEnemyLib.Add(tempItemEnemy);

            }
        }
    }

    /// <summary>
    /// Reuses the first pooled enemy when one exists and instantiates the prefab only when the pool
    /// is empty; the caller must add it to a list or keep it.
    /// </summary>
    ItemEnemy CreateEnemy() {
        ItemEnemy tempItemEnemy;

        if (_arrayItemEnemyLib.Count == 0) {
            var enemyObject = Instantiate(prefabEnemy, transform);
            tempItemEnemy = enemyObject.GetComponent<ItemEnemy>();
        } else {
            tempItemEnemy = _arrayItemEnemyLib[0];
            _arrayItemEnemyLib.RemoveAt(0);
        }

        return tempItemEnemy;
    }

    /// <summary>
    /// Spawns the enemy for the next tower past the right edge of the camera, at a random spot
    /// whose width is limited for new players, and attaches a chest when that tower still holds
    /// one.
    /// </summary>
    void CreateEnemyInstance() {
        _lastTowerIndex++;
        // Past the last tower of the level nothing spawns, though the index has still moved.
        if (ManagerGame.Instance.CurrentLevel.ArrayTowers.Count <= _lastTowerIndex) {
            return;
        }

        // Starts from the camera's right edge.
        float X = Camera.main.transform.position.x + ManagerParams.CameraHalfWidth;

        //Control Difficulty
        int totalKills = PlayerPrefs.GetInt("TotalKills");
        // Difficulty scaling on the spawn spread: the first kill gets 30 percent and the second 50
        // percent of the tower range, and later kills the full range.
        float addX = 1;
        if (totalKills == 0) {
            addX = 0.3f;
        } else if (totalKills == 1) {
            addX = 0.5f;
        }

        // Example: camera x 10, half width 5 and bottom-left local x 1 give X = 10 + 5 + 5 + 1 =
        // 21.
        X += ManagerParams.CameraHalfWidth + Point_Tower_BottomLeft.localPosition.x;
        float rangeX = Point_Tower_BottomRight.localPosition.x - Point_Tower_BottomLeft.localPosition.x;
        // Example: bottom-right local x 4 gives rangeX 3; with addX 0.3, randomX falls between 0
        // and 0.9.
        float randomX = Random.Range(0, rangeX * addX);
        X = X + randomX;

        //Random of Y according with Random of X
        float diffYLeft = Mathf.Abs(Point_Tower_TopLeft.position.y - Point_Tower_BottomLeft.position.y);
        float diffYRight = Mathf.Abs(Point_Tower_TopRight.position.y - Point_Tower_BottomRight.position.y);
        float minY = Point_Tower_BottomLeft.position.y;

        // The farther right the enemy lands, the higher it may go; example: randomX 0.9 of rangeX
        // 3 with both height spans 2 gives an upper bound of minY + 4 × 0.3 = minY + 1.2.
        float minYAdd = minY + (diffYLeft + diffYRight) * (randomX / rangeX);

        float Y = Random.Range(minY, minYAdd);

        int index = Random.Range(0, background.arrayPrefabEnemyStand.Count);
        GameObject prefabStand = background.arrayPrefabEnemyStand[index];
        GameObject standObject = Instantiate(prefabStand, transform);
        ItemStand tempStand = standObject.GetComponent<ItemStand>();

        Chars charID;
        if (GameParams.Instance.usingParams) {
            charID = GameParams.Instance.enemyCharID;
        } else {
            // Without parameter testing the location decides the enemy order.
            charID = dataLocation.GetNextEnemy();
        }
        
        DataChar dataChar = ManagerGame.Instance.GetCharByID(charID);
        Wands wandID = dataChar.CurrentWandID;
        
        Spells spellID = dataChar.DefaultSpellID;


        ItemEnemy tempItemEnemy = CreateEnemy();
        // Wand state is set before Activate so the enemy starts with the location's wand look.
        tempItemEnemy.SetWandState(dataLocation.WandState);
        // Added last, so the earliest spawned enemy stays at index 0 as the current target.
        _arrayItemEnemy.Add(tempItemEnemy);

        tempItemEnemy.Activate(new Vector3(X, Y, 0), charID, wandID, spellID, tempStand);

        DataTower tempDataTower = ManagerGame.Instance.CurrentLevel.ArrayTowers[_lastTowerIndex];

        // Chests already taken on an earlier run are not spawned again.
        if (tempDataTower.HasChest && !tempDataTower.ChestTaken) {
            GameObject chestObject = Instantiate(prefabChest, transform);
            tempItemEnemy.rewardChest = chestObject.GetComponent<ItemChestToTake>();
            // The chest is placed at a fixed offset from the enemy's x.
            tempItemEnemy.rewardChest.SetChest(tempDataTower, tempItemEnemy.transform.position.x + ManagerParams.ChestPlaceUnderTower);
            // When the chest reports back, its callback is dropped and the chest counter
            // refreshed.
            StartCoroutine(tempItemEnemy.rewardChest.SetCallback((itemChestToTake => {
                itemChestToTake.RemoveCallBack();
                Panel_Chests.UpdateChestCount();
            })));
        }
    }

    public float CameraLeftX {
        // For an orthographic camera, orthographicSize times the aspect ratio is half the visible
        // width, so this is the world x of the left screen edge.
        get { return Camera.main.transform.position.x - Camera.main.orthographicSize * Screen.width / Screen.height; }
    }

    /// <summary>
    /// Starts the walk to the next tower: a full scene width at double background speed in TONEXT;
    /// Update spawns the next enemy when the walk ends.
    /// </summary>
    public void ScrollOne() {
        ManagerMessage.TimeStamp_RunStart();
        background.speedScale = 2;
        _scrollWidth = ManagerParams.SceneWidth;
        gameState = GameState.TONEXT;
        itemPlayer.SetCharacterState(CharAnimationState.Walk);
    }

    /// <summary>
    /// Hides the finish and in-game UI without running their closing animations.
    /// </summary>
    public void MakeBlankFinish() {
        Panel_Task.JustHide();
        Panel_Level.Hide();
        UI_Game.SetActive(false);
        Image_Shadow.SetActive(false);
        sceneFinish.JustHide();
    }

    /// <summary>
    /// Restores the UI hidden by MakeBlankFinish; the task panel returns only if it was active, and
    /// the shadow stays off on the Background_Sea location.
    /// </summary>
    public void NormalFinish() {
        if (Panel_Task.active) {
            Panel_Task.Show();
        }
        Panel_Level.Show();

        UI_Game.SetActive(true);
        if (dataLocation.LocationID != "Sea") { 
            Image_Shadow.SetActive(true); 
        }
        sceneFinish.Show();
    }

    /// <summary>
    /// Flies a task reward chest from the task panel to the chest icon; the chest is a child of the
    /// camera, so both points are converted into camera-local space and the flight stays on screen
    /// while the camera moves.
    /// </summary>
    private void TaskChestGo(Chests chestID) {
        ManagerSounds.PlayEffect("fx_success1");

        GameObject chestObject = Instantiate(prefabChest, Camera.main.transform);
        var rewardChest = chestObject.GetComponent<ItemChestToTake>();
        Vector3 fromPos = Camera.main.transform.InverseTransformPoint(Panel_Task.transform.position);
        rewardChest.SetChest(chestID, fromPos);
        // The reward is recorded for the live task before the animation, so it counts even if the
        // flight is interrupted.
        ManagerGame.Instance.Player.AddChestForTask(Panel_Task.dataLiveTask);
        fromPos = Camera.main.transform.InverseTransformPoint(Panel_Chests.GO_Icon.transform.position);
        rewardChest.AnimateAwardTask(fromPos);
        StartCoroutine(rewardChest.SetCallback((itemChestToTake => {
            rewardChest.Clear();
            Panel_Chests.UpdateChestCount();
        })));
    }

    public void CallBackEnemy(string message, ItemEnemy itemEnemy) {
        // Enemy reports are ignored unless play is in GAME.
        if (gameState != GameState.GAME) {
            return;
        }

        if (message == "Hit") {
        }
    }

    /// <summary>
    /// Handles player reports: "BulletHit" with "Body" or "Head" pays coins and advances the live
    /// task, and "BulletsFinished" with "Shield", "GameOver" or "Next" decides what follows a shot.
    /// </summary>
    public void CallBackPlayer(string message, string value, ItemBullet itemBullet = null) {
        if (message == "BulletHit") {
            // In the tutorial any hit pays a fixed 10 coins, then after two seconds the tutorial
            // ends and a normal game starts.
            if (tutorialMode) {
                int winCoins = 10;
                coinParticles.Activate(_itemEnemyTutorial.transform.position, winCoins, Panel_Coins.transform.position);
                ManagerGame.Instance.Player.AddCoinsFromHit(winCoins);
                itemBullet.HitBonus();
                Game_Tutorial.SetStage(3);
                ManagerTime.Instance.Delay(2f, () => {
                    itemPlayer.UnloadAll();
                    TutorialDone();
                    TutorialEnemyRemove();
                    NewGame();
                });
                return;
            }

            //A-Messages
            int totalKills = PlayerPrefs.GetInt("TotalKills");
            totalKills++;
            PlayerPrefs.SetInt("TotalKills", totalKills);

            // Assumes the hit enemy is the front one; there must be at least one active enemy.
            ItemEnemy itemEnemy = _arrayItemEnemy[0];

            //B-UI
            if (value == "Body") {
                // A body hit breaks the head-shot streak.
                _headShots = 0;

                // An active X2 boost doubles the coins and shows the 2X marker over the enemy.
                var x2Value = ManagerGame.Instance.Player.dataBoostX2.State == BoostState.ACTIVE ? 2 : 1;
                var winCoins = ManagerGame.Instance.GetWinCoins(HitPlace.BODY) * x2Value;
                if (x2Value == 2) {
                    var item2X = Instantiate(prefabItem2X);
                    item2X.GetComponent<Item2X>().Activate(itemEnemy.transform.position);
                }

                coinParticles.Activate(itemEnemy.transform.position, winCoins, Panel_Coins.transform.position);
                ManagerGame.Instance.Player.AddCoinsFromHit(winCoins);
            } else if (value == "Head") {
                _headShots++;

                var x2Value = ManagerGame.Instance.Player.dataBoostX2.State == BoostState.ACTIVE ? 2 : 1;

                Item_HeadShot.Activate(_headShots);
                if (x2Value == 2) {
                    var item2X = Instantiate(prefabItem2X);
                    item2X.GetComponent<Item2X>().Activate(itemEnemy.transform.position);
                }

                int winCoins;
                // Once the streak reaches BonusStartAt, the pay grows geometrically with the
                // streak.
                if (ManagerGame.Instance.BonusStartAt <= _headShots) {
                    itemBullet.HitBonus();
                    ManagerSounds.PlayEffect("fx_bonushit");

                    winCoins = ManagerGame.Instance.GetWinCoins(HitPlace.BONUS);
                    // Example: base bonus 10, multiplier 1.5 and a shotCount of 2 give 10 × 2.25 =
                    // 22.5 coins, then times x2Value.
                    int shotCount = _headShots - ManagerGame.Instance.BonusStartAt + 1;
                    float coinFloat = winCoins * Mathf.Pow(ManagerGame.Instance.BonusMult, shotCount);
                    coinFloat *= x2Value;

                    int bonusCoins = (int)coinFloat;
                    float diff = coinFloat - bonusCoins;
                    // Any fractional part rounds up; 22.5 becomes 23, and the floating text then
                    // shows +13 above the base 10.
                    if (0f < diff) {
                        bonusCoins++;
                    }

                    ItemCoinsText itemCoinsText = Instantiate(Item_CoinsText).GetComponent<ItemCoinsText>();
                    itemCoinsText.Activate(itemEnemy.transform.position, "+" + (bonusCoins - winCoins));

                    //Add Bonus Coins
                    ManagerGame.Instance.Player.AddCoinsFromHit(bonusCoins);
                } else {
                    itemBullet.HitBonus();
                    ManagerSounds.PlayEffect("fx_bonushit");

                    winCoins = ManagerGame.Instance.GetWinCoins(HitPlace.HEAD) * x2Value;
                    ManagerGame.Instance.Player.AddCoinsFromHit(winCoins);
                }

                // The particle count uses winCoins, which in the bonus branch is the base bonus
                // value, not the amount added to the player.
                coinParticles.Activate(itemEnemy.transform.position, winCoins, Panel_Coins.transform.position);
            }


            //Task Progress
            DataTaskLive taskLive = ManagerGame.Instance.CurrentLocation.DataLiveTask;
            // AddKill reports whether the task changed; only then is the panel refreshed and the
            // score briefly hidden to make room.
            bool change = taskLive.AddKill(itemEnemy.charID);

            if (change) {
                // Finishing the task also sends its chest flying to the chest icon.
                if (taskLive.State == TaskState.FINISHED) {
                    Panel_Task.UpdateContent();
                    Panel_Task.Animate(1);
                    Panel_Score.HideForTime(1.3f);
                    TaskChestGo(taskLive.ChestID);
                } else {
                    Panel_Task.UpdateContent();
                    Panel_Task.Animate(1);
                    Panel_Score.HideForTime(1.3f);
                }
            }
        } else if (message == "BulletsFinished") {
            if (value == "Shield") {
                // A shield ended the shot, so play returns to GAME for another try.
                gameState = GameState.GAME;
            } else if (value == "GameOver") {
                // A tutorial miss shows stage 2, then after a second rebuilds the tutorial enemy
                // and player for another attempt.
                if (tutorialMode) {
                    Game_Tutorial.SetStage(2);
                    ManagerTime.Instance.Delay(1f, () => {
                        TutorialEnemyRemove();
                        TutorialGame();
                    });
                    return;
                }
                //--------------------------------------

                ItemEnemy itemEnemy = _arrayItemEnemy[0];
                // Outside the tutorial the front enemy aims back at the player's centre.
                itemEnemy.AimAt(itemPlayer.Point_Center.position);
            } else if (value == "Next") {
                if (tutorialMode) {
                    return;
                }

                // WAITNEXT keeps the player ticking but accepts no input until ScrollOne switches
                // to TONEXT.
                gameState = GameState.WAITNEXT;
                ItemEnemy itemEnemy = _arrayItemEnemy[0];
                bool needAddTowerChest = itemEnemy.rewardChest != null;

                if (ManagerGame.Instance.Player.AddScore()) {
                }
                Panel_Score.UpdateScore(ManagerGame.Instance.Player.CurrentScore);

                // Example of level progress: tower index 3 of 10 towers gives 0.3.
                if (needAddTowerChest) {
                    float levelProgress =
                        (float) itemEnemy.rewardChest.dataTower.TowerIndex /
                        ManagerGame.Instance.CurrentLevel.ArrayTowers.Count;

                    ManagerGame.Instance.Player.AddChestForLevel(itemEnemy.rewardChest.dataTower.ChestID, ManagerGame.Instance.CurrentLevel.Level, levelProgress);
                    // The chest is marked taken in level data, so CreateEnemyInstance skips it on
                    // a later run of this level.
                    ManagerGame.Instance.CurrentLevel.TakeTowerChest(itemEnemy.rewardChest.dataTower.TowerIndex);

                    itemEnemy.rewardChest.AnimateAward(Panel_Chests.GO_Icon.transform.position);
                    Panel_Level.CheckTower(itemEnemy.rewardChest.dataTower.TowerIndex);
                    Panel_Level.UpdateChests();
                    itemEnemy.rewardChest = null;

                    // A true result from AddKill means the level is complete: the level is raised,
                    // tower data reset, and the first tower of the new level spawned at once.
                    if (ManagerGame.Instance.CurrentLevel.AddKill()) {
                        levelUpped = true;
                        Item_HeadShot.Hide();
                        
                        ManagerGame.Instance.LevelUp();
                        ManagerGame.Instance.CurrentLevel.NewGame();
                        Panel_LevelUp.Activate(ManagerGame.Instance.CurrentLevel.Level);

                        //Progress--
                        Panel_Level.LevelUp(ManagerGame.Instance.CurrentLevel.CurrentDataLevel);

                        // Reset so the spawn below uses tower 0 of the new level.
                        _lastTowerIndex = -1;
                        CreateEnemyInstance();
                        // Delays are longer on level-up, and longer again when a chest flies, so
                        // those animations play before the walk starts.
                        ManagerTime.Instance.Delay(1.9f, () => { ScrollOne(); });
                    } else {
                        ManagerTime.Instance.Delay(1.5f, () => { ScrollOne(); });
                    }

                    Panel_Level.UpdatePlayerPlace(ManagerGame.Instance.CurrentLevel.CurrentTowerIndex);
                } else {
                    if (ManagerGame.Instance.CurrentLevel.AddKill()) {
                        Item_HeadShot.Hide();
                        levelUpped = true;
                        
                        ManagerGame.Instance.LevelUp();
                        ManagerGame.Instance.CurrentLevel.NewGame();
                        Panel_LevelUp.Activate(ManagerGame.Instance.CurrentLevel.Level);
                        //Progress--
                        Panel_Level.LevelUp(ManagerGame.Instance.CurrentLevel.CurrentDataLevel);

                        _lastTowerIndex = -1;
                        CreateEnemyInstance();
                        ManagerTime.Instance.Delay(1.4f, () => { ScrollOne(); });
                    } else {
                        ManagerTime.Instance.Delay(0.7f, () => { ScrollOne(); });
                        Panel_Level.UpdatePlayerPlace(ManagerGame.Instance.CurrentLevel.CurrentTowerIndex);
                    }
                }
            }
        } else if (message == "GameOver") {
            // The short delay lets the final hit play out before the finish scene appears.
            ManagerTime.Instance.Delay(0.4f, () => { GameOver(); });
        }
    }

    //-------------------------------------
    // E-EventListeners
    //-------------------------------------
    public void Trigger_TouchDown() {
        // Only records the touch; Update starts aiming on the next frame while in GAME.
        _touchState = 1;
        if (tutorialMode) {
            Game_Tutorial.SetStage(-2);
        }
    }

    public void Trigger_TouchUp() {
        // Only records the release; Update fires on the next frame while in SHOOTING.
        _touchState = 3;
    }

    /// <summary>
    /// The in-game boosts panel is created once under GO_Content and reused, but is reactivated on
    /// every call.
    /// </summary>
    public PanelBoostsInGame CreatePanelBoosts() {
        if (_panelBoostsInGame == null) {
            var panelObject = Instantiate(prefabPanelBoostsInGame, GO_Content.transform);
            _panelBoostsInGame = panelObject.GetComponent<PanelBoostsInGame>();
        }
        _panelBoostsInGame.Activate();
        return _panelBoostsInGame;
    }


    //--------------------------------------
    // F-GameLoop
    //--------------------------------------
    void Update() {
        // Nothing updates until a state is set, nor after game over; the background and enemies
        // stop with it.
        if (gameState == default(GameState) || gameState == GameState.FINISH) {
            return;
        }
        // Active boosts count down while the run is on.
        ManagerGame.Instance.Player.EnterFrame();

        if (gameState == GameState.START) {
            float moveX = MoveSpeed * Time.deltaTime;
            // The three walking branches share this countdown: each frame moves MoveSpeed ×
            // deltaTime until _scrollWidth runs out.
            _scrollWidth -= moveX;
            if (_scrollWidth < 0) {
                // On overshoot the negative remainder trims the step, so the walk ends exactly;
                // example: 0.5 left and a step of 0.8 give -0.3, so the player moves 0.5.
                moveX += _scrollWidth;
                _scrollWidth = 0;
                gameState = GameState.GAME;
                // Arrival spawns the next tower enemy and returns the background and player to
                // their idle pace.
                CreateEnemyInstance();
                background.speedScale = 1;
                itemPlayer.SetCharacterState(CharAnimationState.Idle);
            }

            itemPlayer.EnterFrame(moveX);

            // The rate falls from 1 to 0 over the walk, so the replay offset lead fades out and
            // the camera settles at the normal gap; example: half the walk left gives half the
            // extra lead.
            float rate = _scrollWidth / (ManagerParams.SceneWidth + _replayXOffsetCount);
            TrCamera.position = new Vector3(itemPlayer.transform.position.x + _cameraPlayerDiffWidth + _cameraPlayerDiffWidthAdditional * rate, TrCamera.position.y, TrCamera.position.z);
        }
        else if (gameState == GameState.TONEXT) {
            float moveX = MoveSpeed * Time.deltaTime;
            _scrollWidth -= moveX;
            if (_scrollWidth < 0) {
                moveX += _scrollWidth;
                _scrollWidth = 0;
                gameState = GameState.GAME;
                CreateEnemyInstance();
                background.speedScale = 1;
                itemPlayer.SetCharacterState(CharAnimationState.Idle);
                ManagerMessage.TimeStamp_RunEnd();
            }

            itemPlayer.EnterFrame(moveX);
            // TONEXT walks only a scene width with no replay offset, so the camera keeps the plain
            // gap.
            TrCamera.position = new Vector3(itemPlayer.transform.position.x + _cameraPlayerDiffWidth, TrCamera.position.y, TrCamera.position.z);
        }
        else if (gameState == GameState.GAME) {
            // A touch down seen in GAME starts aiming; marking it 2 stops it from starting twice.
            if (_touchState == 1) {
                _touchState = 2;
                gameState = GameState.SHOOTING;
                itemPlayer.TouchDown();
            }
            itemPlayer.EnterFrame();
        }
        else if (gameState == GameState.SHOOTING) {
            // The release fires only after aiming began; SHOOT then waits for the player's
            // BulletsFinished report.
            if (_touchState == 3) {
                _touchState = 4;
                gameState = GameState.SHOOT;
                itemPlayer.Shoot();
            }
            itemPlayer.EnterFrame();
        }
        else if(gameState == GameState.SHOOT || gameState == GameState.WAITNEXT) {
            itemPlayer.EnterFrame();
        }
        else if (gameState == GameState.REPLAY) {
            float moveX = MoveSpeed * Time.deltaTime;
            _scrollWidth -= moveX;
            if (_scrollWidth < 0) {
                moveX += _scrollWidth;
                _scrollWidth = 0;
                gameState = GameState.GAME;
                CreateEnemyInstance();
                background.speedScale = 1;
                itemPlayer.SetCharacterState(CharAnimationState.Idle);
            }

            itemPlayer.EnterFrame(moveX);
            float rate = _scrollWidth / (ManagerParams.SceneWidth + _replayXOffsetCount);
            TrCamera.position = new Vector3(itemPlayer.transform.position.x + _cameraPlayerDiffWidth + _cameraPlayerDiffWidthAdditional * rate, TrCamera.position.y, TrCamera.position.z);
        }
        
        
        // Runs after any branch's camera move, so the background tracks this frame's left edge.
        background.FallowCameraX(CameraLeftX);
        if (_itemEnemyTutorial != null) {
            _itemEnemyTutorial.EnterFrame();
        }
        for (int i = 0; i < _arrayItemEnemy.Count; i++) {
            _arrayItemEnemy[i].EnterFrame();
        }
        // Only the front enemy is checked, so at most one enemy is culled per frame, once its x is
        // left of the camera's left edge.
        if (0 < _arrayItemEnemy.Count) {
            ItemEnemy tempItemEnemy = _arrayItemEnemy[0];
            if (tempItemEnemy.XValue < CameraLeftX) {
                if (tempItemEnemy.rewardChest != null) {
                    tempItemEnemy.rewardChest.Clear();
                    tempItemEnemy.rewardChest = null;
                }
                // The chest, stand and visuals are released before the enemy returns to the pool.
                tempItemEnemy.RemoveStand();
                tempItemEnemy.UnloadAll();
                _arrayItemEnemyLib.Add(tempItemEnemy);
                _arrayItemEnemy.RemoveAt(0);
            }
        }
    }
    //----------------
    // Test
    //----------------
    public Text Text_SpellID;
    public Spells testSpellID;

    /// <summary>
    /// Loads the test spell stored in PlayerPrefs, storing s04 first when no value is saved, and
    /// shows its name.
    /// </summary>
    public void InitSpell() {
        if (PlayerPrefs.GetString("TestSpell") == string.Empty) {
            PlayerPrefs.SetString("TestSpell", Spells.s04.ToString());
        }
        // Enum.Parse throws if the stored text is not a Spells name.
        testSpellID = (Spells)Enum.Parse(typeof(Spells), PlayerPrefs.GetString("TestSpell"));
        Text_SpellID.text = testSpellID.ToString();
        itemPlayer.LoadSpell(testSpellID);
    }
    /// <summary>
    /// Moves to the next Spells value in declaration order, wrapping from the last back to the
    /// first; if the current value is not found, the first value is used.
    /// </summary>
    public void Trigger_ButtonClick_NextSpell() {
        var next = 0;
        var Ids = Enum.GetValues(typeof(Spells));
        for (int i = 0; i < Ids.Length; i++) {
            Spells SpellID = (Spells)Ids.GetValue(i);
            if (SpellID == testSpellID) {
                if (i == Ids.Length - 1) {
                    next = 0;
                }
                else {
                    next = i + 1;
                }

                break;
            }
        }
        testSpellID = (Spells)Ids.GetValue(next);

        PlayerPrefs.SetString("TestSpell", testSpellID.ToString());
        Text_SpellID.text = testSpellID.ToString();
        itemPlayer.LoadSpell(testSpellID);
    }

    /// <summary>
    /// Reapplies the current test spell and saves it, so it is restored by the next InitSpell.
    /// </summary>
    public void Trigger_ButtonClick_LoadSpell() {
        Text_SpellID.text = testSpellID.ToString();
        PlayerPrefs.SetString("TestSpell", testSpellID.ToString());
        itemPlayer.LoadSpell(testSpellID);
    }
}
