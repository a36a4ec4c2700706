/*
 * One character card in the shop scroll. On Start it binds to the character at its sibling index
 * in ManagerGame's shop array, sets the icon and level text, and subscribes to selection and
 * purchase events. Each event redraws the new badge, lock, outline, tag, backgrounds and icon tint
 * from the character's state and its level gap to the player. A click selects the character in the
 * Shop and equips it if it is opened. A closed character more than two levels above the player
 * refuses the click with a "BlackLocked" animation.
 */
using UnityEngine;
using UnityEngine.UI;
using SplitSpells;
using UnityEngine.EventSystems;

public class ScrollItemChar : ScrollItem, IPointerClickHandler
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

    DataChar                                _char;

    void Start()
    {
        Shop.OnCharacterSelected              += OnCharacterSelected;
	    Shop.OnProductPurchased               += OnProductPurchased;
        
        Init();
        UpdateUI();
    }

    void OnDestroy()
    {
        Shop.OnCharacterSelected             -= OnCharacterSelected;
        Shop.OnProductPurchased              -= OnProductPurchased;
    }

	void Init()
    {
        // The sibling index under the scroll content serves as the array index, so cards must sit
        // in list order with no other children in between.
        _char = ManagerGame.Instance.arrayCharsShop[transform.GetSiblingIndex()];
	    name = "GO_" + _char.Name;

        Image_Icon.sprite = ManagerResources.GetSpriteByName("Chars/Shop/Icons", "Char_" + _char.CharID);
        Text_Level.text = _char.Level.ToString();
    }

	void OnCharacterSelected(DataChar @char)
	{
	    UpdateUI();
	}

    void OnProductPurchased(DataProduct product)
    {
	    var isChar = product is DataChar;

	    // On a character purchase only the card of the currently selected character redraws; the
	    // purchased product itself is not compared.
	    if (isChar && _char == Shop.SelectedCharacter)
	        UpdateUI();
    }

    void UpdateUI()
    {
        GO_New.SetActive(_char.IsNew);
        GO_Lock.SetActive(!IsOpened);
		GO_Outline.SetActive(IsSelected);
		GO_Tag.SetActive(IsSelected);

        UpdateBackgroundSprites();
        UpdateIconColor();
		UpdateTagSpriteAndText();
    }

    /// <summary>
    /// Only a closed character above the player's level gets the locked background and red level
    /// badge; every other card keeps the opened background and yellow badge.
    /// </summary>
    void UpdateBackgroundSprites()
    {
        var cardBackgroundSpriteName = "shop_itemcoins_backopened";
        var levelBackgroundSpriteName = "shop_itemchar_levelbackyellow";

        if (!IsOpened)
	        if (LevelDifference > 0)
	        {
	            cardBackgroundSpriteName = "shop_itemchar_backlocked";
	            levelBackgroundSpriteName = "shop_itemchar_levelbackred";
	        }

        Image_CardBackground.sprite = ManagerResources.GetSpriteByName("Scroll Cards", cardBackgroundSpriteName);
        Image_LevelBackground.sprite = ManagerResources.GetSpriteByName("Scroll Cards", levelBackgroundSpriteName);
    }

    /// <summary>
    /// Tint for closed characters follows the level gap. A gap of 1 or 2 halves the alpha, 3 or
    /// more turns the icon black, and 0 or below leaves it white; for example, character level 8
    /// and player level 5 give 3, so the icon is black.
    /// </summary>
    void UpdateIconColor()
    {
        var color = Color.white;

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
		// The tag is visible only on the selected card, so a selected character that is still
		// closed reads "LOCKED".
		var tagSpriteName = IsOpened ? "shop_itemchar_tagbackselected" : "shop_itemchar_tagbacklocked";
		Image_Tag.sprite = ManagerResources.GetSpriteByName("Scroll Cards", tagSpriteName);
		Text_Tag.text = IsOpened ? "SELECTED" : "LOCKED";
	}

	public void OnPointerClick(PointerEventData eventData)
	{
	    Debug.LogFormat("LevelDifference={0}", LevelDifference);

	    // Clicking the current selection does nothing and skips the Shop calls.
	    if (_char == Shop.SelectedCharacter)
	        return;

	    // Uses the same threshold as the black tint: only characters shown black refuse the click,
	    // while half-faded ones can still be selected.
	    if (LevelDifference > 2 && _char.ProductState == ProductStates.Closed)
	    {
	        GetComponent<Animator>().SetTrigger("BlackLocked");
            ManagerSounds.PlayEffect("fx_locked");
            return;
	    }
	    
        Shop.SelectCharacter(_char);

	    // Selecting only previews; SetCharacter runs just for opened characters, so this click
	    // never equips a closed one.
	    if (IsOpened)
	        Shop.SetCharacter(_char);
	}

    bool IsOpened { get { return _char.ProductState == ProductStates.Opened; } }

    bool IsSelected { get { return _char == Shop.SelectedCharacter; } }
    
    /// <summary>
    /// Positive when the character needs a higher level than the player has.
    /// </summary>
    int LevelDifference { get { return _char.Level - Shop.Player.Level; } }
}
