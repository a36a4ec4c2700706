/*
 * Drives the characters screen's buttons, choosing among play, buy with coins or crystals, and
 * crystal-only unlock for Shop.SelectedCharacter. It subscribes in Start to character selection
 * and purchase events. Each refresh runs a coroutine that fades the button group out, rebuilds the
 * visible buttons from the character's state and the player's level, and fades the group back in.
 * Navigation triggers switch panels through PanelsManager, and buy triggers hand the selected
 * character to the Shop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using SplitSpells;
using Random = UnityEngine.Random;

public class PanelChars : SceneBase
{
	[SerializeField] CanvasGroup            GO_BuyButtons;

	[SerializeField] GameObject             GO_Background;
    [SerializeField] GameObject             GO_Play;
    [SerializeField] GameObject             GO_BuyWithCoins;
    [SerializeField] GameObject             GO_BuyWithCrystals;
	[SerializeField] GameObject				GO_BuyWithCrystalsOnly;
    [SerializeField] GameObject             GO_Lock;

	void Start()
	{
	    Shop.OnCharacterSelected             += OnCharacterSelected;
	    Shop.OnProductPurchased              += OnProductPurchased;
	    // The first refresh happens here, so correct buttons show before any selection event
	    // arrives.
	    UpdateButtons();
    }
    
	void OnDestroy()
	{
        Shop.OnCharacterSelected            -= OnCharacterSelected;
        Shop.OnProductPurchased             -= OnProductPurchased;
	}

	void OnCharacterSelected(DataChar data)
	{
	    UpdateButtons();
	    // UpdateLock only hides the lock here; a purchase fades it through its animator instead.
	    UpdateLock();
	}

    void OnProductPurchased(DataProduct product)
    {
	    // Only character purchases refresh this screen.
	    var isChar = product is DataChar;

	    if (isChar)
	    {
	        UpdateButtons();
	        GO_Lock.GetComponent<Animator>().SetTrigger("FadeOut");
	    }
    }

    void UpdateButtons()
    {
        StartCoroutine(FadeButtonsCoroutine());
    }

    /// <summary>
    /// Fades out over 0.16 s, waits 0.2 s, hides every button, then fades back in over 0.1 s.
    /// Interactivity returns only when that fade completes, while the buttons for the selected
    /// character are switched on in the frame the fade-in starts.
    /// </summary>
    IEnumerator FadeButtonsCoroutine()
    {
        GO_BuyButtons.interactable = false;
            
	    iTween.Stop(GO_Background);

	    var startAlpha = GO_BuyButtons.alpha;

	    iTween.ValueTo(GO_BuyButtons.gameObject, iTween.Hash(
	        "from", startAlpha,
	        "to", 0,
	        "time", .16f,
	        "easetype", iTween.EaseType.linear,
	        "onupdate", (Action<float>)((float newValue) => {
		        GO_BuyButtons.alpha = newValue;
	        }),
	        "onComplete", (Action)(() => {
	        })
	    ));

	    yield return new WaitForSeconds(.2f);

        GO_BuyButtons.interactable = false;
        SetButtonsActiveState(false);
            
	    iTween.Stop(GO_Background);
	    var startAlpha2 = GO_BuyButtons.alpha;

	    iTween.ValueTo(GO_BuyButtons.gameObject, iTween.Hash(
	        "from", startAlpha2,
	        "to", 1,
	        "time", .1f,
	        "easetype", iTween.EaseType.linear,
	        "onupdate", (Action<float>)((float newValue) => {
		        GO_BuyButtons.alpha = newValue;
	        }),
	        "onComplete", (Action)(() => {
                GO_BuyButtons.interactable = true;
	        })
	    ));
            
	    var character = Shop.SelectedCharacter;

	    if (character.ProductState == ProductStates.Opened)
	    {
            GO_Play.SetActive(true);
	    }
	    else
	    {
	        // For example, character level 4 and player level 3 give 1, so only the crystal unlock
	        // shows; at player level 4 or higher both the coin and crystal prices appear.
	        if (character.Level - Shop.Player.Level > 0)
	        {
	            GO_BuyWithCrystalsOnly.SetActive(true);
				GO_BuyWithCrystalsOnly.GetComponentInChildren<Text>().text = "UNLOCK NOW " + character.PriceInCrystals;
            }
	        else
	        {
                GO_BuyWithCoins.SetActive(true);
                GO_BuyWithCrystals.SetActive(true);

                GO_BuyWithCoins.GetComponentInChildren<Text>().text = character.PriceInCoins.ToString();
                GO_BuyWithCrystals.GetComponentInChildren<Text>().text = character.PriceInCrystals.ToString();
            }
	    }
    }

    /// <summary>
    /// Shows or hides all four buttons together; the coroutine always hides them before enabling
    /// the ones it needs.
    /// </summary>
    void SetButtonsActiveState(bool state)
    {
        GO_Play.SetActive(state);
        GO_BuyWithCoins.SetActive(state);
        GO_BuyWithCrystals.SetActive(state);
		GO_BuyWithCrystalsOnly.SetActive(state);
    }

    void ShowWands()
    {
        // Raises the static event only when it has subscribers.
        if (Shop.OnNewItemsShown != null)
            Shop.OnNewItemsShown();
    }

    void UpdateLock()
    {
        GO_Lock.SetActive(false);
    }

    public void Trigger_ButtonClick_GoBack()
    {
        ManagerGame.Instance.ShowChars();
	    PanelsManager.Instance.OpenHomePanelFromCharsPanel();
        ManagerSounds.PlayEffect("fx_buttonclick");
    }

	public void Trigger_ButtonClick_GoToWands()
	{
        PanelsManager.Instance.OpenWandsPanelFromCharsPanel();
        ManagerSounds.PlayEffect("fx_buttonclick");
	}

	public void Trigger_ButtonClick_BuyWithCoins()
	{
		// Forwards the current selection to the Shop; the screen updates through the
		// OnProductPurchased handler.
		Shop.BuyProductWithCoins(Shop.SelectedCharacter);
		ManagerSounds.PlayEffect("fx_buttonclick");
	}

	public void Trigger_ButtonClick_BuyWithCrystals()
	{
		Shop.BuyProductWithCrystals(Shop.SelectedCharacter);
		ManagerSounds.PlayEffect("fx_buttonclick");
	}
}
