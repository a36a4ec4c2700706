/*
 * Spell viewer. It shows the spell selected in Shop as a floating prefab, with its name split
 * across two labels. Below the spell it shows either a Play button or purchase buttons, chosen
 * from the spell's state and the player's level. It subscribes to Shop's static selection and
 * purchase events in Start and stays subscribed until destroyed, including while the panel is
 * hidden. Each refresh fades the button group out, changes which buttons are visible and fades the
 * group back in, and clicks are blocked until the fade-in ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class PanelSpells : SceneBase
{
	[SerializeField] private CanvasGroup GO_BuyButtons;
	[SerializeField] private Transform GO_SpellSpawnPoint;
	[SerializeField] private GameObject GO_Play;
	[SerializeField] private GameObject GO_BuyWithCoins;
	[SerializeField] private GameObject GO_BuyWithCrystals;
	[SerializeField] private GameObject GO_BuyWithCrystalsOnly;
	[SerializeField] private GameObject GO_Lock;
	[SerializeField] private GameObject GO_LockBackPassive;
	[SerializeField] private GameObject GO_LockBackActive;
	[SerializeField] private Text Text_SpellName_LeftPart;
	[SerializeField] private Text Text_SpellName_RightPart;
	private GameObject GO_Spell;

	void Start()
	{
		Shop.OnSpellSelected += OnSpellSelected;
		Shop.OnProductPurchased += OnProductPurchased;
	}

	private void OnEnable()
	{
		// SelectedSpell is brought in line with the spell just spawned, before the name, buttons
		// and lock read it.
		var spell = Shop.Spell;
		SpawnSpell(spell);
		Shop.SelectedSpell = spell;
		SetSpellName();
		SetButtonsActiveState(false);
		UpdateButtons();
		ShowSpells();
		UpdateLock();
	}

	private void OnDestroy()
	{
		Shop.OnSpellSelected -= OnSpellSelected;
		Shop.OnProductPurchased -= OnProductPurchased;
	}

	private void OnSpellSelected(DataSpell spell)
	{
		SpawnSpell(spell);
		SetSpellName();
		UpdateButtons();
		UpdateLock();
	}

	private void OnProductPurchased(DataProduct product)
	{
		// Only spell purchases refresh this panel. The lock plays its FadeOut animation instead of
		// being hidden at once.
		if(product is DataSpell)
		{
			UpdateButtons();
			GO_Lock.GetComponent<Animator>().SetTrigger("FadeOut");
		}
	}

	private void SetButtonsActiveState(bool state)
	{
		GO_Play.SetActive(state);
		GO_BuyWithCoins.SetActive(state);
		GO_BuyWithCrystals.SetActive(state);
		GO_BuyWithCrystalsOnly.SetActive(state);
	}

	private void UpdateButtons()
	{
		StartCoroutine(FadeButtonsCoroutine());
	}

	/// <summary>
	/// Timeline: the group fades out over 0.16 seconds, waits 0.2 seconds, is hidden, and then
	/// fades in over 0.1 seconds. iTween.Stop cancels any earlier fade, so quick reselections do
	/// not compete.
	/// </summary>
	private IEnumerator FadeButtonsCoroutine()
	{
		GO_BuyButtons.interactable = false;
		iTween.Stop(GO_BuyButtons.gameObject);
		var startAlpha = GO_BuyButtons.alpha;
		iTween.ValueTo(GO_BuyButtons.gameObject, iTween.Hash(
			"from", startAlpha,
			"to", 0f,
			"time", 0.16f,
			"easetype", iTween.EaseType.linear,
			"onupdate", (System.Action<float>) (newValue => {
				GO_BuyButtons.alpha = newValue;
			}),
			"onComplete", (System.Action) (() => {
			})
		));

		yield return new WaitForSeconds(0.2f);
		GO_BuyButtons.interactable = false;
		SetButtonsActiveState(false);

		iTween.Stop(GO_BuyButtons.gameObject);
		var startAlpha2 = GO_BuyButtons.alpha;
		iTween.ValueTo(GO_BuyButtons.gameObject, iTween.Hash(
			"from", startAlpha2,
			"to", 1f,
			"time", 0.1f,
			"easetype", iTween.EaseType.linear,
			"onupdate", (System.Action<float>) (newValue => {
				GO_BuyButtons.alpha = newValue;
			}),
			"onComplete", (System.Action) (() => {
				GO_BuyButtons.interactable = true;
			})
		));

		var spell = Shop.SelectedSpell;
		GO_Play.SetActive(false);
		GO_BuyWithCoins.SetActive(false);
		GO_BuyWithCrystals.SetActive(false);
		GO_BuyWithCrystalsOnly.SetActive(false);

		// An opened spell shows Play. For a spell that is not opened, whose Level is above the
		// player's, only the gem unlock shows, for example level 5 against player level 3 gives 2
		// > 0. At player level 5 the difference is 0, and both the coin and the gem buttons show.
		if(spell.ProductState == ProductStates.Opened)
		{
			GO_Play.SetActive(true);
		}
		else if(spell.Level - Shop.Player.Level > 0)
		{
			GO_BuyWithCrystalsOnly.SetActive(true);
			GO_BuyWithCrystalsOnly.GetComponentInChildren<Text>().text = "UNLOCK NOW " + spell.PriceInCrystals;
		}
		else
		{
			GO_BuyWithCoins.SetActive(true);
			GO_BuyWithCrystals.SetActive(true);
			GO_BuyWithCoins.GetComponentInChildren<Text>().text = spell.PriceInCoins.ToString();
			GO_BuyWithCrystals.GetComponentInChildren<Text>().text = spell.PriceInCrystals.ToString();
		}
	}

	private void ShowSpells()
	{
		ManagerGame.Instance.ShowSpells();
		if(Shop.OnNewItemsShown != null) Shop.OnNewItemsShown();
	}

	private void UpdateLock()
	{
		GO_Lock.SetActive(false);
		// The lock shows only for the Closed state. It uses the same level rule as the buttons:
		// the passive back when the spell's level is above the player's, the active back
		// otherwise.
		if(Shop.SelectedSpell.ProductState == ProductStates.Closed)
		{
			GO_Lock.SetActive(true);

			if(Shop.SelectedSpell.Level - ManagerGame.Instance.Player.Level > 0)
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

	private void SpawnSpell(DataSpell spell)
	{
		// The previous spell model is destroyed first, so only one model sits at the spawn point.
		if(GO_Spell) Destroy(GO_Spell);

		ManagerSounds.PlayEffect("spell_" + spell.SpellID + "_core");
		// The prefab is found by SpellID, for example SpellID 3 loads spell_core_3 from
		// Spells/Spell_Core_Prefabs. It is parented to the spawn point and moved to its origin.
		GO_Spell = Instantiate(ManagerResources.GetPrefabByName("Spells/Spell_Core_Prefabs", "spell_core_" + spell.SpellID), GO_SpellSpawnPoint);
		GO_Spell.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		GO_Spell.AddComponent<Floating>();

		// Stopping before playing restarts fx_spell instead of layering a second copy.
		ManagerSounds.StopSound("fx_spell");
		ManagerSounds.PlayEffect("fx_spell");
	}

	private void SetSpellName()
	{
		// The name is split on spaces. For example, a two-word name fills both labels. A name of
		// one word, or of three or more words, sets only the left label, and the right one is
		// cleared.
		var nameParts = Shop.SelectedSpell.Name.Split(' ');
		Text_SpellName_LeftPart.text = nameParts[0];
		Text_SpellName_RightPart.text = nameParts.Length == 2 ? nameParts[1] : string.Empty;
	}

	public void Trigger_ButtonClick_GoBack()
	{
		PanelsManager.Instance.OpenCharsPanelFromSpellsPanel();
		ManagerSounds.PlayEffect("fx_buttonclick");
	}

	public void Trigger_ButtonClick_BuyWithCoins()
	{
		Shop.BuyProductWithCoins(Shop.SelectedSpell);
		ManagerSounds.PlayEffect("fx_buttonclick");
	}

	public void Trigger_ButtonClick_BuyWithCrystals()
	{
		Shop.BuyProductWithCrystals(Shop.SelectedSpell);
		ManagerSounds.PlayEffect("fx_buttonclick");
	}
}
