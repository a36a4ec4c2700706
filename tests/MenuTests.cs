// The menu: the start and loading, the quiz, the tab bar and doors, the item and location screens,
// settings, rating, feedback, ads and the rules they rest on, each through the menu scene the start
// builds.
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests the menu scene through its real panels and buttons. FirstRun loads the menu, ends the
/// splash and answers the quiz by invoking its answer buttons; OpenHeroes finishes the quiz so that
/// later steps start on the heroes screen. Screen changes go through PanelsManager behind animated
/// doors, so tests run DoorFrames frames after a switch before checking ManagerApp.currentSceneID.
/// Cards reads a screen's scroll list to click item cards as a user would, and Shop exposes the
/// equipped and selected items those clicks change. Some tests restart to check what PlayerPrefs
/// kept, and the feedback tests point the game's server host at a local HttpListener.
/// </summary>
public class MenuTests : GameTest
{
	/// <summary>A first run: the menu, its splash ended, the quiz answered for the given school and the hero screen opened.</summary>
	static PanelQuiz FirstRun(params int[] answers)
	{
		LoadMenu();
		EndSplash();
		// After the splash, the first run's current screen is the quiz.
		var quiz = (PanelQuiz)PanelsManager.Instance.currentScene;
		quiz.Trigger_ButtonClick_StartQuiz();
		foreach (int answer in answers)
		{
			// Each answer is an index into the private answer buttons; ten frames let the next
			// question appear.
			Field<Button[]>(quiz, "answerButtons")[answer].onClick.Invoke();
			Engine.RunFrames(10);
		}
		return quiz;
	}

	static void OpenHeroes()
	{
		// Five first answers; later tests rely on the apprentice being the equipped hero
		// afterwards.
		var quiz = FirstRun(0, 0, 0, 0, 0);
		quiz.Trigger_ButtonClick_StartGame();
		// Thirty frames let the door switch to the heroes screen finish.
		Engine.RunFrames(30);
	}

	[Fact]
	public void TheStartLoadsTheMenuAndTheSplashOpensTheQuizOnAFirstRun()
	{
		Engine.LoadScene(Scenes.Loader);
		// Starting from the loader scene, the menu must come up within 10 frames, with the splash
		// showing and a player already made.
		Assert.True(Engine.RunUntil(() => PanelsManager.Instance != null, 10));
		Assert.True(Scenes.Splash.gameObject.activeSelf);
		Assert.NotNull(ManagerGame.Instance.Player);
		EndSplash();
		Assert.Equal(AppScene.QUIZ, ManagerApp.currentSceneID);
		Assert.True(PanelsManager.Instance.GetSceneByID(AppScene.QUIZ).gameObject.activeSelf);
	}

	[Fact]
	public void AnsweringTheQuizPicksTheSchoolCreatesThePlayerAndLaterRunsOpenTheHeroesScreen()
	{
		// These answers choose SCHOOL_3, whose hero is warlock, and the hero, wand and spell all
		// become owned.
		var quiz = FirstRun(1, 0, 3, 2, 1);
		Assert.Equal(Schools.SCHOOL_3, ManagerGame.Instance.Player.SchoolID);
		Assert.Equal(Chars.warlock, Shop.Character.CharID);
		Assert.Equal(ProductStates.Opened, Shop.Character.ProductState);
		Assert.Equal(ProductStates.Opened, Shop.Wand.ProductState);
		Assert.Equal(ProductStates.Opened, Shop.Spell.ProductState);
		Assert.Equal(1, PlayerPrefs.GetInt("IsQuizCompleted"));
		Assert.Equal("SCHOOL OF EARTH", Field<Text>(quiz, "Text_SchoolText").text);

		// The outro's animation event is raised by hand, as its clip would raise it, to show the
		// character.
		Field<GameObject>(quiz, "GO_Outro").GetComponent<AnimationEventHelper>().AnimationEvent_OnQuizCharAppeared();
		Assert.True(Field<GameObject>(quiz, "GO_Char").activeSelf);
		quiz.Trigger_ButtonClick_StartGame();
		Engine.RunFrames(30);
		Assert.Equal(AppScene.HEROES, ManagerApp.currentSceneID);
		Assert.False(quiz.gameObject.activeSelf);

		Restart();
		LoadMenu();
		EndSplash();
		// With the quiz saved as completed, a later start goes straight to the heroes screen.
		Assert.Equal(AppScene.HEROES, ManagerApp.currentSceneID);
		Assert.Equal(Chars.warlock, Shop.Character.CharID);
	}

	static SceneBase ScreenOf(AppScene id) => PanelsManager.Instance.GetSceneByID(id);
	/// <summary>
	/// The door closing time divided by the frame time, truncated, plus two frames of margin; a 0.5
	/// s close at 0.02 s per frame gives 25 + 2 = 27.
	/// </summary>
	static int DoorFrames => (int)(PanelDoorMenu.Instance.ClosingTime / Engine.DeltaTime) + 2;

	/// <summary>The cards of a screen's item list, in the list's order.</summary>
	static T[] Cards<T>(AppScene id) where T : Component
	{
		var content = ScreenOf(id).GetComponentInChildren<ScrollRect>().content;
		// Cards come in child order, which the tests index with the catalogue list's IndexOf, so
		// both orders must match.
		return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<T>()).ToArray();
	}

	[Fact]
	public void TheTabBarAndTheHeroButtonsSwitchScreensBehindTheDoors()
	{
		OpenHeroes();
		var doors = Field<Animator>(PanelDoorMenu.Instance, "_animator");
		var previous = ScreenOf(AppScene.HEROES);
		// The tabs from the second onward and then the first, so each press leaves a different
		// screen and the loop ends where it began.
		foreach (var tab in Field<ButtonTab[]>(PanelTab.Instance, "_arrayButtonTabs").Skip(1).Append(Field<ButtonTab[]>(PanelTab.Instance, "_arrayButtonTabs")[0]))
		{
			// Cleared so that only this press's door triggers are checked.
			doors.Triggers.Clear();
			tab.GetComponent<Button>().onClick.Invoke();
			// Right after the click the old screen is still current; it changes only behind the
			// closed doors.
			Assert.Equal(previous.sceneID, ManagerApp.currentSceneID);
			Engine.RunFrames(DoorFrames);
			Assert.Equal(tab.sceneID, ManagerApp.currentSceneID);
			Assert.True(ScreenOf(tab.sceneID).gameObject.activeSelf);
			Assert.False(previous.gameObject.activeSelf);
			// Each switch fires Close and then Open on the doors, once each.
			Assert.Equal(new[] { "Close", "Open" }, doors.Triggers);
			previous = ScreenOf(tab.sceneID);
		}

		var chars = (PanelChars)ScreenOf(AppScene.HEROES);
		// The wands and spells buttons on the heroes screen, and their Back buttons, also switch
		// behind the doors.
		chars.Trigger_ButtonClick_OpenPanelWands();
		Engine.RunFrames(DoorFrames);
		Assert.Equal(AppScene.WANDS, ManagerApp.currentSceneID);
		((PanelWands)ScreenOf(AppScene.WANDS)).Trigger_ButtonClick_GoBack();
		Engine.RunFrames(DoorFrames);
		Assert.Equal(AppScene.HEROES, ManagerApp.currentSceneID);
		chars.Trigger_ButtonClick_OpenPanelSpells();
		Engine.RunFrames(DoorFrames);
		Assert.Equal(AppScene.SPELLS, ManagerApp.currentSceneID);
		((PanelSpells)ScreenOf(AppScene.SPELLS)).Trigger_ButtonClick_GoBack();
		Engine.RunFrames(DoorFrames);
		Assert.Equal(AppScene.HEROES, ManagerApp.currentSceneID);
		Assert.False(ScreenOf(AppScene.SPELLS).gameObject.activeSelf);
	}

	[Fact]
	public void ClickingACardSelectsItsItemAndEquipsItOnlyWhenOwned()
	{
		OpenHeroes();
		var game = ManagerGame.Instance;
		var chars = Cards<ScrollItemChar>(AppScene.HEROES);
		Assert.Equal(game.arrayCharsShop.Count, chars.Length);
		var witch = chars[game.arrayCharsShop.IndexOf(Shop.GetCharById(Chars.witch))];
		Assert.Equal("GO_Witch", witch.name);
		// A null event is enough; the owned witch becomes both selected and equipped at once.
		witch.OnPointerClick(null);
		Assert.Equal(Chars.witch, Shop.Character.CharID);
		// The druid is not owned, so clicking it only selects it; witch stays equipped and the
		// lock with its crystal price is shown.
		chars[game.arrayCharsShop.IndexOf(Shop.GetCharById(Chars.druid))].OnPointerClick(null);
		Engine.RunFrames(10);
		Assert.Equal(Chars.druid, Shop.SelectedChar.CharID);
		Assert.Equal(Chars.witch, Shop.Character.CharID);
		Assert.True(Field<GameObject>(ScreenOf(AppScene.HEROES), "GO_Lock").activeSelf);
		Assert.Equal("UNLOCK NOW 30", Field<GameObject>(ScreenOf(AppScene.HEROES), "GO_BuyWithCrystalsOnly").GetComponent<Text>().text);

		// Dobby and s01 are opened by hand so that they can be equipped.
		Shop.GetWandById(Wands.dobby).Open();
		Shop.GetSpellById(Spells.s01).Open();
		PanelsManager.Instance.OpenWandsFromChars();
		Engine.RunFrames(DoorFrames);
		var wands = Cards<ScrollItemWand>(AppScene.WANDS);
		Assert.Equal(game.arrayWands.Count, wands.Length);
		wands[game.arrayWands.IndexOf(Shop.GetWandById(Wands.dobby))].OnPointerClick(null);
		Assert.Equal(Wands.dobby, Shop.Wand.WandID);
		wands[game.arrayWands.IndexOf(Shop.GetWandById(Wands.bone))].OnPointerClick(null);
		// Bone is not owned, so it is only selected and dobby stays equipped.
		Assert.Equal(Wands.bone, Shop.SelectedWand.WandID);
		Assert.Equal(Wands.dobby, Shop.Wand.WandID);

		PanelsManager.Instance.OpenSpellsFromChars();
		Engine.RunFrames(DoorFrames);
		var spells = Cards<ScrollItemSpell>(AppScene.SPELLS);
		spells[game.arraySpells.IndexOf(Shop.GetSpellById(Spells.s01))].OnPointerClick(null);
		Assert.Equal(Spells.s01, Shop.Spell.SpellID);
		spells[game.arraySpells.IndexOf(Shop.GetSpellById(Spells.s07))].OnPointerClick(null);
		Assert.Equal(Spells.s07, Shop.SelectedSpell.SpellID);
		Assert.Equal(Spells.s01, Shop.Spell.SpellID);
		// Only the equipped spell is saved, never a merely selected one.
		Assert.Equal("s01", PlayerPrefs.GetString("CurrentSpell"));
	}

	[Fact]
	public void ScrollingToAnOwnedLocationMakesItCurrentAndPlayLoadsTheGameScene()
	{
		OpenHeroes();
		// The locations tab is found by its scene ID rather than by its position.
		PanelTab.Instance.Trigger_ButtonClick_SelectTab(Field<ButtonTab[]>(PanelTab.Instance, "_arrayButtonTabs").First(t => t.sceneID == AppScene.LOCATIONS));
		Engine.RunFrames(DoorFrames);
		var list = ScreenOf(AppScene.LOCATIONS).GetComponentInChildren<ScrollLocations>();
		var tiles = Cards<ScrollItemLocation>(AppScene.LOCATIONS);
		Assert.Equal(ManagerGame.Instance.arrayLocations, tiles.Select(t => t.Location));
		Assert.Equal("School", Shop.Location.LocationID);

		var scroll = list.GetComponent<ScrollRect>();
		list.BeginDrag();
		// Moving the content by the gap between the first two tiles centres the second one.
		scroll.content.anchoredPosition = new Vector2(-tiles[1].GetComponent<RectTransform>().anchoredPosition.x + tiles[0].GetComponent<RectTransform>().anchoredPosition.x, 0);
		scroll.onValueChanged.Invoke(scroll.content.anchoredPosition);
		list.EngDrag();
		// Thirty frames let the snap finish, which makes the owned Station both selected and
		// current.
		Engine.RunFrames(30);
		Assert.Equal("Station", Shop.SelectedLocation.LocationID);
		Assert.Equal("Station", Shop.Location.LocationID);
		Assert.True(Field<GameObject>(tiles[1], "GO_Glow").activeSelf);
		Assert.False(Field<GameObject>(tiles[0], "GO_Glow").activeSelf);
		// The third location is shown locked.
		Assert.True(Field<GameObject>(tiles[2], "GO_Lock").activeSelf);

		((PanelLocations)ScreenOf(AppScene.LOCATIONS)).Trigger_ButtonClick_PlayOrDefend();
		// Play loads the game scene, and the menu's PanelsManager goes away with the menu.
		Assert.True(Engine.RunUntil(() => Engine.FindAll<SceneGame>().Any(), 60));
		Assert.Equal(AppScene.GAME, ManagerApp.currentSceneID);
		Assert.True(PanelsManager.Instance == null);
	}

	[Fact]
	public void TheSettingsSwitchMusicAndEffectsOffAndKeepThemAcrossARestart()
	{
		OpenHeroes();
		var settings = Engine.FindAll<PanelSettings>().Single();
		settings.gameObject.SetActive(true);
		Engine.RunFrame();
		var music = Field<Slider>(settings, "Slider_BackgroundMusic");
		var effects = Field<Slider>(settings, "Slider_SoundFX");
		Assert.Equal(1, music.value);
		Assert.Equal("ON", Field<Text>(music.GetComponent<SliderSettings>(), "Text_Handle").text);
		// Moving a slider to 0 acts at once: the music source goes silent and its handle reads
		// OFF.
		music.value = 0;
		effects.value = 0;
		Assert.Equal(0, ManagerSounds.GetItemAudioSource("music").source.volume);
		Assert.Equal("OFF", Field<Text>(music.GetComponent<SliderSettings>(), "Text_Handle").text);
		// With effects off, PlayEffect returns -1 and plays nothing.
		Assert.Equal(-1, ManagerSounds.PlayEffect("fx_buttonclick"));

		Restart();
		LoadMenu();
		EndSplash();
		// Both settings are read back from PlayerPrefs after the restart.
		Assert.Equal(0, ManagerSounds.GetItemAudioSource("music").source.volume);
		settings = Engine.FindAll<PanelSettings>().Single();
		settings.gameObject.SetActive(true);
		Engine.RunFrame();
		Assert.Equal(0, Field<Slider>(settings, "Slider_BackgroundMusic").value);
		Assert.Equal(0, Field<Slider>(settings, "Slider_SoundFX").value);
		Field<Slider>(settings, "Slider_BackgroundMusic").value = 1;
		Assert.Equal(1, ManagerSounds.GetItemAudioSource("music").source.volume);
		// Raising the music brings its volume back, while effects stay off.
		Assert.Equal(-1, ManagerSounds.PlayEffect("fx_buttonclick"));
	}

	/// <summary>Selects the locked rate-reward hero (reachable from level 2) and rates the game.</summary>
	static (PanelChars chars, PopUpRate popup) RateGame()
	{
		OpenHeroes();
		// Level 2 makes the rate-reward hero reachable in the list.
		ManagerGame.Instance.LevelUp();
		var chars = (PanelChars)ScreenOf(AppScene.HEROES);
		var reward = Shop.GetCharById(ManagerGame.Instance.RateRewardCharId);
		Cards<ScrollItemChar>(AppScene.HEROES)[ManagerGame.Instance.arrayCharsShop.IndexOf(reward)].OnPointerClick(null);
		Engine.RunFrames(10);
		// Selecting that locked hero shows the rate button in place of a price.
		Assert.True(Field<GameObject>(chars, "Button_RateGame").activeSelf);
		chars.Trigger_ButtonClick_RateGame();
		Assert.True(chars.PopUp_Rate.gameObject.activeSelf);
		chars.PopUp_Rate.Trigger_ButtonClick_Rate();
		// Rating opens the URL taken from the RATE reward's data.
		Assert.Equal(PanelRewards.dataRewards.GetDataReward(RewardType.RATE).data, Application.OpenedURL);
		// Pausing the app stands for leaving to the store; it stamps the time away in the popup.
		chars.gameObject.SendMessage("OnApplicationPause", true);
		return (chars, chars.PopUp_Rate);
	}

	[Fact]
	public void ComingBackFromRatingAfterEnoughTimeAwayGrantsTheRateRewardHero()
	{
		var (chars, popup) = RateGame();
		popup.timeStamp -= (int)PanelRewards.dataRewards.GetDataReward(RewardType.RATE).param; // the time spent away in the store
		// Coming back after the RATE reward's time away grants and equips the hero, then clears
		// the stamp.
		chars.gameObject.SendMessage("OnApplicationPause", false);
		Assert.Equal(ManagerGame.Instance.RateRewardCharId, Shop.Character.CharID);
		Assert.Equal(ProductStates.Opened, Shop.Character.ProductState);
		Assert.Equal(0, popup.timeStamp);
	}

	[Fact]
	public void ComingBackFromRatingTooSoonGrantsNothingAndTheStampIsSpent()
	{
		var (chars, popup) = RateGame();
		// Coming back at once grants nothing, and the stamp is still cleared.
		chars.gameObject.SendMessage("OnApplicationPause", false);
		Assert.Equal(Chars.apprentice, Shop.Character.CharID);
		Assert.Equal(0, popup.timeStamp);
		popup.timeStamp = 0;
		chars.gameObject.SendMessage("OnApplicationPause", false);
		// A second return with no stamp grants nothing either, so the hero stays closed.
		Assert.Equal(ProductStates.Closed, Shop.GetCharById(ManagerGame.Instance.RateRewardCharId).ProductState);
	}

	/// <summary>Sends the idea form with the game's hosts pointed at a local server that answers with the given status.</summary>
	static (PanelSuggestIdea panel, string body) SendIdea(string message, HttpStatusCode status)
	{
		OpenHeroes();
		using (var server = new HttpListener())
		{
			// A free loopback port, so the listener does not clash with anything else.
			int port = FreePort();
			server.Prefixes.Add("http://127.0.0.1:" + port + "/");
			server.Start();
			// The game sends its requests to the host in this variable.
			Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + port);
			try
			{
				string body = null;
				// Serves exactly one request on another thread, records it as path?body and
				// answers with the given status.
				var serving = Task.Run(() =>
				{
					var context = server.GetContext();
					using (var reader = new System.IO.StreamReader(context.Request.InputStream)) body = context.Request.Url.AbsolutePath + "?" + reader.ReadToEnd();
					context.Response.StatusCode = (int)status;
					context.Response.Close();
				});
				PanelsManager.Instance.Trigger_ButtonClick_SuggestIdea();
				var panel = Engine.FindAll<PanelSuggestIdea>().Single();
				Assert.True(panel.gameObject.activeSelf);
				panel.Text_Message.text = message;
				panel.Trigger_ButtonClick_Send();
				// Up to ten seconds for the form to arrive.
				Assert.True(serving.Wait(10000));
				// Two frames let the panel handle the response.
				Engine.RunFrames(2);
				return (panel, body);
			}
			finally { Environment.SetEnvironmentVariable("GAME_SERVER_HOST", null); }
		}
	}

	[Fact]
	public void SuggestAnIdeaPostsTheFormToTheServerThanksAndCloses()
	{
		var (panel, body) = SendIdea("More dragons", HttpStatusCode.OK);
		// The form is URL-encoded, with its space sent as a plus.
		Assert.Equal("/api/feedback?id=Magic_Hero_2&message=More+dragons", body);
		// Success shows the thanks text and hides the form, and the panel closes within 30 frames.
		Assert.True(panel.Text_Thanks.activeSelf);
		Assert.False(panel.Content.activeSelf);
		Engine.RunFrames(30);
		Assert.False(panel.gameObject.activeSelf);
	}

	[Fact]
	public void TheWatchAnAdButtonAddsAWonAdChestAndOpensIt()
	{
		OpenHeroes();
		var ads = ButtonAds.Instance;
		Assert.False(ads.GO_Button.activeSelf);
		// The button appears after five seconds' worth of frames.
		Engine.RunFrames((int)(5 / Engine.DeltaTime) + 1);
		Assert.True(ads.GO_Button.activeSelf);
		ads.Trigger_ButtonClick_WatchAd();
		Assert.False(ads.GO_Button.activeSelf);
		var player = ManagerGame.Instance.Player;
		// Watching the ad hides the button and adds one won chest of the Ads type.
		Assert.Equal(1, player.GetWonChestsCount());
		Assert.Equal(ChestWonType.Ads, player.GetLastChest().WonType);
		Engine.RunFrames(DoorFrames);
		Assert.True(CanvasPanels.Instance.Panel_OpenChest.gameObject.activeSelf);
		// The door switch opens the chest panel and remembers heroes as the screen to return to.
		Assert.Equal(AppScene.HEROES, ManagerApp.prevSceneID);
	}

	[Fact]
	public void TheOthersBadgeFollowsThePrefsAndAClickClearsIt()
	{
		// A saved state of 1 shows the badge at full scale.
		PlayerPrefs.SetInt("othersState", 1);
		LoadMenu();
		var other = Engine.FindAll<ButtonOther>().Single();
		Assert.Equal(Vector3.one, other.GO_Alert.localScale);
		other.Button_Click();
		// A click shrinks the badge to nothing, and that stays true after a restart.
		Assert.Equal(Vector3.zero, other.GO_Alert.localScale);
		Restart();
		LoadMenu();
		Assert.Equal(Vector3.zero, Engine.FindAll<ButtonOther>().Single().GO_Alert.localScale);
	}

	[Fact]
	public void AskingForTheActiveScreenAgainOrPressingItsTabChangesNothing()
	{
		OpenHeroes();
		var druid = Shop.GetCharById(Chars.druid);
		Cards<ScrollItemChar>(AppScene.HEROES)[ManagerGame.Instance.arrayCharsShop.IndexOf(druid)].OnPointerClick(null);
		PanelsManager.Instance.SetScene(AppScene.HEROES);
		Assert.Same(druid, Shop.SelectedChar); // the screen was not re-enabled, which re-selects the equipped hero
		var doors = Field<Animator>(PanelDoorMenu.Instance, "_animator");
		doors.Triggers.Clear();
		// Pressing the tab of the screen already shown plays no doors and keeps the selection.
		PanelTab.Instance.Trigger_ButtonClick_SelectTab(Field<ButtonTab[]>(PanelTab.Instance, "_arrayButtonTabs")[0]);
		Engine.RunFrames(DoorFrames);
		Assert.Empty(doors.Triggers);
		Assert.Same(druid, Shop.SelectedChar);
	}

	[Fact]
	public void RapidTabPressesOpenOnlyTheLastTab()
	{
		OpenHeroes();
		var tabs = Field<ButtonTab[]>(PanelTab.Instance, "_arrayButtonTabs");
		var locations = ScreenOf(AppScene.LOCATIONS);
		tabs.First(t => t.sceneID == AppScene.LOCATIONS).GetComponent<Button>().onClick.Invoke();
		// The second press comes only two frames after the first, before the doors have closed.
		Engine.RunFrames(2);
		tabs.First(t => t.sceneID == AppScene.BANK).GetComponent<Button>().onClick.Invoke();
		Engine.RunFrames(DoorFrames);
		// Only the last pressed tab opens; the locations screen never becomes active.
		Assert.Equal(AppScene.BANK, ManagerApp.currentSceneID);
		Assert.Null(Shop.LastSnappedLocation); // the locations screen never started
		Assert.False(locations.gameObject.activeSelf);
	}

	[Fact]
	public void BuyingWithoutEnoughCoinsShowsTheAlertThatLeadsToTheBank()
	{
		OpenHeroes();
		var chars = (PanelChars)ScreenOf(AppScene.HEROES);
		var druid = Shop.GetCharById(Chars.druid);
		Cards<ScrollItemChar>(AppScene.HEROES)[ManagerGame.Instance.arrayCharsShop.IndexOf(druid)].OnPointerClick(null);
		// The druid costs more coins than the player has, so nothing is bought.
		chars.Trigger_ButtonClick_BuyWithCoins();
		var alert = Field<GameObject>(PanelTab.Instance, "GO_NotEnoughCurrency");
		Assert.True(alert.activeSelf);
		Assert.Equal("NOT ENOUGH COINS!", alert.GetComponentInChildren<Text>().text);
		// The coins counter in the upper panel plays its Alert trigger.
		Assert.Contains("Alert", Field<Text>(Engine.FindAll<PanelUpper>().Single(), "Text_CoinsValue").GetComponent<Animator>().Triggers);
		Assert.Equal(ProductStates.Closed, druid.ProductState);
		Engine.RunFrames(40);
		// The alert hides on its own within 40 frames.
		Assert.False(alert.activeSelf);

		chars.Trigger_ButtonClick_BuyWithCrystals();
		Assert.Equal("NOT ENOUGH CRYSTALS!", alert.GetComponentInChildren<Text>().text);
		// The alert's button hides it and leads to the bank behind the doors.
		PanelTab.Instance.Trigger_ButtonClick_NotEnoughCurrency();
		Assert.False(alert.activeSelf);
		Engine.RunFrames(DoorFrames);
		Assert.Equal(AppScene.BANK, ManagerApp.currentSceneID);
	}

	[Fact]
	public void ACardFarAboveThePlayersLevelRefusesTheClick()
	{
		OpenHeroes();
		var necromancer = Shop.GetCharById(Chars.necromancer);
		var scroll = ScreenOf(AppScene.HEROES).GetComponentInChildren<ScrollChars>();
		// The list is snapped to the necromancer and its cards are re-enabled, so its card is
		// active and clickable.
		scroll.SnapToItemInstantly(ManagerGame.Instance.arrayCharsShop.IndexOf(necromancer));
		scroll.CheckEnable();
		Engine.RunFrame();
		var card = Cards<ScrollItemChar>(AppScene.HEROES)[ManagerGame.Instance.arrayCharsShop.IndexOf(necromancer)];
		Assert.True(card.gameObject.activeSelf);
		card.OnPointerClick(null);
		// The card plays BlackLocked and the selection stays on the apprentice.
		Assert.Contains("BlackLocked", card.GetComponent<Animator>().Triggers);
		Assert.Equal(Chars.apprentice, Shop.SelectedChar.CharID);
	}

	[Fact]
	public void AListDraggedPartwayAndReleasedAfterHoldingStillSnapsBackOntoACard()
	{
		OpenHeroes();
		var scroll = ScreenOf(AppScene.HEROES).GetComponentInChildren<ScrollRect>();
		var aligned = scroll.content.anchoredPosition;
		// A touch begins on one frame; the content is then moved 100 units and the move is
		// reported.
		Input.SetTouches(new Touch { phase = TouchPhase.Began });
		Engine.RunFrame();
		scroll.content.anchoredPosition = aligned - new Vector2(100, 0);
		scroll.onValueChanged.Invoke(scroll.content.anchoredPosition);
		// Holding still for ten frames before releasing, then clearing all touches.
		Input.SetTouches(new Touch { phase = TouchPhase.Stationary });
		Engine.RunFrames(10);
		Input.SetTouches(new Touch { phase = TouchPhase.Ended });
		Engine.RunFrame();
		Input.SetTouches();
		Engine.RunFrames(40);
		// Forty frames let the list snap back onto the card it started on.
		Assert.Equal(aligned.x, scroll.content.anchoredPosition.x, 3);
	}

	[Fact]
	public void SuggestAnIdeaSendsNothingEmptyNeedsAConnectionAndBringsTheFormBackOnAFailedSend()
	{
		OpenHeroes();
		var panel = Engine.FindAll<PanelSuggestIdea>().Single();
		Application.internetReachability = NetworkReachability.NotReachable;
		// With no connection, the form does not open and the status panel is shown instead.
		PanelsManager.Instance.Trigger_ButtonClick_SuggestIdea();
		Assert.False(panel.gameObject.activeSelf);
		Assert.True(CanvasPanels.Instance.Panel_InAppPurchaseStatus.gameObject.activeSelf);

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		PanelsManager.Instance.Trigger_ButtonClick_SuggestIdea();
		// An empty message sends nothing and shows no sending text.
		panel.Trigger_ButtonClick_Send();
		Assert.False(panel.Text_Sending.activeSelf);
		// A port nothing listens on, so the send fails.
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + FreePort());
		try
		{
			panel.Text_Message.text = "More dragons";
			panel.Trigger_ButtonClick_Send();
			// The error text appears within 300 frames.
			Assert.True(Engine.RunUntil(() => panel.Text_Error.activeSelf, 300));
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_HOST", null); }
		Assert.False(panel.Content.activeSelf);
		Engine.RunFrames(30);
		// After an error the form is hidden, then back after 30 frames with the panel still open.
		Assert.True(panel.Content.activeSelf);
		Assert.True(panel.gameObject.activeSelf);
	}
}
