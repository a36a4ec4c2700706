/*
 * Shows one hero card in the shop scroll list, bound to the hero entry whose index matches the
 * card's position among its siblings. Card state is redrawn from Shop events: lock, selection
 * outline and tag, new badge, background colour, icon tint, a question mark for heroes far above
 * the player's level, and a gift marker on the locked rating-reward hero. Clicking selects the
 * hero, equips it if owned, or plays a locked animation when the hero is too far out of reach.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollItemChar : ScrollItem, IPointerClickHandler {
    #region Inspector
    [SerializeField] private GameObject GO_Outline;
    [SerializeField] private GameObject GO_New;
    [SerializeField] private GameObject GO_Lock;
    [SerializeField] private GameObject GO_Tag;
    [SerializeField] private GameObject GO_Question;
    [SerializeField] private Image Image_CardBackground;
    [SerializeField] private Image Image_LevelBackground;
    [SerializeField] private Image Image_Icon;
    [SerializeField] private Image Image_Tag;
    [SerializeField] private Text Text_Level;
    [SerializeField] private Text Text_Tag;
    #endregion

    #region Private vars
    private DataChar _char;
	/// <summary>
	/// Gift marker created from PanelChars.prefabGift; kept so it is spawned once and destroyed
	/// when no longer needed.
	/// </summary>
	private GameObject _giftItem;
	#endregion

    void Start() {
        _giftItem = null;
        Shop.OnCharSelected += OnCharSelected;
        Shop.OnCharChanged += OnCharChanged;
        Shop.OnProductPurchased += OnProductPurchased;
        Init();
        UpdateUI();
    }

    private void OnDestroy() {
        Shop.OnCharSelected -= OnCharSelected;
        Shop.OnCharChanged -= OnCharChanged;
        Shop.OnProductPurchased -= OnProductPurchased;
    }

    // Init
    private void Init() {
        // Cards must be ordered in the hierarchy exactly as arrayCharsShop, since the sibling
        // index is used as the array index.
        _char = ManagerGame.Instance.arrayCharsShop[transform.GetSiblingIndex()];
        name = "GO_" + _char.Name;
        Image_Icon.sprite = ManagerResources.GetSpriteByName("Chars/Icons",
            "shop_" + _char.CharID);
        Text_Level.text = _char.Level.ToString();
    }

    // Triggers
    private void OnCharSelected(DataChar character) {
        UpdateUI();
    }

    private void OnCharChanged(DataChar character) {
        UpdateUI();
    }

    private void OnProductPurchased(DataProduct product) {
        // Hero purchases go through the selected hero, so only that card has to redraw.
        if (product is DataChar && _char == Shop.SelectedChar) {
            UpdateUI();
        }
    }

    // UpdateUI
    private void UpdateUI() {
        GO_New.SetActive(_char.IsNew);
        GO_Lock.SetActive(!IsOpened);
        GO_Outline.SetActive(IsSelected);
        GO_Tag.SetActive(IsSelected);

        UpdateBackgroundSprites();
        UpdateIconColor();
        UpdateTagSpriteAndText();
        UpdateQuestion();

        bool rewardStatement =
            _char.ProductState == ProductStates.Closed &&
            _char.CharID == ManagerGame.Instance.RateRewardCharId;

        // The gift is kept while the rating-reward hero is locked and removed once it is owned.
        if (rewardStatement)
		{
			if (_giftItem == null)
				_giftItem = Instantiate (PanelChars.Instance.prefabGift, transform);
		}
		else if (_giftItem != null)
		{
			Destroy (_giftItem);
			_giftItem = null;
		}
	}

    // Updates in UpdateUI
    private void UpdateBackgroundSprites() {
        string cardBackgroundSpriteName = "shop_itemchar_backopened";
        string levelBackgroundSpriteName = "shop_itemchar_levelbackyellow";

        // Red locked backing is used only for a locked hero above the player's level that is not
        // the rating reward; every other card gets the opened, yellow look.
        bool specialUnlockFlag = _char.CharID != ManagerGame.Instance.RateRewardCharId;
        specialUnlockFlag = specialUnlockFlag && !IsOpened && LevelDifference > 0;
        if (specialUnlockFlag) {
            cardBackgroundSpriteName = "shop_itemchar_backlocked";
            levelBackgroundSpriteName = "shop_itemchar_levelbackred";
        }

        Image_CardBackground.sprite = ManagerResources.GetSpriteByName("Scroll Cards", cardBackgroundSpriteName);
        Image_LevelBackground.sprite = ManagerResources.GetSpriteByName("Scroll Cards", levelBackgroundSpriteName);
    }

    private void UpdateIconColor() {
        Color color = Color.white;

        bool specialUnlockFlag = _char.CharID != ManagerGame.Instance.RateRewardCharId;
        specialUnlockFlag = specialUnlockFlag && !IsOpened;
        if (specialUnlockFlag) {
            // Tint by how far the hero is above the player. Example with CharLevelDiff 3: a
            // difference of 1 to 3 gives a half-transparent icon, 4 or more a black silhouette;
            // the rating-reward hero and owned heroes stay white.
            if (0 < LevelDifference && LevelDifference <= ManagerGame.Instance.CharLevelDiff) {
                color.a = 0.5f;
            } else if (ManagerGame.Instance.CharLevelDiff < LevelDifference) {
                color = Color.black;
            }
        }

        Image_Icon.color = color;
    }

    private void UpdateTagSpriteAndText() {
        string spriteName = (IsOpened) ? "shop_itemchar_tagbackselected" : "shop_itemchar_tagbacklocked";
        Image_Tag.sprite = ManagerResources.GetSpriteByName("Scroll Cards", spriteName);

        Text_Tag.text = (IsOpened) ? "SELECTED" : "LOCKED";
    }

    private void UpdateQuestion() {
        bool showQuestion = false;
        // The question mark shows for the same case as the black icon, except it is not limited to
        // heroes other than the rating reward.
        if (!IsOpened && LevelDifference > ManagerGame.Instance.CharLevelDiff) {
            showQuestion = true;
        }

        GO_Question.SetActive(showQuestion);
    }

    public void OnPointerClick(PointerEventData eventData) {

        Debug.LogFormat("LevelDifference={0}", LevelDifference); 
        if (_char == Shop.SelectedChar) {
            return;
        } else  if (LevelDifference > ManagerGame.Instance.CharLevelDiff && _char.ProductState == ProductStates.Closed) {
            GetComponent<Animator>().SetTrigger("BlackLocked");
            ManagerSounds.PlayEffect("fx_locked");
        } else {
            Shop.SelectChar(_char);
            if (IsOpened) {
                // Only an owned hero is also equipped; a locked one stays a preview.
                Shop.SetChar(_char);
            } 
        }
    }

    // Properties
    private bool IsOpened => _char.ProductState == ProductStates.Opened;
    private bool IsSelected => _char == Shop.SelectedChar;
    /// <summary>
    /// Positive when the hero's level is above the player's; zero or negative when the player has
    /// reached it.
    /// </summary>
    private int LevelDifference => _char.Level - Shop.Player.Level;
}
