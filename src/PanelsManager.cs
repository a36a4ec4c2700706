/*
 * Switches the main menu between its screens, each a SceneBase found in arrayScenes by its
 * sceneID. For the chosen screen it sets the shared top bar, tab bar, item shadow, canvas layer
 * and music volume. Most transitions first run the PanelDoorMenu door animation and wait its
 * ClosingTime in a coroutine before calling SetScene, so the swap happens while the doors are
 * shut. ManagerApp.currentSceneID records the active screen, and prevSceneID lets the chest view
 * return to the screen it came from. When gameStage is 0, the splash shows first and the screens
 * are entered later through OpenMenuPanels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PanelsManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other objects can already reach it in their Start. A second instance
	/// overwrites it.
	/// </summary>
	public static PanelsManager Instance { get; private set; }
	public SceneBase currentScene;
	public List<SceneBase> arrayScenes;

	[SerializeField] private GameObject panelSplash;
	[SerializeField] private GameObject panelUpper;
	[SerializeField] private GameObject panelTabs;
	[SerializeField] private GameObject GO_ItemBackShadow;
	[SerializeField] private GameObject GO_SpecialOffer;
	[SerializeField] private GameObject GO_SuggestIdea;
	[SerializeField] private PanelPermanentBoost panelPermanentBoost;
	[SerializeField] private PanelSpecialOffer panelSpecialOffer;
	[SerializeField] private PanelSuggestIdea panelSuggestIdea;
	/// <summary>
	/// The offer returned by the game manager. When it is null, the special-offer panel is not
	/// initialised.
	/// </summary>
	private DataInAppAction _inAppAction;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		ManagerAds.Instance.HideBanner();
		// With gameStage 0 no screen is selected here. Otherwise the music fades up if its source
		// already exists and starts if it does not, so the track is not restarted.
		if(ManagerGame.gameStage == 0)
		{
            PlayerPrefs.SetInt("IsMenuLoadedForFirstTime", 0);
			panelSplash.SetActive(true);
		}
		else
		{
			var musicItem = ManagerSounds.GetItemAudioSource("music");
			if(musicItem != null)
			{
				musicItem.ChangeVolume(1.0f, 0.1f);
			}
			else
			{
				ManagerSounds.PlayBackground("music");
			}

			_inAppAction = ManagerGame.Instance.GetSpecificSpecialOffer();
			if(_inAppAction != null) panelSpecialOffer.Init(_inAppAction);
			SetScene(AppScene.HEROES);
		}
	}

	private void OnDestroy()
	{
	}

	public void SetScene(AppScene scene)
	{
		// Asking for the active screen again returns at once, without hiding and reactivating it.
		// OnChestPurchasedCoroutine clears the id to NONE, so a later request for the previous
		// screen is not skipped.
		if(ManagerApp.currentSceneID == scene)
		{
			return;
		}

		ManagerApp.currentSceneID = scene;

		// The old screen is hidden before the new one is looked up. An id with no matching entry
		// leaves currentScene null, and then no screen is active.
		if(currentScene != null) currentScene.Hide();
		currentScene = GetSceneByID(ManagerApp.currentSceneID);
		if(currentScene != null) currentScene.Activate();

		GO_SuggestIdea.SetActive(true);
		// On the bank screen, the suggest-idea button is hidden only while the special-offer
		// button is showing.
		if(ManagerApp.currentSceneID == AppScene.BANK && GO_SpecialOffer.activeSelf) GO_SuggestIdea.SetActive(false);

		// The shadow is cleared for every screen and switched back on only by the hero, wand and
		// spell branches.
		GO_ItemBackShadow.SetActive(false);

		// The quiz takes the whole screen: the top bar, the tab bar and the idea button are
		// hidden, and the canvas layer is set to 0.
		if(ManagerApp.currentSceneID == AppScene.QUIZ)
		{
			GO_SuggestIdea.SetActive(false);
			CanvasLayer.SetLayer(0);
			panelUpper.SetActive(false);
			panelTabs.SetActive(false);

			var bgSound = ManagerSounds.GetItemAudioSource("music");
			if(bgSound != null && bgSound.volume < 1.0f) bgSound.ChangeVolume(1.0f, 0.1f);
		}
		else if(ManagerApp.currentSceneID == AppScene.LOCATIONS)
		{
			// Locations is the only screen that fades the music to silence. Every other branch
			// raises it back to full volume over 0.1 seconds if it was lower.
			CanvasLayer.SetLayer(10);
			panelUpper.SetActive(true);
			panelTabs.SetActive(true);
			ButtonAds.Instance.Activate(5, true);
			PanelTab.Instance.SelectTab(ManagerApp.currentSceneID);

			var bgSound = ManagerSounds.GetItemAudioSource("music");
			if(bgSound != null && bgSound.volume > 0.0f) bgSound.ChangeVolume(0.0f, 0.1f);
		}
		else if(ManagerApp.currentSceneID == AppScene.HEROES)
		{
			CanvasLayer.SetLayer(20);
			panelUpper.SetActive(true);
			panelTabs.SetActive(true);
			GO_ItemBackShadow.SetActive(true);
			ButtonAds.Instance.Activate(5, true);
			PanelTab.Instance.SelectTab(ManagerApp.currentSceneID);

			var bgSound = ManagerSounds.GetItemAudioSource("music");
			if(bgSound != null && bgSound.volume < 1.0f) bgSound.ChangeVolume(1.0f, 0.1f);
		}
		else if(ManagerApp.currentSceneID == AppScene.WANDS)
		{
			// Wands and spells do not call SelectTab, so the tab bar keeps the selection it
			// already had.
			CanvasLayer.SetLayer(30);
			panelUpper.SetActive(true);
			panelTabs.SetActive(true);
			GO_ItemBackShadow.SetActive(true);
			ButtonAds.Instance.Activate(5, true);

			var bgSound = ManagerSounds.GetItemAudioSource("music");
			if(bgSound != null && bgSound.volume < 1.0f) bgSound.ChangeVolume(1.0f, 0.1f);
		}
		else if(ManagerApp.currentSceneID == AppScene.SPELLS)
		{
			CanvasLayer.SetLayer(50);
			panelUpper.SetActive(true);
			panelTabs.SetActive(true);
			GO_ItemBackShadow.SetActive(true);
			ButtonAds.Instance.Activate(5, true);

			var bgSound = ManagerSounds.GetItemAudioSource("music");
			if(bgSound != null && bgSound.volume < 1.0f) bgSound.ChangeVolume(1.0f, 0.1f);
		}
		else if(ManagerApp.currentSceneID == AppScene.CHESTS)
		{
			CanvasLayer.SetLayer(0);
			panelUpper.SetActive(true);
			panelTabs.SetActive(true);
			ButtonAds.Instance.Activate(5, true);
			PanelTab.Instance.SelectTab(ManagerApp.currentSceneID);

			var bgSound = ManagerSounds.GetItemAudioSource("music");
			if(bgSound != null && bgSound.volume < 1.0f) bgSound.ChangeVolume(1.0f, 0.1f);
		}
		else if(ManagerApp.currentSceneID == AppScene.BOOSTS)
		{
			CanvasLayer.SetLayer(0);
			panelUpper.SetActive(true);
			panelTabs.SetActive(true);
			ButtonAds.Instance.Activate(5, true);
			PanelTab.Instance.SelectTab(ManagerApp.currentSceneID);

			var bgSound = ManagerSounds.GetItemAudioSource("music");
			if(bgSound != null && bgSound.volume < 1.0f) bgSound.ChangeVolume(1.0f, 0.1f);
		}
		else if(ManagerApp.currentSceneID == AppScene.BANK)
		{
			CanvasLayer.SetLayer(0);
			panelUpper.SetActive(true);
			panelTabs.SetActive(true);
			ButtonAds.Instance.Activate(5, true);
			PanelTab.Instance.SelectTab(ManagerApp.currentSceneID);

			var bgSound = ManagerSounds.GetItemAudioSource("music");
			if(bgSound != null && bgSound.volume < 1.0f) bgSound.ChangeVolume(1.0f, 0.1f);
		}
	}

	/// <summary>
	/// Hides the overlay buttons, closes and reopens the doors, and shows the player's last chest
	/// once the doors have shut.
	/// </summary>
	public void OpenLastChest()
	{
		GO_SuggestIdea.SetActive(false);
		GO_ItemBackShadow.SetActive(false);
		PanelDoorMenu.Instance.CloseOpen();
		StartCoroutine(OnChestPurchasedCoroutine());
	}

	/// <summary>
	/// Restores the shadow on the three screens that use it, after an overlay had hidden it.
	/// </summary>
	public void BackToScreens()
	{
		if(ManagerApp.currentSceneID == AppScene.HEROES)
		{
			GO_ItemBackShadow.SetActive(true);
		}
		else if(ManagerApp.currentSceneID == AppScene.WANDS)
		{
			GO_ItemBackShadow.SetActive(true);
		}
		else if(ManagerApp.currentSceneID == AppScene.SPELLS)
		{
			GO_ItemBackShadow.SetActive(true);
		}
	}

	private IEnumerator OnChestPurchasedCoroutine()
	{
		yield return new WaitForSeconds(PanelDoorMenu.Instance.ClosingTime);
		// The current screen is saved as prevSceneID and the id is cleared to NONE. OpenLastScene
		// can then return there, and SetScene will not take that screen as already active.
		ManagerApp.prevSceneID = ManagerApp.currentSceneID;
		ManagerApp.currentSceneID = AppScene.NONE;
		CanvasPanels.Instance.Panel_OpenChest.Activate(ManagerGame.Instance.Player.GetLastChest());
		// Hides every screen and both bars, so only the chest panel stays visible.
		HideAllScenes();
	}

	public void OnChestPriceReceived()
	{
		Debug.Log("************** = OnChestPriceReceived");
		// Returns to the screen saved in prevSceneID through the door transition.
		OpenLastScene();
	}

	private IEnumerator OnChestPriceReceivedCoroutine()
	{
		yield return new WaitForSeconds(PanelDoorMenu.Instance.ClosingTime);
	}

	private IEnumerator OpenPanelDelayedCoroutine(AppScene sceneID)
	{
		yield return new WaitForSeconds(PanelDoorMenu.Instance.ClosingTime);
		SetScene(sceneID);
	}

	public void OpenCharsPanelFromWandsPanel()
	{
		PanelDoorMenu.Instance.CloseOpen();
		// StopAllCoroutines cancels any delayed switch still pending on this object, so after
		// quick presses only the last requested screen opens.
		StopAllCoroutines();
		StartCoroutine(OpenPanelDelayedCoroutine(AppScene.HEROES));
	}

	public void OpenCharsPanelFromSpellsPanel()
	{
		PanelDoorMenu.Instance.CloseOpen();
		StopAllCoroutines();
		StartCoroutine(OpenPanelDelayedCoroutine(AppScene.HEROES));
	}

	public void OpenLastScene()
	{
		PanelDoorMenu.Instance.CloseOpen();
		StopAllCoroutines();
		// Relies on prevSceneID having been saved first, as OnChestPurchasedCoroutine does.
		StartCoroutine(OpenPanelDelayedCoroutine(ManagerApp.prevSceneID));
	}

	public void OpenWandsFromChars()
	{
		PanelDoorMenu.Instance.CloseOpen();
		StopAllCoroutines();
		StartCoroutine(OpenPanelDelayedCoroutine(AppScene.WANDS));
	}

	public void OpenSpellsFromChars()
	{
		PanelDoorMenu.Instance.CloseOpen();
		StopAllCoroutines();
		StartCoroutine(OpenPanelDelayedCoroutine(AppScene.SPELLS));
	}

	public void OpenQuizPanel()
	{
		SetScene(AppScene.QUIZ);
	}

	public void OpenMenuPanels()
	{
		// Uses Close and then Open instead of CloseOpen, so the doors reopen only after the offer
		// is prepared and the hero screen is set.
		PanelDoorMenu.Instance.Close();
		StartCoroutine(OpenMenuPanelsCoroutine());
	}

	private IEnumerator OpenMenuPanelsCoroutine()
	{
		yield return new WaitForSeconds(PanelDoorMenu.Instance.ClosingTime);
		_inAppAction = ManagerGame.Instance.GetSpecificSpecialOffer();
		if(_inAppAction != null) panelSpecialOffer.Init(_inAppAction);
		SetScene(AppScene.HEROES);
		PanelDoorMenu.Instance.Open();
	}

	public void Trigger_ButtonClick_OpenSpecialOfferPanel()
	{
		// Without a network the offer panel is not opened, and the shared no-connection status
		// shows instead.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.NoConnection);
		}
		else 
		{
			panelSpecialOffer.gameObject.SetActive(true);
		}
	}

	public void Trigger_ButtonClick_SuggestIdea()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			CanvasPanels.Instance.Panel_InAppPurchaseStatus.Open(PanelInAppPurchaseStatus.EState.NoConnection);
		}
		else 
		{
			panelSuggestIdea.gameObject.SetActive(true);
		}
	}

	public SceneBase GetSceneByID(AppScene sceneID)
	{
		// Linear search that returns the first screen with the given id, or null if none matches.
		for(var i = 0; i < arrayScenes.Count; i++)
		{
			if(arrayScenes[i].sceneID == sceneID) return arrayScenes[i];
		}
		return null;
	}

	public void HideAllScenes()
	{
		for(var i = 0; i < arrayScenes.Count; i++)
		{
			arrayScenes[i].Hide();
		}

		panelUpper.SetActive(false);
		panelTabs.SetActive(false);
	}
}
