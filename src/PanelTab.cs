/*
 * Controls the tab bar and is reached through a singleton set in Awake. Start subscribes to Shop's
 * static events, and OnDestroy removes them. These keep the location and character icons and the
 * new-items badge current, and show a fading not-enough-currency alert. A tab click highlights the
 * tab, closes PanelDoorMenu, and switches the scene through PanelsManager after the doors' closing
 * time. The alert timer and the delayed scene switch are both coroutines on this component; the
 * alert restarts only its own timer, and a tab switch stops both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelTab : MonoBehaviour {
	private static PanelTab _instance;
	public static PanelTab Instance {
		get {
			return _instance;
		}
	}

	[SerializeField]
	private AppScene _startTab;
	[SerializeField]
	private GameObject _panelChars;
	[SerializeField]
	private ButtonTab[] _arrayButtonTabs;
	private ButtonTab _currentSelectedButtonTab = null;

	[SerializeField]
	private Image Image_LocationIcon;
	[SerializeField]
	private Image Image_CharIcon;

	[SerializeField]
	private NotificationItem _charsWandsSpellsNotification;

	[SerializeField]
	private GameObject GO_NotEnoughCurrency;
	[SerializeField]
	private Animator _animatorNotEnoughCurrency;

	// Use this for initialization
	private void Awake() {
		// A later PanelTab's Awake replaces this instance.
		_instance = this;
	}

	private void Start () {
		Shop.OnLocationChanged += OnLocationChanged;
		Shop.OnCharChanged += OnCharChanged;
		Shop.OnCharChangedFromChest += OnCharChangedFromChest;
		Shop.OnProductPurchased += OnProductPurchased;
		Shop.OnNewItemsShown += OnNewItemsShown;

		Shop.OnProductPurchaseNotEnoughCoins += OnProductPurchaseNotEnoughCoins;
		Shop.OnProductPurchaseNotEnoughCrystals += OnProductPurchaseNotEnoughCrystals;

		UpdateLocationIcon();
		UpdateCharIcon();

		UpdateNotifications();
	}

	private void OnDestroy() {
		Shop.OnLocationChanged -= OnLocationChanged;
		Shop.OnCharChanged -= OnCharChanged;
		Shop.OnCharChangedFromChest -= OnCharChangedFromChest;
		Shop.OnProductPurchased -= OnProductPurchased;
		Shop.OnNewItemsShown -= OnNewItemsShown;

		Shop.OnProductPurchaseNotEnoughCoins -= OnProductPurchaseNotEnoughCoins;
		Shop.OnProductPurchaseNotEnoughCrystals -= OnProductPurchaseNotEnoughCrystals;
	}

	/// <summary>
	/// Runs whenever the panel is shown again, so the badge picks up counts that changed while it
	/// was hidden.
	/// </summary>
	private void OnEnable() {
		UpdateNotifications();
	}

	private void OnLocationChanged(DataLocation location) {
		UpdateLocationIcon();
	}

	private void OnCharChanged(DataChar character) {
		UpdateCharIcon();
	}

	private void OnCharChangedFromChest(DataChar character) {
		UpdateCharIcon();
	}

	/// <summary>
	/// Only character purchases change the icon; other products are ignored.
	/// </summary>
	private void OnProductPurchased(DataProduct product) {				
		if (product is DataChar) {
			UpdateCharIcon();
		}		
	}

	private void OnProductPurchaseNotEnoughCoins() {
		if(!GO_NotEnoughCurrency.activeSelf)
			GO_NotEnoughCurrency.SetActive(true);

		_animatorNotEnoughCurrency.SetTrigger("FadeIn");		
		GO_NotEnoughCurrency.GetComponentInChildren<Text>().text = "NOT ENOUGH COINS!";

		// Restarts the one-second timer so repeated warnings stay visible. A pending delayed tab
		// switch keeps running.
		StopCoroutine("DisableNotEnoughAlertCoroutine");
		StartCoroutine("DisableNotEnoughAlertCoroutine");

		ManagerSounds.PlayEffect("fx_unavailable");
	}

	private void OnProductPurchaseNotEnoughCrystals() {
		if(!GO_NotEnoughCurrency.activeSelf)
			GO_NotEnoughCurrency.SetActive(true);

		_animatorNotEnoughCurrency.SetTrigger("FadeIn");		
		GO_NotEnoughCurrency.GetComponentInChildren<Text>().text = "NOT ENOUGH CRYSTALS!";		

		StopCoroutine("DisableNotEnoughAlertCoroutine");
		StartCoroutine("DisableNotEnoughAlertCoroutine");

		ManagerSounds.PlayEffect("fx_unavailable");
	}

	private void OnNewItemsShown() {
		UpdateNotifications();
	}

	IEnumerator DisableNotEnoughAlertCoroutine() {		
		yield return new WaitForSeconds(1f);
		_animatorNotEnoughCurrency.SetTrigger("FadeOut");
		// After the FadeOut trigger, waits for the length of the current state on animator layer
		// 0, then hides the alert.
		yield return new WaitForSeconds(_animatorNotEnoughCurrency.GetCurrentAnimatorStateInfo(0).length);
		GO_NotEnoughCurrency.SetActive(false);
	}

	/// <summary>
	/// Changes only the highlight, with no doors, scene switch or sounds. Selecting the tab that is
	/// already current does nothing.
	/// </summary>
	public void SelectTab(AppScene sceneID) {
		if (_currentSelectedButtonTab != null && sceneID == _currentSelectedButtonTab.sceneID) {
			return;
		}
		if (_currentSelectedButtonTab != null) {
			_currentSelectedButtonTab.Passive();		
		}
		_currentSelectedButtonTab = GetButtonTab(sceneID);		
		_currentSelectedButtonTab.Active();
	}

	private void SelectButtonTab(ButtonTab buttonTab) {
		SelectButtonTab(buttonTab, false);
	}

	/// <summary>
	/// The order is: doors start closing, the highlight moves, and the scene switches once
	/// PanelDoorMenu.ClosingTime has passed.
	/// </summary>
	private void SelectButtonTab(ButtonTab buttonTab, bool doorsOnTop) {
		if (buttonTab == _currentSelectedButtonTab)
			return;

		PanelDoorMenu.Instance.CloseOpen();

		if (_currentSelectedButtonTab != null) {
			_currentSelectedButtonTab.Passive();	
		}
		_currentSelectedButtonTab = buttonTab;		
		_currentSelectedButtonTab.Active();

		// OpenTabDelayed stops all coroutines, including the alert's fade-out timer, so the alert
		// is hidden directly below.
		OpenTabDelayed(PanelDoorMenu.Instance.ClosingTime);

		if(GO_NotEnoughCurrency.activeSelf)
			GO_NotEnoughCurrency.SetActive(false);

		ManagerSounds.PlayEffect("fx_tabswitch");

		// Stops the looping sound of the last snapped location and the spell sound before the new
		// tab opens.
		if(Shop.LastSnappedLocation != null) {
			ManagerSounds.StopSound("fx_loc_" + Shop.LastSnappedLocation.LocationID);
		}

		ManagerSounds.StopSound("fx_spell");
	}

	private void OpenTabDelayed(float delay) {
		ButtonAds.Instance.Close(true);
		// Cancels an earlier pending switch, so rapid clicks open only once.
		StopAllCoroutines();
		StartCoroutine(OpenTabDelayedCoroutine(delay));
	}

	private IEnumerator OpenTabDelayedCoroutine(float delay) {
		yield return new WaitForSeconds(delay);
		// Reads the field when the delay ends, so the latest selection wins.
		PanelsManager.Instance.SetScene(_currentSelectedButtonTab.sceneID);
	}

	public void Trigger_ButtonClick_SelectTab(ButtonTab buttonTab) {
		SelectButtonTab(buttonTab);
    }

	public void Trigger_ButtonClick_NotEnoughCurrency() {
		// The alert's button leads to the BANK tab.
		SelectButtonTab(GetButtonTab(AppScene.BANK));
		ManagerSounds.PlayEffect("fx_unavailable");
	}

	/// <summary>
	/// Returns the first tab with a matching scene, or null if there is none.
	/// </summary>
	private ButtonTab GetButtonTab(AppScene appSceneID) {
		for (int i = 0; i < _arrayButtonTabs.Length; i++) {
			if (_arrayButtonTabs[i].sceneID == appSceneID) {
				return _arrayButtonTabs[i];
			}
		}
		return null;
	}

	private int GetButtonTabIndex(AppScene appSceneID) {
		for (int i = 0; i < _arrayButtonTabs.Length; i++) {
			if (_arrayButtonTabs[i].sceneID == appSceneID) {
				return i;
			}
		}
		return -1;
	}

	private void UpdateLocationIcon() {
		// Sprite names are built from IDs; a location ID of 3 gives "Location_3".
		Image_LocationIcon.sprite = ManagerResources.GetSpriteByName("Locations/Shop/Icons", "Location_" + Shop.Location.LocationID);
	}

	private void UpdateCharIcon() {
		Image_CharIcon.sprite = ManagerResources.GetSpriteByName("Chars/Icons", "shop_" + Shop.Character.CharID);;
	}

	private void UpdateNotifications() {		
		// Sums the new characters, wands and spells. For example, 2 + 0 + 1 shows "3", and all
		// zeros hide the badge.
		_charsWandsSpellsNotification.SetValue(ManagerGame.Instance.NewChars + ManagerGame.Instance.NewWands + ManagerGame.Instance.NewSpells);
	}
}
