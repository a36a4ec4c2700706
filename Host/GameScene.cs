/*
 * The game scene: managers, the camera with the run's spawn points, the run (SceneGame) with the
 * player, its finish screen, the HUD panels, the music and the shared popups. The scene's prefab
 * references (enemy, chests, marks, panels) are objects kept under an inactive "Prefabs" holder, so
 * copies of them wake as the engine's prefab copies do.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void BuildGame()
	{
		BuildManagers();
		BuildCanvasPanels();
		Add<GameParams>("GameParams");
		Add<GameMusic>("GameMusic");
		var prefabs = Obj("Prefabs", null, false).transform;

		// The spawn points ride with the camera.
		var camera = BuildCamera();
		var game = Add<SceneGame>("SceneGame");
		game.replayXOffsetTotal = 3;
		game.Point_PlayerDefault = Point("Point_PlayerDefault", camera.transform, -4, -3);
		game.Point_Tower_BottomLeft = Point("Point_Tower_BottomLeft", camera.transform, 1, -4);
		game.Point_Tower_BottomRight = Point("Point_Tower_BottomRight", camera.transform, 5, -4);
		game.Point_Tower_TopLeft = Point("Point_Tower_TopLeft", camera.transform, 1, 0);
		game.Point_Tower_TopRight = Point("Point_Tower_TopRight", camera.transform, 5, 2);

		var player = Add<ItemPlayer>("ItemPlayer", game.transform);
		player.handState = HandState.IDLE;
		player.armSpeed = 90;
		player.armAngleMax = 60;
		player.Wand_Target = Add<WandTarget>("Wand_Target", player.transform);
		player.Wand_Target.distanceFromTop = 1;
		var shield = player.Item_Shield = Add<ItemShield>("Item_Shield", player.transform);
		shield.opacityMax = 0.8f;
		shield.timeForDisable = shield.timeForDeffend = 0.2f;
		shield.Text_Block = Add<SpriteRenderer>("Text_Block", shield.transform).transform;
		game.itemPlayer = player;

		var enemy = Add<ItemEnemy>("ItemEnemy", prefabs);
		enemy.handState = HandState.IDLE;
		enemy.armSpeed = 90;
		enemy.armAngleMax = 60;
		Engine.SetNone(enemy, "rewardChest");
		game.prefabEnemy = enemy.gameObject;
		game.prefabChest = Add<ItemChestToTake>("ItemChestToTake", prefabs).gameObject;
		game.prefabItem2X = Add<Item2X>("Item2X", prefabs).gameObject;
		game.Item_CoinsText = Add<ItemCoinsText>("Item_CoinsText", prefabs).gameObject;

		var canvas = Obj("Canvas").transform;
		Faded<PanelScore>("Panel_Score", canvas);
		Faded<PanelChestsButton>("Panel_Chests", canvas);
		Faded<PanelCoins>("Panel_Coins", canvas);
		Faded<PanelBoosts>("Panel_Boosts", canvas);
		game.Panel_Task = Add<PanelTask>("Panel_Task", canvas);
		var level = Add<PanelLevel>("Panel_Level", canvas);
		level.GO_Content = Obj("GO_Content", level.transform);
		level.GO_Content.AddComponent<CanvasGroup>();
		level.PlayerCurrent = Add<Image>("PlayerCurrent", level.transform).gameObject;
		level.PlayerKilled = Add<Image>("PlayerKilled", level.transform).gameObject;
		level.prefabChest = Add<ItemChestOnLine>("ItemChestOnLine", prefabs).gameObject;
		Add<PanelLevelUp>("Panel_LevelUp", canvas);
		Add<ItemHeadShot>("Item_HeadShot", canvas);
		Add<GameTutorial>("GameTutorial", canvas);
		Add<CoinParticles>("CoinParticles", canvas);

		var finish = game.sceneFinish = Add<SceneFinish>("SceneFinish", canvas);
		finish.Panel_Task = Add<PanelTask>("Panel_Task", finish.transform);
		finish.Button_Revive = Add<ButtonRevive>("Button_Revive", finish.transform);
		finish.Button_Revive.gameObject.AddComponent<Button>();
		finish.prefabPanelNewItemsInGame = Add<PanelNewItems>("Panel_NewItems", prefabs).gameObject;
		finish.prefabPanelNewItemsInGame.AddComponent<Animator>();
		finish.prefabPanelNotEnoughCoinsInGame = Add<PanelNotEnoughCoins>("Panel_NotEnoughCoins", prefabs).gameObject;
		finish.prefabPanelNotEnoughCoinsInGame.AddComponent<Animator>();
	}

	/// <summary>The main camera, whose view spans the scene width (ManagerParams.SceneWidth) the run walks.</summary>
	static Camera BuildCamera()
	{
		var camera = Add<Camera>("Main Camera");
		camera.tag = "MainCamera";
		camera.orthographicSize = 11.04f;
		camera.transform.position = new Vector3(0, 0, -10);
		return camera;
	}

	static Transform Point(string name, Transform parent, float x, float y)
	{
		var point = Obj(name, parent).transform;
		point.localPosition = new Vector3(x, y, 10);
		return point;
	}

	/// <summary>A HUD panel that SceneGame fades in at the start of a run.</summary>
	static void Faded<T>(string name, Transform canvas) where T : Component
	{
		Add<T>(name, canvas).gameObject.AddComponent<FadeAnimator>().fadeInTime = 0.1f;
	}
}
