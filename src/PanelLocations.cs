/*
 * Controls the buy, play and defend buttons and the left and right task notifiers under the
 * location scroll. On enable, and after location purchases or level changes, it fades the button
 * group out and back in. Each fade-in shows only the buttons that fit the selected location, or
 * the current one when none is selected. A drag beyond a set distance fades the buttons out and
 * hides the notifiers once per drag, and the next snap brings them back. The notifiers ask
 * ScrollLocations whether neighbouring locations have active tasks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelLocations: SceneBase
{
	/// <summary>
	/// CanvasGroup whose alpha and interactable the fades drive; the single buttons below sit
	/// inside it.
	/// </summary>
	[SerializeField]
	private CanvasGroup GO_BuyButtons;
	[SerializeField]
	private GameObject GO_Play;
	[SerializeField]
	private GameObject GO_Defend;
	[SerializeField]
	private GameObject GO_BuyWithCoins;
	[SerializeField]
	private GameObject GO_BuyWithCrystals;
	[SerializeField]
	private GameObject GO_BuyWithCrystalsOnly;

	/// <summary>
	/// Arrows toward locations on either side that have active tasks.
	/// </summary>
	[SerializeField]
	private GameObject GO_NotifierLeft;
	[SerializeField]
	private GameObject GO_NotifierRight;

	[SerializeField]
	private Text Text_BuyWithCoinsPrice;
	[SerializeField]
	private Text Text_BuyWithCrystalsPrice;

	[SerializeField]
	private ScrollLocations _scrollLocations;

	/// <summary>
	/// Horizontal scroll offset past which the buttons start fading out.
	/// </summary>
	private float _buttonsStartFadingOutDistance = 150.0f;
	/// <summary>
	/// Set when a drag crosses that distance and cleared on snap, so the fade-out runs once per
	/// drag and a snap fades in only after one.
	/// </summary>
	private bool _isFadingOutDistanceReached = false;

	// Use this for initialization
	private void Start()
	{
		// These subscriptions last for the object's lifetime, while the level-change one in
		// OnEnable follows the enabled state.
		Shop.OnLocationSelected += OnLocationSelected;
		Shop.OnProductPurchased += OnProductPurchased;

		ScrollLocations.OnScrollStarted += OnScrollStarted;
		ScrollLocations.OnScrollValueChanged += OnScrollValueChanged;
		ScrollLocations.OnItemSnapped += OnItemSnapped;

		UpdateNotifiers();
	}

	private void OnDestroy()
	{
		Shop.OnLocationSelected -= OnLocationSelected;
		Shop.OnProductPurchased -= OnProductPurchased;

		ScrollLocations.OnScrollStarted -= OnScrollStarted;
		ScrollLocations.OnScrollValueChanged -= OnScrollValueChanged;
		ScrollLocations.OnItemSnapped -= OnItemSnapped;
	}

	private void OnEnable()
	{
		Shop.OnPlayerLevelChanged += OnPlayerLevelChanged;
		Shop.SelectLocation(Shop.Location);

		// With alpha at zero and every button hidden, FadeOutInButtons in effect only fades in
		// after its 0.2 s wait.
		GO_BuyButtons.alpha = 0.0f;
		Shop.SetLocation(Shop.Location);
		SetButtonsActiveState(false);

		UpdateNotifiers();
		FadeOutInButtons();
	}

	private void OnDisable()
	{
		Shop.OnPlayerLevelChanged -= OnPlayerLevelChanged;
	}

	private void OnLocationSelected(DataLocation location)
	{
	}

	private void OnProductPurchased(DataProduct product)
	{
		// Only location purchases rebuild the buttons, turning the buy buttons into play or
		// defend.
		if (product is DataLocation)
		{
			FadeOutInButtons();
		}
	}

	private void OnScrollStarted()
	{
	}

	private void OnScrollValueChanged(Vector2 delta)
	{
		Debug.Log("Mathf.Abs(delta.x) = " + Mathf.Abs(delta.x));
		Debug.Log("_buttonsStartFadingOutDistance = " + _buttonsStartFadingOutDistance);

		if (Mathf.Abs(delta.x) > _buttonsStartFadingOutDistance && !_isFadingOutDistanceReached)
		{
			_isFadingOutDistanceReached = true;

			// Cancels a pending delayed notifier update, so the arrows cannot reappear mid-drag.
			StopCoroutine("UpdateNotifiersCoroutine");

			Debug.Log("FadeOutButtons - 1");
			FadeOutButtons();

			GO_NotifierLeft.SetActive(false);
			GO_NotifierRight.SetActive(false);
		}
	}

	private void OnItemSnapped()
	{
		if (_isFadingOutDistanceReached)
		{
			_isFadingOutDistanceReached = false;
			FadeInButtons();
			UpdateNotifiers();
		}
	}

	private void OnPlayerLevelChanged(int level)
	{
		FadeOutInButtons();
	}

	private void SetButtonsActiveState(bool state)
	{
		GO_Play.SetActive(state);
		GO_Defend.SetActive(state);
		GO_BuyWithCoins.SetActive(state);
		GO_BuyWithCrystals.SetActive(state);
		GO_BuyWithCrystalsOnly.SetActive(state);
	}

	private void FadeOutInButtons()
	{
		StartCoroutine(FadeOutInButtonsCoroutine());
	}

	private IEnumerator FadeOutInButtonsCoroutine()
	{
		Debug.Log("FadeOutButtons - 2");
		FadeOutButtons();

		yield return new WaitForSeconds(0.2f);

		FadeInButtons();
	}

	private void FadeOutButtons()
	{
		Debug.Log("-------------- FadeOutButtons");

		GO_BuyButtons.interactable = false;

		// Stopping any running fade and starting from the current alpha lets a reversed fade
		// continue without a jump. The group stays non-interactable after fading out until a
		// fade-in completes.
		iTween.Stop(GO_BuyButtons.gameObject);

		float startValue = GO_BuyButtons.alpha;

		iTween.ValueTo(GO_BuyButtons.gameObject, iTween.Hash(
			"from", startValue,
			"to", 0.0f,
			"time", 0.16f,
			"easetype", iTween.EaseType.linear,
			"onupdate", (Action<float>)((float newValue) =>
				{
					GO_BuyButtons.alpha = newValue;
				}
			),
			"onComplete", (Action)(() =>
				{
				}
			)
		));
	}

	private void FadeInButtons()
	{
		GO_BuyButtons.interactable = false;

		// All buttons are hidden first, then only the ones matching the location's state are
		// turned back on below. Clicks return only when the 0.1 s tween completes.
		SetButtonsActiveState(false);

		iTween.Stop(GO_BuyButtons.gameObject);

		float startValue = GO_BuyButtons.alpha;

		iTween.ValueTo(GO_BuyButtons.gameObject, iTween.Hash(
			"from", startValue,
			"to", 1.0f,
			"time", 0.1f,
			"easetype", iTween.EaseType.linear,
			"onupdate", (Action<float>)((float newValue) =>
				{
					GO_BuyButtons.alpha = newValue;
				}
			),
			"onComplete", (Action)(() =>
				{
					GO_BuyButtons.interactable = true;
				}
			)
		));

		DataLocation location = (Shop.SelectedLocation == null) ? Shop.Location : Shop.SelectedLocation;

		// Opened locations show Defend while the task is IDLE or ACTIVE and Play otherwise.
		if (location.ProductState == ProductStates.Opened)
		{
			DataTaskLive dataTaskLive = location.DataLiveTask;

			if (dataTaskLive.State == TaskState.IDLE || dataTaskLive.State == TaskState.ACTIVE)
			{
				GO_Defend.SetActive(true);
			}
			else
			{
				GO_Play.SetActive(true);
			}
		}
		else
		{
			// Closed locations more than two levels above the player can only be unlocked with
			// crystals. For example, location level 9 with player level 6 gives a gap of 3; at
			// player level 7 the gap is 2 and both prices show.
			if (location.Level - Shop.Player.Level > 2)
			{
				GO_BuyWithCrystalsOnly.SetActive(true);
				GO_BuyWithCrystalsOnly.GetComponentInChildren<Text>().text = "UNLOCK NOW " + location.PriceInCrystals;
			}
			else
			{
				GO_BuyWithCoins.SetActive(true);
				GO_BuyWithCrystals.SetActive(true);

				GO_BuyWithCoins.GetComponentInChildren<Text>().text = location.PriceInCoins.ToString();
				GO_BuyWithCrystals.GetComponentInChildren<Text>().text = location.PriceInCrystals.ToString();
			}
		}
	}

	private void UpdateNotifiers()
	{
		DataLocation location = (Shop.SelectedLocation == null) ? Shop.Location : Shop.SelectedLocation;
		DataTaskLive dataTaskLive = location.DataLiveTask;

		// A passive task shows the arrows at once. Otherwise they are hidden until the coroutine
		// below runs after 2 s.
		if (dataTaskLive.State == TaskState.PASSIVE)
		{
			SetNotifiers();
		}
		else
		{
			GO_NotifierLeft.SetActive(false);
			GO_NotifierRight.SetActive(false);
		}

		// Unity's string StopCoroutine only stops coroutines started by string, so both calls use
		// the name; each call restarts the 2 s wait.
		StopCoroutine("UpdateNotifiersCoroutine");
		StartCoroutine("UpdateNotifiersCoroutine");
	}

	private IEnumerator UpdateNotifiersCoroutine()
	{
		yield return new WaitForSeconds(2.0f);

		SetNotifiers();
	}

	private void SetNotifiers()
	{
		GO_NotifierLeft.SetActive(_scrollLocations.HasPrevLocationsActiveTasks());
		GO_NotifierRight.SetActive(_scrollLocations.HasNextLocationsActiveTasks());
	}

	public void Trigger_ButtonClick_BuyWithCoins()
	{
		// A completed location purchase comes back through OnProductPurchased, which rebuilds the
		// buttons.
		Shop.BuyProductWithCoins(Shop.SelectedLocation);

		ManagerSounds.PlayEffect("fx_buttonclick");
	}

	public void Trigger_ButtonClick_BuyWithCrystals()
	{
		Shop.BuyProductWithCrystals(Shop.SelectedLocation);

		ManagerSounds.PlayEffect("fx_buttonclick");
	}

	public void Trigger_ButtonClick_PlayOrDefend()
	{
		// Makes the selected location current before the doors close and the game loads.
		Shop.SetLocation(Shop.SelectedLocation);

		PanelDoorGlobal.Instance.CloseDoorsLoadGame();

		ManagerSounds.PlayEffect("fx_buttonclick");
	}

	public void Trigger_ButtonClick_SnapToPrevLocationWithTasks()
	{
		Debug.Log("FadeOutButtons - 3");
		// The buttons fade out before the scroll snaps to the previous location with tasks.
		FadeOutButtons();
		_isFadingOutDistanceReached = true;

		_scrollLocations.SnapToPrevLocationWithTasks();

		ManagerSounds.PlayEffect("fx_buttonclick");
	}

	public void Trigger_ButtonClick_SnapToNextLocationWithTasks()
	{
		FadeOutButtons();
		_isFadingOutDistanceReached = true;

		_scrollLocations.SnapToNextLocationWithTasks();

		ManagerSounds.PlayEffect("fx_buttonclick");
	}
}
