/*
 * Drives a horizontal ScrollRect of location cards. It creates one card per entry in the game's
 * location list and lays them out in a row. While the content moves, it scales and fades each card
 * by its distance from the view's centre and makes the nearest card the selected location in Shop.
 * Once no drag is active and velocity is falling below a threshold, Update starts a coroutine that
 * eases the content onto the selected card, then raises snap notifications. Card layout, instant
 * snapping and eased snapping share one step size (_itemWidth + _spacing), so they stay aligned
 * only while all three use it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ScrollLocations : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance. OnScrollStarted fires on drag start and on task-navigation snaps,
    /// OnScrollValueChanged receives the pointer offset on each scroll change, and OnItemSnapped
    /// fires after an eased snap completes.
    /// </summary>
    public static Action OnScrollStarted;
    public static Action<Vector2> OnScrollValueChanged;
    public static Action OnItemSnapped;

    [SerializeField]
    private RectTransform _prefabItem;
    [SerializeField]
    private float _snapSpeed = 2f;
    [SerializeField]
    private float _spacing;

    /// <summary>
    /// Filled in the same order as arrayLocations, so card i always shows location i.
    /// </summary>
    private List<RectTransform> _items = new List<RectTransform>();
    private ScrollRect _scroll;
    private RectTransform _content;

    private int _itemsCount;
    private int _selectedItemIndex;
    private float _scrollWidth;
    /// <summary>
    /// Half the prefab width; the step between card centres is this plus _spacing. For example, a
    /// 400-wide prefab with spacing 20 gives a step of 220.
    /// </summary>
    private float _itemWidth;
    private float _occlusionDistance;
    /// <summary>
    /// Last frame's velocity magnitude, compared in Update to tell whether the scroll is slowing
    /// down.
    /// </summary>
    private float _prevScrollMagnitute;

    private float minItemScale = 0.7f;
    private float maxItemScale = 1f;
    /// <summary>
    /// Auto-snap only starts once speed drops under this value and is still falling, so a fast
    /// fling is left to coast first.
    /// </summary>
    private float _minMagnitudeToActivateSnapping = 1000f;

    private bool _isSnapping;
    private bool _isDragging;

    private Vector2 _scrollStartPointerPos;
    private Vector2 _pointerPos;

    /// <summary>
    /// 1 normally and 0.3 during a fast horizontal coast with no drag; static so other code can
    /// read it without a reference to this instance.
    /// </summary>
    public static float SoundMult;

    private void Awake()
    {
        SoundMult = 1;

        _scroll = GetComponent<ScrollRect>();
        _scroll.onValueChanged.AddListener(OnScroll);
        _content = _scroll.content;
        // Overrides whatever spacing was set in the Inspector.
        _spacing = 20;
    }

    private void Start()
    {
        // Start runs after the first OnEnable, so the cards already exist here and this position
        // replaces the one OnEnable chose.
        SnapToItemInstantly(ManagerGame.Instance.arrayLocations.IndexOf(Shop.SelectedLocation));
        _selectedItemIndex = ManagerGame.Instance.arrayLocations.IndexOf(Shop.SelectedLocation);
        Shop.LastSnappedLocation = Shop.SelectedLocation;
    }

    void OnEnable()
    {
        // Cards are built only on the first enable; later enables reuse them and only re-snap and
        // refresh.
        if (_itemsCount == 0)
        {
            _scrollWidth = _scroll.GetComponent<RectTransform>().rect.width;
            _itemWidth = _prefabItem.rect.width * 0.5f;
            // Half the view width plus _itemWidth; ApplyOcclusion compares card positions against
            // this bound.
            _occlusionDistance = (_scrollWidth / 2) + _itemWidth;
            _itemsCount = ManagerGame.Instance.arrayLocations.Count;
            CreateItems();
        }

        DataLocation location = Shop.Location;

        if (location.ProductState == ProductStates.Closed)
        {
            ManagerSounds.PlayEffect("fx_locked", 0f, 0f, false);
        }
        // Re-centres on Shop.Location, the last open location, each time the panel is shown.
        SnapToItemInstantly(ManagerGame.Instance.arrayLocations.IndexOf(Shop.Location));
        ApplyScaleAlphaOcclusionToItems();

        for (int i = 0; i < _items.Count; i++)
            _items[i].gameObject.GetComponent<ScrollItemLocation>().CheckEnable();
    }

    private void OnDisable()
    {
        DisableSounds();
    }

    private void Update()
    {
        var currentMagnitute = _scroll.velocity.magnitude;

        // Snaps only when the user is not dragging, no snap is running, speed dropped since last
        // frame, and speed is under 1000. The ScrollRect's own deceleration after a release is
        // what lets this condition become true.
        if (!_isDragging && !_isSnapping && currentMagnitute < _prevScrollMagnitute && currentMagnitute < _minMagnitudeToActivateSnapping)
        {
            SnapToNearestItem();
        }
        _prevScrollMagnitute = currentMagnitute;

        // Sign is ignored, so a fast coast in either direction lowers SoundMult.
        if (Mathf.Abs(_scroll.velocity.x) > 800f && !_isDragging)
            SoundMult = 0.3f;
        else
            SoundMult = 1f;
    }

    private void CreateItems()
    {
        List<DataLocation> locations = ManagerGame.Instance.arrayLocations;

        for (int i = 0; i < _itemsCount; i++)
        {
            RectTransform item = Instantiate(_prefabItem, _content);

            item.gameObject.GetComponent<ScrollItemLocation>().SetData(locations[i]);

            // Card i sits at i × step plus half the view width. With a step of 220 and a view of
            // 1080, card 2 is at 440 + 540 = 980.
            item.anchoredPosition = new Vector2((i * (_itemWidth + _spacing)) + (_scrollWidth / 2), item.anchoredPosition.y);
            _items.Add(item);
        }

        // The content width spans the distance from the first card to the last. With five
        // locations and a step of 220, that is 880.
        _content.sizeDelta = new Vector2((_itemWidth + _spacing) * (locations.Count - 1), _content.sizeDelta.y);
    }

    /// <summary>
    /// Subscribed to onValueChanged in Awake, so this runs on every content move, including each
    /// frame of a snap coroutine, and keeps the selection current.
    /// </summary>
    public void OnScroll(Vector2 pos)
    {
        ApplyScaleAlphaOcclusionToItems();
        SelectAndSetNearestToCenterLocation();

        // The pointer is read only with exactly one touch; otherwise the last stored value is
        // reused.
        if (Input.touchCount == 1)
        {
            _pointerPos = Input.GetTouch(0).position;
        }

        Vector2 pointerOffsetPos = _pointerPos - _scrollStartPointerPos;

        if (OnScrollValueChanged != null)
        {
            OnScrollValueChanged(pointerOffsetPos);
        }
    }

    private void ApplyScaleAlphaOcclusionToItems()
    {
        for (int i = 0; i < _itemsCount; i++)
        {
            // The horizontal distance is measured in the ScrollRect's local space, from its local
            // origin.
            float distanceToCenter = Mathf.Abs(_scroll.transform.InverseTransformPoint(_items[i].position).x);
            float normalizedDistanceToCenter = distanceToCenter / _scrollWidth;
            // 1 at the origin, 0.5 at half a view width away, and below 0 past a full view width.
            float inversedNormalizedDistanceToCenter = 1f - normalizedDistanceToCenter;

            ApplyScale(_items[i], inversedNormalizedDistanceToCenter);
            ApplyAlpha(_items[i], inversedNormalizedDistanceToCenter);
        }
    }

    private void SelectAndSetNearestToCenterLocation()
    {
        _selectedItemIndex = GetNearestToCenterItemIndex();
        ScrollItemLocation itemLocation = _items[_selectedItemIndex].GetComponent<ScrollItemLocation>();

        // SelectLocation always follows the centred card, but SetLocation only follows open ones.
        // Shop.Location therefore stays on the last open location while a closed one is centred.
        if ((itemLocation != null) && (itemLocation.Location != null))
        {
            Shop.SelectLocation(itemLocation.Location);
            if (itemLocation.Location.ProductState == ProductStates.Opened)
                Shop.SetLocation(itemLocation.Location);
        }
    }

    private void ApplyScale(RectTransform item, float inversedNormalizedDistanceToCenter)
    {
        // Because maxItemScale is 1, this equals the inverse distance. It is clamped to 0.7–1, so
        // a card 0.2 view widths out gets 0.8, and anything past 0.3 stays at 0.7.
        float scale = inversedNormalizedDistanceToCenter + maxItemScale - 1f;
        scale = Mathf.Clamp(scale, minItemScale, maxItemScale);
        item.localScale = new Vector3(scale, scale, scale);
    }

    private void ApplyAlpha(RectTransform item, float inversedNormalizedDistanceToCenter)
    {
        // Lerp clamps t to 0–1. For example, t = 0.8 gives 0.65, t = 0.5 gives 0.125, and alpha
        // reaches 0 when t is about 0.43.
        float alpha = Mathf.Lerp(-0.75f, 1f, inversedNormalizedDistanceToCenter);
        item.GetComponent<CanvasGroup>().alpha = alpha;
    }

    private void ApplyOcclusion(RectTransform item)
    {
        // Hides any card whose centre lies farther than _occlusionDistance from the view origin on
        // either side.
        if (_scroll.transform.InverseTransformPoint(item.position).x < -_occlusionDistance ||
            _scroll.transform.InverseTransformPoint(item.position).x > _occlusionDistance)
        {
            item.gameObject.SetActive(false);
        }
        else
        {
            item.gameObject.SetActive(true);
        }
    }

    private float GetDistanceFromItemToCenter(RectTransform item)
    {
        return Mathf.Abs(_scroll.transform.InverseTransformPoint(item.position).x);
    }

    private int GetNearestToCenterItemIndex()
    {
        // Linear scan. The strict < means a tie keeps the lower index.
        float minDistance = GetDistanceFromItemToCenter(_items[0]);
        float currentDistance = 0f;
        int minIndex = 0;

        for (int i = 0; i < _itemsCount; i++)
        {
            currentDistance = GetDistanceFromItemToCenter(_items[i]);
            if (currentDistance < minDistance)
            {
                minDistance = currentDistance;
                minIndex = i;
            }
        }
        return minIndex;
    }

    /// <summary>
    /// Uses the index that OnScroll last set from the centred card.
    /// </summary>
    public void SnapToNearestItem()
    {
        SnapToItem(_selectedItemIndex);
    }

    public void SnapToItem(int itemIndex)
    {
        // Cancels any running snap so only one coroutine drives the content at a time.
        StopAllCoroutines();
        StartCoroutine(SnapToItemCoroutine(itemIndex));

        // Checks Shop.SelectedLocation, the centred card, not the card at itemIndex.
        if (Shop.SelectedLocation.ProductState == ProductStates.Closed)
            ManagerSounds.PlayEffect("fx_locked", 0f, 0f, false);

        // Runs on the currently selected card when the snap begins; OnSnapFinished runs on that
        // card when the snap ends.
        _items[_selectedItemIndex].GetComponent<ScrollItemLocation>().OnSnapStarted();
    }

    public void SnapToItemInstantly(int itemIndex)
    {
        _scroll.StopMovement();
        // The content moves left by index × step to bring that card to where card 0 starts. For
        // index 3 with a step of 220, x becomes −660.
        float targetXPosition = itemIndex * (_itemWidth + _spacing);
        _content.anchoredPosition = new Vector2(-targetXPosition, _content.anchoredPosition.y);
        _selectedItemIndex = itemIndex;
    }

    private System.Collections.IEnumerator SnapToItemCoroutine(int itemIndex)
    {
        _isSnapping = true;
        _scroll.StopMovement();

        float targetXPosition = itemIndex * (_itemWidth + _spacing);
        float t = 0f;
        while (t < 1f)
        {
            // At the default speed of 2, t reaches 1 after about 0.5 s. Each frame lerps from the
            // current position, which gives an ease-out, and t ≥ 1 lands exactly on the target.
            t += Time.deltaTime * _snapSpeed;
            Vector2 targetPosition = _content.anchoredPosition;
            targetPosition.x = Mathf.Lerp(targetPosition.x, -targetXPosition, t);
            _content.anchoredPosition = targetPosition;
            yield return null;
        }
        _isSnapping = false;

        _items[_selectedItemIndex].GetComponent<ScrollItemLocation>().OnSnapFinished();

        if (OnItemSnapped != null)
            OnItemSnapped();

        // Recorded only when a snap finishes, not when one is cancelled.
        Shop.LastSnappedLocation = Shop.SelectedLocation;
    }

    public void DisableSounds()
    {
        for (int i = 0; i < _itemsCount; i++)
            _items[i].GetComponent<ScrollItemLocation>().StopSound();
    }

    //======================================================================
    public void BeginDrag()
    {
        // Setting _isDragging stops Update from auto-snapping during the drag, and stopping
        // coroutines cancels any snap in progress.
        _isDragging = true;
        _isSnapping = false;
        StopAllCoroutines();

        if (OnScrollStarted != null)
        {
            OnScrollStarted();
        }

        if (Input.touchCount == 1)
        {
            _scrollStartPointerPos = _pointerPos = Input.GetTouch(0).position;
        }
    }

    public void EngDrag()
    {
        _isDragging = false;
    }
    //======================================================================

    int GetPrevLocationIndexWithTasks()
    {
        // Walks backwards from the selected card and returns the first location whose live task is
        // IDLE or ACTIVE, or −1 if there is none.
        if (_selectedItemIndex == 0)
            return -1;

        for (int i = _selectedItemIndex - 1; i >= 0; i--)
        {
            DataTaskLive liveTask = ManagerGame.Instance.arrayLocations[i].DataLiveTask;
            if ((liveTask.State == TaskState.IDLE) || (liveTask.State == TaskState.ACTIVE))
                return i;
        }

        return -1;
    }

    int GetNextLocationIndexWithTasks()
    {
        // Forward counterpart of the search above, starting after the selected card.
        int numLocations = ManagerGame.Instance.arrayLocations.Count;

        if (_selectedItemIndex == numLocations - 1)
            return -1;

        for (int i = _selectedItemIndex + 1; i < numLocations; i++)
        {
            DataTaskLive liveTask = ManagerGame.Instance.arrayLocations[i].DataLiveTask;
            if ((liveTask.State == TaskState.IDLE) || (liveTask.State == TaskState.ACTIVE))
                return i;
        }

        return -1;
    }

    public bool HasPrevLocationsActiveTasks()
    {
        return (GetPrevLocationIndexWithTasks() != -1);
    }

    public bool HasNextLocationsActiveTasks()
    {
        return (GetNextLocationIndexWithTasks() != -1);
    }

    public void SnapToPrevLocationWithTasks()
    {
        // OnScrollStarted is raised after the snap starts, the same way a drag raises it.
        SnapToItem(GetPrevLocationIndexWithTasks());

        if (OnScrollStarted != null)
        {
            OnScrollStarted();
        }
    }

    public void SnapToNextLocationWithTasks()
    {
        SnapToItem(GetNextLocationIndexWithTasks());

        if (OnScrollStarted != null)
        {
            OnScrollStarted();
        }
    }
}
