/*
 * One playing sound, made by ManagerSounds: an AudioSource with its DataSound. volume is the
 * sound's own level (0-1); the AudioSource gets it times the music switch for background sounds.
 * ChangeVolume fades to a level over a time (at once without one), StopSound fades out and then
 * ends the sound. A sound that does not loop ends after its clip's length (at once without a clip).
 * Ending removes it from ManagerSounds and destroys its object.
 */
using UnityEngine;

public class ItemAudioSource : MonoBehaviour
{
	public ItemAudioState state;
	public DataSound dataSound;
	public AudioSource source;
	public float volume;

	private int _soundID;
	private float _fadeFrom;
	private float _fadeTo;
	private float _fadeTime;
	private float _fadeTimer;

	public void Play(int soundID, DataSound data, float targetVolume, float fadeIn)
	{
		_soundID = soundID;
		dataSound = data;
		source = gameObject.AddComponent<AudioSource>();
		source.clip = data.sound;
		source.loop = data.loop;
		state = ItemAudioState.PLAYING;
		ChangeVolume(fadeIn > 0 ? 0f : targetVolume);
		if (fadeIn > 0) ChangeVolume(targetVolume, fadeIn);
		source.Play();
	}

	public void ChangeVolume(float target, float time = 0)
	{
		_fadeFrom = volume;
		_fadeTo = target;
		_fadeTime = time;
		_fadeTimer = 0;
		if (time <= 0)
		{
			volume = target;
			ApplyVolume();
		}
	}

	/// <summary>
	/// Fades out over time (at once for 0), then ends the sound.
	/// </summary>
	public void StopSound(float time = 0)
	{
		if (state == ItemAudioState.NONE) return;
		state = ItemAudioState.STOPPING;
		ChangeVolume(0, time);
		if (time <= 0) End();
	}

	public void ApplyVolume()
	{
		source.volume = dataSound.background ? volume * ManagerSounds.volumeGlobalBackgrounds : volume;
	}

	private void Update()
	{
		if (state == ItemAudioState.NONE) return;

		if (_fadeTime > 0)
		{
			_fadeTimer += Time.deltaTime;
			volume = _fadeTimer >= _fadeTime ? _fadeTo : Mathf.Lerp(_fadeFrom, _fadeTo, _fadeTimer / _fadeTime);
			ApplyVolume();
			if (_fadeTimer >= _fadeTime) _fadeTime = 0;
		}

		if ((state == ItemAudioState.STOPPING && _fadeTime <= 0) || (!dataSound.loop && !source.isPlaying))
		{
			End();
		}
	}

	private void End()
	{
		state = ItemAudioState.NONE;
		source.Stop();
		ManagerSounds.Remove(_soundID);
		Destroy(gameObject);
	}
}
