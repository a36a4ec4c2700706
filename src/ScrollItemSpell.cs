/*
 * One spell card in the shop scroll. On Start it takes the spell at its sibling index in
 * ManagerGame's spell array, sets its icon and level, and listens for spell selection and
 * purchases. Every redraw derives the badge, lock, outline, tag, backgrounds and icon tint from
 * whether the spell is opened and how far its level is above the player's. A click selects the
 * spell, equips it when opened, and plays a "BlackLocked" refusal for closed spells more than two
 * levels ahead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollItemSpell : ScrollItem, IPointerClickHandler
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

    DataSpell                               _spell;

    void Start()
    {
        Shop.OnSpellSelected                  += OnSpellSelected;
	    Shop.OnProductPurchased               += OnProductPurchased;
        
        Init();
        UpdateUI();
    }

    void OnDestroy()
    {
        Shop.OnSpellSelected                 -= OnSpellSelected;
        Shop.OnProductPurchased              -= OnProductPurchased;
    }

	void Init()
    {
        // The sibling index doubles as the array index, so the scroll must create cards in the
        // same order as arraySpells.
        _spell = ManagerGame.Instance.arraySpells[transform.GetSiblingIndex()];
	    name = "GO_" + _spell.Name;

        Image_Icon.sprite = ManagerResources.GetSpriteByName("Spells/Shop/Icons", "Spell_" + _spell.SpellID);
        Text_Level.text = _spell.Level.ToString();
    }

	void OnSpellSelected(DataSpell spell)
	{
	    UpdateUI();
	}

    void OnProductPurchased(DataProduct product)
    {
	    var isSpell = product is DataSpell;

	    // A spell purchase redraws only the card whose spell is currently selected.
	    if (isSpell && _spell == Shop.SelectedSpell)
	        UpdateUI();
    }

    void UpdateUI()
    {
        GO_New.SetActive(_spell.IsNew);
        GO_Lock.SetActive(!IsOpened);
		GO_Outline.SetActive(IsSelected);
		GO_Tag.SetActive(IsSelected);

        UpdateBackgroundSprites();
        UpdateIconColor();
		UpdateTagSpriteAndText();
    }

    void UpdateBackgroundSprites()
    {
        var cardBackgroundSpriteName = "shop_itemcoins_backopened";
        var levelBackgroundSpriteName = "shop_itemchar_levelbackyellow";

        // The locked background and red level badge appear only when the spell is closed and above
        // the player's level.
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

        // For a closed spell: a gap of 1 or 2 gives a half-transparent icon, 3 or more a black
        // one; spell level 6 with player level 5 gives 1, so the icon is half transparent.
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
		// An opened spell's tag says "SELECTED"; since only the selected card shows its tag, a
		// closed selected spell says "LOCKED".
		var tagSpriteName = IsOpened ? "shop_itemchar_tagbackselected" : "shop_itemchar_tagbacklocked";
		Image_Tag.sprite = ManagerResources.GetSpriteByName("Scroll Cards", tagSpriteName);
		Text_Tag.text = IsOpened ? "SELECTED" : "LOCKED";
	}

	public void OnPointerClick(PointerEventData eventData)
	{
	    Debug.LogFormat("LevelDifference={0}", LevelDifference);

	    // A repeat click on the selected spell is ignored.
	    if (_spell == Shop.SelectedSpell)
	        return;

	    // Closed spells three or more levels above the player cannot even be selected; they only
	    // animate and play the locked sound.
	    if (LevelDifference > 2 && _spell.ProductState == ProductStates.Closed)
	    {
	        GetComponent<Animator>().SetTrigger("BlackLocked");
            ManagerSounds.PlayEffect("fx_locked");
            return;
	    }
	    
        Shop.SelectSpell(_spell);

	    // Closed spells are selected for preview but never equipped by this click.
	    if (IsOpened)
	        Shop.SetSpell(_spell);
	}

    bool IsOpened { get { return _spell.ProductState == ProductStates.Opened; } }

    bool IsSelected { get { return _spell == Shop.SelectedSpell; } }
    
    /// <summary>
    /// Spell level minus player level; 0 or below means the player already meets the level.
    /// </summary>
    int LevelDifference { get { return _spell.Level - Shop.Player.Level; } }
}
