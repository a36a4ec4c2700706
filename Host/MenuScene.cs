/*
 * The "MainMenu" scene: managers, the shared popups, PanelsManager with its screens (inactive until
 * selected), the splash, the top and tab bars, the doors and the menu's popups. The canvas is 1242
 * px wide at 0.01 world units a pixel (ManagerParams.SceneWidth). Scroll lists get their card
 * prefab (an asset, out of the scene) and a viewport whose content starts at the list's left edge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The splash of the scene last built; its clip's end is AnimationEvent_OnSplashEnded.</summary>
	public static AnimationEventHelper Splash;

	const float CanvasWidth = 1242f;
	static readonly AppScene[] Tabs = { AppScene.HEROES, AppScene.LOCATIONS, AppScene.CHESTS, AppScene.BOOSTS, AppScene.BANK };

	static void BuildMenu()
	{
		BuildCamera();
		var managers = BuildManagers();
		managers.AddComponent<ManagerServer>().settingsID = "com.game";
		managers.AddComponent<ManagerPlugin>();
		BuildCanvasPanels();

		var canvas = Obj("Canvas").transform;
		canvas.localScale = Vector3.one * 0.01f;
		canvas.gameObject.AddComponent<CanvasLayer>();
		var panels = Add<PanelsManager>("PanelsManager", canvas);
		panels.arrayScenes = new List<SceneBase>
		{
			ItemScreen<PanelChars, ScrollItemChar>(canvas, AppScene.HEROES, 0),
			ItemScreen<PanelWands, ScrollItemWand>(canvas, AppScene.WANDS, 1),
			ItemScreen<PanelSpells, ScrollItemSpell>(canvas, AppScene.SPELLS, 2),
			Locations(canvas),
			ChestsScreen(canvas),
			BoostsScreen(canvas),
			BankScreen(canvas),
			Quiz(canvas),
		};

		Splash = Add<AnimationEventHelper>("Panel_Splash", canvas, false);
		Set(panels, "panelSplash", Splash.gameObject);

		var upper = Add<PanelUpper>("Panel_Upper", canvas);
		Set(upper, "Text_CoinsValue", Add<Text>("Text_CoinsValue", upper.transform));
		Set(upper, "Text_CrystalsValue", Add<Text>("Text_CrystalsValue", upper.transform));
		foreach (var name in new[] { "Text_CoinsValue", "Text_CrystalsValue" }) Get<Text>(upper, name).gameObject.AddComponent<Animator>();
		var tabBar = Add<PanelTab>("Panel_Tabs", canvas);
		var buttons = new ButtonTab[Tabs.Length];
		for (int i = 0; i < Tabs.Length; i++)
		{
			var tab = buttons[i] = Add<ButtonTab>("ButtonTab_" + Tabs[i], tabBar.transform);
			tab.sceneID = Tabs[i];
			tab.Text_NameSelected = Add<Text>("Text_NameSelected", tab.transform, false);
			tab.gameObject.AddComponent<Button>().onClick.AddListener(() => tabBar.Trigger_ButtonClick_SelectTab(tab));
		}
		Set(tabBar, "_arrayButtonTabs", buttons);
		var alert = Add<Animator>("GO_NotEnoughCurrency", tabBar.transform, false);
		Add<Text>("Text", alert.transform);
		Set(tabBar, "GO_NotEnoughCurrency", alert.gameObject);
		Set(tabBar, "_animatorNotEnoughCurrency", alert);
		Set(panels, "panelUpper", upper.gameObject);
		Set(panels, "panelTabs", tabBar.gameObject);
		Set(panels, "GO_SpecialOffer", Obj("GO_SpecialOffer", canvas, false));

		Add<PanelDoorMenu>("Panel_DoorMenu", canvas);
		Add<ButtonAds>("Button_Ads", canvas);
		Add<ButtonOther>("Button_Other", canvas).fadeSpeed = 0.5f;
		var settings = Add<PanelSettings>("Panel_Settings", canvas, false);
		Set(settings, "Slider_BackgroundMusic", Switch(settings, "Slider_BackgroundMusic", settings.Trigger_ButtonClick_ToggleBackgroundMusic));
		Set(settings, "Slider_SoundFX", Switch(settings, "Slider_SoundFX", settings.Trigger_ButtonClick_ToggleSoundFX));
		Add<PanelSuggestIdea>("Panel_SuggestIdea", canvas, false);
		Add<PanelSpecialOffer>("Panel_SpecialOffer", canvas, false);
		Add<PopUpRate>("PopUp_Rate", canvas, false);
	}

	static T Screen<T>(Transform canvas, AppScene id) where T : SceneBase
	{
		var screen = Add<T>("Scene_" + id, canvas, false);
		screen.sceneID = id;
		return screen;
	}

	/// <summary>A heroes, wands or spells screen: its buy buttons, lock and the item list with pager.</summary>
	static T ItemScreen<T, TCard>(Transform canvas, AppScene id, int itemType) where T : SceneBase where TCard : ScrollItem
	{
		var screen = Screen<T>(canvas, id);
		BuyButtons(screen);
		Set(screen, "GO_Lock", Add<Animator>("GO_Lock", screen.transform).gameObject);

		var scroll = Scroll(screen.transform);
		var items = (itemType == 0 ? scroll.gameObject.AddComponent<ScrollChars>() : scroll.gameObject.AddComponent<ScrollItems>());
		var card = Prefab<TCard>("ScrollItem_" + id, 300);
		card.gameObject.AddComponent<Animator>();
		Set(items, "_prefabItem", card.transform);
		var pager = Add<ScrollPager>("ScrollPager", screen.transform);
		pager.gameObject.AddComponent<HorizontalLayoutGroup>();
		Set(pager, "_prefabDot", Prefab<Image>("Dot", 20).gameObject);
		Set(items, "_scrollPager", pager);
		SetEnum(items, "_itemType", itemType);
		SetEnum(pager, "_itemType", itemType);
		return screen;
	}

	/// <summary>The buy buttons of a shop screen, each with its price label.</summary>
	static void BuyButtons(SceneBase screen)
	{
		foreach (var name in new[] { "GO_BuyWithCoins", "GO_BuyWithCrystals", "GO_BuyWithCrystalsOnly" })
			Set(screen, name, Add<Text>(name, screen.transform).gameObject);
	}

	/// <summary>The chests screen: a tile a chest of the catalogue, whose buttons select that chest and buy it with coins or crystals.</summary>
	static SceneBase ChestsScreen(Transform canvas)
	{
		var screen = Screen<SceneBase>(canvas, AppScene.CHESTS);
		foreach (var chest in Prefabs.Data.GetProperty("Chests").EnumerateArray())
		{
			var id = Enum.Parse<Chests>(chest.GetProperty("chestID").GetString());
			var tile = Obj("ChestTile_" + id, screen.transform).transform;
			ClickButton("Button_BuyWithCoins", tile, () => { Shop.SelectChest(Shop.GetChestById(id)); Shop.BuyChestWithCoins(); });
			ClickButton("Button_BuyWithCrystals", tile, () => { Shop.SelectChest(Shop.GetChestById(id)); Shop.BuyChestWithCrystals(); });
		}
		return screen;
	}

	static PanelLocations Locations(Transform canvas)
	{
		var screen = Screen<PanelLocations>(canvas, AppScene.LOCATIONS);
		BuyButtons(screen);
		var scroll = Scroll(screen.transform);
		var list = scroll.gameObject.AddComponent<ScrollLocations>();
		var tile = Prefab<ScrollItemLocation>("ScrollItemLocation", 600);
		tile.gameObject.AddComponent<CanvasGroup>();
		Set(tile, "GO_LocationIcon", Add<Floating>("GO_LocationIcon", tile.transform).gameObject);
		var task = Add<Floating>("GO_Task", tile.transform);
		task.gameObject.AddComponent<Animator>();
		Set(tile, "GO_Task", task.gameObject);
		Set(tile, "GO_Lock", Add<Animator>("GO_Lock", tile.transform).gameObject);
		Set(list, "_prefabItem", tile.transform);
		Set(screen, "_scrollLocations", list);
		return screen;
	}

	/// <summary>The boosts screen: a BoostView a boost (its button buys time), with a glow and five time dots.</summary>
	static PanelBoostsMenu BoostsScreen(Transform canvas)
	{
		var screen = Screen<PanelBoostsMenu>(canvas, AppScene.BOOSTS);
		foreach (Boosts id in Enum.GetValues(typeof(Boosts)))
		{
			var view = Add<BoostView>("Boost_" + id, screen.transform);
			Set(view, "boostID", id);
			view.Image_Glow = Add<Image>("Image_Glow", view.transform);
			view.Image_Glow.gameObject.AddComponent<CanvasGroup>();
			var dots = new Image[5];
			for (int i = 0; i < dots.Length; i++) dots[i] = Add<Image>("Image_Timedot" + i, view.transform);
			Set(view, "Images_Timedots", dots);
			view.gameObject.AddComponent<Button>().onClick.AddListener(view.Trigger_ButtonClick_BuyBoost);
		}
		return screen;
	}

	/// <summary>The bank: a tile a coin pack (bought with crystals) and a tile an in-app product; a tile's button buys it.</summary>
	static PanelShop BankScreen(Transform canvas)
	{
		var bank = Screen<PanelShop>(canvas, AppScene.BANK);
		foreach (ShopCoins id in Enum.GetValues(typeof(ShopCoins)))
		{
			var tile = Add<ShopItemCoins>("ShopItem_" + id, bank.transform);
			tile.coinsID = id;
			tile.gameObject.AddComponent<Button>().onClick.AddListener(() => bank.Trigger_ButtonClick_BuyCoins(tile));
		}
		foreach (InAppProduct id in Enum.GetValues(typeof(InAppProduct)))
			if (id.ToString().StartsWith("ITEM_GEMS"))
			{
				var tile = Add<ShopItemInAppProduct>("ShopItem_" + id, bank.transform);
				Set(tile, "inAppProduct", id);
				tile.gameObject.AddComponent<Button>().onClick.AddListener(() => bank.Trigger_ButtonClick_BuyProduct(tile));
			}
		return bank;
	}

	static PanelQuiz Quiz(Transform canvas)
	{
		var quiz = Screen<PanelQuiz>(canvas, AppScene.QUIZ);
		var content = Add<Animator>("GO_Quiz", quiz.transform);
		var answers = new Button[4];
		for (int i = 0; i < answers.Length; i++)
		{
			int index = i;
			answers[i] = Add<Button>("Button_Answer" + i, content.transform);
			Add<Text>("Text", answers[i].transform);
			answers[i].onClick.AddListener(() => quiz.Trigger_ButtonClick_ChooseAnswer(index));
		}
		Set(quiz, "GO_Quiz", content.gameObject);
		Set(quiz, "GO_Outro", Add<AnimationEventHelper>("GO_Outro", quiz.transform, false).gameObject);
		Set(quiz, "answerButtons", answers);
		return quiz;
	}

	/// <summary>A horizontal list as wide as the canvas; its content hangs from the left edge, as the viewport's anchor puts it.</summary>
	static ScrollRect Scroll(Transform parent)
	{
		var scroll = Add<ScrollRect>("Scroll", parent);
		((RectTransform)scroll.transform).sizeDelta = new Vector2(CanvasWidth, 600);
		var viewport = Obj("Viewport", scroll.transform);
		viewport.transform.localPosition = new Vector3(-CanvasWidth / 2, 0, 0);
		scroll.content = (RectTransform)Obj("Content", viewport.transform).transform;
		return scroll;
	}

	/// <summary>A prefab the scene refers to: an asset out of the scene, of the given width.</summary>
	static T Prefab<T>(string name, float width) where T : Component
	{
		var item = Add<T>(name);
		((RectTransform)item.transform).sizeDelta = new Vector2(width, width);
		Resources.Register("ScenePrefabs/" + name, item.gameObject);
		return item;
	}

	/// <summary>An on/off slider with its label, calling the settings switch when it changes.</summary>
	static Slider Switch(PanelSettings settings, string name, Action<float> onChanged)
	{
		var slider = Add<Slider>(name, settings.transform);
		slider.gameObject.AddComponent<SliderSettings>();
		slider.onValueChanged.AddListener(value => onChanged(value));
		return slider;
	}

	static void SetEnum(object target, string field, int value)
	{
		Set(target, field, Enum.ToObject(Get<object>(target, field).GetType(), value));
	}
}
