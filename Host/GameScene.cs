/*
 * The game scene: managers, the run (SceneGame) with its finish screen, the HUD panels and the
 * shared popups.
 */
using UnityEngine;

public static partial class Scenes
{
	static void BuildGame()
	{
		BuildManagers();
		BuildCanvasPanels();
		Add<GameParams>("GameParams");
		var canvas = Obj("Canvas").transform;
		Add<SceneGame>("SceneGame");
		Add<SceneFinish>("SceneFinish", canvas);
		Add<PanelCoins>("Panel_Coins", canvas);
		Add<PanelChestsButton>("Panel_Chests", canvas);
		Add<PanelBoosts>("Panel_Boosts", canvas);
		Add<GameTutorial>("GameTutorial", canvas);
		Add<PanelNotEnoughCoins>("Panel_NotEnoughCoins", canvas, false);
		Add<CoinParticles>("CoinParticles", canvas);
	}
}
