/*
 * Plays sounds by id. Each sound is an ItemAudioSource on its own object under the ManagerSounds
 * holder, which survives scene loads so the menu music keeps playing. Clips come from
 * Resources/Sounds/<id>; a sound without a clip still gets its ItemAudioSource, so fades and stops
 * work the same. PlayEffect returns a sound id (-1 when nothing was played). The music and effects
 * switches are kept in PlayerPrefs: effects are not played while off, background sounds play at
 * volume 0 while off.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManagerSounds : MonoBehaviour
{
	#region vars

	private const string KeyBackgroundsOff = "SoundOffBackgrounds";
	private const string KeyEffectsOff = "SoundOffEffects";

	private static ManagerSounds _instance;
	private static int _lastSoundID;
	private static readonly Dictionary<int, ItemAudioSource> _sounds = new Dictionary<int, ItemAudioSource>();

	#endregion

	#region Settings

	public static bool SoundOnBackgrounds
	{
		get { return PlayerPrefs.GetInt(KeyBackgroundsOff) == 0; }
		set
		{
			PlayerPrefs.SetInt(KeyBackgroundsOff, value ? 0 : 1);
			foreach (ItemAudioSource item in _sounds.Values)
			{
				if (item != null) item.ApplyVolume();
			}
		}
	}

	public static bool SoundOnEffects
	{
		get { return PlayerPrefs.GetInt(KeyEffectsOff) == 0; }
		set { PlayerPrefs.SetInt(KeyEffectsOff, value ? 0 : 1); }
	}

	/// <summary>
	/// Volume factor of background sounds: 1 with music on, 0 with it off.
	/// </summary>
	public static float volumeGlobalBackgrounds
	{
		get { return SoundOnBackgrounds ? 1f : 0f; }
	}

	#endregion

	#region BASE_FUNCS

	private void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private static Transform Holder
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("ManagerSounds").AddComponent<ManagerSounds>();
			}
			return _instance.transform;
		}
	}

	#endregion

	#region Public

	/// <summary>
	/// Plays an effect. volume 0 means full volume; fadeIn > 0 fades it in from silence; a loop plays
	/// until stopped. Returns -1 while effects are off.
	/// </summary>
	public static int PlayEffect(string id, float volume = 0, float fadeIn = 0, bool loop = false)
	{
		if (!SoundOnEffects) return -1;
		return Play(id, volume > 0 ? volume : 1f, fadeIn, loop, false);
	}

	/// <summary>
	/// Starts a looping background sound unless one with this id already plays.
	/// </summary>
	public static void PlayBackground(string id)
	{
		if (GetItemAudioSource(id) == null) Play(id, 1f, 0f, true, true);
	}

	public static void StopSound(int soundID, float fadeTime)
	{
		ItemAudioSource item = GetItemAudioSource(soundID);
		if (item != null) item.StopSound(fadeTime);
	}

	/// <summary>
	/// Stops at once every sound playing under this id.
	/// </summary>
	public static void StopSound(string id)
	{
		foreach (ItemAudioSource item in new List<ItemAudioSource>(_sounds.Values))
		{
			if (item != null && item.dataSound.soundID == id) item.StopSound();
		}
	}

	/// <summary>
	/// The playing sound with this sound id, or null (also for -1 and ended sounds).
	/// </summary>
	public static ItemAudioSource GetItemAudioSource(int soundID)
	{
		ItemAudioSource item;
		if (_sounds.TryGetValue(soundID, out item) && item != null) return item;
		return null;
	}

	/// <summary>
	/// The first playing sound with this id, or null.
	/// </summary>
	public static ItemAudioSource GetItemAudioSource(string id)
	{
		foreach (ItemAudioSource item in _sounds.Values)
		{
			if (item != null && item.dataSound.soundID == id) return item;
		}
		return null;
	}

	/// <summary>
	/// Called by an ItemAudioSource when it ends.
	/// </summary>
	public static void Remove(int soundID)
	{
		_sounds.Remove(soundID);
	}

	#endregion

	#region Private

	private static int Play(string id, float volume, float fadeIn, bool loop, bool background)
	{
		if (string.IsNullOrEmpty(id)) return -1;

		DataSound dataSound = new DataSound();
		dataSound.soundID = id;
		dataSound.sound = Resources.Load<AudioClip>("Sounds/" + id);
		dataSound.loop = loop;
		dataSound.background = background;

		GameObject go = new GameObject("Sound_" + id);
		go.transform.SetParent(Holder, false);
		ItemAudioSource item = go.AddComponent<ItemAudioSource>();

		_lastSoundID++;
		_sounds[_lastSoundID] = item;
		item.Play(_lastSoundID, dataSound, volume, fadeIn);
		return _lastSoundID;
	}

	#endregion
}
