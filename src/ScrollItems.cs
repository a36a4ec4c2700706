/*
 * Horizontal snapping list over a ScrollRect for one item type. On the first enable it reads the
 * item count from ManagerGame's array for that type, instantiates the card prefab laid out for
 * three cards per screen, and jumps to the equipped item. While no finger is down and the scroll
 * slows below a threshold, it animates the nearest card to the centre and then raises
 * OnItemSnapped. Every scroll change updates the pager and the nearest index, plays a tick when
 * that index changes, and lets each card switch itself off outside the view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollItems : MonoBehaviour
{
    public static System.Action OnDragStarted;
    public static System.Action OnItemSnapped;

    enum EItemType
    {
        Char,
        Wand,
        Spell,
        Chest
    }

	[SerializeField] EItemType                          _itemType;
	[SerializeField] protected RectTransform            _prefabItem;
	[SerializeField] ScrollPager _scrollPager;
	[SerializeField] float _snapSpeed = 2f;

    /// <summary>
    /// Snapping starts only once scroll velocity has fallen under this value and is still
    /// decreasing.
    /// </summary>
    float _minMagnitudeToActivateSnapping = 1000f;

	ScrollRect                                          _scroll;
	protected RectTransform								_content;
	protected List<RectTransform>						_items = new List<RectTransform>();
	protected List<ScrollItem>                          _arrayScrollItems = new List<ScrollItem>();

	float                                               _scrollWidth;
	protected float _itemWidth;
	protected float _padding;
	protected float _spacing;

	/// <summary>
	/// Velocity from the previous idle Update, compared with the current one to detect that the
	/// list is slowing. A drag resets it, so the first idle Update after the release counts as
	/// slowing even when the list was let go at rest.
	/// </summary>
	float                                               _prevScrollMagnitute;

	public int ItemsCount { get { return _itemsCount; } }
	protected int                                       _itemsCount = 0;

	int 												_itemIndex;
	int													_lastItemIndex;

	/// <summary>
	/// Index of the equipped item, or the selected chest for Chest, in ManagerGame's array for this
	/// list type; -1 when IndexOf does not find it.
	/// </summary>
	public int                                         ItemIndex
	{
		get
		{
		    var index = -1;

		    if (_itemType == EItemType.Char)
		        index = ManagerGame.Instance.arrayCharsShop.IndexOf(Shop.Character);
		    else if (_itemType == EItemType.Wand)
		        index = ManagerGame.Instance.arrayWands.IndexOf(Shop.Wand);
		    else if (_itemType == EItemType.Spell)
		        index = ManagerGame.Instance.arraySpells.IndexOf(Shop.Spell);
		    else if (_itemType == EItemType.Chest)
		        index = ManagerGame.Instance.arrayChests.IndexOf(Shop.SelectedChest);

		    return index;
		}
	}

	/// <summary>
	/// The layout assumes three cards fit across the scroll width.
	/// </summary>
	int                                                 _itemsCountOnScreen = 3;

	bool 												_isDragging = false;
	bool												_isSnapping = false;

	bool												_isSnapped = false;

	void Awake()
	{
		_scroll = GetComponent<ScrollRect>();
		_scroll.onValueChanged.AddListener(OnScroll);
		_content = _scroll.content;

		_scrollWidth = _scroll.GetComponent<RectTransform>().rect.width;
		_itemWidth = _prefabItem.rect.width;

		// Equal gaps around and between three cards: a scroll width of 900 and card width of 240
		// give (900 - 720) / 4 = 45 for both padding and spacing.
		_padding = _spacing = (_scrollWidth - _itemWidth * _itemsCountOnScreen) / (_itemsCountOnScreen + 1);
	}

	void OnEnable()
	{
		// Cards are built once, on the first enable; later enables only re-centre.
		if (_itemsCount == 0)
		{
			SetItemsCount();
			CreateItems();

			_scrollPager.Init(_itemsCount);
		}

		// With no selected chest, the chest list opens at index 0.
		var index = _itemType == EItemType.Chest && Shop.SelectedChest == null ? 0 : ItemIndex;

		SnapToItemInstantly(index);

		_scrollPager.UpdatePager(index);

		//Для того, чтобы выгруженные элементы скролла сразу появлялись при переходе на страницу со скроллом
        CheckEnable();
	}

	void Start()
	{
		// Start runs after the first OnEnable, so the cards already exist here.
		_itemIndex = GetNearestToCenterItemIndex();
		_lastItemIndex = _itemIndex;
	}

	void Update()
	{
		// Начало драга
		if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
		{
			// A new single touch anywhere on screen counts as a drag start; it cancels any snap
			// coroutine and clears the snap flags so the list follows the finger.
			_isDragging = true;

			_isSnapping = false;
			_isSnapped = false;

		    StopAllCoroutines();

            if (OnDragStarted != null)
                OnDragStarted();
		}

		// Конец драга
		if (Input.touchCount == 1 && (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled))
		{
			// The drag ends on release or cancel; snapping is considered from the next idle frame.
			_isDragging = false;
		}

		if (!_isDragging && !_isSnapping)
		{
			var scrollMagnitute = _scroll.velocity.magnitude;

			// Snaps when the list is not already snapped and velocity is both decreasing and under
			// the threshold; otherwise OnItemSnapped is raised on every idle frame.
			if (!_isSnapped && scrollMagnitute < _prevScrollMagnitute && scrollMagnitute < _minMagnitudeToActivateSnapping)
			{
				SnapToNearestItem();
			}
			else
			{
                if (OnItemSnapped != null)
                    OnItemSnapped();
			}

			// Updated only while idle; OnScroll resets it during a drag, so a release is not
			// compared with the velocity from before the drag.
			_prevScrollMagnitute = scrollMagnitute;
		}
	}

	void SetItemsCount()
	{
	    if (_itemType == EItemType.Char)
	        _itemsCount = ManagerGame.Instance.arrayCharsShop.Count;
	    else if (_itemType == EItemType.Wand)
	        _itemsCount = ManagerGame.Instance.arrayWands.Count;
	    else if (_itemType == EItemType.Spell)
	        _itemsCount = ManagerGame.Instance.arraySpells.Count;
	    else if (_itemType == EItemType.Chest)
	        _itemsCount = ManagerGame.Instance.arrayChests.Count;
	}

	protected virtual void CreateItems()
	{
		for (int i = 0; i < _itemsCount; i++)
		{
			RectTransform item = Instantiate(_prefabItem, _content);
			// Card i is centred at i * (width + spacing) + width / 2 + padding; with width 240,
			// spacing 45 and padding 45, card 2 sits at 2 * 285 + 120 + 45 = 735.
			item.anchoredPosition = new Vector2(i * (_itemWidth + _spacing) + _itemWidth / 2 + _padding, item.anchoredPosition.y);
			_items.Add(item);
			_arrayScrollItems.Add(item.gameObject.GetComponent<ScrollItem>());
		}

		// Content width is n cards, n - 1 gaps and two paddings; for 5 cards that is 5 * 240 + 4 *
		// 45 + 90 = 1470.
		_content.sizeDelta = new Vector2(_itemWidth * _itemsCount + _spacing * (_itemsCount - 1) + _padding * 2, _content.sizeDelta.y);
	}

	void OnScroll(Vector2 pos)
	{
		// The tick compares the indices from the two previous calls, so it plays one scroll event
		// after the nearest card changes.
		if (_itemIndex != _lastItemIndex)
		{
			ManagerSounds.PlayEffect("fx_itemscroll");
		}

		_lastItemIndex = _itemIndex;
		_itemIndex = GetNearestToCenterItemIndex();

		_scrollPager.UpdatePager(_itemIndex);

		if (_isDragging)
			_prevScrollMagnitute = float.MaxValue;

        CheckEnable();
	}

    public void CheckEnable()
    {
        for (int i = 0; i < _arrayScrollItems.Count; i++)
            _arrayScrollItems[i].CheckEnable();
    }

    void SnapToNearestItem()
	{
		var index = GetNearestToCenterItemIndex();

		StartCoroutine(SnapToItemCoroutine(index));
	}

	public void SnapToItem(int itemIndex)
	{
		StopAllCoroutines();
		StartCoroutine(SnapToItemCoroutine(itemIndex));
	}

	public void SnapToItemInstantly(int itemIndex)
	{
        _scroll.velocity = Vector2.zero;

        // Clamping to 1 through count - 2 keeps a card on each side of the centred one; index 0
        // centres card 1, and the last index centres the one before it.
        itemIndex = Mathf.Clamp(itemIndex, 1, _itemsCount - 2);
		// This is the content offset that puts the card's centre at the scroll's centre. With the
		// numbers above, index 1 gives 285 + 45 - 450 + 120 = 0, so cards 0 to 2 fill the first
		// screen with no offset.
		var targetXPosition = itemIndex * (_itemWidth + _spacing) + _padding - _scrollWidth / 2 + _itemWidth / 2;

		_content.anchoredPosition = new Vector2(-targetXPosition, _content.anchoredPosition.y);
	}

	float GetDistanceFromItemToCenter(RectTransform item)
	{
		// Horizontal distance of the card from the scroll's local origin, the point that cards are
		// snapped onto.
		return Mathf.Abs(_scroll.transform.InverseTransformPoint(item.position).x);
	}

	public int GetNearestToCenterItemIndex()
	{
		// Card 0 starts as the best candidate and ties keep the lower index; at least one card
		// must exist.
		float min = GetDistanceFromItemToCenter(_items[0]);
		float d = 0;
		int nearestIndex = 0;
		for (int i = 0; i < _itemsCount; i++)
		{
			d = GetDistanceFromItemToCenter(_items[i]);
			if (d < min)
			{
				min = d;
				nearestIndex = i;
			}
		}

		return nearestIndex;
	}
    
	IEnumerator SnapToItemCoroutine(int itemIndex)
	{
	    ManagerSounds.PlayEffect("fx_itemscroll");
		itemIndex = Mathf.Clamp(itemIndex, 1, _itemsCount - 2);
		_isSnapping = true;

	    // Clearing the velocity stops inertia from pulling against the snap.
	    _scroll.velocity = Vector2.zero;

		float targetXPosition = itemIndex * (_itemWidth + _spacing) + _padding - _scrollWidth / 2 + _itemWidth / 2;

		float t = 0;

		while (t < 1f)
		{
			// Each frame lerps from the current position with a growing t, covering more of the
			// remaining gap every time. At snap speed 2 the loop ends after about 0.5 s, when t
			// reaches 1 and the last Lerp lands exactly on the target.
			t += Time.deltaTime * _snapSpeed;
			var targetPosition = _content.anchoredPosition;
			targetPosition.x = Mathf.Lerp(targetPosition.x, -targetXPosition, t);
			_content.anchoredPosition = targetPosition;

			yield return null;
		}

		// Setting _isSnapped stops Update from starting another snap until the next touch clears
		// it.
		_isSnapped = true;
		_isSnapping = false;

        if (OnItemSnapped != null)
            OnItemSnapped();
	}
}
