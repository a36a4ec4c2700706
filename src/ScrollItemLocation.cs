/*
 * Drives one location tile in the scrolling map. After SetData supplies a DataLocation, Start
 * builds the icon and labels and keeps the lock, glow, task badge, particles and floating in step
 * with shop events. Most visuals depend on whether the tile is Shop.SelectedLocation and on the
 * gap between the location level and the player level, where a gap above 2 counts as out of reach.
 * CheckEnable deactivates the tile outside a band around the view, and Update fades its looping
 * sound by distance from the centre.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemLocation : MonoBehaviour
{
	[SerializeField]
	private GameObject GO_Glow;

	[SerializeField]
	private GameObject GO_Lock;
	[SerializeField]
	private GameObject GO_LockBackgroundPassive;
	[SerializeField]
	private GameObject GO_LockBackgroundActive;

	[SerializeField]
	private GameObject GO_Task;
	[SerializeField]
	private GameObject GO_TaskBackgroundFinished;
    [SerializeField]
	private GameObject GO_TaskBackgroundActive;

	[SerializeField]
	private Image Image_TaskChestIcon;
	[SerializeField]
	private GameObject GO_TaskCheckIcon;

	[SerializeField]
	private Image Image_TaskEnemyIcon;
	[SerializeField]
	private Text Text_TaskEnemiesKilled;

	[SerializeField]
	private GameObject GO_LocationIcon;

	[SerializeField]
	private Text Text_LocationName;
	[SerializeField]
	private Text Text_LocationLevel;
	[SerializeField]
	private Text Text_UnlocksAtLevel;

	private SpriteRenderer Image_LocationIcon;

	private DataLocation _location;

	private Floating _floatingLocation;
	private Floating _floatingTask;
	private GameObject _locationIcon;

	private ParticlePack _particles;

	private Animator Animator_Task;

	/// <summary>
	/// Drag distance after which the selected tile's task badge scales out; Init replaces this
	/// default with a value scaled by screen width.
	/// </summary>
	private float _taskStartScalingOutDistance = 150.0f;

	/// <summary>
	/// Mirrors whether CheckEnable last activated the GameObject, so SetActive is only called on a
	/// change.
	/// </summary>
	private bool _active;

	private bool _soundOn;
    /// <summary>
    /// The value -1 means no loop is playing.
    /// </summary>
    private int _soundIDBackground;
	private ItemAudioSource _itemAudioSource;

	// Use this for initialization
	private void Start()
	{
		Shop.OnLocationSelected += OnLocationSelected;
		Shop.OnPlayerLevelChanged += OnPlayerLevelChanged;
		Shop.OnProductPurchased += OnProductPurchased;

		ScrollLocations.OnScrollStarted += OnScrollStarted;
		// Static events stay subscribed until OnDestroy, so CheckEnable still runs from scroll
		// changes while the GameObject is inactive; that is how an off-screen tile comes back.
		ScrollLocations.OnScrollValueChanged += OnScrollValueChanged;

		_floatingLocation = GO_LocationIcon.GetComponent<Floating>();
		_floatingTask = GO_Task.GetComponent<Floating>();

		Animator_Task = GO_Task.GetComponent<Animator>();

		// SetData must run before Start, because Init reads _location and creates the icon and
		// particles that the later updates use.
		Init();
		UpdateUI(_location);
		UpdateLock();
		UpdateTaskUI(_location);
		UpdateParticlesState();
		UpdateFloatingState();
        _active = true;
        gameObject.SetActive(true);
		// Clears the sound state so that Update starts the loop only once the tile is near the
		// centre.
		_soundIDBackground = -1;
		StopSound();

		CheckEnable();
	}

	private void OnDestroy()
	{
		Shop.OnLocationSelected -= OnLocationSelected;
		Shop.OnPlayerLevelChanged -= OnPlayerLevelChanged;
		Shop.OnProductPurchased -= OnProductPurchased;

		ScrollLocations.OnScrollStarted -= OnScrollStarted;
		ScrollLocations.OnScrollValueChanged -= OnScrollValueChanged;
	}

	private void OnEnable()
	{
		Debug.Log("------------ OnEnable");

		// OnEnable can run before Start, before Init has found the particles or SetData has
		// supplied a location, so each refresh is guarded.
		if (_particles)
		{
			UpdateParticlesState();
		}

		if (_location != null){
		GO_Task.SetActive(_location == Shop.SelectedLocation && _location.DataLiveTask.State != TaskState.PASSIVE);

		UpdateLock();
		}
	}

	private void OnDisable()
	{
		Debug.Log("------------ OnDisable");
		// Resets the sound fields, so a tile reactivated by CheckEnable restarts its loop through
		// Update.
		StopSound();
	}

	private void OnLocationSelected(DataLocation location)
	{
		UpdateUI(location);
		UpdateLock();
		UpdateParticlesState();
		UpdateFloatingState();
	}

	private void OnPlayerLevelChanged(int level)
	{
		UpdateUI(_location);
		UpdateLock();
		UpdateParticlesState();
	}

	private void OnProductPurchased(DataProduct product)
	{
		// Only the selected tile reacts, fading its lock out and playing the location's own
		// effect.
		if (product is DataLocation && _location == Shop.SelectedLocation)
		{
			UpdateUI(_location);
			UpdateParticlesState();

			GO_Lock.GetComponent<Animator>().SetTrigger("FadeOut");

			ManagerSounds.PlayEffect("fx_loc_" + _location.LocationID);
		}
	}

	private void OnScrollStarted()
	{
	}

	private void OnScrollValueChanged(Vector2 delta)
	{
		if (Mathf.Abs(delta.x) > _taskStartScalingOutDistance &&
			_location == Shop.SelectedLocation &&
			_location.DataLiveTask.State != TaskState.PASSIVE &&
			Animator_Task.isActiveAndEnabled)
		{
			// Triggers ScaleOut only once the badge has settled in ScaleIn, so one drag does not
			// queue the trigger repeatedly.
			if (Animator_Task.GetCurrentAnimatorStateInfo(0).IsName("ScaleIn") && !Animator_Task.IsInTransition(0))
			{
				Animator_Task.SetTrigger("ScaleOut");
			}
		}

		CheckEnable();
	}

	public void CheckEnable() {

		// Keeps the tile active while its x lies between -0.9 and 1.2 scene widths. With a scene
		// width of 10 that band runs from -9 to 12, so a tile at 13 is deactivated.
		float minX = - ManagerParams.SceneWidth * 0.9f;
		float maxX = ManagerParams.SceneWidth * 1.2f;

		if ((transform.position.x < minX) || (maxX < transform.position.x)) {
			if (_active) {
				_active = false;
				gameObject.SetActive(false);
			}
		} else {
			if (!_active) {
				_active = true;
				gameObject.SetActive(true);
			}
		}
	}

	public void OnSnapStarted()
	{
		// The lock shakes when the tile settles as the selected location but is still not opened.
		if (_location == Shop.SelectedLocation && _location.ProductState != ProductStates.Opened)
		{
			 GO_Lock.GetComponent<Animator>().SetTrigger("Shake");
		}
	}

	public void OnSnapFinished()
	{
		if (_location == Shop.SelectedLocation && _location.DataLiveTask.State != TaskState.PASSIVE)
		{
			GO_Task.SetActive(true);

			// Skips the trigger when ScaleIn is already the current state.
			if (!Animator_Task.GetCurrentAnimatorStateInfo(0).IsName("ScaleIn"))
			{
				Animator_Task.SetTrigger("ScaleIn");
			}
		}
	}

	private void Init()
	{
		name = "GO_" + _location.Name;
			
		Debug.Log("===== " + _location);

		Text_LocationName.text = _location.Name.ToUpper();

		Text_LocationLevel.text = "LEVEL " + _location.Level.ToString();
		Text_UnlocksAtLevel.text = "UNLOCKS AT LEVEL " + _location.Level.ToString();

		// Loads the icon prefab named after LocationID into GO_LocationIcon. The prefab needs a
		// child named icon with a SpriteRenderer and a ParticlePack on its root.
		_locationIcon = Instantiate(ManagerResources.GetPrefabByName("Locations/Shop/Prefabs", "Icon_" + _location.LocationID), GO_LocationIcon.transform);
		_locationIcon.transform.localScale = Vector3.one * 100.0f;
		_locationIcon.transform.localPosition = Vector3.zero;

		Image_LocationIcon = _locationIcon.transform.Find("icon").gameObject.GetComponent<SpriteRenderer>();
		_particles = _locationIcon.GetComponent<ParticlePack>();

		_taskStartScalingOutDistance = ManagerParams.ScreenWidth * 0.12077295f;
	}

	private void UpdateParticlesState()
	{
		if (_location == Shop.SelectedLocation)
		{
			_particles.Play();
		}
		else
		{
			_particles.Stop();
		}
	}

	private void UpdateFloatingState()
	{
		_floatingLocation.enabled = _location == Shop.SelectedLocation;
		_floatingTask.enabled = _location == Shop.SelectedLocation;
	}

	private void UpdateTaskUI(DataLocation location)
	{
		// Start calls this only with _location, so the check holds there.
		if (_location == location)
		{
			// clear
			GO_Task.SetActive(false);
			GO_TaskBackgroundActive.SetActive(false);
		    GO_TaskBackgroundFinished.SetActive(false);
			GO_TaskCheckIcon.SetActive(false);

			DataTaskLive dataTaskLive = _location.DataLiveTask;

			if (dataTaskLive.State != TaskState.PASSIVE)
			{
				if (_location == Shop.SelectedLocation)
				{
					GO_Task.SetActive(true);
				}

				// IDLE or ACTIVE tasks get the active background, and FINISHED gets the finished
				// background plus the check icon.
				if (dataTaskLive.State == TaskState.IDLE ||
					dataTaskLive.State == TaskState.ACTIVE)
				{
					GO_TaskBackgroundActive.SetActive(true);
				}
				else if (dataTaskLive.State == TaskState.FINISHED)
				{
					GO_TaskBackgroundFinished.SetActive(true);
					GO_TaskCheckIcon.SetActive(true);
				}

				Image_TaskEnemyIcon.sprite = ManagerResources.GetSpriteByName("Chars/Icons", "shop_" + dataTaskLive.EnemyID);

				Text_TaskEnemiesKilled.text = dataTaskLive.EnemyCount + "/" + dataTaskLive.EnemyTotalCount;
			}

			// The chest sprite is set for any task state unless ChestID is Chests.NO.
			if (dataTaskLive.ChestID != Chests.NO)
			{
				Image_TaskChestIcon.sprite = ManagerResources.GetSpriteByName("Chests/Images", "chest_" + ManagerGame.Instance.ChestIDToIndex(dataTaskLive.ChestID));
			}
		}
	}

	private void UpdateUI(DataLocation location)
	{
		// When another location is selected, only this glow changes, switching off; the other
		// visuals stay as they were.
		GO_Glow.SetActive(_location == Shop.SelectedLocation && _location.ProductState == ProductStates.Opened);

		if (_location == location)
		{
			Image_LocationIcon.color = Color.white;
			Text_LocationLevel.gameObject.SetActive(true);
			Text_UnlocksAtLevel.gameObject.SetActive(false);

			if (_location.ProductState == ProductStates.Closed)
			{
				// Out-of-reach tiles are drawn black with the unlock label, while a gap of 2 or
				// less gives a half-transparent icon.
				if (_location.Level - ManagerGame.Instance.Player.Level > 2)
				{
					_particles.SetMode(1);
					Image_LocationIcon.color = Color.black;
					Text_LocationLevel.gameObject.SetActive(false);
					Text_UnlocksAtLevel.gameObject.SetActive(true);
				}
				else
				{
					_particles.SetMode(1);
					Color newcolor = Color.white;
					newcolor.a = 0.5f;
					Image_LocationIcon.color = newcolor;
				}
			}
			else if (_location.ProductState == ProductStates.Opened)
			{
				_particles.SetMode(2);
			}
		}
	}

	public void SetData(DataLocation dataLocation)
	{
		_location = dataLocation;
	}

	private void UpdateLock()
	{
		// All lock parts are cleared first, then the lock returns for closed locations: a passive
		// background for a gap above 2, and an active one otherwise.
		GO_Lock.SetActive(false);
		GO_LockBackgroundPassive.SetActive(false);
		GO_LockBackgroundActive.SetActive(false);

		if (_location.ProductState == ProductStates.Closed)
		{
			GO_Lock.SetActive(true);

			if (_location.Level - ManagerGame.Instance.Player.Level > 2)
			{
				GO_LockBackgroundPassive.SetActive(true);
			}
			else
			{
				GO_LockBackgroundActive.SetActive(true);
			}
		}
	}


	public DataLocation Location
	{
		get { return _location; }
	}

	private void Update(){
		// Sound
		float xPos = transform.position.x;
		xPos = Mathf.Abs (xPos);
		// The loop plays while |x| is at most 0.8 camera half-widths and stops beyond that,
		// checked only while the GameObject itself is active.
		if (gameObject.activeSelf) {
			if (_soundOn) {
				if (ManagerParams.CameraHalfWidth * 0.8f < xPos) {
					StopSound ();
				}
			} else {
				if (xPos <= ManagerParams.CameraHalfWidth * 0.8f) {
					PlaySound ();
				}
			}
		}
		if (_itemAudioSource != null) {
			if( ManagerParams.CameraHalfWidth<xPos){
				xPos = ManagerParams.CameraHalfWidth;
			}
			// Volume falls linearly from the centre. With a half-width of 5 and an x of 2, volume is
			// 0.6 before SoundMult is applied, and clamped positions give 0.
			float volume = 1.0f - xPos / ManagerParams.CameraHalfWidth;
			_itemAudioSource.ChangeVolume (volume * ScrollLocations.SoundMult);
		}
	}

	private void PlaySound() {
		if (_soundIDBackground == -1) {
			// Opened locations, or those fewer than three levels above the player, play their own
			// loop; the rest play wind.
			if (_location.ProductState == ProductStates.Opened || _location.Level - ManagerGame.Instance.Player.Level < 3) {
				_soundIDBackground = ManagerSounds.PlayEffect ("fx_loc_" + _location.LocationID, 0, 0, true);
			} else {
				_soundIDBackground = ManagerSounds.PlayEffect ("fx_loc_Wind", 0, 0, true);
			}
			_soundOn = true;
			_itemAudioSource = ManagerSounds.GetItemAudioSource (_soundIDBackground);
			if (_itemAudioSource != null) {
				float xPos = transform.position.x;
				xPos = Mathf.Abs (xPos);
				if( ManagerParams.CameraHalfWidth<xPos){
					xPos = ManagerParams.CameraHalfWidth;
				}
				float volume = 1.0f - xPos / ManagerParams.CameraHalfWidth;
				// The starting volume uses the same formula as Update, without SoundMult.
				_itemAudioSource.ChangeVolume (volume);
			}
		}
	}

	public void StopSound() {
		if (_itemAudioSource != null) {
			_itemAudioSource.StopSound ();
		}
		_itemAudioSource = null;
		_soundIDBackground = -1;
		_soundOn = false;
	}

}
