/*
 * One wand card in the shop scroll. It binds to its wand on the first OnEnable, using its sibling
 * index in ManagerGame's wand array, and redraws on every enable as well as on wand selection and
 * purchase events. The drawing rules match the other cards, except that the equipped wand always
 * counts as opened. A click selects the wand, equips it if opened, or refuses closed wands more
 * than two levels above the player.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollItemWand : ScrollItem, IPointerClickHandler
{
    [SerializeField] GameObject             GO_Outline;
    [SerializeField] GameObject             GO_New;
    [SerializeField] GameObject             GO_Lock;
	[SerializeField] GameObject				GO_Tag;
    [SerializeField] Image                  Image_CardBackground;
    [SerializeField] Image                  Image_LevelBackground;
    [SerializeField] Image                  Image_Icon;
	[SerializeField] Image					Image_Tag;
    [SerializeField] Text                   Text_Level;
    [SerializeField] Text					Text_Tag;

    DataWand                                _wand;

    void Start()
    {
        // OnEnable always runs before Start, so _wand is already set when this redraw happens.
        Shop.OnWandSelected                   += OnWandSelected;
	    Shop.OnProductPurchased               += OnProductPurchased;
        
        UpdateUI();
    }

    void OnDestroy()
    {
        Shop.OnWandSelected                  -= OnWandSelected;
        Shop.OnProductPurchased              -= OnProductPurchased;
    }

    void OnEnable()
    {
        // Binding happens only on the first enable; later enables, such as scrolling back into
        // view, only redraw.
        if (_wand == null)
            Init();

        UpdateUI();
    }

	void Init()
    {
        // Relies on the scroll creating cards in arrayWands order, because the sibling index is
        // used as the array index.
        _wand = ManagerGame.Instance.arrayWands[transform.GetSiblingIndex()];
	    name = "GO_" + _wand.Name;

        // The icon is looked up by "Weapon_" plus WandID under the shop icon folder.
        Image_Icon.sprite = ManagerResources.GetSpriteByName("Wands/Shop/Icons", "Weapon_" + _wand.WandID);
        Text_Level.text = _wand.Level.ToString();
    }

	void OnWandSelected(DataWand wand)
	{
	    UpdateUI();
	}

    void OnProductPurchased(DataProduct product)
    {
	    var isWand = product is DataWand;

	    // A wand purchase redraws only the card of the currently selected wand.
	    if (isWand && _wand == Shop.SelectedWand)
	        UpdateUI();
    }

    void UpdateUI()
    {
        GO_New.SetActive(_wand.IsNew);
        GO_Lock.SetActive(!IsOpened);
		GO_Outline.SetActive(IsSelected);
		GO_Tag.SetActive(IsSelected);

        UpdateBackgroundSprites();
        UpdateIconColor();
		UpdateTagSpriteAndText();
    }

    void UpdateBackgroundSprites()
    {
        var cardBackgroundSpriteName = "shop_itemwand_backopened";
        var levelBackgroundSpriteName = "shop_itemchar_levelbackyellow";

        // Only a closed wand above the player's level gets the locked background and red badge;
        // the equipped wand is treated as opened here.
        if (!IsOpened && LevelDifference > 0)
        {
            cardBackgroundSpriteName = "shop_itemchar_backlocked";
            levelBackgroundSpriteName = "shop_itemchar_levelbackred";
        }

        Image_CardBackground.sprite = ManagerResources.GetSpriteByName("Scroll Cards", cardBackgroundSpriteName);
        Image_LevelBackground.sprite = ManagerResources.GetSpriteByName("Scroll Cards", levelBackgroundSpriteName);
    }

    void UpdateIconColor()
    {
        var color = Color.white;

        // The tint follows the level gap for closed wands: 1 or 2 levels ahead halves the alpha, 3
        // or more turns the icon black.
        if (!IsOpened)
        {
            if (LevelDifference > 0 && LevelDifference <= 2)
            {
                color.a = 0.5f;
            }
            else if (LevelDifference > 2)
            {
                color = Color.black;
            }
        }

        Image_Icon.color = color;
    }

	void UpdateTagSpriteAndText()
	{
		// The tag shows only on the selected card, so it reads "LOCKED" only when the selected
		// wand is closed and not the equipped one.
		var tagSpriteName = IsOpened ? "shop_itemchar_tagbackselected" : "shop_itemchar_tagbacklocked";
		Image_Tag.sprite = ManagerResources.GetSpriteByName("Scroll Cards", tagSpriteName);
		Text_Tag.text = IsOpened ? "SELECTED" : "LOCKED";
	}

	public void OnPointerClick(PointerEventData eventData)
	{
	    Debug.LogFormat("LevelDifference={0}", LevelDifference);

	    // Clicking the selected wand does nothing.
	    if (_wand == Shop.SelectedWand)
	        return;

	    // This check reads ProductState directly rather than IsOpened, so the equipped-wand
	    // exception does not apply to it.
	    if (LevelDifference > 2 && _wand.ProductState == ProductStates.Closed)
	    {
	        GetComponent<Animator>().SetTrigger("BlackLocked");
            ManagerSounds.PlayEffect("fx_locked");
            return;
	    }
	    
        Shop.SelectWand(_wand);

	    // Only opened wands, including the equipped one, are equipped on click; closed ones are
	    // just previewed.
	    if (IsOpened)
	        Shop.SetWand(_wand);
	}

    /// <summary>
    /// A wand also counts as opened when it is the equipped Shop.Wand, even if its ProductState is
    /// not Opened, so the equipped card never shows a lock.
    /// </summary>
    bool IsOpened { get { return _wand.ProductState == ProductStates.Opened || _wand.WandID == Shop.Wand.WandID; } }

    bool IsSelected { get { return _wand == Shop.SelectedWand; } }
    
    int LevelDifference { get { return _wand.Level - Shop.Player.Level; } }
}
