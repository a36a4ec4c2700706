/*
 * The "MainMenu" scene: managers, the shared popups, PanelsManager with its screens (inactive until
 * selected), the splash, the top and tab bars, the doors and the menu's popups.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The splash of the scene last built; its clip's end is AnimationEvent_OnSplashEnded.</summary>
	public static AnimationEventHelper Splash;

	static readonly AppScene[] Tabs = { AppScene.HEROES, AppScene.LOCATIONS, AppScene.CHESTS, AppScene.BOOSTS, AppScene.BANK };

	static void BuildMenu()
	{
		var managers = BuildManagers();
		managers.AddComponent<ManagerServer>();
		managers.AddComponent<ManagerPlugin>();
		BuildCanvasPanels();

		var canvas = Obj("Canvas").transform;
		canvas.gameObject.AddComponent<CanvasLayer>();
		var panels = Add<PanelsManager>("PanelsManager", canvas);
		panels.arrayScenes = new List<SceneBase>
		{
			Screen<PanelChars>(canvas, AppScene.HEROES),
			Screen<PanelWands>(canvas, AppScene.WANDS),
			Screen<PanelSpells>(canvas, AppScene.SPELLS),
			Screen<PanelLocations>(canvas, AppScene.LOCATIONS),
			Screen<SceneBase>(canvas, AppScene.CHESTS),
			Screen<PanelBoostsMenu>(canvas, AppScene.BOOSTS),
			Screen<PanelShop>(canvas, AppScene.BANK),
			Screen<PanelQuiz>(canvas, AppScene.QUIZ),
		};

		Splash = Add<AnimationEventHelper>("Panel_Splash", canvas, false);
		Set(panels, "panelSplash", Splash.gameObject);

		var upper = Add<PanelUpper>("Panel_Upper", canvas);
		var tabBar = Add<PanelTab>("Panel_Tabs", canvas);
		var buttons = new ButtonTab[Tabs.Length];
		for (int i = 0; i < Tabs.Length; i++)
		{
			buttons[i] = Add<ButtonTab>("ButtonTab_" + Tabs[i], tabBar.transform);
			buttons[i].sceneID = Tabs[i];
		}
		Set(tabBar, "_arrayButtonTabs", buttons);
		Set(panels, "panelUpper", upper.gameObject);
		Set(panels, "panelTabs", tabBar.gameObject);

		Add<PanelDoorMenu>("Panel_DoorMenu", canvas);
		Add<ButtonAds>("Button_Ads", canvas, false);
		Add<ButtonOther>("Button_Other", canvas);
		Add<PanelSettings>("Panel_Settings", canvas, false);
		Add<PanelSuggestIdea>("Panel_SuggestIdea", canvas, false);
		Add<PanelSpecialOffer>("Panel_SpecialOffer", canvas, false);
		Add<PopUpRate>("PopUp_Rate", canvas, false);
	}

	static SceneBase Screen<T>(Transform canvas, AppScene id) where T : SceneBase
	{
		var screen = Add<T>("Scene_" + id, canvas, false);
		screen.sceneID = id;
		return screen;
	}
}
