/*
 * Drives the hero shop screen: on every enable it rebuilds the hero, wand and spell previews from
 * the shop's current choices, then refreshes buttons, lock overlay and new-item badges. Selection
 * and purchase events from Shop come back into OnCharSelected and OnProductPurchased, which
 * respawn the hero and re-pick the buttons. UpdateButtons always ends in a fade coroutine that
 * hides every buy button and then shows only the one set that fits the selected hero's state and
 * level. Rating the game is checked when the app resumes: enough time away on the rate pop-up
 * grants the selected hero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//-------------------------
public partial class PanelChars : SceneBase
{
    #region Inspector
    [SerializeField] private CanvasGroup GO_BuyButtons;
    [SerializeField] private Transform GO_WandSpawnPoint;
    [SerializeField] private Transform GO_CharSpawnPoint;
    [SerializeField] private Transform GO_SpellSpawnPoint;
    [SerializeField] private GameObject Button_RateGame;
    [SerializeField] private GameObject GO_Play;
    [SerializeField] private GameObject GO_BuyWithCoins; 
    [SerializeField] private GameObject GO_BuyWithCrystals;
    [SerializeField] private GameObject GO_BuyWithCrystalsOnly;
    [SerializeField] private GameObject GO_Lock;
    [SerializeField] private GameObject GO_LockBackPassive;
    [SerializeField] private GameObject GO_LockBackActive;
    [SerializeField] private GameObject prefabWandParticles;
    [SerializeField] private GameObject prefabCharSpawnParticles;
    [SerializeField] private NotificationItem _wandsNotification;
    [SerializeField] private NotificationItem _spellsNotification;
    [SerializeField] private CanvasGroup CanvasGroup_Button_Wands;
    [SerializeField] private CanvasGroup CanvasGroup_Button_Spells;
    #endregion

    #region Private vars
    private GameObject GO_Char;
    private GameObject GO_Wand;
    private GameObject GO_Spell;
    private GameObject GO_CharSpawnParticles;
    /// <summary>
    /// Seconds between a hero pick and the new model appearing, so the smoke burst plays first.
    /// </summary>
    private float _charSpawnDelay = 0.2f;
    #endregion

    #region Public vars
    /// <summary>
    /// Set in Awake, so other objects can reach prefabGift through Instance only after this panel
    /// has been created.
    /// </summary>
    public static PanelChars _instance;

    public static PanelChars Instance => _instance;
    
    public GameObject Panel_ForceClick;
    public GameObject prefabGift;
    public PopUpRate PopUp_Rate;
    #endregion

    #region Unity events    
    private void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Subscribed in Start and removed only in OnDestroy, so both handlers keep firing while
        // the panel is disabled; OnEnable rebuilds everything anyway.
        Shop.OnCharSelected     += OnCharSelected;
        Shop.OnProductPurchased += OnProductPurchased;
    }

    // Use this for cleanup
    void OnDestroy()
    {
        Shop.OnCharSelected     -= OnCharSelected;
        Shop.OnProductPurchased -= OnProductPurchased;
    }

    void OnEnable()
    {
        if (GO_Char)
            Destroy(GO_Char);

        // Re-selects the equipped hero, so a hero browsed but not bought on an earlier visit is
        // dropped.
        Shop.SelectChar(Shop.Character);

        // SpawnChar stops every coroutine on this object, so it has to run before UpdateButtons
        // starts the button fade.
        SpawnChar(Shop.Character);
        SpawnWand(Shop.Wand);
        SpawnSpell(Shop.Spell);

        // Hides every button first so nothing flashes before the fade coroutine picks which to
        // show.
        SetButtonsActiveState(false);
        UpdateButtons();
        ShowChars();
        UpdateNotifications();
        UpdateLock();

        // The PlayerPrefs key is 0 until it is set here, so the force-click panel appears only on
        // the first opening ever.
        if (PlayerPrefs.GetInt("FirstLoad") == 0)
        {
            PlayerPrefs.SetInt("FirstLoad", 1);
            Panel_ForceClick.SetActive(true);
            ButtonAds.Instance.Close(false);
        }
        else
        {
            Panel_ForceClick.SetActive(false);
        }
    }


    private void OnDisable() 
	{
	}
    
    // Event handlers
    private void OnCharSelected(DataChar character)
    {
        SpawnChar(Shop.SelectedChar);
        UpdateButtons();
        UpdateLock();
    }

    /// <summary>
    /// Only hero purchases matter here; the lock fades out through its animator instead of being
    /// switched off at once.
    /// </summary>
    private void OnProductPurchased(DataProduct product)
    {
        if (product is DataChar)
        {
            UpdateButtons();
            GO_Lock.GetComponent<Animator>().SetTrigger("FadeOut");
        }
    }
    #endregion

    #region Private methods
    private void SetButtonsActiveState(bool state)
    {
        Button_RateGame.SetActive(state);
        GO_Play.SetActive(state);
        GO_BuyWithCoins.SetActive(state);
        GO_BuyWithCrystals.SetActive(state);
        GO_BuyWithCrystalsOnly.SetActive(state);
    }

    /// <summary>
    /// The wand and spell previews and their panel buttons stay usable only for an owned hero; for
    /// a locked one they are hidden and dimmed to 30% alpha. The closed branch needs a wand to
    /// exist already, since it switches off GO_Wand and GO_Spell together.
    /// </summary>
    private void UpdateButtons()
    {
        if (Shop.SelectedChar.ProductState == ProductStates.Opened)
        {
            SpawnWand(Shop.SelectedWand);
            GO_Spell.SetActive(true);
            CanvasGroup_Button_Spells.alpha = CanvasGroup_Button_Wands.alpha = 1.0f;
            CanvasGroup_Button_Spells.interactable = CanvasGroup_Button_Wands.interactable = true;
        }
        else if (GO_Wand)
        {
            GO_Wand.SetActive(false);
            GO_Spell.SetActive(false);
            CanvasGroup_Button_Spells.alpha = CanvasGroup_Button_Wands.alpha = 0.3f;
            CanvasGroup_Button_Spells.interactable = CanvasGroup_Button_Wands.interactable = false;
        }

        StartCoroutine(FadeButtonsCoroutine());
    }

    /// <summary>
    /// Fades the button group to 0 over 0.16s, waits 0.2s so the fade can finish, hides every
    /// button, and starts a 0.1s fade back to 1 that makes the group clickable again when done. The
    /// buttons chosen below are shown while that fade-in runs.
    /// </summary>
    IEnumerator FadeButtonsCoroutine()
    {
        GO_BuyButtons.interactable = false;

        // Stops any tween still running on the group, so a quick second selection starts its fade
        // from the current alpha and no older tween overwrites it.
        iTween.Stop(GO_BuyButtons.gameObject);
        float startAlpha = GO_BuyButtons.alpha;
        iTween.ValueTo(
            GO_BuyButtons.gameObject,
            iTween.Hash(
                "from",         startAlpha,
                "to",           0.0f,
                "time",         0.16f,
                "easetype",     iTween.EaseType.linear,
                "onupdate",     (System.Action<float>)((newValue) =>
                {
                    GO_BuyButtons.alpha = newValue;
                }),
                "onComplete",   (System.Action)(() =>
                {
                })));

        yield return new WaitForSeconds(0.2f);

        GO_BuyButtons.interactable = false;
        SetButtonsActiveState(false);

        iTween.Stop(GO_BuyButtons.gameObject);
        float startAlpha2 = GO_BuyButtons.alpha;
        iTween.ValueTo(
            GO_BuyButtons.gameObject,
            iTween.Hash(
                "from",         startAlpha2,
                "to",           1.0f,
                "time",         0.1f,
                "easetype",     iTween.EaseType.linear,
                "onupdate",     (System.Action<float>)((newValue) =>
                {
                    GO_BuyButtons.alpha = newValue;
                }),
                "onComplete",   (System.Action)(() =>
                {
                    GO_BuyButtons.interactable = true;
                })));

        DataChar character = Shop.SelectedChar;

        // Order of cases: the locked rating hero gets only the rate button; an owned hero gets
        // Play; a hero above the player's level can be bought only with gems; otherwise both
        // prices are shown. Example: hero level 7, player level 5, difference 2, so only "UNLOCK
        // NOW " plus the gem price appears.
        if (character.ProductState == ProductStates.Closed && character.CharID == ManagerGame.Instance.RateRewardCharId)
        {
           Button_RateGame.SetActive(true);
        }
        else if (character.ProductState == ProductStates.Opened)
        {
            GO_Play.SetActive(true);

        }
        else if (character.Level - Shop.Player.Level > 0)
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

    private void ShowChars()
    {
        ManagerGame.Instance.ShowChars();
        Shop.OnNewItemsShown?.Invoke();
    }

    private void UpdateNotifications()
    {
        _wandsNotification.SetValue(ManagerGame.Instance.NewWands);
        _spellsNotification.SetValue(ManagerGame.Instance.NewSpells);
    }

    private void UpdateLock()
    {
        // Switched off first so an owned hero leaves no lock showing from a previous choice.
        GO_Lock.SetActive(false);

        if (Shop.SelectedChar.ProductState == ProductStates.Closed)
        {
            GO_Lock.SetActive(true);
            // The passive backing is used while the player is below the hero's level, the active
            // one once the hero can be bought with either currency.
            if (Shop.SelectedChar.Level - ManagerGame.Instance.Player.Level > 0)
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

    private void SpawnChar(DataChar character)
    {
        // Cancels a spawn that is still waiting, so only the latest pick is instantiated after
        // rapid clicks.
        StopAllCoroutines();
        StartCoroutine(SpawnCharDelayedCoroutine(character, _charSpawnDelay));

        if (GO_CharSpawnParticles)
        {
            // Turning the existing particle object off and on restarts it, so one instance is
            // reused for every spawn.
            GO_CharSpawnParticles.SetActive(false);
            GO_CharSpawnParticles.SetActive(true);
        }
        else
        {
            GO_CharSpawnParticles = Instantiate(prefabCharSpawnParticles, GO_CharSpawnPoint);
            GO_CharSpawnParticles.transform.localPosition = new Vector3(0, 200, 0);
        }

        ManagerSounds.PlayEffect("fx_smokeburst");
    }

    private void SpawnWand(DataWand wand)
    {
        if (GO_Wand)
            Destroy(GO_Wand);

        // The wand prefab is found by name from its WandID, and the wand particles go on its child
        // "Point_Target", so each wand prefab needs that child.
        GO_Wand = Instantiate(ManagerResources.GetPrefabByName("Wands/Shop/Prefabs", "Wand_" + wand.WandID), GO_WandSpawnPoint);

        GO_Wand.AddComponent<Floating>();
        GO_Wand.transform.localScale *= 0.8f;
        Instantiate(prefabWandParticles, GO_Wand.transform.Find("Point_Target"));
    }

    private void SpawnSpell(DataSpell spell)
    {
        if (GO_Spell)
            Destroy(GO_Spell);

        GO_Spell = Instantiate(ManagerResources.GetPrefabByName("Spells/Spell_Core_Prefabs", "spell_core_" + spell.SpellID), GO_SpellSpawnPoint);
        GO_Spell.transform.localPosition = Vector2.zero;
        GO_Spell.transform.localScale = GO_Spell.transform.localScale * 0.7f;
        GO_Spell.AddComponent<Floating>();
    }

    IEnumerator SpawnCharDelayedCoroutine(DataChar character, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (GO_Char)
            Destroy(GO_Char);

        // The prefab's own scale is multiplied by 275, and the resulting x scale is kept to work
        // out the height offset.
        float scale = 275.0f;
        GO_Char = Instantiate(ManagerResources.GetPrefabByName("Chars/Prefabs", "ItemChar_" + character.CharID), GO_CharSpawnPoint);
        GO_Char.transform.localScale *= scale;
        scale = GO_Char.transform.localScale.x;

        Transform trBottom = GO_Char.transform.Find("Point_Bottom");
        // Moves the model so its "Point_Bottom" child lands on the spawn point. Example: prefab
        // scale 1 and Point_Bottom at y -0.5 give scale 275 and a local y of 137.5.
        GO_Char.transform.localPosition = new Vector3(0, trBottom.localPosition.y * -scale, 0);
    }
    #endregion

    #region Public methods
    public void Trigger_ButtonClick_RateGame()
    {
        // Clearing the stamp first means a stale value from an earlier pop-up cannot grant the
        // reward on the next resume.
        PopUp_Rate.timeStamp = 0;
        PopUp_Rate.gameObject.SetActive(true);
    }

    #endregion

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
        }
        else if (0 < PopUp_Rate.timeStamp)
        {
            // Runs only on resume while the rate pop-up has left a positive timestamp, giving the
            // seconds the player was away.
            double elapsed = Common.SecondsElapsed(PopUp_Rate.timeStamp);

            DataRewardRow dataReward = PanelRewards.dataRewards.GetDataReward(RewardType.RATE);

            // When the rate reward's param, compared against seconds elapsed, has been reached,
            // the selected hero is set and the purchase event is raised, which runs the same
            // button and lock refresh as a bought hero.
            if (dataReward.param <= elapsed)
            {
                Shop.SetChar(Shop.SelectedChar);
                Shop.OnProductPurchased?.Invoke(Shop.SelectedChar);
            }

            // Cleared whether or not the reward was granted, so each pop-up is checked once only.
            PopUp_Rate.timeStamp = 0;
        }
    }

    #region Button events
    public void Trigger_ButtonClick_OpenPanelWands()
    {
        PanelsManager.Instance.OpenWandsFromChars();
        ManagerSounds.PlayEffect("fx_buttonclick");
    }

    public void Trigger_ButtonClick_OpenPanelSpells()
    {
        PanelsManager.Instance.OpenSpellsFromChars();
        ManagerSounds.PlayEffect("fx_buttonclick");
    }

    public void Trigger_ButtonClick_BuyWithCoins()
    {
        Shop.BuyProductWithCoins(Shop.SelectedChar);
        ManagerSounds.PlayEffect("fx_buttonclick");
    }

    public void Trigger_ButtonClick_BuyWithCrystals()
    {
        Shop.BuyProductWithCrystals(Shop.SelectedChar);
        ManagerSounds.PlayEffect("fx_buttonclick");
    }
    #endregion
}
