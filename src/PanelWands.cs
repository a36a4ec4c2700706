/*
 * Shows the selected wand full size on the wands screen, along with its buy or play buttons and
 * its lock badge. OnEnable resets Shop.SelectedWand to the equipped Shop.Wand, spawns its prefab
 * and fades it in. Later, Shop.OnWandSelected swaps the shown wand with a fade out and in and
 * refreshes the buttons and lock. Shop.OnProductPurchased refreshes the buttons and fades the lock
 * out. One coroutine fades the buttons out, rebuilds them from the selected wand's state and the
 * player's level, and fades them back in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PanelWands : SceneBase
{
	[SerializeField] CanvasGroup			GO_BuyButtons;
	[SerializeField] Transform              GO_WandSpawnPoint;
	[SerializeField] GameObject             GO_Play;
	[SerializeField] GameObject             GO_BuyWithCoins;
	[SerializeField] GameObject             GO_BuyWithCrystals;
	[SerializeField] GameObject				GO_BuyWithCrystalsOnly;
	[SerializeField] GameObject             GO_Lock;
	[SerializeField] GameObject             GO_LockBackPassive;
	[SerializeField] GameObject             GO_LockBackActive;
	[SerializeField] GameObject             prefabWandTipParticles;

	GameObject                              GO_Wand;
	ParticleSystem							_wandParticles;

	/// <summary>
	/// Seconds for a full alpha sweep in FadeOutWand and FadeInWand; at 60 fps each frame moves
	/// alpha by about 0.083, so a sweep lasts about 12 frames.
	/// </summary>
	float									_wandFadeDuration = .2f;

	void Start()
	{
	    // Subscribed in Start, not OnEnable, so the handlers stay attached while the panel is
	    // hidden and are removed only in OnDestroy.
	    Shop.OnWandSelected             += OnWandSelected;
	    Shop.OnProductPurchased         += OnProductPurchased;
	}
	
	void OnEnable()
	{
	    var wand = Shop.Wand;
	    // The selection is reset to the equipped wand each time the screen opens, so a wand
	    // previewed on an earlier visit is not shown again.
	    Shop.SelectedWand = Shop.Wand;
	    SpawnWand(wand);
	    StartCoroutine(FadeInWand());
	    // All buttons are hidden before the fade coroutine decides which ones the current
	    // selection needs.
	    SetButtonsActiveState(false);
	    UpdateButtons();
        ShowWands();
        UpdateLock();
	}

    void OnDestroy()
    {
        Shop.OnWandSelected                 -= OnWandSelected;
        Shop.OnProductPurchased             -= OnProductPurchased;
    }

	void OnWandSelected(DataWand wand)
	{
	    // Cancels a wand swap or button fade still in progress before starting new ones for this
	    // wand.
	    StopAllCoroutines();
        StartCoroutine(FadeOutInWand(wand));
        UpdateButtons();
        UpdateLock();
    }

	void OnProductPurchased(DataProduct product)
	{
	    // OnProductPurchased fires for every product type; only wand purchases change this screen.
	    var isWand = product is DataWand;

	    if (isWand)
	    {
	        UpdateButtons();
	        GO_Lock.GetComponent<Animator>().SetTrigger("FadeOut");
	    }
    }

	void SetButtonsActiveState(bool state)
	{
		GO_Play.SetActive(state);
		GO_BuyWithCoins.SetActive(state);
		GO_BuyWithCrystals.SetActive(state);
		GO_BuyWithCrystalsOnly.SetActive(state);
	}

	void UpdateButtons()
	{
		StartCoroutine(FadeButtonsCoroutine());
	}

	/// <summary>
	/// Fades the group to 0 over 0.16 s and waits 0.2 s so that tween has finished. It then hides
	/// every button and starts a 0.1 s fade back to 1. In the same frame it enables only the
	/// buttons the selected wand needs; the group becomes interactable again only when the fade-in
	/// completes.
	/// </summary>
	IEnumerator FadeButtonsCoroutine()
	{
		GO_BuyButtons.interactable = false;

		// Stopping tweens on the group first keeps a previous fade-in from fighting this fade-out,
		// which then starts from whatever alpha that tween reached.
		iTween.Stop(GO_BuyButtons.gameObject);
		var startAlpha = GO_BuyButtons.alpha;

		iTween.ValueTo(GO_BuyButtons.gameObject, iTween.Hash(
			"from", startAlpha,
			"to", 0f,
			"time", .16f,
			"easetype", iTween.EaseType.linear,
			"onupdate", (System.Action<float>)((float newValue) => {
				GO_BuyButtons.alpha = newValue;
			}),
			"onComplete", (System.Action)(() => {
			})
		));

		yield return new WaitForSeconds(.2f);

		GO_BuyButtons.interactable = false;
		SetButtonsActiveState(false);

		iTween.Stop(GO_BuyButtons.gameObject);
		var startAlpha2 = GO_BuyButtons.alpha;

		iTween.ValueTo(GO_BuyButtons.gameObject, iTween.Hash(
			"from", startAlpha2,
			"to", 1f,
			"time", .1f,
			"easetype", iTween.EaseType.linear,
			"onupdate", (System.Action<float>)((float newValue) => {
				GO_BuyButtons.alpha = newValue;
			}),
			"onComplete", (System.Action)(() => {
				GO_BuyButtons.interactable = true;
			})
		));

		var wand = Shop.SelectedWand;

		if (wand.ProductState == ProductStates.Opened)
		{
			GO_Play.SetActive(true);
		}
		else
		{
			// A positive gap means the player is below the wand's level, so only the crystal
			// unlock is offered. For example, wand level 7 and player level 5 give 2, which shows
			// "UNLOCK NOW" with the crystal price; player level 7 gives 0, which shows both
			// prices.
			if (wand.Level - Shop.Player.Level > 0)
			{
				GO_BuyWithCrystalsOnly.SetActive(true);
				GO_BuyWithCrystalsOnly.GetComponentInChildren<Text>().text = "UNLOCK NOW " + wand.PriceInCrystals;
			}
			else
			{
				GO_BuyWithCoins.SetActive(true);
				GO_BuyWithCrystals.SetActive(true);
				GO_BuyWithCoins.GetComponentInChildren<Text>().text = wand.PriceInCoins.ToString();
				GO_BuyWithCrystals.GetComponentInChildren<Text>().text = wand.PriceInCrystals.ToString();
			}
		}
	}

	void ShowWands()
	{
		ManagerGame.Instance.ShowWands();

		// The static event is invoked only when it has subscribers.
		if (Shop.OnNewItemsShown != null)
			Shop.OnNewItemsShown();
	}

	void UpdateLock()
	{
		GO_Lock.SetActive(false);

		// The lock background uses the same level test as the buttons: passive when the wand is
		// above the player's level, active when it can be bought now.
		if (Shop.SelectedWand.ProductState == ProductStates.Closed)
		{
			GO_Lock.SetActive(true);

			if (Shop.SelectedWand.Level - ManagerGame.Instance.Player.Level > 0)
			{
				GO_LockBackPassive.SetActive(true);
				GO_LockBackActive.SetActive(false);
			}
			else
			{
				GO_LockBackPassive.SetActive(false);
				GO_LockBackActive.SetActive(true);
			}
		}
	}

	void SpawnWand(DataWand wand)
	{
		// Only one displayed wand exists at a time; the previous instance is destroyed before the
		// new one is parented to the spawn point.
		if (GO_Wand)
			Destroy(GO_Wand);
			
        GO_Wand = Instantiate(ManagerResources.GetPrefabByName("Wands/Shop/Prefabs", "Wand_" + wand.WandID), GO_WandSpawnPoint);
        
        GO_Wand.transform.eulerAngles = new Vector3(0, 0, 20);
        GO_Wand.transform.localScale = Vector3.one * .35f;

        // The tip particles are parented to the wand's "Point_Target" child, so they are destroyed
        // along with the wand.
        _wandParticles = Instantiate(prefabWandTipParticles, GO_Wand.transform.Find("Point_Target")).GetComponent<ParticleSystem>();

		ManagerSounds.PlayEffect("fx_wand");
	}

	void StopParticles()
	{
		if (_wandParticles)
		{
			var mainModule = _wandParticles.main;
			// Raising the simulation speed before Stop makes the particles already emitted play
			// out quickly instead of lingering while the wand fades.
			mainModule.simulationSpeed = 15;

			_wandParticles.Stop();
		}
	}

	IEnumerator FadeOutInWand(DataWand wand)
	{
		StopParticles();

		// The fade-out is skipped when no wand exists; otherwise the swap waits for it to finish
		// before spawning the replacement.
		if (GO_Wand)
			yield return StartCoroutine(FadeOutWand());

		SpawnWand(wand);

		yield return StartCoroutine(FadeInWand());
	}

	IEnumerator FadeOutWand()
	{
		// Alpha is forced to 1 first, so the fade always runs full length; the loop ends on the
		// first frame alpha reaches 0 or below.
		var wandSprite = GO_Wand.GetComponent<SpriteRenderer>();

		var color = wandSprite.color;
		color.a = 1;

		while (color.a > 0)
		{
			color.a -= Time.deltaTime / _wandFadeDuration;
			wandSprite.color = color;

			yield return null;
		}
	}
	
	/// <summary>
	/// Starts from alpha 0 and stops once alpha reaches 1 or more, so the last value written can
	/// slightly exceed 1.
	/// </summary>
	IEnumerator FadeInWand()
	{
		var wandSprite = GO_Wand.GetComponent<SpriteRenderer>();

		var color = wandSprite.color;
		color.a = 0;

		while (color.a < 1)
		{
			color.a += Time.deltaTime / _wandFadeDuration;
			wandSprite.color = color;

			yield return null;
		}
	}

	public void Trigger_ButtonClick_GoBack()
	{
		PanelsManager.Instance.OpenCharsPanelFromWandsPanel();
		ManagerSounds.PlayEffect("fx_buttonclick");
	}

	public void Trigger_ButtonClick_BuyWithCoins()
	{
		// Only forwards the selected wand to the Shop; any change on screen comes through the
		// event handlers above.
		Shop.BuyProductWithCoins(Shop.SelectedWand);
		ManagerSounds.PlayEffect("fx_buttonclick");
	}

	public void Trigger_ButtonClick_BuyWithCrystals()
	{
		Shop.BuyProductWithCrystals(Shop.SelectedWand);
		ManagerSounds.PlayEffect("fx_buttonclick");
	}
}
