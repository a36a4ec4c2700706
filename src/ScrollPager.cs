/*
 * Draws one page dot per shop item for a carousel and colours the dots to show the selected item
 * and whether each item is owned, within reach or locked. Init must run first. It subscribes to
 * Shop.OnProductSelected, reads the dot width and the layout spacing, takes the product list that
 * matches _itemType from ManagerGame, and instantiates the dots. UpdatePager moves the selection
 * marker and recolours the dots, while product-selection events only recolour them. Selected
 * indices are read from Shop's static fields, so the pager follows whatever Shop last selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollPager : MonoBehaviour
{
    private enum EItemType
    {
        Char,
        Wand,
        Spell,
        Chest
    }

    [SerializeField] private EItemType _itemType;
    [SerializeField] private GameObject _prefabDot;
    [SerializeField] private RectTransform RectTransform_Selection;
    [SerializeField] private Color SelectedColor;
    [SerializeField] private Color UnlockedColor;
    [SerializeField] private Color UnlockableColor;
    [SerializeField] private Color LockedColor;

    private Image[] _foregroundDotImages;
    private DataProduct[] _products;
    private int _dotsCount;
    private float _dotWidth;
    private float _spacing;

    /// <summary>
    /// Removes the handler added in Init, because Shop's events are static and would otherwise keep
    /// calling into this destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        Shop.OnProductSelected -= OnProductSelected;
    }

    public void Init(int dotsCount)
    {
        Shop.OnProductSelected += OnProductSelected;

        _dotsCount = dotsCount;
        // Dot width plus layout spacing gives the stride between dot centres that UpdateSelection
        // uses.
        _dotWidth = _prefabDot.GetComponent<RectTransform>().sizeDelta.x;
        _spacing = GetComponent<HorizontalLayoutGroup>().spacing;

        SetProducts();
        CreateDots(dotsCount);
    }

    public void UpdatePager(int selectedIndex)
    {
        UpdateSelection(selectedIndex);
        UpdateDotColors();
    }

    private void OnProductSelected(DataProduct product)
    {
        UpdateDotColors();
    }

    private void CreateDots(int count)
    {
        _foregroundDotImages = new Image[count];

        for (int ind = 0; ind < count; ++ind)
        {
            var dot = Instantiate(_prefabDot, transform);
            _foregroundDotImages[ind] = dot.GetComponentInChildren<Image>();
        }
    }

    private void UpdateSelection(int selectedIndex)
    {
        if (RectTransform_Selection != null)
        {
            // The marker is kept between the second dot and the second-to-last dot. Example: with
            // 5 dots, width 20 and spacing 10, index 0 clamps to 1, and the marker x becomes
            // 1*(20+10)+20/2 = 40.
            selectedIndex = Mathf.Clamp(selectedIndex, 1, _dotsCount - 2);
            RectTransform_Selection.anchoredPosition = new Vector2((selectedIndex * (_dotWidth + _spacing)) + _dotWidth / 2f, RectTransform_Selection.anchoredPosition.y);
        }
    }

    private void UpdateDotColors()
    {
        for (int ind = 0; ind < _dotsCount; ++ind)
        {
            if (_itemType == EItemType.Chest)
            {
                if (ind == SelectedProductIndex)
                {
                    _foregroundDotImages[ind].color = SelectedColor;
                }
                else
                {
                    _foregroundDotImages[ind].color = UnlockableColor;
                }
            }
            else
            {
                if (ind == SelectedProductIndex)
                {
                    _foregroundDotImages[ind].color = SelectedColor;
                }
                else
                {
                    // For types other than chests the dots index _products, so dotsCount must not
                    // exceed the product count.
                    if (_products[ind].ProductState == ProductStates.Opened)
                    {
                        _foregroundDotImages[ind].color = UnlockedColor;
                    }
                    else
                    {
                        // A closed product more than two levels above the player shows as locked.
                        // At player level 4, a level-7 item is locked and a level-6 item is
                        // unlockable.
                        if (_products[ind].ProductState == ProductStates.Closed && _products[ind].Level - ManagerGame.Instance.Player.Level > 2)
                        {
                            _foregroundDotImages[ind].color = LockedColor;
                        }
                        else
                        {
                            _foregroundDotImages[ind].color = UnlockableColor;
                        }
                    }
                }
            }
        }
    }

    private void SetProducts()
    {
        if (_itemType == EItemType.Char)
        {
            // ToArray takes the list's contents once, at Init, so items added to the list later
            // get no entry here.
            _products = ManagerGame.Instance.arrayCharsShop.ToArray();
        }
        else if (_itemType == EItemType.Wand)
        {
            _products = ManagerGame.Instance.arrayWands.ToArray();
        }
        else if (_itemType == EItemType.Spell)
        {
            _products = ManagerGame.Instance.arraySpells.ToArray();
        }
        else if (_itemType == EItemType.Chest)
        {
            _products = ManagerGame.Instance.arrayChests.ToArray();
        }
    }

    private int SelectedProductIndex {
        get {
            if (_itemType == EItemType.Char)
            {
                return Shop.SelectedCharIndex;
            }
            else if (_itemType == EItemType.Wand)
            {
                return Shop.SelectedWandIndex;
            }
            else if (_itemType == EItemType.Spell)
            {
                return Shop.SelectedSpellIndex;
            }
            else if (_itemType == EItemType.Chest)
            {
                return Shop.SelectedChestIndex;
            }
            // -1 never equals a dot index, so no dot is coloured as selected.
            return -1;
        }
    }
}
